/*
 * Decides whether the text selected in the hosted page touches any ruby annotation. It runs
 * JavaScript snippets through the outer browser and passes the resulting phrase ranges to
 * ExistRubyDecoration. Phrases are span elements with a non-empty id. One script turns the DOM
 * selection into a start phrase, start offset, end phrase, end offset and length in document
 * order, widening either end to cover a whole ruby element when the caret sits inside one. One
 * range is checked when both ends share a phrase; otherwise the start phrase's tail, the end
 * phrase's head and every phrase between them are checked, all under the shared read lock.
 */
using Awesomium.Core;
using System;
using System.Collections.Generic;

namespace Velvevio.Controls.Browser {
    public partial class DaisyEditBrowser {
        /// <summary>
        /// Ruby編集マネージャークラス
        /// </summary>
        protected partial class RubyEditManager : RubyViewManager {
            /// <summary>
            /// 選択範囲内のRuby確認
            /// </summary>
            /// <returns>Ruby有無確認</returns>
            public Boolean CheckRubyInSelection() {
                // 読み込みロック
                slimLock.EnterReadLock();
                // The read lock is entered before the try, so the finally releases it only after
                // it has been acquired, and every return, including the early ones, passes through
                // that finally. Each script is built with new Function and comes back as a
                // JSObject. Invoking it through dynamic runs the function in the page. Its body
                // returns the result of helper functions declared after the return statement,
                // which JavaScript hoists.
                try {
                    // Selection取得用関数実行
                    dynamic JSSelectedPhrases = ((JSObject)outer.ExecuteJavascriptWithResult("new Function('return isSelectedPhrases();function isSelectedPhrases(){var anchorphrase = getAnchorPhrase();var focusphrase = getFocusPhrase();return (anchorphrase != focusphrase);}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getFocusPhrase(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}')"));
                    // JSSelectedPhrases is true when the anchor and focus resolve to different phrase
                    // elements, each being the nearest ancestor span with a non-empty id. It is
                    // not called until JSSelected has confirmed that both ends lie in a phrase.
                    // The using statement releases the JS function object on every exit.
                    using (JSSelectedPhrases) {
                        // 選択句情報取得用関数実行
                        dynamic JSSelected = ((JSObject)outer.ExecuteJavascriptWithResult("new Function('var selection = window.getSelection();if(selection != null){var anchorOffset = new Array(2);anchorOffset[0] = 0;anchorOffset[1] = 0;var anchorphrase = getAnchorPhrase();var anchorLength = 0;var anchorRuby;if(anchorphrase == null){return null;}else{if(isAnchorCaretInRuby()){anchorRuby = getRubyNode(true);getNodeBeginOffset(anchorOffset, anchorphrase, anchorRuby);}else{getRubyNodeOffset(anchorOffset, anchorphrase, selection.anchorNode);anchorOffset[0] += selection.anchorOffset;if (selection.anchorOffset > 0){anchorOffset[0] += anchorOffset[1];}}anchorLength = anchorphrase.textContent.length - anchorOffset[0];}var focusOffset = new Array(2);focusOffset[0] = 0;focusOffset[1] = 0;var focusphrase = getFocusPhrase();var focusLength = 0;var focusRuby;if(focusphrase == null){return null;}else{if(isFocusCaretInRuby()){focusRuby = getRubyNode(false);getNodeBeginOffset(focusOffset, focusphrase, focusRuby);}else{getRubyNodeOffset(focusOffset, focusphrase, selection.focusNode);focusOffset[0] += selection.focusOffset;if (selection.focusOffset > 0){focusOffset[0] += focusOffset[1];}}focusLength = focusphrase.textContent.length - focusOffset[0];}var ids = getAllPhraseId();if(ids.indexOf(anchorphrase.id) == ids.indexOf(focusphrase.id)){if(anchorOffset[0] <= focusOffset[0]){if(focusRuby != null){focusOffset[0] += focusRuby.textContent.length;}anchorLength -= (anchorphrase.textContent.length - focusOffset[0]);return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0], anchorLength];}else{if(anchorRuby != null){anchorOffset[0] += anchorRuby.textContent.length;}focusLength -= (anchorphrase.textContent.length - anchorOffset[0]);return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0], focusLength];}}if(ids.indexOf(anchorphrase.id) < ids.indexOf(focusphrase.id)){if(focusRuby != null){focusOffset[0] += focusRuby.textContent.length;}return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0], anchorLength];}else{if(anchorRuby != null){anchorOffset[0] += anchorRuby.textContent.length;}return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0], focusLength];}}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getFocusPhrase(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function isAnchorCaretInRuby(){var node = getRubyNode(true);if(node != null){var selection = window.getSelection();if(selection != null){if(selection.anchorNode.parentNode.localName.toLowerCase() == \"rt\"){return true;}else{var offset = new Array(2);offset[0] = 0;offset[1] = 0;getRubyNodeOffset(offset, node, selection.anchorNode);offset[0] += selection.anchorOffset;if (selection.anchorOffset > 0){offset[0] += offset[1];}if(0 < offset[0] && offset[0] < node.textContent.length){return true;}}}}return false;}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ruby\"){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function isFocusCaretInRuby(){var node = getRubyNode(false);if(node != null){var selection = window.getSelection();if(selection != null){if(selection.focusNode.parentNode.localName.toLowerCase() == \"rt\"){return true;}else{var offset = new Array(2);offset[0] = 0;offset[1] = 0;getRubyNodeOffset(offset, node, selection.focusNode);offset[0] += selection.focusOffset;if (selection.focusOffset > 0){offset[0] += offset[1];}if(0 < offset[0] && offset[0] < node.textContent.length){return true;}}}}return false;}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ruby\"){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ruby\"){return node;}}node = node.parentNode;} while(node != null);}return null;}function getNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getNodeOffset(offset, node.childNodes[i], anchor) == false){return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function getNodeBeginOffset(offset, node, anchor){if(node.nodeType != Node.TEXT_NODE){if(node == anchor){return false;}else if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getNodeBeginOffset(offset, node.childNodes[i], anchor) == false){return false;}}}}else{if(node != anchor){offset[0] += node.textContent.length;}else{return false;}}return true;}function getAllPhraseId(){var elements = document.getElementsByTagName(\"span\");var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){ids.push(elements[i].id);}}return ids;}')"));
                        // JSSelected returns null when either end of the selection has no
                        // enclosing phrase. Otherwise it returns [startId, startOffset, endId,
                        // endOffset, length], ordered by phrase position in the document, or by
                        // offset when both ends share one phrase. Offsets count characters of the
                        // phrase's textContent, rt text included. When both ends share a phrase,
                        // the length is endOffset minus startOffset. For a text length of 10 with
                        // the anchor at 3 and the focus at 7, anchorLength is 10-3=7, less 10-7=3,
                        // giving [id,3,id,7,4]. When the ends are in different phrases, the length
                        // is the rest of the start phrase after startOffset.
                        using (JSSelected) {
                            // 選択句情報取得
                            dynamic selectedinfo = JSSelected();
                            // 選択範囲無し
                            if (selectedinfo == null) {
                                // 終了
                                return false;
                            }

                            // AnchorFocus別句
                            if (JSSelectedPhrases != null && JSSelectedPhrases() == true) {
                                // 全句ID取得用関数実行
                                dynamic JSAllPhrase = ((JSObject)outer.ExecuteJavascriptWithResult("new Function('return getAllPhraseId();function getAllPhraseId(){var elements = document.getElementsByTagName(\"span\");var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){ids.push(elements[i].id);}}return ids;}')"));
                                // getAllPhraseId walks every span in document order and keeps
                                // those with a non-empty id, the same list the selection script
                                // used to order its ends. So indexes found here follow that order,
                                // and the start phrase has the lower index. Each element of the
                                // returned array is cast to String and wrapped in a JSValue; the
                                // cast expects every id to arrive as a string.
                                using (JSAllPhrase) {
                                    // 句ID取得
                                    List<JSValue> JSIds = new List<JSValue>(Array.ConvertAll((Object[])JSAllPhrase(), value => new JSValue((String)value)));
                                    // 選択句ID検索
                                    Int32 AnchorPhLID = JSIds.FindIndex(id => ((String)selectedinfo[0] == (String)id));
                                    // AnchorPhLID is the index of selectedinfo[0], the earlier
                                    // phrase, which comes from the DOM focus when the selection
                                    // was made backwards; FocusPhLID is likewise the later phrase.
                                    // Below, the start phrase is checked from startOffset for its
                                    // remaining length. The end phrase is then checked from 0 for
                                    // endOffset characters, its head up to the selection end.
                                    Int32 FocusPhLID = JSIds.FindIndex(id => ((String)selectedinfo[2] == (String)id));

                                    // 選択句内Ruby確認
                                    Boolean Ret = false;
                                    // 開始句内
                                    if (ExistRubyDecoration(selectedinfo[0], selectedinfo[1], selectedinfo[4])) {
                                        // 一致
                                        Ret = true;
                                    }
                                    // 終了句内
                                    else if (ExistRubyDecoration(selectedinfo[2], 0, selectedinfo[3])) {
                                        // 一致
                                        Ret = true;
                                    }
                                    // Ruby存在せず
                                    else {
                                        // Anchor・Focus間検索
                                        foreach (JSValue JSIdF in JSIds.GetRange(AnchorPhLID + 1, FocusPhLID - (AnchorPhLID + 1))) {
                                            // GetRange takes only the phrases strictly between the
                                            // two ends. With the start at index 2 and the end at
                                            // 5, it yields indexes 3 and 4. Adjacent phrases give
                                            // a count of zero and no iterations. Each phrase in
                                            // between is checked with offset 0 and length -1.
                                            if (ExistRubyDecoration((String)JSIdF, 0, -1)) {
                                                // 一致
                                                Ret = true;
                                                // One ruby anywhere in the range settles the answer,
                                                // so the remaining phrases are not checked.
                                                break;
                                            }
                                        }
                                    }
                                    // 終了
                                    return Ret;
                                }
                            }
                            // AnchorFocusが同一句
                            else {
                                // 開始句内Ruby確認
                                return ExistRubyDecoration(selectedinfo[0], selectedinfo[1], selectedinfo[4]);
                            }
                        }
                    }
                }
                finally {
                    // ロックを解除
                    slimLock.ExitReadLock();
                }
            }
        }
    }
}
