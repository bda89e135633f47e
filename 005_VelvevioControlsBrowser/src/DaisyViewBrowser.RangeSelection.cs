/*
 * Reads and selects text in phrase elements of the hosted Awesomium page by running JavaScript.
 * GetElementInfo holds the shared slimLock read lock while its script finds an element by id, or
 * the element before or after it among headings, id-bearing spans and caption tags, and reports
 * that element's id and text length. SetSelRange, called directly or through SelectFoundTextRange,
 * holds the write lock while it turns character offsets into a DOM Range and makes it the page
 * selection. Each script is compiled with new Function and then called dynamically with the C#
 * arguments.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Interop; //ComponentDispatcherに必要

using Awesomium.Core; //javascriptメソッド

namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// ブラウザー
    /// </summary>
    public partial class DaisyViewBrowser : ViewBrowser
    {
        /// <summary>
        /// 要素と文字数の取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="basho">0：prev、1：current、2：next</param>
        /// <param name="getid">取得したID</param>
        /// <param name="getlen">取得した文字列の長さ</param>
        public void GetElementInfo(string id, int basho, out string getid, out int getlen)
        {
            //読み込みロック
            slimLock.EnterReadLock();
            // Defaults for when the script finds nothing: an empty id and a length of -1.
            getid = string.Empty;
            getlen = -1;

            try
            {
                // For basho 0 or 2, the script lists in document order every h1–h6 heading, every
                // SPAN with a non-empty id and every caption tag. It then finds the element with
                // the given id in that list, or the element getCurrentPhrase returns when id is
                // null, and takes the entry before or after it. Any other basho looks up the id
                // itself. The script returns the element's id and textContent length, or two nulls
                // if no element was found.
                dynamic jso=(JSObject)ExecuteJavascriptWithResult(
                @"new Function('id', 'bsho', 'var array = new Array();var elm;if(bsho == 0){elm = getPrevElement(id);}else if(bsho == 2){elm = getNextElement(id);}else{elm = document.getElementById(id);}if(elm != null){array[0] = elm.id;array[1] = elm.textContent.length;}else{array[0] = null;array[1] = null;}return array;function getPrevElement(id){var elm = null;if(id == null){elm = getCurrentPhrase();}else{elm = document.getElementById(id);}if(elm != null){var elements = document.getElementsByTagName(""*"");var elementarray = Array.prototype.slice.call(elements);var elementarrayselect  = new Array();var idx = 0;for(var i=0; i<elementarray.length; i++){if(elementarray[i].tagName.match(/^(h|H)[1-6]$/) != null){elementarrayselect[idx] = elementarray[i];idx++;}if(elementarray[i].tagName == ""SPAN""){if(elementarray[i].id != """"){elementarrayselect[idx] = elementarray[i];idx++;}}if(elementarray[i].tagName == ""FIGUECAPTION""){elementarrayselect[idx] = elementarray[i];idx++;}}for(var i=0; i<elementarrayselect.length; i++){if(elementarrayselect[i].id != null && elementarrayselect[i].id == elm.id){if(i != 0){return elementarrayselect[i-1];}else{return null;}break;}}return null;}return null;}function getNextElement(id){var elm = null;if(id == null){elm = getCurrentPhrase();}else{elm = document.getElementById(id);}if(elm != null){var elements = document.getElementsByTagName(""*"");var elementarray = Array.prototype.slice.call(elements);var elementarrayselect  = new Array();var idx = 0;for(var i=0; i<elementarray.length; i++){if(elementarray[i].tagName.match(/^(h|H)[1-6]$/) != null){elementarrayselect[idx] = elementarray[i];idx++;}if(elementarray[i].tagName == ""SPAN""){if(elementarray[i].id != """"){elementarrayselect[idx] = elementarray[i];idx++;}}if(elementarray[i].tagName == ""FIGUECAPTION""){elementarrayselect[idx] = elementarray[i];idx++;}}for(var i=0; i<elementarrayselect.length; i++){if(elementarrayselect[i].id != null && elementarrayselect[i].id == elm.id){if(i+1 < elementarrayselect.length){return elementarrayselect[i+1];}else{return null;}break;}}return null;}return null;}')");

                using (jso)
                {
                    if (jso != null)
                    {
                        // Calling the dynamic JSObject runs the compiled function with id and
                        // basho as its two parameters.
                        dynamic result = jso(id,basho);

                        if (result != null)
                        {
                            getid = (string)result[0];

                            // The second slot is null when no element was found, and getlen then
                            // stays at -1.
                            if (result[1] != null)
                            {
                                if (result[1].GetType() == typeof(string))
                                {
                                    if (!string.IsNullOrEmpty((string)result[1]))
                                    {
                                        getlen = (int)result[1];
                                        return;
                                    }
                                }
                                else
                                {
                                    getlen = (int)result[1];
                                }
                            }
                        }
                    }

                    return;
                }
            }
            finally
            {
                //ロック解除
                slimLock.ExitReadLock();
            }
        }

        #region 更新・選択
        /// <summary>
        /// 検索文字列選択　正規表現での検索がうまくいかないのでSelectRangeを使用
        /// </summary>
        /// <param name="phraseID">フレーズのID</param>
        /// <param name="index">選択を開始する位置</param>
        /// <param name="count">選択する文字数</param>
        /// <param name="isRuby">ルビの有無</param>
        public void SelectFoundTextRange(string phraseID, int index, int count, bool isRuby)
        {
            // A search hit is selected only by its character offsets inside the phrase, so index
            // and count go straight to SetSelRange.
            SetSelRange(phraseID, index, count);
        }

        /// <summary>
        /// 範囲選択
        /// </summary>
        /// <param name="phraseID"></param>
        /// <param name="index"></param>
        /// <param name="count"></param>
        public void SetSelRange(string phraseID, int index, int count)
        {
            //書き込みロック
            slimLock.EnterWriteLock();

            try
            {
                // Before the selection script runs, the global object jsobject gives page script a
                // debug callback that is bound to OnDebug.
                using (JSObject jso = (JSObject)CreateGlobalJavascriptObject("jsobject"))
                {
                    if (jso != null)
                    {
                        jso.Bind("debug", false, OnDebug);
                    }

                    // The script walks the phrase's subtree depth first. It keeps an explicit
                    // stack of next siblings to return to and collects the text nodes in document
                    // order, so the offsets count characters across nested markup. The start uses
                    // strict greater-than, so an offset on a node boundary starts at the next
                    // node. The end uses greater-or-equal, so it ends at the end of the earlier
                    // node.
                    JSObject sjs = (JSObject)ExecuteJavascriptWithResult(
                    @"new Function('id', 'left', 'right','var span = document.getElementById(id); var list = [];var stack = [];var node = span.firstChild;while (node != null){if (node.nodeType == 3){list.push(node);}if (node.firstChild != null){if (node.nextSibling != null){stack.push(node.nextSibling);}node = node.firstChild;}else if (node.nextSibling != null){node = node.nextSibling;}else{node = stack.pop();}}var lencnt = 0;var oRange = document.createRange();for (var i=0; i < list.length; i++){if ((lencnt + list[i].length) > left){oRange.setStart(list[i], left - lencnt);break;}else{lencnt += list[i].length;}}lencnt = 0;for (var i=0; i < list.length; i++){if ((lencnt + list[i].length) >= right){oRange.setEnd(list[i], right - lencnt);break;}else{lencnt += list[i].length;}}var sel = getSelection();sel.removeAllRanges();sel.addRange(oRange);')");

                    using (sjs)
                    {
                        dynamic call = sjs;
                        // Example: with text nodes of length 3 and 5, index 2 and count 4 give
                        // left 2 and right 6. The start is offset 2 in the first node and the end
                        // is offset 3 (6−3) in the second node, so four characters are selected.
                        call(phraseID, index, index + count);
                    }
                }
            }
            finally
            {
                //ロック解除
                slimLock.ExitWriteLock();
            }
        }
        #endregion
    }
}
