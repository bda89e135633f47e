/*
 * Changes the type of one phrase, a DOM element found by id in the page shown by outer, while the
 * write lock of slimLock is held. It does this by building JavaScript as a new Function and
 * calling it with the id and values from C#. The requested type picks the path. A type in the
 * skippable range gets its epub:type and class from GetJSParam and may be moved out of or into a
 * paragraph. Phrase strips those attributes and rewraps the element. Any other value is read as a
 * heading level, and the heading and its surrounding sections are rebuilt. Each script carries its
 * own copies of the helper functions, so the scripts share nothing but the page's DOM. The
 * original type matters only inside the skippable path, where it picks between two scripts.
 */
using System;
using Awesomium.Core;
using System.Windows;
using System.Web;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        #region PhraseEditManager
        protected partial class PhraseEditManager
        {
            #region Methods
            /// <summary>
            /// Replace phrase type.
            /// </summary>
            /// <param name="id">Target phrase ID.</param>
            /// <param name="phraseTypeEnum">To be changed phrase type.</param>
            /// <param name="orgPhraseType">Original phrase type.</param>
            /// <returns>
            /// TRUE if success, else FALSE.
            /// </returns>
            public bool ChangePhraseType(string id, PhraseTypeEnum phraseTypeEnum, PhraseTypeEnum orgPhraseType)
            {
                // The write lock is taken before the try, so the finally only runs ExitWriteLock
                // once the lock is actually held. It stays held while every script below rewrites
                // the page, so no other holder of the same lock can enter during the change.
                this.slimLock.EnterWriteLock();

                // Everything after the lock is inside this try. An exception thrown from a script
                // call, or from int.Parse in the heading branch, still reaches the finally and
                // releases the write lock before it propagates to the caller.
                try
                {
                    // No path below assigns false to this flag. The method therefore returns true
                    // whenever it finishes without an exception, including when no element has the
                    // given id or the script leaves the DOM unchanged.
                    bool chaned = true;

                    // Enum values PageNormal (40) to Linenum (48) inclusive are the skippable types sent to
                    // the scripts through GetJSParam. The scripts read param[0] as the epub:type value and
                    // param[1] as the class. Renumbering the enum changes which types take this
                    // branch. Phrase is handled next, and every other value is treated as a
                    // heading.
                    if ((PhraseTypeEnum.PageNormal <= phraseTypeEnum) && (phraseTypeEnum <= PhraseTypeEnum.Linenum))
                    {
                        // Cnange phrase type.
                        var param = this.GetJSParam(phraseTypeEnum);

                        // The original type only decides which of two scripts runs. Both scripts
                        // look the element up again by id and classify it with their own
                        // getPhraseType, so the current DOM decides whether anything changes. The
                        // first script acts only when the element classifies as Phrase. The second
                        // also accepts Skippable and treats an element that already had its own
                        // epub:type differently. In each script the helper functions are declared
                        // after the main statements in the same Function body; JavaScript function
                        // hoisting makes them callable from the top.
                        if (orgPhraseType == PhraseTypeEnum.Phrase)
                        {
                            // Script for turning a plain phrase into a skippable type. It sets
                            // epub:type to param[0] and class to param[1], then stops if the
                            // element sits directly in a td or div, or if the new type is
                            // pagebreak, help or noteref, which stay inline. Otherwise, when the
                            // parent is a p, it splits the paragraph on both sides of the element
                            // and unwraps the part holding it. Example: a p holding spans a, b, c,
                            // with b targeted, becomes p(a), p(b), p(c), then p(a), b, p(c).
                            // Setting outerHTML reparses that markup, so older references to those
                            // nodes go stale; the script uses none afterwards.
                            using (dynamic func = (JSObject)outer.ExecuteJavascriptWithResult
                                (@"new Function('id', 'param',
                                  'var phraseType = getPhraseType(id);" +
                                   "if(phraseType != null){" +
                                     "var paragrah = null;" +
                                     "var element = phraseType[0];" +
                                     "if(element != null && phraseType[1] == \"Phrase\"){" +
                                       "element.setAttribute(\"epub:type\", param[0]);" +
                                       "element.setAttribute(\"class\", param[1]);" +
                                       "if(element.parentElement.tagName.toLowerCase() == \"td\" || " +
                                          "element.parentElement.tagName.toLowerCase() == \"div\"){" +
                                          "return;" +
                                       "}" +
                                       "if(param[0] == \"pagebreak\" || param[0] == \"help\" || param[0] == \"noteref\"){" +
                                          "return;" +
                                       "}" +
                                       "var parent = element.parentElement;" +
                                       "if (parent != null && isParagraphNode(parent) == true){" +
                                         "divedParagraph(element, true);" +
                                         "divedParagraph(element, false);" +
                                         "parent = element.parentElement;" +
                                         "parent.outerHTML = parent.innerHTML;" +
                                       "}" +
                                     "}" +
                                   "}" +
                                   "function getPhraseType(id){" +
                                      "var element = document.getElementById(id);" +
                                      "var type = \"\";" +
                                      "var level = 0;" +
                                      "if(element != null){" +
                                        "if (isHeadingPhrase(element) == true){" +
                                          "level = element.parentNode.tagName.toLowerCase().replace(\"h\",\"\");" +
                                          "type = \"Heading\" + level;" +
                                        "}else if(isSkippablePhrase(element) == true){" +
                                          "type = \"Skippable\";" +
                                        "}else if(isFigcaptionPhrase(element) == true) {" +
                                          "type = \"Figcaption\";" +
                                        "}else if(element.tagName.toLowerCase() == \"img\"){" +
                                          "type = \"Img\";" +
                                        "}else{" +
                                          "type = \"Phrase\";" +
                                        "}" +
                                        "return [element, type, level];" +
                                      "}" +
                                      "return null;" +
                                   "}" +
                                   "function isHeadingPhrase(node){" +
                                      "if(node == null){" +
                                        "node = getCurrentPhrase();" +
                                        "if(node == null){" +
                                          "return false;" +
                                        "}" +
                                      "}" +
                                      "do{" +
                                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                                          "if(node.tagName.match(/^(h|H)[1-6]$/) != null){" +
                                            "return true;" +
                                          "}" +
                                        "}" +
                                        "node = node.parentNode;" +
                                      "} while(node != null);" +
                                      "return false;" +
                                   "}" +
                                   "function isSkippablePhrase(node){" +
                                      "if(node == null){" +
                                        "node = getCurrentPhrase();" +
                                      "}" +
                                      "do{" +
                                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                                          "if(node.tagName.toLowerCase() == \"span\" && node.getAttribute(\"epub:type\") != null){" +
                                            "return true;" +
                                         "}" +
                                        "}" +
                                        "node = node.parentNode;" +
                                      "} while(node != null);" +
                                      "return false;" +
                                   "}" +
                                   "function isFigcaptionPhrase(node){" +
                                     "if(node == null){" +
                                       "var selection = window.getSelection();" +
                                       "if(selection == null){" +
                                         "return false;" +
                                       "}else{" +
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
                                       "if(beforeparag.nodeType == Node.ELEMENT_NODE && " +
                                         "beforeparag.tagName.toLowerCase() == \"p\"){" +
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
                                   "}"  +
                                   "function isPhraseNode(node){" +
                                    "if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                                      "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                        "return true;" +
                                      "}" +
                                    "}" +
                                    "return false;" +
                                   "}" +
                                   "function createParagraph(element){" +
                                   "element.insertAdjacentHTML(\"beforebegin\", \"<p/>\");" +
                                   "var paragraph = element.previousSibling;" +
                                   "element.parentNode.removeChild(element);" +
                                   "paragraph.appendChild(element);" +
                                   "while(paragraph.previousSibling != null){" +
                                     "var node = paragraph.previousSibling;" +
                                     "if(node.nodeType == Node.ELEMENT_NODE && " +
                                       "node.tagName.match(/^(h[1-6]|p|figure|span)$/i) != null){" +
                                       "break;" +
                                     "}else{" +
                                       "node.parentNode.removeChild(node);" +
                                       "paragraph.insertAdjacentElement(\"afterBegin\", node);" +
                                     "}" +
                                   "}" +
                                   "while(paragraph.nextSibling != null){" +
                                     "var node = paragraph.nextSibling;" +
                                     "if(node.nodeType == Node.ELEMENT_NODE && " +
                                       "node.tagName.match(/^(h[1-6]|p|figure|span)$/i) != null){" +
                                       "break;" +
                                     "}else{" +
                                       "node.parentNode.removeChild(node);" +
                                       "paragraph.appendChild(node);" +
                                     "}" +
                                   "}" +
                                   "return paragraph;" +
                                   "}" +
                                   "function isParagraphNode(node){" +
                                      "if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                                        "if(node.tagName.toLowerCase() == \"p\"){" +
                                          "return true;" +
                                        "}" +
                                      "}" +
                                      "return false;" +
                                   "}" +
                                   "function joinParagraph(para1, para2){" +
                                     "if(para1.nextSibling == para2 || para2.nextSibling == para1){" +
                                       "if(para2.nextSibling == para1){" +
                                         "var node = para1;" +
                                         "para1 = para2;" +
                                         "para2 = node;" +
                                       "}" +
                                       "while(para2.firstChild != null){" +
                                         "var node = para2.firstChild;" +
                                         "para2.removeChild(node);" +
                                         "para1.appendChild(node);" +
                                       "}" +
                                     "para2.parentNode.removeChild(para2);" +
                                   "}" +
                                   "}')"))
                            {
                                // The cast result is used through dynamic, so calling func invokes
                                // the JavaScript function object, and the call is made only when
                                // an object came back. The using block disposes that JSObject
                                // afterwards. Inside the script, getPhraseType returns [element,
                                // type, level], or null when no element has the id. It tests in
                                // order: an h1 to h6 on the element or any ancestor gives Heading
                                // plus the level taken from the parent's tag name; otherwise a
                                // span with epub:type on that chain gives Skippable; otherwise a
                                // figcaption ancestor gives Figcaption; otherwise an img gives
                                // Img; otherwise Phrase.
                                if (func != null)
                                {
                                    // The scripts index param as param[0] for the epub:type value
                                    // and param[1] for the class. divedParagraph(element, true)
                                    // looks backwards through the element's siblings for the
                                    // nearest span with a non-empty id. If there is one and their
                                    // parent is a p, it inserts an empty p after that paragraph
                                    // and moves the element and everything after it into the new
                                    // one. The false form looks forwards and moves only what
                                    // follows the element. Where a side has no such span, that
                                    // side is not split, so the later unwrap also releases the
                                    // neighbouring nodes on that side.
                                    func(id, param);
                                }
                            }
                        }
                        else
                        {
                            // Script used when the original type is not Phrase. It acts on a
                            // Phrase or Skippable element, reads the element's own epub:type
                            // before overwriting epub:type and class, and stops when there was
                            // none or the parent is a td or div. So only an element that already
                            // carried a type is moved. Inside a p, pagebreak, help and noteref are
                            // left in place, and other types split and unwrap the paragraph as in
                            // the first script. Outside a p, linenum, note, annotation and sidebar
                            // are left in place, and pagebreak, help and noteref are pulled into a
                            // paragraph.
                            using (dynamic func = (JSObject)outer.ExecuteJavascriptWithResult
                                (@"new Function('id', 'param',
                                  'var phraseType = getPhraseType(id);" +
                                   "if(phraseType != null){" +
                                     "var paragrah = null;" +
                                     "var element = phraseType[0];" +
                                     "if(element != null && (phraseType[1] == \"Phrase\" || phraseType[1] == \"Skippable\")){" +
                                       "var type = element.getAttribute(\"epub:type\");" +
                                       "element.setAttribute(\"epub:type\", param[0]);" +
                                       "element.setAttribute(\"class\", param[1]);" +
                                       "if(type == null || element.parentElement.tagName.toLowerCase() == \"td\" || " +
                                          "element.parentElement.tagName.toLowerCase() == \"div\"){" +
                                          "return;" +
                                       "}" +
                                       "if(element.parentElement.tagName.toLowerCase() == \"p\"){" +
                                         "if(param[0] == \"pagebreak\" || param[0] == \"help\" || param[0] == \"noteref\"){" +
                                            "return;" +
                                         "}" +
                                       "}else{" +
                                         "if(param[0] == \"linenum\" || param[0] == \"note\" || param[0] == \"annotation\" || param[0] == \"sidebar\"){" +
                                            "return;" +
                                         "}" +
                                       "}" +
                                       "if ((param[0] == \"pagebreak\") || (param[0] == \"help\") || (param[0] == \"noteref\")){" +
                                         "var parent = element.parentNode;" +
                                         "var prev = element.previousSibling;" +
                                         "var next = element.nextSibling;" +
                                         "if (prev != null && isParagraphNode(prev) == true){" +
                                           "prev.insertAdjacentHTML(\"beforeend\", element.outerHTML);" +
                                           "parent.removeChild(element);" +
                                           "if (next != null && isParagraphNode(next) == true){" +
                                             "joinParagraph(prev, next);" +
                                           "}" +
                                         "}else if (next != null && isParagraphNode(next) == true){" +
                                           "next.insertAdjacentHTML(\"afterbegin\", element.outerHTML);" +
                                           "parent.removeChild(element);" +
                                         "}else{" +
                                           "createParagraph(element);" +
                                         "}" +
                                       "}else{" +
                                         "var parent = element.parentElement;" +
                                         "if (parent != null && isParagraphNode(parent) == true){" +
                                           "divedParagraph(element, true);" +
                                           "divedParagraph(element, false);" +
                                           "parent = element.parentElement;" +
                                           "parent.outerHTML = parent.innerHTML;" +
                                         "}" +
                                       "}" +
                                     "}" +
                                   "}" +
                                   "function getPhraseType(id){" +
                                      "var element = document.getElementById(id);" +
                                      "var type = \"\";" +
                                      "var level = 0;" +
                                      "if(element != null){" +
                                        "if (isHeadingPhrase(element) == true){" +
                                          "level = element.parentNode.tagName.toLowerCase().replace(\"h\",\"\");" +
                                          "type = \"Heading\" + level;" +
                                        "}else if(isSkippablePhrase(element) == true){" +
                                          "type = \"Skippable\";" +
                                        "}else if(isFigcaptionPhrase(element) == true) {" +
                                          "type = \"Figcaption\";" +
                                        "}else if(element.tagName.toLowerCase() == \"img\"){" +
                                          "type = \"Img\";" +
                                        "}else{" +
                                          "type = \"Phrase\";" +
                                        "}" +
                                        "return [element, type, level];" +
                                      "}" +
                                      "return null;" +
                                   "}" +
                                   "function isHeadingPhrase(node){" +
                                      "if(node == null){" +
                                        "node = getCurrentPhrase();" +
                                        "if(node == null){" +
                                          "return false;" +
                                        "}" +
                                      "}" +
                                      "do{" +
                                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                                          "if(node.tagName.match(/^(h|H)[1-6]$/) != null){" +
                                            "return true;" +
                                          "}" +
                                        "}" +
                                        "node = node.parentNode;" +
                                      "} while(node != null);" +
                                      "return false;" +
                                   "}" +
                                   "function isSkippablePhrase(node){" +
                                      "if(node == null){" +
                                        "node = getCurrentPhrase();" +
                                      "}" +
                                      "do{" +
                                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                                          "if(node.tagName.toLowerCase() == \"span\" && node.getAttribute(\"epub:type\") != null){" +
                                            "return true;" +
                                         "}" +
                                        "}" +
                                        "node = node.parentNode;" +
                                      "} while(node != null);" +
                                      "return false;" +
                                   "}" +
                                   "function isFigcaptionPhrase(node){" +
                                     "if(node == null){" +
                                       "var selection = window.getSelection();" +
                                       "if(selection == null){" +
                                         "return false;" +
                                       "}else{" +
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
                                       "if(beforeparag.nodeType == Node.ELEMENT_NODE && " +
                                         "beforeparag.tagName.toLowerCase() == \"p\"){" +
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
                                   "}"  +
                                   "function isPhraseNode(node){" +
                                    "if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                                      "if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                        "return true;" +
                                      "}" +
                                    "}" +
                                    "return false;" +
                                   "}" +
                                   "function createParagraph(element){" +
                                   "element.insertAdjacentHTML(\"beforebegin\", \"<p/>\");" +
                                   "var paragraph = element.previousSibling;" +
                                   "element.parentNode.removeChild(element);" +
                                   "paragraph.appendChild(element);" +
                                   "while(paragraph.previousSibling != null){" +
                                     "var node = paragraph.previousSibling;" +
                                     "if(node.nodeType == Node.ELEMENT_NODE && " +
                                       "node.tagName.match(/^(h[1-6]|p|figure|span)$/i) != null){" +
                                       "break;" +
                                     "}else{" +
                                       "node.parentNode.removeChild(node);" +
                                       "paragraph.insertAdjacentElement(\"afterBegin\", node);" +
                                     "}" +
                                   "}" +
                                   "while(paragraph.nextSibling != null){" +
                                     "var node = paragraph.nextSibling;" +
                                     "if(node.nodeType == Node.ELEMENT_NODE && " +
                                       "node.tagName.match(/^(h[1-6]|p|figure|span)$/i) != null){" +
                                       "break;" +
                                     "}else{" +
                                       "node.parentNode.removeChild(node);" +
                                       "paragraph.appendChild(node);" +
                                     "}" +
                                   "}" +
                                   "return paragraph;" +
                                   "}" +
                                   "function isParagraphNode(node){" +
                                      "if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                                        "if(node.tagName.toLowerCase() == \"p\"){" +
                                          "return true;" +
                                        "}" +
                                      "}" +
                                      "return false;" +
                                   "}" +
                                   "function joinParagraph(para1, para2){" +
                                     "if(para1.nextSibling == para2 || para2.nextSibling == para1){" +
                                       "if(para2.nextSibling == para1){" +
                                         "var node = para1;" +
                                         "para1 = para2;" +
                                         "para2 = node;" +
                                       "}" +
                                       "while(para2.firstChild != null){" +
                                         "var node = para2.firstChild;" +
                                         "para2.removeChild(node);" +
                                         "para1.appendChild(node);" +
                                       "}" +
                                     "para2.parentNode.removeChild(para2);" +
                                   "}" +
                                   "}')"))
                            {
                                // When pagebreak, help or noteref sits outside a p, the element
                                // goes into an adjoining paragraph. If a p sits right before it,
                                // that p gets a copy of the element's markup at its end and the
                                // original is removed. If a p also follows, joinParagraph moves
                                // all of the following paragraph's children into the first and
                                // removes it. With only a following p, the copy goes at its start.
                                // Because the copy comes from outerHTML and the original is
                                // removed, the id stays on one element. A whitespace text node
                                // between the element and the paragraph counts as the sibling, so
                                // that paragraph is not used.
                                if (func != null)
                                {
                                    // With no adjoining p, createParagraph inserts an empty p
                                    // before the element and moves the element into it. It then
                                    // pulls in earlier siblings one at a time, placing each at the
                                    // start so their order is kept, and appends later siblings at
                                    // the end. Pulling stops on each side at the first element
                                    // named h1 to h6, p, figure or span. As a result, text and
                                    // other inline nodes around the phrase join the paragraph,
                                    // while neighbouring phrase spans and block siblings stay
                                    // outside. Example: text, element, text, span gives p(text,
                                    // element, text) followed by the span.
                                    func(id, param);
                                }
                            }
                        }
                    }
                    else if (phraseTypeEnum == PhraseTypeEnum.Phrase)
                    {
                        // Remove skippable type.
                        using (dynamic phraseFunc = (JSObject)outer.ExecuteJavascriptWithResult
                            (@"new Function('id',
                              'var phraseType = getPhraseType(id);" +
                               "if (phraseType != null){" +
                                 "var element = phraseType[0];" +
                                 "if (element != null && phraseType[1] == \"Skippable\"){" +
                                   "var type = element.getAttribute(\"epub:type\");" +
                                   "element.removeAttribute(\"epub:type\");" +
                                   "if (element.getAttribute(\"class\") != null){" +
                                      "element.removeAttribute(\"class\");" +
                                   "}" +
                                   "var tagname = element.parentElement.tagName.toLowerCase();" +
                                   "if(tagname != \"td\" && tagname != \"div\" && tagname != \"p\"){" +
                                     "var paragraph = createParagraph(element);" +
                                   "}" +
                                 "}" +
                               "}" +
                               "function getPhraseType(id){" +
                                  "var element = document.getElementById(id);" +
                                  "var type = \"\";" +
                                  "var level = 0;" +
                                  "if(element != null){" +
                                    "if (isHeadingPhrase(element) == true){" +
                                      "level = element.parentNode.tagName.toLowerCase().replace(\"h\",\"\");" +
                                      "type = \"Heading\" + level;" +
                                    "}else if(isSkippablePhrase(element) == true){" +
                                      "type = \"Skippable\";" +
                                    "}else if(isFigcaptionPhrase(element) == true) {" +
                                      "type = \"Figcaption\";" +
                                    "}else if(element.tagName.toLowerCase() == \"img\"){" +
                                      "type = \"Img\";" +
                                    "}else{" +
                                      "type = \"Phrase\";" +
                                    "}" +
                                    "return [element, type, level];" +
                                  "}" +
                                  "return null;" +
                               "}" +
                               "function isHeadingPhrase(node){" +
                                  "if(node == null){" +
                                    "node = getCurrentPhrase();" +
                                    "if(node == null){" +
                                      "return false;" +
                                    "}" +
                                  "}" +
                                  "do{" +
                                    "if(node.nodeType == Node.ELEMENT_NODE){" +
                                      "if(node.tagName.match(/^(h|H)[1-6]$/) != null){" +
                                        "return true;" +
                                      "}" +
                                    "}" +
                                    "node = node.parentNode;" +
                                  "} while(node != null);" +
                                  "return false;" +
                               "}" +
                               "function isSkippablePhrase(node){" +
                                  "if(node == null){" +
                                    "node = getCurrentPhrase();" +
                                  "}" +
                                  "do{" +
                                    "if(node.nodeType == Node.ELEMENT_NODE){" +
                                      "if(node.tagName.toLowerCase() == \"span\" && node.getAttribute(\"epub:type\") != null){" +
                                        "return true;" +
                                     "}" +
                                    "}" +
                                    "node = node.parentNode;" +
                                  "} while(node != null);" +
                                  "return false;" +
                               "}" +
                               "function isFigcaptionPhrase(node){" +
                                 "if(node == null){" +
                                   "var selection = window.getSelection();" +
                                   "if(selection == null){" +
                                     "return false;" +
                                   "}else{" +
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
                               "function createParagraph(element){" +
                               "element.insertAdjacentHTML(\"beforebegin\", \"<p/>\");" +
                               "var paragraph = element.previousSibling;" +
                               "element.parentNode.removeChild(element);" +
                               "paragraph.appendChild(element);" +
                               "while(paragraph.previousSibling != null){" +
                                 "var node = paragraph.previousSibling;" +
                                 "if(node.nodeType == Node.ELEMENT_NODE && " +
                                   "node.tagName.match(/^(h[1-6]|p|figure|span)$/i) != null){" +
                                   "break;" +
                                 "}else{" +
                                   "node.parentNode.removeChild(node);" +
                                   "paragraph.insertAdjacentElement(\"afterBegin\", node);" +
                                 "}" +
                               "}" +
                               "while(paragraph.nextSibling != null){" +
                                 "var node = paragraph.nextSibling;" +
                                 "if(node.nodeType == Node.ELEMENT_NODE && " +
                                   "node.tagName.match(/^(h[1-6]|p|figure|span)$/i) != null){" +
                                   "break;" +
                                 "}else{" +
                                   "node.parentNode.removeChild(node);" +
                                   "paragraph.appendChild(node);" +
                                 "}" +
                               "}" +
                               "return paragraph;" +
                               "}')"))
                        {
                            // Script for returning a phrase to plain Phrase. It acts only when
                            // getPhraseType reports Skippable, and then removes epub:type and any
                            // class from the element itself. When Skippable came from an enclosing
                            // span rather than the element, that ancestor keeps its attributes. An
                            // element whose parent is not a td, div or p is then wrapped by
                            // createParagraph so it sits in a paragraph again. The id is the only
                            // argument; this script needs nothing from GetJSParam.
                            phraseFunc(id);
                        }
                    }
                    else
                    {
                        // Change heading level.
                        using (dynamic headingFunc = (JSObject)outer.ExecuteJavascriptWithResult
                            (@"new Function('id', 'level',
                              'var phraseType = getPhraseType(id);" +
                               "if (phraseType != null && 1 <= phraseType[2] && phraseType[2] <= 6 && phraseType[2] != level){" +
                                 "var element = phraseType[0];" +
                                 "var previous = element.parentNode;" +
                                 "var section = previous.parentNode;" +
                                 "var className = section.className;" +
                                 "var newH = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"h\" + level);" +
                                 "newH.appendChild(element);" +
                                 "previous.insertAdjacentHTML(\"afterend\", newH.outerHTML);" +
                                 "previous.parentNode.removeChild(previous);" +
                                 "var sectionStart = \"<section id=\\'sectionstart\\'>\";" +
                                 "var sectionEnd = \"</section>\";" +
                                 "while(level > 1){" +
                                   "sectionStart += \"<section>\";" +
                                   "sectionEnd += \"</section>\";" +
                                   "level--;" +
                                 "}" +
                                 "var insert = sectionStart + section.innerHTML + sectionEnd;" +
                                 "var body = document.getElementsByTagName(\"body\")[0];" +
                                 "body.removeChild(body.firstElementChild);" +
                                 "body.insertAdjacentHTML(\"afterbegin\",insert);" +
                                 "if(className != null && 0 < className.length){" +
                                   "var element = document.getElementById(id);" +
                                   "var newsec = getCurrentSection(element);" +
                                   "newsec.className = className;" +
                                 "}" +
                               "}" +
                               "function getPhraseType(id){" +
                                  "var element = document.getElementById(id);" +
                                  "var type = \"\";" +
                                  "var level = 0;" +
                                  "if(element != null){" +
                                    "if (isHeadingPhrase(element) == true){" +
                                      "level = element.parentNode.tagName.toLowerCase().replace(\"h\",\"\");" +
                                      "type = \"Heading\" + level;" +
                                    "}else if(isSkippablePhrase(element) == true){" +
                                      "type = \"Skippable\";" +
                                    "}else if(isFigcaptionPhrase(element) == true) {" +
                                      "type = \"Figcaption\";" +
                                    "}else if(element.tagName.toLowerCase() == \"img\"){" +
                                      "type = \"Img\";" +
                                    "}else{" +
                                      "type = \"Phrase\";" +
                                    "}" +
                                    "return [element, type, level];" +
                                  "}" +
                                  "return null;" +
                               "}" +
                               "function isHeadingPhrase(node){" +
                                  "if(node == null){" +
                                    "node = getCurrentPhrase();" +
                                    "if(node == null){" +
                                      "return false;" +
                                    "}" +
                                  "}" +
                                  "do{" +
                                    "if(node.nodeType == Node.ELEMENT_NODE){" +
                                      "if(node.tagName.match(/^(h|H)[1-6]$/) != null){" +
                                        "return true;" +
                                      "}" +
                                    "}" +
                                    "node = node.parentNode;" +
                                  "} while(node != null);" +
                                  "return false;" +
                               "}" +
                               "function isSkippablePhrase(node){" +
                                  "if(node == null){" +
                                    "node = getCurrentPhrase();" +
                                  "}" +
                                  "do{" +
                                    "if(node.nodeType == Node.ELEMENT_NODE){" +
                                      "if(node.tagName.toLowerCase() == \"span\" && node.getAttribute(\"epub:type\") != null){" +
                                        "return true;" +
                                     "}" +
                                    "}" +
                                    "node = node.parentNode;" +
                                  "} while(node != null);" +
                                  "return false;" +
                               "}" +
                               "function isFigcaptionPhrase(node){" +
                                 "if(node == null){" +
                                   "var selection = window.getSelection();" +
                                   "if(selection == null){" +
                                     "return false;" +
                                   "}else{" +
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
                               "function getCurrentSection(node){" +
                                 "if(node == null){" +
                                   "var selection = window.getSelection();" +
                                   "if(selection != null && selection.anchorNode != null){" +
                                     "node = selection.anchorNode;" +
                                   "}" +
                                 "}" +
                                 "do{" +
                                   "if(node.nodeType == Node.ELEMENT_NODE){" +
                                     "if(node.tagName.toLowerCase() == \"section\"){" +
                                       "return node;" +
                                     "}" +
                                   "}" +
                                   "node = node.parentNode;" +
                                 "} while(node != null);" +
                                 "return null;" +
                               "}')"))
                        {
                            // The level comes from the enum member's name. For example, Heading4
                            // becomes "4" after Heading is removed and parses to 4. Every value
                            // that reaches this branch is parsed this way; a name that does not
                            // leave only digits makes int.Parse throw a FormatException, which
                            // passes through the finally. The script counts level down to 1 while
                            // building the wrapper. For 3 it writes a section with id
                            // sectionstart, then two bare sections, followed by three closing
                            // tags.
                            int level = int.Parse(phraseTypeEnum.ToString().Replace("Heading", string.Empty));

                            // Script that moves a heading phrase to a new level. It acts only when
                            // the element's heading level lies in 1 to 6 and differs from level.
                            // getPhraseType returns that level as a string such as "2", and loose
                            // comparison makes "2" != 2 false. The element moves into a new XHTML
                            // h element whose markup replaces the old heading, dropping anything
                            // else the old heading held. The old section's content is wrapped in
                            // level nested sections, which replace body's first element child. A
                            // non-empty class from the old section goes to the nearest section
                            // above the element.
                            headingFunc(id, level);
                        }
                    }

                    // The result is returned from inside the try, so the finally below still
                    // releases the write lock after the return value is fixed.
                    return chaned;
                }
                finally
                {
                    // This release pairs with EnterWriteLock at the top on every exit path, normal
                    // or exceptional. Without it, the write lock would stay held after the method
                    // returns or throws.
                    this.slimLock.ExitWriteLock();
                }
            }
            #endregion
        }
        #endregion
    }
}
