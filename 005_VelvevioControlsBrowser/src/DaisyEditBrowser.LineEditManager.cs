/*
 * Handles editing of figures whose content is a horizontal rule (`hr`) by running JavaScript in
 * the page through outer's ExecuteJavascriptWithResult. CheckLineAdd asks the page whether a line
 * may be added at the caret. The GetJS* overrides return JavaScript source text: a complete getter
 * and a complete deleter, each built with new Function, and the bodies of createFigChildElement,
 * editFigChildElement, preDeleteFigure and getFigChildInfo that those scripts call. Every script
 * finds its target by walking up from the selection's anchor node, so the page selection must be
 * inside the figure before the scripts run. FigureFactory and GetFigureEnum link this manager to
 * Line and FigureEnum.Line.
 */
using Awesomium.Core;
using System;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class LineEditManager : FigureManager, IVisibleManager
        {
            /// <summary>
            /// Returns true when the caret position allows a new line figure. The script walks from
            /// the selection's anchor node up through every ancestor. It answers false as soon as
            /// one of them is a TABLE or a DIV whose inline style is display:inline-block. Text
            /// nodes (nodeType 3) are skipped by the tag test, but the walk still continues through
            /// their parents. If anchorNode or focusNode is null, the script answers true.
            /// </summary>
            public bool CheckLineAdd()
            {
                // The string evaluates to a Function object rather than to a result, so nothing is
                // tested until it is invoked below. It is held as dynamic so that jsObject() can
                // call into the page.
                dynamic jsObject = (JSObject)outer.ExecuteJavascriptWithResult("new Function('return lineaddcheck();" +
                                                               "function lineaddcheck(){" +
                                                               "var selObj = window.getSelection();" +
                                                               "if ((selObj.anchorNode != null)&&(selObj.focusNode != null)){var pcnt = 0;" +
                                                               "var nxtele = selObj.anchorNode;" +
                                                               "while(nxtele != null) {if ( nxtele != null){if (nxtele.nodeType != 3){if (nxtele.tagName == \"TABLE\"){return false;}" +
                                                               "if ((nxtele.tagName == \"DIV\")&&(nxtele.style.display == \"inline-block\")){return false;}}" +
                                                               "nxtele = nxtele.parentNode;}}" +
                                                               "return true;}" +
                                                               "return true;" +
                                                               "}')");
                // Disposes the JSObject wrapper once the call has returned, whichever branch is
                // taken.
                using (jsObject)
                {
                    // Invokes the function with no arguments and casts the page's boolean answer.
                    if (jsObject != null)
                        return (bool)jsObject();
                }
                // If the script could not be turned into an object, the answer is false, so no
                // line is added.
                return false;
            }

            public void Update(bool immed)
            {

            }

            #region javascript処理
            /// <summary>
            /// Returns the source of a parameterless Function. The function returns null when the
            /// caret is not inside a figure. Otherwise it returns a nine-entry array: the figure's
            /// margin, marginTop, marginRight, marginBottom and marginLeft, then the caption text,
            /// caption id, caption position and float. getFigChildInfo then appends further entries
            /// to that array.
            /// </summary>
            protected override string GetJSGetFigure()
            {
                // The text INNER_FUNC_GET_FIGCHILD_INFO sits where a getFigChildInfo definition
                // must appear for the call above it to resolve; GetJSGetInfoFunc returns such a
                // definition. getFigcaption returns nothing when the figure has at most one
                // element child. The caption position is "Top" when the figcaption is the first
                // element child and "Bottom" when any element comes before it. getFirstFigure does
                // not stop at the first match: it keeps walking to the root, so the outermost
                // figure ancestor wins.
                return "new Function('var figure = getFirstFigure(null);" +
                           "if(figure != null){" +
                               "var param = getFigureInfo(figure);" +
                               "return getFigChildInfo(param);" +
                           "}" +
                           "return null;" +
                           "INNER_FUNC_GET_FIGCHILD_INFO" +
                           "function getFigureInfo(figure){" +
                               "if(figure != null){" +
                                   "var figcaption = getFigcaption(figure);" +
                                   "var figcaptionText = \"\";" +
                                   "var pos = \"\";" +
                                   "var captionID = \"\";" +
                                   "if(figcaption != null){" +
                                       "figcaptionText = figcaption[1].textContent;" + 
                                       "captionID = figcaption[1].id;" +
                                       "pos = figcaption[0];" +
                                   "}" +
                                   "return [figure.style.margin, figure.style.marginTop, figure.style.marginRight, figure.style.marginBottom, figure.style.marginLeft," +
                                           "figcaptionText, captionID, pos, figure.style.float];" +
                               "}" +

                           "function getFigcaption(figure){" +
                               "if(figure != null){" +
                                   "if(figure.childElementCount <= 1){" +
                                       "return;" +
                                   "}" +
                                   "var position = \"\";" +
                                   "var children = figure.childNodes;" +
                                   "for (var i = 0; i < children.length; i++){" +
                                       "if(children[i].nodeType == Node.ELEMENT_NODE){" +
                                           "if(children[i].tagName.toLowerCase() == \"figcaption\"){" +
                                               "if(position == \"\"){" +
                                                   "position = \"Top\";" +
                                               "}" +
                                               "return [position, children[i]];" +
                                           "}else{" +
                                               "position = \"Bottom\";" +
                                           "}" +
                                       "}" +
                                   "}" +
                               "}" +
                           "}" + 
                           "}" +

                           "function getFirstFigure(node){" +
                               "var figueNode = null;" +
                               "if(node == null){" +
                                   "var selection = window.getSelection();" +
                                   "if(selection != null && selection.anchorNode != null){" +
                                       "node = selection.anchorNode;" +
                                   "}" +
                               "}" +
                               "do{" +
                                   "if(node.nodeType == Node.ELEMENT_NODE){" +
                                       "if(node.tagName.toLowerCase() == \"figure\"){" +
                                           "figueNode = node;" +
                                       "}" +
                                   "}" +
                                   "node = node.parentNode;" +
                               "} while(node != null);" +
                               "return figueNode;" +
                           "}')";
            }

            /// <summary>
            /// Returns the source of a Function that takes isPreDelete. It removes the outermost
            /// figure around the caret, reports which phrase ids disappeared, and then puts the
            /// caret back.
            /// </summary>
            protected override string GetJSDelete()
            {
                // The steps must run in this order. The id of the nearest span ancestor and the
                // list of phrase ids are both read before the removal, because
                // callbackDeletePhrase finds the lost ids by comparing that earlier list with a
                // fresh one. Only ids that fully match t plus digits (compared in lower case) are
                // counted. The report is sent only when window has the {0} member and the id count
                // has changed. With currentid null and isbegin true: before [t1,t2,t3,t4] and
                // after [t1,t4] gives the lost ids [t2,t3]; t3 is not last, so selectid is t4 and
                // pos is 0. If [t3,t4] were lost instead, selectid becomes t2 and pos stays -1.
                // Finally moveCaretId with offset -1 selects all of the span's children and
                // collapses to their end; it returns false if the id no longer resolves.
                return "new Function('isPreDelete'," +
                           "'var figure = getFirstFigure(null);" +
                           "if(figure != null){" +
                               "var id = null;" +
                               "var phrase = getAnchorPhrase();" +
                               "if(phrase != null){" +
                                   "id = phrase.id;" +
                               "}" +
                               "var before = getAllId();" +
                               "if (isPreDelete == true){" +
                                   "preDeleteFigure(figure);" +
                               "}" +
                               "figure.parentNode.removeChild(figure);" +
                               "callbackDeletePhrase(before, null, true);" +
                               "moveCaretId(id, -1);" +
                           "}" +

                           "INNER_FUNC_PRE_DELETE" +
                           
                           "function getAllId(){" +
                               "var elements = document.querySelectorAll(\"\\[id\\]\");" +
                               "var ids = new Array();" +
                               "for(var i=0; i<elements.length; i++){" +
                                   "if(elements[i].id.toLowerCase().match(/^t[0-9]+$/) != null){" +
                                       "ids.push(elements[i].id);" +
                                   "}" +
                               "}" +
                               "return ids;" +
                           "}" +

                           "function callbackDeletePhrase(ids, currentid, isbegin){" +
                               "if(window.{0}){" +
                                   "var after = getAllId();" +
                                   "if(ids.length != after.length){" +
                                       "var phrase = new Array();" +
                                       "for(var i=0; i<ids.length; i++){" +
                                           "if(after.indexOf(ids[i]) < 0){" +
                                               "phrase.push(ids[i]);" +
                                           "}" +
                                       "}" +
                                       "if(0 < phrase.length){" +
                                           "var pos = -1;" +
                                           "var selectid = \"\";" +
                                           "var index = ids.indexOf(phrase[phrase.length - 1]);" +
                                           "if(currentid == null){" +
                                               "if(index < ids.length - 1){" +
                                                   "selectid = ids[index + 1];" +
                                                   "if(isbegin == true){" +
                                                       "pos = 0;" +
                                                   "}" +
                                               "}else{" +
                                                    "index = ids.indexOf(phrase[0]);" +
                                                    "selectid = ids[index - 1];" +
                                               "}" +
                                           "}else{" +
                                               "if(phrase.indexOf(currentid) < 0){" +
                                                   "if(isbegin == false){" +
                                                       "index = ids.indexOf(phrase[0]);" +
                                                       "selectid = ids[index - 1];" +
                                                   "}else{" +
                                                       "selectid = currentid;" +
                                                       "if(ids.indexOf(phrase[0]) < ids.indexOf(currentid)){" +
                                                           "pos = 0;" +
                                                       "}" +
                                                   "}" +
                                               "}else{" +
                                                   "if(isbegin == false){" +
                                                       "index = ids.indexOf(phrase[0]);" +
                                                       "selectid = ids[index - 1];" +
                                                   "}else{" +
                                                       "if(index < ids.length - 1){" +
                                                           "selectid = ids[index + 1];" +
                                                           "pos = 0;" +
                                                       "}else{" +
                                                            "index = ids.indexOf(phrase[0]);" +
                                                            "selectid = ids[index - 1];" +
                                                       "}" +
                                                   "}" +
                                               "}" +
                                           "}" +
                                           "{0}.deletePhrase(phrase, selectid, pos);" +
                                       "}" +
                                   "}" +
                               "}" +
                           "}" +

                           "function getFirstFigure(node){" +
                               "var figueNode = null;" +
                               "if(node == null){" +
                                   "var selection = window.getSelection();" +
                                   "if(selection != null && selection.anchorNode != null){" +
                                       "node = selection.anchorNode;" +
                                   "}" +
                               "}" +
                               "do{" +
                                   "if(node.nodeType == Node.ELEMENT_NODE){" +
                                       "if(node.tagName.toLowerCase() == \"figure\"){" +
                                           "figueNode = node;" +
                                       "}" +
                                   "}" +
                                   "node = node.parentNode;" +
                               "} while(node != null);" +
                               "return figueNode;" +
                           "}" +

                           "function getAnchorPhrase(){" +
                               "var selection = window.getSelection();" +
                               "if(selection != null && selection.anchorNode != null){" +
                                   "var node = selection.anchorNode;" +
                                   "do{" +
                                       "if(node.nodeType == Node.ELEMENT_NODE){" +
                                           "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                               "return node;" +
                                           "}" +
                                       "}" +
                                       "node = node.parentNode;" +
                                   "} while(node != null);" +
                               "}" +
                               "return null;" +
                           "}" +

                           "function moveCaretId(id, offset){" +
                               "var elem = document.getElementById(id);" +
                               "if(elem != null){" +
                                   "var selection = window.getSelection();" +
                                   "if(selection != null){" +
                                       "if(offset < 0){" +
                                           "selection.selectAllChildren(elem);" +
                                           "selection.collapseToEnd();" +
                                       "}else{" +
                                           "selection.collapse(elem, offset);" +
                                       "}" +
                                       "return true;" +
                                   "}" +
                               "}" +
                               "return false;" +
                           "}')";
            }

            /// <summary>
            /// createFigChildElement ignores both arguments and always builds a single empty hr
            /// element. The XHTML namespace URI is passed so that createElementNS produces an HTML
            /// element.
            /// </summary>
            protected override string GetJSAddFunc()
            {
                return "function createFigChildElement(param, ids){" +
                           "var lineElement = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"hr\");" +
                           "return lineElement;" +
                       "}";
            }
            /// <summary>
            /// The line has no child properties to apply, so editFigChildElement has an empty body
            /// and any parameters passed to it change nothing.
            /// </summary>
            protected override string GetJSSetFunc()
            {
                return "function editFigChildElement(param){}";

            }
            /// <summary>
            /// preDeleteFigure has an empty body, so passing isPreDelete as true to the delete
            /// script adds no work before the figure is removed.
            /// </summary>
            protected override string GetJSDelFunc()
            {
                return "function preDeleteFigure(figure){}";
            }
            /// <summary>
            /// getFigChildInfo appends one flag to the array built by getFigureInfo. It adds "1"
            /// when the outermost figure around the caret contains any hr descendant and "0" when
            /// it contains none or when there is no figure. For example, a figure holding an hr
            /// turns the nine-entry array into a ten-entry array ending in "1". getFirstFigure is
            /// defined again here, nested inside getCurrentLine, so this text does not depend on
            /// the copy in the getter.
            /// </summary>
            protected override string GetJSGetInfoFunc()
            {
                return "function getFigChildInfo(params){" +
                    "var box = getCurrentLine();" +
                    "if (box == null){" +
                        "params.push(\"0\");" +
                        "return params;" +
                    "}else{" +
                        "params.push(\"1\");" +
                        "return params;" +
                    "}" +
                    "function getCurrentLine(){" +
                        "var figure = getFirstFigure(null);" +
                        "if(figure == null){" +
                            "return null;" +
                        "}else{" +
                            "var elements = figure.getElementsByTagName(\"hr\");" +
                            "if(elements[0] != null){" +
                                "return elements[0];" +
                            "}" +
                        "}" +
                        "return null;" +
                    "function getFirstFigure(node){" +
                        "var figueNode = null;" +
                        "if(node == null){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.anchorNode != null){" +
                                "node = selection.anchorNode;" +
                            "}" +
                        "}" +
                        "do{" +
                            "if(node.nodeType == Node.ELEMENT_NODE){" +
                                "if(node.tagName.toLowerCase() == \"figure\"){" +
                                    "figueNode = node;" +
                               "}" +
                            "}" +
                            "node = node.parentNode;" +
                        "} while(node != null);" +
                        "return figueNode;" +
                    "}" +
                "}" +
                "}";
            }
            #endregion //javascript処理

            /// <summary>
            /// Supplies the Figure subtype this manager works with.
            /// </summary>
            protected override Figure FigureFactory()
            {
                return new Line();
            }

            /// <summary>
            /// Reports the figure kind that matches FigureFactory; keep the two in step.
            /// </summary>
            protected override FigureEnum GetFigureEnum()
            {
                return FigureEnum.Line;
            }
        }
    }
}
