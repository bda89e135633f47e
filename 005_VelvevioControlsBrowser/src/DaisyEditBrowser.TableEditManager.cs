/*
 * Supports table editing by checking, through script run in the page, whether the current
 * selection lies inside a table cell. It also carries the visibility flag and Update method of
 * DaisyViewBrowser.IVisibleManager; Update does nothing. The constructor creates the reader/writer
 * lock for each instance.
 */
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser
    {
        /// <summary>
        /// 表組編集に関するメソッド
        /// </summary>
        protected partial class TableEditManager : FigureManager, DaisyViewBrowser.IVisibleManager
        {
            protected System.Threading.ReaderWriterLockSlim readerWriterLockSlim;

            protected Awesomium.Core.JSObject jsobject;

            public TableEditManager(DaisyEditBrowser outer)
                : base(outer)
            {
                readerWriterLockSlim = new System.Threading.ReaderWriterLockSlim();
            }

            public bool IsVisible { get; set; }

            /// <summary>
            /// 更新
            /// </summary>
            public void Update(bool immed)
            {
            }

            /// <summary>
            /// 表に属する行列の列が正しいかどうか調べる(親から選択ノードが表の要素であるかチェックしていく.)
            /// </summary>
            /// <returns></returns>
            public bool ChkRc()
            {
                // The script climbs parentNode from the selection's anchor node until it meets a
                // TD. It returns true only when both cellIndex and the parent row's rowIndex are
                // found. The focus node is only checked for null, and an anchor outside any TD
                // gives false.
                dynamic jsObj = (JSObject)this.outer.ExecuteJavascriptWithResult(
                    @"new Function('return checkRowCol();function checkRowCol(){var selObj = window.getSelection();if ((selObj.anchorNode != null)&&(selObj.focusNode != null)){var celidx = null;var rowidx = null;var parnode = selObj.anchorNode;while(parnode != null){if ( parnode.tagName == ""TD""){celidx = parnode.cellIndex;rowidx = parnode.parentNode.rowIndex;break;}parnode = parnode.parentNode;}if ((celidx == null) || (rowidx == null)){return false;}return true;}return false;}')");
                using (jsObj)
                {
                    if (jsObj != null)
                    {
                        // The script's boolean comes back through dynamic; a null function object
                        // falls through to false.
                        return jsObj();
                    }
                }
                return false;
            }
        }
    }
}
