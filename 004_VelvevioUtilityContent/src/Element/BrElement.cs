/*
 * Line-break element with a Clear string and a flag that says whether the break lies outside a
 * paragraph.
 */
using System;


namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// BR要素
    /// </summary>
    public class BrElement : BaseElement
    {
        #region メンバ変数

        /// <summary>
        /// Clear属性
        /// </summary>
        public string Clear { get; set; }

        #endregion // メンバ変数

        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public BrElement() : base()
        {
            // Clear is not set here, so it stays null until assigned, while IsOutParagraph starts
            // false.
            Type = ElementType.Br;
            IsOutParagraph = false;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// Paragraph要素外にあるかどうかを示す値の取得
        /// </summary>
        public bool IsOutParagraph
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
