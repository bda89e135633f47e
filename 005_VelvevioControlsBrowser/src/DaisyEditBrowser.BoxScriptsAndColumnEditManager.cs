/*
 * Supplies JavaScript source that the box manager and the column manager of DaisyEditBrowser use
 * in the embedded Awesomium page, and runs the column script directly. The BoxEditManager
 * overrides return the text of four page functions. They create, restyle, read back and unwrap an
 * inline-block div with border and padding styles that sits inside a figure, and each finds its
 * nodes from the window selection or from element ids. The create script has two forms, chosen by
 * whether the selected figure type contains "img". The style values travel as positional arrays:
 * the create and set scripts read one order, and the info script writes a slightly different one.
 * ColumnEditManager.SetColm builds a function in the page while holding a write lock and passes it
 * a class string from StyleAttribute, which the function sets on the section around the selection.
 */
using Awesomium.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using static Velvevio.Controls.Browser.DaisyEditBrowser;

namespace Velvevio.Controls.Browser {
    public partial class DaisyEditBrowser : DaisyViewBrowser {

        #region 枠線

        #region コンテキストメニュー
        protected partial class BoxEditManager : FigureManager, IVisibleManager {
            #region JS
            /// <summary>
            /// Returns source defining createFigChildElement(param, ids), which builds a new xhtml
            /// div, styles it through editBoxArg and fills it by moving existing nodes into it,
            /// then returns the div. The img form ignores ids and works from the selection range.
            /// The other form works from the ids array. Both forms define their helpers inside the
            /// function body, so the text is self-contained and does not depend on other page
            /// scripts.
            /// </summary>
            protected override string GetJSAddFunc() {
                // Image case: starts at the frame node at the selection's earlier end
                // (getExpansionFrameNode(true)) and ends at the frame node at the later end. Each
                // ul, each figure that holds an img and each span with a non-empty id along the
                // way is moved into the box, and br elements that directly follow a moved node are
                // removed first. After each move, deleteEmptyElement prunes the old parent,
                // removing ancestors left without text except td, div and figure. getNextTag2
                // searches descendants before following siblings and stops climbing at a section.
                // getExpansionFrameNode first looks for a ul, then a figure, then an id span among
                // the ancestors of the chosen end. Failing that, it scans forward or backward with
                // getNextTag2 or getPrevTag2 for such a node that the selection touches.
                if (outer.GetSelectedFigureType().Contains("img") == true) {
                    return
"function createFigChildElement(param, ids){" +
"var boxElement = document.createElementNS(\"http://www.w3.org/1999/xhtml\", \"div\");" +
"boxElement = editBoxArg(boxElement, param);" +
"var selection = window.getSelection();" +
"var beginNode = getExpansionFrameNode(true);" +
"var endNode = getExpansionFrameNode(false);" +
"var next = beginNode;" +

"while (next != null)" +
"{" +
"    if (next.nodeType == Node.ELEMENT_NODE &&" +
"        (next.tagName.toLowerCase() == \"ul\") ||" +
"        (next.tagName.toLowerCase() == \"figure\" && next.getElementsByTagName(\"img\") != null && next.getElementsByTagName(\"img\").length > 0) ||" +
"        (next.tagName.toLowerCase() == \"span\" && next.id != null && 0 < next.id.length))" +
"    {" +
"        var prntnode = next.parentNode;" +
"        var tmp = getNextTag2(next);" +
"        if (next != endNode)" +
"        {" +
"            do" +
"            {" +
"                if (tmp != null && tmp.tagName.toLowerCase() == \"br\") {" +
"                    var parent = tmp.parentNode;" +
"                    parent.removeChild(tmp);" +
"                }" +
"                else" +
"                {" +
"                    break;" +
"                }" +
"                tmp = getNextTag2(next);" +
"            }" +
"            while (tmp != null);" +
"        }" +

"        boxElement.appendChild(next);" +
"        deleteEmptyElement(prntnode);" +
"        if (next == endNode)" +
"        {" +
"            break;" +
"        }" +
"        else" +
"        {" +
"            next = tmp;" +
"        }" +
"    }" +
"    else" +
"    {" +
"        next = getNextTag2(next);" +
"    }" +
"}" +

"return boxElement;" +
"function editBoxArg(boxElement, param) {" +
"    boxElement.style.display =\"inline-block\";" +
"    boxElement.style.borderStyle = param[0];" +
"    boxElement.style.borderWidth = param[1];" +
"    boxElement.style.borderColor = param[2];" +
"    if(param[3] == \"\"){" +
"        boxElement.style.paddingTop = param[4];" +
"        boxElement.style.paddingBottom = param[5];" +
"        boxElement.style.paddingRight = param[6];" +
"        boxElement.style.paddingLeft = param[7];" +
"    }" +
"    else" +
"    {" +
"        boxElement.style.padding = param[3];" +
"    }" +
"    return boxElement;" +
"}" +

"function deleteEmptyElement(node){" +
"    if(node == null){" +
"        var selection = window.getSelection();" +
"        if(selection != null && selection.anchorNode != null){" +
"            node = selection.anchorNode;" +
"        }" +
"    }" +

"    if(node != null){" +
"        deleteEmptyChildren(node);" +
"        while(node != null){" +
"            if(node.nodeType == Node.ELEMENT_NODE){" +
"                var parent = node.parentNode;" +
"                if(parent != null && node.textContent.length == 0 && " +
"                    (node.tagName.toLowerCase() != \"td\" && node.tagName.toLowerCase() != \"div\" && node.tagName.toLowerCase() != \"figure\")){" +
"                    parent.removeChild(node);" +
"                    if(parent.hasChildNodes() == true){" +
"                        break;" +
"                    }" +
"                    else{" +
"                        node = parent;" +
"                    }" +
"                }" +
"                else{" +
"                    break;" +
"                }" +
"            }" +
"            else{" +
"                node = node.parentNode;" +
"            }" +
"        }" +
"    }" +
"}" +

"function deleteEmptyChildren(node){" +
"    if(node != null && node.hasChildNodes() == true && node.tagName.toLowerCase() != \"figure\"){" +
"        var nodes = node.childNodes;" +
"        for(var i=0; i<nodes.length; i++){" +
"            if(nodes[i].nodeType == Node.ELEMENT_NODE && (nodes[i].tagName.toLowerCase() == \"figure\" || nodes[i].tagName.toLowerCase() == \"br\"))" +
"            {" +
"                continue;" +
"            }" +
"            if(nodes[i].hasChildNodes() == true){" +
"                deleteEmptyChildren(nodes[i]);" +
"            }" +
"            if(nodes[i].nodeType == Node.ELEMENT_NODE){" +
"                if(nodes[i].textContent.length == 0){" +
"                    node.removeChild(nodes[i]);" +
"                }" +
"            }" +
"        }" +
"    }" +
"}" +

"function getNextTag2(node){" +
"    var next = node;" +
"    do" +
"    {" +
"    if (" +
"        (next.tagName.toLowerCase() != \"ul\") &&" +
"        (next.tagName.toLowerCase() != \"figure\") &&" +
"        (next.tagName.toLowerCase() != \"br\") &&" +
"        (next.tagName.toLowerCase() != \"span\")" +
"        )" +
"    {" +
"        var elements = next.getElementsByTagName(\"*\");" +
"        for (var i = 0; i < elements.length; i++)" +
"        {" +
"            if (" +
"                (elements[i].tagName.toLowerCase() == \"ul\") ||" +
"                (elements[i].tagName.toLowerCase() == \"figure\") ||" +
"                (elements[i].tagName.toLowerCase() == \"br\") ||" +
"                (elements[i].tagName.toLowerCase() == \"span\" && elements[i].id != null && 0 < elements[i].id.length)" +
"                )" +
"            {" +
"                return elements[i];" +
"            }" +
"        }" +
"    }" +

"    next = getNextTag(node);" +
"    if (next != null)" +
"    {" +
"        if (" +
"            (next.tagName.toLowerCase() == \"ul\") ||" +
"            (next.tagName.toLowerCase() == \"figure\") ||" +
"            (next.tagName.toLowerCase() == \"br\") ||" +
"            (next.tagName.toLowerCase() == \"span\" && next.id != null && 0 < next.id.length)" +
"            )" +
"        {" +
"            return next;" +
"        }" +
"        node = next;" +
"    }" +
"    else" +
"    {" +
"        do" +
"        {" +
"            var parent = node.parentNode;" +
"            if (parent != null && parent.tagName.toLowerCase() != \"section\")" +
"            {" +
"                node = parent;" +
"                next = getNextTag(node);" +
"            }" +
"            else" +
"            {" +
"                break;" +
"            }" +
"        } while (next != null)" +
"    }" +

"    } while (next != null);" +
"    return null;" +
 
"    function getNextTag(node){" +
"        do" +
"        {" +
"            if(node.nextSibling != null){" +
"                if(node.nextSibling.nodeType == Node.ELEMENT_NODE){" +
"                    return node.nextSibling;" +
"                }" +
"                node = node.nextSibling;" +
"            }" +
"            else{" +
"                node = node.parentNode;" +
"            }" +
"        } while(node != null);" +
"        return null;" +
"    }" +
"}" +

"function getExpansionFrameNode(isTop){" +
"    var selection = window.getSelection();" +
"    if (selection != null)" +
"    {" +
"        var isAnchorAhead = compareAnchorFocusPosition();" +
"        var chekcNode = null;" +
"        if (isTop == true) {" +
"            if (isAnchorAhead){" +
"                chekcNode = selection.anchorNode;" +
"            }" +
"            else{" +
"                chekcNode = selection.focusNode;" +
"            }" +
"        }" +
"        else{" +
"            if (isAnchorAhead){" +
"                chekcNode = selection.focusNode;" +
"            }" +
"            else{" +
"                chekcNode = selection.anchorNode;" +
"            }" +
"        }" +
"        var node = getCurrentList(chekcNode);" +
"        if (node == null){" +
"            node = getCurrentFigure(chekcNode);" +
"            if (node == null){" +
"                node = getPhraseNode(chekcNode);" +
"            }" +
"        }" +
"        if (node == null) {" +
"            do" +
"            {" +
"                if (isTop){" +
"                    chekcNode = getNextTag2(chekcNode);" +
"                }" +
"                else{" +
"                    chekcNode = getPrevTag2(chekcNode);" +
"                }" +
"                if (selection.containsNode(chekcNode, true) == true){" +
"                    if ((chekcNode.tagName.toLowerCase() == \"ul\") ||" +
"                        (chekcNode.tagName.toLowerCase() == \"figure\") ||" +
"                        (chekcNode.tagName.toLowerCase() == \"span\")" +
"                        ) {" +
"                        node = chekcNode;" +
"                        break;" +
"                    }" +
"                }" +
"            }" +
"            while (chekcNode != null);" +
"        }" +
"    }" +
"    return node;" +
"    function compareAnchorFocusPosition() {" +
"        var selection = window.getSelection();" +
"        if(selection != null){" +
"          var pos = selection.anchorNode.compareDocumentPosition(selection.focusNode);" +
"          if (pos == 0 || pos & Node.DOCUMENT_POSITION_FOLLOWING) {" +
"              return true;" +
"          }" +
"          else {" +
"              return false;" +
"          }" +
"        }" +
"        return null;" +
"    }" +
"    function getCurrentList(node){" +
"        if(node == null){" +
"            var selection = window.getSelection();" +
"            if(selection != null && selection.anchorNode != null){" +
"                node = selection.anchorNode;" +
"            }" +
"            else{" +
"                return null;" +
"            }" +
"        }" +
"        do{" +
"            if(node.nodeType == Node.ELEMENT_NODE){" +
"                if(node.tagName.toLowerCase() == \"ul\"){" +
"                    return node;" +
"                }" +
"            }" +
"            node = node.parentNode;" +
"        }" +
"        while(node != null);" +
"        return null;" +
"    }" +
"    function getCurrentFigure(node){" +
"        if(node == null){" +
"            var selection = window.getSelection();" +
"            if(selection != null && selection.anchorNode != null){" +
"                node = selection.anchorNode;" +
"            }" +
"        }" +
"        do{" +
"            if(node.nodeType == Node.ELEMENT_NODE){" +
"                if(node.tagName.toLowerCase() == \"figure\"){" +
"                    return node;" +
"                }" +
"            }" +
"            node = node.parentNode;" +
"        }" +
"        while(node != null);" +
"        return null;" +
"    }" +
"    function getPhraseNode(node){" +
"        if(node == null){" +
"            var selection = window.getSelection();" +
"            if(selection != null && selection.anchorNode != null){" +
"                node = selection.anchorNode;" +
"            }" +
"        }" +
"        do{" +
"            if(node.nodeType == Node.ELEMENT_NODE){" +
"                if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
"                    return node;" +
"                }" +
"            }" +
"            node = node.parentNode;" +
"        }" +
"        while(node != null);" +
"        return null;" +
"    }" +
"    function getNextTag2(node){" +
"        var next = node;" +
"        do{" +
"        if (" +
"            next.nodeType == Node.ELEMENT_NODE &&" +
"            (next.tagName.toLowerCase() != \"ul\") &&" +
"            (next.tagName.toLowerCase() != \"figure\") &&" +
"            (next.tagName.toLowerCase() != \"br\") &&" +
"            (next.tagName.toLowerCase() != \"span\")" +
"            )" +
"        {" +
"            var elements = next.getElementsByTagName(\"*\");" +
"            for (var i = 0; i < elements.length; i++)" +
"            {" +
"                if (" +
"                    (elements[i].tagName.toLowerCase() == \"ul\") ||" +
"                    (elements[i].tagName.toLowerCase() == \"figure\") ||" +
"                    (elements[i].tagName.toLowerCase() == \"br\") ||" +
"                    (elements[i].tagName.toLowerCase() == \"span\" && elements[i].id != null && 0 < elements[i].id.length)" +
"                    )" +
"                {" +
"                    return elements[i];" +
"                }" +
"            }" +
"        }" +

"        next = getNextTag(node);" +
"        if (next != null)" +
"        {" +
"            if (" +
"                (next.tagName.toLowerCase() == \"ul\") ||" +
"                (next.tagName.toLowerCase() == \"figure\") ||" +
"                (next.tagName.toLowerCase() == \"br\") ||" +
"                (next.tagName.toLowerCase() == \"span\" && next.id != null && 0 < next.id.length)" +
"                )" +
"            {" +
"                return next;" +
"            }" +
"            node = next;" +
"        }" +
"        else {" +
"            do" +
"            {" +
"                var parent = node.parentNode;" +
"                if (parent != null && parent.tagName.toLowerCase() != \"section\")" +
"                {" +
"                    node = parent;" +
"                    next = getNextTag(node);" +
"                }" +
"                else{" +
"                    break;" +
"                }" +
"            } while (next != null)" +
"        }" +
"        } while (next != null);" +
"        return null;" +

"        function getNextTag(node){" +
"            do{" +
"                if(node.nextSibling != null){" +
"                    if(node.nextSibling.nodeType == Node.ELEMENT_NODE){" +
"                        return node.nextSibling;" +
"                    }" +
"                    node = node.nextSibling;" +
"                }" +
"                else{" +
"                    node = node.parentNode;" +
"                }" +
"            } while(node != null);" +
"            return null;" +
"        }" +
"    }" +
"    function getPrevTag2(node){" +
"        var prev = node;" +
"        do" +
"        {" +
"            if (" +
"                prev.nodeType == Node.ELEMENT_NODE &&" +
"                (prev.tagName.toLowerCase() != \"ul\") &&" +
"                (prev.tagName.toLowerCase() != \"figure\") &&" +
"                (prev.tagName.toLowerCase() != \"br\") &&" +
"                (prev.tagName.toLowerCase() != \"span\")" +
"                )" +
"            {" +
"                var elements = prev.getElementsByTagName(\"*\");" +
"                for (var i = elements.length - 1; i >= 0; i--)" +
"                {" +
"                    if (" +
"                        (elements[i].tagName.toLowerCase() == \"ul\") ||" +
"                        (elements[i].tagName.toLowerCase() == \"figure\") ||" +
"                        (elements[i].tagName.toLowerCase() == \"br\") ||" +
"                        (elements[i].tagName.toLowerCase() == \"span\" && elements[i].id != null && 0 < elements[i].id.length)" +
"                        )" +
"                    {" +
"                        return elements[i];" +
"                    }" +
"                }" +
"            }" +

"            prev = getPrevTag(node);" +
"            if (prev != null)" +
"            {" +
"                if (" +
"                    (prev.tagName.toLowerCase() == \"ul\") ||" +
"                    (prev.tagName.toLowerCase() == \"figure\") ||" +
"                    (prev.tagName.toLowerCase() == \"br\") ||" +
"                    (prev.tagName.toLowerCase() == \"span\" && prev.id != null && 0 < prev.id.length)" +
"                    )" +
"                {" +
"                    return prev;" +
"                }" +
"                node = prev;" +
"            }" +
"            else {" +
"                do" +
"                {" +
"                    var parent = node.parentNode;" +
"                    if (parent != null && parent.tagName.toLowerCase() != \"section\")" +
"                    {" +
"                        node = parent;" +
"                        prev = getPrevTag(node);" +
"                    }" +
"                    else{" +
"                        break;" +
"                    }" +
"                } while (prev != null)" +
"            }" +
"        } while (prev != null);" +
"        return null;" +

"        function getPrevTag(node) {" +
"            do{" +
"                if (node.previousSibling != null) {" +
"                    if (node.previousSibling.nodeType == Node.ELEMENT_NODE){" +
"                        return node.previousSibling;" +
"                    }" +
"                    node = node.previousSibling;" +
"                }" +
"                else{" +
"                        node = node.parentNode;" +
"                    }" +
"            } while (node != null);" +
"            return null;" +
"        }" +
"    }" +
"    }" +
"}";
                }
                else {
                    // Id case: for each id found in the document, an element inside a list brings
                    // its outermost ul, found by calling getCurrentList on each ul's parent until
                    // none is left. That whole list moves into the box. The loop then finds the
                    // last span with a non-empty id in the list and sets i to that id's index in
                    // ids, so i++ resumes after ids the list already carried. Example: with ids
                    // [a,b,c,d] and b, c in one list, handling b sets i to 2 and the next pass
                    // takes d. Any other element has a directly following br removed, moves into
                    // the box, and its former parent is pruned by deleteEmptyElement. In
                    // editBoxArg, param[0..2] are border style, width and color. A non-empty
                    // param[3] sets the padding shorthand. When param[3] is "", param[4..7] set
                    // the top, bottom, right and left padding in that order.
                    return
    "function createFigChildElement(param, ids){" +
    "var boxElement = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"div\");" +
    "boxElement = editBoxArg(boxElement, param);" +
    "var node;" +
    "var prntnode;" +
    "if (ids != null){" +
    "for(var i= 0; i < ids.length; i++){" +
    "node = document.getElementById(ids[i]);" +
    "if(node != null){" +
    "var temp = getCurrentList(node);" +
    "if(temp != null){" +
    "var root = null;" +
    "while(temp != null){" +
    "root = temp;" +
    "temp = getCurrentList(root.parentNode);" +
    "}" +
    "boxElement.appendChild(root);" +
    "var elements = root.getElementsByTagName(\"span\");" +
    "for(var k=elements.length -1; 0<=k; k--){" +
    "if(elements[k].id == null || elements[k].id.length <= 0){" +
    "continue;" +
    "}" +
    "for(var l=ids.length -1; 0<=l; l--){" +
    "if(elements[k].id == ids[l]){" +
    "i = l;" +
    "break;" +
    "}" +
    "}" +
    "break;" +//グループ処理の場合には、一つでも引っかかれば終了。
    "}" +
    "}else{" +
    "deleteBr(new Array(ids[i]));" +
    "prntnode = node.parentNode;" +
    "boxElement.appendChild(node);" +
    "deleteEmptyElement(prntnode);" +
    "}" +
    "}" +
    "}" +
    "}" +
    "return boxElement;" +
    "function editBoxArg(boxElement, param) {" +
    "    boxElement.style.display =\"inline-block\";" +
    "    boxElement.style.borderStyle = param[0];" +
    "    boxElement.style.borderWidth = param[1];" +
    "    boxElement.style.borderColor = param[2];" +
    "    if(param[3] == \"\"){" +
    "        boxElement.style.paddingTop = param[4];" +
    "        boxElement.style.paddingBottom = param[5];" +
    "        boxElement.style.paddingRight = param[6];" +
    "        boxElement.style.paddingLeft = param[7];" +
    "    }" +
    "    else" +
    "    {" +
    "        boxElement.style.padding = param[3];" +
    "    }" +
    "    return boxElement;" +
    "}" +
    "function getCurrentList(node){" +
    "    if(node == null){" +
    "        var selection = window.getSelection();" +
    "        if(selection != null && selection.anchorNode != null){" +
    "            node = selection.anchorNode;" +
    "        }" +
    "        else{" +
    "            return null;" +
    "        }" +
    "    }" +
    "    do{" +
    "        if(node.nodeType == Node.ELEMENT_NODE){" +
    "            if(node.tagName.toLowerCase() == \"ul\"){" +
    "                return node;" +
    "            }" +
    "        }" +
    "        node = node.parentNode;" +
    "    }" +
    "    while(node != null);" +
    "    return null;" +
    "}" +
    "function deleteEmptyElement(node){" +
    "    if(node == null){" +
    "        var selection = window.getSelection();" +
    "        if(selection != null && selection.anchorNode != null){" +
    "            node = selection.anchorNode;" +
    "        }" +
    "    }" +
    "    if(node != null){" +
    "        deleteEmptyChildren(node);" +
    "        while(node != null){" +
    "            if(node.nodeType == Node.ELEMENT_NODE){" +
    "                var parent = node.parentNode;" +
    "                if(parent != null && node.textContent.length == 0 && " +
    "                    (node.tagName.toLowerCase() != \"td\" && node.tagName.toLowerCase() != \"div\" && node.tagName.toLowerCase() != \"figure\")){" +
    "                    parent.removeChild(node);" +
    "                    if(parent.hasChildNodes() == true){" +
    "                        break;" +
    "                    }" +
    "                    else{" +
    "                        node = parent;" +
    "                    }" +
    "                }" +
    "                else{" +
    "                    break;" +
    "                }" +
    "            }" +
    "            else{" +
    "                node = node.parentNode;" +
    "            }" +
    "        }" +
    "    }" +
    "}" +
    "function deleteEmptyChildren(node){" +
    "    if(node != null && node.hasChildNodes() == true && node.tagName.toLowerCase() != \"figure\"){" +
    "        var nodes = node.childNodes;" +
    "        for(var i=0; i<nodes.length; i++){" +
    "            if(nodes[i].nodeType == Node.ELEMENT_NODE && (nodes[i].tagName.toLowerCase() == \"figure\" || nodes[i].tagName.toLowerCase() == \"br\"))" +
    "            {" +
    "                continue;" +
    "            }" +
    "            if(nodes[i].hasChildNodes() == true){" +
    "                deleteEmptyChildren(nodes[i]);" +
    "            }" +
    "            if(nodes[i].nodeType == Node.ELEMENT_NODE){" +
    "                if(nodes[i].textContent.length == 0){" +
    "                    node.removeChild(nodes[i]);" +
    "                }" +
    "            }" +
    "        }" +
    "    }" +
    "}" +
    "function deleteBr(ids){" +
    "    for(var i=0; i<ids.length; i++){" +
    "        var phrase = document.getElementById(ids[i]);" +
    "        if(phrase != null){" +
    "            if(phrase.nextElementSibling != null && phrase.nextElementSibling.tagName.toLowerCase() == \"br\"){" +
    "                phrase.parentNode.removeChild(phrase.nextElementSibling);" +
    "            }" +
    "        }" +
    "    }" +
    "}" +
    "}";
                }
            }
            /// <summary>
            /// Returns source for editFigChildElement(param), which restyles an existing box rather
            /// than creating one. It uses the same param layout as the create script.
            /// </summary>
            protected override string GetJSSetFunc() {
                // getFirstFigure walks every ancestor of the selection anchor and keeps
                // overwriting its match, so it yields the outermost enclosing figure, not the
                // nearest. The first div descendant of that figure counts as the box only if its
                // style attribute text contains "border-". If no figure is found or that test
                // fails, the function returns null and nothing changes. On success it returns the
                // restyled div.
                return
    "function editFigChildElement(param){" +
    "var boxElement = getCurrentBox();" +
    "if (boxElement != null){" +
    "boxElement = editBoxArg(boxElement, param);" +
    "return boxElement;" +
    "}" +
    "return null;" +
    "function getCurrentBox(){" +
    "var figure = getFirstFigure(null);" +
    "if(figure == null){" +
    "return null;" +
    "}else{" +
    "var elements = figure.getElementsByTagName(\"div\");" +
    "if(elements[0] != null && elements[0].getAttribute(\"style\") != null && elements[0].getAttribute(\"style\").indexOf(\"border-\") >= 0){" +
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
    "}" +
    "while(node != null);" +
    "return figueNode;" +
    "}" +
    "}" +
    "function editBoxArg(boxElement, param) {" +
    "    boxElement.style.display =\"inline-block\";" +
    "    boxElement.style.borderStyle = param[0];" +
    "    boxElement.style.borderWidth = param[1];" +
    "    boxElement.style.borderColor = param[2];" +
    "    if(param[3] == \"\"){" +
    "        boxElement.style.paddingTop = param[4];" +
    "        boxElement.style.paddingBottom = param[5];" +
    "        boxElement.style.paddingRight = param[6];" +
    "        boxElement.style.paddingLeft = param[7];" +
    "    }" +
    "    else" +
    "    {" +
    "        boxElement.style.padding = param[3];" +
    "    }" +
    "    return boxElement;" +
    "}" +
    "}";
            }
            /// <summary>
            /// Returns source for preDeleteFigure(figure), which moves the content out of a box's
            /// divs to just before the figure, so the content stays in place when the figure is
            /// removed.
            /// </summary>
            protected override string GetJSDelFunc() {
                // The element children of every div in the figure are copied into selAry first, so
                // later moves cannot shift the collections being read. A figure with no such
                // children returns early. In document order, figure and ul elements move before
                // the figure on their own. Consecutive spans are gathered into a new p, which is
                // inserted when the tag changes away from SPAN, and once more at the end if the
                // last run was spans. Children with other tags, such as br, are not moved.
                // Example: [span, span, ul, span] becomes p(span, span), ul, p(span), in that
                // order, before the figure.
                return
    "function preDeleteFigure(figure){" +
    "var len = 0;" +
    "var divElms = figure.getElementsByTagName(\"div\");" +
    "if (divElms == null){" +
    "return;" +
    "}" +
    "for(var j=0;j<divElms.length;j++){" +
    "len = len + divElms.item(j).children.length;" +
    "}" +
    "if (len == 0){" +
    "return;" +
    "}" +
    "var selAry = new Array(len);" +
    "var idx = 0;" +
    "for(var j=0;j<divElms.length;j++){" +
    "for(var k=0;k<divElms.item(j).children.length;k++){" +
    "selAry[idx] = divElms.item(j).children.item(k);" +
    "idx ++;" +
    "}" +
    "}" +
    "var tagNm = null;" +
    "var inisw = 0;" +
    "var pElement;" +
    "for(var j=0;j<selAry.length;j++){" +
    "if (inisw == 0){" +
    "pElement = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"p\");" +
    "tagNm = selAry[j].tagName;" +
    "inisw = 1;" +
    "}" +
    "if (tagNm != selAry[j].tagName){" +
    "if (tagNm == \"SPAN\"){" +//中に文字があるのに、<p>を作ることがないように、bspanのsiblingsがないとき以外
    "figure.insertAdjacentElement(\"beforebegin\", pElement);" +
    "pElement = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"p\");" +
    "}" +
    "tagNm = selAry[j].tagName;" +
    "}" +
    "if (selAry[j].tagName == \"FIGURE\" || selAry[j].tagName == \"UL\"){" +
    "figure.insertAdjacentElement(\"beforebegin\", selAry[j]);" +
    "}" +
    "if (selAry[j].tagName == \"SPAN\"){" +
    "pElement.appendChild(selAry[j]);" +
    "}" +
    "}" +
    "if (tagNm == \"SPAN\"){" +//要素が残っていれば1文字でもpタグに入れて残す
    "figure.insertAdjacentElement(\"beforebegin\", pElement);" +
    "}" +
    "}";
            }
            /// <summary>
            /// Returns source for getFigChildInfo(params), which finds the box with the same
            /// outermost-figure and "border-" test as the set script. If there is no box it returns
            /// null. Otherwise it appends eight inline style values to the caller's array and
            /// returns that array.
            /// </summary>
            protected override string GetJSGetInfoFunc() {
                // The push order is border style, width, color, padding shorthand, then top,
                // right, bottom and left padding. This differs from editBoxArg, which reads
                // param[4..7] as top, bottom, right, left, so code that feeds these values back
                // must reorder the last four. Values come from element.style, so only inline
                // styles are reported. A side that was never set yields an empty string.
                return
    "function getFigChildInfo(params){" +
    "var box = getCurrentBox();" +
    "if (box == null){" +
    "return null;" +
    "}" +
    "else{" +
    "var borderstyle = box.style.borderStyle;" +
    "var borderwidth = box.style.borderWidth;" +
    "var bordercolor = box.style.borderColor;" +
    "var padding = box.style.padding;"+
    "var paddingtop = box.style.paddingTop;" +
    "var paddingbottom = box.style.paddingBottom;" +
    "var paddingright = box.style.paddingRight;" +
    "var paddingleft = box.style.paddingLeft;" +
    "params.push(borderstyle);" +
    "params.push(borderwidth);" +
    "params.push(bordercolor);" +
    "params.push(padding);"+
    "params.push(paddingtop);" +
    "params.push(paddingright);" +//CSS値「right」「left」「bottom」「top」はCSでHTMLのエンコードに影響し、なぜか「left」のみ「margin-left」が「mar gin-left」となり、取得できなかった。
    "params.push(paddingbottom);" +
    "params.push(paddingleft);" +
    "return params;" +
    "}" +
    "function getCurrentBox(){" +
    "var figure = getFirstFigure(null);" +
    "if(figure == null){" +
    "return null;" +
    "}else{" +
    "var elements = figure.getElementsByTagName(\"div\");" +
    "if(elements[0] != null && elements[0].getAttribute(\"style\") != null && elements[0].getAttribute(\"style\").indexOf(\"border-\") >= 0){" +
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
    "}" +
    "while(node != null);" +
    "return figueNode;" +
    "}" +
    "}" +
    "}";
            }
            /// <summary>
            /// Each figure this manager creates is a Box instance.
            /// </summary>
            protected override Figure FigureFactory() {
                return new Box();
            }
            /// <summary>
            /// Identifies this manager's figure kind as FigureEnum.Box.
            /// </summary>
            protected override FigureEnum GetFigureEnum() {
                return FigureEnum.Box;
            }
            #endregion
        }
        #endregion
        #endregion

