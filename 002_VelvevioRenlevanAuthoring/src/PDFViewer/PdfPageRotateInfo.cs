namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// PDFページ回転情報
    /// </summary>
    public class PdfPageRotateInfo
    {
        #region コンストラクタ

        /// <summary>
        /// PDFページ回転情報クラスのコンストラクタ
        /// </summary>
        public PdfPageRotateInfo()
        {
            // A new instance stands for page 0 with rotation 0 until the caller sets both values.
            this.PageNumber = 0;
            this.Rotate = 0;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// ページ番号
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// 回転情報
        /// </summary>
        public int Rotate { get; set; }

        #endregion
    }
}
