/*
 * One class covers a table, a row and a cell, chosen by the element name passed in. All three
 * carry the same properties: image path, cell value, border, alignment, caption text and ID,
 * caption position, and column and row spans. The constructor sets no property, so every string
 * stays null and IsCaptionUpper stays false until assigned. Colspan and Rowspan are kept as text,
 * not numbers.
 */
using System;


namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// TABLE要素
    /// </summary>
    public class TableElement : BaseElement
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        /// <param name="elementName">要素名</param>
        public TableElement(string elementName)
        {
            // Names must match exactly in upper case: "TABLE" gives Table, "TR" gives Tr and "TD"
            // gives Td, while "td" or any other name leaves whatever type the base constructor
            // set.
            switch (elementName)
            {
                // 要素種別
                case "TABLE":
                    this.Type = ElementType.Table;
                    break;
                case "TR":
                    this.Type = ElementType.Tr;
                    break;
                case "TD":
                    this.Type = ElementType.Td;
                    break;
            }
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// 画像のファイルパス
        /// </summary>
        public string Url
        {
            get;
            set;
        }

        /// <summary>
        /// セルの値
        /// </summary>
        public string Value
        {
            get;
            set;
        }

        /// <summary>
        /// 罫線
        /// </summary>
        public string Border
        {
            get;
            set;
        }

        /// <summary>
        /// キャプションまたセルの内容の配置方向
        /// </summary>
        public string Align
        {
            get;
            set;
        }

        /// <summary>
        /// テーブルのキャプションの文字列
        /// </summary>
        public string Caption
        {
            get;
            set;
        }

        /// <summary>
        /// テーブルのキャプションのID
        /// </summary>
        public string CaptionID
        {
            get;
            set;
        }

        /// <summary>
        /// キャプションの位置
        /// </summary>
        public bool IsCaptionUpper
        {
            get;
            set;
        }

        /// <summary>
        /// Colspan 属性
        /// </summary>
        public string Colspan
        {
            get;
            set;
        }

        /// <summary>
        /// Rowspan 属性
        /// </summary>
        public string Rowspan
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
