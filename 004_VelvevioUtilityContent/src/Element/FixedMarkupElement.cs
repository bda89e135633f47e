/*
 * Holds a markup element name together with the text that goes before it and the text that goes
 * after it, all three plain strings. Nothing ties the three together; the constructor only sets
 * each to empty so that none starts as null.
 */
namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// 固定マークアップ要素
    /// </summary>
    public class FixedMarkupElement
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public FixedMarkupElement()
        {
            this.ColElement = string.Empty;
            this.ColFront = string.Empty;
            this.ColBack = string.Empty;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// マークアップ要素
        /// </summary>
        public string ColElement
        {
            get;
            set;
        }

        /// <summary>
        /// マークアップ文字(前)
        /// </summary>
        public string ColFront
        {
            get;
            set;
        }

        /// <summary>
        /// マークアップ文字(後)
        /// </summary>
        public string ColBack
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
