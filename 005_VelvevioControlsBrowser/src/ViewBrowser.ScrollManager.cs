/*
 * Scrolls the hosted page to one element, to a pair of elements, or up and down, picking a scroll
 * strategy from the scroll position type and the effective writing mode. ScrollManager belongs to
 * a ViewBrowser and remembers the last element id it targeted. A repeated request for that id is
 * skipped, and Update can repeat the last scroll. On every call it asks ScrollFactory for a
 * strategy. The strategies shown either use the DOM directly or compile a JavaScript function in
 * the page and call it with ids and the current zoom, moving the window horizontally so the target
 * lines up with an edge of the window.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Awesomium.Core;
using Velvevio.Controls.Properties;

namespace Velvevio.Controls.Browser
{
    public partial class ViewBrowser : VelvevioWebControl
    {
        #region ScrollManager

        /// <summary>スクロールを管理するクラスです。</summary>
        protected class ScrollManager
        {
            /// <summary>親のインスタンス。</summary>
            protected ViewBrowser outer;
            /// <summary>スクロールクラスファクトリ。</summary>
            protected ScrollFactory factory;
            /// <summary>スクロールIDを保持します。</summary>
            protected string scrolledId = string.Empty;
            /// <summary>スクロールロック状態フラグ。</summary>
            private bool scrollLock;

            /// <summary>コンストラクタ</summary>
            /// <param name="outer">親クラスのインスタンス</param>
            public ScrollManager(ViewBrowser outer)
            {
                this.outer = outer;
                // The factory is made once and reused; each DoScroll asks it for a strategy that
                // matches the current Type and writing mode, so a change to either takes effect on
                // the next scroll.
                this.factory = new ScrollFactory(this.outer);
                // The lock starts off.
                this.scrollLock = false;
            }

            /// <summary>スクロール方法を設定する。</summary>
            public ScrollPositionEnum Type { get; set; }

            /// <summary>スクロールロック状態を設定する。</summary>
            public bool ScrollLock
            {
                // Write-only. Only Scroll(string) reads the lock, so range scrolls, up/down
                // scrolls and Update ignore it.
                set
                {
                    this.scrollLock = value;
                }
            }

            /// <summary>
            /// IDで指定した要素までスクロールする。
            /// 現在のスクロールIDで、ロックする場合はスクロールしない。
            /// </summary>
            /// <param name="elementId">スクロールさせる要素のID値。</param>
            /// <returns>スクロールしたらtrue、しない場合はfalse。</returns>
            public bool Scroll(string elementId)
            {
                // Goes on for an empty id or a new id. The same id as last time returns false
                // without touching the page.
                if (string.IsNullOrEmpty(elementId) || this.scrolledId != elementId)
                {
                    // The id is stored before the lock is checked, so a target given while locked
                    // is still remembered. Example: with the lock on, Scroll("a") stores "a" and
                    // returns true; once the lock is off, Update() calls DoScroll for "a".
                    this.scrolledId = elementId;
                    // An empty id clears the stored target and returns true without scrolling, and
                    // so does a locked call; otherwise the result is whatever DoScroll returns.
                    return string.IsNullOrEmpty(elementId) || this.scrollLock || this.DoScroll();
                }

                return false;
            }

            /// <summary>
            /// IDで指定した要素までスクロールする。
            /// 現在のスクロールIDで、ロックする場合はスクロールしない。
            /// </summary>
            /// <param name="startID">スクロールさせる要素先頭のID値。</param>
            /// <param name="endID">スクロールさせる要素末尾のID値。</param>
            /// <returns>スクロールしたらtrue、しない場合はfalse。</returns>
            public bool Scroll(string startID, string endID)
            {
                // When both ids are null or empty nothing is done, and the method falls through to
                // return false.
                if (string.IsNullOrEmpty(startID) && string.IsNullOrEmpty(endID))
                {

                }
                else
                {
                    // Clearing the stored id leaves Update nothing to repeat after a range scroll.
                    // It also means the next Scroll(string) is not skipped, even for the id used
                    // before.
                    this.scrolledId = string.Empty;
                    return this.DoScroll(startID, endID);
                }

                return false;
            }

            /// <summary>
            /// スクロールする。
            /// </summary>
            /// <param name="isUp">上スクロールならtrue、下スクロールならfalse。</param>
            /// <returns>スクロールしたらtrue、しない場合はfalse。</returns>
            public bool Scroll(bool isUp)
            {
                // Up/down scrolling skips both the lock and the stored id.
                return this.DoScroll(isUp);
            }

            /// <summary>現在のスクロール状態を再設定する。</summary>
            /// <returns>スクロールしたらtrue、しない場合はfalse。</returns>
            public bool Update()
            {
                // Repeats the last single-element scroll; returns false when no id is stored.
                return string.IsNullOrEmpty(this.scrolledId) ? false : this.DoScroll();
            }

            /// <summary>スクロールを実行する。</summary>
            /// <returns>スクロールしたらtrue、しない場合はfalse。</returns>
            private bool DoScroll()
            {
                // Until the document is ready no strategy is built and false is returned.
                if (outer.IsDocumentReady)
                {
                    var watch = new System.Diagnostics.Stopwatch();
                    watch.Start();

                    var writingMode = string.Empty;

                    // 入力時の操作スクロール対応
                    if (this.outer.fontManager.WritingMode == WriteingModeEnum.Original)
                    {
                        // In Original mode the page's own mode from OriginalWritingMode is used,
                        // so the factory gets that mode's name instead of Original.
                        writingMode = this.outer.fontManager.OriginalWritingMode.ToString();
                    }
                    else
                    {
                        writingMode = this.outer.fontManager.WritingMode.ToString();
                    }

                    // The strategy is chosen from the names of the scroll type and the writing
                    // mode. If the result is not an AbstructScroll, the scroll step is skipped.
                    var scroll = this.factory.Factory(this.Type.ToString(), writingMode) as AbstructScroll;

                    if (scroll != null)
                    {
                        // Page access can throw, so the call is tried up to BrowserAccessRetryCnt
                        // times. Example with a count of 3: failures at attempts 0 and 1 each pump
                        // messages and sleep, and a failure at attempt 2 returns false. Success at
                        // any attempt leaves the loop. With a count of 0 no attempt is made and
                        // true is returned.
                        for( int i = 0; i < Settings.Default.BrowserAccessRetryCnt; i++ )
                        {
                            try
                            {
                                scroll.Scroll(this.scrolledId);
                            }
                            catch
                            {
                                if (i + 1 == Settings.Default.BrowserAccessRetryCnt)
                                {
                                    return false;
                                }

                                // Pumping the Windows Forms message queue lets pending UI-thread
                                // work run before the pause and the next try.
                                Application.DoEvents();
                                System.Threading.Thread.Sleep( Settings.Default.BrowserAccessRetryIntarval );
                                continue;
                            }

                            // A call that did not throw ends the loop.
                            break;
                        }
                    }

                    watch.Stop();

                    // True means the document was ready and no try failed; it does not show that a
                    // strategy was found.
                    return true;
                }

                return false;
            }

            /// <summary>スクロールを実行する。</summary>
            /// <returns>スクロールしたらtrue、しない場合はfalse。</returns>
            private bool DoScroll(string startID, string endID)
            {
                // Picks the mode and strategy the same way as the single-element DoScroll, but
                // tries only once: an exception from the strategy goes up to the caller.
                if (outer.IsDocumentReady)
                {
                    var watch = new System.Diagnostics.Stopwatch();
                    watch.Start();

                    var writingMode = string.Empty;

                    // 入力時の操作スクロール対応
                    if (this.outer.fontManager.WritingMode == WriteingModeEnum.Original)
                    {
                        writingMode = this.outer.fontManager.OriginalWritingMode.ToString();
                    }
                    else
                    {
                        writingMode = this.outer.fontManager.WritingMode.ToString();
                    }

                    var scroll = this.factory.Factory(this.Type.ToString(), writingMode) as AbstructScroll;

                    if (scroll != null)
                    {
                        // The range ids are passed on as given; the stored id is not used.
                        scroll.Scroll(startID, endID);
                    }

                    watch.Stop();

                    return true;
                }

                return false;
            }

            /// <summary>スクロールを実行する。</summary>
            /// <param name="isUp">上スクロールならtrue、下スクロールならfalse。</param>
            /// <returns>スクロールしたらtrue、しない場合はfalse。</returns>
            private bool DoScroll(bool isUp)
            {
                // Tries once with no retry, like the range variant, so exceptions go up to the
                // caller.
                if (outer.IsDocumentReady)
                {
                    var watch = new System.Diagnostics.Stopwatch();
                    watch.Start();

                    var writingMode = string.Empty;

                    // 入力時の操作スクロール対応
                    if (this.outer.fontManager.WritingMode == WriteingModeEnum.Original)
                    {
                        writingMode = this.outer.fontManager.OriginalWritingMode.ToString();
                    }
                    else
                    {
                        writingMode = this.outer.fontManager.WritingMode.ToString();
                    }

                    var scroll = this.factory.Factory(this.Type.ToString(), writingMode) as AbstructScroll;

                    if (scroll != null)
                    {
                        // The direction goes straight to the strategy, which decides how far to
                        // move.
                        scroll.Scroll(isUp);
                    }

                    watch.Stop();

                    return true;
                }

                return false;
            }
        }

        #endregion

        /// <summary>
        /// A strategy that relies on the browser's own scrollIntoView instead of injected script.
        /// </summary>
        protected class ScrollTopH : AbstructScrollH
        {
            public ScrollTopH(ViewBrowser outer)
                : base(outer)
            {

            }

            public override void Scroll(string element)
            {
                // An unknown id gives null, and then nothing happens.
                var current = outer.document.getElementById(element);
                if (current != null)
                {
                    // Passing true lines the element's top up with the top of the visible area.
                    current.scrollIntoView(true);
                }
            }

            public override void Scroll(string startID, string endID)
            {
                // Only the start of the range is scrolled to; endID is ignored.
                this.Scroll(startID);
            }
        }

        protected partial class ScrollTopV : AbstructScrollV
        {
            public ScrollTopV(ViewBrowser outer)
                : base(outer)
            {

            }

            /// <summary>
            /// Scrolls horizontally so the element's right edge lines up with the window's right
            /// edge.
            /// </summary>
            public override void Scroll(string element)
            {
                // The page compiles the script text into a Function and returns it as a JSObject,
                // which is disposed after use. The function takes the first element node from the
                // target upward and scrolls by rect.right minus innerWidth, multiplied by zoom/100
                // unless zoom is 100. Example: right 1500, innerWidth 1000 and zoom 150 give 500,
                // scaled to 750.
                using (dynamic func = (JSObject)this.outer.ExecuteJavascriptWithResult(@"new Function('elementID','zoom','var currentElement = document.getElementById(elementID);if( currentElement != null ){scrollTop(currentElement, zoom);}function scrollTop(node, zoom){while(node != null){if(node.nodeType == Node.ELEMENT_NODE){var rect = node.getBoundingClientRect();var screenWidth =  window.innerWidth;var scroll = rect.right - screenWidth;if(zoom != 100){scroll = (scroll * zoom) / 100;}window.scrollBy(scroll, 0);return;}node = node.parentNode;}}')"))
                {
                    // If the script did not return an object, nothing is called.
                    if (func != null)
                    {
                        // CurrentZoom is read at call time, so the distance follows the zoom at
                        // that moment.
                        func(element, this.outer.CurrentZoom);
                    }
                }
            }

            public override void Scroll(string startID, string endID)
            {
                // Only the start element is used; endID is ignored.
                this.Scroll(startID);
            }
        }

        protected partial class ScrollFixV : AbstructScrollV
        {
            /// <summary>
            /// Moves the window only when the target is partly or wholly outside it, instead of
            /// always aligning it.
            /// </summary>
            public override void Scroll(string element)
            {
                var rubySizeRate = FontSizeAttribute.GetFontSize(RubyFontSizeEnum.Default);
                // The percent sign is removed so the script can parseFloat the rate; "50%" becomes
                // "50".
                rubySizeRate = rubySizeRate.Replace("%", string.Empty);

                // The script starts at the target's first element node. Inside a td it uses the
                // row's edges, each minus the row's vertical offset from the table top. A row cut
                // off on the left gets its right edge lined up with the window's right edge, and
                // one past the right edge gets its left edge moved to 0. Outside tables, an
                // element cut off on the left ends inside the right edge, leaving a gap of font
                // size × rate / 100 (16px at rate 50 gives 8px). One past the right edge goes to
                // the left edge through scrollBottom. A fully visible element is left alone.
                using (dynamic func = (JSObject)this.outer.ExecuteJavascriptWithResult(@"new Function('elementID','rubySizeRate','zoom','var currentElement = document.getElementById(elementID);while(currentElement != null){if(currentElement.nodeType == Node.ELEMENT_NODE){var screenWidth = window.innerWidth;var cell = getCurrentCell(currentElement);if(cell != null){var table = cell;while(table.tagName.toLowerCase() != ""table""){table = table.parentNode;}var tbrect = table.getBoundingClientRect();var tr = cell.parentNode;var trrect = tr.getBoundingClientRect();var diff = trrect.top - tbrect.top;var top = trrect.top - diff;var right = trrect.right - diff;var bottom = trrect.bottom - diff;var left = trrect.left - diff;if(left < 0){var scroll = right - screenWidth;if(zoom != 100){scroll = (scroll * zoom) / 100;}window.scrollBy(scroll, 0);}else{if(right > screenWidth){var scroll = left;if(zoom != 100){scroll = (scroll * zoom) / 100;}window.scrollBy(scroll, 0);}}}else{var rect = currentElement.getBoundingClientRect();var eleStyleFont = getIdStyle(elementID, ""font-size"");var eleFontsize = parseFloat(eleStyleFont, 10);var eleRubySizeRate = parseFloat(rubySizeRate, 10);if(rect.left < 0){var scroll = rect.right - screenWidth + (eleFontsize * (eleRubySizeRate / 100));if(zoom != 100){scroll = (scroll * zoom) / 100;}window.scrollBy(scroll, 0);}else{if(rect.right > screenWidth){scrollBottom(currentElement, zoom);}}}return;}currentElement = currentElement.parentNode;}function scrollTop(node, zoom){while(node != null){if(node.nodeType == Node.ELEMENT_NODE){var rect = node.getBoundingClientRect();var screenWidth =  window.innerWidth;var scroll = rect.right - screenWidth;if(zoom != 100){scroll = (scroll * zoom) / 100;}window.scrollBy(scroll, 0);return;}node = node.parentNode;}}function scrollBottom(node, zoom){while(node != null){if(node.nodeType == Node.ELEMENT_NODE){var rect = node.getBoundingClientRect();var scroll = rect.left;if(zoom != 100){scroll = (scroll * zoom) / 100;}window.scrollBy(scroll, 0);return;}node = node.parentNode;}}function getCurrentTable(){var figure = getFirstFigure(null);if(figure == null){return null;}else{var elements = figure.getElementsByTagName(""table"");if(elements[0] != null){return elements[0];}}return null;function getFirstFigure(node){var figueNode = null;if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""figure""){figueNode = node;}}node = node.parentNode;} while(node != null);return figueNode;}}function getCurrentCell(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""td""){return node;}}node = node.parentNode;} while(node != null);return null;}function getIdStyle(selector, propety){var element = document.getElementById(selector);if(element == null){return null;}else{var style = document.defaultView.getComputedStyle(element, """");return style.getPropertyValue(propety);}}')"))
                {
                    if (func != null)
                    {
                        // The arguments follow the Function's parameter order: id, rate string,
                        // zoom.
                        func(element, rubySizeRate, this.outer.CurrentZoom);
                    }
                }
            }

            public override void Scroll(string startID, string endID)
            {
                // The same ruby rate as in the single-element case, with the percent sign removed.
                var rubySizeRate = FontSizeAttribute.GetFontSize(RubyFontSizeEnum.Default);
                rubySizeRate = rubySizeRate.Replace("%", string.Empty);

                // Both elements must exist. The start element is treated as the right bound and
                // the end element as the left bound. A start inside a table cell uses the row
                // logic of the single-element case. Otherwise, if the end is cut off on the left,
                // the start's right edge is placed inside the window with the ruby gap. If the
                // start is past the right edge and the span is wider than the window, the start is
                // placed the same way; if not, the end goes to the left edge. Example: window
                // 1000, start.right 1200, end.left 300: the span of 900 fits, and scrolling by 300
                // puts the range at 0 to 900.
                using (dynamic func = (JSObject)this.outer.ExecuteJavascriptWithResult(@"new Function('startID','endID','rubySizeRate','zoom','var startElement = document.getElementById(startID);var endElement = document.getElementById(endID);if(startElement != null && endElement){var screenWidth =  window.innerWidth;var cell = getCurrentCell(startElement);if(cell != null){var table = cell;while(table.tagName.toLowerCase() != ""table""){table = table.parentNode;}var tbrect = table.getBoundingClientRect();var tr = cell.parentNode;var trrect = tr.getBoundingClientRect();var diff = trrect.top - tbrect.top;var top = trrect.top - diff;var right = trrect.right - diff;var bottom = trrect.bottom - diff;var left = trrect.left - diff;if(left < 0){var scroll = right - screenWidth;if(zoom != 100){scroll = (scroll * zoom) / 100;}window.scrollBy(scroll, 0);}else{if(right > screenWidth){var scroll = left;if(zoom != 100){scroll = (scroll * zoom) / 100;}window.scrollBy(scroll, 0);}}}else{var rectRight = startElement.getBoundingClientRect();var rectLeft = endElement.getBoundingClientRect();var eleStyleFont = getIdStyle(startID, ""font-size"");var eleFontsize = parseFloat(eleStyleFont, 10);var eleRubySizeRate = parseFloat(rubySizeRate, 10);if(rectLeft.left < 0){var scroll = rectRight.right - screenWidth + (eleFontsize * (eleRubySizeRate / 100));if(zoom != 100){scroll = (scroll * zoom) / 100;}window.scrollBy(scroll, 0);}else if(rectRight.right > screenWidth){if((rectRight.right - rectLeft.left) > screenWidth){var scroll = rectRight.right - screenWidth + (eleFontsize * (eleRubySizeRate / 100));if(zoom != 100){scroll = (scroll * zoom) / 100;}window.scrollBy(scroll, 0);}else{scrollBottom(endElement, zoom);}}}}function scrollTop(node, zoom){while(node != null){if(node.nodeType == Node.ELEMENT_NODE){var rect = node.getBoundingClientRect();var screenWidth =  window.innerWidth;var scroll = rect.right - screenWidth;if(zoom != 100){scroll = (scroll * zoom) / 100;}window.scrollBy(scroll, 0);return;}node = node.parentNode;}}function scrollBottom(node, zoom){while(node != null){if(node.nodeType == Node.ELEMENT_NODE){var rect = node.getBoundingClientRect();var scroll = rect.left;if(zoom != 100){scroll = (scroll * zoom) / 100;}window.scrollBy(scroll, 0);return;}node = node.parentNode;}}function getCurrentCell(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""td""){return node;}}node = node.parentNode;} while(node != null);return null;}function getIdStyle(selector, propety){var element = document.getElementById(selector);if(element == null){return null;}else{var style = document.defaultView.getComputedStyle(element, """");return style.getPropertyValue(propety);}}')"))
                {
                    if (func != null)
                    {
                        // The two ids come first, then the rate string and the zoom, matching the
                        // Function's parameters.
                        func(startID, endID, rubySizeRate, this.outer.CurrentZoom);
                    }
                }
            }
        }
    }
}
