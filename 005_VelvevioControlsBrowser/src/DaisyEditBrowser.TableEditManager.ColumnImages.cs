/*
 * Reads the image sources in the table column holding the browser's current selection by running
 * JavaScript in the page, under a read lock on slimLock. The result is a list of src strings in
 * row order, or null when there is nothing to return.
 */
using Awesomium.Core;
using Awesomium.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using Clipboard = System.Windows.Clipboard;
using Control = System.Windows.Controls.Control;
using Cursors = System.Windows.Forms.Cursors;
using DataObject = System.Windows.DataObject;
using DragDrop = System.Windows.DragDrop;
using DragDropEffects = System.Windows.DragDropEffects;
using Keys = System.Windows.Forms.Keys;
using TextDataFormat = System.Windows.TextDataFormat;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class TableEditManager : FigureManager, IVisibleManager
        {
            /// <summary>
            /// Never returns an empty list: any case with no images gives null.
            /// </summary>
            public List<string> GetImageUirsInTableColumn()
            {
                List<string> ret = null;

                // The read lock covers the script call, the invocation of the returned function
                // and its disposal.
                slimLock.EnterReadLock();
                try
                {
                    //  instance methodでは右クリック時にvarが消えるらしい。。。
                    //  columnDragImgsの種類が変わっているので注意
                    dynamic columnDragImgs = (JSObject)outer.ExecuteJavascriptWithResult(
                        @"new Function('var imgs = getImagesInTableColumn();if(imgs != null){return imgs;}return null;function getImagesInTableColumn(){var selObj = window.getSelection();if ((selObj.anchorNode != null)&&(selObj.focusNode != null)){var celidx = null;var parnode = null;var table = null;parnode = selObj.anchorNode;while(parnode != null){if ( parnode.tagName == ""TD""){celidx = parnode.cellIndex;break;}parnode = parnode.parentNode;}parnode = selObj.anchorNode;while(parnode != null){if ( parnode.tagName == ""TABLE""){table = parnode;break;}parnode = parnode.parentNode;}if ((celidx == null) || (table == null)){return null;}var tr = table.getElementsByTagName(""tr"");if (tr.length == 0){return null;}var srcs = new Array();for(var j=0; j<tr.length; j++){var elementswk =table.rows[j].cells[celidx].getElementsByTagName(""img"");if (elementswk != null && elementswk.length > 0){for(var i = 0; i < elementswk.length; i++){srcs.push(elementswk[i].src);}}}if(srcs != null && srcs.length > 0){return srcs;}return null;}}')");
                    // The script returns a Function object rather than the images themselves. When
                    // run, it climbs from the selection's anchor node to the nearest TD for its
                    // cellIndex and to the nearest TABLE. It returns null if either is absent or
                    // the table has no rows. Otherwise it gathers img src values from cell
                    // cellIndex of each row, e.g. anchor in cellIndex 2 of a three-row table with
                    // one image per cell gives three srcs.
                    using (columnDragImgs)
                    {
                        if (columnDragImgs != null)
                        {
                            // Invoking the JS function does the search.
                            dynamic imgs = columnDragImgs();
                            if (imgs != null && imgs.Length > 0)
                            {
                                ret = new List<string>();
                                // Copies each JS array element into the managed list, keeping row
                                // order.
                                for (int i = 0; i < imgs.Length; i++)
                                {
                                    ret.Add(imgs[i]);
                                }
                                return ret;
                            }
                        }
                        // Reached when the function object or its result is null or empty.
                        return null;
                    }
                }
                finally
                {
                    // Runs on every path, including the early return of ret and any exception from
                    // the script.
                    slimLock.ExitReadLock();
                }
            }
        }
    }
}
