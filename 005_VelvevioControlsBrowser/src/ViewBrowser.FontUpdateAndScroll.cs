/*
 * Turns the view settings held by FontViewManager into CSS rules on the page shown in the
 * Awesomium view, and pages through that page one screen at a time. Update re-applies every
 * setting in a fixed order, and each Update* method passes a selector, a property, a value and the
 * immed flag to the outer browser's cssManager. Several rules depend on the writing mode, so the
 * mode the document declares is first read from the live page and stored in OriginalWritingMode
 * for use by the Original setting. The two scroll classes each run a script that scrolls by one
 * window width or height and then puts the caret after a span with an id near the new edge.
 * CssEditManager's constructor gives it the outer browser, a re-entrant reader-writer lock and a
 * selector factory.
 */
using Awesomium.Core;
using Awesomium.Windows.Forms;
using System;
using System.Threading;
using System.Windows.Forms;

namespace Velvevio.Controls.Browser
{
    public partial class ViewBrowser : VelvevioWebControl
    {
        #region FontViewManager
        protected partial class FontViewManager
        {
            /// <summary>
            /// UpdateOriginalWritingMode runs first because UpdateWriteingMode and UpdateUnderline
            /// read OriginalWritingMode when the chosen mode is Original. A stale value would give
            /// the wrong orientation for the underline borders, the fonts and the paragraph
            /// margins. The same immed value is passed to every later step.
            /// </summary>
            public virtual void Update(bool immed = true)
            {
                this.UpdateOriginalWritingMode();

                this.UpdateWriteingMode(immed);
                this.UpdateUnderline(immed);

				this.UpdateFontSize(immed);
                this.UpdateLineHeight(immed);
                this.UpdateFontColor(immed);
                this.UpdateBackColor(immed);
                this.UpdateEmphasis(immed);
                this.UpdateTextCombine(immed);
                this.UpdateDangumi(immed);
                this.UpdateColumnbreak(immed);
                this.UpdateLink(immed);
                this.UpdateSupSub(immed);
            }
            /// <summary>
            /// Sets OriginalWritingMode from the loaded page while holding slimLock's read lock for
            /// the whole check. The finally block releases the lock on both early returns and on
            /// any exception from the script or CSS lookup. When the document is not ready, the
            /// property keeps its previous value. This method only ever assigns Horizontal_ltr or
            /// Vertical.
            /// </summary>
            protected virtual void UpdateOriginalWritingMode()
            {
                this.slimLock.EnterReadLock();
                try
                {
                    if (this.outer.IsDocumentReady == true)
                    {
                        // Starts at Horizontal_ltr, so that value remains if the script call or
                        // the CSS lookup below throws.
                        this.OriginalWritingMode = WriteingModeEnum.Horizontal_ltr;

                        var isTate = false;
                        // The script is an expression that evaluates to a function object rather
                        // than to a result. The returned JSObject is therefore held as dynamic and
                        // called in the next step. The function returns true only when the page's
                        // first div exists and its className is exactly "tate", so a div with the
                        // classes "tate main" returns false.
                        dynamic jsobject = (JSObject)this.outer.ExecuteJavascriptWithResult(@"new Function('var div = document.getElementsByTagName(""div"")[0];if(div != null){if (div.className != null && div.className ==  ""tate""){return true;}}return false;')");
                        using (jsobject)
                        {
                            if (jsobject != null)
                            {
                                // Calling the dynamic object runs the page function with no
                                // arguments, and its result is converted to bool on assignment. If
                                // the cast gave null, isTate stays false and detection falls
                                // through to the CSS check.
                                isTate = jsobject();
                            }
                        }
                        if (isTate == true)
                        {
                            this.OriginalWritingMode = WriteingModeEnum.Vertical;
                            return;
                        }

                        // This is reached only when there is no tate div. Any body writing-mode
                        // value other than exactly "horizontal-tb" is treated as Vertical.
                        if (this.outer.cssManager.GetValue("body", "-webkit-writing-mode").Equals("horizontal-tb") == true)
                        {
                            this.OriginalWritingMode = WriteingModeEnum.Horizontal_ltr;
                            return;
                        }
                        this.OriginalWritingMode = WriteingModeEnum.Vertical;
                    }
                }
                finally
                {
                    this.slimLock.ExitReadLock();
                }
            }

