/*
 * Toggles the inline text alignment of the paragraph that holds the current selection in the page
 * shown by the outer browser. SetTextAlign compiles two JavaScript functions through
 * outer.ExecuteJavascriptWithResult: one reads the style of the nearest enclosing p element and
 * one writes its textAlign. The read, the toggle decision and the write all run while slimLock's
 * write lock is held. If the paragraph already has the requested alignment, the alignment is
 * cleared; otherwise it is set.
 */
using System;
using System.Threading;

using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class ParagraphEditManager
        {
            public bool SetTextAlign(TextAlignEnum textAlign)
            {
                // The finally block releases this lock on every path out, including the early
                // returns and any exception thrown by the script calls.
                slimLock.EnterWriteLock();
                try
                {
                    // The returned function walks parentNode upward from the selection's anchor
                    // node to the first p element and returns its [textAlign, textIndent] pair, or
                    // null if there is no selection or no such ancestor.
                    using (dynamic getParagraphStyle = (JSObject)outer.ExecuteJavascriptWithResult(
                        "new Function('var paragraph = getCurrentParagraph(null);if(paragraph != null){return [paragraph.style.textAlign, paragraph.style.textIndent];}return null;function getCurrentParagraph(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}while(node != null){if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"p\"){return node;}}node = node.parentNode;}return null;}')"))
                    {
                        // The writer takes an optional element id; when id is undefined it finds
                        // the current paragraph again from the selection.
                        using (dynamic script = (JSObject)outer.ExecuteJavascriptWithResult(
                            "new Function('id','textAlign','var element;if(id == undefined){element = getCurrentParagraph(null);}else{element = document.getElementById(id);}if(element != null){setTextAlign(element, textAlign);}function setTextAlign(node, textAlign){if(node != null){node.style.textAlign = textAlign;}}function getCurrentParagraph(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}while(node != null){if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"p\"){return node;}}node = node.parentNode;}return null;}')"))
                        {
                            if (getParagraphStyle != null)
                            {
                                var result = getParagraphStyle();
                                // A null result means the selection is not inside a paragraph, so
                                // nothing is changed.
                                if (result == null)
                                {
                                    return false;
                                }

                                var align = (string)result[0];

                                // Example: with the current value "center", requesting Center
                                // gives an empty string, which clears the inline style, while
                                // requesting Left gives "left". For any other enum value, align
                                // keeps the current value and is written back unchanged.
                                if (textAlign.Equals(TextAlignEnum.Left))
                                {
                                    if (align.Equals("left"))
                                    {
                                        align = string.Empty;
                                    }
                                    else
                                    {
                                        align = "left";
                                    }
                                }
                                else if (textAlign.Equals(TextAlignEnum.Center))
                                {
                                    if (align.Equals("center"))
                                    {
                                        align = string.Empty;
                                    }
                                    else
                                    {
                                        align = "center";
                                    }
                                }
                                else if (textAlign.Equals(TextAlignEnum.Right))
                                {
                                    if (align.Equals("right"))
                                    {
                                        align = string.Empty;
                                    }
                                    else
                                    {
                                        align = "right";
                                    }
                                }

                                // The first argument fills the writer's id parameter, so the
                                // paragraph is found again from the current selection.
                                script(default(JSValue), align);

                                return true;
                            }

                        }
                    }

                    // Reached only when the reading function could not be obtained.
                    return false;

                }
                finally
                {
                    slimLock.ExitWriteLock();

                }



            }

        }
    }
}
