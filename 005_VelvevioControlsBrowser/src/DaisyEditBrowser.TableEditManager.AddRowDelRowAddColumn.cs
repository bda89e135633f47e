/*
 * Edits the table inside the figure around the current selection: it adds a row above the current
 * row, deletes the current row, or adds a column left of the current cell. Each method holds
 * slimLock for writing, has outer build a JavaScript function from a string, calls that function
 * once and disposes the handle. The scripts share the same helpers. The table is the first table
 * in the outermost figure that contains the selection anchor. getCellList maps it into a
 * row-by-column grid in which each cell sits at its top-left position and the positions its spans
 * cover hold null. After each edit, joinTbody merges any table that has been split into several
 * tbody elements. Deleting also binds a global callback object, so the script can report the
 * reading units that vanished, and then calls outer.SendDeletePhrase.
 */
using Awesomium.Core;
using Awesomium.Windows.Forms;
using System;
using System.Windows.Forms;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        #region [プロトコル]

        protected partial class TableEditManager : FigureManager, IVisibleManager
        {
            #region [メソッド]

            /// <summary>
            /// 行を追加.
            /// </summary>
            public bool AddRow()
            {
                // The write lock is held while the script is built and run, and the finally block
                // releases it even if the script call throws.
                slimLock.EnterWriteLock();
                // The index pair is [column, row]. For each grid column, addRow walks up from the
                // current row to the first non-null entry. If that cell's rowspan reaches the
                // current row, the rowspan grows by one, and a cell that starts on the current row
                // is moved into the new row. A plain cell on the current row gets a new empty cell
                // copying the current cell's style, while a cell with colspan is moved with
                // rowspan 2 so that one cell still fills its width. Example: in a 2x2 table with
                // the caret in row 1 and cell [0][0] at rowspan 2, 1 < 2 makes it rowspan 3, and
                // the new row gets one empty td for column 1.
                try
                {
                    // The body is wrapped in new Function so the call returns a callable object.
                    // Its function declarations are hoisted, so addRow() and joinTbody() can be
                    // called before they are defined.
                    dynamic js = (JSObject)outer.ExecuteJavascriptWithResult(
                        "new Function('addRow();joinTbody();" +
                        "function addRow(){var index = [0, 0];var table = getCurrentTable();var cell = getCurrentCell(null);if(table != null && cell != null){var cells = getCellList(table);if(indexCell(cell, cells, index) == true){var rows = table.getElementsByTagName(\"tr\");var style = cell.getAttribute(\"style\");var insertText = \"\";for(var i=0; i<cells[0].length; i++){for(var j=index[1]; j>=0; j--){var td = cells[j][i];if(td != null){var rowspan = td.getAttribute(\"rowspan\");if(rowspan != null && index[1]-j < parseInt(rowspan)){td.setAttribute(\"rowspan\", parseInt(rowspan)+1);if(j == index[1]){insertText += td.outerHTML;td.parentElement.removeChild(td);}}else if(j == index[1]){var colspan = td.getAttribute(\"colspan\");if(colspan != null){td.setAttribute(\"rowspan\", 2);insertText += td.outerHTML;td.parentElement.removeChild(td);}else{insertText += (style != null && 0 < style.length) ? \"<td style=\\'\" + style + \"\\'></td>\" : \"<td></td>\";}}break;}}}rows[index[1]].insertAdjacentHTML(\"beforeBegin\", \"<tr>\" + insertText + \"</tr>\");}}}" +
                        "function getCurrentTable(){var figure = getFirstFigure(null);if(figure == null){return null;}else{var elements = figure.getElementsByTagName(\"table\");if(elements[0] != null){return elements[0];}}return null;function getFirstFigure(node){var figueNode = null;if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}node = node.parentNode;} while(node != null);return figueNode;}}" +
                        "function getCurrentCell(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\"){return node;}}node = node.parentNode;} while(node != null);return null;}" +
                        "function getCellList(table){var countrow = countRow(table);var countcolum = countColum(table);var list = new Array(countrow);for(var i=0; i<countrow; i++){list[i] = new Array(countcolum);for(var j=0; j<countcolum; j++){list[i][j] = undefined;}}var rows = table.getElementsByTagName(\"tr\");for(var i=0; i<countrow; i++){var index = 0;var colums = rows[i].getElementsByTagName(\"td\");for(var j=0; j<countcolum; j++){if(list[i][j] === undefined){list[i][j] = colums[index];var colspan, rowspan;var value1 = colums[index].getAttribute(\"colspan\");colspan = value1 != null ? parseInt(value1) : 1;var value2 = colums[index].getAttribute(\"rowspan\");rowspan = value2 != null ? parseInt(value2) : 1;if(1 < colspan || 1 < rowspan){for(var k=0; k<rowspan; k++){for(var l=0; l<colspan; l++){if(k != 0 || l != 0){list[i+k][j+l] = null;}}}}index++;}}}return list;}" +
                        "function countRow(table){var rows = table.getElementsByTagName(\"tr\");if(rows != null && 0 < rows.length){return rows.length;}return 0;}" +
                        "function countColum(table){var rows = table.getElementsByTagName(\"tr\");if(rows != null && 0 < rows.length){var colums = rows[0].getElementsByTagName(\"td\");var count = 0;for(var i=0; i<colums.length; i++){var colspan = colums[i].getAttribute(\"colspan\");if(colspan != null){count += parseInt(colspan);}else{count += 1;}}return count;}return 0;}" +
                        "function indexCell(cell, cells, index){for(var i=0; i<cells.length; i++){for(var j=0; j<cells[i].length; j++){if(cells[i][j] == cell){index[0] = j;index[1] = i;return true;}}}return false;}" +
                        "function joinTbody(){var tables = document.getElementsByTagName(\"table\");for(var i=0; i < tables.length; i++){var tbodies = tables[i].getElementsByTagName(\"tbody\");if(1 < tbodies.length){tables[i].innerHTML = tables[i].innerHTML.replace(/<\\\\/tbody><tbody>/g, \"\");}}}')");
                    // Disposes the script handle whether or not it is called.
                    using (js)
                    {
                        // A null result means no callable came back and nothing was run, so false
                        // is returned.
                        if (js != null)
                        {
                            // Runs addRow and then joinTbody. joinTbody removes each literal
                            // "</tbody><tbody>" boundary by reassigning the table's innerHTML,
                            // which rebuilds that table's child nodes.
                            js();
                            // True only means the script was invoked. When the selection is not
                            // inside a figure's table cell, addRow changes nothing and true is
                            // still returned.
                            return true;
                        }
                    }
                    return false;
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// 行を削除.
            /// </summary>
            public bool DelRow()
            {
                // The lock also covers creating the global object, binding the callback and the
                // later SendDeletePhrase call.
                slimLock.EnterWriteLock();
                // When the grid has at most one row, delRow removes the whole outermost figure
                // around the table. Otherwise, for each column it walks up from the current row to
                // the first non-null entry. A rowspan covering the deleted row drops by one, and
                // the attribute is removed when the rowspan was 2 or less. A spanning cell that
                // starts on the deleted row carries the reduced rowspan in its outerHTML. It is
                // moved into the next row, before the first non-null grid entry at or right of its
                // column, or appended to that row when there is none. Example: rowspan 3 over rows
                // 0 to 2, deleting row 1, becomes rowspan 2.
                try
                {
                    // The type name becomes the name of the global callback object. The script
                    // refers to that object through the {0} placeholders passed to
                    // Func.SetCallbackObject.
                    string objname = GetType().Name;
                    // The global object must exist before the script runs, because the report is
                    // skipped when window does not have it.
                    using (JSObject obj = (JSObject)outer.CreateGlobalJavascriptObject(objname))
                    {
                        // When creation gives null, nothing is bound and the row deletion below
                        // still runs.
                        if (obj != null)
                        {
                            // The script reaches OnDeletePhrase as {0}.deletePhrase(phrase,
                            // selectid, pos), and only when the id count changed. This call passes
                            // currentid null and isbegin true, so selectid becomes the id after
                            // the last deleted one, with pos 0. When the last deleted id was the
                            // final one, selectid is the id before the first deleted one and pos
                            // stays -1. Example: with ids t1 to t4, deleting t2 and t3 selects t4
                            // at 0, and deleting t3 and t4 selects t2 at -1.
                            obj.Bind("deletePhrase", true, outer.OnDeletePhrase);
                        }
                        // Reading units are elements whose id is "t" followed by digits, ignoring
                        // case. Their ids are collected before and after the deletion. Those
                        // missing afterwards are passed to deletePhrase along with an id to select
                        // next and a position. The \[id\] in the literal reaches the selector as
                        // [id].
                        dynamic js = (JSObject)outer.ExecuteJavascriptWithResult(
                            Func.SetCallbackObject(
                            "new Function('var before = getAllId();delRow();joinTbody();callbackDeletePhrase(before, null, true);" +
                            "function getAllId(){var elements = document.querySelectorAll(\"\\[id\\]\");var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id.toLowerCase().match(/^t[0-9]+$/) != null){ids.push(elements[i].id);}}return ids;}" +
                            "function callbackDeletePhrase(ids, currentid, isbegin){if(window.{0}){var after = getAllId();if(ids.length != after.length){var phrase = new Array();for(var i=0; i<ids.length; i++){if(after.indexOf(ids[i]) < 0){phrase.push(ids[i]);}}if(0 < phrase.length){var pos = -1;var selectid = \"\";var index = ids.indexOf(phrase[phrase.length - 1]);if(currentid == null){if(index < ids.length - 1){selectid = ids[index + 1];if(isbegin == true){pos = 0;}}else{index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}}else{if(phrase.indexOf(currentid) < 0){if(isbegin == false){index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}else{selectid = currentid;if(ids.indexOf(phrase[0]) < ids.indexOf(currentid)){pos = 0;}}}else{if(isbegin == false){index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}else{if(index < ids.length - 1){selectid = ids[index + 1];pos = 0;}else{index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}}}}{0}.deletePhrase(phrase, selectid, pos);}}}}" +
                            "function delRow(){var index = [0, 0];var table = getCurrentTable();var cell = getCurrentCell(null);if(table != null && cell != null){var cells = getCellList(table);if(indexCell(cell, cells, index) == true){if(cells.length <= 1){var figure = getFirstFigure(table);if(figure != null){figure.parentElement.removeChild(figure);}}else{var rows = table.getElementsByTagName(\"tr\");var delRow = rows[index[1]];var nextRow = (index[1] + 1 < rows.length) ? rows[index[1]+1] : null;for(var i=0; i<cells[0].length; i++){for(var j=index[1]; j>=0; j--){var td = cells[j][i];if(td != null){var rowspan = td.getAttribute(\"rowspan\");if(rowspan != null && index[1]-j < parseInt(rowspan)){if(parseInt(rowspan) <= 2){td.removeAttribute(\"rowspan\");}else{td.setAttribute(\"rowspan\", parseInt(rowspan)-1);}if(j == index[1] && nextRow != null){var insert = false;td.parentElement.removeChild(td);for(var k=i; k<cells[0].length; k++){if(cells[index[1]+1][k] != null){cells[index[1]+1][k].insertAdjacentHTML(\"beforeBegin\", td.outerHTML);insert = true;break;}}if(insert == false){nextRow.insertAdjacentHTML(\"beforeend\", td.outerHTML);}}}break;}}}delRow.parentElement.removeChild(delRow);}}}}" +
                            "function getCurrentTable(){var figure = getFirstFigure(null);if(figure == null){return null;}else{var elements = figure.getElementsByTagName(\"table\");if(elements[0] != null){return elements[0];}}return null;function getFirstFigure(node){var figueNode = null;if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}node = node.parentNode;} while(node != null);return figueNode;}}" +
                            "function getCurrentCell(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\"){return node;}}node = node.parentNode;} while(node != null);return null;}" +
                            "function getCellList(table){var countrow = countRow(table);var countcolum = countColum(table);var list = new Array(countrow);for(var i=0; i<countrow; i++){list[i] = new Array(countcolum);for(var j=0; j<countcolum; j++){list[i][j] = undefined;}}var rows = table.getElementsByTagName(\"tr\");for(var i=0; i<countrow; i++){var index = 0;var colums = rows[i].getElementsByTagName(\"td\");for(var j=0; j<countcolum; j++){if(list[i][j] === undefined){list[i][j] = colums[index];var colspan, rowspan;var value1 = colums[index].getAttribute(\"colspan\");colspan = value1 != null ? parseInt(value1) : 1;var value2 = colums[index].getAttribute(\"rowspan\");rowspan = value2 != null ? parseInt(value2) : 1;if(1 < colspan || 1 < rowspan){for(var k=0; k<rowspan; k++){for(var l=0; l<colspan; l++){if(k != 0 || l != 0){list[i+k][j+l] = null;}}}}index++;}}}return list;}" +
                            "function countRow(table){var rows = table.getElementsByTagName(\"tr\");if(rows != null && 0 < rows.length){return rows.length;}return 0;}" +
                            "function countColum(table){var rows = table.getElementsByTagName(\"tr\");if(rows != null && 0 < rows.length){var colums = rows[0].getElementsByTagName(\"td\");var count = 0;for(var i=0; i<colums.length; i++){var colspan = colums[i].getAttribute(\"colspan\");if(colspan != null){count += parseInt(colspan);}else{count += 1;}}return count;}return 0;}" +
                            "function indexCell(cell, cells, index){for(var i=0; i<cells.length; i++){for(var j=0; j<cells[i].length; j++){if(cells[i][j] == cell){index[0] = j;index[1] = i;return true;}}}return false;}" +
                            "function getFirstFigure(node){var figueNode = null;if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}node = node.parentNode;} while(node != null);return figueNode;}" +
                            "function joinTbody(){var tables = document.getElementsByTagName(\"table\");for(var i=0; i < tables.length; i++){var tbodies = tables[i].getElementsByTagName(\"tbody\");if(1 < tbodies.length){tables[i].innerHTML = tables[i].innerHTML.replace(/<\\\\/tbody><tbody>/g, \"\");}}}')",
                            objname));
                        using (js)
                        {
                            if (js != null)
                            {
                                // The order inside the script is: collect the ids, delete the row,
                                // merge the tbody elements, then compare the ids against a fresh
                                // collection and report.
                                js();
                                // Called only after the script has run.
                                outer.SendDeletePhrase();
                                // As with AddRow, true is returned even when no current table cell
                                // was found and nothing was deleted.
                                return true;
                            }
                        }
                    }
                }
                finally
                {
                    // The using block has already disposed the global object handle before the
                    // lock is released here.
                    slimLock.ExitWriteLock();
                }
                // Reached only when no callable script came back.
                return false;
            }

            /// <summary>
            /// 列を追加.
            /// </summary>
            public bool AddColum()
            {
                slimLock.EnterWriteLock();
                // Example: in two rows with the caret at column 1 of row 0, where row 1 holds one
                // cell with colspan 2 at column 0, 1 - 0 < 2 widens it to colspan 3, and row 0
                // gets an empty td before its column-1 cell. A cell with rowspan becomes colspan 2
                // instead of getting a sibling, because a td inserted only in its first row would
                // leave the rows it covers one column short. Rows where that column is covered
                // from above see null and walk left.
                try
                {
                    // addColum inserts the new column left of the current one. For each row, it
                    // walks left to the first cell at or before the current column. A cell whose
                    // colspan reaches that column widens by one. An unspanned cell in that column
                    // gets an empty cell inserted before it, copying the current cell's style. A
                    // cell with only rowspan gets colspan 2 instead.
                    dynamic js = (JSObject)outer.ExecuteJavascriptWithResult(
                        "new Function('addColum();joinTbody();" +
                        "function addColum(){var index = [0, 0];var table = getCurrentTable();var cell = getCurrentCell(null);if(table != null && cell != null){var cells = getCellList(table);if(indexCell(cell, cells, index) == true){var style = cell.getAttribute(\"style\");var insertText = (style != null && 0 < style.length) ? \"<td style=\\'\" + style + \"\\'></td>\" : \"<td></td>\";for(var i=0; i<cells.length; i++){for(var j=index[0]; j>=0; j--){var td = cells[i][j];if(td != null){var colspan = td.getAttribute(\"colspan\");if(colspan != null && index[0]-j < parseInt(colspan)){td.setAttribute(\"colspan\", parseInt(colspan)+1);}else if(j == index[0]){var rowspan = td.getAttribute(\"rowspan\");if(rowspan != null){td.setAttribute(\"colspan\", 2);}else{td.insertAdjacentHTML(\"beforeBegin\", insertText);}}break;}}}}}}" +
                        "function getCurrentTable(){var figure = getFirstFigure(null);if(figure == null){return null;}else{var elements = figure.getElementsByTagName(\"table\");if(elements[0] != null){return elements[0];}}return null;function getFirstFigure(node){var figueNode = null;if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}node = node.parentNode;} while(node != null);return figueNode;}}" +
                        "function getCurrentCell(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\"){return node;}}node = node.parentNode;} while(node != null);return null;}" +
                        "function getCellList(table){var countrow = countRow(table);var countcolum = countColum(table);var list = new Array(countrow);for(var i=0; i<countrow; i++){list[i] = new Array(countcolum);for(var j=0; j<countcolum; j++){list[i][j] = undefined;}}var rows = table.getElementsByTagName(\"tr\");for(var i=0; i<countrow; i++){var index = 0;var colums = rows[i].getElementsByTagName(\"td\");for(var j=0; j<countcolum; j++){if(list[i][j] === undefined){list[i][j] = colums[index];var colspan, rowspan;var value1 = colums[index].getAttribute(\"colspan\");colspan = value1 != null ? parseInt(value1) : 1;var value2 = colums[index].getAttribute(\"rowspan\");rowspan = value2 != null ? parseInt(value2) : 1;if(1 < colspan || 1 < rowspan){for(var k=0; k<rowspan; k++){for(var l=0; l<colspan; l++){if(k != 0 || l != 0){list[i+k][j+l] = null;}}}}index++;}}}return list;}" +
                        "function countRow(table){var rows = table.getElementsByTagName(\"tr\");if(rows != null && 0 < rows.length){return rows.length;}return 0;}" +
                        "function countColum(table){var rows = table.getElementsByTagName(\"tr\");if(rows != null && 0 < rows.length){var colums = rows[0].getElementsByTagName(\"td\");var count = 0;for(var i=0; i<colums.length; i++){var colspan = colums[i].getAttribute(\"colspan\");if(colspan != null){count += parseInt(colspan);}else{count += 1;}}return count;}return 0;}" +
                        "function indexCell(cell, cells, index){for(var i=0; i<cells.length; i++){for(var j=0; j<cells[i].length; j++){if(cells[i][j] == cell){index[0] = j;index[1] = i;return true;}}}return false;}" +
                        "function joinTbody(){var tables = document.getElementsByTagName(\"table\");for(var i=0; i < tables.length; i++){var tbodies = tables[i].getElementsByTagName(\"tbody\");if(1 < tbodies.length){tables[i].innerHTML = tables[i].innerHTML.replace(/<\\\\/tbody><tbody>/g, \"\");}}}')");
                    using (js)
                    {
                        if (js != null)
                        {
                            // Runs addColum and then joinTbody, the same merge step the row
                            // methods use.
                            js();
                            // True means the script was called. It is returned even when the
                            // selection lies outside a table cell and nothing changed.
                            return true;
                        }
                    }
                    return false;
                }
                finally
                {
                    // Runs after either return inside the try block, so the lock is released on
                    // success, on a null script and on an exception.
                    slimLock.ExitWriteLock();
                }
            }

            #endregion
        }

        #endregion
    }
}
