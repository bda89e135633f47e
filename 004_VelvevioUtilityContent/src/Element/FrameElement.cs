/*
 * Frame element holding a border string and an alignment string for its contents. The constructor
 * fixes the type to Frame and sets both strings to empty, and neither string is checked against
 * allowed values.
 */
using System;


namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// Frame要素
    /// </summary>
    public class FrameElement : BaseElement
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public FrameElement() : base()
        {
            this.Type = ElementType.Frame;
            this.Border = string.Empty;
            this.Align = string.Empty;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// 罫線
        /// </summary>
        public string Border
        {
            get;
            set;
        }

        /// <summary>
        /// Frame要素の中の内容の配置方向
        /// </summary>
        public string Align
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
