/*
 * Marks and unmarks paragraph groups in the hosted page's document by running JavaScript through
 * Awesomium. Each public method compiles a script with new Function, calls it once and disposes
 * the script object. The instance's ReaderWriterLockSlim is held around each call: write mode for
 * the two methods that change the DOM, read mode for the query. SetParagraph splits the enclosing
 * p at a given phrase span and tags that span with class group, and DeleteParagraph only strips
 * that class again. GetParagraph reports the first id-bearing span in the paragraph holding the
 * caret, where a phrase means a span with a non-empty id.
 */
using Awesomium.Core;
using System.Runtime.CompilerServices;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser
    {
        protected partial class ParagraphEditManager
        {
            /// <summary>
            /// This is the owning browser, and every script runs through its
            /// ExecuteJavascriptWithResult.
            /// </summary>
            protected DaisyEditBrowser outer;
            /// <summary>
            /// The lock is created per manager in the constructor, so it orders calls on this
            /// instance only, not across managers.
            /// </summary>
            protected System.Threading.ReaderWriterLockSlim slimLock;

            public ParagraphEditManager(DaisyEditBrowser outer)
            {
                this.outer = outer;
                this.slimLock = new System.Threading.ReaderWriterLockSlim();
            }

            /// <summary>
            /// Always returns true, whether or not the element exists or the paragraph could be
            /// split. A split needs a phrase span earlier in the same parent p.
            /// </summary>
            public bool SetParagraph(string id)
            {
                this.slimLock.EnterWriteLock();
                try
                {
                    // divedParagraph, called with before set to true, walks back from the element
                    // over non-phrase siblings until it meets a phrase. If their parent is a p, it
                    // inserts an empty p after it and moves the element and every later sibling
                    // there. Example: for p(span a, text, span b) and id b, the walk stops at span
                    // a and movenode is the text node. Span b and any later nodes move to the new
                    // p while the text stays. With no earlier phrase, or a parent that is not p,
                    // nothing moves but the class is still set.
                    dynamic funcJs = (JSObject)this.outer.ExecuteJavascriptWithResult(
                        "new Function('id'," +
                        "'var element = document.getElementById(id);" +
                        "if(element != null){" +
                            "divedParagraph(element, true);" +
                            "element.setAttribute(\"class\", \"group\");" +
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
                        "}')");
                    using (funcJs)
                    {
                        // The id is wrapped in a JSValue for the call, and the script's return
                        // value is ignored.
                        funcJs(new JSValue(id));
                    }
                    return true;
                }
                finally
                {
                    this.slimLock.ExitWriteLock();
                }
            }


            /// <summary>
            /// Only removes the class attribute from the element with that id; any split made by
            /// SetParagraph stays as it is. Returns true even when no such element exists.
            /// </summary>
            public bool DeleteParagraph(string id)
            {
                this.slimLock.EnterWriteLock();
                try
                {
                    dynamic funcJs = (JSObject)this.outer.ExecuteJavascriptWithResult(
                        "new Function('id'," +
                        "'var element = document.getElementById(id);" +
                        "if(element != null){" +
                            "if (element.getAttribute(\"class\") != null){" +
                                "element.removeAttribute(\"class\");" +
                            "}" +
                        "}')");
                    using (funcJs)
                    {
                        funcJs(new JSValue(id));
                    }
                    return true;
                }
                finally
                {
                    this.slimLock.ExitWriteLock();
                }
            }


            /// <summary>
            /// Returns the id of the first span with a non-empty id inside the nearest p at or
            /// above the selection anchor. Returns null when there is no selection, no such p or no
            /// such span.
            /// </summary>
            public string GetParagraph()
            {
                this.slimLock.EnterReadLock();
                try
                {
                    // getCurrentParagraph starts at the anchor node itself, which may be a text
                    // node, and climbs through parent links. The span search uses
                    // getElementsByTagName, so it checks all descendant spans in document order,
                    // not just direct children.
                    dynamic funcJs = (JSObject)this.outer.ExecuteJavascriptWithResult(
                        "new Function(" +
                        "'var paragraph = getCurrentParagraph(null);" +
                        "if(paragraph != null){" +
                            "var phrase = paragraph.getElementsByTagName(\"span\");" +
                            "for(var i=0; i<phrase.length; i++){" +
                                "if(phrase[i].id != null && 0 < phrase[i].id.length){" +
                                    "return phrase[i].id;" +
                                "}" +
                            "}" +
                        "}" +
                        "return null;" +
                        "function getCurrentParagraph(node){" +
                            "if(node == null){" +
                                "var selection = window.getSelection();" +
                                "if(selection != null && selection.anchorNode != null){" +
                                    "node = selection.anchorNode;" +
                                "}" +
                            "}" +
                            "while(node != null){" +
                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                    "if(node.tagName.toLowerCase() == \"p\"){" +
                                        "return node;" +
                                    "}" +
                                "}" +
                                "node = node.parentNode;" +
                            "}" +
                            "return null;" +
                        "}')");
                    using (funcJs)
                    {
                        var value = funcJs();
                        // A null result maps straight to null, and anything else is cast to
                        // string.
                        if (value != null)
                        {
                            return (string)value;
                        }
                        return null;
                    }
                }
                finally
                {
                    this.slimLock.ExitReadLock();
                }
            }
        }
    }
}
