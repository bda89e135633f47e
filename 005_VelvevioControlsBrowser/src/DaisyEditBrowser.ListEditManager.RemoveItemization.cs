/*
 * Turns the bulleted list that holds the caret back into plain content by running one script in
 * the hosted page through Awesomium. RemoveItemization builds a JavaScript function from a string,
 * calls it with an element id and returns the script's boolean result, holding slimLock in read
 * mode throughout. The script finds the nearest ul above the selection anchor and moves its
 * children out in front of it. Item contents are gathered into a new p element, or are placed
 * straight into the parent when the list sits inside a figure. Any non-li child, and every child
 * when the list is nested in another ul, is moved as it is after the pending p is flushed. The
 * script then removes the ul and puts the caret at the end of the element whose id was passed.
 */
using Awesomium.Core;
using System.Runtime.CompilerServices;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser
    {
        protected partial class ListEditManager
        {
            /// <summary>
            /// Returns false only when the script finds no ul around the selection. It returns true
            /// when the list was unwrapped, and also when the script object comes back null, in
            /// which case nothing runs.
            /// </summary>
            public bool RemoveItemization(string id)
            {
                // The lock is freed in the finally block, so it is released even if the script or
                // the dynamic call throws.
                this.slimLock.EnterReadLock();
                try
                {
                    // Inside the script, index is the ul's position among its parent's children.
                    // Every insert goes before parent.childNodes[index], so the node just inserted
                    // takes that slot and pushes earlier ones and the ul to the right. Walking
                    // items and their children from last to first therefore keeps document order.
                    // Example: a ul holding li(span a) and li(span b), not inside a figure or
                    // another ul, becomes a single p(span a, span b) where the ul was. Text nodes
                    // are skipped and never moved.
                    dynamic funcJs = (JSObject)this.outer.ExecuteJavascriptWithResult(
                        "new Function('id'," +
                        "'var ulnode = getCurrentList(null);" +
                        "if(ulnode == null){" +
                            "return false;" +
                        "}" +
                        "var parent = ulnode.parentNode;" +
                        "var index = 0;" +
                        "for(var i=0; i<parent.childNodes.length; i++){" +
                            "if(ulnode == parent.childNodes[i]){" +
                                "index = i;" +
                            "}" +
                        "}" +
                        "var pElem = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"p\");" +
                        "var linode = ulnode.childNodes;" +
                        "for(var i=linode.length -1; 0<=i; i--){" +
                            "if(linode[i].nodeType == Node.TEXT_NODE){" +
                                "continue;" +
                            "}" +
                            "if(linode[i].tagName.toLowerCase() == \"li\" && getCurrentList(parent) == null){" +
                                "if(getCurrentFigure(ulnode) == null){" +
                                    "for(var j=linode[i].childNodes.length -1; 0<=j; j--){" +
                                        "if(linode[i].childNodes[j].nodeType == Node.TEXT_NODE){" +
                                            "continue;" +
                                        "}" +
                                        "pElem.insertAdjacentElement(\"afterbegin\", linode[i].childNodes[j]);" +
                                    "}" +
                                "}else{" +
                                    "for(var j=linode[i].childNodes.length -1; 0<=j; j--){" +
                                        "if(linode[i].childNodes[j].nodeType == Node.TEXT_NODE){" +
                                            "continue;" +
                                        "}" +
                                        "parent.insertBefore(linode[i].childNodes[j], parent.childNodes[index]);" +
                                    "}" +
                                "}" +
                            "}else{" +
                                "if(0 < pElem.childNodes.length){" +
                                    "parent.insertBefore(pElem, parent.childNodes[index]);" +
                                    "pElem = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"p\");" +
                                "}" +
                                "parent.insertBefore(linode[i], parent.childNodes[index]);" +
                            "}" +
                        "}" +
                        "if(0 < pElem.childNodes.length){" +
                            "parent.insertBefore(pElem, parent.childNodes[index]);" +
                        "}" +
                        "parent.removeChild(ulnode);" +
                        "moveCaretId(id, -1);" +
                        "return true;" +
                        "function getCurrentList(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}else{" +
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
                            "}while(node != null);" +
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
                            "}while(node != null);" +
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
                        "}')");
                    // The script object is disposed after the call. A null value is allowed by
                    // using, and the check below skips the call in that case.
                    using (funcJs)
                    {
                        if (funcJs != null)
                        {
                            // The script's boolean comes back through the dynamic result.
                            return funcJs(id);
                        }
                    }
                    // Reached only when the script object was null.
                    return true;
                }
                finally
                {
                    this.slimLock.ExitReadLock();
                }
            }
        }
    }
}
