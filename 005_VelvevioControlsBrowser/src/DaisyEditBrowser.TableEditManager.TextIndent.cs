/*
 * Toggles a first-line indent on a table cell and supplies the JavaScript source that the
 * FigureManager base uses to read, build, restyle and delete a table figure in the edited page.
 * SetTextIndent compiles two script functions and runs them under the shared slimLock write lock:
 * one reads the caret's cell style, the other writes a new textIndent. The Get* overrides return
 * raw function text. Some of that text carries literal tokens such as
 * INNER_FUNC_GET_FIGCHILD_INFO, INNER_FUNC_PRE_DELETE and {0}, which are returned unreplaced.
 * FigureFactory and GetFigureEnum tell the base which figure kind this manager handles.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Awesomium.Core;

namespace Velvevio.Controls.Browser {
    public partial class DaisyEditBrowser : DaisyViewBrowser {

        protected partial class TableEditManager : FigureManager, IVisibleManager {
            /// <summary>
            /// Returns false when either script function could not be obtained or the reader finds
            /// no cell. Otherwise it flips the cell's indent between "1em" and none and returns
            /// true. The id argument is passed as default(JSValue). When the script sees it as
            /// undefined, it picks the cell by climbing parentNode from the selection's anchor to
            /// the nearest td.
            /// </summary>
            public bool SetTextIndent() {
                // The write lock is held across both compilations and both calls, so the read of
                // the old indent and the write of the new one form one step for other holders of
                // slimLock.
                slimLock.EnterWriteLock();
                try {
                    // The reader returns the array [textAlign, textIndent] from the chosen cell's
                    // inline style. It returns undefined when no td encloses the anchor, and the
                    // null check below catches that case.
                    using (dynamic res = (JSObject)outer.ExecuteJavascriptWithResult("new Function('id','var element;if(id == undefined){element = getCurrentCell(null);}else{element = document.getElementById(id);}if(element != null){return [element.style.textAlign, element.style.textIndent];}function getCurrentCell(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\"){return node;}}node = node.parentNode;} while(node != null);return null;}')")) {
                        // The writer resolves the cell the same way, so it acts on whatever cell
                        // holds the caret when it runs, not on a cell captured by the reader.
                        using (dynamic jsobj = (JSObject)outer.ExecuteJavascriptWithResult("new Function('id','textIndent','var element;if(id == undefined){element = getCurrentCell(null);}else{element = document.getElementById(id);}if(element != null){setTextIndent(element, textIndent);}function setTextIndent(node, textIndent){if(node != null){node.style.textIndent = textIndent;}}function getCurrentCell(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\"){return node;}}node = node.parentNode;} while(node != null);return null;}')")) {
                            if (res != null && jsobj != null) {
                                dynamic values = res(default(JSValue));
                                if (values == null) {
                                    return false;
                                }
                                // Only index 1, the inline textIndent, decides the toggle. It is
                                // an empty string when the cell has no inline indent.
                                string textIndent = (string)values[1];
                                // The comparison is exact. A cell at "1em" goes to an empty
                                // string, which clears the inline indent. Any other value, such as
                                // "", "2em" or "1.0em", becomes "1em".
                                if (textIndent.Equals("1em")) {
                                    textIndent = string.Empty;
                                }
                                else {
                                    textIndent = "1em";
                                }
                                jsobj(default(JSValue), textIndent);
                                return true;
                            }
                            return false;
                        }
                    }
                }
                finally {
                    // Releases the lock even when a script call throws, so a failed toggle does
                    // not block later edits.
                    slimLock.ExitWriteLock();
                }
            }
            /// <summary>
            /// getFirstFigure keeps overwriting its result while it climbs, so it returns the
            /// outermost figure around the caret. getFigureInfo yields nine entries: margin, the
            /// four side margins, caption text, caption id, caption position and float. Caption
            /// position is "Top" when the figcaption is the first element child and "Bottom" when
            /// any element precedes it. A figure with at most one element child has no caption
            /// info, so the three caption fields stay empty strings.
            /// </summary>
            protected override string GetJSGetFigure() {
                return "new Function('var figure = getFirstFigure(null);if(figure != null){var param = getFigureInfo(figure);return getFigChildInfo(param);}return null;INNER_FUNC_GET_FIGCHILD_INFOfunction getFigureInfo(figure){if(figure != null){var figcaption = getFigcaption(figure);var figcaptionText = \"\";var pos = \"\";var captionID = \"\";if(figcaption != null){figcaptionText = figcaption[1].textContent;captionID = figcaption[1].id;pos = figcaption[0];}return [figure.style.margin, figure.style.marginTop, figure.style.marginRight, figure.style.marginBottom, figure.style.marginLeft,figcaptionText, captionID, pos, figure.style.float];}function getFigcaption(figure){if(figure != null){if(figure.childElementCount <= 1){return;}var position = \"\";var children = figure.childNodes;for (var i = 0; i < children.length; i++){if(children[i].nodeType == Node.ELEMENT_NODE){if(children[i].tagName.toLowerCase() == \"figcaption\"){if(position == \"\"){position = \"Top\";}return [position, children[i]];}else{position = \"Bottom\";}}}}}}function getFirstFigure(node){var figueNode = null;if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}node = node.parentNode;} while(node != null);return figueNode;}')";
            }

            /// <summary>
            /// This script removes the outermost figure around the caret. First it records the id
            /// of the nearest id-bearing span and snapshots every id matching t plus digits. When
            /// isPreDelete is true it runs preDeleteFigure before the removal. callbackDeletePhrase
            /// then diffs the snapshots and, if window.{0} exists, reports the vanished ids with a
            /// follow-on id and position. For example, with ids [t1,t2,t3,t4], t2 and t3 removed, a
            /// null current id and isbegin true, it selects t4 at position 0. Finally the caret
            /// moves to the end of the recorded span.
            /// </summary>
            protected override string GetJSDelete() {
                return "new Function('isPreDelete','var figure = getFirstFigure(null);if(figure != null){var id = null;var phrase = getAnchorPhrase();if(phrase != null){id = phrase.id;}var before = getAllId();if (isPreDelete == true){preDeleteFigure(figure);}figure.parentNode.removeChild(figure);callbackDeletePhrase(before, null, true);moveCaretId(id, -1);}INNER_FUNC_PRE_DELETEfunction getAllId(){var elements = document.querySelectorAll(\"\\[id\\]\");var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id.toLowerCase().match(/^t[0-9]+$/) != null){ids.push(elements[i].id);}}return ids;}function callbackDeletePhrase(ids, currentid, isbegin){if(window.{0}){var after = getAllId();if(ids.length != after.length){var phrase = new Array();for(var i=0; i<ids.length; i++){if(after.indexOf(ids[i]) < 0){phrase.push(ids[i]);}}if(0 < phrase.length){var pos = -1;var selectid = \"\";var index = ids.indexOf(phrase[phrase.length - 1]);if(currentid == null){if(index < ids.length - 1){selectid = ids[index + 1];if(isbegin == true){pos = 0;}}else{index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}}else{if(phrase.indexOf(currentid) < 0){if(isbegin == false){index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}else{selectid = currentid;if(ids.indexOf(phrase[0]) < ids.indexOf(currentid)){pos = 0;}}}else{if(isbegin == false){index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}else{if(index < ids.length - 1){selectid = ids[index + 1];pos = 0;}else{index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}}}}{0}.deletePhrase(phrase, selectid, pos);}}}}function getFirstFigure(node){var figueNode = null;if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}node = node.parentNode;} while(node != null);return figueNode;}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function moveCaretId(id, offset){var elem = document.getElementById(id);if(elem != null){var selection = window.getSelection();if(selection != null){if(offset < 0){selection.selectAllChildren(elem);selection.collapseToEnd();}else{selection.collapse(elem, offset);}return true;}}return false;}')";
            }

            /// <summary>
            /// createFigChildElement builds a table of param[0] rows by param[1] columns, with cell
            /// border param[2] and padding param[3]. Padding is forced to "25px" when ids is null.
            /// Each cell takes the next id's element, moves its outerHTML into the cell and removes
            /// the original. Inside a ul, the outermost ul moves whole, and the index jumps to the
            /// list's last id-bearing span so covered ids are skipped. For a lone element, its
            /// trailing br is removed and emptied ancestors are pruned, except td, div and figure.
            /// For example, a 2x2 table with ids [t1,t2,t3] fills three cells and leaves the last
            /// empty.
            /// </summary>
            protected override string GetJSAddFunc() {
                return "function createFigChildElement(param, ids){var tblElement = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"table\");tblElement = editTableArg(tblElement);var mycurrent_row;var mycurrent_cell;var node;var outhtml;var prntnode;var outhtmlidx = 0;if (ids == null){param[3] = \"25px\"}for(var j=0;j<param[0];j++){mycurrent_row = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"tr\");for(var i= 0; i < param[1]; i++){mycurrent_cell = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"td\");outhtml = null;if (ids != null){if (ids.length > outhtmlidx){node = document.getElementById(ids[outhtmlidx]);if(node != null){var temp = getCurrentList(node);if(temp != null){var root = null;while(temp != null){root = temp;temp = getCurrentList(root.parentNode);}outhtml = root.outerHTML;var elements = root.getElementsByTagName(\"span\");for(var k=elements.length -1; 0<=k; k--){if(elements[k].id == null || elements[k].id.length <= 0){continue;}for(var l=ids.length -1; 0<=l; l--){if(elements[k].id == ids[l]){outhtmlidx = l;break;}}break;}prntnode = root.parentNode;prntnode.removeChild(root);}else{outhtml = node.outerHTML;deleteBr(new Array(ids[outhtmlidx]));prntnode = node.parentNode;prntnode.removeChild(node);deleteEmptyElement(prntnode);}}}outhtmlidx++;}mycurrent_cell = editTableTdArg(mycurrent_cell, param, outhtml);mycurrent_row.appendChild(mycurrent_cell);}tblElement.appendChild(mycurrent_row);}return tblElement;function editTableArg(tblElement) {tblElement.style.borderCollapse = \"collapse\";tblElement.style.tableLayout = \"auto\";return tblElement;}function editTableTdArg(mycurrent_cell, param, outhtml){mycurrent_cell.style.border = param[2];mycurrent_cell.style.padding = param[3];if(outhtml != null){mycurrent_cell.innerHTML = outhtml;}return mycurrent_cell;}function getCurrentList(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}else{return null;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ul\"){return node;}}node = node.parentNode;} while(node != null);return null;}function deleteEmptyElement(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}if(node != null){deleteEmptyChildren(node);while(node != null){if(node.nodeType == Node.ELEMENT_NODE){var parent = node.parentNode;if(parent != null && node.textContent.length == 0 && (node.tagName.toLowerCase() != \"td\" && node.tagName.toLowerCase() != \"div\" && node.tagName.toLowerCase() != \"figure\")){parent.removeChild(node);if(parent.hasChildNodes() == true){break;}else{node = parent;}}else{break;}}else{node = node.parentNode;}}}}function deleteEmptyChildren(node){if(node != null && node.hasChildNodes() == true && node.tagName.toLowerCase() != \"figure\"){var nodes = node.childNodes;for(var i=0; i<nodes.length; i++){if(nodes[i].nodeType == Node.ELEMENT_NODE && (nodes[i].tagName.toLowerCase() == \"figure\" || nodes[i].tagName.toLowerCase() == \"br\")){continue;}if(nodes[i].hasChildNodes() == true){deleteEmptyChildren(nodes[i]);}if(nodes[i].nodeType == Node.ELEMENT_NODE){if(nodes[i].textContent.length == 0){node.removeChild(nodes[i]);}}}}}function deleteBr(ids){for(var i=0; i<ids.length; i++){var phrase = document.getElementById(ids[i]);if(phrase != null){if(phrase.nextElementSibling != null && phrase.nextElementSibling.tagName.toLowerCase() == \"br\"){phrase.parentNode.removeChild(phrase.nextElementSibling);}}}}}";
            }

            /// <summary>
            /// editFigChildElement restyles every td of the first table inside the outermost figure
            /// with border param[2] and padding param[3]. Row and column counts are left as they
            /// are. editTableCelArg reads param from the enclosing function, which here holds the
            /// same values it is passed. It returns null when the caret is in no figure or the
            /// figure holds no table.
            /// </summary>
            protected override string GetJSSetFunc() {
                return "function editFigChildElement(param){var tableElement = getCurrentTable();if (tableElement != null){tableElement = editTableCelArg(tableElement, param[2], param[3]);return tableElement;}return null;function getCurrentTable(){var figure = getFirstFigure(null);if(figure == null){return null;}else{var elements = figure.getElementsByTagName(\"table\");if(elements[0] != null){return elements[0];}}return null;function getFirstFigure(node){var figueNode = null;if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}node = node.parentNode;} while(node != null);return figueNode;}}function editTableCelArg(tableElement, lwidth, pad){if(tableElement != null){var cel = tableElement.getElementsByTagName(\"td\");for (var i = 0; i < cel.length; i++){cel[i].style.border = param[2];cel[i].style.padding = param[3];}}return tableElement;}}";
            }

            /// <summary>
            /// preDeleteFigure moves the element children of all cells out, placing each one just
            /// before the figure in document order. Consecutive SPANs are gathered into a new p,
            /// while FIGURE and UL elements move on their own. Elements of any other tag stay
            /// inside and go with the figure. For example, cell children [span, span, ul, span]
            /// come out as p(span, span), ul, p(span). With no element children at all it returns
            /// at once.
            /// </summary>
            protected override string GetJSDelFunc() {
                return "function preDeleteFigure(figure){var len = 0;var tdElms = figure.getElementsByTagName(\"td\");for(var j=0;j<tdElms.length;j++){len = len + tdElms.item(j).children.length;}if (len == 0){return;}var selAry = new Array(len);var idx = 0;for(var j=0;j<tdElms.length;j++){for(var k=0;k<tdElms.item(j).children.length;k++){selAry[idx] = tdElms.item(j).children.item(k);idx ++;}}var tagNm = null;var inisw = 0;var pElement;for(var j=0;j<selAry.length;j++){if (inisw == 0){pElement = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"p\");tagNm = selAry[j].tagName;inisw = 1;}if (tagNm != selAry[j].tagName){if (tagNm == \"SPAN\"){figure.insertAdjacentElement(\"beforebegin\", pElement);pElement = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"p\");}tagNm = selAry[j].tagName;}if (selAry[j].tagName == \"FIGURE\" || selAry[j].tagName == \"UL\"){figure.insertAdjacentElement(\"beforebegin\", selAry[j]);}if (selAry[j].tagName == \"SPAN\"){pElement.appendChild(selAry[j]);}}if (tagNm == \"SPAN\"){figure.insertAdjacentElement(\"beforebegin\", pElement);}}";
            }

            /// <summary>
            /// getFigChildInfo appends four entries to the array from getFigureInfo: row count,
            /// column count of the first row, and the border and padding of the first cell.
            /// Together with the nine figure entries this makes thirteen. Border and padding stay
            /// undefined when the table has no row or cell, and the function returns null when
            /// there is no table.
            /// </summary>
            protected override string GetJSGetInfoFunc() {
                return "function getFigChildInfo(params){var table = getCurrentTable();if (table == null){return null;}else{var rowlen = table.getElementsByTagName(\"tr\").length;var row = table.getElementsByTagName(\"tr\");var col;var collen = 0;var whith;var pad;if (row[0] != null){collen = row[0].getElementsByTagName(\"td\").length;col = row[0].getElementsByTagName(\"td\");if (col[0] != null){whith = col[0].style.border;pad = col[0].style.padding;}}params.push(rowlen);params.push(collen);params.push(whith);params.push(pad);return params;}function getCurrentTable(){var figure = getFirstFigure(null);if(figure == null){return null;}else{var elements = figure.getElementsByTagName(\"table\");if(elements[0] != null){return elements[0];}}return null;function getFirstFigure(node){var figueNode = null;if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}node = node.parentNode;} while(node != null);return figueNode;}}}";
            }

            /// <summary>
            /// Supplies the Table instance the base class fills from the values these scripts read.
            /// </summary>
            protected override Figure FigureFactory() {
                return new Table();
            }

            /// <summary>
            /// Identifies this manager's figures as tables to the shared FigureManager logic.
            /// </summary>
            protected override FigureEnum GetFigureEnum() {
                return FigureEnum.Table;
            }

        }
    }
}
