/*
 * Supplies the visibility managers for a document view and drives them when the embedded Awesomium
 * page finishes loading. Once the page is ready, the load handler holds the browser's write lock
 * while it puts the caret at the start of the body. It then refreshes the ruby, image, highlight
 * and scroll managers and raises the completed notification. Each manager keeps a reference to the
 * browser and re-applies its state whenever its visibility flag changes. Page data is read by
 * evaluating a JavaScript Function constructor and calling the returned object through dynamic
 * dispatch.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows;
using System.Drawing;
using System.Runtime.CompilerServices;
using Awesomium.Core;
using System.Linq.Expressions;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyViewBrowser : ViewBrowser
    {
        /// <summary>
        /// Virtual so a derived browser can supply its own ruby manager; this version builds one
        /// bound to this browser.
        /// </summary>
        protected virtual IVisibleManager RubyManagerFactory()
        {
            return new RubyViewManager(this);
        }

        protected virtual IVisibleManager ImageManagerFactory()
        {
            return new ImageViewManager(this);
        }
        /// <summary>
        /// Supplies the manager that answers pronunciation lookups by element id, overridable like
        /// the other factories.
        /// </summary>
        protected virtual IVisibleManager PromManagerFactory()
        {
            return new PronViewManager(this);
        }
        /// <summary>
        /// Raises ClickedImageEvent only when a handler is attached, wrapping the clicked image in
        /// the event arguments.
        /// </summary>
        protected virtual void OnClickedImage(DaisyEditBrowser.Image img)
        {
            if (this.ClickedImageEvent != null)
                ClickedImageEvent(this, new SimpleEventArgs<DaisyEditBrowser.Image>(img));
        }

        protected override void OnDocumentReady(UrlEventArgs e)
        {
            // The write lock covers the whole load sequence, and the finally block releases it
            // even when the handler returns early.
            slimLock.EnterWriteLock();
            try
            {
                base.OnDocumentReady(e);
                // ドキュメントロード時にキャレットをデフォルトに設定
                dynamic script = (JSObject)this.ExecuteJavascriptWithResult(
                    "new Function('var elem = document.body;" +
                                 "if(elem != null){" +
                                       "var selection = window.getSelection();" +
                                       "if(selection != null){" +
                                              "selection.collapse(elem, 0);" +
                                              "return true;" +
                                       "}" +
                                 "}')");
                // The script is disposed when it implements IDisposable; a null script skips the
                // call, since the as-cast yields null and using accepts null.
                using (script as IDisposable)
                {
                    if (script != null)
                        script();
                }

                // Passes false as immed, whereas a visibility change passes true; the ruby, image
                // and highlight managers are refreshed before scrolling and before the completed
                // notification is raised.
                rubyManager.Update(false);
                imageManager.Update(false);
                singleHighlightManager.Update(false);
                scrollManager.Update();
                this.OnDocumentCompleted(typeof(DaisyViewBrowser).FullName, e);
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException from any earlier step ends the handler silently,
                // skipping the remaining updates and the completed notification, while the finally
                // block still releases the lock.
                return;
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Base for managers that toggle one kind of content: it stores the owning browser and a
        /// visibility flag that starts true, and each subclass decides in Update how to apply the
        /// flag.
        /// </summary>
        protected abstract class AbstractVisibleManager : IVisibleManager
        {
            protected DaisyViewBrowser outer;
            public abstract void Update(bool immed);

            protected bool isVisible = true;

            public AbstractVisibleManager(DaisyViewBrowser outer)
            {
                this.outer = outer;
            }

            public bool IsVisible
            {
                get
                {
                    return isVisible;
                }
                set
                {
                    // Update(true) runs only on an actual change, so assigning the same value
                    // twice does no work.
                    if (this.isVisible != value)
                    {
                        this.isVisible = value;
                        this.Update(true);
                    }
                }
            }
        }

        /// <summary>
        /// Holds no visual state, so Update does nothing; this manager only answers pronunciation
        /// lookups.
        /// </summary>
        protected class PronViewManager : AbstractVisibleManager
        {
            protected System.Threading.ReaderWriterLockSlim slimLock;

            public PronViewManager(DaisyViewBrowser outer)
                : base(outer)
            {
                // SupportsRecursion lets a thread that already holds this lock take it again.
                slimLock = new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);
            }

            public override void Update(bool immed)
            {
            }

            /// <summary>
            /// Returns the element's ssml:ph attribute, or an empty string when the document is not
            /// complete, the element is missing, it lacks the attribute, or the script yields null.
            /// </summary>
            public string GetPronText(string id)
            {
                slimLock.EnterReadLock();
                try
                {
                    if (this.outer.IsDocumentCompleated)
                    {
                        // The id is passed as an argument to the constructed function rather than
                        // being spliced into the script text.
                        dynamic pron = (JSObject)this.outer.ExecuteJavascriptWithResult(
                                "new Function('id'," +
                                             "'var elm = document.getElementById(id);" +
                                             "if(elm != null && elm.hasAttribute(\"ssml:ph\") == true){" +
                                                   "return elm.getAttribute(\"ssml:ph\");" +
                                             "}else{" +
                                                   "return \"\";" +
                                             "}')");
                        using (pron as IDisposable)
                        {
                            if (pron != null)
                            {
                                dynamic value = pron(id);
                                if (value != null)
                                {
                                    return (string)value;
                                }
                            }
                        }
                    }
                    return string.Empty;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
        }

        protected partial class ImageViewManager : AbstractVisibleManager
        {
            protected System.Threading.ReaderWriterLockSlim slimLock;
            public ImageViewManager(DaisyViewBrowser outer)
                : base(outer)
            {
                // Created without recursion support, so a thread that already holds this lock
                // cannot enter it again.
                slimLock = new System.Threading.ReaderWriterLockSlim();
            }

            public override void Update(bool immed)
            {
                slimLock.EnterReadLock();
                try
                {
                    // When shown, the img display rule is removed and 3px padding is added; when
                    // hidden, display none is inserted and the padding removed, so the two rules
                    // always switch together.
                    if (this.isVisible)
                    {
                        this.outer.cssManager.DeleteRule("img", "display", string.Empty, immed);
                        this.outer.cssManager.InsertRule("img", "padding", "3px", immed);
                    }
                    else
                    {
                        this.outer.cssManager.InsertRule("img", "display", "none", immed);
                        this.outer.cssManager.DeleteRule("img", "padding", string.Empty, immed);
                    }

                    // Click handlers are attached only when a page is loaded whose path is not
                    // "blank", compared without regard to case.
                    if (this.outer.Source != null && (!this.outer.Source.AbsolutePath.Equals("blank", StringComparison.OrdinalIgnoreCase)))
                    {
                        SetFuncToOnclick();
                    }
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }

            /// <summary>
            /// Collects the src of every img element, trying up to BrowserAccessRetryCnt times; a
            /// try that throws is retried after a pause, and if every try fails or the count is
            /// zero, the list is returned as it stands.
            /// </summary>
            public List<string> GetImagePaths()
            {
                slimLock.EnterReadLock();
                try
                {
                    List<string> paths = new List<string>();
                    for (int i = 0; i < Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryCnt; i++)
                    {
                        try
                        {
                            dynamic imagePaths = (JSObject)this.outer.ExecuteJavascriptWithResult(
                            "new Function('var srcs = new Array();" +
                                            "var images = document.getElementsByTagName(\"img\");" +
                                            "if(images != null){" +
                                                  "for(var i = 0; i < images.length; i++){" +
                                                        "srcs.push(images[i].src);" +
                                                  "}" +
                                            "}" +
                                            "return srcs;')");

                            using (imagePaths as IDisposable)
                            {

                                // A null function or null result falls through to the next try
                                // without the pause that follows an exception.
                                if (imagePaths != null)
                                {
                                    dynamic srcs = imagePaths();
                                    if (srcs != null)
                                    {
                                        for (int index = 0; index < srcs.Length; index++)
                                        {
                                            paths.Add((string)srcs[index]);
                                        }
                                        // The first successful read returns at once; for example,
                                        // with a retry count of 3 and a first call that throws,
                                        // the second call's list is returned.
                                        return paths;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // The read lock is released while DoEvents pumps pending messages and
                            // the thread sleeps, so work run by the pump or by other threads is
                            // not held up by it. The lock is taken again before the next try, so
                            // the outer finally has a lock to release.
                            slimLock.ExitReadLock();
                            try
                            {
                                System.Windows.Forms.Application.DoEvents();
                                System.Threading.Thread.Sleep(Velvevio.Controls.Properties.Settings.Default.BrowserAccessRetryIntarval);
                            }
                            finally
                            {
                                slimLock.EnterReadLock();
                            }
                        }
                    }
                    // Reached when no try produced a result.
                    return paths;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
        }
    }
}
