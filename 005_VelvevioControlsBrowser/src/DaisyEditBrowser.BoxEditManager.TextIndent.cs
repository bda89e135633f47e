/*
 * Toggles a first-line indent on the `div` around the current selection, and supplies the
 * JavaScript that box-edit figure handling runs to read or delete the `figure` around the
 * selection. SetTextIndent compiles two page functions through the browser, one to read the div's
 * alignment and indent and one to write the indent, and runs them under the shared write lock. The
 * two overrides only return JavaScript source strings, each with an uppercase `INNER_FUNC_...`
 * token embedded in it.
 */
using Awesomium.Core;
using System;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser: DaisyViewBrowser
    {
        #region IVisibleManagerClasses

        protected partial class BoxEditManager : FigureManager, IVisibleManager
        {
            /// <summary>
            /// Returns true once the indent has been written, and false when no div is found at the
            /// caret or either compiled function comes back null.
            /// </summary>
            public bool SetTextIndent()
            {
                // The write lock spans both the JavaScript read and the write, and the finally
                // block releases it on every exit path, including the early returns.
                slimLock.EnterWriteLock();
                try
                {
                    // Compiles, but does not yet run, a page function that returns [textAlign,
                    // textIndent] for the nearest `div` ancestor of the selection anchor, or
                    // undefined when there is none.
                    dynamic currentBox = (JSObject)outer.ExecuteJavascriptWithResult("new Function('id','var element;if(id == undefined){element = getCurrentDiv(null);}else{element = document.getElementById(div);}if(element != null){return [element.style.textAlign, element.style.textIndent];}function getCurrentDiv(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"div\"){return node;}}node = node.parentNode;} while(node != null);return null;}')");
                    using (currentBox)
                    {
                        // Compiles the setter that writes `style.textIndent` on the same
                        // caret-located div, so both calls resolve to the same element when they
                        // run back to back under the lock.
                        dynamic textIndentChange = (JSObject)outer.ExecuteJavascriptWithResult("new Function('id','textIndent','var element;if(id == undefined){element = getCurrentDiv(null);}else{element = document.getElementById(id);}if(element != null){setTextIndent(element, textIndent);}function setTextIndent(node, textIndent){if(node != null){node.style.textIndent = textIndent;}}function getCurrentDiv(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"div\"){return node;}}node = node.parentNode;} while(node != null);return null;}')");
                        using (textIndentChange)
                        {
                            if (currentBox != null && textIndentChange != null)
                            {
                                // An empty JSValue leaves `id` undefined inside the function, so
                                // the element is located from the selection instead of by id.
                                dynamic values = currentBox(new JSValue());
                                if (values == null)
                                {
                                    return false;
                                }
                                // Index 1 is the textIndent entry, because the read function
                                // returns the alignment first.
                                string text = (string)values[1];
                                // Toggle rule: "1em" becomes an empty string, which clears the
                                // inline indent. Any other value, such as "" or "2em", becomes
                                // "1em".
                                if (text.Equals("1em"))
                                {
                                    text = string.Empty;
                                }
                                else
                                {
                                    text = "1em";
                                }
                                textIndentChange(new JSValue(), text);
                                return true;
                            }
                        }
                    }
                }
                finally
                {
                    base.slimLock.ExitWriteLock();
                }
                return false;
            }

            /// <summary>
            /// Returns JavaScript that finds the outermost `figure` above the selection anchor,
            /// because the upward walk keeps overwriting its match until it reaches the root.
            /// </summary>
            protected override string GetJSGetFigure()
            {
                // getFigureInfo returns the figure's margins, caption text, caption id, caption
                // position and float. The position is "Top" when `figcaption` is the first element
                // child and "Bottom" otherwise. Figures with at most one element child are treated
                // as having no caption.
                return "new Function('var figure = getFirstFigure(null);if(figure != null){var param = getFigureInfo(figure);return getFigChildInfo(param);}return null;INNER_FUNC_GET_FIGCHILD_INFOfunction getFigureInfo(figure){if(figure != null){var figcaption = getFigcaption(figure);var figcaptionText = \"\";var pos = \"\";var captionID = \"\";if(figcaption != null){figcaptionText = figcaption[1].textContent;captionID = figcaption[1].id;pos = figcaption[0];}return [figure.style.margin, figure.style.marginTop, figure.style.marginRight, figure.style.marginBottom, figure.style.marginLeft,figcaptionText, captionID, pos, figure.style.float];}function getFigcaption(figure){if(figure != null){if(figure.childElementCount <= 1){return;}var position = \"\";var children = figure.childNodes;for (var i = 0; i < children.length; i++){if(children[i].nodeType == Node.ELEMENT_NODE){if(children[i].tagName.toLowerCase() == \"figcaption\"){if(position == \"\"){position = \"Top\";}return [position, children[i]];}else{position = \"Bottom\";}}}}}}function getFirstFigure(node){var figueNode = null;if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}node = node.parentNode;} while(node != null);return figueNode;}')";
            }

            /// <summary>
            /// Returns JavaScript taking `isPreDelete` that removes the outermost selected figure
            /// and then restores the caret.
            /// </summary>
            protected override string GetJSDelete()
            {
                // It collects the ids matching t followed by digits before and after removal and
                // passes the vanished ones to `{0}.deletePhrase`, but only if `window.{0}` exists.
                // Example: before [t1,t2,t3,t4], after [t1,t4]. The removed ids are [t2,t3], so t4
                // is selected at position 0. If t3 and t4 vanish instead, t2 is selected at
                // position -1. Finally, the caret moves to the end of the span that held the
                // anchor before deletion.
                return "new Function('isPreDelete','var figure = getFirstFigure(null);if(figure != null){var id = null;var phrase = getAnchorPhrase();if(phrase != null){id = phrase.id;}var before = getAllId();if (isPreDelete == true){preDeleteFigure(figure);}figure.parentNode.removeChild(figure);callbackDeletePhrase(before, null, true);moveCaretId(id, -1);}INNER_FUNC_PRE_DELETEfunction getAllId(){var elements = document.querySelectorAll(\"\\[id\\]\");var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id.toLowerCase().match(/^t[0-9]+$/) != null){ids.push(elements[i].id);}}return ids;}function callbackDeletePhrase(ids, currentid, isbegin){if(window.{0}){var after = getAllId();if(ids.length != after.length){var phrase = new Array();for(var i=0; i<ids.length; i++){if(after.indexOf(ids[i]) < 0){phrase.push(ids[i]);}}if(0 < phrase.length){var pos = -1;var selectid = \"\";var index = ids.indexOf(phrase[phrase.length - 1]);if(currentid == null){if(index < ids.length - 1){selectid = ids[index + 1];if(isbegin == true){pos = 0;}}else{index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}}else{if(phrase.indexOf(currentid) < 0){if(isbegin == false){index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}else{selectid = currentid;if(ids.indexOf(phrase[0]) < ids.indexOf(currentid)){pos = 0;}}}else{if(isbegin == false){index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}else{if(index < ids.length - 1){selectid = ids[index + 1];pos = 0;}else{index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}}}}{0}.deletePhrase(phrase, selectid, pos);}}}}function getFirstFigure(node){var figueNode = null;if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}node = node.parentNode;} while(node != null);return figueNode;}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function moveCaretId(id, offset){var elem = document.getElementById(id);if(elem != null){var selection = window.getSelection();if(selection != null){if(offset < 0){selection.selectAllChildren(elem);selection.collapseToEnd();}else{selection.collapse(elem, offset);}return true;}}return false;}')";
            }
        }
        #endregion IVisibleManagerClasses
    }
}
