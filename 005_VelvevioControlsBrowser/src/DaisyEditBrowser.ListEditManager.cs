/*
 * Turns phrases in the page into items of a new `ul` list by running one large JavaScript Function
 * through the owning browser. SetItemization converts the itemization value into a list-style-type
 * string, then calls the script with the anchor phrase id and that style. The script takes the
 * phrase spans in a non-collapsed selection, or else only the given id. It removes `br` elements
 * that directly follow those spans, splits their paragraph so the list can be inserted at the
 * right place, and moves each span into an `li`. Elements left empty by the moves are then
 * removed. Calls are made under the read side of a ReaderWriterLockSlim that each instance owns.
 */
using Awesomium.Core;
using System;
using System.Collections.Generic;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser
    {
        protected partial class ListEditManager
        {
            /// <summary>
            /// The browser whose page the scripts run against; it is set once by the constructor.
            /// </summary>
            protected DaisyEditBrowser outer;
            /// <summary>
            /// SetItemization holds only the read side of this lock, so several SetItemization
            /// calls can overlap; they exclude only code that takes the write side.
            /// </summary>
            protected System.Threading.ReaderWriterLockSlim slimLock;

            public ListEditManager(DaisyEditBrowser outer)
            {
                this.outer = outer;
                this.slimLock = new System.Threading.ReaderWriterLockSlim();
            }

            /// <summary>
            /// Returns the script's answer, which is true once the list has been built. It also
            /// returns true if the script object could not be created. The lock is held for the
            /// whole page call and released in finally, even when the call or the style parsing
            /// throws.
            /// </summary>
            public bool SetItemization(string id, ListEnum itemization)
            {
                slimLock.EnterReadLock();
                try
                {
                    // Takes parameters id and param, where param[0] is the list-style-type.
                    // Selected span ids, collected in document order from a clone of the range,
                    // take priority over id. The list position is chosen in one of three ways:
                    // before the li that already holds the phrase; before the phrase's own
                    // paragraph after divedParagraph has split it twice; or directly before the
                    // phrase. Example: p[t1 t2 t3] with id t2 splits into p[t1], p[t2], p[t3]; the
                    // ul goes before p[t2] and t2 moves into an li. Inside the loop,
                    // deleteEmptyElement(list.nextElementSibling) then removes the emptied p,
                    // leaving p[t1], ul>li>t2, p[t3]. A split happens only when another phrase
                    // span exists on that side, so a phrase with no neighbours is not split. An li
                    // that already holds a phrase is moved into the new list whole.
                    // deleteEmptyElement climbs and removes ancestors whose text is now empty, but
                    // never td, div or figure elements. The caret ends at the end of the first
                    // phrase.
                    dynamic jsObject = (JSObject)outer.ExecuteJavascriptWithResult("new Function('id', 'param'," +
                        "'var list = createListElement();" +
                        "var ids = getSelectionPhraseId();" +
                        "if(ids == null || ids.length == 0){" +
                            "ids = new Array();" +
                            "ids.push(id);" +
                        "}" +
                        "deleteBr(ids);" +
                        "var phrase = document.getElementById(id);" +
                        "if(phrase != null){" +
                            "if(phrase.parentNode.tagName.toLowerCase() == \"li\"){" +
                                "phrase = phrase.parentNode;" +
                                "phrase.insertAdjacentElement(\"beforebegin\", list);" +
                            "}else if(getCurrentParagraph(phrase) != null){" +
                                "divedParagraph(phrase, true);" +
                                "divedParagraph(phrase, false);" +
                                "var para = getCurrentParagraph(phrase);" +
                                "para.insertAdjacentElement(\"beforebegin\", list);" +
                                "deleteEmptyElement(para);" +
                            "}else{" +
                                "phrase.insertAdjacentElement(\"beforebegin\", list);" +
                            "}" +
                        "}" +
                        "for(var i= 0; i < ids.length; i++){" +
                            "var phrase = document.getElementById(ids[i]);" +
                            "var listchild = null;" +
                            "if(phrase != null){" +
                                "if(phrase.parentNode.tagName.toLowerCase() == \"li\"){" +
                                    "listchild = phrase.parentNode;" +
                                "}else{" +
                                    "listchild = createListChildElement(param, ids[i]);" +
                                "}" +
                            "}" +
                            "if(listchild != null){" +
                                "list.appendChild(listchild);" +
                            "}" +
                            "deleteEmptyElement(list.nextElementSibling);" +
                        "}" +
                        "moveCaretId(ids[0], -1);" +
                        "return true;" +

                        "function divedParagraph(phrase, before){" +
                            "var endphrase = null;" +
                            "var startphrase = null;" +
                            "if(before == true){" +
                                "startphrase = phrase;" +
                                "while(phrase.previousSibling != null){" +
                                    "if(isPhraseNode(phrase.previousSibling) == true){" +
                                        "endphrase = phrase.previousSibling;" +
                                        "break;" +
                                    "}else{" +
                                        "phrase = phrase.previousSibling;" +
                                    "}" +
                                "}" +
                            "}else{" +
                                "endphrase = phrase;" +
                                "while(phrase.nextSibling != null){" +
                                    "if(isPhraseNode(phrase.nextSibling) == true){" +
                                        "startphrase = phrase.nextSibling;" +
                                        "break;" +
                                    "}else{" +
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

                        "function createListElement(){" +
                            "var element = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"ul\");" +
                            "element.style.listStyleType = param[0];" +
                            "return element;" +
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

                        "function createListChildElement(param, id){" +
                            "var element = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"li\");" +
                            "if (id != null){" +
                                "var node = document.getElementById(id);" +
                                "if(node != null){" +
                                    "element.appendChild(node);" +
                                "}" +
                            "}" +
                            "return element;" +
                        "}" +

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
                        "}" +

                        "function deleteBr(ids){" +
                            "for(var i=0; i<ids.length; i++){" +
                                "var phrase = document.getElementById(ids[i]);" +
                                "if(phrase != null){" +
                                    "if(phrase.nextElementSibling != null && phrase.nextElementSibling.tagName.toLowerCase() == \"br\"){" +
                                        "phrase.parentNode.removeChild(phrase.nextElementSibling);" +
                                    "}" +
                                "}" +
                            "}" +
                        "}" +

                        "function deleteEmptyElement(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                            "}" +
                            "if(node != null){" +
                                "deleteEmptyChildren(node);" +
                                "while(node != null){" +
                                    "if(node.nodeType == Node.ELEMENT_NODE){" +
                                        "var parent = node.parentNode;" +
                                        "if(parent != null && node.textContent.length == 0 && (node.tagName.toLowerCase() != \"td\" && node.tagName.toLowerCase() != \"div\" && node.tagName.toLowerCase() != \"figure\")){" +
                                            "parent.removeChild(node);" +
                                            "if(parent.hasChildNodes() == true){" +
                                                "break;" +
                                            "}else{" +
                                                "node = parent;" +
                                            "}" +
                                        "}else{" +
                                            "break;" +
                                        "}" +
                                    "}else{" +
                                        "node = node.parentNode;" +
                                    "}" +
                                "}" +
                            "}" +
                        "}" +

                        "function deleteEmptyChildren(node){" +
                            "if(node != null && node.hasChildNodes() == true && node.tagName.toLowerCase() != \"figure\"){" +
                                "var nodes = node.childNodes;" +
                                "for(var i=0; i<nodes.length; i++){" +
                                    "if(nodes[i].nodeType == Node.ELEMENT_NODE && (nodes[i].tagName.toLowerCase() == \"figure\" || nodes[i].tagName.toLowerCase() == \"br\")){" +
                                        "continue;" +
                                    "}" +
                                    "if(nodes[i].hasChildNodes() == true){" +
                                        "deleteEmptyChildren(nodes[i]);" +
                                    "}" +
                                    "if(nodes[i].nodeType == Node.ELEMENT_NODE){" +
                                        "if(nodes[i].textContent.length == 0){" +
                                            "node.removeChild(nodes[i]);" +
                                        "}" +
                                    "}" +
                                "}" +
                            "}" +
                        "}" +

                        "')");
                    using (jsObject)
                    {
                        if (jsObject != null)
                        {
                            // Builds the param array the script reads as param[0].
                            List<JSValue> style = new List<JSValue>();
                            // Keeps the text between the first ':' and the following ';'. For a
                            // string shaped like "name: value;", the split gives ["name", "
                            // value", ""] and Trim leaves "value". A string with neither separator
                            // has no element 1, so the indexing throws.
                            String[] styleBuf = StyleAttribute.GetStyle(itemization).Split(new char[] { ':', ';' });
                            style.Add(styleBuf[1].Trim());

                            JSValue[] styles = style.ToArray();

                            // Passes the C# string id and the JSValue array, then casts the
                            // script's return value to bool.
                            return (bool)jsObject(id, styles);
                        }
                    }
                    // This result is reached only when the script object was null, and it still
                    // reports true.
                    return true;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
        }
    }
}
