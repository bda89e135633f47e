/*
 * Tracks highlighted elements in the hosted Awesomium page and scrolls the view to elements.
 * HighlightViewManager keeps a factory of highlight entries keyed by element id, guarded by
 * slimLock. Delete, Clear and Update add or remove per-id color and background-color rules through
 * the outer control's cssManager. TemporaryClear instead blanks element styles with script and
 * leaves the entries in place. AbstructScroll holds the Position and WritingMode that CheckParams
 * matches, and each scroll class positions an element either with scrollIntoView or with a
 * generated JavaScript function.
 */
namespace Velvevio.Controls.Browser
{
    using Awesomium.Core;
    using Awesomium.Windows.Forms;
    using Microsoft.CSharp.RuntimeBinder;
    using Velvevio.Controls;
    using Velvevio.Controls.Properties;
    using System;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Windows.Forms;

    public partial class ViewBrowser : VelvevioWebControl
    {
        protected partial class HighlightViewManager
        {
            /// <summary>
            /// Returns true when the id is not tracked. Returns false, keeping the entry, when the
            /// page has no element with that id. Otherwise it deletes both "#id" rules and removes
            /// the entry from the factory.
            /// </summary>
            public bool Delete(string id)
            {
                slimLock.EnterWriteLock();
                try
                {
                    if (!factory.Exist(id))
                    {
                        return true;
                    }
                    dynamic obj = outer.document.getElementById(id);
                    if (obj == null)
                    {
                        return false;
                    }
                    outer.cssManager.DeleteRule("#" + id, "color", String.Empty, false);
                    outer.cssManager.DeleteRule("#" + id, "background-color", String.Empty);
                    var target = factory.Factory(id) as ViewBrowser.HighlightProperty;
                    factory.Remove(target);
                    return true;
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Takes only the read lock, since it just queries the factory.
            /// </summary>
            public bool Exist(string id)
            {
                slimLock.EnterReadLock();
                try
                {
                    return factory.Exist(id);
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }

            /// <summary>
            /// Factory entries are dropped whenever any exist. The page's rules are removed and
            /// HideHighlightEvent raised only when the document is ready and update is true;
            /// otherwise the stylesheet rules stay in the page. With an empty factory nothing
            /// happens and no event is raised.
            /// </summary>
            public void Clear(bool update)
            {
                slimLock.EnterWriteLock();
                try
                {
                    if (0 < factory.Count)
                    {
                        if (outer.IsDocumentReady)
                        {
                            if (update)
                            {
                                // Iterates over a ToArray snapshot rather than the factory itself.
                                foreach (var highlightProperty in factory.ToArray())
                                {
                                    outer.cssManager.DeleteRule("#" + highlightProperty.ID, "color", String.Empty, false);
                                    outer.cssManager.DeleteRule("#" + highlightProperty.ID, "background-color", String.Empty);
                                }

                                if (HideHighlightEvent != null)
                                {
                                    HideHighlightEvent.Invoke(this, new SimpleEventArgs<String>(String.Empty));
                                }
                            }
                        }
                        factory.Clear();
                    }
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Re-inserts both rules for every tracked id using the current FontColorStyle and
            /// BackgroundColorStyle. Only the background-color call receives immed. Unlike Clear,
            /// it does not check IsDocumentReady.
            /// </summary>
            public void Update(bool immed)
            {
                slimLock.EnterWriteLock();
                try
                {
                    if (0 < factory.Count)
                    {
                        foreach (var highlightProperty in factory.ToArray())
                        {
                            var key = "#" + highlightProperty.ID;
                            outer.cssManager.InsertRule(key, "color", FontColorStyle, false);
                            outer.cssManager.InsertRule(key, "background-color", BackgroundColorStyle, immed);
                        }
                    }
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Blanks the style values of each tracked element in the page. Factory entries and
            /// cssManager rules are untouched, so a later Update can reapply them.
            /// </summary>
            public void TemporaryClear()
            {
                slimLock.EnterWriteLock();
                try
                {
                    if (0 < factory.Count)
                    {
                        // All ids are packed into one JSValue array, which the script receives as
                        // its single ids argument.
                        JSValue[] args = Array.ConvertAll(factory.ToArray(), (ViewBrowser.HighlightProperty value) => new JSValue(value.ID));

                        // Tries up to BrowserAccessRetryCnt times. After any exception it pumps
                        // the message loop and sleeps BrowserAccessRetryIntarval before the next
                        // attempt. If every attempt fails, no error is reported and
                        // HideHighlightEvent is still raised.
                        for (int i = 0; i < Properties.Settings.Default.BrowserAccessRetryCnt; i++)
                        {
                            try
                            {
                                dynamic func = (JSObject)outer.ExecuteJavascriptWithResult(
                                    "new Function('ids','for(var i=0; i<ids.length; i++){var element = document.getElementById(ids[i]);if(element != null){element.style.fontColor = \"\";element.style.backgroundColor = \"\";}}')");

                                // Disposes the JSObject wrapper once the call returns.
                                using (func)
                                {
                                    func(args);
                                }
                                break;
                            }
                            catch
                            {
                                Application.DoEvents();
                                Thread.Sleep(Properties.Settings.Default.BrowserAccessRetryIntarval);
                            }
                        }

                        if (HideHighlightEvent != null)
                        {
                            HideHighlightEvent.Invoke(this, new SimpleEventArgs<String>(String.Empty));
                        }
                    }
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Base for the scroll strategies. A strategy is selected by its Position and WritingMode
        /// and keeps the owning ViewBrowser to reach its document and script execution.
        /// </summary>
        public abstract class AbstructScroll : IFactoryItem
        {
            protected ViewBrowser outer;
            protected object screenWidth;
            protected object rect;

            public abstract void Scroll(String element);
            public abstract void Scroll(String startID, String endID);
            public abstract void Scroll(bool isUp);

            public string Position { get; set; }
            public string WritingMode { get; set; }

            public AbstructScroll(ViewBrowser outer)
            {
                this.outer = outer;
            }
            /// <summary>
            /// Returns false for a null or empty argument list. Otherwise param[0] is compared with
            /// Position and param[1] with WritingMode, and both must match exactly, e.g. ("a","b")
            /// matches only when Position is "a" and WritingMode is "b".
            /// </summary>
            public bool CheckParams(params string[] param)
            {
                if (param == null || param.Length == 0)
                {
                    return false;
                }

                if (Position.Equals(param[0]) && WritingMode.Equals(param[1]))
                {
                    return true;
                }

                return false;
            }
        }
        protected class ScrollBottomH : AbstructScrollH
        {
            public ScrollBottomH(ViewBrowser outer)
                : base(outer)
            { }

            /// <summary>
            /// scrollIntoView(false) aligns the element's bottom edge with the bottom of the
            /// visible area.
            /// </summary>
            public override void Scroll(string element)
            {
                dynamic currentElement = outer.document.getElementById(element);
                currentElement.scrollIntoView(false);
            }

            /// <summary>
            /// For a range, the end element is used, so the range's end lands at the bottom.
            /// </summary>
            public override void Scroll(string startID, string endID)
            {
                Scroll(endID);
            }
        }
        protected class ScrollBottomV : AbstructScrollV
        {
            public ScrollBottomV(ViewBrowser outer)
                : base(outer)
            { }
            /// <summary>
            /// The script starts at the element and climbs parentNode until it reaches an element
            /// node. It reads that node's bounding-rect left and scales it by the zoom percentage,
            /// e.g. left 300 at zoom 150 gives 450. It then scrolls horizontally by that amount. A
            /// missing element leaves the view unchanged.
            /// </summary>
            public override void Scroll(string element)
            {
                dynamic func = (JSObject)outer.ExecuteJavascriptWithResult(
                    "new Function('elementID','zoom','var currentElement = document.getElementById(elementID);if( currentElement != null ){scrollBottom(currentElement, zoom);}function scrollBottom(node, zoom){while(node != null){if(node.nodeType == Node.ELEMENT_NODE){var rect = node.getBoundingClientRect();var scroll = rect.left;if(zoom != 100){scroll = (scroll * zoom) / 100;}window.scrollBy(scroll, 0);return;}node = node.parentNode;}}')");

                using (func)
                {
                    // Runs the function only if ExecuteJavascriptWithResult produced one.
                    if (func != null)
                    {
                        func(element, outer.CurrentZoom);
                    }
                }
            }

            public override void Scroll(string startID, string endID)
            {
                Scroll(endID);
            }
        }
        protected class ScrollCenterH : AbstructScrollH
        {
            public ScrollCenterH(ViewBrowser outer)
                : base(outer)
            { }

            /// <summary>
            /// The script sums offsetTop up the offsetParent chain, stopping below body, to get the
            /// element's page top. It then scrolls vertically so the element's middle sits at the
            /// viewport's middle. For example, innerHeight 800, offsetHeight 40 and top 1000 give
            /// 1000 - 400 + 20 = 620.
            /// </summary>
            public override void Scroll(string element)
            {
                dynamic func = (JSObject)outer.ExecuteJavascriptWithResult(
                    "new Function('elementID','var currentElement = document.getElementById(elementID);if( currentElement != null ){var position = window.innerHeight/2;var eleHeightHalf = currentElement.offsetHeight / 2;var eleTop = getElementTop(currentElement);window.scroll(0, eleTop - position + eleHeightHalf);}function getElementTop(element){if(element.offsetParent != null && element.offsetParent.tagName.toLowerCase() != \"body\"){return element.offsetTop + getElementTop(element.offsetParent);}return element.offsetTop;}')");

                using (func)
                {
                    if (func != null)
                    {
                        func(element);
                    }
                }
            }

            /// <summary>
            /// For a range, the start element is centred rather than the end.
            /// </summary>
            public override void Scroll(string startID, string endID)
            {
                Scroll(startID);
            }
        }
        protected partial class ScrollCenterV : AbstructScrollV
        {
            public ScrollCenterV(ViewBrowser outer)
                : base(outer)
            { }
        }
    }
}
