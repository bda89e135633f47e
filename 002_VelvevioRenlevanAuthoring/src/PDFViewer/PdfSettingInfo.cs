using System.Collections.Generic;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// PDF設定情報
    /// </summary>
    public class PdfSettingInfo
    {
        #region コンストラクタ

        /// <summary>
        /// PDF設定情報クラスのコンストラクタ
        /// </summary>
        public PdfSettingInfo()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 編集情報リスト
        /// </summary>
        public List<PdfEditInfo> PdfEditInfoList;

        /// <summary>
        /// PDFページ回転情報リスト
        /// </summary>
        public List<PdfPageRotateInfo> PdfPageRotateInfoList;

        /// <summary>
        /// コメント
        /// </summary>
        public string Comment = string.Empty;

        /// <summary>
        /// PDFファイル名
        /// </summary>
        public string PdfName = string.Empty;

        /// <summary>
        /// 見開き表示
        /// </summary>
        public bool DoublePage;

        /// <summary>
        /// 前のページをまとめて読む
        /// </summary>
        public bool CoverAnother;

        /// <summary>
        /// 右方向へ読む
        /// </summary>
        public bool RightView;

        /// <summary>
        /// 現在のページ
        /// </summary>
        public int CurrentPage = 1; // 初期値: 1 表紙

        #endregion
    }
}
