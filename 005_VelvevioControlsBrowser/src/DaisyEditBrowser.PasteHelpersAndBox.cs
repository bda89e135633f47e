/*
 * Carries out paste and replace in the editing browser and holds the settings of a box figure.
 * RangeCutAndPaste is the entry point. It reads the current selection and refuses table-like
 * content where it may not go. It sends single-phrase and figcaption cases to plain text input; in
 * other cases it deletes the selection and hands the rest to PasteCurret. PasteCurret works under
 * the browser's write lock: it decides whether the caret is at the beginning, middle or end, may
 * split the phrase through DivPhrase, and then calls TextPaste or TextInput; both methods return
 * an empty string on success or a short token naming the failed step. Box turns its border and
 * padding properties into a positional list for JavaScript and reads them back, and GetMonoRuby
 * stores a delegate shared by all instances.
 */
using Awesomium.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// Daisy形式のCSS&JSを埋め込んだAwesomiumを継承した編集用ブラウザをemulate/edit用JSとともに提供します
    /// </summary>
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        /// <summary>
        /// 編集位置にペースト
        /// </summary>
        private String PasteCurret(bool isTableDivHrImgUlinClip, String insertPosType, String html, List<String> list = null)
        {
            // The write lock on slimLock is held for the whole decision and paste; every return,
            // including the early "splitError", passes through finally, which releases it.
            try
            {
                //■ロック
                slimLock.EnterWriteLock();
                String result = String.Empty;
                String posFlag = String.Empty;
                String divideId = String.Empty;

                // 编辑位置为图片、编辑语句开头为0
                if (insertPosType.Contains("image"))
                {
                    // Builds a parameterless JavaScript function and hands it back as a JSObject
                    // without running it. When the selection anchor is a figure element, the
                    // anchor offset counts the child nodes before the caret, less one when the
                    // first child is a figcaption. The function yields true for an offset of 0 or
                    // less, and also when there is no selection or the anchor is not a figure.
                    // Example: a figure with a figcaption and the caret right after it gives 1 - 1
                    // = 0, so true.
                    dynamic jsObj = (JSObject)ExecuteJavascriptWithResult("new Function('var selection = window.getSelection();" +
                                                                                             "if(selection != null){" +
                                                                                              "var anchor = selection.anchorNode;" +
                                                                                              "if(anchor != null && anchor.tagName != null && anchor.tagName.toLowerCase() == \"figure\"){" +
                                                                                                  "var offset = selection.anchorOffset;" +
                                                                                                  "if(anchor.firstChild.tagName.toLowerCase() == \"figcaption\"){" +
                                                                                                      "offset = offset -1;" +
                                                                                                  "}" +
                                                                                                  "if(offset > 0){" +
                                                                                                      "return false;" +
                                                                                                  "}else{" +
                                                                                                      "return true;" +
                                                                                                  "}" +
                                                                                              "}" +
                                                                                             "}" +
                                                                                             "return true;')");
                    // Calling the dynamic object runs the JavaScript function; the using block
                    // disposes the JSObject after that single call.
                    using (jsObj)
                    {
                        var obj = jsObj();
                        // A null or false result both choose "end", so a missing result is treated
                        // as a paste after the image.
                        if (obj != null && (bool)obj)
                        {
                            posFlag = "begin";
                        }
                        else
                        {
                            posFlag = "end";
                        }
                    }
                }
                else
                {
                    // 开头或者结尾状态判断
                    posFlag = ChekCurretPos();
                    // Block content, or more than one id, cannot go inside running text. The
                    // phrase is therefore split at the caret, and the paste continues as a paste
                    // at the beginning, with the new phrase id passed on to TextPaste.
                    if (posFlag.Equals("middle"))
                    {
                        if (isTableDivHrImgUlinClip || (list != null && list.Count > 1))
                        {
                           // 中间编辑的文字不做粘贴，因此图片、表格等只能在开头或者结尾插入
                            if (DivPhrase(ref divideId))
                            {
                                posFlag = "begin";
                            }
                            else
                            {
                                return "splitError";
                            }
                        }
                    }
                    // Any paste without an id list is forced into text input here, even when the
                    // caret was at the beginning or end of the phrase.
                    if (posFlag == "middle" || list == null)
                    {
                        html = GetPhraseValue(html);
                        posFlag = "middle";
                    }
                    else if(insertPosType.Contains("paragraph") && !isTableDivHrImgUlinClip && html.IndexOf("<p",2) < 0)
                    {
                        // The search starts at index 2, so a "<p" at the very start is not
                        // counted, and the wrapper is removed only when no second paragraph
                        // follows. For example, "<p>abc</p>" has none, because "</p>" does not
                        // contain "<p", while "<p>a</p><p>b</p>" keeps its tags.
                        html = DeleteParagraphTag(html);
                    }
                }

                //ボックス、画像、表、リストの場合センテンス分割は動いていないので編集開始と終了でのみ処理する
                if (posFlag == "end")
                {
                    // At the end position TextPaste gets no phrase id and false, while the
                    // beginning branch passes divideId and true.
                    result = TextPaste(html, list, String.Empty, false) ? String.Empty : "TextAfterPaste";
                }
                else if (posFlag == "middle")
                {
                    result = TextInput(html, true) ? String.Empty : "TextInput";
                }
                else
                {
                    // Here divideId holds the phrase id returned by DivPhrase. It is empty when no
                    // split happened.
                    result = TextPaste(html, list, divideId, true) ? String.Empty : "TextBeforePaste";
                }

                return result;
            }
            finally
            {
                //■アンロック
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 現在の選択範囲or挿入位置に対し挿入します
        /// </summary>
        private String RangeCutAndPaste(String html, List<String> idList, String insertPosType, bool isTableDivHrImgUlinClip)
        {
            // 取得对应的表、图片、图表、咏唱等实体
            String extractStr = ExtractSelectionTag(false);
            // 获取选择居于那些表、图片等实体之内
            String idAndFigueChek = CurrentRangeIDAndFigure;

            // "display:block;txt-align:left>" 比如表内表
            if (isTableDivHrImgUlinClip && insertPosType.Contains("list") && !String.IsNullOrEmpty(idAndFigueChek) && !idAndFigueChek.Contains(","))
            {
                // For list positions with block content and a single id, the selection is
                // extracted again with true and the id string is re-read, so every later check
                // uses the second extraction.
                extractStr = ExtractSelectionTag(true);
                idAndFigueChek = CurrentRangeIDAndFigure;
            }

            // 在确认选择区域属否在表内，表内则可选择离开表或者消除该表
            if (ContainProhibitedTagInTable(html))
            {
                // When html holds a table, div or hr, box and table targets are refused unless the
                // selection markup has "<figure " together with "<table " or a display-styled div.
                // "box" is tested first, so a type containing both words returns "unable,box"; a
                // type containing neither continues below.
                if ((!extractStr.Contains("<figure ") || (!extractStr.Contains("<table ") && !extractStr.Contains("div style=\"display:"))))
                {
                    if (insertPosType.Contains("box"))
                    {
                        return "unable,box";
                    }
                    if (insertPosType.Contains("table"))
                    {
                        return "unable,table";
                    }
                }
            }

            // 确认选择区域属否是图注的一部分
            if (insertPosType.Contains("figcaption") && !idAndFigueChek.Contains(","))
            {
                //甚至情况只能转换成文本方式粘贴
                if (!InsertTextToFigcaption(html))
                {
                    // A figcaption with a single id takes only text insertion: nothing is deleted
                    // and PasteCurret is not reached.
                    return "RangeInputFigcaption";
                }
                return String.Empty;
            }

            // 选择区域在单一phrase之内且是标题类、短语、skipped、咏唱未被删除的情况下的处理
            if (!String.IsNullOrEmpty(idAndFigueChek) && !idAndFigueChek.Contains(",") && !isTableDivHrImgUlinClip)
            {
                // Inline content inside one phrase replaces the selection as typed text when the
                // type is list, heading, skippable or group, or exactly one id is pasted.
                if (insertPosType.Contains("list") || insertPosType.Contains("heading") || insertPosType.Contains("skippable") || insertPosType.Contains("group") || idList.Count == 1)
                {
                    html = GetPhraseValue(html);
                    if (!TextInput(html, true))
                    {
                        return "TextInput";
                    }
                    return String.Empty;
                }
            }

            // 粘贴的情况
            // 除去选择区域的内容
            if (!DeleteSelection(false))
            {
                return "range";
            }
            // The caret type is read again after deleting, since removing the selection can move
            // the caret into another kind of element, and PasteCurret decides its position from
            // this fresh value.
            insertPosType = textEditManager.GetCurrentType();

            String result = PasteCurret(isTableDivHrImgUlinClip, insertPosType, html, idList);
            // Both notifications run whatever PasteCurret returned, also after an error token,
            // because the selection has already been deleted.
            SendDeletePhrase();
            SendEditCaption();
            return result;
        }

        /// <summary>
        /// ペースト開始位置でセンテンス分割
        /// </summary>
        private bool DivPhrase(ref String id)
        {
            // The caller's id is overwritten only when the end of the method is reached; on the
            // rollback path it keeps its old value.
            String divideId = String.Empty;

            // On success the new phrase id is announced as a created sentence and selected.
            // IsTtsCopy is set on the event.
            if (phraseEditManager.DividePhrase(ref divideId) == true)
            {
                // The event is raised only when someone subscribes; its arguments record the new
                // id as a created sentence next to CurrentID and make it the selected phrase.
                if (SentenceChanged != null)
                {
                    var spE = new SentenceChangedEventArgs();
                    spE.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, divideId, CurrentID, true);
                    spE.SelectPhraseID = divideId;
                    spE.IsTtsCopy = true;

                    SentenceChanged(this, spE);
                }
            }
            else
            {
                // False is returned only when a RollbackHTML handler exists, and that handler is
                // raised with null arguments; without a handler a failed split continues below and
                // returns true.
                if (RollbackHTML != null)
                {
                    RollbackHTML(this, null);

                    return false;
                }
            }

            // The caller receives the new phrase id through id. It is empty if the split
            // produced none.
            id = divideId;
            return true;
        }

        /// <summary>
        /// テキスト開始と終了位置に指定タグ以外の記述が入っている
        /// </summary>
        private bool ContainOutsidePTag(String text)
        {
            // テーブル、図表、画像、リストの場合はTRUE
            if (0 <= text.IndexOf("<table ") || 0 <= text.IndexOf("<div ") || 0 <= text.IndexOf("<hr ") || 0 <= text.IndexOf("<img ") || 0 <= text.IndexOf("<ul "))
            {
                // These substring tests are case-sensitive and need a space after the tag name, so
                // "<table class=" matches while "<table>" or "<TABLE " do not.
                return true;
            }

            // XElement.Parse accepts exactly one root element, so the wrapper lets text with
            // several top-level elements or loose leading text parse.
            text = "<dummy>" + text + "</dummy>";

            // The input must be well-formed XML; an unclosed tag such as "<br>" or an entity XML
            // does not define, such as "&nbsp;", makes Parse throw XmlException instead of
            // returning false. Element names are compared in lower case, but the class value must
            // equal one of the four words exactly, so "note" matches while "Note" or "note extra"
            // does not.
            var spans = XElement.Parse(text, LoadOptions.PreserveWhitespace).Descendants()
                .Where(el => el.Name.LocalName.ToString().ToLower().Equals("span") && el.Attribute("class") != null && !String.IsNullOrEmpty(el.Attribute("class").Value) && (el.Attribute("class").Value.Equals("note") || el.Attribute("class").Value.Equals("sidebar") || el.Attribute("class").Value.Equals("annotation") || el.Attribute("class").Value.Equals("index")));

            // Count() runs the query here, so the parse and the search happen at this point.
            if (spans != null && spans.Count() > 0)
            {
                return true;
            }

            return false;
        }

       /// <summary>
       /// HTMLに含まれてはいけない禁止文字列が入っているか調査
       /// </summary>
        private bool ContainProhibitedTagInTable(String text)
        {
            // テーブル、図表の場合はTRUE
            if (0 <= text.IndexOf("<table ") || 0 <= text.IndexOf("<div ") || 0 <= text.IndexOf("<hr "))
            {
                // A narrower set than ContainOutsidePTag: img and ul do not count, so "<img
                // src=\"a\">" gives false here but true there.
                return true;
            }

            return false;
        }

        /// <summary>
        /// HTMLにテキストが入っていない禁止文字なのかを調査
        /// </summary>
        private bool ContainNoTextTag(String text)
        {
            // テーブル、図表、画像、リストの場合はTRUE
            if (0 <= text.IndexOf("<table ") || 0 <= text.IndexOf("<div ") || 0 <= text.IndexOf("<hr ") || 0 <= text.IndexOf("<img ") || 0 <= text.IndexOf("<ul "))
            {
                // Uses the same tag test as the first step of ContainOutsidePTag without the span
                // search, so it never parses the markup and does not throw on malformed text.
                return true;
            }

            return false;
        }

        #region "図"

        /// <summary>
        /// ボックス
        /// </summary>
        public class Box : Figure
        {
            /// <summary>Index of each value in the list GetJSParamSub writes and SetJSParamSub reads.</summary>
            protected enum JSPARAM { BORDERSTYLE, BORDERWIDTH, BORDERCOLOR, PADDING, PADDING_TOP, PADDING_BOTTOM, PADDING_RIGHT, PADDING_LEFT }

            //コンストラクタ
            public Box()
            {
                Init();
            }

            //プロパティ
            public FrameLineAttrEnum BoxLineStyle { get; set; }
            /// <summary>
            /// Sent by GetJSParamSub with a fixed "px" suffix, independent of BoxPaddingUnit.
            /// </summary>
            public int BoxLineWidth { get; set; }
            public string BoxLineColor { get; set; }
            /// <summary>
            /// Shorthand padding, used for all five padding values when no single side is positive.
            /// </summary>
            public double BoxPadding { get; set; }
            public double BoxPaddingTop { get; set; }
            public double BoxPaddingBottom { get; set; }
            public double BoxPaddingRight { get; set; }
            public double BoxPaddingLeft { get; set; }
            /// <summary>
            /// Suffix for every padding value; SetJSParamSub rebuilds it by cutting the number out
            /// of the text it receives.
            /// </summary>
            public string BoxPaddingUnit { get; set; }

            //ボックスは罫線太さがゼロだったら存在しないのとおなじ
            public override bool IsEmpty
            {
                get
                {
                    // Only the width decides; padding, colour and style are ignored, and a
                    // negative width also counts as non-empty.
                    if (BoxLineWidth != 0) return false;
                    return true;
                }
            }

            protected override void InitSub()
            {
                // Defaults give a solid black border 1 wide and 10px on each side, so a box
                // carrying these values is not empty.
                BoxLineStyle = FrameLineAttrEnum.Solid;
                BoxLineWidth = 1;
                BoxLineColor = "RGB(0,0,0)";
                BoxPadding = 10.0;
                BoxPaddingBottom = 10.0;
                BoxPaddingLeft = 10.0;
                BoxPaddingRight = 10.0;
                BoxPaddingTop = 10.0;
                BoxPaddingUnit = "px";
            }

            protected override void SetSub(Figure box)
            {
                // A null argument leaves every property as it was; an argument of another Figure
                // subtype makes the cast throw InvalidCastException.
                if (box != null)
                {
                    this.BoxLineStyle = ((Box)box).BoxLineStyle;
                    this.BoxLineWidth = ((Box)box).BoxLineWidth;
                    this.BoxLineColor = ((Box)box).BoxLineColor;
                    this.BoxPadding = ((Box)box).BoxPadding;
                    this.BoxPaddingBottom = ((Box)box).BoxPaddingBottom;
                    this.BoxPaddingLeft = ((Box)box).BoxPaddingLeft;
                    this.BoxPaddingRight = ((Box)box).BoxPaddingRight;
                    this.BoxPaddingTop = ((Box)box).BoxPaddingTop;
                    this.BoxPaddingUnit = ((Box)box).BoxPaddingUnit;
                }
            }

            protected override void GetJSParamSub(List<JSValue> jsvalue)
            {
                //罫線スタイル
                String value = String.Empty;
                // The style is written as the enum member name, which SetJSParamSub parses back
                // ignoring case.
                value = BoxLineStyle.ToString();
                jsvalue.Add(value);

                //罫線の幅
                String width = String.Empty;
                // A width of 2 is sent as "2px".
                width = String.Format("{0}{1}", BoxLineWidth, "px");
                jsvalue.Add(width);

                //罫線の色
                String color = String.Empty;
                color = BoxLineColor;
                jsvalue.Add(color);

                //内容の表示位置
                if (BoxPaddingTop > 0 || BoxPaddingBottom > 0 || BoxPaddingRight > 0 || BoxPaddingLeft > 0)
                {
                    // Five padding values always follow the three border values, in the enum order
                    // PADDING, TOP, BOTTOM, RIGHT, LEFT, so the index reads in SetJSParamSub line
                    // up. Equal sides send one text five times: all sides 10 with unit "px" give
                    // "10px" five times.
                    if (BoxPaddingTop == BoxPaddingBottom && BoxPaddingTop == BoxPaddingRight && BoxPaddingTop == BoxPaddingLeft)
                    {
                        if (BoxPaddingTop < 0)
                        {
                            BoxPaddingTop = 0;
                        }

                        String all = String.Format("{0}{1}", BoxPaddingTop, BoxPaddingUnit);

                        jsvalue.Add(all);
                        jsvalue.Add(all);
                        jsvalue.Add(all);
                        jsvalue.Add(all);
                        jsvalue.Add(all);

                        return;
                    }
                    else
                    {
                        // With unequal sides, negative values are clamped to 0 and written back
                        // into the properties, so building the list changes the object. For
                        // example, top 5, bottom -2 and right and left 0 give "", "5px", "0px",
                        // "0px", "0px", and BoxPaddingBottom becomes 0.
                        if (BoxPaddingTop < 0)
                        {
                            BoxPaddingTop = 0;
                        }
                        String top = String.Format("{0}{1}", BoxPaddingTop, BoxPaddingUnit);

                        if (BoxPaddingBottom < 0)
                        {
                            BoxPaddingBottom = 0;
                        }
                        String bottom = String.Format("{0}{1}", BoxPaddingBottom, BoxPaddingUnit);

                        if (BoxPaddingRight < 0)
                        {
                            BoxPaddingRight = 0;
                        }
                        String right = String.Format("{0}{1}", BoxPaddingRight, BoxPaddingUnit);

                        if (BoxPaddingLeft < 0)
                        {
                            BoxPaddingLeft = 0;
                        }
                        String left = String.Format("{0}{1}", BoxPaddingLeft, BoxPaddingUnit);

                        // The shorthand slot stays empty here; SetJSParamSub ignores that slot
                        // whenever the four sides differ.
                        jsvalue.Add(String.Empty);
                        jsvalue.Add(top);
                        jsvalue.Add(bottom);
                        jsvalue.Add(right);
                        jsvalue.Add(left);

                        return;
                    }
                }
                else
                {
                    // With no positive side, BoxPadding is used for all five values: all sides 0
                    // and BoxPadding 8 give "8px" five times.
                    if (BoxPadding < 0)
                    {
                        BoxPadding = 0;
                    }
                    String all = String.Format("{0}{1}", BoxPadding, BoxPaddingUnit);

                    jsvalue.Add(all);
                    jsvalue.Add(all);
                    jsvalue.Add(all);
                    jsvalue.Add(all);
                    jsvalue.Add(all);
                }
            }

            protected override void SetJSParamSub(List<object> values)
            {
                //罫線スタイル
                if (!String.IsNullOrEmpty((String)values[(int)JSPARAM.BORDERSTYLE]))
                {
                    // Matching ignores case; a name that is not in FrameLineAttrEnum makes
                    // Enum.Parse throw ArgumentException.
                    FrameLineAttrEnum o = (FrameLineAttrEnum)Enum.Parse(typeof(FrameLineAttrEnum), (String)values[(int)JSPARAM.BORDERSTYLE], true);
                    this.BoxLineStyle = o;
                }

                //罫線の幅
                if (!String.IsNullOrEmpty((String)values[(int)JSPARAM.BORDERWIDTH]))
                {
                    // Every non-digit is stripped before parsing, so "2px" gives 2; a value with
                    // no digit at all, such as "thin", becomes empty and Int32.Parse throws
                    // FormatException.
                    this.BoxLineWidth = Int32.Parse(Regex.Replace((String)values[(int)JSPARAM.BORDERWIDTH], @"[^\d]", ""));
                }

                //罫線の色
                if (!String.IsNullOrEmpty((String)values[(int)JSPARAM.BORDERCOLOR]))
                {
                    this.BoxLineColor = (String)values[(int)JSPARAM.BORDERCOLOR];
                }

                // A side that arrives empty stays 0, which counts as equal to other empty sides in
                // the comparison below.
                double paddingAll = 0.0;
                double paddingTop = 0.0;
                double paddingRight = 0.0;
                double paddingBottom = 0.0;
                double paddingLeft = 0.0;

                if (!String.IsNullOrEmpty((String)values[(int)JSPARAM.PADDING_TOP]))
                {
                    // The pattern keeps only the leading unsigned number, so "12.5px" gives 12.5.
                    // A value that does not start with a digit, such as "auto", matches nothing,
                    // and Double.Parse of the empty match throws FormatException. Invariant
                    // culture makes the dot the decimal separator.
                    paddingTop = Double.Parse(Regex.Match((String)values[(int)JSPARAM.PADDING_TOP], @"^([1-9]\d*|0)(\.\d+)?").Value, CultureInfo.InvariantCulture);
                }
                if (!String.IsNullOrEmpty((String)values[(int)JSPARAM.PADDING_RIGHT]))
                {
                    paddingRight = Double.Parse(Regex.Match((String)values[(int)JSPARAM.PADDING_RIGHT], @"^([1-9]\d*|0)(\.\d+)?").Value, CultureInfo.InvariantCulture);
                }
                if (!String.IsNullOrEmpty((String)values[(int)JSPARAM.PADDING_BOTTOM]))
                {
                    paddingBottom = Double.Parse(Regex.Match((String)values[(int)JSPARAM.PADDING_BOTTOM], @"^([1-9]\d*|0)(\.\d+)?").Value, CultureInfo.InvariantCulture);
                }
                if (!String.IsNullOrEmpty((String)values[(int)JSPARAM.PADDING_LEFT]))
                {
                    paddingLeft = Double.Parse(Regex.Match((String)values[(int)JSPARAM.PADDING_LEFT], @"^([1-9]\d*|0)(\.\d+)?").Value, CultureInfo.InvariantCulture);
                }

                // When all four sides are equal, including all empty, the shorthand decides every
                // padding and the side values are discarded. For example, sides "0px" four times
                // with PADDING "10px" give 10 everywhere, which is how the uniform list from
                // GetJSParamSub reads back.
                if (paddingTop == paddingRight && paddingTop == paddingBottom && paddingTop == paddingLeft)
                {
                    //スペースの設定
                    if (!String.IsNullOrEmpty((String)values[(int)JSPARAM.PADDING]))
                    {
                        paddingAll = Double.Parse(Regex.Match((String)values[(int)JSPARAM.PADDING], @"^([1-9]\d*|0)(\.\d+)?").Value, CultureInfo.InvariantCulture);
                    }
                    this.BoxPadding = paddingAll;
                    this.BoxPaddingTop = paddingAll;
                    this.BoxPaddingRight = paddingAll;
                    this.BoxPaddingBottom = paddingAll;
                    this.BoxPaddingLeft = paddingAll;

                    // The unit is whatever remains of the shorthand text after the number's
                    // invariant text is removed: "10px" becomes "px".
                    this.BoxPaddingUnit = ((String)values[(int)JSPARAM.PADDING]).Replace(paddingAll.ToString(CultureInfo.InvariantCulture), String.Empty);
                }
                else
                {
                    // The parsed sides are never negative, so unequal sides mean at least one is
                    // positive, and GetJSParamSub later takes its per-side branch. The unit is
                    // taken from the top value only, and the other sides are assumed to share it:
                    // "5px" becomes "px".
                    this.BoxPadding = 0;
                    this.BoxPaddingTop = paddingTop;
                    this.BoxPaddingRight = paddingRight;
                    this.BoxPaddingBottom = paddingBottom;
                    this.BoxPaddingLeft = paddingLeft;

                    this.BoxPaddingUnit = ((String)values[(int)JSPARAM.PADDING_TOP]).Replace(paddingTop.ToString(CultureInfo.InvariantCulture), String.Empty);
                }

                // Falls back to "px" when nothing remains after the number is cut out, as with "0"
                // or an empty shorthand.
                if (String.IsNullOrEmpty(this.BoxPaddingUnit))
                {
                    this.BoxPaddingUnit = "px";
                }
            }
        }

        protected partial class BoxEditManager : FigureManager, IVisibleManager
        {
            /// <summary>
            /// Each manager creates its own lock, separate from the browser's slimLock that
            /// PasteCurret takes.
            /// </summary>
            protected ReaderWriterLockSlim readerWriterLockSlim;
            protected JSObject jsobject;

            public BoxEditManager(DaisyEditBrowser outer)
                : base(outer)
            {
                readerWriterLockSlim = new ReaderWriterLockSlim();
            }

            /// <summary>
            /// 描画更新間隔（ブラウザが表示中かどうか）
            /// </summary>
            public bool IsVisible { get; set; }

            /// <summary>
            /// 強制的なイベント発生
            /// </summary>
            public void Update(bool immed)
            {

            }
        }
        #endregion

        /// <summary>
        /// ルビを通常のルビと出版のモノルビで切り替える用のデリゲートのプロパティ
        /// </summary>
        public static GetMonoRubyDelegate GetMonoRuby
        {
            // Write-only, and because the setter is static the field it writes is static too, so
            // the last assignment applies to every browser instance.
            set { getMonoRuby = value; }
        }
    }
}
