/*
 * Adds figure editing to the DaisyEditBrowser partial class. Images, tables, boxes and lines are
 * inserted, edited, deleted and read back by handing each call to imageManager, tableManager,
 * boxManager or lineManager, and two methods run JavaScript in the page to read or reshape the
 * current selection. Most methods that change the document hold slimLock's write lock for their
 * whole body and release it in a finally block; SetFrameRange holds the read lock. Successful
 * inserts call the manager's Update(true) before returning, and PasteImage also raises
 * SentenceChanged with the IDs it created. In vertical writing mode the table methods swap rows
 * and columns, so a visual row is handled as a stored column and the reverse.
 */
using Awesomium.Core;
using System.Drawing;
using System.Windows;

namespace Velvevio.Controls.Browser
{
    #region DaisyEditBrowser
    /// <summary>
    /// DAISYアトリビュートを保持、操作するブラウザクラス
    /// 文章編集機能を追加
    /// </summary>
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        #region Image
        /// <summary>
        /// 画像要素を挿入する
        /// </summary>
        /// <param name="insertId">挿入する基準の挿入場所のID</param>
        ///	<param name="image">挿入イメージ</param>
        /// <param name="isSetAltID">draisy-alt-idを挿入するか</param>
        /// <param name="isSetCaptionID">draisy-captionを挿入するか</param>
        /// <returns>true...成功/false...失敗</returns>
        public bool PasteImage(string insertId, Image image, bool isSetAltID, bool isSetCaptionID)
        {
            // The lock is entered before the try so that the finally block only releases a lock
            // this call holds. Every return inside the try still passes through that finally.
            slimLock.EnterWriteLock();
            try
            {
                // With no insertion ID given, the ID is taken from the page: the first element
                // with an id after the figure that holds the caret. If the script yields nothing,
                // insertId keeps the value passed in.
                if (string.IsNullOrEmpty(insertId))
                {
                    // The script text goes to the page's Function constructor, so the result is a
                    // function object, not a value. getCurrentFigure climbs from the selection's
                    // anchor node to the nearest figure element. getNextIDNode then walks forward
                    // in document order through getNextTag, which takes the next element sibling
                    // or climbs to a parent and tries its siblings, and returns the first element
                    // that has a non-empty id itself or on a descendant. The body sits inside
                    // single quotes, so it uses only double quotes, and statements are joined
                    // without line breaks, so each needs its own semicolon or brace.
                    JSObject jsObj = (JSObject)this.ExecuteJavascriptWithResult(
@"new Function('var figure = getCurrentFigure(null);" +
@"if(figure != null){" +
    @"var phrase = getNextIDNode(figure);" +
    @"if(phrase != null){" +
        @"return phrase.id;" +
    @"}" +
@"}"+
@"return null;" +

@"function getNextIDNode(node){" +
    "var next;" +
    @"do{" +
        @"next = getNextTag(node);" +
        @"if(next != null){" +
            @"if(next.id != null && 0 < next.id.length){" +
                @"return next;" +
            @"}" +
            @"var elements = next.getElementsByTagName(""*"");" +
            @"for(var i=0; i<elements.length; i++){" +
                @"if(elements[i].id != null && 0 < elements[i].id.length){" +
                    @"return elements[i];" +
                @"}" +
            @"}" +
            @"node = next;" +
        @"}" +
    "} while(next != null);" +
    @"return null;" +
@"}" +

@"function getNextTag(node){" +
    @"do{" +
        "if(node.nextSibling != null){" +
            @"if(node.nextSibling.nodeType == Node.ELEMENT_NODE){" +
                @"return node.nextSibling;" +
            @"}" +
            @"node = node.nextSibling;" +
        @"}else{" +
            @"node = node.parentNode;" +
        @"}" +
    "} while(node != null);" +
    @"return null;" +
@"}"+

@"function getCurrentFigure(node){" +
    @"if(node == null){" +
        @"var selection = window.getSelection();" +
        @"if(selection != null && selection.anchorNode != null){" +
            @"node = selection.anchorNode;" +
        @"}" +
    @"}" +
    @"do{" +
        @"if(node.nodeType == Node.ELEMENT_NODE){" +
            @"if(node.tagName.toLowerCase() == ""figure""){" +
                @"return node;" +
            @"}" +
        @"}" +
        @"node = node.parentNode;" +
    @"} while(node != null);" +
    @"return null;" +
@"}" +
"')");
                    // The function object is used through dynamic so it can be called like a
                    // delegate; the using block disposes the JavaScript handle once the ID has
                    // been read.
                    using (dynamic jsValue = jsObj)
                    {
                        if (jsValue != null)
                        {
                            dynamic phraseId = jsValue();
                            // The script returns null when the caret is in no figure or no element
                            // with an id follows it. That case becomes an empty string, which the
                            // code below reads as having no following phrase.
                            if (phraseId == null)
                            {
                                insertId = string.Empty;
                            }
                            else
                            {
                                insertId = (string)phraseId;
                            }
                        }
                    }
                }


                // Collects one change entry for each text ID created for the image. Entries are
                // only added when isSetAltID or isSetCaptionID is true, so with both false the
                // list stays empty and no event is raised.
                SentenceChangedEventArgs param = new SentenceChangedEventArgs();
                if (isSetAltID)
                {
                    // The alt text gets a new ID read from NewTextIDString, written onto the
                    // caller's Image object.
                    image.AltID = NewTextIDString;
                    // An empty insertId means there is no phrase to anchor to, so the change is
                    // recorded as AddSentence; otherwise it is recorded as CreateSentence relative
                    // to insertId.
                    if (insertId == string.Empty)
                    {
                        param.AddItem(SentenceChangedEventArgs.ChangedTypes.AddSentence, image.AltID, insertId);
                    }
                    else
                    {
                        param.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, image.AltID, insertId, false, false);
                    }
                }
                if (isSetCaptionID)
                {
                    // Same rule as for the alt text, applied to the caption with its own ID read
                    // from NewTextIDString.
                    image.CaptionID = NewTextIDString;
                    if (insertId == string.Empty)
                    {
                        param.AddItem(SentenceChangedEventArgs.ChangedTypes.AddSentence, image.CaptionID, insertId);
                    }
                    else
                    {
                        param.AddItem(SentenceChangedEventArgs.ChangedTypes.CreateSentence, image.CaptionID, insertId, false, false);
                    }
                }

                // imageManager is held under a broader type and cast to ImageEditManager for the
                // editing calls. The IDs are assigned first, so the image handed to Paste already
                // carries them.
                bool ret = ((ImageEditManager)this.imageManager).Paste(insertId, image);
                // On failure there is no redraw and no event, but the IDs already written onto
                // image stay set.
                if (ret)
                {
                    ((ImageEditManager)this.imageManager).Update(true);

                    if (SentenceChanged != null && param.ChangedPhraseList.Count > 0)
                    {
                        // The phrase to select is chosen in priority order: alt ID, then caption
                        // ID, then the insertion ID. Example: isSetAltID false and isSetCaptionID
                        // true, with AltID empty, selects the new caption ID.
                        if (image.AltID != string.Empty)
                        {
                            param.SelectPhraseID = image.AltID;
                        }
                        else if (image.CaptionID != string.Empty)
                        {
                            param.SelectPhraseID = image.CaptionID;
                        }
                        else
                        {
                            param.SelectPhraseID = insertId;
                        }
                        SentenceChanged(this, param);
                    }
                }
                // Returns the Paste result whether or not an event was raised.
                return ret;
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 画像要素のフロート指定を解除する
        /// </summary>
        /// <param name="id">画像要素のID</param>
        /// <returns>true...解除できた/false...解除できなかった</returns>
        public bool ClearFloatBoth(string id)
        {
            // A null or empty id returns false before the lock is taken, so such a call never
            // waits on other lock holders.
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            slimLock.EnterWriteLock();
            try
            {
                // The return inside try still releases the write lock through finally.
                return ((ImageEditManager)this.imageManager).ClearFloatBoth(id);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 画像要素を再描画する
        /// </summary>
        public void UpdateImage()
        {
            ((ImageEditManager)this.imageManager).Update(true);
        }
        #endregion //Image

        #region Table
        /// <summary>
        /// テーブルを削除する
        /// </summary>
        /// <param name="isDeletePhrase">文言を削除するかどうか</param>
        /// <returns>True...成功/False...失敗</returns>
        public bool DeleteTable(bool isDeletePhrase)
        {
            // No table ID is passed, so the table to delete comes from the manager's own current
            // state; isDeletePhrase goes through unchanged.
            slimLock.EnterWriteLock();
            try
            {
                return tableManager.Delete(isDeletePhrase);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// テーブルを挿入する
        /// </summary>
        /// <param name="insertId">挿入する基準の挿入場所のID</param>
        /// <param name="table">挿入テーブル</param>
        /// <returns>True...成功/False...失敗</returns>
        public bool InsertTable(string insertId, Table table)
        {
            slimLock.EnterWriteLock();
            try
            {
                // In vertical writing mode the requested rows and columns are swapped, matching
                // the row/column mapping used by AddRow and the other table methods below.
                // Example: Row 3 and Col 5 reach tableManager.Add as Row 5 and Col 3. The swap
                // changes the caller's Table object itself.
                if (WritingMode == WriteingModeEnum.Vertical)
                {
                    int row = table.Col;
                    table.Col = table.Row;
                    table.Row = row;
                }

                // Update(true) follows only a successful add; a failed add is not followed by a
                // redraw.
                bool ret = tableManager.Add(insertId, table);
                if (ret)
                {
                    tableManager.Update(true);
                }
                return ret;
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// テーブルを編集する
        /// </summary>
        /// <param name="table">編集テーブル</param>
        /// <returns>True...成功/False...失敗</returns>
        public bool EditTable(Table table)
        {
            slimLock.EnterWriteLock();
            try
            {
                // Unlike InsertTable, no row/column swap is done and no Update call follows; the
                // Table is handed to the manager as is.
                return tableManager.Set(table);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// テーブルを取得する
        /// </summary>
        /// <returns>テーブル</returns>
        public Table GetTable()
        {
            // Returns the manager's current figure cast to Table; a null figure stays null, and a
            // figure of another type throws InvalidCastException. No lock is taken for this read.
            return (Table)tableManager.GetFigure();
        }

        /// <summary>
        /// テーブルのRowとColの必須チェックを行う
        /// </summary>
        /// <returns>True...OK/False...NG</returns>
        public bool CheckRowCol()
        {
            // Passes the required row/column check to the manager without taking the lock or
            // applying the vertical-mode swap.
            return this.tableManager.ChkRc();
        }

        /// <summary>
        /// テーブルの行を追加できるか判定する
        /// </summary>
        /// <param name="error">エラー値 0...正常 1...行追加不正常値</param>
        /// <returns>True...OK/False...NG</returns>
        public bool CheckAddRow(ref int error)
        {
            // The manager is asked through CheckAddRow, which covers adding a stored row. In
            // horizontal mode a visual row is a stored row, so it is checked; in vertical mode a
            // visual row becomes a stored column (see AddRow), which is not checked here, so the
            // result is true with error 0.
            if (this.WritingMode != WriteingModeEnum.Vertical)
            {
                return this.tableManager.CheckAddRow(ref error);
            }
            error = 0;
            return true;
        }

        /// <summary>
        /// テーブルの列を追加できるか判定する
        /// </summary>
        /// <param name="error">エラー値 0...正常 1...行追加不正常値</param>
        /// <returns>True...OK/False...NG</returns>
        public bool CheckAddColum(ref int error)
        {
            // Mirror of CheckAddRow: in vertical mode a visual column is a stored row, so the
            // manager's row-add check applies; otherwise the add is accepted with error 0.
            if (this.WritingMode == WriteingModeEnum.Vertical)
            {
                return this.tableManager.CheckAddRow(ref error);
            }
            error = 0;
            return true;
        }

        /// <summary>
        /// テーブルの行を削除できるか判定する
        /// </summary>
        /// <param name="error">エラー値 0...正常 1...行追加不正常値</param>
        /// <returns>True...OK/False...NG</returns>
        public bool CheckDelRow(ref int error)
        {
            // In vertical mode deleting a visual row deletes a stored column (see DelRow), so the
            // manager's column-delete check applies; in horizontal mode the delete passes with
            // error 0.
            if (this.WritingMode == WriteingModeEnum.Vertical)
            {
                return this.tableManager.CheckDelColum(ref error);
            }
            error = 0;
            return true;
        }

        /// <summary>
        /// テーブルの列を削除できるか判定する
        /// </summary>
        /// <param name="error">エラー値 0...正常 1...行追加不正常値</param>
        /// <returns>True...OK/False...NG</returns>
        public bool CheckDelColum(ref int error)
        {
            // Mirror of CheckDelRow: in horizontal mode a visual column is a stored column and is
            // checked; in vertical mode it is a stored row and passes with error 0.
            if (this.WritingMode != WriteingModeEnum.Vertical)
            {
                return this.tableManager.CheckDelColum(ref error);
            }
            error = 0;
            return true;
        }

        /// <summary>
        /// テーブルの行を追加する
        /// </summary>
        /// <returns>True...OK/False...NG</returns>
        public bool AddRow()
        {
            slimLock.EnterWriteLock();
            try
            {
                // In vertical writing mode adding a visual row adds a stored column. DelRow,
                // AddColum and DelColum use the same mapping, which has to stay in step with
                // InsertTable's swap and the Check methods above.
                if (this.WritingMode == WriteingModeEnum.Vertical)
                {
                    return this.tableManager.AddColum();
                }
                return this.tableManager.AddRow();
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// テーブルの行を削除する
        /// </summary>
        /// <returns>True...OK/False...NG</returns>
        public bool DelRow()
        {
            slimLock.EnterWriteLock();
            try
            {
                // Vertical mode: removing a visual row removes a stored column.
                if (this.WritingMode == WriteingModeEnum.Vertical)
                {
                    return this.tableManager.DelColum();
                }
                return this.tableManager.DelRow();
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// テーブルの列を追加する
        /// </summary>
        /// <returns>True...OK/False...NG</returns>
        public bool AddColum()
        {
            slimLock.EnterWriteLock();
            try
            {
                // Vertical mode: adding a visual column adds a stored row.
                if (this.WritingMode == WriteingModeEnum.Vertical)
                {
                    return this.tableManager.AddRow();
                }
                return this.tableManager.AddColum();
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// テーブルの列を削除する
        /// </summary>
        /// <returns>True...OK/False...NG</returns>
        public bool DelColum()
        {
            slimLock.EnterWriteLock();
            try
            {
                // Vertical mode: deleting a visual column deletes a stored row.
                if (this.WritingMode == WriteingModeEnum.Vertical)
                {
                    return this.tableManager.DelRow();
                }
                return this.tableManager.DelColum();
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 結合できるか判定する
        /// </summary>
        /// <param name="colspan">結合行数</param>
        /// <param name="rowspan">結合列数</param>
        /// <param name="error">エラー値 0...正常 1...行追加不正常値</param>
        /// <returns>True...OK/False...NG</returns>
        public bool CheckJoinColum(int colspan, int rowspan, ref int error)
        {
            // The spans are swapped in vertical mode just as in JoinColum, so the check and the
            // join see the same values. Example: colspan 2 and rowspan 3 reach the manager as
            // colspan 3 and rowspan 2. This check takes no lock.
            if (this.WritingMode == WriteingModeEnum.Vertical)
            {
                int item = colspan;
                colspan = rowspan;
                rowspan = item;
            }
            return this.tableManager.CheckJoinColum(colspan, rowspan, ref error);
        }

        /// <summary>
        /// テーブルのセルを結合する
        /// </summary>
        /// <param name="colspan">結合行数</param>
        /// <param name="rowspan">結合列数</param>
        /// <returns>True...OK/False...NG</returns>
        public bool JoinColum(int colspan, int rowspan)
        {
            slimLock.EnterWriteLock();
            try
            {
                // Must match the swap in CheckJoinColum so that a join that passed the check is
                // the join performed. The parameters are local copies, so the swap does not reach
                // the caller.
                if (this.WritingMode == WriteingModeEnum.Vertical)
                {
                    int item = colspan;
                    colspan = rowspan;
                    rowspan = item;
                }
                return this.tableManager.JoinColum(colspan, rowspan);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// テーブルのセルを結合を解除する
        /// </summary>
        /// <returns>True...OK/False...NG</returns>
        public bool SplitColum()
        {
            slimLock.EnterWriteLock();
            try
            {
                // No swap is needed because no row or column counts are passed.
                return this.tableManager.SplitColum();
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }
        #endregion //Table

        #region Box
        /// <summary>
        /// ボックスを削除する
        /// </summary>
        /// <param name="isDeletePhrase">文言を削除するかどうか</param>
        /// <returns>True...成功/False...失敗</returns>
        public bool DeleteBox(bool isDeletePhrase)
        {
            slimLock.EnterWriteLock();
            try
            {
                // Like DeleteTable, the box comes from the manager's current state and
                // isDeletePhrase is passed through.
                return boxManager.Delete(isDeletePhrase);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ボックスを挿入する
        /// </summary>
        /// <param name="insertId">挿入する基準の挿入場所のID</param>
        /// <param name="box">挿入ボックス</param>
        /// <returns>True...成功/False...失敗</returns>
        public bool InsertBox(string insertId, Box box)
        {
            slimLock.EnterWriteLock();
            try
            {
                // The redraw follows only a successful add; boxes get no row/column swap in
                // vertical mode.
                bool ret = boxManager.Add(insertId, box);
                if (ret)
                {
                    boxManager.Update(true);
                }
                return ret;
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ボックスを編集する
        /// </summary>
        /// <param name="box">編集ボックス</param>
        /// <returns>True...成功/False...失敗</returns>
        public bool EditBox(Box box)
        {
            slimLock.EnterWriteLock();
            try
            {
                // No Update call follows the edit, unlike InsertBox.
                return boxManager.Set(box);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ボックスを取得する
        /// </summary>
        /// <returns>ボックス</returns>
        public Box GetBox()
        {
            // Same cast rule as GetTable: null stays null, another figure type throws
            // InvalidCastException, and no lock is taken.
            return (Box)boxManager.GetFigure();
        }
        #endregion //Box

        #region Frame
        /// <summary>
        /// フレーム要素を選択する
        /// </summary>
        ///<returns>
        /// "curret"...キャレット
        /// 要素ID...フレーム１つ
        /// "range"...フレーム複数または、フレームID無し
        /// nll...失敗
        ///</returns>
        public string SetFrameRange()
        {
            // Only the read lock is taken, so this can run alongside other readers but not while
            // an edit holds the write lock.
            slimLock.EnterReadLock();
            try
            {
                // The script treats a collapsed selection as a bare caret. Otherwise
                // getExpansionFrameNode takes the start point from whichever of anchor and focus
                // comes first in the document, and the end point from the other. For each it takes
                // the nearest ancestor ul, else figure, else span with a non-empty id. If none
                // encloses the point, getNextTag2 (forward, for the start) or getPrevTag2
                // (backward, for the end) scans for a ul, figure or id span that the selection at
                // least partly contains; a br met by the scan is not accepted and the scan moves
                // on from it.
                JSObject ret = (JSObject)this.ExecuteJavascriptWithResult(
"new Function('var selection = window.getSelection();" +
@"if(selection != null){" +
    @"if (selection.isCollapsed == true){" +
        @"return ""curret"";" +
    @"}" +

    @"var beginNode = getExpansionFrameNode(true);" +
    @"var endNode = getExpansionFrameNode(false);" +

    @"var pos = beginNode.compareDocumentPosition(endNode);" +
    @"if (pos == 0 || pos & Node.DOCUMENT_POSITION_FOLLOWING){" +
        @"ResetRange(beginNode, endNode);" +
        @"if (beginNode.tagName.toLowerCase() == ""span"" && beginNode.id != null && 0 < beginNode.id.length) {" +
            @"return beginNode.id;" +
        @"}else{" +
            @"return ""range"";" +
        @"}" +
    @"}" +
    @"return null;" +
@"}" +

@"function getExpansionFrameNode(isTop){" +
    @"var selection = window.getSelection();" +
    @"if (selection != null){" +
        @"var isAnchorAhead = compareAnchorFocusPosition();" +
        @"var chekcNode = null;" +
        @"if (isTop == true) {" +
            @"if (isAnchorAhead){" +
                @"chekcNode = selection.anchorNode;" +
            @"}else{" +
                @"chekcNode = selection.focusNode;" +
            @"}" +
        @"}else{" +
            @"if (isAnchorAhead){" +
                @"chekcNode = selection.focusNode;" +
            @"}else{" +
                @"chekcNode = selection.anchorNode;" +
            @"}" +
        @"}"+

        @"var node = getCurrentList(chekcNode);" +
        @"if (node == null){" +
            @"node = getCurrentFigure(chekcNode);" +
            @"if (node == null){" +
                @"node = getPhraseNode(chekcNode);" +
            @"}" +
        @"}" +

        @"if (node == null) {" +
            @"do{" +
                @"if (isTop){" +
                    @"chekcNode = getNextTag2(chekcNode);" +
                @"}else{" +
                    @"chekcNode = getPrevTag2(chekcNode);" +
                @"}" +
                @"if (selection.containsNode(chekcNode, true) == true){" +
                    @"if ((chekcNode.tagName.toLowerCase() == ""ul"") ||" +
                        @"(chekcNode.tagName.toLowerCase() == ""figure"") ||" +
                        @"(chekcNode.tagName.toLowerCase() == ""span"")){" +
                        @"node = chekcNode;" +
                        @"break;" +
                    @"}" +
                @"}" +
            @"}while (chekcNode != null);" +
        @"}" +
    @"}" +
    @"return node;" +

    @"function compareAnchorFocusPosition(){" +
        @"var selection = window.getSelection();" +
        @"if (selection != null){" +
            @"var pos = selection.anchorNode.compareDocumentPosition(selection.focusNode);" +
            @"if (pos == 0 || pos & Node.DOCUMENT_POSITION_FOLLOWING){" +
                @"return true;" +
            @"}else{" +
                @"return false;" +
            @"}" +
        @"}" +
        @"return null;" +
    @"}"+

    @"function getCurrentList(node){" +
        @"if(node == null){" +
            @"var selection = window.getSelection();" +
            @"if(selection != null && selection.anchorNode != null){" +
                @"node = selection.anchorNode;" +
            @"}else{" +
                @"return null;" +
            @"}" +
        @"}" +
        @"do{" +
            @"if(node.nodeType == Node.ELEMENT_NODE){" +
                @"if(node.tagName.toLowerCase() == ""ul""){" +
                    @"return node;" +
                @"}" +
            @"}" +
            @"node = node.parentNode;" +
        @"} while(node != null);" +
        @"return null;" +
    @"}" +

    @"function getCurrentFigure(node){" +
        @"if(node == null){" +
            @"var selection = window.getSelection();" +
            @"if(selection != null && selection.anchorNode != null){" +
                @"node = selection.anchorNode;" +
            @"}" +
        @"}" +
        @"do{" +
            @"if(node.nodeType == Node.ELEMENT_NODE){" +
                @"if(node.tagName.toLowerCase() == ""figure""){" +
                    @"return node;" +
                @"}" +
            @"}" +
            @"node = node.parentNode;" +
        @"} while(node != null);" +
        @"return null;" +
    @"}" +

    @"function getPhraseNode(node){" +
        @"if(node == null){" +
            @"var selection = window.getSelection();" +
            @"if(selection != null && selection.anchorNode != null){" +
                @"node = selection.anchorNode;" +
            @"}" +
        @"}" +
        @"do{" +
            @"if(node.nodeType == Node.ELEMENT_NODE){" +
                @"if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){" +
                    @"return node;" +
                @"}" +
            @"}" +
            @"node = node.parentNode;" +
        @"} while(node != null);" +
        @"return null;" +
    @"}" +

    @"function getNextTag2(node){" +
        @"var next = node;" +
        @"do{" +
            @"if (next.nodeType == Node.ELEMENT_NODE && (next.tagName.toLowerCase() != ""ul"") &&" +
                @"(next.tagName.toLowerCase() != ""figure"") &&" +
                @"(next.tagName.toLowerCase() != ""br"") &&" +
                @"(next.tagName.toLowerCase() != ""span"")){" +
                @"var elements = next.getElementsByTagName(""*"");" +
                    @"for (var i = 0; i < elements.length; i++){" +
                    @"if ((elements[i].tagName.toLowerCase() == ""ul"") ||" +
                        @"(elements[i].tagName.toLowerCase() == ""figure"") ||" +
                        @"(elements[i].tagName.toLowerCase() == ""br"") ||" +
                        @"(elements[i].tagName.toLowerCase() == ""span"" && elements[i].id != null && 0 < elements[i].id.length)){" +
                        @"return elements[i];" +
                    @"}" +
                @"}" +
            @"}" +

            @"next = getNextTag(node);" +
            @"if (next != null){" +
                @"if ((next.tagName.toLowerCase() == ""ul"") ||" +
                    @"(next.tagName.toLowerCase() == ""figure"") ||" +
                    @"(next.tagName.toLowerCase() == ""br"") ||" +
                    @"(next.tagName.toLowerCase() == ""span"" && next.id != null && 0 < next.id.length)){" +
                    @"return next;" +
                @"}" +
                @"node = next;" +
            @"}else {" +
                @"do{" +
                    @"var parent = node.parentNode;" +
                    @"if (parent != null && parent.tagName.toLowerCase() != ""section""){" +
                        @"node = parent;" +
                        @"next = getNextTag(node);" +
                    @"}else{" +
                        @"break;" +
                    @"}" +
                @"} while (next != null)" +
            @"}" +
        @"} while (next != null);" +
        @"return null;" +

        @"function getNextTag(node){" +
            @"do{" +
                @"if(node.nextSibling != null){" +
                    @"if(node.nextSibling.nodeType == Node.ELEMENT_NODE){" +
                        @"return node.nextSibling;" +
                    @"}" +
                    @"node = node.nextSibling;" +
                @"}else{" +
                    @"node = node.parentNode;" +
                @"}" +
            @"} while(node != null);" +
            @"return null;" +
        @"}" +
    @"}" +

    @"function getPrevTag2(node){" +
        @"var prev = node;" +
        @"do{" +
            @"if (prev.nodeType == Node.ELEMENT_NODE && (prev.tagName.toLowerCase() != ""ul"") &&" +
                @"(prev.tagName.toLowerCase() != ""figure"") &&" +
                @"(prev.tagName.toLowerCase() != ""br"") &&" +
                @"(prev.tagName.toLowerCase() != ""span"")){" +
                @"var elements = prev.getElementsByTagName(""*"");" +
                @"for (var i = elements.length - 1; i >= 0; i--){" +
                    @"if ((elements[i].tagName.toLowerCase() == ""ul"") ||" +
                        @"(elements[i].tagName.toLowerCase() == ""figure"") ||" +
                        @"(elements[i].tagName.toLowerCase() == ""br"") ||" +
                        @"(elements[i].tagName.toLowerCase() == ""span"" && elements[i].id != null && 0 < elements[i].id.length)){" +
                        @"return elements[i];" +
                    @"}" +
                @"}" +
            @"}" +

            @"prev = getPrevTag(node);" +
            @"if (prev != null){" +
                @"if ((prev.tagName.toLowerCase() == ""ul"") ||" +
                    @"(prev.tagName.toLowerCase() == ""figure"") ||" +
                    @"(prev.tagName.toLowerCase() == ""br"") ||" +
                    @"(prev.tagName.toLowerCase() == ""span"" && prev.id != null && 0 < prev.id.length)){" +
                    @"return prev;" +
                @"}" +
                @"node = prev;" +
            @"}else {" +
                @"do{" +
                    @"var parent = node.parentNode;" +
                    @"if (parent != null && parent.tagName.toLowerCase() != ""section""){" +
                        @"node = parent;" +
                        @"prev = getPrevTag(node);" +
                    @"}else{" +
                        @"break;" +
                    @"}" +
                @"} while (prev != null)" +
            @"}" +
        @"} while (prev != null);" +
        @"return null;" +

        @"function getPrevTag(node){" +
            @"do{" +
                @"if (node.previousSibling != null) {" +
                    @"if (node.previousSibling.nodeType == Node.ELEMENT_NODE){" +
                        @"return node.previousSibling;" +
                    @"}" +
                    @"node = node.previousSibling;" +
                @"}else{" +
                    @"node = node.parentNode;" +
                @"}" +
            @"} while (node != null);" +
            @"return null;" +
        @"}" +
    @"}" +
@"}" +

@"function ResetRange(startNode, endNode){" +
    @"var range = document.createRange();" +
    @"range.setStart(startNode, 0);" +
    @"range.setEnd(endNode, endNode.childNodes.length);" +

    @"var selection = window.getSelection();" +
    @"if (selection != null){" +
        @"selection.removeAllRanges();" +
        @"selection.addRange(range);" +
    @"}" +
@"}" +
"')");
                // Calling the function runs that logic. When the start node is the same as or
                // precedes the end node (position 0 or DOCUMENT_POSITION_FOLLOWING), ResetRange
                // replaces the selection with one range from the start of the first node to after
                // the last child of the end node, widening it to whole frames. A start node that
                // is a span with an id then yields that id, any other node yields "range", and a
                // start after the end yields null.
                using (dynamic jsValue = ret)
                {
                    // If no function object was created, the script is not run and null is
                    // returned below.
                    if (jsValue != null)
                    {
                        return jsValue();
                    }
                }
                return null;
            }
            finally
            {
                // Releases the read lock on every path, including the return from inside the using
                // block.
                slimLock.ExitReadLock();
            }
        }
        #endregion

        #region Line
        /// <summary>
        /// 線を削除する
        /// </summary>
        /// <returns>True...成功/False...失敗</returns>
        public bool DeleteLine()
        {
            slimLock.EnterWriteLock();
            try
            {
                // Always passes false for the argument that DeleteTable and DeleteBox take from
                // their isDeletePhrase parameter; the line comes from the manager's current state.
                return lineManager.Delete(false);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 線を挿入する
        /// </summary>
        /// <param name="insertId">挿入する基準の挿入場所のID</param>
        /// <param name="line">挿入線</param>
        /// <returns>True...成功/False...失敗</returns>
        public bool InsertLine(string insertId, Line line)
        {
            slimLock.EnterWriteLock();
            try
            {
                // Same insert-then-redraw pattern as InsertBox: Update(true) runs only after a
                // successful add.
                bool ret = lineManager.Add(insertId, line);
                if (ret)
                {
                    lineManager.Update(true);
                }
                return ret;
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 線を取得する
        /// </summary>
        /// <returns>線</returns>
        public Line GetLine()
        {
            // Same cast rule as GetTable; null stays null and no lock is taken.
            return (Line)lineManager.GetFigure();
        }
        #endregion
    }
    #endregion //DaisyEditBrowser
}
