/*
 * Holds the shared layout settings of a figure in the browser editor (caption text, ID and side,
 * margins with a unit, and float) and converts them to and from flat arrays for JavaScript calls.
 * GetJSParam writes a JSValue array in a fixed slot order. SetJSParam reads an object array in its
 * own index order. Both hand their trailing values to abstract subclass hooks. FigureManager is
 * the abstract base for per-kind managers: it keeps the owning browser, a recursive reader-writer
 * lock and the figure kind. Subclasses supply the JavaScript function names and a factory for
 * their Figure type.
 */
using Awesomium.Core;
using Awesomium.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        #region Manager
        #region Figure
        /// <summary>
        /// 图形基类
        /// </summary>
        public abstract class Figure
        {
            public string Caption
            {
                get;
                set;
            }

            public string CaptionID
            {
                get;
                set;
            }

            public CaptionSideEnum CaptionSide
            {
                get;
                set;
            }

            /// <summary>
            /// Uniform margin. GetJSParam uses it only when no side margin is positive. SetJSParam
            /// sets it equal to the sides when they all match and to 0 otherwise.
            /// </summary>
            public double Margin
            {
                get;
                set;
            }

            public double MarginTop
            {
                get;
                set;
            }

            public double MarginBottom
            {
                get;
                set;
            }

            public double MarginRight
            {
                get;
                set;
            }

            public double MarginLeft
            {
                get;
                set;
            }

            /// <summary>
            /// Unit text appended directly after each number, such as px. SetJSParam falls back to
            /// px when it cannot derive one.
            /// </summary>
            public string MarginUnit
            {
                get;
                set;
            }

            public FloatEnum Float
            {
                get;
                set;
            }

            /// <summary>
            /// Resets every shared setting to its default, with caption side Bottom and float None,
            /// then lets the subclass reset its own fields through InitSub.
            /// </summary>
            public virtual void Init()
            {
                this.Caption = string.Empty;
                this.CaptionSide = CaptionSideEnum.Bottom;
                this.CaptionID = string.Empty;
                this.Margin = 0;
                this.MarginBottom = 0;
                this.MarginLeft = 0;
                this.MarginRight = 0;
                this.MarginTop = 0;
                this.MarginUnit = string.Empty;
                this.Float = FloatEnum.None;
                InitSub();
            }

            public abstract bool IsEmpty { get; }

            protected abstract void InitSub();

            /// <summary>
            /// Copies all shared settings from another figure, then SetSub copies the subclass
            /// data. A null argument leaves this figure unchanged.
            /// </summary>
            public virtual void Set(Figure figure)
            {
                 if (figure != null)
                {
                    this.Caption = figure.Caption;
                    this.CaptionSide = figure.CaptionSide;
                    this.CaptionID = figure.CaptionID;
                    this.Margin = figure.Margin;
                    this.MarginBottom = figure.MarginBottom;
                    this.MarginLeft = figure.MarginLeft;
                    this.MarginRight = figure.MarginRight;
                    this.MarginTop = figure.MarginTop;
                    this.MarginUnit = figure.MarginUnit;
                    this.Float = figure.Float;
                    this.SetSub(figure);
                }
            }

            protected abstract void SetSub(Figure figure);

            /// <summary>
            /// Init is called from here, so a subclass's InitSub runs before that subclass's
            /// constructor body.
            /// </summary>
            public Figure()
            {
                this.Init();
            }

            /// <summary>
            /// Builds the argument array for a JavaScript call: five margin slots, then float,
            /// caption ID, caption and caption side, then whatever GetJSParamSub appends. Negative
            /// margins met on the way are clamped to 0 and written back to the properties.
            /// </summary>
            public JSValue[] GetJSParam()
            {
                List<JSValue> jsvalues = new List<JSValue>();
                    //边距
                if (this.MarginTop > 0d || this.MarginBottom > 0d  || this.MarginRight > 0d || this.MarginLeft > 0d)
                {
                    // Example with unit px: all sides 5 gives five "5px" slots. Top 5 with the
                    // others 0 gives "", "5px", "0px", "0px", "0px", in the order empty, top,
                    // bottom, right, left.
                    if (this.MarginTop == this.MarginBottom && this.MarginTop == this.MarginRight && this.MarginTop == this.MarginLeft)
                    {
                        if(this.MarginTop<0)
                        {
                            this.MarginTop=0;
                        }
                        // string.Format uses the current culture, so the number's decimal
                        // separator follows it.
                        var value = string.Format("{0}{1}", this.MarginTop, this.MarginUnit);
                        jsvalues.Add(value);
                        jsvalues.Add(value);
                        jsvalues.Add(value);
                        jsvalues.Add(value);
                        jsvalues.Add(value);
                    }
                    else
                    {
                        if(this.MarginTop<0)
                        {
                            this.MarginTop=0;
                        }
                        var top = string.Format("{0}{1}", this.MarginTop, this.MarginUnit);
                        if(this.MarginBottom<0)
                        {
                            this.MarginBottom=0;
                        }
                        var bottom = string.Format("{0}{1}", this.MarginBottom, this.MarginUnit);
                        if(this.MarginRight<0)
                        {
                            this.MarginRight=0;
                        }
                        var right = string.Format("{0}{1}", this.MarginRight, this.MarginUnit);
                        if(this.MarginLeft<0)
                        {
                            this.MarginLeft=0;
                        }
                        var left = string.Format("{0}{1}", this.MarginLeft, this.MarginUnit);
                        jsvalues.Add(string.Empty);
                        jsvalues.Add(top);
                        jsvalues.Add(bottom);
                        jsvalues.Add(right);
                        jsvalues.Add(left);
                    }
                }
                else
                {
                    // No side is positive, so the uniform Margin fills all five slots. With Margin
                    // 0 and an empty unit, each slot is "0".
                    if(this.Margin<0)
                    {
                        this.Margin=0;
                    }
                    var value = string.Format("{0}{1}", this.Margin, this.MarginUnit);
                    jsvalues.Add(value);
                    jsvalues.Add(value);
                    jsvalues.Add(value);
                    jsvalues.Add(value);
                    jsvalues.Add(value);
                }
                //浮动类
                if (this.Float == FloatEnum.None)
                {
                    // None is sent as an empty string; any other value is sent by its enum name.
                    jsvalues.Add(string.Empty);
                }
                else
                {
                    jsvalues.Add(this.Float.ToString());
                }

                //标题信息
                jsvalues.Add(this.CaptionID);
                jsvalues.Add(this.Caption);

                if ( this.CaptionSide ==  CaptionSideEnum.None)
                {
                    // Same rule as float: None becomes empty, and any other side is sent by its
                    // enum name.
                    jsvalues.Add(string.Empty);
                }
                else
                {
                    jsvalues.Add(this.CaptionSide.ToString());
                }
                //子类的参数
                this.GetJSParamSub(jsvalues);
                return jsvalues.ToArray();
            }

            protected abstract void GetJSParamSub(List<JSValue> jsvalues);


            /// <summary>
            /// Reads a figure back from a value array. Indexes 0 to 4 hold the overall, top, right,
            /// bottom and left margin strings; 5 is the caption, 6 its ID, 7 its side, 8 the float,
            /// and 9 onward the subclass values. At least nine entries are needed, and each must be
            /// a string or null, or the casts throw.
            /// </summary>
            public void SetJSParam(object[] values)
            {
                double margin = 0;
                double marginTop = 0;
                double marginRight = 0;
                double marginBottom = 0;
                double marginLeft = 0;
                // The regex keeps only the leading unsigned decimal, so "12.5pt" parses as 12.5. A
                // non-empty string without leading digits yields an empty match, and double.Parse
                // then throws.
                if (!string.IsNullOrEmpty((string)values[1]))
                {
                    marginTop = double.Parse(Regex.Match((string)values[1], @"^([1-9]\d*|0)(\.\d+)?").Value, CultureInfo.InvariantCulture);
                }
                if (!string.IsNullOrEmpty((string)values[2]))
                {
                    marginRight = double.Parse(Regex.Match((string)values[2], @"^([1-9]\d*|0)(\.\d+)?").Value, CultureInfo.InvariantCulture);
                }
                if (!string.IsNullOrEmpty((string)values[3]))
                {
                    marginBottom = double.Parse(Regex.Match((string)values[3], @"^([1-9]\d*|0)(\.\d+)?").Value, CultureInfo.InvariantCulture);
                }
                if (!string.IsNullOrEmpty((string)values[4]))
                {
                    marginLeft = double.Parse(Regex.Match((string)values[4], @"^([1-9]\d*|0)(\.\d+)?").Value, CultureInfo.InvariantCulture);
                }

                // Matching sides, including all empty, mean one uniform margin, which is taken
                // from values[0] rather than from the sides.
                if (marginTop == marginLeft && marginTop == marginBottom && marginTop == marginRight)
                {
                    if (!string.IsNullOrEmpty((string)values[0]))
                    {
                        margin = double.Parse(Regex.Match((string)values[0], @"^([1-9]\d*|0)(\.\d+)?").Value, CultureInfo.InvariantCulture);
                    }

                    this.Margin = margin;
                    this.MarginTop = margin;
                    this.MarginRight = margin;
                    this.MarginBottom = margin;
                    this.MarginLeft = margin;
                    // The unit is what remains after removing the number's invariant text: "10px"
                    // with margin 10 leaves "px". values[0] must be non-null on this path, since
                    // Replace is called on it.
                    this.MarginUnit = ((string)values[0]).Replace(margin.ToString(CultureInfo.InvariantCulture), string.Empty);
                }
                else
                {
                    // Differing sides clear the uniform margin and take the unit from the top
                    // string.
                    this.Margin = 0d;
                    this.MarginTop = marginTop;
                    this.MarginRight = marginRight;
                    this.MarginBottom = marginBottom;
                    this.MarginLeft = marginLeft;
                    this.MarginUnit = ((string)values[1]).Replace(marginTop.ToString(CultureInfo.InvariantCulture), string.Empty);
                }
                // For example, an empty values[0] in the matching case leaves no unit, so px is
                // used.
                if (string.IsNullOrEmpty(this.MarginUnit))
                {
                    this.MarginUnit = "px";
                }
                this.Caption = (string)values[5];
                // Caption ID and side are read only when there is a caption; otherwise they keep
                // their earlier values. The side must name a CaptionSideEnum member, ignoring
                // case, or be empty for None, or Enum.Parse throws.
                if (!string.IsNullOrEmpty(this.Caption))
                {
                    this.CaptionID = (string)values[6];
                    string strCaptionSide = (string)values[7];
                    CaptionSideEnum captionSide = string.IsNullOrEmpty(strCaptionSide) ? CaptionSideEnum.None : (CaptionSideEnum)(Enum.Parse(typeof(CaptionSideEnum), strCaptionSide, true));
                    this.CaptionSide = captionSide;
                }
                string strFloat = (string)values[8];
                // An empty float string leaves the previous Float unchanged. A non-empty one must
                // name a FloatEnum member, ignoring case, or Enum.Parse throws.
                if (!string.IsNullOrEmpty(strFloat))
                {
                    FloatEnum flt = (FloatEnum)(Enum.Parse(typeof(FloatEnum), strFloat, true));
                    this.Float = flt;
                }
                //子类的属性
                int indexFrom=9;
                // Everything from index 9 onward goes to the subclass; with exactly nine entries
                // it receives an empty list.
                List<object> lstOtherParam = new List<object>(values);
                this.SetJSParamSub(lstOtherParam.GetRange(indexFrom, lstOtherParam.Count - indexFrom));
            }

            protected abstract void SetJSParamSub(List<object> values);
        }
        #endregion
            #region FigureManager
        protected abstract partial class FigureManager
        {
            #region 成员
            /// <summary>
            /// The editor browser this manager works on, passed in at construction.
            /// </summary>
            protected DaisyEditBrowser outer;
            /// <summary>
            /// SupportsRecursion lets a thread that already holds the lock take it again without
            /// blocking.
            /// </summary>
            protected ReaderWriterLockSlim slimLock = null;
            private FigureEnum figureType;
            #endregion
            public FigureManager(DaisyEditBrowser outer)
            {
                this.outer = outer;
                // GetFigureEnum is virtual and called here, before the subclass constructor body
                // runs, so its override must not rely on fields set there.
                this.figureType = this.GetFigureEnum();
                this.slimLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            }

            /// <summary>
            /// Subclasses name the JavaScript functions for adding, setting, reading and deleting
            /// their figure kind, and FigureFactory creates the matching Figure subclass.
            /// </summary>
            protected abstract string GetJSAddFunc();

            protected abstract string GetJSSetFunc();

            protected abstract string GetJSGetInfoFunc();

            protected abstract string GetJSDelFunc();

            protected abstract Figure FigureFactory();

            protected abstract FigureEnum GetFigureEnum();
        }
            #endregion

        protected partial class TableEditManager : FigureManager, IVisibleManager
        {

        }
        #endregion
    }
}
