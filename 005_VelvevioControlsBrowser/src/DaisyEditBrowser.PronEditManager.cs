/*
 * Shows and hides a pronunciation helper text for the element being voiced. SetPronAltText takes
 * an element id from the event, reads that element's "ssml:ph" attribute through page script, and
 * passes a non-empty value to SetPronText under the key "altID". HidePronAltText removes the text
 * stored under that same key.
 */
using System.Windows;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser
    {
        /// <summary>
        /// 発音編集に関するメソッド
        /// </summary>
        protected partial class PronEditManager : DaisyViewBrowser.PronViewManager
        {
            /// <summary>
            /// 発音している要素の補助発音表記を設定
            /// </summary>
            public void SetPronAltText(object sender, SimpleEventArgs<string[]> e)
            {
                // The write lock is taken before the script runs and is released in the finally
                // block, so it is freed even if the script call or SetPronText throws.
                this.slimLock.EnterWriteLock();
                try
                {
                    // The script returns an empty string when no element has the id or the element
                    // lacks "ssml:ph", so the caller only has to test for empty.
                    dynamic jsObj = (JSObject)this.outer.ExecuteJavascriptWithResult(@"new Function('id','var elm = document.getElementById(id);if(elm != null && elm.hasAttribute(""ssml:ph"") == true){return elm.getAttribute(""ssml:ph"");}else{return """";}')");
                    using (jsObj)
                    {
                        if (jsObj != null)
                        {
                            // Only the first array entry is used as the element id; a null or
                            // empty array would throw here.
                            dynamic addElm = jsObj(e.Value[0]);
                            if (string.IsNullOrEmpty(addElm) == false)
                            {
                                SetPronText("altID", (string)addElm);
                            }
                        }
                    }
                }
                finally
                {
                    this.slimLock.ExitWriteLock();
                }
            }

            public void HidePronAltText(object sender, SimpleEventArgs<string> e)
            {
                // Uses the same "altID" key as SetPronAltText, so only that helper text is
                // removed.
                this.DeletePronText("altID");
            }
        }
    }
}