            /// <summary>
            /// Writes the rules for the selected mode. The three fixed modes set the body
            /// writing-mode and the body and heading font; the horizontal ones also set direction.
            /// Each mode removes the "figure + p" margin and the .tcy text-combine rule that the
            /// other orientation inserts, and then inserts its own.
            /// </summary>
            protected virtual void UpdateWriteingMode(bool immed = true)
            {
                var fontFamily = this.fontFamily;
                if (string.IsNullOrEmpty(fontFamily) == true)
                {
                    // This fallback is used when no font family is set, so the font-family rule
                    // never receives an empty value.
                    fontFamily = "ＭＳ ゴシック";
                }

                switch (this.writeingMode)
                {
                    case WriteingModeEnum.Horizontal_ltr:
                        this.outer.cssManager.InsertRule("body", "-webkit-writing-mode", "horizontal-tb", immed);
                        this.outer.cssManager.InsertRule("body, h1, h2, h3, h4, h5, h6", "font-family", fontFamily, immed);
                        this.outer.cssManager.InsertRule("body", "direction", "ltr", immed);
                        this.outer.cssManager.DeleteRule("figure + p", "margin-right", "0.5em", immed);
                        this.outer.cssManager.InsertRule("figure + p", "margin-top", "0.5em", immed);
                        this.outer.cssManager.DeleteRule(".tcy", "-webkit-text-combine", "horizontal", immed);
                        break;
                    case WriteingModeEnum.Vertical:
                        this.outer.cssManager.InsertRule("body", "-webkit-writing-mode", "vertical-rl", immed);
                        // Vertical layouts write the family with an "@" prefix inside double
                        // quotes. For a family X, the value becomes "@X", including the quotes.
                        this.outer.cssManager.InsertRule("body, h1, h2, h3, h4, h5, h6", "font-family", @"""@" + fontFamily + @"""", immed);
                        this.outer.cssManager.DeleteRule("figure + p", "margin-top", "0.5em", immed);
                        this.outer.cssManager.InsertRule("figure + p", "margin-right", "0.5em", immed);
                        this.outer.cssManager.InsertRule(".tcy", "-webkit-text-combine", "horizontal", immed);
                        break;
                    case WriteingModeEnum.Horizontal_rtl:
                        this.outer.cssManager.InsertRule("body", "-webkit-writing-mode", "horizontal-tb", immed);
                        this.outer.cssManager.InsertRule("body, h1, h2, h3, h4, h5, h6", "font-family", fontFamily, immed);
                        this.outer.cssManager.InsertRule("body", "direction", "rtl", immed);
                        this.outer.cssManager.DeleteRule("figure + p", "margin-right", "0.5em", immed);
                        this.outer.cssManager.InsertRule("figure + p", "margin-top", "0.5em", immed);
                        this.outer.cssManager.DeleteRule(".tcy", "-webkit-text-combine", "horizontal", immed);
                        break;
                    // Original removes the forced writing-mode on body and styles the layout the
                    // page declares, which is taken from OriginalWritingMode. Its margin rules
                    // target "div + p" rather than "figure + p". The horizontal branch deletes the
                    // forced direction, which leaves the page's own direction in effect.
                    case WriteingModeEnum.Original:
                        this.outer.cssManager.DeleteRule("body", "-webkit-writing-mode", string.Empty, immed);
                        switch (this.OriginalWritingMode)
                        {
                            case WriteingModeEnum.Horizontal_ltr:
                            case WriteingModeEnum.Horizontal_rtl:
                                this.outer.cssManager.DeleteRule("body", "direction", string.Empty, immed);
                                this.outer.cssManager.InsertRule("body, h1, h2, h3, h4, h5, h6", "font-family", fontFamily, immed);
                                this.outer.cssManager.DeleteRule("div + p", "margin-right", "0.5em", immed);
                                this.outer.cssManager.InsertRule("div + p", "margin-top", "0.5em", immed);
                                this.outer.cssManager.DeleteRule(".tcy", "-webkit-text-combine", "horizontal", immed);
                                break;
                            case WriteingModeEnum.Vertical:
                                this.outer.cssManager.InsertRule("body, h1, h2, h3, h4, h5, h6", "font-family", @"""@" + fontFamily + @"""", immed);
                                this.outer.cssManager.DeleteRule("div + p", "margin-top", "0.5em", immed);
                                this.outer.cssManager.InsertRule("div + p", "margin-right", "0.5em", immed);
                                this.outer.cssManager.InsertRule(".tcy", "-webkit-text-combine", "horizontal", immed);
                                //今は変更できないので、数値を指定してやる
                                this.outer.cssManager.InsertRule("div.tate", "height", "95%", immed);
                                break;
                        }
                        break;
                }
            }
            /// <summary>
            /// GetFontSize converts the stored size settings into CSS values. fontSize applies to
            /// body and table text, and rubyTextFontSize applies to rt, the ruby annotation.
            /// </summary>
            protected virtual void UpdateFontSize(bool immed = true)
            {
                this.outer.cssManager.InsertRule("body, table", "font-size", FontSizeAttribute.GetFontSize(this.fontSize), immed);
                this.outer.cssManager.InsertRule("rt", "font-size", FontSizeAttribute.GetFontSize(this.rubyTextFontSize), immed);
            }
            protected virtual void UpdateFontColor(bool immed = true)
            {
                this.outer.cssManager.InsertRule("body, a", "color", this.FontColorStyle, immed);
            }
            protected virtual void UpdateBackColor(bool immed = true)
            {
                this.outer.cssManager.InsertRule("body", "background-color", this.BackgroundColorStyle, immed);
            }
            protected virtual void UpdateLineHeight(bool immed = true)
            {
                // Enum.Format with "d" writes the member's underlying number, so a LineHeightEnum
                // member whose value is 150 gives "150%". The rule targets spans directly inside
                // p, td, section, li and div, not those blocks themselves.
                var value = string.Format("{0}%", Enum.Format(typeof(LineHeightEnum), this.lineHeight, "d"));
                this.outer.cssManager.InsertRule("p > span, td > span, section > span, li > span, div > span", "line-height", value, immed);
            }
            /// <summary>
            /// Draws the four underline classes as borders on the side that matches the effective
            /// orientation. Horizontal modes use the bottom border and vertical modes use the right
            /// one, with Original resolved through OriginalWritingMode. The unused side's width is
            /// set to 0px rather than deleted, so a style left over from an earlier mode draws
            /// nothing. If neither branch matches, no rule changes.
            /// </summary>
            protected virtual void UpdateUnderline(bool immed = true)
            {
                if (this.writeingMode == WriteingModeEnum.Horizontal_ltr ||
                    this.writeingMode == WriteingModeEnum.Horizontal_rtl ||
                    ((this.writeingMode == WriteingModeEnum.Original) && (this.OriginalWritingMode == WriteingModeEnum.Horizontal_ltr || this.OriginalWritingMode == WriteingModeEnum.Horizontal_rtl)))
                {
                    // For each class, the width and style calls always pass false. Only the last
                    // of the three calls passes immed.
                    this.outer.cssManager.InsertRule(".underline-solid", "border-right-width", "0px", false);
                    this.outer.cssManager.InsertRule(".underline-solid", "border-bottom-style", "solid", false);
                    this.outer.cssManager.InsertRule(".underline-solid", "border-bottom-width", "1px", immed);
                    this.outer.cssManager.InsertRule(".underline-dotted", "border-right-width", "0px", false);
                    this.outer.cssManager.InsertRule(".underline-dotted", "border-bottom-style", "dotted", false);
                    this.outer.cssManager.InsertRule(".underline-dotted", "border-bottom-width", "1px", immed);
                    this.outer.cssManager.InsertRule(".underline-dashed", "border-right-width", "0px", false);
                    this.outer.cssManager.InsertRule(".underline-dashed", "border-bottom-style", "dashed", false);
                    this.outer.cssManager.InsertRule(".underline-dashed", "border-bottom-width", "1px", immed);
                    this.outer.cssManager.InsertRule(".underline-double", "border-right-width", "0px", false);
                    this.outer.cssManager.InsertRule(".underline-double", "border-bottom-style", "double", false);
                    // Double borders get 3px because a CSS double border needs at least three
                    // pixels to show two lines with a gap. The other styles use 1px.
                    this.outer.cssManager.InsertRule(".underline-double", "border-bottom-width", "3px", immed);
                }
                else if (this.writeingMode == WriteingModeEnum.Vertical ||
                    ((this.writeingMode == WriteingModeEnum.Original) && (this.OriginalWritingMode == WriteingModeEnum.Vertical)))
                {
                    this.outer.cssManager.InsertRule(".underline-solid", "border-bottom-width", "0px", false);
                    this.outer.cssManager.InsertRule(".underline-solid", "border-right-style", "solid", false);
                    this.outer.cssManager.InsertRule(".underline-solid", "border-right-width", "1px", immed);
                    this.outer.cssManager.InsertRule(".underline-dotted", "border-bottom-width", "0px", false);
                    this.outer.cssManager.InsertRule(".underline-dotted", "border-right-style", "dotted", false);
                    this.outer.cssManager.InsertRule(".underline-dotted", "border-right-width", "1px", immed);
                    this.outer.cssManager.InsertRule(".underline-dashed", "border-bottom-width", "0px", false);
                    this.outer.cssManager.InsertRule(".underline-dashed", "border-right-style", "dashed", false);
                    this.outer.cssManager.InsertRule(".underline-dashed", "border-right-width", "1px", immed);
                    this.outer.cssManager.InsertRule(".underline-double", "border-bottom-width", "0px", false);
                    this.outer.cssManager.InsertRule(".underline-double", "border-right-style", "double", false);
                    this.outer.cssManager.InsertRule(".underline-double", "border-right-width", "3px", immed);
                }
            }
            /// <summary>
            /// Emphasis marks do not depend on the writing mode. Each class maps to a fixed
            /// -webkit-text-emphasis shape in black, and the names stand as written, so .em_dot
            /// gives a filled double circle.
            /// </summary>
            protected virtual void UpdateEmphasis(bool immed)
            {
                this.outer.cssManager.InsertRule(".em_disc", "-webkit-text-emphasis", "filled dot black", immed);
                this.outer.cssManager.InsertRule(".em_large-circle", "-webkit-text-emphasis", "circle black", immed);
                this.outer.cssManager.InsertRule(".em_accent", "-webkit-text-emphasis", "filled sesame black", immed);
                this.outer.cssManager.InsertRule(".em_dot", "-webkit-text-emphasis", "filled double-circle black", immed);
                this.outer.cssManager.InsertRule(".em_triangle", "-webkit-text-emphasis", "triangle black", immed);
            }
            /// <summary>
            /// Inserts the .tcy rule whatever the writing mode is.
            /// </summary>
            protected virtual void UpdateTextCombine(bool immed)
            {
                this.outer.cssManager.InsertRule(".tcy", "-webkit-text-combine", "horizontal", immed);
            }
            /// <summary>
            /// Maps the multicol2, multicol3 and multicol4 classes to two, three and four columns.
            /// No class is defined for any other count.
            /// </summary>
            protected virtual void UpdateDangumi(bool immed)
            {
                this.outer.cssManager.InsertRule(".multicol2", "-webkit-column-count", "2", immed);
                this.outer.cssManager.InsertRule(".multicol3", "-webkit-column-count", "3", immed);
                this.outer.cssManager.InsertRule(".multicol4", "-webkit-column-count", "4", immed);
            }

            /// <summary>
            /// Each .columnbreak element starts a new column.
            /// </summary>
            protected virtual void UpdateColumnbreak(bool immed)
            {
                this.outer.cssManager.InsertRule(".columnbreak", "-webkit-column-break-before", "always", immed);
            }

            /// <summary>
            /// Turns off pointer events on every anchor, so links in the view do not react to the
            /// mouse.
            /// </summary>
            protected virtual void UpdateLink(bool immed)
            {
                this.outer.cssManager.InsertRule("a", "pointer-events", "none", immed);
            }

            /// <summary>
            /// Superscript and subscript text get explicit sizes, offsets and zero letter-spacing
            /// only in Vertical mode. The horizontal modes delete those same six declarations, and
            /// Original or any other value leaves the existing rules as they are.
            /// </summary>
            protected virtual void UpdateSupSub(bool immed = true)
            {
                switch (this.writeingMode)
                {
                    case WriteingModeEnum.Horizontal_ltr:
                    case WriteingModeEnum.Horizontal_rtl:
                        this.outer.cssManager.DeleteRule("sup", "font-size", "0.5em", immed);
                        this.outer.cssManager.DeleteRule("sup", "vertical-align", "1.0em", immed);
                        this.outer.cssManager.DeleteRule("sup", "letter-spacing", "0px", immed);
                        this.outer.cssManager.DeleteRule("sub", "font-size", "0.4em", immed);
                        this.outer.cssManager.DeleteRule("sub", "vertical-align", "-0.3em", immed);
                        this.outer.cssManager.DeleteRule("sub", "letter-spacing", "0px", immed);
                        break;
                    case WriteingModeEnum.Vertical:
                        this.outer.cssManager.InsertRule("sup", "font-size", "0.5em", immed);
                        this.outer.cssManager.InsertRule("sup", "vertical-align", "1.0em", immed);
                        this.outer.cssManager.InsertRule("sup", "letter-spacing", "0px", immed);
                        this.outer.cssManager.InsertRule("sub", "font-size", "0.4em", immed);
                        this.outer.cssManager.InsertRule("sub", "vertical-align", "-0.3em", immed);
                        this.outer.cssManager.InsertRule("sub", "letter-spacing", "0px", immed);
                        break;
                    case WriteingModeEnum.Original:
                    default:
                        break;
                }
            }
        }
        #endregion FontViewManager

        #region AbstructScrollV
        /// <summary>
        /// AbstractScroll classのVerticalバージョン
        /// </summary>
        public abstract class AbstructScrollV : AbstructScroll
        {
            public AbstructScrollV(ViewBrowser outer)
                : base(outer)
            {
            }

            /// <summary>
            /// Pages the right-to-left column layout and moves the caret. The C# isUp value is
            /// passed as the script's isdown argument, so true takes the branch that scrolls left
            /// by one window width. Scrolling left happens only while -scrollLeft + innerWidth &lt;
            /// clientWidth. Scrolling right happens only while scrollLeft is negative, which means
            /// the script treats 0 as the start and negative values as further left.
            /// </summary>
            public override void Scroll(bool isUp)
            {
                // The script collects the spans that have a non-empty id and reverses them, so
                // that left offsets rise with the index as binarySearch needs. After a scroll it
                // searches for clientWidth + scrollLeft with small set, aiming at the last span to
                // the left of that point. For example, with offsets 100, 300, 500, 700 and a
                // search of 400, the loop ends on 500 and then steps back to 300. Without a
                // scroll, the caret goes to the first or last span of the reversed list. The
                // helpers are declared after their use, which works because JavaScript hoists
                // function declarations.
                dynamic jsobject = (JSObject)this.outer.ExecuteJavascriptWithResult(
@"new Function('isdown',
'var scroll = false;' +
'if(isdown == true){'+
'if(-document.body.scrollLeft + window.innerWidth < document.body.clientWidth){' +
'window.scrollBy(-window.innerWidth, 0);' +
'scroll = true;' +
'}' +
'}else{' +
'if(document.body.scrollLeft < 0){' +
'window.scrollBy(window.innerWidth, 0);' +
'scroll = true;' +
'}' +
'}' +
'var array = Array.apply(null, document.getElementsByTagName(""span""));var elements = array.filter(isPhraseFilter);elements.reverse();' +
'if(scroll == true){' +
'var index = binarySearch(elements, document.body.clientWidth + document.body.scrollLeft, true);' +
'moveCaretId(elements[index].id, -1);' +
'}else{' +
'if(isdown == true){' +
'moveCaretId(elements[0].id, -1);' +
'}else{' +
'moveCaretId(elements[elements.length-1].id, -1);' +
'}' +
'}' +
'function getElementLeft(element){' +
'if(element.offsetParent != null && element.offsetParent.tagName.toLowerCase() != ""body""){' +
'return element.offsetLeft + getElementLeft(element.offsetParent);' +
'}' +
'return element.offsetLeft;' +
'}' +
'function isPhraseFilter(element){' +
'return (element.id != null && 0 < element.id.length);' +
'}' +
'function binarySearch(elements, search, small){' +
'var low  = 0;var high = elements.length - 1;' +
'var index = 0;var pos = 0;' +
'while(low <= high){' +
'index = Math.floor((low + high) / 2);' +
'pos = getElementLeft(elements[index]);' +
'if(pos == search){' +
'break;' +
'}else if(pos > search){' +
'high = index - 1;' +
'}else{' +
'low = index + 1;' +
'}' +
'}' +
'if(small == true && search < pos){' +
'for(var i=index-1; 0<=i; i--){' +
'pos = getElementLeft(elements[i]);' +
'if(pos < search){' +
'index = i;' +
'break;' +
'}' +
'}' +
'}else if(small == false && pos < search){' +
'for(var i=index+1; i<elements.length; i++){' +
'pos = getElementLeft(elements[i]);' +
'if(search < pos){' +
'index = i;' +
'break;' +
'}' +
'}' +
'}' +
'return index;' +
'}' +
'function moveCaretId(id, offset){' +
'var elem = document.getElementById(id);' +
'if(elem != null){' +
'var selection = window.getSelection();' +
'if(selection != null){' +
'if(offset < 0){' +
'selection.selectAllChildren(elem);' +
'selection.collapseToEnd();' +
'}else{' +
'selection.collapse(elem, offset);' +
'}' +
'return true;' +
'}' +
'}' +
'return false;' +
'}" +
')');
                // The function and the global object are both disposed when the block ends. The
                // global object is named jsobject and gets a debug method bound to outer.OnDebug,
                // and this is done before the function runs.
                using (jsobject)
                using (var globalObj = (JSObject)this.outer.CreateGlobalJavascriptObject("jsobject"))
                {
                    if (globalObj != null)
                    {
                        globalObj.Bind("debug", false, this.outer.OnDebug);
                    }
                    // Wraps isUp in a JSValue and invokes the page function. Any result is
                    // discarded.
                    jsobject(new JSValue(isUp));
                }
            }
        }
        #endregion AbstructScrollV

        #region AbstructScrollH
        /// <summary>
        /// AbstractScroll classのHorizontalバージョン
        /// </summary>
        public abstract class AbstructScrollH : AbstructScroll
        {
            public AbstructScrollH(ViewBrowser outer)
                : base(outer)
            {
            }

            /// <summary>
            /// This version pages by window height. isUp again becomes the script's isdown, so true
            /// scrolls down while scrollTop + innerHeight &lt; clientHeight, and false scrolls up
            /// while scrollTop is above 0.
            /// </summary>
            public override void Scroll(bool isUp)
            {
                // The spans keep document order here, because their top offsets already rise down
                // the page. After a scroll, binarySearch looks for scrollTop with small false,
                // aiming at the first span at or below the new top edge. For example, with tops 0,
                // 200, 400, 600 and a scrollTop of 100, the loop ends on 0 and then steps forward
                // to 200. Without a scroll, the caret goes to the last span when isdown is true
                // and to the first span otherwise. moveCaretId with -1 selects the span's children
                // and collapses the selection to its end.
                dynamic jsobject = (JSObject)this.outer.ExecuteJavascriptWithResult(
@"new Function('isdown',
'var scroll = false;' +
'if(isdown == true){'+
'if(document.body.scrollTop + window.innerHeight < document.body.clientHeight){' +
'window.scrollBy(0, window.innerHeight);' +
'scroll = true;' +
'}' +
'}else{' +
'if(0 < document.body.scrollTop){' +
'window.scrollBy(0, -window.innerHeight);' +
'scroll = true;' +
'}' +
'}' +
'var array = Array.apply(null, document.getElementsByTagName(""span""));var elements = array.filter(isPhraseFilter);' +
'if(scroll == true){' +
'var index = binarySearch(elements, document.body.scrollTop, false);' +
'moveCaretId(elements[index].id, -1);' +
'}else{' +
'if(isdown == true){' +
'moveCaretId(elements[elements.length-1].id, -1);' +
'}else{' +
'moveCaretId(elements[0].id, -1);' +
'}' +
'}' +
'function getElementTop(element){' +
'if(element.offsetParent != null && element.offsetParent.tagName.toLowerCase() != ""body""){' +
'return element.offsetTop + getElementTop(element.offsetParent);' +
'}' +
'return element.offsetTop;' +
'}' +
'function isPhraseFilter(element){' +
'return (element.id != null && 0 < element.id.length);' +
'}' +
'function binarySearch(elements, search, small){' +
'var low  = 0;var high = elements.length - 1;' +
'var index = 0;var pos = 0;' +
'while(low <= high){' +
'index = Math.floor((low + high) / 2);' +
'pos = getElementTop(elements[index]);' +
'if(pos == search){' +
'break;' +
'}else if(pos > search){' +
'high = index - 1;' +
'}else{' +
'low = index + 1;' +
'}' +
'}' +
'if(small == true && search < pos){' +
'for(var i=index-1; 0<=i; i--){' +
'pos = getElementTop(elements[i]);' +
'if(pos < search){' +
'index = i;' +
'break;' +
'}' +
'}' +
'}else if(small == false && pos < search){' +
'for(var i=index+1; i<elements.length; i++){' +
'pos = getElementTop(elements[i]);' +
'if(search < pos){' +
'index = i;' +
'break;' +
'}' +
'}' +
'}' +
'return index;' +
'}' +
'function moveCaretId(id, offset){' +
'var elem = document.getElementById(id);' +
'if(elem != null){' +
'var selection = window.getSelection();' +
'if(selection != null){' +
'if(offset < 0){' +
'selection.selectAllChildren(elem);' +
'selection.collapseToEnd();' +
'}else{' +
'selection.collapse(elem, offset);' +
'}' +
'return true;' +
'}' +
'}' +
'return false;' +
'}" +
')');
                // Uses the same disposal and the same debug binding as the vertical version.
                using (jsobject)
                using (var globalObj = (JSObject)this.outer.CreateGlobalJavascriptObject("jsobject"))
                {
                    if (globalObj != null)
                    {
                        globalObj.Bind("debug", false, this.outer.OnDebug);
                    }
                    jsobject(new JSValue(isUp));
                }
            }
        }
        #endregion AbstructScrollH

        #region CssEditManager
        protected partial class CssEditManager
        {
            /// <summary>
            /// The browser whose page this manager edits.
            /// </summary>
            protected ViewBrowser outer;
            /// <summary>
            /// Created with SupportsRecursion, so a thread that already holds the lock can enter it
            /// again without a LockRecursionException.
            /// </summary>
            protected ReaderWriterLockSlim slimLock;

            protected CssSelectorFactory factory;
            /// <summary>
            /// Typed as object. The constructor leaves it null.
            /// </summary>
            protected object styleElement;

            /// <summary>
            /// Stores the outer browser and creates the lock and the selector factory. styleElement
            /// is not assigned here.
            /// </summary>
            public CssEditManager(ViewBrowser outer)
            {
                this.outer = outer;

                this.slimLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

                this.factory = new CssSelectorFactory();
            }
        }
        #endregion CssEditManager
    }
}
