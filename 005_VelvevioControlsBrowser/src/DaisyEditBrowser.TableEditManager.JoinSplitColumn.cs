/*
 * Merges and splits table cells in the hosted page by having the Awesomium view in outer evaluate
 * JavaScript functions and then calling them with the requested spans. CheckJoinColum works out
 * whether a merge of colspan by rowspan cells, starting at the cell under the caret, is allowed,
 * and reports a numeric code. JoinColum performs that merge and SplitColum breaks the caret's
 * spanning cell back into single cells. Every script finds its target the same way: it takes the
 * table inside the figure that encloses the selection and the td that holds the anchor. It then
 * maps that table into a row-by-column grid in which the slots covered by a span are null.
 * CheckJoinColum only reads the DOM, while JoinColum and SplitColum change it under the write side
 * of slimLock and finish by folding several tbody elements into one.
 */
using Awesomium.Core;
using System;
using WPFWindows = System.Windows;

namespace Velvevio.Controls.Browser
{
    /// <summary>
    /// DIASY編集画面ブラウザ
    /// </summary>
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        #region マネージャ定義

        #region テーブル操作マネージャクラス

        /// <summary>
        /// テーブル操作マネージャクラス
        /// </summary>
        protected partial class TableEditManager : FigureManager, IVisibleManager
        {
            #region パブリックメソッド

