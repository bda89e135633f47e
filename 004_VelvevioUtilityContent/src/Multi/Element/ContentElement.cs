namespace Velvevio.Utility.Content.Multi.Element
{
    /// <summary>
    /// マルチボリューム用要素
    /// </summary>
    public class ContentElement
    {
        #region プロパティ

        /// <summary>
        /// コンテンツのパス
        /// </summary>
        public string ContentPath { get; set; }

        #endregion // プロパティ
    }
}
