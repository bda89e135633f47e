/*
 * Collects the src values of the img elements in the table row that holds the current selection's
 * anchor, by running a script in the hosted page under a read lock and copying the returned array
 * into a list. The result is null when nothing is selected, no enclosing row or table exists, or
 * the row has no images.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser
    {
        protected partial class TableEditManager:FigureManager, IVisibleManager
        {
            #region Search Method

            public List<string> GetImageUirsInTableRow()
            {
                List<string> result = null;
                // The read lock is released in the finally block, even if the script call throws.
                slimLock.EnterReadLock();
                try
                {
                    // The script climbs from the anchor node twice: first to the nearest TR for
                    // its rowIndex, then to the nearest TABLE. It then reads img elements from
                    // table.rows[rowIndex].
                    dynamic function = (JSObject)this.outer.ExecuteJavascriptWithResult("new Function('var imgs = getImagesInTableRow();if(imgs != null){var srcs = new Array();for(var i = 0; i < imgs.length; i++){srcs.push(imgs[i].src);}return srcs;}return null;function getImagesInTableRow(){var selObj = window.getSelection();if ((selObj.anchorNode != null)&&(selObj.focusNode != null)){var parnode = null;var rowidx = null;var table = null;parnode = selObj.anchorNode;while(parnode != null){if ( parnode.tagName == \"TR\"){rowidx = parnode.rowIndex;break;}parnode = parnode.parentNode;}parnode = selObj.anchorNode;while(parnode != null){if ( parnode.tagName == \"TABLE\"){table = parnode;break;}parnode = parnode.parentNode;}if ((rowidx == null) || (table == null)){return null;}var elements = table.rows[rowidx].getElementsByTagName(\"img\");if(elements != null && elements.length > 0){return elements;}return null;}}')");
                    using (function)
                    {
                        if (function != null)
                        {
                            // Calling the returned function yields the array of src strings, or
                            // null.
                            dynamic images = function();
                            if (images != null && images.Length > 0)
                            {
                                result = new List<string>();
                                for (int i = 0; i < images.Length; i++)
                                {
                                    result.Add(images[i]);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
                return result;
            }

            #endregion

        }
    }
}
