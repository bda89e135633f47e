/*
 * Implements the phrase-editing commands of an editable browser control. Each editing method takes
 * the write lock and hands the structural change to phraseEditManager. If a SentenceChanged
 * handler is attached, it then builds SentenceChangedEventArgs listing created and deleted phrase
 * ids and the phrase to select, and raises the event. When the manager reports failure,
 * RollbackHTML is raised. New phrase ids come from formatting MaxTextID + 1 with textFormat, and
 * MaxTextID only advances after the manager accepts the phrase. Inline JavaScript run in the page
 * finds neighbouring phrases and selection offsets, treating span elements with a non-empty id as
 * phrases.
 */
using Awesomium.Core;
using Velvevio.Controls;
using Velvevio.Controls.Browser;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        #region パブリック　メソッド

        /// <summary>
        /// フレーズを作成
        /// </summary>
        /// <returns>正常終了：true　異常終了：false</returns>
        public bool AddPhrase(string value)
        {
            // success is both the return value and the trigger for the rollback check at the end
            // of the try block.
            bool success = false;

            // The write lock covers the manager call, the MaxTextID update and the event raise, so
            // no other edit can read the same MaxTextID and format the same id. The finally block
            // releases it even if the script or a handler throws.
            slimLock.EnterWriteLock();

            try
            {
                // Example: with MaxTextID at 41, the new id is textFormat applied to 42. MaxTextID
                // becomes 42 only at the assignment below, after the manager accepts the phrase,
                // so a refused add leaves the counter unchanged.
                long maxId = this.MaxTextID;
                string id = string.Format(this.textFormat, maxId + 1);

                if (this.phraseEditManager.AddPhrase(id, value) == true)
                {
                    this.MaxTextID = maxId + 1;

                    // With no handler attached, the page script is not run, and the method
                    // succeeds as soon as the manager accepts the phrase.
                    if (this.SentenceChanged != null)
                    {
                        // The script is built as a Function taking id. It finds the element with
                        // that id, then walks backwards through all body elements in document
                        // order to the nearest element whose id is non-empty and not "altid" in
                        // any case. It returns that id, or an empty string when none exists. If id
                        // were null it would start from the span enclosing the selection anchor
                        // instead.
                        dynamic jsResult = (JSObject)this.ExecuteJavascriptWithResult(
                            "new Function('id'," +
                            "'var prev = getPrevPhrase(id);" +
                            "if(prev != null){return prev.id;}return \"\";" +
                            "function getPrevPhrase(id){" +
                                "var phrase = null;" +
                                "if(id == null){phrase = getCurrentPhrase();}" +
                                "else{phrase = document.getElementById(id);}" +
                                "if(phrase != null){" +
                                    "var elements = document.body.getElementsByTagName(\"*\");" +
                                    "for(var i=1; i<elements.length; i++){" +
                                        "if(elements[i].id != null && elements[i].id == phrase.id){" +
                                            "for(var j=i-1; 0 <= j; j--){" +
                                                "if(elements[j].id != null && elements[j].id.toLowerCase() != \"altid\" && 0 < elements[j].id.length){" +
                                                    "return elements[j];" +
                                                "}" +
                                            "}" +
                                            "break;" +
                                        "}" +
                                    "}" +
                                "}" +
                                "return null;" +
                            "}" +
                            "function getCurrentPhrase(){" +
                                "return getAnchorPhrase();" +
                            "}" +
                            "function getAnchorPhrase(){" +
                                "var selection = window.getSelection();" +
                                "if(selection != null && selection.anchorNode != null){" +
                                    "var node = selection.anchorNode;" +
                                    "do{" +
                                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                                            "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                                "return node;" +
                                            "}" +
                                        "}" +
                                        "node = node.parentNode;" +
                                    "} while(node != null);" +
                                "}" +
                                "return null;" +
                            "}" +
                        "')");
                        // The using block disposes the JSObject wrapping the function once it has
                        // been called.
                        using (jsResult)
                        {
                            // The new id is passed in, so the script reports the element just
                            // before the phrase that was added. That id becomes the reference the
                            // CreateSentence item is recorded against.
                            string targetId = (string)jsResult(new JSValue(id));
                            if (targetId != null)
                            {
                                // The event lists one CreateSentence item for the new id, tied to
                                // the preceding phrase id, and asks listeners to select the new
                                // phrase.
                                SentenceChangedEventArgs args = new SentenceChangedEventArgs();
                                args.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, id, targetId, true, false);
                                args.SelectPhraseID = id;
                                this.SentenceChanged(this, args);
                                success = true;
                            }
                        }
                    }
                    else
                    {
                        success = true;
                    }
                }
                // Any path that leaves success false raises RollbackHTML with null event args.
                // This includes the manager refusing the phrase and the script result converting
                // to null.
                if (success == false)
                {
                    this.RollbackHTML?.Invoke(this, null);
                }
            }
            finally
            {
                slimLock.ExitWriteLock();
            }

            return success;
        }

        /// <summary>
        /// フレーズを挿入
        /// </summary>
        /// <returns>正常終了：true　異常終了：false</returns>
        public bool InsertPhrase(string insertId, string value)
        {
            // Unlike AddPhrase, success here depends only on the manager result; the handler and
            // its arguments do not affect the return value.
            bool success = false;

            slimLock.EnterWriteLock();

            try
            {
                long maxId = this.MaxTextID;
                // Same id scheme as AddPhrase: the candidate id is MaxTextID + 1, committed only
                // after the manager accepts it.
                string id = string.Format(this.textFormat, maxId + 1);

                // The manager places the new phrase relative to the existing phrase insertId.
                success = this.phraseEditManager.InsertPhrase(insertId, id, value);
                if (success == true)
                {
                    this.MaxTextID = maxId + 1;

                    if (this.SentenceChanged != null)
                    {
                        SentenceChangedEventArgs args = new SentenceChangedEventArgs();
                        // The item ties the new id directly to insertId with IsNext set to false,
                        // so no page script is needed to find a neighbour.
                        args.ChangedPhraseList.Add(new SentenceChangedEventArgs.ChangedItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, id, insertId) { IsNext = false });
                        args.SelectPhraseID = id;
                        this.SentenceChanged(this, args);
                    }
                }
                else
                {
                    // On a refused insert, MaxTextID is left untouched and RollbackHTML is raised.
                    this.RollbackHTML?.Invoke(this, null);
                }
            }
            finally
            {
                slimLock.ExitWriteLock();
            }

            return success;
        }

        /// <summary>
        /// フレーズを削除
        /// </summary>
        /// <returns>正常終了：true　異常終了：false</returns>
        public bool DeletePhrase(string[] deleteIds)
        {
            bool success = false;

            slimLock.EnterWriteLock();

            try
            {
                // The current phrase order is captured before the delete, because the positions of
                // the deleted phrases must be looked up in the order as it stood before removal.
                string[] ids = this.phraseEditManager.GetPhrase();
                string[] targetIds = null;

                // The manager fills targetIds through the ref parameter. Only whether it is
                // non-empty is used below, to decide whether a new selection is proposed.
                success = this.phraseEditManager.DeletePhrase(deleteIds, ref targetIds);
                if (success == true)
                {
                    if (this.SentenceChanged != null)
                    {
                        // maxPos starts at 0 and minPos at the last index, so the first position
                        // found narrows both. Example: with ids [a, b, c, d, e], deleting b and c
                        // gives minPos 1 and maxPos 2.
                        int maxPos = 0;
                        int minPos = ids.Length - 1;

                        SentenceChangedEventArgs args = new SentenceChangedEventArgs();
                        foreach (string id in deleteIds)
                        {
                            args.AddItem(SentenceChangedEventArgs.ChangedTypes.DeleteSentence, id, null);

                            // An id not found in the snapshot yields -1 and leaves the range
                            // alone, but it still gets a DeleteSentence item above.
                            int pos = Array.FindIndex(ids, value => value.Equals(id));
                            if (0 <= pos)
                            {
                                if (maxPos < pos)
                                {
                                    maxPos = pos;
                                }
                                if (pos < minPos)
                                {
                                    minPos = pos;
                                }
                            }
                        }

                        if (targetIds != null && 0 < targetIds.Length)
                        {
                            // If the deleted block reaches the end of the list, the phrase just
                            // before the block is selected; otherwise the phrase just after it.
                            // Example: with [a, b, c, d, e], deleting b and c selects d (index 3).
                            // Deleting d and e gives maxPos 4, and since 5 <= 5 it selects ids[2],
                            // which is c.
                            if ((ids.Length) <= (maxPos + 1))
                            {
                                args.SelectPhraseID = ids[minPos - 1];
                            }
                            else
                            {
                                args.SelectPhraseID = ids[maxPos + 1];
                            }
                        }

                        this.SentenceChanged(this, args);
                    }
                }
                else
                {
                    this.RollbackHTML?.Invoke(this, null);
                }
            }
            finally
            {
                slimLock.ExitWriteLock();
            }

            return success;
        }

        /// <summary>
        /// フレーズをくっつける
        /// </summary>
        /// <returns>正常終了：true　異常終了：false</returns>
        public bool JoinPhrase(string[] joinIds)
        {
            bool success = false;

            slimLock.EnterWriteLock();

            try
            {
                // The manager returns through the ref parameter the ids that were absorbed into
                // the surviving phrase.
                string[] deleteIds = null;

                success = this.phraseEditManager.JoinPhrase(joinIds, ref deleteIds);
                if (success == true)
                {
                    if (this.SentenceChanged != null)
                    {
                        // The event is raised only when at least one phrase was removed, so a join
                        // that removes nothing returns true without notifying listeners.
                        if (deleteIds != null && 0 < deleteIds.Length)
                        {
                            SentenceChangedEventArgs args = new SentenceChangedEventArgs();
                            foreach (string deleteId in deleteIds)
                            {
                                // Each removed id is recorded as a DeleteSentence item referencing
                                // joinIds[0], the phrase that remains. That phrase is also the one
                                // selected.
                                args.AddItem(SentenceChangedEventArgs.ChangedTypes.DeleteSentence, deleteId, joinIds[0], true);
                            }

                            args.SelectPhraseID = joinIds[0];
                            this.SentenceChanged(this, args);
                        }
                    }
                }
                else
                {
                    this.RollbackHTML?.Invoke(this, null);
                }
            }
            finally
            {
                slimLock.ExitWriteLock();
            }

            return success;
        }

        /// <summary>
        /// フレーズを指定位置で分割
        /// </summary>
        /// <returns>正常終了：true　異常終了：false</returns>
        public bool SetPhrase(List<string> separate)//文字列の塊が入る
        {
            bool success = false;

            // The write lock is held across the page script, the manager call and the event, so
            // the selection read from the page matches the HTML being edited.
            slimLock.EnterWriteLock();

            try
            {
                // The script reads the current selection. It returns [startId, startOffset, endId,
                // endOffset], ordered by where the two phrase spans appear among all id-bearing
                // spans. It returns null when nothing is selected or either end lies outside a
                // phrase span. Offsets count characters from the start of the phrase:
                // getRubyNodeOffset walks the phrase depth-first and adds the text length of every
                // text node before the selection node. When the selection node is followed by an
                // rt sibling, that ruby text length is added as well, but only if the offset
                // inside the node is above 0.
                dynamic jsResult = (JSObject)this.ExecuteJavascriptWithResult(//JavaScript実行
                    "new Function('var selection = window.getSelection();" +
                    "if(selection != null){" +
                         "var anchorOffset = new Array(2);" +
                         "anchorOffset[0] = 0;" +
                         "anchorOffset[1] = 0;" +
                         "var anchorphrase = getAnchorPhrase();" +
                         "if(anchorphrase != null){" +
                             "getRubyNodeOffset(anchorOffset, anchorphrase, selection.anchorNode);" +
                             "anchorOffset[0] += selection.anchorOffset;" +
                             "if (selection.anchorOffset > 0){" +
                                "anchorOffset[0] += anchorOffset[1];" +
                             "}" +
                         "}" +
                         "var focusOffset = new Array(2);" +
                         "focusOffset[0] = 0;" +
                         "focusOffset[1] = 0;" +
                         "var focusphrase = getFocusPhrase();" +
                         "if(focusphrase != null){" +
                            "getRubyNodeOffset(focusOffset, focusphrase, selection.focusNode);" +
                            "focusOffset[0] += selection.focusOffset;" +
                            "if (selection.focusOffset > 0){" +
                                "focusOffset[0] += focusOffset[1];" +
                            "}" +
                         "}" +
                         "if(anchorphrase != null && focusphrase != null){" +
                            "var ids = getAllPhraseId();" +//ここでidの取り出しが行われている(spanを対象にしている)
                            "if(ids.indexOf(anchorphrase.id) < ids.indexOf(focusphrase.id)){" +
                                "return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0]];" +
                            "}else{" +
                                "return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0]];" +
                            "}" +
                         "}" +
                     "}" +
                     "return null;" +
                     "function getAnchorPhrase(){" +
                         "var selection = window.getSelection();" +
                         "if(selection != null && selection.anchorNode != null){" +
                             "var node = selection.anchorNode;" +
                             "do{" +
                                 "if(node.nodeType == Node.ELEMENT_NODE){" +
                                     "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                         "return node;" +
                                     "}" +
                                 "}" +
                                 "node = node.parentNode;" +
                             "} while(node != null);" +
                         "}" +
                         "return null;" +
                     "}" +
                     "function getFocusPhrase(){" +
                        "var selection = window.getSelection();" +
                        "if(selection != null && selection.focusNode != null){" +
                            "var node = selection.focusNode;" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                    "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                        "return node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "} while(node != null);" +
                        "}" +
                        "return null;" +
                    "}" +
                    "function getRubyNodeOffset(offset, node, anchor){" +
                        "if(node == anchor){" +
                            "return false;" +
                        "}else{" +
                            "if(node.nodeType != Node.TEXT_NODE){" +
                                "if(node.hasChildNodes() == true){" +
                                    "for(var i=0; i<node.childNodes.length; i++){" +
                                        "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                            "if(i < node.childNodes.length - 1){" +
                                                "if(node.childNodes[i+1].localName != null){" +
                                                    "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                                                        "offset[1] = node.childNodes[i+1].textContent.length;" +
                                                    "}" +
                                                "}" +
                                            "}" +
                                            "return false;" +
                                        "}" +
                                    "}" +
                                "}" +
                            "}else{" +
                                "offset[0] += node.textContent.length;" +
                            "}" +
                        "}" +
                        "return true;" +
                    "}" +
                    "function getAllPhraseId(){" +
                        "var elements = document.getElementsByTagName(\"span\");" +
                        //ここでspanを取得
                        "var ids = new Array();" +
                        "for(var i=0; i<elements.length; i++){" +
                            "if(elements[i].id != null && 0 < elements[i].id.length){" +
                                "ids.push(elements[i].id);" +
                            "}" +
                        "}" +
                        "return ids;" +
                    "}"+
                    "')");
                using (jsResult)
                {
                    // The function is called without arguments, and the returned JavaScript array
                    // is read by index.
                    dynamic selection = jsResult();
                    if (selection != null)
                    {
                        string anchorId = (string)selection[0];
                        int anchorOffset = (int)selection[1];
                        string focusId = (string)selection[2];
                        int focusOffset = (int)selection[3];

                        // A collapsed caret (same phrase, same offset) divides the phrase at the
                        // caret through DividePhrase. The separate list is not used on this path.
                        if (anchorId.Equals(focusId) && anchorOffset == focusOffset)
                        {
                            string divideId = String.Empty;
                            // DividePhrase writes the id of the newly created phrase into
                            // divideId.
                            success = this.phraseEditManager.DividePhrase(ref divideId);
                            if (success == true)
                            {
                                // After the split, SetSelection is called with the phrase that was
                                // divided and -1 as the position argument.
                                this.SetSelection(anchorId, -1);

                                if (this.SentenceChanged != null)
                                {
                                    SentenceChangedEventArgs args = new SentenceChangedEventArgs();
                                    // The new phrase is recorded against the phrase it was split
                                    // from, and that original phrase is the one selected.
                                    args.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, divideId, anchorId, true);
                                    args.SelectPhraseID = anchorId;
                                    args.IsTtsCopy = true;
                                    this.SentenceChanged(this, args);

                                }
                            }
                        }
                        else
                        {
                            string[] createIds = null;
                            string[] deleteIds = null;
                            int[] createOffset = null;
                            int[] deleteOffset = null;
                            int selectIndex = 0;
                            // For a range selection, the manager splits the text using the given
                            // chunks. It returns, as parallel arrays, the ids created and deleted
                            // with their offsets, plus a selectIndex that picks the phrase to
                            // select.
                            success = this.phraseEditManager.SetPhrase(separate,// 文字列の塊を渡す
                                                                       out createIds, out createOffset, out deleteIds, out deleteOffset,// 今回の挿入で生成されたidが入る
                                                                       out selectIndex);
                            if (success == true)
                            {
                                if (this.SentenceChanged != null)
                                {
                                    SentenceChangedEventArgs args = new SentenceChangedEventArgs();
                                    if (createIds != null && 0 < createIds.Length)
                                    {
                                        // The created items form a chain: the first references
                                        // anchorId and each later one references the previous
                                        // created id. Example: created [x, y] records x against
                                        // the anchor phrase and y against x.
                                        string nextPhrase = anchorId;
                                        for (int index = 0; index < createIds.Length; ++index)
                                        {
                                            args.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence,
                                                         createIds[index], nextPhrase, true, createOffset[index]);
                                            nextPhrase = createIds[index];
                                        }
                                    }
                                    if (deleteIds != null && 0 < deleteIds.Length)
                                    {
                                        for (int index = 0; index < deleteIds.Length; ++index)
                                        {
                                            // Deleted items carry an empty reference id and the
                                            // offset the manager reported for them.
                                            args.AddItem(SentenceChangedEventArgs.ChangedTypes.DeleteSentence,
                                                        deleteIds[index], string.Empty, true, deleteOffset[index]);
                                        }
                                    }
                                    // Selection choice: with no created ids, the anchor phrase is
                                    // selected. With selectIndex 1 and at least two created ids,
                                    // the second one is selected. With selectIndex 2, the anchor
                                    // phrase is selected and the page selection is reset to it.
                                    // Otherwise the first created id is selected. A non-null empty
                                    // array leaves SelectPhraseID unset.
                                    if (createIds == null)
                                    {
                                        args.SelectPhraseID = anchorId;
                                    }
                                    else if (0 < createIds.Length)
                                    {
                                        if (selectIndex == 1 && 1 < createIds.Length)
                                        {
                                            args.SelectPhraseID = createIds[1];
                                        }
                                        else if (selectIndex == 2)
                                        {
                                            args.SelectPhraseID = anchorId;
                                            this.SetSelection(anchorId, -1);
                                        }
                                        else
                                        {
                                            args.SelectPhraseID = createIds[0];
                                        }
                                    }
                                    args.IsTtsCopy = true;
                                    this.SentenceChanged(this, args);
                                }
                            }
                        }
                        // This check covers both the divide and the range branches. When the
                        // script returns null the method returns false without raising
                        // RollbackHTML, because this check is never reached.
                        if (success == false)
                        {
                            this.RollbackHTML?.Invoke(this, null);
                        }
                    }
                }
            }
            finally
            {
                slimLock.ExitWriteLock();
            }

            return success;
        }

        /// <summary>
        /// フレーズ:種別を変更
        /// </summary>
        /// <returns>正常終了：true　異常終了：false</returns>
        public bool ChangePhraseType(string id, PhraseTypeEnum type, PhraseTypeEnum orgPhraseType)
        {
            bool success = false;

            slimLock.EnterWriteLock();

            try
            {
                // The manager call's result is not examined, so the method returns true unless the
                // call throws. In that case the exception leaves the method after the finally
                // block releases the lock.
                this.phraseEditManager.ChangePhraseType(id, type, orgPhraseType);

                success = true;
            }
            finally
            {
                slimLock.ExitWriteLock();
            }

            return success;
        }


        /// <summary>
        /// Takes only the read lock, so several checks can run together but not while an edit
        /// method holds the write lock.
        /// </summary>
        public bool IsDivideRuby(List<string> separate)
        {
            bool result = false;

            slimLock.EnterReadLock();
            try
            {
                // Returns what CheckDivideRuby reports for the chunk list. It takes the same kind
                // of list as SetPhrase, so the check can be made before calling it.
                result = this.phraseEditManager.CheckDivideRuby(separate);
            }
            finally
            {
                slimLock.ExitReadLock();
            }

            return result;
        }

        public bool IsImageCaptionPhrase(string id)
        {
            // 指定したフレーズIDがキャプション要素内かどうかを判定する
            // The single id is wrapped in an array so that the array overload does the check.
            return IsImageCaptionPhrase(new[] { id });
        }

        #endregion
    }
}
