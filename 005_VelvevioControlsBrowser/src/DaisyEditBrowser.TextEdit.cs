/*
 * Editing operations for the document shown in the embedded browser: removing decoration, editing
 * ruby and pronunciation, setting alignment and indent, and deleting, extracting or inserting
 * text. Most methods take slimLock, which the class shares with its other parts, then hand the
 * work to a manager object and release the lock in a finally block. Methods that change the
 * document take the write lock; the extract methods and RubytagExclusion take the read lock.
 * DeleteAllDecoration and TextInput first run inline JavaScript through
 * ExecuteJavascriptWithResult to inspect window.getSelection(), and only act when the selection
 * passes that check.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

using Awesomium.Core;
using Awesomium.Windows.Forms;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        #region メソッド
        /// <summary>
        /// 選択されている装飾を削除
        /// </summary>
        /// <returns></returns>
        public bool DeleteAllDecoration()
        {
            //ここから排他処理
            slimLock.EnterWriteLock();
            // The lock is entered before the try, so the finally block releases it only if it was
            // acquired, even when the script or the manager throws.
            try
            {
                //選択範囲の始点、長さを取得
                dynamic script = (JSObject)base.ExecuteJavascriptWithResult("new Function('var phrase = getAnchorPhrase();if(phrase != null){var selection = window.getSelection();if(selection != null){var anchorOffset = new Array(1);anchorOffset[0] = 0;getNodeOffset(anchorOffset, phrase, selection.anchorNode);anchorOffset[0] += selection.anchorOffset;if(selection.isCollapsed == true){return [anchorOffset[0], 0];}else{if(phrase != getFocusPhrase()){return [anchorOffset[0], -1];}else{var focusOffset = new Array(1);focusOffset[0] = 0;getNodeOffset(focusOffset, phrase, selection.focusNode);focusOffset[0] += selection.focusOffset;if(anchorOffset[0] < focusOffset[0]){return [anchorOffset[0], focusOffset[0] - anchorOffset[0]];}else{return [focusOffset[0], anchorOffset[0] - focusOffset[0]];}}}}}return null;function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getFocusPhrase(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getNodeOffset(offset, node.childNodes[i], anchor) == false){return false;}}}}else{offset[0] += node.textContent.length;}}return true;}')");
                // The script builds a JavaScript Function. It finds the nearest ancestor span with
                // a non-empty id of the selection anchor. getNodeOffset walks that span
                // depth-first, summing the text lengths of the text nodes before the anchor node,
                // and anchorOffset is then added. It returns [start, 0] for a collapsed caret,
                // [start, -1] when the focus lies in a different span, [min, difference]
                // otherwise, and null when no such span exists. Example: an anchor with 3
                // preceding characters and anchorOffset 4, and a focus at 2, gives [2, 5].
                using (script)
                {
                    // Calling the dynamic JSObject runs the function; using disposes the object,
                    // so it is only called inside this block.
                    var selectionRange = script();
                    // Only a non-empty range inside one span gets through. A collapsed caret
                    // (length 0), a selection across spans (-1) and a null result all fall through
                    // to false, with nothing changed.
                    if (selectionRange != null && 0 < selectionRange[1])
                    {
                        //装飾を削除
                        return decorationEditManager.DeleteAllDecoration(selectionRange[0], selectionRange[1]);
                    }
                    // Reached when there is no usable range; nothing is changed.
                    return false;
                }
            }
            finally
            {
                //アンロック
                slimLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// ルビを編集する
        /// </summary>
        /// <param name="ruby"></param>
        /// <returns></returns>
        public bool EditRubyText(Ruby ruby)
        {
            //ここから排他処理
            slimLock.EnterWriteLock();
            // Same pattern as the other editors: write lock, delegate, release in finally.
            try
            {
                // rubyManager is cast to RubyEditManager on every call; the cast throws
                // InvalidCastException if it holds any other type.
                return ((RubyEditManager)rubyManager).SetRuby(ruby);
            }
            finally
            {
                //アンロック
                slimLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// 選択されている全テキストを各ルビ付き文章に編集する
        /// </summary>
        /// <param name="rubyList"></param>
        /// <returns></returns>
        public bool EditEachRuby(List<Ruby> rubyList)
        {
            //ここから排他処理
            slimLock.EnterWriteLock();
            try
            {
                // The whole list is handed to SetEachRuby under a single write lock, so no other
                // locked edit can run between items.
                return ((RubyEditManager)rubyManager).SetEachRuby(rubyList);
            }
            finally
            {
                //アンロック
                slimLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// ルビを削除する
        /// </summary>
        /// <returns></returns>
        public bool RemoveRubyText()
        {
            //ここから排他処理
            slimLock.EnterWriteLock();
            try
            {
                // Returns the manager's result unchanged.
                return ((RubyEditManager)rubyManager).RemoveRubyText();
            }
            finally
            {
                //アンロック
                slimLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// ルビを取得する
        /// </summary>
        /// <returns></returns>
        public Ruby GetRubyText()
        {
            // Reads the ruby through the manager without entering slimLock.
            return ((RubyEditManager)rubyManager).GetRubyText();
        }
        /// <summary>
        /// 選択されているルビを次のルビタイプに更新する
        /// </summary>
        /// <returns></returns>
        public bool ChangeRubyType()
        {
            //ここから排他処理
            slimLock.EnterWriteLock();
            try
            {
                // Returns the manager's result unchanged.
                return ((RubyEditManager)rubyManager).ChangeRubyType();
            }
            finally
            {
                //アンロック
                slimLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// ルビのオフセットを取得する
        /// </summary>
        /// <returns></returns>
        public int GetRubyTextOffset()
        {
            // Only the Offset of the ruby info is passed out; this call also takes no lock.
            return ((RubyEditManager)rubyManager).GetRubyInfo().Offset;
        }
        /// <summary>
        /// Delegates directly, with no lock, to the manager's ClearRubyInfo.
        /// </summary>
        public void ClearRubyInfo()
        {
            ((RubyEditManager)rubyManager).ClearRubyInfo();
        }
        /// <summary>
        /// 発音を編集
        /// </summary>
        /// <param name="id"></param>
        /// <param name="pron"></param>
        /// <returns></returns>
        public bool SetPronText(string id, string pron)
        {
            //ここから排他処理
            slimLock.EnterWriteLock();
            try
            {
                // The id selects the target and pron is the new text; pronManager is cast to
                // PronEditManager, which throws if it holds another type.
                return ((PronEditManager)pronManager).SetPronText(id, pron);
            }
            finally
            {
                //アンロック
                slimLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// 発音を削除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DeletePronText(string id)
        {
            //ここから排他処理
            slimLock.EnterWriteLock();
            try
            {
                // Removes the pronunciation for the given id through the same cast manager.
                return ((PronEditManager)pronManager).DeletePronText(id);
            }
            finally
            {
                //アンロック
                slimLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// 段落の配置を変更
        /// </summary>
        /// <param name="textAlign"></param>
        public bool SetTextAlign(TextAlignEnum textAlign)
        {
            //ここから排他処理
            slimLock.EnterWriteLock();
            try
            {
                // The three checks are independent, so the alignment is applied to every target
                // the managers report. A paragraph, a box figure and a table figure can all be
                // updated in one call.
                if (paragraphManager.GetParagraph() != null)
                {
                    paragraphManager.SetTextAlign(textAlign);
                }
                if (boxManager.GetFigure() != null)
                {
                    boxManager.SetTextAlign(textAlign);
                }
                if (tableManager.GetFigure() != null)
                {
                    tableManager.SetTextAlign(textAlign);
                }
                // True is returned even when none of the three managers had a target.
                return true;
            }
            finally
            {
                //アンロック
                slimLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// 字下げ
        /// </summary>
        public bool SetTextIndent()
        {
            //ここから排他処理
            slimLock.EnterWriteLock();
            try
            {
                // Same three independent checks as SetTextAlign; each existing target gets the
                // indent.
                if (paragraphManager.GetParagraph() != null)
                {
                    paragraphManager.SetTextIndent();
                }
                if (boxManager.GetFigure() != null)
                {
                    boxManager.SetTextIndent();
                }
                if (tableManager.GetFigure() != null)
                {
                    tableManager.SetTextIndent();
                }
                // Always true, whether or not any target existed.
                return true;
            }
            finally
            {
                //アンロック
                slimLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// 選択範囲を削除
        /// ※DBに反映しない場合は後でUpdateContentsDBを呼び出す
        /// </summary>
        /// <param name="changeDBnow"></param>
        /// <returns></returns>
        public bool DeleteSelection(bool changeDBnow = true)
        {
            //ここから排他処理
            slimLock.EnterWriteLock();
            // changeDBnow is passed straight to the manager, and its result is returned.
            try
            {
                //テキスト切り出し
                return textEditManager.DeleteSelection(changeDBnow);
            }
            finally
            {
                //アンロック
                slimLock.ExitWriteLock();
            }

        }
        /// <summary>
        /// 選択範囲切り出し(テキストのみ)
        /// </summary>
        public string ExtractSelectionText()
        {
            //ここから排他処理
            slimLock.EnterReadLock();
            // The read lock lets several extractions run at once, but it waits while any
            // write-locked edit is in progress.
            try
            {
                //テキスト切り出し
                return textEditManager.ExtractSelectionText();
            }
            finally
            {
                //アンロック
                slimLock.ExitReadLock();
            }
        }
        /// <summary>
        /// 現在の文書からルビのタグを排除する(view-sourceの文字なども削除されてしまうので注意)
        /// </summary>
        /// <returns></returns>
        public bool RubytagExclusion()
        {
            //ここから排他処理
            slimLock.EnterReadLock();
            try
            {
                // The manager's call returns nothing here.
                textEditManager.RubytagExclusion();
                // Always true; a failure shows up only as an exception, after the finally block
                // has released the read lock.
                return true;
            }
            finally
            {
                //アンロック
                slimLock.ExitReadLock();
            }
        }
        /// <summary>
        /// 選択範囲切り出し(タグデータ含む)
        /// </summary>
        public string ExtractSelectionTag(bool isListAll = false)
        {
            //ここから排他処理
            slimLock.EnterReadLock();
            // isListAll is passed through unchanged; it defaults to false.
            try
            {
                //テキスト切り出し
                return textEditManager.ExtractSelectionTag(isListAll);
            }
            finally
            {
                //アンロック
                slimLock.ExitReadLock();
            }
        }
        /// <summary>
        /// 文字列を挿入
        /// </summary>
        /// <param name="text"></param>
       /// <param name="style"></param>
        /// <returns></returns>
        public bool TextInput(string text, bool style)
        {
            //ここから排他処理
            slimLock.EnterWriteLock();
            try
            {
                // Input is refused, returning false, unless the control is editable and the
                // document has finished loading.
                if (isContentEditable == true && IsDocumentCompleated == true)
                {
                    //2点間の要素を取得
                    dynamic script = (JSObject)base.ExecuteJavascriptWithResult("new Function('var selection = window.getSelection();if(selection != null){if(isAnchorFocusCaretInRuby() == true){return false;}else{var anchor = getAnchorPhrase();var focus = getFocusPhrase();if(anchor == focus){return true;}}}return false;function isAnchorFocusCaretInRuby(){if(isAnchorCaretInRuby() == true){return true;}else{return isFocusCaretInRuby();}}function isAnchorCaretInRuby(){var node = getRubyNode(true);if(node != null){var selection = window.getSelection();if(selection != null){if(selection.anchorNode.parentNode.localName.toLowerCase() == \"rt\"){return true;}else{var offset = new Array(2);offset[0] = 0;offset[1] = 0;getRubyNodeOffset(offset, node, selection.anchorNode);offset[0] += selection.anchorOffset;if (selection.anchorOffset > 0){offset[0] += offset[1];}if(0 < offset[0] && offset[0] < node.textContent.length){return true;}}}}return false;}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ruby\"){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function isFocusCaretInRuby(){var node = getRubyNode(false);if(node != null){var selection = window.getSelection();if(selection != null){if(selection.focusNode.parentNode.localName.toLowerCase() == \"rt\"){return true;}else{var offset = new Array(2);offset[0] = 0;offset[1] = 0;getRubyNodeOffset(offset, node, selection.focusNode);offset[0] += selection.focusOffset;if (selection.focusOffset > 0){offset[0] += offset[1];}if(0 < offset[0] && offset[0] < node.textContent.length){return true;}}}}return false;}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ruby\"){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getFocusPhrase(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}')");
                    // The script returns false if the anchor or the focus caret sits inside a ruby
                    // element. That means its parent is an rt element, or its character offset
                    // within the ruby lies strictly between 0 and the ruby's textContent length.
                    // Otherwise it returns true only when anchor and focus share the same nearest
                    // id'd span; two null spans also count as equal. getRubyNodeOffset sums the
                    // preceding text lengths and records in offset[1] the length of an rt sibling
                    // that follows the caret's branch. That length is added once the caret offset
                    // is above 0. Example: a ruby of total length 3 with the caret at offset 1
                    // blocks input.
                    using (script)
                    {
                        // The JavaScript boolean is compared dynamically; any result other than
                        // true skips the insertion.
                        if (script() == true)
                        {
                            // Insertion is done by textEditManager while the write lock is still
                            // held, so it cannot interleave with other locked edits.
                            textEditManager.TextInput(text, style);
                            return true;
                        }
                    }
                }
                // Reached when the control is not editable, the document is not loaded, or the
                // selection check failed; the document is left unchanged.
                return false;
            }
            finally
            {
                //アンロック
                slimLock.ExitWriteLock();
            }

        }
        #endregion
    }
}
