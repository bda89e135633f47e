/*
 * Restructures the section elements of the page shown by the outer browser, and builds argument
 * arrays for script calls. JoinSections and SeparateSections each build a JavaScript function from
 * a string with new Function, evaluate it through outer.ExecuteJavascriptWithResult, call the
 * returned function object and read its bool result. They hold slimLock's write lock for the whole
 * run and turn any exception into false. JoinSections merges later sections into the first one
 * that starts with non-section content, and SeparateSections splits a section at a given element
 * id. GetJSParam maps a PhraseTypeEnum to a type and epub type pair, and DecorationSpeechLength
 * counts list entries.
 */
using Awesomium.Core;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Velvevio.Controls.Browser
{
    /// <summary>文書についての情報</summary>
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        /// <summary>DAISY編集の成分</summary>
        protected partial class PhraseEditManager
        {
            /// <summary>
            /// セクションを結合する
            /// </summary>
            /// <returns>結合したらtrue、されてなかったらfalse</returns>
            public bool JoinSections()
            {
                // The lock is taken before try, so finally releases only a lock that was acquired;
                // it stays held across both the script evaluation and the call that changes the
                // DOM.
                slimLock.EnterWriteLock();
                // Script text passes through two layers of escaping: the C# literal, then the
                // single-quoted string given to Function. Four backslashes in the C# source become
                // two in the page text, which the Function string reduces to one, so the second
                // replace sees the regex <\/(h|H)[1-6]> and writes </p>.
                try
                {
                    // The first loop leaves section at the first section whose first child is not
                    // a section, and cnt one past it. Each later such section has its first
                    // heading rewritten to a <p> and is appended to it without its nested
                    // sections, which come later in the list and are appended in their own turn.
                    // The replace has no g flag, so only the first heading changes.
                    dynamic result = (JSObject)this.outer.ExecuteJavascriptWithResult(
                        "new Function('"
                        + "var elements = Array.prototype.slice.call(document.getElementsByTagName(\"section\"));"
                        + "if(elements != null && elements.length > 1){"
                        + "var section;"
                        + "var cnt = 0;"
                        + "while(cnt < elements.length){"
                        + "section = elements[cnt++];"
                        + "if(section.firstElementChild.tagName.toLowerCase() != \"section\"){"
                        + "break;"
                        + "}"
                        + "}"
                        + "var element;"
                        + "for(var i = cnt; i < elements.length; i++){"
                        + "element = elements[i];"
                        + "if(element.firstElementChild.tagName.toLowerCase() != \"section\"){"
                        + "var clone = element.cloneNode(true);"
                        + "var subs = clone.getElementsByTagName(\"section\");"
                        + "while(subs.length > 0){subs[0].parentNode.removeChild(subs[0]);}"
                        + "var innerHTML = clone.innerHTML;"
                        + "innerHTML = innerHTML.replace(/<(h|H)[1-6][^<]*>/, \"<p>\");"
                        + "innerHTML = innerHTML.replace(/<\\\\/(h|H)[1-6]>/, \"<\\\\/p>\");"
                        + "section.insertAdjacentHTML(\"beforeend\", innerHTML);"
                        + "}"
                        + "}"
                        + "for(var j = elements.length - 1; j >= cnt; j--){"
                        + "elements[j].parentNode.removeChild(elements[j]);"
                        + "}"
                        + "return true;"
                        + "}"
                        + "return false;"
                        + "')");
                    // The evaluated expression is the function object itself; result() runs it
                    // once and the cast reads its return value. With zero or one section it
                    // returns false and leaves the DOM as it was. elements is a static slice copy,
                    // so removing sections in the last loop does not shift its indexes, while the
                    // nested-section loop relies on the live collection shrinking. Example:
                    // sections A (first child a section), B (h1 first) and C (h2 first): section
                    // stops at B with cnt 2, C's content is appended to B with its h2 turned into
                    // p, and C is removed.
                    using (result)
                        return (bool)result();
                }
                catch
                {
                    // Any exception from the evaluation, the call or the bool cast is reported as
                    // false rather than propagated.
                    return false;
                }
                finally
                {
                    // Runs after the return value is computed, on both the success and the
                    // exception path.
                    slimLock.ExitWriteLock();
                }
            }
            /// <summary>
            /// セクションを分割する
            /// </summary>
            /// <param name="id">分割位置の成分ID</param>
            /// <returns>分割したらtrue、されてなかったらfalse</returns>
            public bool SeparateSections(string id)
            {
                // A null or empty id returns false without taking the lock or touching the page.
                if (string.IsNullOrEmpty(id))
                    return false;

                // ret carries the outcome out of try/catch, so the single return comes after
                // finally has released the lock.
                bool ret = false;
                // Same pattern as JoinSections: the lock is acquired before try, so finally exits
                // only a held lock.
                slimLock.EnterWriteLock();
                try
                {
                    // The Function takes one parameter, id, and its body ends with helper
                    // declarations; these are hoisted, so getCurrentSection can be called first.
                    // That helper climbs from the element with this id, or from the selection
                    // anchor when none is found, to the nearest section. If that section has no
                    // direct-child h1–h6, the script returns false. On success the two new strings
                    // are inserted before the section's ancestor that sits directly under body,
                    // and that ancestor is removed, so the whole top-level block is replaced.
                    // getPhraseType and the is…Phrase helpers climb ancestors in the same way.
                    dynamic result = (JSObject)this.outer.ExecuteJavascriptWithResult(
                        "new Function('id'"
                        + ",'var elmTargetPhrase;"
                        + "if(id == \"\"){return false;}"
                        + "else{elmTargetPhrase = document.getElementById(id);}"
                        + "\tvar elmSection = getCurrentSection(elmTargetPhrase);"
                        + "if(elmSection != null){"
                        + "var culumn = elmSection.getAttribute(\"class\");"
                        + "var children = elmSection.childNodes;"
                        + "var elmHead = null;"
                        + "for (var i = 0; i < children.length; i++) {"
                        + "if(children[i].nodeType == Node.ELEMENT_NODE && children[i].tagName.match(/^(h|H)[1-6]$/) != null){"
                        + "elmHead = children[i];"
                        + "break;"
                        + "}"
                        + "}"
                        + "if(elmHead != null){"
                        + "var innerHtml = elmSection.innerHTML;"
                        + "var phrase = document.getElementById(id).outerHTML;"
                        + "if(phrase != null){"
                        + "var sectionStart = \"<section id=\\'sectionstart\\'>\";"
                        + "var sectionEnd = \"</section>\";"
                        + "var level = elmHead.localName.toLowerCase().replace(\"h\",\"\");"
                        + "while(level > 1){"
                        + "sectionStart += \"<section>\";"
                        + "sectionEnd += \"</section>\";"
                        + "level--;"
                        + "}"
                        + "var strSectionHeader = \"<section>\";"
                        + "var index = innerHtml.indexOf(phrase);"
                        + "var next = sectionStart + \"<\" + elmHead.localName + \">\" + phrase + \"</\" + elmHead.localName + \">\" + \"<p>\" + innerHtml.substring(index + phrase.length) + sectionEnd;"
                        + "if(culumn != null){"
                        + "sectionStart = sectionStart.slice(0, -1) + \" class=\\'\" + culumn + \"\\'>\";"
                        + "}"
                        + "var prev = sectionStart + innerHtml.substring(0, index) + \"</p>\" + sectionEnd;"
                        + "prev = prev.replace(/(<(p|P)[^>]*>(<(br|BR)>|<\\\\/(br|BR)>|<(br|BR)\\\\/>|<(br|BR) \\\\/>)*<\\\\/(p|P)>)/, \"\");"
                        + "next = next.replace(/(<(p|P)[^>]*>(<(br|BR)>|<\\\\/(br|BR)>|<(br|BR)\\\\/>|<(br|BR) \\\\/>)*<\\\\/(p|P)>)/, \"\");"
                        + "var body = document.getElementsByTagName(\"body\")[0];"
                        + "var elmTop = elmSection;"
                        + "while(elmTop.parentNode != body){elmTop = elmTop.parentNode;}"
                        + "elmTop.insertAdjacentHTML(\"beforebegin\", prev);"
                        + "elmTop.insertAdjacentHTML(\"beforebegin\", next);"
                        + "body.removeChild(elmTop);"
                        + "return true;"
                        + "}"
                        + "}"
                        + "return false;"
                        + "}"
                        + "function getPhraseType(id){"
                        + "var element = document.getElementById(id);"
                        + "var type = \"\";"
                        + "var level = 0;"
                        + "if(element != null){"
                        + "if (isHeadingPhrase(element) == true){"
                        + "level = element.parentNode.tagName.toLowerCase().replace(\"h\",\"\");"
                        + "type = \"Heading\" + level;"
                        + "}else if(isSkippablePhrase(element) == true){"
                        + "type = \"Skippable\";"
                        + "}else if(isFigcaptionPhrase(element) == true) {"
                        + "type = \"Figcaption\";"
                        + "}else if(element.tagName.toLowerCase() == \"img\"){"
                        + "type = \"Img\";"
                        + "}else{"
                        + "type = \"Phrase\";"
                        + "}"
                        + "return [element, type, level];"
                        + "}"
                        + "return null;"
                        + "}"
                        + "function isHeadingPhrase(node){"
                        + "if(node == null){"
                        + "node = getCurrentPhrase();"
                        + "if(node == null){"
                        + "return false;"
                        + "}"
                        + "}"
                        + "do{"
                        + "if(node.nodeType == Node.ELEMENT_NODE){"
                        + "if(node.tagName.match(/^(h|H)[1-6]$/) != null){"
                        + "return true;"
                        + "}"
                        + "}"
                        + "node = node.parentNode;"
                        + "} while(node != null);"
                        + "return false;"
                        + "}"
                        + "function isSkippablePhrase(node){"
                        + "if(node == null){"
                        + "node = getCurrentPhrase();"
                        + "}"
                        + "do{"
                        + "if(node.nodeType == Node.ELEMENT_NODE){"
                        + "if(node.tagName.toLowerCase() == \"span\" && node.getAttribute(\"epub:type\") != null){"
                        + "return true;"
                        + "}"
                        + "}"
                        + "node = node.parentNode;"
                        + "} while(node != null);"
                        + "return false;"
                        + "}"
                        + "function isFigcaptionPhrase(node){"
                        + "if(node == null){"
                        + "var selection = window.getSelection();"
                        + "if(selection == null){"
                        + "return false;"
                        + "}else{"
                        + "node = selection.anchorNode;"
                        + "}"
                        + "}"
                        + "do{"
                        + "if(node.nodeType == Node.ELEMENT_NODE){"
                        + "if(node.tagName.toLowerCase() == \"figcaption\"){"
                        + "return true;"
                        + "}"
                        + "}"
                        + "node = node.parentNode;"
                        + "} while(node != null);"
                        + "return false;"
                        + "}"
                        + "function getCurrentSection(node){"
                        + "if(node == null){"
                        + "var selection = window.getSelection();"
                        + "if(selection != null && selection.anchorNode != null){"
                        + "node = selection.anchorNode;"
                        + "}"
                        + "}"
                        + "do{"
                        + "if(node.nodeType == Node.ELEMENT_NODE){"
                        + "if(node.tagName.toLowerCase() == \"section\"){"
                        + "return node;"
                        + "}"
                        + "}"
                        + "node = node.parentNode;"
                        + "} while(node != null);"
                        + "return null;"
                        + "}"
                        + "')");
                    // result(id) passes the C# string as the script's id argument. The section's
                    // innerHTML is cut at the first match of the target's outerHTML. Example with
                    // an h3 heading: level 3 gives three opening section tags, the first with id
                    // sectionstart, and three closing ones. next wraps the target in a new h3,
                    // opens a p for the remaining text and closes the tags. prev holds the text
                    // before the target plus </p>, and only prev gets the old class, on its
                    // innermost tag. Each string then drops its first paragraph that holds only br
                    // tags.
                    using (result)
                        ret = (bool)result(id);
                }
                catch
                {
                    // An exception from the evaluation, the call or the cast leaves the result
                    // false.
                    ret = false;
                }
                finally
                {
                    // Releases the lock on every path that got past EnterWriteLock, before ret is
                    // returned.
                    slimLock.ExitWriteLock();
                }
                return ret;
            }

            /// <summary>
            /// タイプのJavascriptコールパラメータを取得する
            /// </summary>
            /// <param name="phraseTypeEnum">DAISY成分のタイプ</param>
            /// <returns>Javascriptパラメータ</returns>
            public JSValue[] GetJSParam(PhraseTypeEnum phraseTypeEnum)
            {
                // Each call returns exactly two values, type then epub type; the strings become
                // JSValue entries through implicit conversion.
                List<JSValue> ret = new List<JSValue>();
                // Enum values with no case below keep both strings empty, so the result is two
                // empty strings.
                string type = string.Empty;
                string epubType = string.Empty;
                // Example: PageFront gives ["pagebreak", "front"]. The three page cases share the
                // type pagebreak and differ only in epub type. Prodnote maps to help and Linenum
                // to index, and every other listed case uses one word for both.
                switch (phraseTypeEnum)
                {
                    case PhraseTypeEnum.PageNormal:
                        type = "pagebreak";
                        epubType = "normal";
                        break;
                    case PhraseTypeEnum.PageFront:
                        type = "pagebreak";
                        epubType = "front";
                        break;
                    case PhraseTypeEnum.PageSpecial:
                        type = "pagebreak";
                        epubType = "special";
                        break;
                    case PhraseTypeEnum.Note:
                        type = "note";
                        epubType = "note";
                        break;
                    case PhraseTypeEnum.Noteref:
                        type = "noteref";
                        epubType = "noteref";
                        break;
                    case PhraseTypeEnum.Annotation:
                        type = "annotation";
                        epubType = "annotation";
                        break;
                    case PhraseTypeEnum.Prodnote:
                        type = "help";
                        epubType = "help";
                        break;
                    case PhraseTypeEnum.Sidebar:
                        type = "sidebar";
                        epubType = "sidebar";
                        break;
                    case PhraseTypeEnum.Linenum:
                        type = "index";
                        epubType = "index";
                        break;
                }
                ret.Add(type);
                ret.Add(epubType);
                return ret.ToArray();
            }
            /// <summary>
            /// 文字リストから音声の長さを算出する
            /// </summary>
            /// <param name="list">文字リスト</param>
            /// <returns>音声の長さ</returns>
            private int DecorationSpeechLength(List<ViewBrowser.DecorationCharacter> list)
            {
                // Counts the entries for which Exist("rt", empty, empty) returns false; an empty
                // list yields 0. Example: five characters, two of which return true, give 3.
                int ret = 0;
                foreach(var character in list)
                {
                    if(!character.Exist("rt",string.Empty,string.Empty))
                    {
                        ret++;
                    }
                }
                return ret;
            }
        }
    }
}
