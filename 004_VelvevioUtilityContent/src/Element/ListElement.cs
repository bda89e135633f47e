/*
 * One class stands for both a list and a list item, chosen by the element name passed to the
 * constructor; Mark holds the bullet kind and starts empty.
 */
using System;
using System.Collections.Generic;


namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// LIST要素
    /// </summary>
    public class ListElement : BaseElement
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        /// <param name="elementName">要素名</param>
        public ListElement(string elementName)
        {
            // Matching is exact and case-sensitive: "UL" gives List and "LI" gives Li, while "ul"
            // or any other name sets no type and leaves whatever the base constructor assigned.
            switch (elementName)
            {
                // 要素種別
                case "UL":
                    this.Type = ElementType.List;
                    break;
                case "LI":
                    this.Type = ElementType.Li;
                    break;
            }

            Mark = string.Empty;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// 箇条書きの種類
        /// </summary>
        public string Mark
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
