/*
 * Skippable block whose element type is always supplied by the caller. It holds a section ID, used
 * when the block is hidden from the skip list, and a flag for a default skip.
 */
namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// スキップ要素
    /// </summary>
    public class SkippableElement : BlockElement
    {
        #region コンストラクタ

        /// <summary>
        /// 要素種別を指定して初期化を行うコンストラクタ
        /// </summary>
        /// <param name="type">要素種別</param>
        public SkippableElement(ElementType type)
            : base(type)
        {
            this.SectionID = string.Empty;
            // New skippable blocks count as default skips until the flag is set to false.
            this.IsAutoPage = true;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// デザインで利用。スキップ一覧でスキップブロックを表示しない場合、スキップブロックが所属するセクションのIDを保存する。
        /// </summary>
        public string SectionID
        {
            get;
            set;
        }

        /// <summary>
        /// スキップブロックがdefaultスキップかどうか（true:defaultスキップ、false:defaultスキップでない）。
        /// </summary>
        public bool IsAutoPage
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
