/*
 * Holds a table figure's row count, column count, border width and cell padding, and converts them
 * to and from the parameter lists exchanged with page script. The overrides fill Figure's hooks
 * for defaults, copying from another figure, and both directions of the script exchange.
 * GetJSParamSub writes the four values in the order row, column, border, padding, and
 * SetJSParamSub reads them back by those same indexes.
 */
using System;
using System.Collections.Generic;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser
    {
        /// <summary>
        /// 表組に属するメソッド
        /// </summary>
        public class Table : Figure
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public Table()
            {
                this.Init();
            }

            /// <summary>
            /// 行
            /// </summary>
            public int Row { get; set; }

            /// <summary>
            /// 列
            /// </summary>
            public int Col { get; set; }

            /// <summary>
            /// 線幅
            /// </summary>
            public int LineWidth { get; set; }

            /// <summary>
            /// セル余白
            /// </summary>
            public int CelPadding { get; set; }

            public override bool IsEmpty
            {
                get
                {
                    // Emptiness depends only on Row, so a table whose Row is 0 counts as empty
                    // whatever Col holds.
                    if (this.Row == 0)
                    {
                        return true;
                    }
                    return false;
                }
            }

            protected override void InitSub()
            {
                // With the defaults, the table has zero rows and columns and is therefore empty,
                // with a 1px border and 10px padding.
                this.Row = 0;
                this.Col = 0;
                this.LineWidth = 1;
                this.CelPadding = 10;
            }

            /// <param name="table"></param>
            protected override void SetSub(Figure table)
            {
                // A null source keeps the current values, while a Figure that is not a Table makes
                // the cast throw.
                if (table != null)
                {
                    this.Row = ((Table)table).Row;
                    this.Col = ((Table)table).Col;
                    this.LineWidth = ((Table)table).LineWidth;
                    this.CelPadding = ((Table)table).CelPadding;
                }
            }

            /// <param name="jsvalue"></param>
            protected override void GetJSParamSub(List<JSValue> jsvalue)
            {
                string rowstr = string.Empty;
                rowstr = string.Format("{0}", this.Row);

                string colstr = string.Empty;
                colstr = string.Format("{0}", this.Col);

                string linewidth = string.Empty;
                // For example, LineWidth 2 gives "2px solid" and CelPadding 10 gives "10px".
                linewidth = string.Format("{0}{1}", this.LineWidth, "px solid");

                string celpadding = string.Empty;                
                celpadding = string.Format("{0}{1}", this.CelPadding, "px");

                jsvalue.Add(rowstr);
                jsvalue.Add(colstr);
                jsvalue.Add(linewidth);
                jsvalue.Add(celpadding);
            }

            /// <param name="values"></param>
            protected override void SetJSParamSub(List<object> values)
            {
                // Row and Col may arrive as strings or boxed ints. A null or empty string keeps
                // the current value, and a non-numeric string makes int.Parse throw.
                if (values[0] != null)
                {
                    if (values[0].GetType() == typeof(string))
                    {
                        if (!string.IsNullOrEmpty((string)values[0]))
                        {
                            this.Row = int.Parse((string)values[0]);
                        }
                    }
                    else
                    {
                        // The unboxing cast needs a boxed int exactly; any other numeric type
                        // throws.
                        this.Row = (int)values[0];
                    }
                }
                if (values[1] != null)
                {
                    if (values[1].GetType() == typeof(string))
                    {
                        if (!string.IsNullOrEmpty((string)values[1]))
                        {
                            this.Col = int.Parse((string)values[1]);
                        }
                    }
                    else
                    {
                        this.Col = (int)values[1];
                    }
                }
                // A null or empty border string keeps the current LineWidth.
                if (!string.IsNullOrEmpty((string)values[2]))
                {
                    // Every non-digit is stripped, so "3px solid" becomes "3", and a value with no
                    // digits sets LineWidth to 0.
                    string linewidth = System.Text.RegularExpressions.Regex.Replace((string)values[2], @"[^\d]", "");
                    if (string.IsNullOrEmpty(linewidth))
                    {
                        this.LineWidth = 0;
                    }
                    else
                    {
                        this.LineWidth = int.Parse(linewidth);
                    }
                }
                // Unlike the border, a null or empty padding string resets CelPadding to 0. A
                // non-empty string with no digits leaves nothing for int.Parse, which then throws.
                if (!string.IsNullOrEmpty((string)values[3]))
                {
                    this.CelPadding = int.Parse(System.Text.RegularExpressions.Regex.Replace((string)values[3], @"[^\d]", ""));
                }
                else
                {
                    this.CelPadding = 0;
                }
            }

        }
    }
}
