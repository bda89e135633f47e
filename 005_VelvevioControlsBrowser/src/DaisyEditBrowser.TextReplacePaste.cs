/*
 * Pastes text into the edited page while holding the write lock. It first uses the clipboard's
 * description string to choose caption, image, list, table/box or plain handling. It can then
 * split the phrase at the caret, hands the insertion to textEditManager, and reports the new
 * phrases through SentenceChanged. It reads the selection, phrase ids and text lengths by running
 * JavaScript in the browser. The split through phraseEditManager runs before the insertion, and a
 * failed split or a failed paste raises RollbackHTML so the host can restore the displayed HTML.
 */
using Awesomium.Core;
using Awesomium.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows.Forms;

namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// Web画面編集用ブラウザクラス。ブラウザからの情報に基づく文章/フレーズ集合管理機能あり。
    /// </summary>
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        /// <summary>
        /// テキスト張付け
        /// </summary>
        /// <param name="text">張り付ける文</param>
        /// <param name="ids">現ブラウザフォーカス(先頭)から後ろのフレーズID集合</param>
        /// <param name="replace">現在表示中のHTMLからカーソル/選択のテキストを置き換えながらペーストするかどうか</param>
        public bool TextReplacePaste(String text, List<string> ids, bool replace = false)
        {
            // The write lock covers the whole paste, including the script calls, and every early
            // return below still releases it through the finally block.
            slimLock.EnterWriteLock();
            try
            {
                // Holds first the result of the phrase split and then the result of the paste;
                // after a successful paste it is the value returned.
                var ret = false;

                //クリップボードの情報を取得
                var textdefinetion = String.Empty;
                //Shiftキー押下の有無を判定する。
                var bShift = false;
                //選択位置でのフレーズ分割判定を行うかどうか
                var bDivide = true;
                // Shift is read from the form's modifier state at call time, so holding Shift
                // while pasting changes the clipboard check and the image, table and box handling
                // below.
                if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    bShift = true;
                }
                //テキスト以外がコピーされていた場合には処理をせずに復帰する
                if (replace == false && !textEditManager.CheckTextPaste(bShift, ref textdefinetion))
                {
                    // Reached when CheckTextPaste rejects the clipboard. CheckTextPaste also fills
                    // textdefinetion with a description whose substrings (figcaption, list, image,
                    // table, box) choose the branches below. In replace mode the check is skipped
                    // and textdefinetion stays empty, so none of those branches run and splitting
                    // stays enabled.
                    return false;
                }

                //図キャプションにペーストのときタグをテキストに変換
                if (0 <= textdefinetion.IndexOf("figcaption"))
                {
                    // Text that ContainNoTextTag flags is refused for captions before anything on
                    // the page changes.
                    if (ContainNoTextTag(text))
                    {
                        return false;
                    }
                    // Caption pastes never split a phrase, so the caret lookup is skipped and
                    // offset stays -1.
                    bDivide = false;
                    // ConvertTag2Text lets a subscriber turn the markup in text into plain text.
                    // The handler writes its result into arg.Value, which then replaces text. With
                    // no subscriber the markup passes through unchanged.
                    if (ConvertTag2Text != null)
                    {
                        var arg = new SimpleEventArgs<string>(text);
                        ConvertTag2Text(this, arg);
                        text = arg.Value;
                    }
                }
                else
                {
                    // List or image content is treated as HTML and never splits a phrase.
                    if ((0 <= textdefinetion.IndexOf("list") ||
                            0 <= textdefinetion.IndexOf("image")))// HTMLテキスト
                    {
                        bDivide = false;
                        //画像は画像として張りつけを試みる
                        if (0 <= textdefinetion.IndexOf("image") && !bShift)//Shiftなしのとき
                        {
                            //リストや改行パラグラフを含んでいたらコピーしない
                            if (ContainNoTextTag(text))
                            {
                                return false;
                            }

                            // Without Shift, image content is not inserted as text at all.
                            // Instead, the image returned by GetImage gets the converted text as
                            // both its alt text and its caption, and EditImage's result ends the
                            // method.
                            var img = GetImage();
                            if (img != null)
                            {
                                if (ConvertTag2Text != null)
                                {
                                    var arg = new SimpleEventArgs<string>(text);
                                    ConvertTag2Text(this, arg);
                                    text = arg.Value;
                                }
                                img.AltText = text;
                                img.Caption = text;
                                //これだけで終わる
                                return EditImage(img, false, false, false, false);
                            }
                            else
                            {
                                // With no image to receive the text, nothing is pasted.
                                return false;
                            }
                        }
                    }
                    // Table or box content pasted with Shift and no image marker goes in as it is,
                    // without splitting. Otherwise, prohibited tags abort the paste and paragraph
                    // tags are stripped so the table pastes as ordinary text. In that case the
                    // split flag keeps whatever value was set above.
                    if (0 <= textdefinetion.IndexOf("table") || 0 <= textdefinetion.IndexOf("box"))
                    {
                        if (bShift && textdefinetion.IndexOf("image") < 0)
                        {
                            bDivide = false;
                        }
                        else
                        {
                            //Word、Excelから貼り付けされたテーブルは通常のテキストとして貼り付ける。
                            if (ContainProhibitedTagInTable(text))
                            {
                                return false;
                            }
                            //<p>を省く。改行を前に置く。
                            text = DeleteParagraphTag(text);
                        }
                    }
                }

                // args gathers one CreateSentence item per pasted phrase id for the
                // SentenceChanged event.
                var args = new SentenceChangedEventArgs();
                //フレーズ書き換え用変数
                SentenceChangedEventArgs.ChangedItem dividedItem = null;
                // Becomes the id of the phrase at the start of the selection. It stays empty when
                // the lookup is skipped or the page has no selection inside an id-bearing span.
                var newphreseid = String.Empty;
                //選択開始フレーズ内のオフセット(0なら新規フレーズをフレーズの前に挿入)
                var offset = -1;

                #region 選択位置からのフレーズ分割対応
                // Without a split lookup, offset stays -1, so the later offset == 0 test is false.
                if (bDivide)
                {
                    //選択範囲の先頭フレーズIDとオフセットを取得
                    using (dynamic selectfunc = (JSObject)base.ExecuteJavascriptWithResult("new Function('var selection = window.getSelection();if(selection != null){var anchorOffset = new Array(2);anchorOffset[0] = 0;anchorOffset[1] = 0;var anchorphrase = getAnchorPhrase();if(anchorphrase != null){getRubyNodeOffset(anchorOffset, anchorphrase, selection.anchorNode);anchorOffset[0] += selection.anchorOffset;if (selection.anchorOffset > 0){anchorOffset[0] += anchorOffset[1];}}var focusOffset = new Array(2);focusOffset[0] = 0;focusOffset[1] = 0;var focusphrase = getFocusPhrase();if(focusphrase != null){getRubyNodeOffset(focusOffset, focusphrase, selection.focusNode);focusOffset[0] += selection.focusOffset;if (selection.focusOffset > 0){focusOffset[0] += focusOffset[1];}}if(anchorphrase != null && focusphrase != null){var ids = getAllPhraseId();if(ids.indexOf(anchorphrase.id) < ids.indexOf(focusphrase.id) || (anchorphrase == focusphrase && anchorOffset[0] < focusOffset[0])){return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0]];}else{return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0]];}}}return null;function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getFocusPhrase(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function getAllPhraseId(){var elements = document.getElementsByTagName(\"span\");var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){ids.push(elements[i].id);}}return ids;}')"))
                    {
                        // The script returns null when neither end of the selection lies in an
                        // id-bearing span. Otherwise it returns [startId, startOffset, endId,
                        // endOffset], where start is whichever of anchor and focus comes first
                        // among all span ids. Each offset adds the lengths of the text nodes
                        // before the selection node inside the phrase to the selection's own
                        // offset. It also adds a following rt element's text when that offset is
                        // above zero; for example, 4 characters before the node plus an in-node
                        // offset of 2 give 6.
                        var selection = selectfunc();
                        if (selection != null)
                        {
                            // Only the start id and start offset are used; the end of the
                            // selection is ignored.
                            newphreseid = selection[0];
                            offset = (int)selection[1];
                            //フレーズ要素のIDと文字数を取得
                            using (dynamic elementfunc = (JSObject)base.ExecuteJavascriptWithResult("new Function('id', 'bsho', 'var array = new Array();var elm;if(bsho == 0){elm = getPrevElement(id);}else if(bsho == 2){elm = getNextElement(id);}else{elm = document.getElementById(id);}if(elm != null){array[0] = elm.id;array[1] = elm.textContent.length;}else{array[0] = null;array[1] = null;}return array;function getPrevElement(id){var elm = null;if(id == null){elm = getCurrentPhrase();}else{elm = document.getElementById(id);}if(elm != null){var elements = document.getElementsByTagName(\"*\");var elementarray = Array.prototype.slice.call(elements);var elementarrayselect  = new Array();var idx = 0;for(var i=0; i<elementarray.length; i++){if(elementarray[i].tagName.match(/^(h|H)[1-6]$/) != null){elementarrayselect[idx] = elementarray[i];idx++;}if(elementarray[i].tagName == \"SPAN\"){if(elementarray[i].id != \"\"){elementarrayselect[idx] = elementarray[i];idx++;}}if(elementarray[i].tagName == \"FIGUECAPTION\"){elementarrayselect[idx] = elementarray[i];idx++;}}for(var i=0; i<elementarrayselect.length; i++){if(elementarrayselect[i].id != null && elementarrayselect[i].id == elm.id){if(i != 0){return elementarrayselect[i-1];}else{return null;}break;}}return null;}return null;}function getNextElement(id){var elm = null;if(id == null){elm = getCurrentPhrase();}else{elm = document.getElementById(id);}if(elm != null){var elements = document.getElementsByTagName(\"*\");var elementarray = Array.prototype.slice.call(elements);var elementarrayselect  = new Array();var idx = 0;for(var i=0; i<elementarray.length; i++){if(elementarray[i].tagName.match(/^(h|H)[1-6]$/) != null){elementarrayselect[idx] = elementarray[i];idx++;}if(elementarray[i].tagName == \"SPAN\"){if(elementarray[i].id != \"\"){elementarrayselect[idx] = elementarray[i];idx++;}}if(elementarray[i].tagName == \"FIGUECAPTION\"){elementarrayselect[idx] = elementarray[i];idx++;}}for(var i=0; i<elementarrayselect.length; i++){if(elementarrayselect[i].id != null && elementarrayselect[i].id == elm.id){if(i+1 < elementarrayselect.length){return elementarrayselect[i+1];}else{return null;}break;}}return null;}return null;}')"))
                            {
                                if (elementfunc != null)
                                {
                                    // Mode 1 looks the phrase up directly by id, while 0 and 2
                                    // would return the previous or next heading, id-bearing span
                                    // or caption. The result is [id, textContent length], and that
                                    // length includes any ruby reading text.
                                    var element = elementfunc(newphreseid, 1);
                                    // A caret at offset 0 never splits. A split happens only
                                    // strictly inside the phrase: in a 6-character phrase, offset
                                    // 3 splits but offset 6, the end, does not.
                                    if (element != null && 0 < offset)
                                    {
                                        //選択位置がフレーズの途中ならフレーズ分割
                                        if (offset < (int)element[1])
                                        {
                                            var divideId = String.Empty;
                                            // On success, divideId receives the id of the phrase
                                            // produced by the split.
                                            ret = phraseEditManager.DividePhrase(
                                                        ref divideId);
                                            //エラーの場合には復活
                                            if (ret)
                                            {
                                                if (SentenceChanged != null)
                                                {
                                                    // When phrases are being pasted, the split-off half
                                                    // is reported as created after the last of them, so
                                                    // the pasted phrases sit between the two halves.
                                                    // When nothing is pasted, it is tied to the start
                                                    // phrase with the flag set to true.
                                                    if (0 < ids.Count)
                                                    {
                                                        //先にクリップボードに入ってたものを前提にidは作る
                                                        dividedItem = new SentenceChangedEventArgs.ChangedItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, divideId, ids[ids.Count - 1], false);
                                                    }
                                                    else
                                                    {
                                                        dividedItem = new SentenceChangedEventArgs.ChangedItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, divideId, newphreseid, true);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                //RollbackHTML
                                                //現在表示中のHTMLを状態におきかえる
                                                if (RollbackHTML != null)
                                                {
                                                    // A failed split raises RollbackHTML with null event
                                                    // data and aborts before any text is pasted.
                                                    RollbackHTML(this, null);
                                                }
                                                return false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                // The start phrase id (possibly empty), whether the caret sits at a phrase start,
                // the Shift state and the replace flag all pass to the manager that performs the
                // insertion.
                ret = textEditManager.TextReplacePaste(text, newphreseid, offset == 0, bShift, replace);
                //修正後
                if (ret == true)
                {
                    if (SentenceChanged != null)
                    {
                        //挿入先フレーズIDが無い場合は直前のフレーズIDを取得する
                        if (String.IsNullOrEmpty(newphreseid) && 0 < ids.Count)
                        {
                            // The script finds the id-bearing element just before ids[0] in body
                            // order, skipping elements whose id is altid. It returns an empty
                            // string when there is none, and that id anchors the chain below.
                            using (dynamic prevfunc = (JSObject)base.ExecuteJavascriptWithResult("new Function('id','var prev = getPrevPhrase(id);if(prev != null){return prev.id;}return \"\";function getPrevPhrase(id){var phrase = null;if(id == null){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}if(phrase != null){var elements = document.body.getElementsByTagName(\"*\");for(var i=1; i<elements.length; i++){if(elements[i].id != null && elements[i].id == phrase.id){for(var j=i-1; 0 <= j; j--){if(elements[j].id != null && elements[j].id.toLowerCase() != \"altid\" && 0 < elements[j].id.length){return elements[j];}}break;}}}return null;}function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}')"))
                            {
                                var previd = prevfunc(new JSValue(ids[0]));
                                if (previd != null)
                                {
                                    newphreseid = (String)previd;
                                }
                                else
                                {
                                    // A null result returns false without raising SentenceChanged.
                                    return false;
                                }
                            }
                        }

                        //フレーズ数分ループ
                        if (offset == 0)
                        {
                            // Each pasted phrase is reported as created after the one before it,
                            // and the first after newphreseid; for example, ids [a, b] give a
                            // after newphreseid and b after a. With the caret at a phrase start
                            // the fourth argument is false, in every other case true.
                            var targetphreseid = newphreseid;
                            for (var i = 0; i < ids.Count; i++)
                            {
                                args.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, ids[i], targetphreseid, false, false);
                                targetphreseid = ids[i];
                            }
                        }
                        else
                        {
                            var targetphreseid = newphreseid;
                            for (var i = 0; i < ids.Count; i++)
                            {
                                args.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, ids[i], targetphreseid, true, false);
                                targetphreseid = ids[i];
                            }
                        }

                        // The split-off half is added last, so its item follows all the pasted
                        // phrases in the list.
                        if (dividedItem != null)
                        {
                            args.ChangedPhraseList.Add(dividedItem);
                        }
                        //選択範囲フレーズ　先頭選択
                        args.SelectPhraseID = ids != null && 0 < ids.Count ? ids[0] : newphreseid;
                        SentenceChanged(this, args);
                    }
                    // Only pastes containing an img tag make the image manager refresh, and only
                    // pastes carrying the JEITA ssml alphabet attribute refresh pronunciations.
                    if (0 <= text.IndexOf("<img "))
                    {
                        //NOTE:画像がある際だけ画像pathを正しくセットし直す。
                        ((ImageEditManager)imageManager).Update(true);
                    }
                    //発音記号を画面表示に合わせて更新する
                    if (0 <= text.IndexOf(
                        "ssml:alphabet=\"x-JEITA\""))
                    {
                        ((PronEditManager)pronManager).UpdatePron();
                    }
                }
                else
                {
                    //RollbackHTML
                    //現在表示中のHTMLを状態におきかえる
                    if (RollbackHTML != null)
                    {
                        // A failed paste also raises RollbackHTML with null event data and returns
                        // false.
                        RollbackHTML(this, null);
                    }
                    return false;
                }
                // Every path that reaches this point has ret set to true.
                return ret;
            }
            finally
            {
                // Runs on every exit, including the early returns and any exception thrown by the
                // script calls.
                slimLock.ExitWriteLock();
            }
        }
        //=================================================================================
    }
}
