/*
 * Reads the loaded page's markup and places the caret by running JavaScript in the embedded
 * Awesomium view, with every call guarded by the shared slimLock. GetDocumentOuterHTML holds the
 * read lock. It clears the single highlight and, optionally, the dummy style, reads the markup
 * through a retried script, then restores the style and updates the highlight and scroll managers.
 * IsStartLine and SetSelection hold the write lock, build a JavaScript Function from a script
 * string and call it with an element id. When the document is not completed, each method returns
 * an empty string or false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyViewBrowser : ViewBrowser
    {
        public string GetDocumentOuterHTML(bool isStyleClear = true)
        {
            // A missing source, or one whose absolute path is "blank" as with about:blank, returns
            // empty before any lock is taken.
            if (this.Source == null || this.Source.AbsolutePath.Equals("blank", StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }

            slimLock.EnterReadLock();
            try
            {
                if (IsDocumentCompleated)
                {
                    // The highlight is cleared for the read and redrawn by Update(true) further
                    // down.
                    singleHighlightManager.TemporaryClear();

                    if (isStyleClear == true)
                    {
                        // The dummy style is only removed when isStyleClear is true, and only then
                        // is it appended again after the read.
                        cssManager.RemoveDummyStyle();
                    }

                    var result = string.Empty;
                    // Tries up to BrowserAccessRetryCnt times and stops at the first non-null
                    // result; a count of zero skips the loop and yields an empty result.
                    for (var i = 0; i < Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryCnt; i++)
                    {
                        try
                        {
                            // The script trims each img src at the first "?" before reading
                            // outerHTML, then puts the saved src values back, so only the returned
                            // text loses the query strings. br elements inside spans are likewise
                            // removed only while outerHTML is read, then put back in reverse order.
                            using (var jsobj = (JSObject)this.ExecuteJavascriptWithResult("new Function('var srcs = new Array();var images = document.getElementsByTagName(\"img\");if(images != null && 0 < images.length){for(var i = 0; i < images.length; i++){var src = images[i].getAttribute(\"src\");srcs.push(src);if(src != null){images[i].setAttribute(\"src\", src.split(\"?\")[0]);}}}var brs = new Array();var spans = document.getElementsByTagName(\"span\");if(spans != null && 0 < spans.length){for(var i = 0; i < spans.length; i++){var breaks = spans[i].getElementsByTagName(\"br\");for(var j = breaks.length - 1; j >= 0; j--){brs.push([breaks[j].parentNode, breaks[j], breaks[j].nextSibling]);breaks[j].parentNode.removeChild(breaks[j]);}}}var outerhtml = document.documentElement.outerHTML;for(var i = brs.length - 1; i >= 0; i--){brs[i][0].insertBefore(brs[i][1], brs[i][2]);}if(images != null && 0 < images.length){for(var i = 0; i < images.length; i++){var src = images[i].getAttribute(\"src\");srcs.push(src);if(srcs[i] != null){images[i].setAttribute(\"src\", srcs[i]);}}}return outerhtml;')"))
                            {
                                if (jsobj != null)
                                {
                                    // jsobj is the compiled Function, and invoking it dynamically
                                    // runs the script and returns the markup.
                                    dynamic html = ((dynamic)jsobj)();
                                    if (html != null)
                                    {
                                        result = (string)html;
                                        break;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // A throw on the final attempt returns empty at once; earlier throws
                            // wait and retry. With a count of 3, failures at i=0 and i=1 retry,
                            // and a failure at i=2 returns.
                            if (i + 1 == Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryCnt)
                            {
                                return string.Empty;
                            }
                            // Pumps pending window messages so the view can progress before the
                            // next attempt.
                            System.Windows.Forms.Application.DoEvents();
                            System.Threading.Thread.Sleep(Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryIntarval);
                        }
                    }

                    // Covers a script that returned an empty string and the case where every
                    // attempt returned null without throwing.
                    if (string.IsNullOrEmpty(result))
                    {
                        return string.Empty;
                    }

                    if (isStyleClear == true)
                    {
                        cssManager.AppendDummyStyle();
                    }
                    else
                    {
                        // With the dummy style kept in the page, this exact empty style element is
                        // stripped from the returned text only.
                        result = result.Replace("<style type=\"text/css\"></style>", string.Empty);
                    }

                    singleHighlightManager.Update(true);
                    scrollManager.Update();


                    return result;
                }
            }
            finally
            {
                slimLock.ExitReadLock();
            }

            return string.Empty;
        }

        public virtual bool IsStartLine(string id)
        {
            // The write lock excludes GetDocumentOuterHTML's read lock and the other caret calls
            // while the script runs.
            slimLock.EnterWriteLock();
            try
            {
                if (IsDocumentCompleated)
                {
                    // True when the element exists and either has no previous element sibling or
                    // follows a br. Text nodes are ignored by previousElementSibling, and a
                    // missing id gives false.
                    using (var jsobj = (JSObject)this.ExecuteJavascriptWithResult("new Function('id', 'var element = document.getElementById(id);if(element != null){if(element.previousElementSibling == null || element.previousElementSibling.nodeName.toLowerCase() == \"br\"){return true;}}return false;')"))
                    {
                        if (jsobj != null)
                        {
                            dynamic func = jsobj;
                            if (func != null)
                            {
                                return (bool)func(id);
                            }
                        }
                    }
                }

                return false;
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        public virtual bool SetSelection(string id, int offset)
        {
            slimLock.EnterWriteLock();
            try
            {
                if (IsDocumentCompleated)
                {
                    // Unlike GetDocumentOuterHTML, a throw on the last attempt does not return
                    // early; the loop ends and the method falls through to return false.
                    for (var i = 0; i < Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryCnt; i++)
                    {
                        try
                        {
                            // In moveCaretId, a negative offset selects all of the element's
                            // children and collapses to the end, putting the caret after its last
                            // content. A zero or positive offset collapses the caret at that child
                            // index inside the element. It returns false when the id is not found
                            // or there is no selection.
                            using (var jsobj = (JSObject)this.ExecuteJavascriptWithResult("new Function('id', 'offset', 'return moveCaretId(id, offset);function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function moveCaretId(id, offset){var elem = document.getElementById(id);if(elem != null){var selection = window.getSelection();if(selection != null){if(offset < 0){selection.selectAllChildren(elem);selection.collapseToEnd();}else{selection.collapse(elem, offset);}return true;}}return false;}')"))
                            {
                                if (jsobj != null)
                                {
                                    dynamic func = jsobj;
                                    if (func != null)
                                    {
                                        // For example, offset -1 places the caret at the element's
                                        // end, and offset 0 places it before its first child.
                                        return (bool)func(id, offset);
                                    }
                                }
                            }
                        }
                        catch
                        {
                            System.Windows.Forms.Application.DoEvents();
                            System.Threading.Thread.Sleep(Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryIntarval);
                        }
                    }
                }

                // Reached when the document is incomplete or when every attempt threw.
                return false;
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }
    }
}
