/*
 * Checks whether the current selection in the edited page touches any ruby (phonetic annotation)
 * markup. A JavaScript function, built in the page with new Function, maps the selection's anchor
 * and focus to phrase spans and to character offsets within each phrase's text. A phrase span is a
 * span element with a non-empty id. The function puts the two ends in the order their phrase ids
 * appear among all such spans, then returns start id, start offset, end id, end offset and a
 * length. The C# side passes the start range to ExistRubyDecoration, and the end range too when
 * the selection spans phrases, all while holding the read side of slimLock.
 */
using Awesomium.Core;
using System;
using System.Security.Cryptography;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        #region class RubyEditManager
        protected partial class RubyEditManager : RubyViewManager
        {
            #region public method
            /// <summary>
            /// 选中之后看一下是否存在注音
            /// </summary>
            /// <returns></returns>
            public bool CheckExistRubyCurret()
            {
                // The lock is entered before the try, so the finally's ExitReadLock runs only once
                // the read lock has actually been acquired. It is held across the script call and
                // both ExistRubyDecoration calls.
                slimLock.EnterReadLock();
                try
                {
                    // 文本片段
                    using (dynamic func = (JSObject)outer.ExecuteJavascriptWithResult("new Function('var selection = window.getSelection();if(selection != null){var anchorOffset = new Array(2);anchorOffset[0] = 0;anchorOffset[1] = 0;var anchorphrase = getAnchorPhrase();var anchorLength = 0;var anchorRuby;if(anchorphrase == null){return null;}else{if(isAnchorCaretInRuby()){anchorRuby = getRubyNode(true);getNodeBeginOffset(anchorOffset, anchorphrase, anchorRuby);}else{getRubyNodeOffset(anchorOffset, anchorphrase, selection.anchorNode);anchorOffset[0] += selection.anchorOffset;if (selection.anchorOffset > 0){anchorOffset[0] += anchorOffset[1];}}anchorLength = anchorphrase.textContent.length - anchorOffset[0];}var focusOffset = new Array(2);focusOffset[0] = 0;focusOffset[1] = 0;var focusphrase = getFocusPhrase();var focusLength = 0;var focusRuby;if(focusphrase == null){return null;}else{if(isFocusCaretInRuby()){focusRuby = getRubyNode(false);getNodeBeginOffset(focusOffset, focusphrase, focusRuby);}else{getRubyNodeOffset(focusOffset, focusphrase, selection.focusNode);focusOffset[0] += selection.focusOffset;if (selection.focusOffset > 0){focusOffset[0] += focusOffset[1];}}focusLength = focusphrase.textContent.length - focusOffset[0];}var ids = getAllPhraseId();if(ids.indexOf(anchorphrase.id) == ids.indexOf(focusphrase.id)){if(anchorOffset[0] <= focusOffset[0]){if(focusRuby != null){focusOffset[0] += focusRuby.textContent.length;}anchorLength -= (anchorphrase.textContent.length - focusOffset[0]);return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0], anchorLength];}else{if(anchorRuby != null){anchorOffset[0] += anchorRuby.textContent.length;}focusLength -= (anchorphrase.textContent.length - anchorOffset[0]);return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0], focusLength];}}if(ids.indexOf(anchorphrase.id) < ids.indexOf(focusphrase.id)){if(focusRuby != null){focusOffset[0] += focusRuby.textContent.length;}return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0], anchorLength];}else{if(anchorRuby != null){anchorOffset[0] += anchorRuby.textContent.length;}return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0], focusLength];}}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getFocusPhrase(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function isAnchorCaretInRuby(){var node = getRubyNode(true);if(node != null){var selection = window.getSelection();if(selection != null){if(selection.anchorNode.parentNode.localName.toLowerCase() == \"rt\"){return true;}else{var offset = new Array(2);offset[0] = 0;offset[1] = 0;getRubyNodeOffset(offset, node, selection.anchorNode);offset[0] += selection.anchorOffset;if (selection.anchorOffset > 0){offset[0] += offset[1];}if(0 < offset[0] && offset[0] < node.textContent.length){return true;}}}}return false;}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ruby\"){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function isFocusCaretInRuby(){var node = getRubyNode(false);if(node != null){var selection = window.getSelection();if(selection != null){if(selection.focusNode.parentNode.localName.toLowerCase() == \"rt\"){return true;}else{var offset = new Array(2);offset[0] = 0;offset[1] = 0;getRubyNodeOffset(offset, node, selection.focusNode);offset[0] += selection.focusOffset;if (selection.focusOffset > 0){offset[0] += offset[1];}if(0 < offset[0] && offset[0] < node.textContent.length){return true;}}}}return false;}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ruby\"){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ruby\"){return node;}}node = node.parentNode;} while(node != null);}return null;}function getNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getNodeOffset(offset, node.childNodes[i], anchor) == false){return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function getNodeBeginOffset(offset, node, anchor){if(node.nodeType != Node.TEXT_NODE){if(node == anchor){return false;}else if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getNodeBeginOffset(offset, node.childNodes[i], anchor) == false){return false;}}}}else{if(node != anchor){offset[0] += node.textContent.length;}else{return false;}}return true;}function getAllPhraseId(){var elements = document.getElementsByTagName(\"span\");var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){ids.push(elements[i].id);}}return ids;}')")) //getAllPhraseNodeIdAndOffset
                    {
                        // Invoking the dynamic JSObject runs the page function now and yields a
                        // five-element array or null. Offsets count characters of the phrase's
                        // textContent, which includes rt text. An end that lies inside a ruby is
                        // snapped to it. The earlier end moves to where the ruby begins, and the
                        // later end is pushed past the whole ruby. For example, if a ruby's text
                        // (base plus rt) has length 4 and it begins at offset 6, a later end
                        // inside it becomes offset 10. This keeps a partly selected ruby inside
                        // the checked range.
                        dynamic sel = func();
                        // The script returns null when the anchor or the focus has no enclosing
                        // span with a non-empty id. In that case the selection is treated as
                        // touching no ruby.
                        if (sel == null)
                        {
                            // Leaving here still runs the finally, so the read lock is released.
                            return false;
                        }

                        // 判断是否存在注音
                        bool bret = (bool)ExistRubyDecoration(sel[0], sel[1], sel[4]);
                        // The first call covers the start phrase from the start offset for the
                        // returned length. For one phrase this is the selected span: a phrase of
                        // 10 with offsets 2 and 7 gives (10 - 2) - (10 - 7) = 5. Across phrases
                        // the length runs to the end of the start phrase: offset 4 in a phrase of
                        // 10 gives 6. This call covers the end phrase from position 0 up to the
                        // end offset, so both sides of a cross-phrase selection are tested.
                        // Within one phrase the first call already covers the selected span.
                        bool samePhrase = sel[0].ToString() == sel[2].ToString();
                        // Ids are compared through ToString because the elements come back as
                        // dynamic JavaScript values. For a single phrase, the && skips the second
                        // ExistRubyDecoration call entirely and leaves eret false.
                        bool eret = !samePhrase && (bool)ExistRubyDecoration(sel[2], 0, sel[3]);
                        // The non-short-circuit | means both results are always evaluated, even
                        // when the first one already found a ruby.
                        if (bret | eret)
                        {
                            // True when the start range or, for a cross-phrase selection, the end
                            // range reports a ruby decoration.
                            return true;
                        }
                        // Reached only when every range that was checked reported no ruby
                        // decoration.
                        return false;
                    }
                }
                finally
                {
                    // Runs on every exit path, including the early return for a null selection and
                    // any exception thrown by the script, the dynamic indexing or the bool casts.
                    // This method therefore never leaves the read lock held.
                    slimLock.ExitReadLock();
                }
            }
            #endregion
        }
        #endregion

    }
}
