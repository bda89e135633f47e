/*
 * Edit-mode text helpers for the browser. One path makes body and table cells keep whitespace
 * through the outer browser's CSS manager, and the other runs a page script to copy out the
 * selected text. Both go through one shared reader-writer lock, so a selection read waits while
 * the style rule is being written.
 */
using Awesomium.Core;
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class RubyEditManager : RubyViewManager
        {
        }

        protected partial class TextEditManager
        {
            protected DaisyEditBrowser outer;
            protected ReaderWriterLockSlim slimLock;

            public TextEditManager(DaisyEditBrowser outer)
            {
                this.outer = outer;
                // Recursion is allowed so a thread already holding the lock can enter it again
                // without an exception.
                this.slimLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            }

            public void Update(bool immed)
            {
                this.slimLock.EnterWriteLock();
                try
                {
                    // pre-wrap keeps spaces and line breaks visible in the edited text, and immed
                    // is passed through unchanged.
                    this.outer.cssManager.InsertRule("body, td", "white-space", "pre-wrap", immed);
                }
                finally
                {
                    this.slimLock.ExitWriteLock();
                }
            }

            public string ExtractSelectionText()
            {
                this.slimLock.EnterReadLock();
                try
                {
                    if (this.outer.IsDocumentCompleated)
                    {
                        // Calling the built function clones the first selection range into a
                        // detached span and returns its innerText, or null when getSelection gives
                        // null.
                        dynamic data = (JSObject)this.outer.ExecuteJavascriptWithResult("new Function('return getExtractText();function getExtractText(){var selection = window.getSelection();if(selection != null){var range = selection.getRangeAt(0);if(range != null){var span = document.createElement(\"span\");var contents = range.cloneContents();span.appendChild(contents);return span.innerText;}}return null;}')");
                        using (data)
                        {
                            var value = data();
                            if (value != null)
                            {
                                // Each run of CR/LF characters becomes a single CRLF, so
                                // "a\n\n\nb" turns into "a\r\nb" and blank lines are dropped.
                                return Regex.Replace((string)value, @"[\r\n]+", "\r\n");
                            }
                        }
                    }

                    // Reached when the document isn't complete or the script returned null.
                    return String.Empty;
                }
                finally
                {
                    this.slimLock.ExitReadLock();
                }
            }
        }
    }
}
