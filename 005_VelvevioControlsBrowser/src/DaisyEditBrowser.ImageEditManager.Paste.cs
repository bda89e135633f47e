/*
 * Inserts an image figure into the EPUB content shown in the embedded browser. Paste builds the
 * text of a JavaScript function, takes the manager's write lock, evaluates that text in the page
 * to get a function object, and calls it with the target id and the figure's parameter array. The
 * script picks where the figure goes from the selection anchor or the given id. It then sets
 * margins, float and caption, adds the img, and moves the caret. The lock is held from evaluation
 * until the call returns, so other code taking the same lock cannot edit the page at the same
 * time.
 */
namespace Velvevio.Controls.Browser
{
    using Awesomium.Core;
    using Microsoft.CSharp.RuntimeBinder;
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Controls;

    /// <summary>
    /// Daisy形式EPUB-3コンテンツ編集向けのブラウザコントロールクラスです。
    /// </summary>
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        /// <summary>
        /// 画像挿入、編集削除向けの画像管理クラスオブジェクトの実装クラスです。
        /// </summary>
        protected partial class ImageEditManager : FigureManager, IVisibleManager
        {
            #region メソッド

            /// <summary>
            /// 指定の要素と属性情報を使用して挿入処理を行います。
            /// </summary>
            /// <param name="id">指定のElementのID属性値</param>
            /// <param name="figure">挿入処理を行う際の要素と属性情報</param>
            /// <returns>処理に成功した際は<c>true</c>、失敗した際は<c>false</c>を戻します。</returns>
            public bool Paste(string id, Figure figure)
            {
                // Builds one JavaScript expression that creates a function of (id, param) through
                // the Function constructor. The whole body sits inside a single-quoted JS string,
                // so every literal in it uses escaped double quotes, and a single quote anywhere
                // in the body would end that string early. Replace swaps the
                // INNER_FUNC_ADD_FIGCHILD placeholder for createFigChildElement, which makes an
                // img element. The helpers are declared after "return true", and function hoisting
                // makes them callable before that point. Several helpers are declared again inside
                // nested scopes, where those inner copies take precedence.
                var script = ("new Function('id', 'param','" +
                    "var figure = createFigureElement();" +
                    "var phrase = getAnchorPhrase();" +
                    "var ids = null;" +
                    "if(getCurrentDiv(null) != null || getCurrentCell(null) != null || getCurrentTable(null) != null || (phrase != null && phrase.parentNode.tagName.toLowerCase() == \"section\")){" +
                        "ids = getSelectionPhraseId();" +
                        "if(ids != null && ids.length == 0){" +
                            "ids = new Array();" +
                            "ids.push(id);" +
                        "}" +
                        "if(phrase != null){" +
                            "figure = addElementToFigure(figure);" +
                            "if(figure == null){" +
                                "return false;" +
                            "}" +
                        "}" +
                        "else if(id != null && id != \"\"){" +
                            "id = null;" +
                        "}" +
                    "}" +
                    "else if(phrase != null && phrase.parentNode.tagName.toLowerCase() == \"li\"){" +
                        "ids = getSelectionPhraseId();" +
                        "if(ids != null && ids.length == 0){" +
                            "ids = new Array();" +
                            "ids.push(id);" +
                        "}" +
                        "figure = addElementToFigure(figure);" +
                        "if(figure == null){" +
                            "return false;" +
                        "}" +
                    "}" +
                    "else if (id == \"range\"){" +
                        "figure = addElementToNode(figure, getCurrentNode(window.getSelection().anchorNode));" +
                        "if(figure == null){" +
                            "return false;" +
                        "}" +
                    "}" +
                    "else{" +
                        "if(id == null || id == \"\"){" +
                        "}" +
                        "else{" +
                            "ids = getSelectionPhraseId();" +
                            "if(ids != null && ids.length == 0){" +
                                "ids = new Array();" +
                                "ids.push(id);" +
                            "}" +
                            "var phrase = document.getElementById(id);" +
                            "if(phrase != null){" +
                                "addFigure(phrase, figure);" +
                            "}" +
                        "}" +
                    "}" +
                    "var element = createFigChildElement(param.slice(9), ids);" +
                    "if(element != null){" +
                        "editFigure(figure,param[0],param[1],param[2],param[3],param[4],param[5],param[6],param[7],param[8],element);" +
                    "}" +
                    "else{" +
                        "figure.parentNode.removeChild(figure);" +
                    "}" +
                    "if(id == null || id == \"\"){" +
                        "pasteText(figure.outerHTML,\"\",true,true);" +
                        "var figures = document.getElementsByTagName(\"figure\");" +
                        "for(var i = 0; i < figures.length; i++){" +
                            "if(figures[i].outerHTML == figure.outerHTML){" +
                                "moveCaretNode(figures[i]);" +
                                "break;" +
                            "}" +
                        "}" +
                    "}" +
                    "else if (id != \"range\"){" +
                        "moveCaretId(id, -1);" +
                    "}" +
                    "else{" +
                        "moveCaretNode(figure);" +
                    "}" +
                    "return true;" +
                    "INNER_FUNC_ADD_FIGCHILD" +
                    "function getCurrentDiv(node){" +
                        "if(node == null){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.anchorNode != null){" +
                                "node = selection.anchorNode;" +
                            "}" +
                        "}" +
                        "do{" +
                            "if(node.nodeType == Node.ELEMENT_NODE){" +
                                "if(node.tagName.toLowerCase() == \"div\"){" +
                                    "return node;" +
                                "}" +
                            "}" +
                            "node = node.parentNode;" +
                        "} while(node != null);" +
                        "return null;" +
                    "}" +
                    "function getCurrentCell(node){" +
                        "if(node == null){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.anchorNode != null){" +
                                "node = selection.anchorNode;" +
                            "}" +
                        "}" +
                        "do{" +
                            "if(node.nodeType == Node.ELEMENT_NODE){" +
                                "if(node.tagName.toLowerCase() == \"td\"){" +
                                    "return node;" +
                                "}" +
                            "}" +
                            "node = node.parentNode;" +
                        "} while(node != null);" +
                        "return null;" +
                    "}" +
                    "function getCurrentTable(){" +
                        "var figure = getFirstFigure(null);" +
                        "if(figure == null){" +
                            "return null;" +
                        "}" +
                        "else{" +
                            "var elements = figure.getElementsByTagName(\"table\");" +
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
                    "function getCurrentNode(node){" +
                        "if(node == null){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.anchorNode != null){" +
                                "node = selection.anchorNode;" +
                            "}" +
                        "}" +
                        "do{" +
                            "if(node.nodeType == Node.ELEMENT_NODE){" +
                                "return node;" +
                            "}" +
                            "node = node.parentNode;" +
                        "} while(node != null);" +
                        "return null;" +
                    "}" +
                    "function createFigureElement(){" +
                        "var figure = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"figure\");" +
                        "return figure;" +
                    "}" +
                    "function addFigure(phrase, figure){" +
                        "var parent = null;" +
                        "if(isSectionNode(phrase.parentNode) == true){" +
                            "parent = phrase;" +
                        "}" +
                        "else{" +
                            "divedParagraph(phrase, true);" +
                            "parent = phrase.parentNode;" +
                        "}" +
                        "parent.insertAdjacentElement(\"beforebegin\", figure);" +
                    "}" +
                    "function divedParagraph(phrase, before){" +
                        "var endphrase = null;" +
                        "var startphrase = null;" +
                        "if(before == true){" +
                            "startphrase = phrase;" +
                            "while(phrase.previousSibling != null){" +
                                "if(isPhraseNode(phrase.previousSibling) == true){" +
                                    "endphrase = phrase.previousSibling;" +
                                    "break;" +
                                "}" +
                                "else{" +
                                    "phrase = phrase.previousSibling;" +
                                "}" +
                            "}" +
                        "}" +
                        "else{" +
                            "endphrase = phrase;" +
                            "while(phrase.nextSibling != null){" +
                                "if(isPhraseNode(phrase.nextSibling) == true){" +
                                    "startphrase = phrase.nextSibling;" +
                                    "break;" +
                                "}" +
                                "else{" +
                                    "phrase = phrase.nextSibling;" +
                                "}" +
                            "}" +
                        "}" +
                        "if(endphrase != null && startphrase != null){" +
                            "var beforeparag = endphrase.parentNode;" +
                            "if(beforeparag.nodeType == Node.ELEMENT_NODE && beforeparag.tagName.toLowerCase() == \"p\"){" +
                                "beforeparag.insertAdjacentHTML(\"afterend\", \"<p/>\");" +
                                "var afterparag = beforeparag.nextSibling;" +
                                "var movenode = startphrase.previousSibling;" +
                                "if(before == false){" +
                                    "movenode = endphrase;" +
                                "}" +
                                "while(movenode.nextSibling != null){" +
                                    "var node = movenode.nextSibling;" +
                                    "beforeparag.removeChild(node);" +
                                    "afterparag.appendChild(node);" +
                                "}" +
                                "return true;" +
                            "}" +
                        "}" +
                        "return false;" +
                    "}" +
                    "function isSectionNode(node){" +
                        "if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                            "if(node.tagName.toLowerCase() == \"section\"){" +
                                "return true;" +
                            "}" +
                        "}" +
                        "return false;" +
                    "}" +
                    "function isPhraseNode(node){" +
                        "if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                            "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                "return true;" +
                            "}" +
                        "}" +
                        "return false;" +
                    "}" +
                    "function addFigureToEnd(figure){" +
                        "var section = document.body.lastElementChild;" +
                        "while(section.lastElementChild.tagName.toLowerCase() == \"section\"){" +
                            "section = section.lastElementChild;" +
                        "}" +
                        "section.appendChild(figure);" +
                    "}" +
                    "function addElementToFigure(element){" +
                        "var node = getCurrentNode(null);" +
                        "if(node != null){" +
                            "return addElementToNode(element, node);" +
                        "}" +
                        "return node;" +
                        "function getCurrentNode(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                    "return node;" +
                                "}" +
                                "node = node.parentNode;" +
                            "} while(node != null);" +
                            "return null;" +
                        "}" +
                        "function addElementToNode(element, node){" +
                            "if(node != null){" +
                                "if(node.tagName.toLowerCase() == \"td\" || node.tagName.toLowerCase() == \"div\"){" +
                                    "node.insertAdjacentHTML(\"afterbegin\", element.outerHTML);" +
                                    "node = node.firstChild;" +
                                "}" +
                                "else{" +
                                    "var list = getCurrentList(node);" +
                                    "if(list != null){" +
                                        "while(list != null){" +
                                            "node = list;" +
                                            "list = getCurrentList(node.parentNode);" +
                                        "}" +
                                    "}" +
                                    "else{" +
                                        "while(node.tagName.toLowerCase() != \"section\"){" +
                                            "if(node.tagName.toLowerCase() == \"figure\"){" +
                                                "break;" +
                                            "}" +
                                            "if(node.tagName.toLowerCase() == \"span\" && node.getAttribute(\"epub:type\") != null){" +
                                                "break;" +
                                            "}" +
                                            "if (node.tagName.toLowerCase() == \"p\" && node.parentNode.tagName.toLowerCase() == \"section\"){" +
                                                "break;" +
                                            "}" +
                                            "var tagName = node.parentElement.tagName.toLowerCase();" +
                                            "if(tagName == \"td\" || tagName == \"div\"){" +
                                                "break;" +
                                            "}" +
                                            "node = node.parentElement;" +
                                        "}" +
                                    "}" +
                                    "if(node.tagName.toLowerCase() != \"section\"){" +
                                        "node.insertAdjacentHTML(\"beforebegin\", element.outerHTML);" +
                                        "node = node.previousSibling;" +
                                    "}" +
                                    "else{" +
                                        "return null;" +
                                    "}" +
                                "}" +
                            "}" +
                            "return node;" +
                            "function getCurrentList(node){" +
                                "if(node == null){" +
                                    "var selection = window.getSelection();" +
                                    "if(selection != null && selection.anchorNode != null){" +
                                        "node = selection.anchorNode;" +
                                    "}" +
                                    "else{" +
                                        "return null;" +
                                    "}" +
                                "}" +
                                "do{" +
                                    "if(node.nodeType == Node.ELEMENT_NODE){" +
                                        "if(node.tagName.toLowerCase() == \"ul\"){" +
                                            "return node;" +
                                        "}" +
                                    "}" +
                                    "node = node.parentNode;" +
                                "} while(node != null);" +
                                "return null;" +
                            "}" +
                        "}" +
                    "}" +
                    "function addElementToNode(element, node){" +
                        "if(node != null){" +
                            "if(node.tagName.toLowerCase() == \"td\" || node.tagName.toLowerCase() == \"div\"){" +
                                "node.insertAdjacentHTML(\"afterbegin\", element.outerHTML);" +
                                "node = node.firstChild;" +
                            "}" +
                            "else{" +
                                "var list = getCurrentList(node);" +
                                "if(list != null){" +
                                    "while(list != null){" +
                                        "node = list;" +
                                        "list = getCurrentList(node.parentNode);" +
                                    "}" +
                                "}" +
                                "else{" +
                                    "while(node.tagName.toLowerCase() != \"section\"){" +
                                        "if(node.tagName.toLowerCase() == \"figure\"){" +
                                            "break;" +
                                        "}" +
                                        "if(node.tagName.toLowerCase() == \"span\" && node.getAttribute(\"epub:type\") != null){" +
                                            "break;" +
                                        "}" +
                                        "if (node.tagName.toLowerCase() == \"p\" && node.parentNode.tagName.toLowerCase() == \"section\"){" +
                                            "break;" +
                                        "}" +
                                        "var tagName = node.parentElement.tagName.toLowerCase();" +
                                        "if(tagName == \"td\" || tagName == \"div\"){" +
                                            "break;" +
                                        "}" +
                                        "node = node.parentElement;" +
                                    "}" +
                                "}" +
                                "if(node.tagName.toLowerCase() != \"section\"){" +
                                    "node.insertAdjacentHTML(\"beforebegin\", element.outerHTML);" +
                                    "node = node.previousSibling;" +
                                "}" +
                                "else{" +
                                    "return null;" +
                                "}" +
                            "}" +
                        "}" +
                        "return node;" +
                        "function getCurrentList(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                                "else{" +
                                    "return null;" +
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                    "if(node.tagName.toLowerCase() == \"ul\"){" +
                                        "return node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "} while(node != null);" +
                            "return null;" +
                        "}" +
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
                    "function editFigure(figure, margin, marginTop, marginBottom, marginRight, marginLeft, float, captionID, caption, captionSide, element){" +
                        "figure = editFigureArg(figure, margin, marginTop, marginBottom, marginRight, marginLeft, float);" +
                        "var captionInfo = getFigcaption(figure);" +
                        "if(caption == \"\"){" +
                            "if(captionInfo != null){" +
                                " figure.removeChild(captionInfo[1]);" +
                            "}" +
                            "figure.appendChild(element);" +
                        "}" +
                        "else{" +
                            "var figcaption;" +
                            "if(captionInfo == null){" +
                                "figcaption = createFigcaption(captionID, caption);" +
                                "if(captionSide == \"Top\"){" +
                                    "figure.appendChild(figcaption);" +
                                    "figure.appendChild(element);" +
                                "}" +
                                "else{" +
                                    "figure.appendChild(element);" +
                                    "figure.appendChild(figcaption);" +
                                "}" +
                            "}" +
                            "else{" +
                                "figcaption = captionInfo[1];" +
                                "if (captionInfo[1] != null){" +
                                    "editCaptionArg(captionInfo[1], captionID, caption);" +
                                    "if (captionInfo[0] != captionSide){" +
                                        "if(captionSide == \"Top\"){" +
                                            "figure.insertBefore(figcaption, element);" +
                                        "}" +
                                        "else{" +
                                            "figure.insertBefore(element, figcaption);" +
                                        "}" +
                                    "}" +
                                "}" +
                            "}" +
                        "}" +
                        "function editFigureArg(figure, margin, marginTop, marginBottom, marginRight, marginLeft, cssFloat){" +
                            "if(margin == \"\"){" +
                                "figure.style.marginTop = marginTop;" +
                                "figure.style.marginBottom = marginBottom;" +
                                "figure.style.marginRight = marginRight;" +
                                "figure.style.marginLeft = marginLeft;" +
                            "}" +
                            "else{" +
                                "figure.style.margin = margin;" +
                            "}" +
                            "figure.style.cssFloat = cssFloat;" +
                            "return figure;" +
                        "}" +
                        "function editCaptionArg(figcaption, captionID, captionText){" +
                            "if(captionID != \"\"){" +
                                "figcaption.id = captionID;" +
                            "}" +
                            "else{" +
                                "figcaption.removeAttribute(\"id\");" +
                            "}" +
                            "figcaption.innerText = captionText;" +
                            "return figcaption;" +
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
                                        "}" +
                                        "else{" +
                                            "position = \"Bottom\";" +
                                        "}" +
                                    "}" +
                                "}" +
                            "}" +
                        "}" +
                        "function createFigcaption(captionID, captionText){" +
                            "var figcaption = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"figcaption\");" +
                            "figcaption = editCaptionArg(figcaption, captionID, captionText);" +
                            "return figcaption;" +
                        "}" +
                    "}" +
                    "function getSelectionPhraseId(){" +
                        "var selection = window.getSelection();" +
                        "if(selection != null){" +
                            "var range = selection.getRangeAt(0);" +
                            "if(range != null && (range.startContainer != range.endContainer || range.startOffset != range.endOffset)){" +
                                "var documentFragment = range.cloneContents();" +
                                "var ids = new Array();" +
                                "getPhraseIdInTree(ids, documentFragment.childNodes);" +
                                "return ids;" +
                            "}" +
                        "}" +
                        "return null;" +
                    "}" +
                    "function getPhraseIdInTree(array, children){" +
                        "for (var i = 0; i < children.length; i++){" +
                            "if(children[i].nodeType == Node.ELEMENT_NODE){" +
                                "if(children[i].tagName.toLowerCase() == \"span\" && children[i].id != null && 0 < children[i].id.length){" +
                                    "array.push(children[i].id);" +
                                "}" +
                                "if(children[i].hasChildNodes() == true){" +
                                    "getPhraseIdInTree(array, children[i].childNodes);" +
                                "}" +
                            "}" +
                        "}" +
                    "}" +
                    "function moveCaretId(id, offset){" +
                        "var elem = document.getElementById(id);" +
                        "if(elem != null){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null){" +
                                "if(offset < 0){" +
                                    "selection.selectAllChildren(elem);" +
                                    "selection.collapseToEnd();" +
                                "}" +
                                "else{" +
                                    "selection.collapse(elem, offset);" +
                                "}" +
                                "return true;" +
                            "}" +
                        "}" +
                        "return false;" +
                    "}" +
                    "function moveCaretNode(node){" +
                        "var selection = window.getSelection();" +
                        "if(selection != null){" +
                            "selection.removeAllRanges();" +
                            "selection.collapse(node, 0);" +
                            "return true;" +
                        "}" +
                        "return false;" +
                    "}" +
                    "function pasteText(text,id,div,isbefore){" +
                        "var selection = window.getSelection();" +
                        "if(selection != null){" +
                            "if(selection.isCollapsed == false){" +
                                "selection.collapseToStart();" +
                            "}" +
                            "if(selection.isCollapsed == true){" +
                                "var insertpos = \"beforebegin\";" +
                                "if(isbefore == false){" +
                                    "insertpos = \"afterend\";" +
                                "}" +
                                "if(id != null && 0 < id.length){" +
                                    "var elem = document.getElementById(id);" +
                                    "if(elem != null){" +
                                        "var parent = getCurrentParagraph(elem);" +
                                        "if(parent != null){" +
                                            "if(div != true){" +
                                                "elem.insertAdjacentHTML(insertpos, text);" +
                                                "return true;" +
                                            "}" +
                                            "else{" +
                                                "var brtag = true;" +
                                                "var dummy = document.createElement(\"dummy\");" +
                                                "dummy.innerHTML = text;" +
                                                "for(var i=0; i<dummy.childNodes.length; i++){" +
                                                    "if(dummy.childNodes[i].nodeType != Node.ELEMENT_NODE || dummy.childNodes[i].tagName.toLowerCase() != \"br\"){" +
                                                        "brtag = false;" +
                                                        "break;" +
                                                    "}" +
                                                "}" +
                                                "if(brtag == true){" +
                                                    "elem.insertAdjacentHTML(insertpos, text);" +
                                                    "return true;" +
                                                "}" +
                                                "else{" +
                                                    "var dived = divedParagraph(elem, isbefore);" +
                                                    "if(dived == true){" +
                                                        "parent = getCurrentParagraph(elem);" +
                                                        "parent.insertAdjacentHTML(insertpos, text);" +
                                                        "return true;" +
                                                    "}" +
                                                    "else{" +
                                                        "var paragraph = getCurrentParagraph(null);" +
                                                        "if(paragraph != null){" +
                                                            "var parentNode = paragraph.parentNode;" +
                                                            "if(isbefore == false){" +
                                                                "paragraph.outerHTML = paragraph.outerHTML.replace(elem.outerHTML, elem.outerHTML + \"</p>\" + text+ \"<p>\");" +
                                                            "}" +
                                                            "else{" +
                                                                "paragraph.outerHTML = paragraph.outerHTML.replace(elem.outerHTML, \"</p>\" + text + \"<p>\" + elem.outerHTML);" +
                                                            "}" +
                                                            "deleteEmptyParagraph(parentNode);" +
                                                            "return true;" +
                                                        "}" +
                                                    "}" +
                                                    "return false;" +
                                                "}" +
                                            "}" +
                                        "}" +
                                        "parent = getCurrentFrame(elem);" +
                                        "list = getCurrentList(elem);" +
                                        "if(parent != null && list == null){" +
                                            "elem.insertAdjacentHTML(insertpos, text);" +
                                            "return true;" +
                                        "}" +
                                        "if(list != null){" +
                                            "list.insertAdjacentHTML(insertpos, text);" +
                                            "return true;" +
                                        "}" +
                                        "if(isSkippableNode(elem) == true){" +
                                            "elem.insertAdjacentHTML(insertpos, text);" +
                                            "return true;" +
                                        "}" +
                                    "}" +
                                "}" +
                                "else{" +
                                    "if(isCaretInParagraph() == true){" +
                                        "if(div != true){" +
                                            "document.execCommand(\"insertHTML\", false, text);" +
                                            "return true;" +
                                        "}" +
                                        "else{" +
                                            "var paragraph = getCurrentParagraph(null);" +
                                            "if(paragraph != null){" +
                                                "var brtag = true;" +
                                                "var dummy = document.createElement(\"dummy\");" +
                                                "dummy.innerHTML = text;" +
                                                "for(var i=0; i<dummy.childNodes.length; i++){" +
                                                    "if(dummy.childNodes[i].nodeType != Node.ELEMENT_NODE || dummy.childNodes[i].tagName.toLowerCase() != \"br\"){" +
                                                        "brtag = false;" +
                                                        "break;" +
                                                    "}" +
                                                "}" +
                                                "if(brtag == true){" +
                                                    "document.execCommand(\"insertHTML\", false, text);" +
                                                    "return true;" +
                                                "}" +
                                                "else{" +
                                                    "var parentNode = paragraph.parentNode;" +
                                                    "var dummy = \"<dummy></dummy>\";" +
                                                    "document.execCommand(\"insertHTML\", false, dummy);" +
                                                    "var dummypos = paragraph.innerHTML.indexOf(dummy);" +
                                                    "if(dummypos < paragraph.innerHTML.indexOf(\"<span \")){" +
                                                        "if(text.indexOf(\"<p>\") == 0){" +
                                                            "text = text.substring(3);" +
                                                        "}" +
                                                        "paragraph.outerHTML = paragraph.outerHTML.replace(dummy, text + \"<p>\");" +
                                                    "}" +
                                                    "else if(paragraph.innerHTML.lastIndexOf(\"<span \") < dummypos){" +
                                                        "if(text.lastIndexOf(\"</p>\", text.length) == text.length - 4){" +
                                                            "text = text.substring(0, text.length - 4);" +
                                                        "}" +
                                                        "paragraph.outerHTML = paragraph.outerHTML.replace(dummy, \"</p>\" + text);" +
                                                    "}" +
                                                    "else{" +
                                                        "paragraph.outerHTML = paragraph.outerHTML.replace(dummy, \"</p>\" + text + \"<p>\");" +
                                                    "}" +
                                                    "deleteEmptyParagraph(parentNode);" +
                                                    "return true;" +
                                                "}" +
                                            "}" +
                                        "}" +
                                    "}" +
                                    "else{" +
                                        "var node = selection.anchorNode;" +
                                        "if(getCurrentImg() != null){" +
                                            "elem = getCurrentFigure(node);" +
                                            "elem.insertAdjacentHTML(insertpos, text);" +
                                            "return true;" +
                                        "}" +
                                        "elem = getCurrentList(node);" +
                                        "if(elem != null){" +
                                            "elem.insertAdjacentHTML(insertpos, text);" +
                                            "return true;" +
                                        "}" +
                                        "elem = getCurrentFrame(node);" +
                                        "if(elem != null){" +
                                            "var dummy = \"<dummy></dummy>\";" +
                                            "document.execCommand(\"insertHTML\", false, dummy);" +
                                            "elem.outerHTML = elem.outerHTML.replace(dummy, text);" +
                                            "return true;" +
                                        "}" +
                                        "elem = getFirstFigure(node);" +
                                        "if(elem != null){" +
                                            "elem.insertAdjacentHTML(insertpos, text);" +
                                            "return true;" +
                                        "}" +
                                        "if(isSectionNode(node) == true){" +
                                            "var dummy = \"<dummy></dummy>\";" +
                                            "document.execCommand(\"insertHTML\", false, dummy);" +
                                            "node.outerHTML = node.outerHTML.replace(dummy, text);" +
                                            "return true;" +
                                        "}" +
                                    "}" +
                                "}" +
                            "}" +
                        "}" +
                        "return false;" +
                        "function getCurrentParagraph(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                    "if(node.tagName.toLowerCase() == \"p\"){" +
                                        "return node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "} while(node != null);" +
                            "return null;" +
                        "}" +
                        "function getCurrentHeading(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                    "if(node.tagName.match(/^(h|H)[1-6]$/) != null){" +
                                        "return node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "} while(node != null);" +
                            "return null;" +
                        "}" +
                        "function divedParagraph(phrase, before){" +
                            "var endphrase = null;" +
                            "var startphrase = null;" +
                            "if(before == true){" +
                                "startphrase = phrase;" +
                                "while(phrase.previousSibling != null){" +
                                    "if(isPhraseNode(phrase.previousSibling) == true){" +
                                        "endphrase = phrase.previousSibling;" +
                                        "break;" +
                                    "}" +
                                    "else{" +
                                        "phrase = phrase.previousSibling;" +
                                    "}" +
                                "}" +
                            "}" +
                            "else{" +
                                "endphrase = phrase;" +
                                "while(phrase.nextSibling != null){" +
                                    "if(isPhraseNode(phrase.nextSibling) == true){" +
                                        "startphrase = phrase.nextSibling;" +
                                        "break;" +
                                    "}" +
                                    "else{" +
                                        "phrase = phrase.nextSibling;" +
                                    "}" +
                                "}" +
                            "}" +
                            "if(endphrase != null && startphrase != null){" +
                                "var beforeparag = endphrase.parentNode;" +
                                "if(beforeparag.nodeType == Node.ELEMENT_NODE && beforeparag.tagName.toLowerCase() == \"p\"){" +
                                    "beforeparag.insertAdjacentHTML(\"afterend\", \"<p/>\");" +
                                    "var afterparag = beforeparag.nextSibling;" +
                                    "var movenode = startphrase.previousSibling;" +
                                    "if(before == false){" +
                                        "movenode = endphrase;" +
                                    "}" +
                                    "while(movenode.nextSibling != null){" +
                                        "var node = movenode.nextSibling;" +
                                        "beforeparag.removeChild(node);" +
                                        "afterparag.appendChild(node);" +
                                    "}" +
                                    "return true;" +
                                "}" +
                            "}" +
                            "return false;" +
                        "}" +
                        "function isPhraseNode(node){" +
                            "if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                                "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                    "return true;" +
                                "}" +
                            "}" +
                            "return false;" +
                        "}" +
                        "function getCurrentPhrase(){" +
                            "return getAnchorPhrase();" +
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
                        "function isCaretInParagraph(){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null){" +
                                "var node = selection.anchorNode;" +
                                "do{" +
                                    "if(node.nodeType == Node.ELEMENT_NODE){" +
                                        "if(node.tagName.toLowerCase() == \"p\"){" +
                                            "return true;" +
                                        "}" +
                                    "}" +
                                    "node = node.parentNode;" +
                                "} while(node != null);" +
                            "}" +
                            "return false;" +
                        "}" +
                        "function isSkippableNode(node){" +
                            "if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                                "if(node.tagName.toLowerCase() == \"span\" && node.getAttribute(\"epub:type\") != null){" +
                                    "return true;" +
                                "}" +
                            "}" +
                            "return false;" +
                        "}" +
                        "function isSectionNode(node){" +
                            "if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                                "if(node.tagName.toLowerCase() == \"section\"){" +
                                    "return true;" +
                                "}" +
                            "}" +
                            "return false;" +
                        "}" +
                        "function getCurrentFrame(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                    "if(node.tagName.toLowerCase() == \"td\" || node.tagName.toLowerCase() == \"div\"){" +
                                        "return node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "} while(node != null);" +
                            "return null;" +
                        "}" +
                        "function getCurrentFigure(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                    "if(node.tagName.toLowerCase() == \"figure\"){" +
                                        "return node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "} while(node != null);" +
                            "return null;" +
                        "}" +
                        "function getCurrentList(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                                "else{" +
                                    "return null;" +
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                    "if(node.tagName.toLowerCase() == \"ul\"){" +
                                        "return node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "} while(node != null);" +
                            "return null;" +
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
                        "function isFigcaptionPhrase(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +
                                "if(selection == null){" +
                                    "return false;" +
                                "}" +
                                "else{" +
                                    "node = selection.anchorNode;" +
                                "}" +
                            "}" +
                            "do{" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                    "if(node.tagName.toLowerCase() == \"figcaption\"){" +
                                        "return true;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "} while(node != null);" +
                            "return false;" +
                        "}" +
                        "function getCurrentImg(){" +
                            "var figure = getCurrentFigure(null);" +
                            "if(figure == null){" +
                                "return null;" +
                            "}" +
                            "else{" +
                                "var children = figure.childNodes;" +
                                "for (var i = 0; i < children.length; i++){" +
                                    "if(children[i].nodeType == Node.ELEMENT_NODE && children[i].tagName.toLowerCase() == \"img\"){" +
                                        "return children[i];" +
                                    "}" +
                                "}" +
                            "}" +
                            "return null;" +
                            "function getCurrentFigure(node){" +
                                "if(node == null){" +
                                    "var selection = window.getSelection();" +
                                    "if(selection != null && selection.anchorNode != null){" +
                                        "node = selection.anchorNode;" +
                                    "}" +
                                "}" +
                                "do{" +
                                    "if(node.nodeType == Node.ELEMENT_NODE){" +
                                        "if(node.tagName.toLowerCase() == \"figure\"){" +
                                            "return node;" +
                                        "}" +
                                    "}" +
                                    "node = node.parentNode;" +
                                "} while(node != null);" +
                                "return null;" +
                            "}" +
                        "}" +
                        "function deleteEmptyParagraph(node){" +
                            "if(node != null && node.hasChildNodes() == true){" +
                                "var nodes = node.childNodes;" +
                                "for(var i=0; i<nodes.length; i++){" +
                                    "if(nodes[i].nodeType == Node.ELEMENT_NODE){" +
                                        "if(nodes[i].tagName.toLowerCase() == \"p\" && nodes[i].textContent.length == 0){" +
                                            "node.removeChild(nodes[i]);" +
                                        "}" +
                                    "}" +
                                "}" +
                            "}" +
                        "}" +
                    "}" +
                    "function getCurrentFigure(node){" +
                        "if(node == null){" +
                            "var selection = window.getSelection();" +
                            "if(selection != null && selection.anchorNode != null){" +
                                "node = selection.anchorNode;" +
                            "}" +
                        "}" +
                        "do{" +
                            "if(node.nodeType == Node.ELEMENT_NODE){" +
                                "if(node.tagName.toLowerCase() == \"figure\"){" +
                                    "return node;" +
                                "}" +
                            "}" +
                            "node = node.parentNode;" +
                        "} while(node != null);" +
                        "return null;" +
                    "}" +
                    "')").Replace("INNER_FUNC_ADD_FIGCHILD",
                    "function createFigChildElement(params, ids){" +
                        "var imgElement = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"img\");" +
                        "return editImageArg(imgElement, params[0], params[1], params[2], params[3], params[4]);" +
                        "function editImageArg(imgElement, src, width, height, altText, altId){" +
                            "if(imgElement != null){" +
                                "if(src != \"\"){" +
                                    "imgElement.src = src;" +
                                "}" +
                                "if(height != \"\"){" +
                                    "imgElement.style.height = height;" +
                                "}" +
                                "if(width != \"\"){" +
                                    "imgElement.style.width = width;" +
                                "}" +
                                "if(altId != \"\"){" +
                                    "imgElement.id = altId;" +
                                    "if(altText == \"\"){" +
                                        "altText = \" \";" +
                                    "}" +
                                "}" +
                                "else{" +
                                    "imgElement.removeAttribute(\"id\");" +
                                "}" +
                                "if(altText != \"\"){" +
                                    "imgElement.alt = altText;" +
                                    "if(imgElement.parentElement != null){" +
                                        "var altelem = imgElement.parentElement.getElementsByTagName(\"div\");" +
                                        "if(altelem != null && 0 < altelem.length){" +
                                            "altelem[0].innerHTML = altText;" +
                                        "}" +
                                    "}" +
                                "}" +
                                "else{" +
                                    "imgElement.removeAttribute(\"alt\");" +
                                "}" +
                            "}" +
                            "return imgElement;" +
                        "}" +
                    "}");

                // The script string above is a local value built before the lock is taken. The
                // lock must be held before the page is evaluated, and it is released exactly once
                // in the finally below.
                slimLock.EnterWriteLock();// 競合を避けるための破壊的処理直前のロック
                // Every exit from this block passes through the finally, so the lock cannot stay
                // held. That includes the return of the call's result, the return false, and any
                // exception from evaluation, conversion or the call itself.
                try
                {
                    // editFigure reads param[0] to param[8] as margin, marginTop, marginBottom,
                    // marginRight, marginLeft, float, caption id, caption text and caption side.
                    // param.slice(9) passes the remaining entries to createFigChildElement as src,
                    // width, height, alt text and alt id. The array therefore needs at least 14
                    // entries in this order. An empty margin applies the four single margins
                    // instead. An empty caption removes any figcaption. A caption side other than
                    // "Top" puts the caption after the img. An alt id with empty alt text gives
                    // alt a single space.
                    JSValue[] arguments = figure.GetJSParam();

                    // Evaluating the text runs the Function constructor in the page. The result is
                    // the compiled function itself, not its output, so the document is unchanged
                    // until the function is invoked below. The value is cast to JSObject and held
                    // as dynamic so the call site can invoke it with two arguments.
                    dynamic pasteFunction = (JSObject)outer.ExecuteJavascriptWithResult(script);

                    // using releases the JS function handle once the block is left, including
                    // through the return inside it. A null reference is skipped by using without
                    // error.
                    using(pasteFunction)
                    {
                        // Guards against evaluation that yielded no function object. In that case
                        // nothing has been inserted and control falls through to return false.
                        if(pasteFunction != null)
                        {
                            // The JS branches run in this order. If the anchor is inside a div, a
                            // td, a figure containing a table, or a phrase span whose parent is a
                            // section, the figure goes at the start of the td or div or before the
                            // enclosing block. A phrase inside a li puts it before the outermost
                            // ul. The id "range" puts it before the anchor's element. Any other
                            // non-empty id puts it before that phrase's paragraph, split at the
                            // phrase. The call returns false when the climb to place the figure
                            // reaches a section. The dynamic result is converted to bool on
                            // return.
                            return pasteFunction(id, arguments);
                        }
                    }
                    // Reached when evaluation gave no function. The page is left untouched in that
                    // case.
                    return false;
                }
                finally
                {
                    slimLock.ExitWriteLock(); // 競合を避けるための破壊的処理が終わったので開放要求
                }
            }

            #endregion
        }
    }
}