        #region 段組
        #region JS
        protected partial class ColumnEditManager {
            /// <summary>
            /// The hosting browser whose page runs the column script.
            /// </summary>
            protected DaisyEditBrowser outer;
            /// <summary>
            /// Serializes SetColm calls against each other. A ReaderWriterLockSlim created with the
            /// default constructor does not allow recursion, so calling SetColm again on a thread
            /// that already holds the lock throws instead of deadlocking.
            /// </summary>
            protected System.Threading.ReaderWriterLockSlim slimLock;
            /// <summary>
            /// Keeps the hosting browser and creates the lock. The instance must not call into the
            /// page until outer is set here.
            /// </summary>
            public ColumnEditManager(DaisyEditBrowser outer) {
                this.outer = outer;
                slimLock = new System.Threading.ReaderWriterLockSlim();
            }
            /// <summary>
            /// Sets the class attribute of the section that contains the selection anchor to the
            /// style string for the given column value. It returns the script's result, or false
            /// when the built function cannot be obtained.
            /// </summary>
            public bool SetColm(ColumnEnum column) {
                // The write lock is held for the whole build-and-call sequence, so two calls
                // cannot interleave their page work.
                slimLock.EnterWriteLock();
                // The try/finally releases the lock even when the script throws or the result
                // conversion fails, so later calls are not blocked forever.
                try {
                    // The JavaScript Function constructor compiles the body text into a function
                    // with one parameter, column, and the page hands that function object back.
                    // The body climbs from the selection anchor to the nearest section element. If
                    // it finds one, it sets its class. The result is true whether or not a section
                    // was found.
                    dynamic func = (JSObject)outer.ExecuteJavascriptWithResult(
                          "new Function('column',"
                        + "'var section = getCurrentSection(null);'"
                        + "+ 'if(section != null){'"
                        + "+ 'section.setAttribute(\"class\", column);'"
                        + "+ '}'"
                        + "+ 'return true;'"
                        + "+ 'function getCurrentSection(node){'"
                        + "+ 'if(node == null){'"
                        + "+ 'var selection = window.getSelection();'"
                        + "+ 'if(selection != null && selection.anchorNode != null){'"
                        + "+ 'node = selection.anchorNode;'"
                        + "+ '}'"
                        + "+ '}'"
                        + "+ 'do{'"
                        + "+ 'if(node.nodeType == Node.ELEMENT_NODE){'"
                        + "+ 'if(node.tagName.toLowerCase() == \"section\"){'"
                        + "+ 'return node;'"
                        + "+ '}'"
                        + "+ '}'"
                        + "+ 'node = node.parentNode;'"
                        + "+ '} while(node != null);'"
                        + "+ 'return null;'"
                        + "+ '}'"
                        + "')");
                    // Disposes the JSObject wrapper when the block ends, on both the return paths
                    // inside it and the fall-through path.
                    using (func) {
                        // A null result means no function object came back, so SetColm skips the
                        // call and returns false.
                        if (func != null) {
                            List<JSValue> vals = new List<JSValue>();

                            // The column value becomes the class string through
                            // StyleAttribute.GetStyle. That string is the only argument the page
                            // function receives.
                            string style = StyleAttribute.GetStyle(column);
                            vals.Add(style);

                            // The arguments go to the dynamic call as a JSValue array, matching
                            // the single column parameter of the built function.
                            JSValue[] param = vals.ToArray();

                            // The dynamic invocation runs the page function. Its result is
                            // converted to bool because SetColm returns bool, so a successful run
                            // yields true.
                            return func(param);
                        }
                    }
                    // Reached only when the built function came back null.
                    return false;
                } finally {
                    // Paired with EnterWriteLock above. It runs after the returned value has been
                    // computed, so the lock covers the page call.
                    slimLock.ExitWriteLock();
                }
            }
        }
        #endregion
        #endregion
    }
}
