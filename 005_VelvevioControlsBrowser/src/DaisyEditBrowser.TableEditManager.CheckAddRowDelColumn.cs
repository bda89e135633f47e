/*
 * Checks and performs table edits in the editable page by running self-contained JavaScript
 * through the outer browser and reading back the result. Each script declares its helpers inside a
 * new Function, so they exist only for that call. The helpers walk up from the selection's anchor
 * node to find the enclosing td and outermost figure, expand the figure's first table into a
 * row-by-column grid that accounts for colspan and rowspan, and locate the caret cell's position
 * in that grid. CheckAddRow and CheckDelColum only read that grid and report a status code.
 * DelColum changes the DOM under the write lock on slimLock and then reports the vanished phrase
 * ids through a bound global JavaScript object.
 */
using System;
using System.Windows;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class TableEditManager : FigureManager, IVisibleManager
        {
            /// <summary>
            /// Runs the add-row check script and stores its code in error. The code is -1 when no
            /// td inside a figure's table holds the caret, or the cell is not found in the grid. It
            /// is -2 when the table has more than one column and the caret cell's colspan equals
            /// the full column count, and 0 otherwise. Example: in a 3-column table a caret cell
            /// with colspan="3" gives -2, while in a 1-column table the first test fails and the
            /// result is 0. The page is not changed.
            /// </summary>
            public bool CheckAddRow(ref int error)
            {
                // The string is the body of a JavaScript Function that starts with return
                // checkAddRow(); the helper function declarations are hoisted, so they can follow
                // that return. The grid width comes from summing the colspan values of the first
                // tr only and is used for every row; e.g. a first row of td colspan="2" plus td
                // gives 3 columns. Each td is placed into the next undefined slot of its row, and
                // every slot its span covers apart from its top-left one is set to null, so later
                // rows skip slots taken by rowspans from above.
                dynamic javascript = (JSObject)outer.ExecuteJavascriptWithResult(
                "new Function('return checkAddRow();" +

                    "function checkAddRow(){" +
                        "var index = [0, 0];" +

                        "var table = getCurrentTable();" +
                        "var cell = getCurrentCell(null);" +
                        "if(table != null && cell != null){" +
                            "var cells = getCellList(table);" +
                            "if(indexCell(cell, cells, index) == true){" +
                                "var value1 = cells[index[1]][index[0]].getAttribute(\"colspan\");" +
                                "var colspan = value1 != null ? parseInt(value1) : 1;" +
                                "if(1 < cells[0].length && colspan == cells[0].length){return -2;}" +
                                "return 0;}}" +
                        "return -1;}" +

                    "function getCurrentTable(){" +
                        "var figure = getFirstFigure(null);" +
                        "if(figure == null){return null;}" +
                        "else{var elements = figure.getElementsByTagName(\"table\");" +
                            "if(elements[0] != null){return elements[0];}}" +
                        "return null;" +

                    "function getFirstFigure(node){" +
                        "var figueNode = null;" +
                        "if(node == null){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}" +
                        "do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}" +
                            "node = node.parentNode;} while(node != null);" +
                        "return figueNode;}}" +

                    "function getCurrentCell(node){" +
                        "if(node == null){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}" +
                        "do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\"){return node;}}" +
                            "node = node.parentNode;} while(node != null);" +
                        "return null;}" +

                    "function getCellList(table){" +
                        "var countrow = countRow(table);" +
                        "var countcolum = countColum(table);" +

                        "var list = new Array(countrow);" +
                        "for(var i=0; i<countrow; i++){" +
                            "list[i] = new Array(countcolum);" +
                            "for(var j=0; j<countcolum; j++){" +
                                "list[i][j] = undefined;}}" +

                        "var rows = table.getElementsByTagName(\"tr\");" +
                        "for(var i=0; i<countrow; i++){" +
                            "var index = 0;" +
                            "var colums = rows[i].getElementsByTagName(\"td\");" +
                            "for(var j=0; j<countcolum; j++){" +
                                "if(list[i][j] === undefined){" +
                                    "list[i][j] = colums[index];" +
                                    "var colspan, rowspan;" +

                                    "var value1 = colums[index].getAttribute(\"colspan\");" +
                                    "colspan = value1 != null ? parseInt(value1) : 1;" +
                                    "var value2 = colums[index].getAttribute(\"rowspan\");" +
                                    "rowspan = value2 != null ? parseInt(value2) : 1;" +
                                    "if(1 < colspan || 1 < rowspan){" +
                                        "for(var k=0; k<rowspan; k++){" +
                                        "for(var l=0; l<colspan; l++){" +
                                            "if(k != 0 || l != 0){list[i+k][j+l] = null;}}}}" +
                                    "index++;}}}" +
                        "return list;}" +

                    "function countRow(table){" +
                        "var rows = table.getElementsByTagName(\"tr\");" +
                        "if(rows != null && 0 < rows.length){return rows.length;}" +
                        "return 0;}" +

                    "function countColum(table){" +
                        "var rows = table.getElementsByTagName(\"tr\");" +
                        "if(rows != null && 0 < rows.length){" +
                            "var colums = rows[0].getElementsByTagName(\"td\");" +
                            "var count = 0;" +
                            "for(var i=0; i<colums.length; i++){" +
                                "var colspan = colums[i].getAttribute(\"colspan\");" +
                                "if(colspan != null){count += parseInt(colspan);}" +
                                "else{count += 1;}}" +
                            "return count;}" +
                        "return 0;}" +

                    "function indexCell(cell, cells, index){" +
                        "for(var i=0; i<cells.length; i++){" +
                            "for(var j=0; j<cells[i].length; j++){" +
                                "if(cells[i][j] == cell){" +
                                    "index[0] = j;index[1] = i;" +
                                    "return true;}}}" +
                        "return false;}')");

                // The returned JSObject is disposed when the block ends, whether or not it was
                // invoked.
                using (javascript)
                {
                    // When no function object came back, control falls to the final return false
                    // and error keeps whatever value the caller passed in.
                    if (javascript != null)
                    {
                        // Invoking the dynamic JSObject calls the JavaScript Function, and its
                        // numeric result is converted to int for error.
                        error = javascript();
                        int e;
                        // e is 1 only when error is 0, so the method returns error == 0: both -1
                        // and -2 give false.
                        if (error != 0)
                        {
                            e = 0;
                        }
                        else
                        {
                            e = 1;
                        }
                        return e != 0;
                    }
                }
                // Reached only when the script produced no function object.
                return false;
            }

            /// <summary>
            /// Runs the delete-column check and sets error like CheckAddRow does. The code is -1
            /// when there is no caret cell in a figure's table, and -2 when removing the caret's
            /// grid column would leave some row with nothing anchored in any other column.
            /// Otherwise it is 0. Returns true only for 0. A table one column wide skips the row
            /// scan and gives 0, matching DelColum, which removes the whole figure in that case.
            /// </summary>
            public bool CheckDelColum(ref int error)
            {
                // For each row the script looks at every slot except the caret's column. Null
                // slots (covered by a span) and undefined slots (in a row with fewer cells than
                // the first row's width) both pass the loose != null test as empty. Example: with
                // two columns and a row holding td colspan="2", slot 1 is null, so deleting column
                // 0 leaves that row empty and gives -2. Deleting column 1 sees the td at slot 0
                // and passes. getFirstFigure keeps overwriting its result while climbing to the
                // root, so the outermost figure is the one used.
                dynamic javascript = (JSObject)outer.ExecuteJavascriptWithResult(
                "new Function('return checkDelColum();" +

                    "function checkDelColum(){" +
                        "var index = [0, 0];" +

                        "var table = getCurrentTable();" +
                        "var cell = getCurrentCell(null);" +
                        "if(table != null && cell != null){" +
                            "var cells = getCellList(table);" +
                            "if(indexCell(cell, cells, index) == true){" +
                                "if(1 < cells[0].length){" +
                                    "for(var rowcount = 0; rowcount < cells.length; rowcount++){" +
                                    "var empty = true;" +
                                    "for(var colcount = 0; colcount < cells[0].length; colcount++){" +
                                        "if(colcount != index[0]){" +
                                            "if(cells[rowcount][colcount] != null){empty = false;break;}}}" +
                                    "if(empty == true){return -2;}}}" +
                                "return 0;}}" +
                        "return -1;}" +

                    "function getCurrentTable(){" +
                        "var figure = getFirstFigure(null);" +
                        "if(figure == null){return null;}" +
                        "else{var elements = figure.getElementsByTagName(\"table\");" +
                            "if(elements[0] != null){return elements[0];}}" +
                        "return null;" +

                    "function getFirstFigure(node){" +    //figureのみを探すプローブ
                        "var figueNode = null;" +
                        "if(node == null){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}" +
                        "do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}" +
                            "node = node.parentNode;} while(node != null);" +
                        "return figueNode;}}" +

                    "function getCurrentCell(node){" +
                        "if(node == null){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}" +
                        "do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\"){return node;}}" +
                            "node = node.parentNode;} while(node != null);" +
                        "return null;}" +

                    "function getCellList(table){" +
                        "var countrow = countRow(table);" +
                        "var countcolum = countColum(table);" +

                        "var list = new Array(countrow);" +
                        "for(var i=0; i<countrow; i++){" +
                            "list[i] = new Array(countcolum);" +
                            "for(var j=0; j<countcolum; j++){" +
                                "list[i][j] = undefined;}}" +

                        "var rows = table.getElementsByTagName(\"tr\");" +
                        "for(var i=0; i<countrow; i++){" +
                            "var index = 0;" +
                            "var colums = rows[i].getElementsByTagName(\"td\");" +
                            "for(var j=0; j<countcolum; j++){" +
                                "if(list[i][j] === undefined){" +
                                    "list[i][j] = colums[index];" +
                                    "var colspan, rowspan;" +

                                    "var value1 = colums[index].getAttribute(\"colspan\");" +
                                    "colspan = value1 != null ? parseInt(value1) : 1;" +
                                    "var value2 = colums[index].getAttribute(\"rowspan\");" +
                                    "rowspan = value2 != null ? parseInt(value2) : 1;" +
                                    "if(1 < colspan || 1 < rowspan){" +
                                        "for(var k=0; k<rowspan; k++){" +
                                        "for(var l=0; l<colspan; l++){" +
                                            "if(k != 0 || l != 0){list[i+k][j+l] = null;}}}}" +
                                    "index++;}}}" +
                        "return list;}" +

                    "function countRow(table){" +
                        "var rows = table.getElementsByTagName(\"tr\");" +
                        "if(rows != null && 0 < rows.length){return rows.length;}" +
                        "return 0;}" +

                    "function countColum(table){" +
                        "var rows = table.getElementsByTagName(\"tr\");" +
                        "if(rows != null && 0 < rows.length){" +
                            "var colums = rows[0].getElementsByTagName(\"td\");" +
                            "var count = 0;" +
                            "for(var i=0; i<colums.length; i++){" +
                                "var colspan = colums[i].getAttribute(\"colspan\");" +
                                "if(colspan != null){count += parseInt(colspan);}" +
                                "else{count += 1;}}" +
                            "return count;}" +
                        "return 0;}" +

                    "function indexCell(cell, cells, index){" +
                        "for(var i=0; i<cells.length; i++){" +
                            "for(var j=0; j<cells[i].length; j++){" +
                                "if(cells[i][j] == cell){" +
                                    "index[0] = j;index[1] = i;" +
                                    "return true;}}}" +
                        "return false;}')");

                // Disposes the returned JSObject at the end of the block, as in CheckAddRow.
                using (javascript)
                {
                    // A missing function object leaves error untouched and ends in return false.
                    if (javascript != null)
                    {
                        // Calling the dynamic object runs checkDelColum and converts its result to
                        // int.
                        error = javascript();
                        int e;
                        // The result is true exactly when error is 0; -1 and -2 both map to false.
                        if (error != 0)
                        {
                            e = 0;
                        }
                        else
                        {
                            e = 1;
                        }
                        return e != 0;
                    }
                }
                // Reached only when no function object came back.
                return false;
            }

            /// <summary>
            /// Removes the caret cell's grid column from the figure's table. When the table is one
            /// column wide or narrower, it removes the outermost figure around the table instead.
            /// It then reports which t-numbered ids vanished. It makes no status check of its own;
            /// CheckDelColum reports the -1 and -2 cases without changing the page.
            /// </summary>
            public bool DelColum()
            {
                // The write lock is held across binding the callback, running the script and
                // SendDeletePhrase. The finally block releases it on every exit path, including
                // the early return true and exceptions.
                slimLock.EnterWriteLock();
                try
                {
                    // The runtime type name is used as the name of the global JavaScript object,
                    // and the same name is given to the script. A subclass instance would
                    // therefore use its own type name.
                    string name = GetType().Name;
                    // jsobject stays alive until the script and SendDeletePhrase have run, and is
                    // disposed when this block ends.
                    using (JSObject jsobject = (JSObject)outer.CreateGlobalJavascriptObject(name))
                    {
                        // If creation returned null, the binding is skipped but the script still
                        // runs; callbackDeletePhrase tests window.{0} before it calls
                        // deletePhrase.
                        if (jsobject != null)
                        {
                            // deletePhrase receives the removed ids, an id to select and a
                            // position. With the null current id and true flag this script passes,
                            // the callback finds the last removed id in the before list. If an id
                            // follows it, that id is chosen with position 0; otherwise the id just
                            // before the first removed one is chosen with position -1. Example:
                            // before t1 to t4, removing t2 and t3 selects t4 at 0, and removing t3
                            // and t4 selects t2 at -1. Nothing is called when the id count is
                            // unchanged.
                            jsobject.Bind("deletePhrase", true, outer.OnDeletePhrase);
                        }
                        // For each row, delColum scans left from the caret column to the first
                        // non-null slot. If that cell's colspan reaches the caret column, its
                        // colspan shrinks by one, and the attribute is dropped when it was 2 or
                        // less. If the cell sits in the caret column with no such colspan, it is
                        // removed. Otherwise the row is left alone. Example: deleting column 1 in
                        // a row whose td at slot 0 has colspan="3" gives 1-0 < 3, so colspan
                        // becomes 2. The {0} placeholders name the global object, and name is
                        // passed with the script to Func.SetCallbackObject.
                        dynamic javascript = (JSObject)outer.ExecuteJavascriptWithResult(
                        Func.SetCallbackObject(

                        "new Function('var before = getAllId();delColum();joinTbody();callbackDeletePhrase(before, null, true);" +

                            "function getAllId(){" +
                                "var elements = document.querySelectorAll(\"\\[id\\]\");" +
                                "var ids = new Array();" +
                                "for(var i=0; i<elements.length; i++){" +
                                    "if(elements[i].id.toLowerCase().match(/^t[0-9]+$/) != null){ids.push(elements[i].id);}}" +
                                "return ids;}" +

                            "function callbackDeletePhrase(ids, currentid, isbegin){" +
                                "if(window.{0}){" +
                                    "var after = getAllId();" +
                                    "if(ids.length != after.length){" +
                                    "var phrase = new Array();" +
                                    "for(var i=0; i<ids.length; i++){" +
                                        "if(after.indexOf(ids[i]) < 0){phrase.push(ids[i]);}}" +
                                    "if(0 < phrase.length){var pos = -1;var selectid = \"\";" +
                                        "var index = ids.indexOf(phrase[phrase.length - 1]);" +
                                        "if(currentid == null){" +
                                            "if(index < ids.length - 1){selectid = ids[index + 1];if(isbegin == true){pos = 0;}}" +
                                            "else{index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}}" +
                                        "else{if(phrase.indexOf(currentid) < 0){" +
                                            "if(isbegin == false){index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}" +
                                            "else{selectid = currentid;if(ids.indexOf(phrase[0]) < ids.indexOf(currentid)){pos = 0;}}}" +
                                        "else{" +
                                            "if(isbegin == false){index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}" +
                                            "else{if(index < ids.length - 1){selectid = ids[index + 1];pos = 0;}" +
                                                "else{index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}}}}" +

                                        "{0}.deletePhrase(phrase, selectid, pos);}}}}" +

                            "function delColum(){"+
                                "var index = [0, 0];" +

                                "var table = getCurrentTable();" +
                                "var cell = getCurrentCell(null);" +
                                "if(table != null && cell != null){" +
                                    "var cells = getCellList(table);" +
                                    "if(indexCell(cell, cells, index) == true){" +
                                        "if(cells[0].length <= 1){" +
                                            "var figure = getFirstFigure(table);" +
                                            "if(figure != null){" +
                                                "figure.parentElement.removeChild(figure);}}" +
                                        "else{" +
                                            "for(var i=0; i<cells.length; i++){" +
                                                "for(var j=index[0]; j>=0; j--){" +
                                                    "var td = cells[i][j];" +
                                                    "if(td != null){" +
                                                        "var colspan = td.getAttribute(\"colspan\");" +
                                                        "if(colspan != null && index[0]-j < parseInt(colspan)){" +
                                                            "if(parseInt(colspan) <= 2){td.removeAttribute(\"colspan\");}" +
                                                            "else{td.setAttribute(\"colspan\", parseInt(colspan)-1);}}" +
                                                        "else if(j == index[0]){" +
                                                            "td.parentElement.removeChild(td);}" +
                                                    "break;}}}}}}}" +

                            "function getCurrentTable(){" +
                                "var figure = getFirstFigure(null);" +
                                "if(figure == null){return null;}" +
                                "else{var elements = figure.getElementsByTagName(\"table\");" +
                                    "if(elements[0] != null){return elements[0];}}" +
                                "return null;" +

                            "function getFirstFigure(node){" +
                                "var figueNode = null;" +
                                "if(node == null){" +
                                    "var selection = window.getSelection();" +
                                    "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}" +
                                "do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}" +
                                    "node = node.parentNode;} while(node != null);" +
                                "return figueNode;}}" +

                            "function getCurrentCell(node){" +
                                "if(node == null){" +
                                    "var selection = window.getSelection();" +
                                    "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}" +
                                "do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\"){return node;}}" +
                                    "node = node.parentNode;} while(node != null);" +
                                "return null;}" +

                            "function getCellList(table){" +
                                "var countrow = countRow(table);" +
                                "var countcolum = countColum(table);" +

                                "var list = new Array(countrow);" +
                                "for(var i=0; i<countrow; i++){" +
                                    "list[i] = new Array(countcolum);" +
                                    "for(var j=0; j<countcolum; j++){" +
                                        "list[i][j] = undefined;}}" +

                                "var rows = table.getElementsByTagName(\"tr\");" +
                                "for(var i=0; i<countrow; i++){" +
                                    "var index = 0;" +
                                    "var colums = rows[i].getElementsByTagName(\"td\");" +
                                    "for(var j=0; j<countcolum; j++){" +
                                        "if(list[i][j] === undefined){" +
                                            "list[i][j] = colums[index];" +
                                            "var colspan, rowspan;" +

                                            "var value1 = colums[index].getAttribute(\"colspan\");" +
                                            "colspan = value1 != null ? parseInt(value1) : 1;" +
                                            "var value2 = colums[index].getAttribute(\"rowspan\");" +
                                            "rowspan = value2 != null ? parseInt(value2) : 1;" +
                                            "if(1 < colspan || 1 < rowspan){" +
                                                "for(var k=0; k<rowspan; k++){" +
                                                "for(var l=0; l<colspan; l++){" +
                                                    "if(k != 0 || l != 0){list[i+k][j+l] = null;}}}}" +
                                            "index++;}}}" +
                                "return list;}" +

                            "function countRow(table){" +
                                "var rows = table.getElementsByTagName(\"tr\");" +
                                "if(rows != null && 0 < rows.length){return rows.length;}" +
                                "return 0;}" +

                            "function countColum(table){" +
                                "var rows = table.getElementsByTagName(\"tr\");" +
                                "if(rows != null && 0 < rows.length){" +
                                    "var colums = rows[0].getElementsByTagName(\"td\");" +
                                    "var count = 0;" +
                                    "for(var i=0; i<colums.length; i++){" +
                                        "var colspan = colums[i].getAttribute(\"colspan\");" +
                                        "if(colspan != null){count += parseInt(colspan);}" +
                                        "else{count += 1;}}" +
                                    "return count;}" +
                                "return 0;}" +

                            "function indexCell(cell, cells, index){" +
                                "for(var i=0; i<cells.length; i++){" +
                                    "for(var j=0; j<cells[i].length; j++){" +
                                        "if(cells[i][j] == cell){" +
                                            "index[0] = j;index[1] = i;" +
                                            "return true;}}}" +
                                "return false;}" +

                            "function getFirstFigure(node){" +
                                "var figueNode = null;" +
                                "if(node == null){" +
                                    "var selection = window.getSelection();" +
                                    "if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}" +
                                "do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}" +
                                    "node = node.parentNode;} while(node != null);" +
                                "return figueNode;}" +

                            "function joinTbody(){" +
                                "var tables = document.getElementsByTagName(\"table\");" +
                                "for(var i=0; i < tables.length; i++){" +
                                    "var tbodies = tables[i].getElementsByTagName(\"tbody\");" +
                                    "if(1 < tbodies.length){" +
                                        "tables[i].innerHTML = tables[i].innerHTML.replace(/<\\\\/tbody><tbody>/g, \"\");}}}')", name));
                        // Disposes the function object after use; a null object falls through to
                        // return false, with the lock still released by finally.
                        using (javascript)
                        {
                            // Skipping here means neither the DOM change nor SendDeletePhrase
                            // happens.
                            if (javascript != null)
                            {
                                // The steps run in a fixed order. getAllId first collects
                                // lowercased ids matching t followed by digits. delColum then
                                // edits the table. joinTbody merges multiple tbody elements in
                                // every table by deleting each </tbody><tbody> boundary from
                                // innerHTML. Last, the before and after id lists are compared, so
                                // any id the edit or the merge dropped is found.
                                javascript();
                                // Runs after the script has finished, still inside the write lock.
                                outer.SendDeletePhrase();
                                // true means the script was invoked, not that a column was
                                // removed; when no caret cell is found, the script changes nothing
                                // and the method still returns here.
                                return true;
                            }
                        }
                    }
                }
                finally
                {
                    // Releases the write lock whether the method returns or throws.
                    slimLock.ExitWriteLock();
                }
                // Reached only when no function object came back from the script.
                return false;
            }
        }
    }
}
