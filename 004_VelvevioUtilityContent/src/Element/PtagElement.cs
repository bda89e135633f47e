/*
 * Paragraph element built on ParElement. It adds a phrase flag, the place where quotation brackets
 * go and the place where forced line breaks go. The constructor sets the type to Paragraph after
 * the base constructor has run, clears the flag and empties both position strings.
 */
using System;

namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// P要素
    /// </summary>
    public class PtagElement : ParElement
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public PtagElement()
            : base()
        {
            this.Type = ElementType.Paragraph;
            this.IsPhrase = false;
            this.Arrange = string.Empty;
            this.Break = string.Empty;

        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// 発声属性
        /// </summary>
        public bool IsPhrase
        {
            get;
            set;
        }

        /// <summary>
        /// カギカッコを配置する場所
        /// </summary>
        public string Arrange
        {
            get;
            set;
        }

        /// <summary>
        /// 強制改行する場所
        /// </summary>
        public string Break
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
