/*
 * Inspects and edits the current selection of the page loaded in the DaisyEditBrowser, partly by
 * compiling JavaScript with new Function and invoking the returned function object, and partly by
 * handing requests to listManager and columnManager. Every public method holds the shared slimLock
 * for its whole body: queries that only look at the page take the read lock, and anything that
 * changes the document takes the write lock. The JavaScript helpers find their context by walking
 * from the selection's anchor node, or from a given element, up through parentNode until a
 * matching tag is found. Results from the page are converted to string or bool, and when the
 * function object is not obtained the methods fall back to an empty string or false.
 */
using System;
using System.Windows;
using Awesomium.Core;

using Velvevio;
using Velvevio.Controls;
using Velvevio.Controls.Browser;


namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// DaisyEditBrowserクラスのメンバー メソッドを表します。
    /// </summary>
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        #region メソッド[選択内を編集するメソッド]

        #region メソッド[選択内を編集するメソッド - 共通]

        /// <summary>
        /// 現在選択領域のfigure要素の種類を取得します。
        /// </summary>
        /// <returns>種類を表す文字列を取得します。</returns>
        public string GetSelectedFigureType()
        {
            // The read lock is taken before the script runs, so a writer holding slimLock in this
            // class cannot change the document while the figures are being scanned.
            slimLock.EnterReadLock();
            // The script checks every figure the selection touches even partially (containsNode
            // with true) and appends each kind at most once, in order of discovery. For example, a
            // selection over one figure holding an img and a div returns "img,box,". "box" is
            // reported for any div found inside a figure.
            try
            {
                // 関数を定義
                using (dynamic result = (JSObject)ExecuteJavascriptWithResult("new Function('" +
                    @"var text = """";" +
                    @"var selection = window.getSelection();" +
                    @"if(selection != null){" +
                        @"var figures = document.getElementsByTagName(""figure"");" +
                        @"var existImg = false;" +
                        @"var existTable = false;" +
                        @"var existBox = false;" +
                        @"var existHr = false;" +
                        @"for(var i=0; i<figures.length; i++){" +
                            @"if(selection.containsNode(figures[i], true) == true){" +
                                @"if(existImg == false){" +
                                    @"var images = figures[i].getElementsByTagName(""img"");" +
                                    @"if(images != null && 0 < images.length){" +
                                        @"existImg = true;" +
                                        @"text = text + ""img,"";" +
                                    @"}" +
                                @"}" +
                                @"if(existTable == false){" +
                                    @"var tables = figures[i].getElementsByTagName(""table"");" +
                                    @"if(tables != null && 0 < tables.length){" +
                                        @"existTable = true;" +
                                        @"text = text + ""table,"";" +
                                    @"}" +
                                @"}" +
                                @"if(existBox == false){" +
                                    @"var boxs = figures[i].getElementsByTagName(""div"");" +
                                    @"if(boxs != null && 0 < boxs.length){" +
                                        @"existBox = true;" +
                                        @"text = text + ""box,"";" +
                                    @"}" +
                                @"}" +
                                @"if(existHr == false){" +
                                    @"var hrs = figures[i].getElementsByTagName(""hr"");" +
                                    @"if(hrs != null && 0 < hrs.length){" +
                                        @"existHr = true;" +
                                        @"text = text + ""hr,"";" +
                                    @"}" +
                                @"}" +
                            @"}" +
                        @"}" +
                    @"}" +
                    @"return text;" +
                @"')"))
                {
                    // 呼び出し
                    if (result != null)
                    {
                        // 返却
                        string text = result();
                        // A non-null text is returned as is, trailing comma included, so a caller
                        // splitting on commas gets an empty last entry.
                        if (text != null)
                            return text;
                    }
                }
            }
            finally
            {
                // Released in finally so an exception from the script call cannot leave the read
                // lock held.
                slimLock.ExitReadLock();
            }
            // Reached when the function object or its result is null; the empty string stands for
            // no figure type found.
            return string.Empty;
        }

        /// <summary>
        /// 指定文字列をfigcaption内に挿入します。
        /// </summary>
        /// <param name="text">挿入文字列を指定します。</param>
        /// <returns></returns>
        public bool InsertTextToFigcaption(string text)
        {
            // イベント呼出し
            if (ConvertTag2Text != null)
            {
                // Subscribers of ConvertTag2Text may replace the text before insertion, and
                // whatever they leave in Value is what gets inserted. The event is raised before
                // the write lock is taken, so handlers do not run inside the lock.
                SimpleEventArgs<string> eventArgs = new SimpleEventArgs<string>(text);
                ConvertTag2Text(this, eventArgs);
                text = eventArgs.Value;
            }
            // 呼出し
            slimLock.EnterWriteLock();
            // The script finds the nearest figure enclosing the selection's anchor node and asks
            // getFigcaption for a figcaption child. getFigcaption returns nothing when the figure
            // has at most one child element; otherwise it returns a pair of "Top" (no element
            // precedes the figcaption) or "Bottom", plus the element. Only when such a pair exists
            // does the script run execCommand insertText at the current selection and return true.
            try
            {
                // 関数を定義
                using (dynamic result = (JSObject)ExecuteJavascriptWithResult("new Function('text'," +
                    @"'var figure = getCurrentFigure(null);" +
                    @"if(figure != null){" +
                        @"var figcaption = getFigcaption(figure);" +
                        @"if(figcaption != null){" +
                            @"var selection = window.getSelection();" +
                            @"if(selection != null){" +
                                @"document.execCommand(""insertText"", false, text);" +
                                @"return true;" +
                            @"}" +
                        @"}" +
                    @"}" +
                    @"return false;" +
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
                    @"function getFigcaption(figure){" +
                        @"if(figure != null){" +
                            @"if(figure.childElementCount <= 1){" +
                                @"return;" +
                            @"}" +
                            @"var position = """";" +
                            @"var children = figure.childNodes;" +
                            @"for (var i = 0; i < children.length; i++){" +
                                @"if(children[i].nodeType == Node.ELEMENT_NODE){" +
                                    @"if(children[i].tagName.toLowerCase() == ""figcaption""){" +
                                        @"if(position == """"){" +
                                            @"position = ""Top"";" +
                                        @"}" +
                                        @"return [position, children[i]];" +
                                    @"}else{" +
                                        @"position = ""Bottom"";" +
                                    @"}" +
                                @"}" +
                            @"}" +
                        @"}" +
                    @"}" +
                @"')"))
                {
                    // 呼び出し
                    if (result != null)
                        return (bool)result(text);
                }
                // false means either that the function object was not produced or that the script
                // found no figure with a figcaption.
                return false;
            }
            finally
            {
                // Released in finally so a failing script call cannot leave the write lock held
                // and block every later reader and writer.
                slimLock.ExitWriteLock();
            }
        }

        #endregion

        #region メソッド[選択内を編集するメソッド - リスト編集]

        /// <summary>
        /// 指定したIDの段落の箇条書き設定を登録します。
        /// </summary>
        /// <param name="id">段落IDを指定します。</param>
        /// <param name="itemization">箇条書き要素を指定します。</param>
        /// <returns></returns>
        public bool SetItemization(string id, ListEnum itemization)
        {
            // Delegates to listManager while holding the write lock, so list edits are serialized
            // with the other edits here and excluded from the read-locked queries.
            slimLock.EnterWriteLock();
            try
            {
                // The manager's result is returned unchanged; this method adds only the locking.
                return listManager.SetItemization(id, itemization);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 指定したIDの段落の箇条書き設定を解除します。
        /// </summary>
        /// <param name="id">段落IDを指定します。</param>
        /// <returns></returns>
        public bool RemoveItemization(string id)
        {
            // Same locking pattern as SetItemization, applied to removing the list setting of
            // paragraph id.
            slimLock.EnterWriteLock();
            try
            {
                return listManager.RemoveItemization(id);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 現在の選択範囲内を含むul要素の有無を取得します。
        /// </summary>
        /// <returns></returns>
        public bool IsItemizationInSelection(string[] ids = null)
        {
            // Read lock only, because this check inspects the page without changing it.
            slimLock.EnterReadLock();
            // The script first collects ids of spans with a non-empty id inside a clone of the
            // selected range. Only when the range is collapsed or yields no such spans does it
            // fall back to the id argument. For each id it walks up from the element with that id
            // to the nearest ul. If no element has the id, getCurrentList starts from the
            // selection's anchor node instead.
            try
            {
                // 選択範囲を含むul要素の有無を取得
                using (dynamic result = (JSObject)ExecuteJavascriptWithResult("new Function('id'," +
                    @"'var ids = getSelectionPhraseId();" +
                    @"if(ids == null || ids.length == 0){" +
                        @"var ids = new Array();" +
                        @"ids.push(id);" +
                    @"}" +
                    @"for(var i=0; i<ids.length; i++){" +
                        @"if(null != getCurrentList(document.getElementById(ids[i]))){" +
                            @"return true;" +
                        @"}" +
                    @"}" +
                    @"return false;" +
                    @"function getSelectionPhraseId(){" +
                        @"var selection = window.getSelection();" +
                        @"if(selection != null){" +
                            @"var range = selection.getRangeAt(0);" +
                            @"if(range != null && (range.startContainer != range.endContainer || range.startOffset != range.endOffset)){" +
                                @"var documentFragment = range.cloneContents();" +
                                @"var ids = new Array();" +
                                @"getPhraseIdInTree(ids, documentFragment.childNodes);" +
                                @"return ids;" +
                            @"}" +
                        @"}" +
                        @"return null;" +
                    @"}" +
                    @"function getPhraseIdInTree(array, children){" +
                        @"for (var i = 0; i < children.length; i++){" +
                            @"if(children[i].nodeType == Node.ELEMENT_NODE){" +
                                @"if(children[i].tagName.toLowerCase() == ""span"" && children[i].id != null && 0 < children[i].id.length){" +
                                    @"array.push(children[i].id);" +
                                @"}" +
                                @"if(children[i].hasChildNodes() == true){" +
                                    @"getPhraseIdInTree(array, children[i].childNodes);" +
                                @"}" +
                            @"}" +
                        @"}" +
                    @"}" +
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
                @"')"))
                {
                    // 返却
                    if (result != null)
                    {
                        // flag starts false, so a script that never reports a ul leaves the method
                        // returning false.
                        bool flag = false;
                        // With no ids, the function is called without an argument. id is then
                        // undefined, and when no element matches it the anchor-node walk decides
                        // the answer.
                        if (ids == null)
                        {
                            flag = result();
                        }
                        else
                        {
                            // Stops at the first id that reports a ul. For example, with ids
                            // {"a","b","c"} where "b" sits inside a list, the script is called
                            // twice and the method returns true. An empty array makes no call and
                            // yields false. When the selection contains id-bearing spans the
                            // script ignores the passed id, so each call gives the same answer.
                            for (int i=0; i<ids.Length && !flag; i++)
                                flag = result(ids[i]);
                        }
                        return flag;
                    }
                }
            }
            finally
            {
                slimLock.ExitReadLock();
            }
            // Reached only when the function object is null.
            return false;
        }

        #endregion

        #region メソッド[選択内を編集するメソッド - 表組み編集]

        /// <summary>
        /// 現在の選択範囲に表組みを挿入します。
        /// </summary>
        /// <param name="column">挿入する表組みの列数を指定します。</param>
        /// <returns></returns>
        public bool SetColumn(ColumnEnum column)
        {
            // Table settings are changed through columnManager.SetColm under the write lock, and
            // its return value passes through unchanged.
            slimLock.EnterWriteLock();
            try
            {
                return columnManager.SetColm(column);
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 現在の選択範囲の表組みを解除します。
        /// </summary>
        /// <returns></returns>
        public bool RemoveColumn()
        {
            // Removal goes through columnManager.RemoveColm under the same write lock, so it
            // cannot overlap a SetColumn or a read-locked query.
            slimLock.EnterWriteLock();
            try
            {
                return columnManager.RemoveColm();
            }
            finally
            {
                slimLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Passes phraseID to columnManager.BreakColumn under the write lock and returns its
        /// result. What the break does to the document is decided by columnManager.
        /// </summary>
        public bool BreakColumn(string phraseID)
        {
            slimLock.EnterWriteLock();
            try
            {
                return columnManager.BreakColumn(phraseID);
            }
            finally
            {
                // Released in finally, like every lock in this class, so a throwing manager call
                // does not leave the write lock held.
                slimLock.ExitWriteLock();
            }
        }

        #endregion

        #endregion
    }
}
