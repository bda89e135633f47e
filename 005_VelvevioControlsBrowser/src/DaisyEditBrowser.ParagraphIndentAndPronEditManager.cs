/*
 * Adds the editor's paragraph text-indent toggle and the pronunciation overlay to the nested
 * managers of the Daisy edit browser. SetTextIndent runs two JavaScript functions in the page
 * under a write lock: one reads the style of the paragraph that holds the selection, the other
 * writes the new indent. PronEditManager keeps a list of name and text pairs and turns each pair
 * into CSS ::after rules through the outer browser's cssManager. UpdatePron removes the old rules,
 * calls InitPron, rebuilds the rules with Update(false), then pushes the stylesheet once.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class ParagraphEditManager
        {
            public bool SetTextIndent()
            {
                // The write lock is held for the whole call, including both script evaluations and
                // the style change, and the finally block releases it on every return path.
                slimLock.EnterWriteLock();
                try
                {
                    // Builds a page function that walks up from the selection's anchor node to the
                    // nearest p element. It returns that paragraph's textAlign and textIndent as a
                    // two-element array, or null when no p encloses the anchor.
                    dynamic getParagraphStyle = (JSObject)outer.ExecuteJavascriptWithResult(
                        "new Function('var paragraph = getCurrentParagraph(null);" +
                        "if(paragraph != null){" +
                            "return [paragraph.style.textAlign, paragraph.style.textIndent];}" +
                        "return null;" +
                        "function getCurrentParagraph(node)" +
                        "{if(node == null)" +
                        "{" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.anchorNode != null)" +
                            "{node = selection.anchorNode;}}" +
                        "do" +
                        "{if(node.nodeType == Node.ELEMENT_NODE)" +
                        "{if(node.tagName.toLowerCase() == \"p\")" +
                        "{return node;}}" +
                        "node = node.parentNode;}" +
                        " while(node != null);" +
                        "return null;}')");
                    // Both page function objects are disposed when their using blocks end, so they
                    // live only for this call.
                    using (getParagraphStyle)
                    {
                        // Builds a page function that sets style.textIndent on the element with
                        // the given id. When id is undefined it uses the paragraph under the
                        // selection instead, found by the same upward walk.
                        dynamic textIndentChange = (JSObject)outer.ExecuteJavascriptWithResult(
                            "new Function('id','textIndent','var element;" +
                            "if(id == undefined){element = getCurrentParagraph(null);}" +
                            "else{element = document.getElementById(id);}" +
                            "if(element != null){setTextIndent(element, textIndent);}" +
                            "function setTextIndent(node, textIndent){if(node != null){node.style.textIndent = textIndent;}}" +
                            "function getCurrentParagraph(node)" +
                            "{if(node == null)" +
                            "{" +
                                "var selection = window.getSelection();" +
                                "if(selection != null && selection.anchorNode != null)" +
                                "{node = selection.anchorNode;}}" +
                            "do" +
                            "{if(node.nodeType == Node.ELEMENT_NODE)" +
                            "{if(node.tagName.toLowerCase() == \"p\")" +
                            "{return node;}}" +
                            "node = node.parentNode;}" +
                            " while(node != null);" +
                            "return null;}')");
                        using (textIndentChange)
                        {
                            if ((null != getParagraphStyle) && (null != textIndentChange))
                            {
                                // Only index 1 of the returned array, the textIndent, is read.
                                // Index 0, the alignment, is not used.
                                dynamic currentStyle = getParagraphStyle();
                                if (null == currentStyle)
                                {
                                    return false;
                                }
                                string newTextIndent = (string)currentStyle[1];
                                // This toggles the indent. An indent of exactly "1em" is cleared
                                // to an empty string, and any other value becomes "1em". For
                                // example, "" or "2em" becomes "1em", and "1em" becomes "".
                                if (!newTextIndent.Equals("1em"))
                                {
                                    newTextIndent = "1em";
                                }
                                else
                                {
                                    newTextIndent = string.Empty;
                                }
                                // Passing default(JSValue) makes id undefined in the script, so
                                // the indent goes to the current paragraph. An empty string clears
                                // the inline textIndent.
                                textIndentChange(default(JSValue), newTextIndent);
                                return true;
                            }
                            return false;
                        }
                    }
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }

        protected partial class PronEditManager : PronViewManager
        {
            /// <summary>
            /// Each entry is read as a pair. Element 0 is the id or class name put into the CSS
            /// selector, and element 1 is the text shown after matching elements.
            /// </summary>
            protected List<string[]> pronList;

            public PronEditManager(DaisyEditBrowser outer)
                : base(outer)
            {
                this.pronList = new List<string[]>();
            }

            /// <summary>
            /// When immed is false the rules are only staged in cssManager, and the caller must
            /// call UpdateStyle to apply them.
            /// </summary>
            public override void Update(bool immed)
            {
                this.slimLock.EnterReadLock();
                try
                {
                    if (0 < this.pronList.Count)
                    {
                        DaisyEditBrowser daisyEdit = this.outer as DaisyEditBrowser;
                        foreach (var pron in pronList)
                        {
                            // For example, pron[0] = "w12" gives the selector "#w12:after,
                            // .w12:after", which matches an element with that id or that class.
                            string ruleWord = string.Format("#{0}:after, .{0}:after", pron[0]);
                            // The old rule is deleted before any insert, so repeated updates do
                            // not stack declarations. When isVisible is false, the loop just
                            // removes every badge.
                            daisyEdit.cssManager.DeleteRule(ruleWord, string.Empty, string.Empty, false);
                            if (this.isVisible)
                            {
                                // The text is wrapped in double quotes because the CSS content
                                // property needs a string literal. For example, abc becomes "abc".
                                string content = string.Format("\"{0}\"", pron[1]);
                                // Together these four declarations draw a green, rounded badge
                                // with a little padding that shows the pronunciation text after
                                // the element.
                                daisyEdit.cssManager.InsertRule(ruleWord, "padding", "0px 3px", false);
                                daisyEdit.cssManager.InsertRule(ruleWord, "-webkit-border-radius", "10px", false);
                                daisyEdit.cssManager.InsertRule(ruleWord, "background", "LimeGreen", false);
                                daisyEdit.cssManager.InsertRule(ruleWord, "content", content, false);
                            }
                        }
                        if (immed)
                        {
                            daisyEdit.cssManager.UpdateStyle();
                        }
                    }
                }
                finally
                {
                    this.slimLock.ExitReadLock();
                }
            }

            public void UpdatePron()
            {
                this.slimLock.EnterWriteLock();
                try
                {
                    DaisyEditBrowser daisyEdit = this.outer as DaisyEditBrowser;
                    // Rules for the current entries are removed before InitPron runs, so no rule
                    // is left behind for an entry that InitPron drops.
                    if (0 < this.pronList.Count)
                    {
                        foreach (var pron in pronList)
                        {
                            string ruleWord = string.Format("#{0}:after, .{0}:after", pron[0]);
                            daisyEdit.cssManager.DeleteRule(ruleWord, string.Empty, string.Empty, false);
                        }
                    }
                    this.InitPron();
                    // Update(false) stages the rebuilt rules, and the single UpdateStyle call that
                    // follows applies the deletions and the insertions together.
                    this.Update(false);
                    daisyEdit.cssManager.UpdateStyle();
                }
                finally
                {
                    this.slimLock.ExitWriteLock();
                }
            }
        }
    }
}
