/*
 * Holds a markup tag paired with its value, as two plain strings with no behavior beyond storage.
 * The constructor sets both to empty, so they read as empty rather than null until assigned.
 */
namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// Anyマークアップ要素
    /// </summary>
    public class AnyMarkupElement
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public AnyMarkupElement()
        {
            this.ColTag = string.Empty;
            this.ColValue = string.Empty;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// マークアップ要素
        /// </summary>
        public string ColTag
        {
            get;
            set;
        }

        /// <summary>
        /// マークアップの値
        /// </summary>
        public string ColValue
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