            /// <summary>
            /// 選択中のセルが、指定したセル数で結合可能か確認処理
            /// </summary>
            /// <param name="colspan">カラムスパン数</param>
            /// <param name="rowspan">ローススパン数</param>
            /// <param name="error">エラー番号</param>
            /// <returns>確認結果</returns>
            public bool CheckJoinColum(int colspan, int rowspan, ref int error)
            {
                // The page evaluates a new Function expression, so what comes back is a JavaScript
                // function that takes colspan and rowspan. It is held as dynamic so it can be
                // called below. Every helper is declared inside that body because the function has
                // its own scope, and hoisting lets the first statement call helpers declared after
                // it. getCellList sums the first row's colspan values to get the column count. It
                // puts each td in its top-left slot and sets the other slots it covers to null, so
                // a 2-column cell A followed by B in row 0 gives [A, null, B].
                dynamic checkJoinColum = (JSObject)outer.ExecuteJavascriptWithResult(
                        "new Function('colspan','rowspan'," +
                        "'return checkJoinColum(colspan, rowspan);" +
                        "function checkJoinColum(colspan, rowspan){" + "var index = [0, 0];" +
                        "var table = getCurrentTable();" +
                        "var cell = getCurrentCell(null);" +
                        "if(table != null && cell != null){" + "var cells = getCellList(table);" +
                            "if(indexCell(cell, cells, index) == true){" +
                                "if(cells[0].length < index[0] + colspan){" +
                                    "colspan = cells[0].length - index[0];" + "}" +
                                "if(cells.length < index[1] + rowspan){" +
                                    "rowspan = cells.length - index[1];" + "}" +
                                "if(checkJoinCell(cells, index[0], index[1], colspan, rowspan) == false){" +
                                    "return -3;" + "}" +
                                "if(index[0] == 0 && cells[0].length <= colspan && 1 < rowspan){" +
                                    "return -2;" + "}" +
                                "if(1 < rowspan){" +
                                    "for(var rowcount = index[1] + 1; rowcount < index[1] + rowspan; rowcount++){" +
                                        "var empty = true;" + "for(var colcount = 0; colcount < cells[0].length; colcount++){" +
                                            "if(colcount < index[0] || index[0] + colspan <= colcount){" +
                                                "if(cells[rowcount][colcount] != null){" +
                                                    "empty = false;" + "break;" + "}" + "}" + "}" +
                                        "if(empty == true){" + "return -2;" + "}" + "}" + "}" +
                                "return 0;" + "}}" + "return -1;" + "}" +
                        "function getCurrentTable(){" +
                            "var figure = getFirstFigure(null);" +
                            "if(figure == null){" + "return null;" + "}" +
                            "else{" +
                                "var elements = figure.getElementsByTagName(\"table\");" +
                                "if(elements[0] != null){" + "return elements[0];" + "}" + "}" +
                            "return null;" +
                            "function getFirstFigure(node){" +
                                "var figueNode = null;" +
                                "if(node == null){" +
                                    "var selection = window.getSelection();" +
                                    "if(selection != null && selection.anchorNode != null){" +
                                        "node = selection.anchorNode;" + "}" + "}" +
                                "do{" +
                                    "if(node.nodeType == Node.ELEMENT_NODE){" +
                                        "if(node.tagName.toLowerCase() == \"figure\"){" +
                                            "figueNode = node;" + "}" + "}" +
                                    "node = node.parentNode;" + "} while(node != null);" +
                                "return figueNode;" + "}}" +
                        "function getCurrentCell(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" + "}" + "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                    "if(node.tagName.toLowerCase() == \"td\"){" +
                                        "return node;" + "}"+ "}" +
                                "node = node.parentNode;" + "} while(node != null);" +
                            "return null;" + "}" +
                        "function getCellList(table){" +
                            "var countrow = countRow(table);" +
                            "var countcolum = countColum(table);" +
                            "var list = new Array(countrow);" +
                            "for(var i=0; i<countrow; i++){" +
                                "list[i] = new Array(countcolum);" +
                                "for(var j=0; j<countcolum; j++){" +
                                    "list[i][j] = undefined;" + "}" + "}" +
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
                                                    "if(k != 0 || l != 0){" +
                                                        "list[i+k][j+l] = null;" + "}" + "}" + "}" + "}" +
                                        "index++;" + "}" + "}" + "}" +
                            "return list;" + "}" +
                            "function countRow(table){" +
                                "var rows = table.getElementsByTagName(\"tr\");" +
                                "if(rows != null && 0 < rows.length){" +
                                    "return rows.length;" + "}" +
                                "return 0;" + "}" +
                            "function countColum(table){" +
                                "var rows = table.getElementsByTagName(\"tr\");" +
                                "if(rows != null && 0 < rows.length){" +
                                    "var colums = rows[0].getElementsByTagName(\"td\");" +
                                    "var count = 0;for(var i=0; i<colums.length; i++){" +
                                        "var colspan = colums[i].getAttribute(\"colspan\");" +
                                        "if(colspan != null){" +
                                            "count += parseInt(colspan);" + "}" +
                                        "else{" +
                                            "count += 1;" + "}" + "}" +
                                    "return count;" + "}" +
                                "return 0;" + "}" +
                        "function indexCell(cell, cells, index){" +
                            "for(var i=0; i<cells.length; i++){" +
                                "for(var j=0; j<cells[i].length; j++){" +
                                    "if(cells[i][j] == cell){" + "index[0] = j;" + "index[1] = i;" +
                                    "return true;" + "}" + "}" + "}" +
                            "return false;" + "}" +
                        "function checkJoinCell(cells, x, y, colspan, rowspan){" +
                            "for(var i=0; i<cells.length; i++){" +
                                "for(var j=0; j<cells[i].length; j++){" +
                                    "var td = cells[i][j];" +
                                    "if(td != null){" +
                                        "var colvalue, rowvalue;" +
                                        "var value1 = td.getAttribute(\"colspan\");" +
                                        "colvalue = value1 != null ? parseInt(value1) : 1;" +
                                        "var value2 = td.getAttribute(\"rowspan\");" + "rowvalue = value2 != null ? parseInt(value2) : 1;" +
                                        "if(1 < colvalue || 1 < rowvalue){" +
                                            "var include = false;" + "for(var k=0; k<rowvalue; k++){" +
                                                "for(var l=0; l<colvalue; l++){" +
                                                    "if(k==0 && l==0){" +
                                                        "include = (x <= j+l && j+l < x+colspan && y <= i+k && i+k < y+rowspan);" + "}" + "else{" +
                                                        "if(include != (x <= j+l && j+l < x+colspan && y <= i+k && i+k < y+rowspan)){" +
                                                        "return false;" + "}" + "}" + "}" + "}" + "}" + "}" + "}" + "}" +
                            "return true;" + "}" +
                        "')");
                
                // JSObject is disposable, so the function object is disposed on every exit from
                // this block, including the return inside it.
                using (checkJoinColum)
                {
                    // getCurrentCell returns the innermost td around the selection's anchor node.
                    // getFirstFigure keeps overwriting its match as it climbs, so it returns the
                    // outermost figure, and getCurrentTable takes the first table inside it in
                    // document order. If the caret td is not in that table's grid, indexCell finds
                    // no slot and the script returns -1.
                    if (checkJoinColum != null)
                    {
                        // The JavaScript number is cast back to int and stored in error. Spans
                        // that run past the table edge are clamped first, so a caret at column 2
                        // of 4 with colspan 5 becomes colspan 2. The code is -1 when there is no
                        // figure table, no td around the caret, or the td is not in the grid. It
                        // is -3 when checkJoinCell finds a span cell with some slots inside the
                        // rectangle and some outside, for example a cell at column 1 with colspan
                        // 2 against a rectangle over columns 0–1. It is -2 when a row would lose
                        // all its cells, and 0 otherwise.
                        error = (int)checkJoinColum(colspan, rowspan);
                        // A -2 comes back at once when the caret is in column 0, the colspan
                        // covers every column and rowspan is above 1, because every lower row
                        // would be swallowed whole. Otherwise each row below the caret row, within
                        // rowspan, must keep a td outside the rectangle's columns. With 4 columns,
                        // a rectangle over columns 2–3 and rows 0–1 passes if row 1 holds a td in
                        // column 0 or 1. Null (covered) and undefined slots both compare equal to
                        // null, so both count as empty. Only code 0 is reported as true.
                        return error == 0;
                    }
                    // The function object could not be obtained, so error keeps the value the
                    // caller passed in and the merge is reported as not possible.
                    return false;
                }
            }

            /// <summary>
            /// テーブル結合処理
            /// </summary>
            /// <param name="colspan">カラムスパン数</param>
            /// <param name="rowspan">ローススパン数</param>
            /// <returns>結合結果</returns>
            public bool JoinColum(int colspan, int rowspan)
            {
                // The write side of slimLock is held for the whole DOM change. It is entered
                // before try so that the finally never exits a lock that was not acquired.
                slimLock.EnterWriteLock();
                try
                {
                    // Builds the merge script with the same selection lookup, grid and edge
                    // clamping as CheckJoinColum, but with none of its -2 or -3 checks. joinCell
                    // sets colspan and rowspan on the caret cell only when they are above 1, so a
                    // 1-by-1 join just clears the cell's spans. It then walks the rectangle row by
                    // row, appends each other td's innerHTML to the caret cell and removes that
                    // td. Null slots, already covered by some span, are skipped. When no table or
                    // cell is found, nothing is merged, but joinTbody still runs.
                    dynamic joinColum = (JSObject)outer.ExecuteJavascriptWithResult(
                        "new Function('colspan','rowspan'," +
                        "'joinColum(colspan, rowspan);joinTbody();" +
                        "function joinColum(colspan, rowspan){" +
                            "var index = [0, 0];var table = getCurrentTable();" + "var cell = getCurrentCell(null);" +
                            "if(table != null && cell != null){" + "var cells = getCellList(table);" +
                                "if(indexCell(cell, cells, index) == true){" +
                                    "if(cells[0].length < index[0] + colspan){" +
                                        "colspan = cells[0].length - index[0];" + "}" +
                                    "if(cells.length < index[1] + rowspan){" +
                                        "rowspan = cells.length - index[1];" + "}" +
                                    "joinCell(cells, index[0], index[1], colspan, rowspan);" +
                                "}" +
                            "}" +
                        "}" +
                        "function getCurrentTable(){" +
                            "var figure = getFirstFigure(null);" + "if(figure == null){" +
                            "return null;" + "}" + "else{" +
                            "var elements = figure.getElementsByTagName(\"table\");" +
                            "if(elements[0] != null){" +
                            "return elements[0];" + "}" + "}" + "return null;" +
                            "function getFirstFigure(node){" +
                                "var figueNode = null;" + "if(node == null){" +
                                    "var selection = window.getSelection();" +
                                    "if(selection != null && selection.anchorNode != null){" +
                                        "node = selection.anchorNode;" + "}" + "}" +
                                "do{" + "if(node.nodeType == Node.ELEMENT_NODE){" +
                                    "if(node.tagName.toLowerCase() == \"figure\"){" +
                                        "figueNode = node;" + "}" + "}" +
                                        "node = node.parentNode;" + "} while(node != null);" +
                                "return figueNode;" + "}" + "}" +
                        "function getCurrentCell(node){" + "if(node == null){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.anchorNode != null){" +
                                "node = selection.anchorNode;" + "}" + "}" +
                            "do{" + "if(node.nodeType == Node.ELEMENT_NODE){" +
                                "if(node.tagName.toLowerCase() == \"td\"){" +
                                    "return node;" + "}" + "}" +
                            "node = node.parentNode;}" + " while(node != null);" +
                            "return null;" + "}" +
                        "function getCellList(table){" + "var countrow = countRow(table);" +
                            "var countcolum = countColum(table);" +
                            "var list = new Array(countrow);" +
                            "for(var i=0; i<countrow; i++){" +
                                "list[i] = new Array(countcolum);" +
                                "for(var j=0; j<countcolum; j++){" +
                                    "list[i][j] = undefined;" + "}" + "}" +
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
                                                    "if(k != 0 || l != 0){" +
                                                        "list[i+k][j+l] = null;" + "}" +
                                                    "}" +
                                                "}" +
                                            "}" +
                                        "index++;" +
                                        "}" +
                                    "}" +
                                "}" +
                            "return list;" +
                            "}" +
                            "function countRow(table){" +
                                "var rows = table.getElementsByTagName(\"tr\");" +
                                "if(rows != null && 0 < rows.length){" +
                                    "return rows.length;" + "}" +
                                "return 0;" + "}" +
                            "function countColum(table){" +
                                "var rows = table.getElementsByTagName(\"tr\");" +
                                "if(rows != null && 0 < rows.length){" +
                                    "var colums = rows[0].getElementsByTagName(\"td\");" +
                                    "var count = 0;" +
                                    "for(var i=0; i<colums.length; i++){" +
                                        "var colspan = colums[i].getAttribute(\"colspan\");" +
                                        "if(colspan != null){" +
                                            "count += parseInt(colspan);" +
                                        "}" +
                                        "else{" +
                                            "count += 1;" + "}" + "}" +
                                    "return count;" + "}" +
                                "return 0;" + "}" +
                        "function indexCell(cell, cells, index){" +
                            "for(var i=0; i<cells.length; i++){" +
                                "for(var j=0; j<cells[i].length; j++){" +
                                    "if(cells[i][j] == cell){" +
                                        "index[0] = j;" + "index[1] = i;" +
                                        "return true;" + "}" + "}" + "}" +
                            "return false;" + "}" +
                        "function joinCell(cells, x, y, colspan, rowspan){" +
                            "var td = cells[y][x];" +
                            "td.removeAttribute(\"colspan\");" +
                            "td.removeAttribute(\"rowspan\");" +
                            "if(1 < colspan){" +
                                "td.setAttribute(\"colspan\", colspan);" + "}" +
                            "if(1 < rowspan){" +
                                "td.setAttribute(\"rowspan\", rowspan);" + "}" +
                            "for(var i=0; i<rowspan; i++){" +
                                "for(var j=0; j<colspan; j++){" +
                                    "if(i != 0 || j != 0){" +
                                        "var cell = cells[y+i][x+j];" +
                                        "if(cell != null){" +
                                            "td.innerHTML += cell.innerHTML;" +
                                            "cell.parentElement.removeChild(cell);" +
                                            "}" +
                                        "}" +
                                    "}" +
                                "}" +
                            "}" +
                        "function joinTbody(){" +
                            "var tables = document.getElementsByTagName(\"table\");" +
                            "for(var i=0; i < tables.length; i++){" +
                                "var tbodies = tables[i].getElementsByTagName(\"tbody\");" +
                                "if(1 < tbodies.length){" +
                                    "tables[i].innerHTML = tables[i].innerHTML.replace(/<\\\\/tbody><tbody>/g, \"\");" +
                                    "}" +
                                "}" +
                            "}" +
                        "')");
                    // The function object is disposed whether or not it was invoked.
                    using (joinColum)
                    {
                        // A null function object skips the call and falls through to the false
                        // return below.
                        if (joinColum != null)
                        {
                            // Example: with grid row 0 [A, B, C], row 1 [D, E, F], the caret in A,
                            // colspan 2 and rowspan 2, A gets colspan="2" rowspan="2". Its content
                            // becomes that of A, B, D and E in that order, and B, D and E are
                            // removed, leaving C and F. joinTbody then looks at every table in the
                            // whole document that has more than one tbody. It rewrites that
                            // table's innerHTML without each closing tbody tag that directly
                            // touches an opening one, which folds the bodies into one. Element
                            // references taken before the rewrite no longer point into the live
                            // table.
                            joinColum(colspan, rowspan);
                            // True only means the script was invoked. Whether a table and cell
                            // were found, and whether anything merged, is not reported back.
                            return true;
                        }
                    }
                    // Reached when the function object is null; the finally below still releases
                    // the lock.
                    return false;
                }
                finally
                {
                    // Runs on every path, including an exception from evaluating or invoking the
                    // script, so the write side of slimLock is never left held.
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// テーブル分解処理
            /// </summary>
            /// <returns>分解結果</returns>
            public bool SplitColum()
            {
                // As in JoinColum, the write side of slimLock covers the whole split and is
                // entered before try, so finally only releases a lock that was acquired.
                slimLock.EnterWriteLock();
                try
                {
                    // Builds a parameterless function that finds the caret cell the same way as
                    // the other scripts and splits it. splitCell reads the cell's colspan and
                    // rowspan (an absent attribute means 1), removes both and keeps its style
                    // attribute. For each row the cell spanned, it builds empty td markup that
                    // copies that style inside single quotes. The caret's own row gets colspan
                    // minus 1 cells, since the original td stays there, and each row below gets
                    // colspan cells. A row with no td at all gets the markup as its whole
                    // innerHTML; otherwise the markup is placed beside a nearby cell found through
                    // the grid.
                    dynamic splitColum = (JSObject)outer.ExecuteJavascriptWithResult(
                        "new Function('" + "splitColum();joinTbody();" +
                        "function splitColum(){" + "var index = [0, 0];" +
                            "var table = getCurrentTable();" + "var cell = getCurrentCell(null);" +
                            "if(table != null && cell != null)" + "{" + "var cells = getCellList(table);" +
                                "if(indexCell(cell, cells, index) == true)" + "{" +
                                    "splitCell(table, cells, index[0], index[1]);" + "}" + "}" + "}" +
                        "function getCurrentTable()" + "{" + "var figure = getFirstFigure(null);" +
                            "if(figure == null)" + "{" + "return null;" + "}" + "else" + "{" +
                                "var elements = figure.getElementsByTagName(\"table\");" +
                                "if(elements[0] != null)" + "{" + "return elements[0];" + "}" + "}" + "return null;" +
                            "function getFirstFigure(node){" +
                                "var figueNode = null;" + "if(node == null){" +
                                    "var selection = window.getSelection();" +
                                    "if(selection != null && selection.anchorNode != null)" + "{" +
                                        "node = selection.anchorNode;" + "}" + "}" +
                                "do" + "{" + "if(node.nodeType == Node.ELEMENT_NODE)" + "{" +
                                    "if(node.tagName.toLowerCase() == \"figure\")" + "{" +
                                    "figueNode = node;" + "}" + "}" + "node = node.parentNode;} while(node != null);" +
                                "return figueNode;" + "}" + "}" +
                        "function getCurrentCell(node)" + "{" + "if(node == null)" + "{" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.anchorNode != null)" + "{" +
                                "node = selection.anchorNode;" + "}" + "}" + "do" + "{" +
                                "if(node.nodeType == Node.ELEMENT_NODE)" + "{" +
                                    "if(node.tagName.toLowerCase() == \"td\")" + "{" + "return node;" + "}" + "}" +
                                "node = node.parentNode;" +
                                "} while(node != null);" +
                            "return null;" + "}" + "function getCellList(table)" + "{" +
                            "var countrow = countRow(table);" + "var countcolum = countColum(table);" +
                            "var list = new Array(countrow);" +
                            "for(var i=0; i<countrow; i++)" + "{" + "list[i] = new Array(countcolum);" +
                                "for(var j=0; j<countcolum; j++)" + "{" + "list[i][j] = undefined;" + "}" + "}" +
                            "var rows = table.getElementsByTagName(\"tr\");"+
                            "for(var i=0; i<countrow; i++)" + "{" + "var index = 0;" +
                                "var colums = rows[i].getElementsByTagName(\"td\");" +
                                "for(var j=0; j<countcolum; j++)" + "{" +
                                    "if(list[i][j] === undefined)" + "{" +
                                        "list[i][j] = colums[index];" + "var colspan, rowspan;" +
                                        "var value1 = colums[index].getAttribute(\"colspan\");" +
                                        "colspan = value1 != null ? parseInt(value1) : 1;" +
                                        "var value2 = colums[index].getAttribute(\"rowspan\");" +
                                        "rowspan = value2 != null ? parseInt(value2) : 1;" +
                                        "if(1 < colspan || 1 < rowspan)" + "{" +
                                            "for(var k=0; k<rowspan; k++)" + "{" +
                                                "for(var l=0; l<colspan; l++)" + "{" +
                                                    "if(k != 0 || l != 0)" + "{" +
                                                        "list[i+k][j+l] = null;" +
                                                        "}" +
                                                    "}" +
                                                "}" +
                                            "}" +
                                        "index++;" +
                                        "}" +
                                    "}" +
                                "}" +
                            "return list;" + "}" +
                            "function countRow(table)" + "{" +
                                "var rows = table.getElementsByTagName(\"tr\");" +
                                "if(rows != null && 0 < rows.length)" + "{" +
                                    "return rows.length;" + "}" + "return 0;" + "}" +
                            "function countColum(table)" + "{" +
                                "var rows = table.getElementsByTagName(\"tr\");" +
                                "if(rows != null && 0 < rows.length)" + "{" +
                                    "var colums = rows[0].getElementsByTagName(\"td\");" + "var count = 0;" +
                                    "for(var i=0; i<colums.length; i++)" + "{" +
                                        "var colspan = colums[i].getAttribute(\"colspan\");" +
                                        "if(colspan != null)" + "{" + "count += parseInt(colspan);" +
                                        "}" + "else" + "{" + "count += 1;" + "}" + "}" +
                                    "return count;}" + "return 0;" +
                                "}" + "function indexCell(cell, cells, index)" + "{" +
                            "for(var i=0; i<cells.length; i++)" + "{" +
                                "for(var j=0; j<cells[i].length; j++)" + "{" +
                                    "if(cells[i][j] == cell)" + "{" + "index[0] = j;" + "index[1] = i;" +
                                    "return true;" + "}" + "}" + "}" + "return false;" + "}" +
                        "function splitCell(table, cells, x, y)" + "{" + "var td = cells[y][x];" +
                            "var colspan, rowspan;" + "var value1 = td.getAttribute(\"colspan\");" +
                            "colspan = value1 != null ? parseInt(value1) : 1;" +
                            "var value2 = td.getAttribute(\"rowspan\");" +
                            "rowspan = value2 != null ? parseInt(value2) : 1;" +
                            "td.removeAttribute(\"colspan\");" + "td.removeAttribute(\"rowspan\");" +
                            "var style = td.getAttribute(\"style\");" +
                            "var rows = table.getElementsByTagName(\"tr\");" +
                            "for(var i=0; i<rowspan; i++)" + "{" + "var insertText = \"\";" +
                                "for(var j=(i==0?1:0); j<colspan; j++)" + "{" +
                                    "if(style != null && 0 < style.length)" + "{" +
                                        "insertText += \"<td style=\\\'\" + style + \"\\\'></td>\"" + "}" +
                                    "else" + "{" + "insertText += \"<td></td>\"" + "}" + "}" +
                                "var colums = rows[y+i].getElementsByTagName(\"td\");" + "var count = colums.length;" +
                                "if(count <= 0)" + "{" + "rows[y+i].innerHTML = insertText;" + "}" +
                                "else" + "{" + "var cell = null;var isBeforeInsert = false;" +
                                    "for(var k=0; k<cells[y+i].length; k++)" + "{" +
                                        "if(cells[y+i][k] != null)" + "{" + "cell = cells[y+i][k];" +
                                            "isBeforeInsert = k <= x ? false : true;}" +
                                        "if(cell != null && x <= k)" + "{" +
                                            "cell.insertAdjacentHTML(isBeforeInsert ? \"beforeBegin\" : \"afterEnd\", insertText);" +
                                            "break;" + "}" + "}" + "}" + "}" + "}" +
                        "function joinTbody(){" +
                            "var tables = document.getElementsByTagName(\"table\");" +
                            "for(var i=0; i < tables.length; i++){" +
                                "var tbodies = tables[i].getElementsByTagName(\"tbody\");" +
                                "if(1 < tbodies.length){" +
                                    "tables[i].innerHTML = tables[i].innerHTML.replace(/<\\\\/tbody><tbody>/g, \"\");" +
                                    "}" +
                                "}" +
                        "}" +
                        "')");
                    // The function object is disposed whether or not it was invoked.
                    using (splitColum)
                    {
                        // A null function object skips the split and falls through to the false
                        // return.
                        if (splitColum != null)
                        {
                            // Example: in a 3-column table the caret td sits at column 0 with
                            // colspan 2 and rowspan 2, and row 1 maps to [null, null, C]. For row
                            // 0 one td is built, and at k = 0 the scan finds the caret td with k
                            // <= x, so the td goes afterEnd of it. For row 1 two tds are built; k
                            // = 0 and 1 hold no cell, and at k = 2 the scan finds C with k > x, so
                            // they go beforeBegin of C. The scan remembers the last non-null slot
                            // so far and stops at the first column at or after x once a cell has
                            // been seen.
                            splitColum();
                            // As in JoinColum, true only means the script ran. A caret outside any
                            // figure table, or a caret cell with no spans, leaves the cells as
                            // they were; only the joinTbody rewrite may still apply.
                            return true;
                        }
                    }
                    // Reached only when the function object is null; the lock is still released
                    // below.
                    return false;
                }
                finally
                {
                    // The write lock is always released, even if building or invoking the script
                    // throws.
                    slimLock.ExitWriteLock();
                }
            }
            #endregion
        }
        #endregion
        #endregion
    }
}
