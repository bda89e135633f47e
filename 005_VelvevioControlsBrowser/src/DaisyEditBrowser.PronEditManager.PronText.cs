/*
 * Keeps an in-memory list of pronunciation entries in step with the page shown in the browser
 * control. Each entry pairs an element id with its "ssml:ph" attribute value. InitPron rebuilds
 * the list from the page's span, figcaption and img elements. SetPronText and DeletePronText
 * change the element's attributes through JavaScript first. Only when that succeeds do they update
 * the list and the CSS ":after" badge that shows the pronunciation on screen. Every method takes
 * the shared slimLock for writing, so the list and the page change together.
 */
using System;
using System.Collections.Generic;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class PronEditManager : PronViewManager
        {
            /// <summary>
            /// <para>初期化します。</para>
            /// </summary>
            public void InitPron()
            {
                // The write lock covers the clear, the script run and the refill, so no other
                // holder of slimLock sees a half-built list.
                slimLock.EnterWriteLock();
                try
                {
                    // 内部データをクリアします。
                    pronList.Clear();

                    // ページ内のすべての発音要素を取得します。
                    using (dynamic jsArrayObj =
                          (JSObject)outer.ExecuteJavascriptWithResult(
                                "new Function('" +
                                "var array = new Array();" +
                                "var elements = document.getElementsByTagName(\"span\");" +
                                "for(var i=0; i<elements.length; i++)" +
                                "{" +
                                    "if(elements[i].id != null && 0 < elements[i].id.length && elements[i].hasAttribute(\"ssml:ph\") == true)" +
                                    "{" +
                                        "array.push(elements[i].id + \"#\" + elements[i].getAttribute(\"ssml:ph\"));" +
                                    "}" +
                                "}" +
                                "elements = document.getElementsByTagName(\"figcaption\");" +
                                "for(var i=0; i<elements.length; i++)" +
                                "{" +
                                    "if(elements[i].id != null && 0 < elements[i].id.length && elements[i].hasAttribute(\"ssml:ph\") == true)" +
                                    "{" +
                                        "array.push(elements[i].id + \"#\" + elements[i].getAttribute(\"ssml:ph\"));" +
                                    "}" +
                                "}" +
                                "elements = document.getElementsByTagName(\"img\");" +
                                "for(var i=0; i<elements.length; i++)" +
                                "{" +
                                    "if(elements[i].id != null && 0 < elements[i].id.length && elements[i].hasAttribute(\"ssml:ph\") == true)" +
                                    "{" +
                                        "array.push(elements[i].id + \"#\" + elements[i].getAttribute(\"ssml:ph\"));" +
                                    "}" +
                                "}" +
                                "return array;" +
                                "')"))
                    {
                        // Calling the JavaScript Function object runs the scan and returns an
                        // array of "id#ph" strings. Elements are skipped when they have no id or
                        // no "ssml:ph" attribute.
                        dynamic jsValues = jsArrayObj();
                        // When the script returns null or an empty array, nothing is added and the
                        // list stays empty after the clear.
                        if (jsValues != null && 0 < jsValues.Length)
                        {
                            foreach (string values in jsValues)
                            {
                                // Splits on every '#', so index 0 is the id and index 1 the
                                // pronunciation. For example, "s1#abc" becomes {"s1", "abc"}. A
                                // pronunciation that itself contains '#' gives more than two
                                // elements.
                                string[] nodevalues = values.Split('#');

                                // メモリ上にデータを記憶します。
                                pronList.Add(nodevalues);
                            }
                        }
                    }
                }
                finally
                {
                    // The lock is released here even when the script or the split throws.
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Sets the x-JEITA alphabet and the given pronunciation on the element with this id,
            /// then records it and redraws its badge. Returns false when no script function comes
            /// back or no element has this id. In that case the list and CSS are left unchanged.
            /// </summary>
            public bool SetPronText(string id, string pron)
            {
                slimLock.EnterWriteLock();
                try
                {
                    // The id and pronunciation are passed in as function arguments rather than
                    // built into the script text.
                    using (dynamic jsArrayObj =
                          (JSObject)outer.ExecuteJavascriptWithResult(
                                "new Function('id','pron'," +
                                "'var elm = document.getElementById(id);" +
                                "if(elm != null)" +
                                "{" +
                                    "elm.setAttribute(\"ssml:alphabet\", \"x-JEITA\");" +
                                    "elm.setAttribute(\"ssml:ph\", pron);"+
                                    "return true;" +
                                "}" +
                                "else" +
                                "{" +
                                    "return false;" +
                                "}')"))
                    {
                        // The page is changed before the list, so the list is only updated for an
                        // element that really exists.
                        if (jsArrayObj != null && jsArrayObj(new JSValue(id), new JSValue(pron)) == true)
                        {
                            // Only the first entry with this id is replaced. The new entry goes to
                            // the end of the list, so the list order no longer follows document
                            // order.
                            string[] oldNodes = pronList.Find(values => { return values[0].Equals(id); });
                            if (oldNodes != null)
                            {
                                pronList.Remove(oldNodes);
                            }
                            pronList.Add(new string[] { id, pron });

                            // 画面表示のCSSを書き換えます。
                            DaisyEditBrowser daisyEditBrowser = (outer as DaisyEditBrowser);
                            // The selector matches both the id and a class of the same name. For
                            // example, id "p12" gives "#p12:after, .p12:after".
                            string selector = string.Format("#{0}:after, .{0}:after", id);
                            // The old rule is always removed first. This keeps a hidden display
                            // free of stale badges, and keeps a visible one from stacking rules.
                            daisyEditBrowser.cssManager.DeleteRule(selector, string.Empty, string.Empty, false);

                            // A new badge is only drawn while pronunciations are being displayed.
                            // The list is updated either way.
                            if (isVisible == true)
                            {
                                // CSS "content" needs a quoted string, so the pronunciation is
                                // wrapped in double quotes.
                                string spronText = string.Format("\"{0}\"", pron);

                                daisyEditBrowser.cssManager.InsertRule(selector, "padding", "0px 3px", false);
                                daisyEditBrowser.cssManager.InsertRule(selector, "-webkit-border-radius", "10px", false);
                                daisyEditBrowser.cssManager.InsertRule(selector, "background", "LimeGreen", false);
                                daisyEditBrowser.cssManager.InsertRule(selector, "content", spronText, true);
                                // Applies the inserted rules to the page after all four have been
                                // added.
                                daisyEditBrowser.cssManager.UpdateStyle();
                            }
                            return true;
                        }
                        return false;
                    }
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Removes the alphabet and pronunciation attributes from the element with this id,
            /// then drops its list entry and badge. Returns true whenever the element exists, even
            /// if it had neither attribute.
            /// </summary>
            public bool DeletePronText(string id)
            {
                slimLock.EnterWriteLock();
                try
                {
                    using (dynamic jsArrayObj =
                          (JSObject)outer.ExecuteJavascriptWithResult(
                                "new Function('id'," +
                                "'var elm = document.getElementById(id);" +
                                "if(elm != null)" +
                                "{" +
                                    "if(elm.hasAttribute(\"ssml:alphabet\") == true)" +
                                    "{" +
                                        "elm.removeAttribute(\"ssml:alphabet\");" +
                                    "}" +
                                    "if(elm.hasAttribute(\"ssml:ph\") == true)" +
                                    "{" +
                                        "elm.removeAttribute(\"ssml:ph\");" +
                                    "}" +
                                    "return true;" +
                                "}" +
                                "else" +
                                "{" +
                                    "return false;" +
                                "}')"))
                    {
                        // As in SetPronText, a missing function or missing element returns false
                        // and touches nothing else.
                        if (jsArrayObj != null && jsArrayObj(new JSValue(id)) == true)
                        {
                            string[] nodes = pronList.Find(values => { return values[0].Equals(id); });
                            // When the element has no entry in the list, the badge CSS is left
                            // alone, yet the method still returns true.
                            if (nodes != null)
                            {
                                pronList.Remove(nodes);

                                // 画面表示のCSSを書き換えます。
                                DaisyEditBrowser daisyEditBrowser = (outer as DaisyEditBrowser);
                                string selector = string.Format("#{0}:after, .{0}:after", id);
                                daisyEditBrowser.cssManager.DeleteRule(selector, string.Empty, string.Empty, false);
                                // Refreshes the page style only after the rule has been deleted.
                                daisyEditBrowser.cssManager.UpdateStyle();
                            }
                            return true;
                        }
                        return false;
                    }
                }
                finally
                {
                    // Released in finally, so a failing script call cannot leave the lock held.
                    slimLock.ExitWriteLock();
                }
            }
        }
    }
}
