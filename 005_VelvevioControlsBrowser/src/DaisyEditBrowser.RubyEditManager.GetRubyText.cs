/*
 * Reads the ruby annotation at the current selection in the embedded Awesomium page and fills the
 * shared rubyInfo object with it, all while holding slimLock's read lock. Each step compiles a
 * JavaScript function with new Function, calls it through a dynamic JSObject handle and copies
 * entries of the array it returns into rubyInfo. The first script looks for a ruby element at or
 * around the selection. If it finds one, a second script splits the element's children into
 * slash-joined base and ruby text, and a third measures where the element starts inside the
 * enclosing span that has an id. If there is no ruby element, one script measures the selected
 * range inside that span and another returns the span so its text can be cut out as the base text.
 * Any step that finds nothing makes the method return null instead of rubyInfo.
 */
using System;
using System.Web;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class RubyEditManager : RubyViewManager
        {
            //Rubyタグからルビテキストの取得
            public Ruby GetRubyText()
            {
                // The read lock is taken before the try block, so the finally clause calls
                // ExitReadLock only once the lock is actually held; if entering fails, nothing is
                // released. Every exit below passes through that finally clause, including each
                // early return of null and any exception thrown by the scripts or by Substring.
                slimLock.EnterReadLock();
                // Everything that runs script in the page or touches rubyInfo stays inside this
                // block, so all of it happens while the lock from the previous line is held.
                try
                {
                    // rubyInfo is reused across calls, so it is cleared first. Each branch below
                    // fills only part of it; the plain-selection branch, for instance, never sets
                    // RubyText or IsTextuallyRuby. Any field a branch leaves unset keeps the value
                    // Clear gives it rather than a value from an earlier selection. An early
                    // return of null can leave rubyInfo cleared or partly filled, but callers then
                    // receive null, not the object.
                    rubyInfo.Clear();

                    // The string is evaluated as new Function('body'), which yields a JavaScript
                    // function object without running it. The cast to JSObject and the dynamic
                    // variable let the Invoke call below run that function, and using disposes the
                    // handle when the block ends. The whole body sits inside single quotes, so it
                    // may contain no single quote or line break of its own; string literals inside
                    // it use double quotes, written as \" in C#. Function declarations are
                    // hoisted, so the leading return can call helpers declared after it. When a
                    // name is declared more than once, the last declaration is the one that runs.
                    using (dynamic result = (JSObject)outer.ExecuteJavascriptWithResult(
                        "new Function('return getRubyInSelection(true);" +
                                              "function getRubyInSelection(){" +
                                                  "var selection = window.getSelection();" +
                                                  "if(selection.isCollapsed == true){" +
                                                      "return getRubyNode(true);" +
                                                  "}else{" +
                                                      "var node = getRubyNode(true);" +
                                                      "if (node != null){" +
                                                          "return node;" +
                                                      "}else {" +
                                                          "node = getRubyNode(false);" +
                                                          "if (node != null){" +
                                                              "return node;" +
                                                          "}else{" +
                                                              "var range = selection.getRangeAt(0);" +
                                                              "var documentFragment = range.cloneContents();" +
                                                              "var children = documentFragment.childNodes;" +
                                                              "for (var i = 0; i < children.length; i++){" +
                                                                  "if( children[i].nodeType == Node.ELEMENT_NODE){" +
                                                                      "if(children[i].tagName.toLowerCase() == \"ruby\"){" +
                                                                          "var rangeNode = range.startContainer;" +
                                                                          "while (rangeNode != null){" +
                                                                              "if(rangeNode.nodeType == Node.ELEMENT_NODE && rangeNode.tagName.toLowerCase() == \"ruby\"){" +
                                                                                  "break;" +
                                                                              "}" +
                                                                              "rangeNode = rangeNode.nextSibling;" +
                                                                          "}" +
                                                                          "return rangeNode;" +
                                                                      "}" +
                                                                  "}" +
                                                              "}" +
                                                          "}" +
                                                      "}" +
                                                      "return null;" +
                                                  "}" +
                                              "}" +

                                              //getRubyNode
                                              "function getRubyNode(anchor){" +
                                                  "var selection = window.getSelection();" +
                                                  "if(selection != null){" +
                                                      "var node = null;" +
                                                      "if(anchor == true){" +
                                                          "node = selection.anchorNode;" +
                                                      "}else{" +
                                                          "node = selection.focusNode;" +
                                                      "}" +
                                                      "do{" +
                                                          "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                              "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                                                  "return node;" +
                                                              "}" +
                                                          "}" +
                                                          "node = node.parentNode;" +
                                                      "} while(node != null);" +
                                                  "}" +
                                                  "return null;" +
                                              "}" +

                                              //isAnchorFocusCaretInRuby
                                              "function isAnchorFocusCaretInRuby(){" +
                                                  "if(isAnchorCaretInRuby() == true){" +
                                                      "return true;" +
                                                  "}else{" +
                                                      "return isFocusCaretInRuby();" +
                                                  "}" +
                                              "}" +

                                              "function isAnchorCaretInRuby(){" +
                                                  "var node = getRubyNode(true);" +
                                                  "if(node != null){" +
                                                      "var selection = window.getSelection();" +
                                                      "if(selection != null){" +
                                                          "if(selection.anchorNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                                                              "return true;" +
                                                          "}else{" +
                                                              "var offset = new Array(2);" +
                                                              "offset[0] = 0;offset[1] = 0;" +
                                                              "getRubyNodeOffset(offset, node, selection.anchorNode);" +
                                                              "offset[0] += selection.anchorOffset;" +
                                                              "if (selection.anchorOffset > 0){" +
                                                                  "offset[0] += offset[1];" +
                                                              "}" +
                                                              "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                                                                  "return true;" +
                                                              "}" +
                                                          "}" +
                                                      "}" +
                                                  "}" +
                                                  "return false;" +
                                              "}" +

                                              "function getRubyNode(anchor){" +
                                                  "var selection = window.getSelection();" +
                                                  "if(selection != null){" +
                                                      "var node = null;" +
                                                      "if(anchor == true){" +
                                                          "node = selection.anchorNode;" +
                                                      "}else{" +
                                                          "node = selection.focusNode;" +
                                                      "}" +
                                                      "do{" +
                                                          "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                              "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                                                  "return node;" +
                                                              "}" +
                                                          "}" +
                                                          "node = node.parentNode;" +
                                                      "} while(node != null);" +
                                                  "}" +
                                                  "return null;" +
                                              "}" +

                                              "function getRubyNodeOffset(offset, node, anchor){" +
                                                  "if(node == anchor){" +
                                                      "return false;" +
                                                  "}else{" +
                                                      "if(node.nodeType != Node.TEXT_NODE){" +
                                                          "if(node.hasChildNodes() == true){" +
                                                              "for(var i=0; i<node.childNodes.length; i++){" +
                                                                  "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                                      "if(i < node.childNodes.length - 1){" +
                                                                          "if(node.childNodes[i+1].localName != null){" +
                                                                              "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                                                                                  "offset[1] = node.childNodes[i+1].textContent.length;" +
                                                                              "}" +
                                                                          "}" +
                                                                      "}" +
                                                                      "return false;" +
                                                                  "}" +
                                                              "}" +
                                                          "}" +
                                                      "}else{" +
                                                          "offset[0] += node.textContent.length;" +
                                                      "}" +
                                                  "}" +
                                                  "return true;" +
                                              "}" +

                                              "function isFocusCaretInRuby(){" +
                                                  "var node = getRubyNode(false);" +
                                                  "if(node != null){" +
                                                      "var selection = window.getSelection();" +
                                                      "if(selection != null){" +
                                                          "if(selection.focusNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                                                              "return true;" +
                                                          "}else{" +
                                                              "var offset = new Array(2);" +
                                                              "offset[0] = 0;offset[1] = 0;" +
                                                              "getRubyNodeOffset(offset, node, selection.focusNode);" +
                                                              "offset[0] += selection.focusOffset;" +
                                                              "if (selection.focusOffset > 0){" +
                                                                  "offset[0] += offset[1];" +
                                                              "}" +
                                                              "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                                                                  "return true;" +
                                                              "}" +
                                                          "}" +
                                                      "}" +
                                                  "}" +
                                                  "return false;" +
                                              "}" +

                                              "function getRubyNode(anchor){" +
                                                  "var selection = window.getSelection();" +
                                                  "if(selection != null){" +
                                                      "var node = null;" +
                                                      "if(anchor == true){" +
                                                          "node = selection.anchorNode;" +
                                                      "}else{" +
                                                          "node = selection.focusNode;" +
                                                      "}" +
                                                      "do{" +
                                                          "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                              "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                                                  "return node;" +
                                                              "}" +
                                                          "}" +
                                                          "node = node.parentNode;" +
                                                      "} while(node != null);" +
                                                  "}" +
                                                  "return null;" +
                                              "}" +

                                              "function getRubyNodeOffset(offset, node, anchor){" +
                                                  "if(node == anchor){" +
                                                      "return false;" +
                                                  "}else{" +
                                                      "if(node.nodeType != Node.TEXT_NODE){" +
                                                          "if(node.hasChildNodes() == true){" +
                                                              "for(var i=0; i<node.childNodes.length; i++){" +
                                                                  "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                                      "if(i < node.childNodes.length - 1){" +
                                                                          "if(node.childNodes[i+1].localName != null){" +
                                                                              "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                                                                                  "offset[1] = node.childNodes[i+1].textContent.length;" +
                                                                              "}" +
                                                                          "}" +
                                                                      "}" +
                                                                      "return false;" +
                                                                  "}" +
                                                              "}" +
                                                          "}" +
                                                      "}else{" +
                                                          "offset[0] += node.textContent.length;" +
                                                      "}" +
                                                  "}" +
                                                  "return true;" +
                                              "}" +
                                    "')"))
                    {
                        // Invoke runs the compiled function with no arguments. For a collapsed
                        // caret it returns the nearest ruby ancestor of the anchor node. For a
                        // range it tries the anchor's ruby ancestor, then the focus's. If both
                        // fail and the cloned range contents hold a ruby element at their top
                        // level, it returns the first ruby element found by walking next siblings
                        // from range.startContainer. Ancestor searches start at the node itself,
                        // so a caret in a text node inside rt still finds the enclosing ruby. When
                        // every search fails, the function returns null.
                        var rubyNode = result.Invoke();
                        // A non-null result is a live handle to the ruby element in the page, and
                        // it is passed straight into the next script. A null result sends control
                        // to the else branch, which treats the selection as plain text inside a
                        // phrase span.
                        if (rubyNode != null)
                        {
                            // The first string given to new Function names the single parameter,
                            // rubyNode, and the body walks that element's direct children once.
                            // Text of every child that is not rt is appended to baseText. An rt
                            // child's text goes to rubyText, and then both strings get a slash.
                            // The final slice(0, -1) drops the last character of each. For
                            // example, children text A, rt a, text B, rt b build baseText A/B/ and
                            // rubyText a/b/, which become A/B and a/b. The element's className is
                            // returned as the third entry.
                            using (dynamic rubyResult = (JSObject)outer.ExecuteJavascriptWithResult(
                                "new Function('rubyNode'," +
                                    "'if(rubyNode != null){" +
                                         "var classText = rubyNode.className;" +
                                         "var child = rubyNode.firstChild;" +
                                         "if(child != null){" +
                                             "var baseText = \"\";" +
                                             "var rubyText = \"\";" +
                                             "while (child){" +
                                                 "if(child.nodeName.toLowerCase() == \"rt\"){" +
                                                     "rubyText += child.textContent;" +
                                                     "baseText += \"/\";" +
                                                     "rubyText += \"/\";" +
                                                 "}else{" +
                                                     "baseText += child.textContent;" +
                                                 "}" +
                                                 "child = child.nextSibling;" +
                                             "}" +
                                             "baseText = baseText.slice(0, -1);" +
                                             "rubyText = rubyText.slice(0, -1);" +
                                             "return [baseText, rubyText, classText];" +
                                          "}" +
                                      "}" +
                                      "return null;" +
                                "')"))
                            {
                                // Invoke(rubyNode) passes the element handle from the first script
                                // back into the page, so the second script reads that same element
                                // instead of searching the selection again. The result is null
                                // when the element has no first child. Otherwise it is a
                                // three-element array of base text, ruby text and class name.
                                dynamic rubyObj = rubyResult.Invoke(rubyNode);
                                // A null here means a ruby element was found but has no child
                                // nodes, so there is nothing to split. The method then returns
                                // null, and no Offset or Length is computed.
                                if (rubyObj != null)
                                {
                                    // The entries come back as JavaScript strings through the
                                    // dynamic array and are assigned as they are. Base segments
                                    // stay joined by slashes. Both strings receive a slash
                                    // together after every rt child, so the nth slash in BaseText
                                    // and the nth slash in RubyText come from the same rt element.
                                    rubyInfo.BaseText = rubyObj[0];
                                    // RubyText holds the rt texts in document order with one slash
                                    // between neighbours. A ruby element with a single rt gives a
                                    // string with no slash at all; text A with rt a gives just a.
                                    rubyInfo.RubyText = rubyObj[1];
                                    // IsTextuallyRuby depends only on whether the ruby element has
                                    // any class name: a non-empty className gives true and an
                                    // empty one gives false, whatever the class is. The value
                                    // therefore equals !String.IsNullOrEmpty(className).
                                    rubyInfo.IsTextuallyRuby = String.IsNullOrEmpty(rubyObj[2]) == false ? true : false;
                                }
                                else
                                {
                                    // Returning here leaves rubyInfo cleared but unfilled and
                                    // skips the offset script; the finally clause still releases
                                    // the read lock.
                                    return null;
                                }
                            }

                            // This script takes no arguments, because the handle from the first
                            // script is not passed in. It finds the ruby element again from the
                            // live selection with its own copy of getRubyInSelection. Both copies
                            // follow the same search order, so they agree as long as the selection
                            // does not change in between. The script first needs the phrase: the
                            // nearest ancestor of the anchor node, the node itself included, that
                            // is a span with a non-empty id. Without one it returns null. It then
                            // returns the start of the ruby element within the phrase and the
                            // length of the element's whole textContent.
                            using (dynamic offsetResult = (JSObject)outer.ExecuteJavascriptWithResult(
                                "new Function('var phrase = getAnchorPhrase();" +
                                                 "if(phrase != null){" +
                                                     "var rubyNode = getRubyInSelection();" +
                                                     "if(rubyNode != null){" +
                                                         "var anchorOffset = new Array(1);" +
                                                         "anchorOffset[0] = 0;" +
                                                         "getNodeBeginOffset(anchorOffset, phrase, rubyNode);" +
                                                         "var length = rubyNode.textContent.length;" +
                                                         "return [anchorOffset[0], length]" +
                                                     "}" +
                                                 "}" +
                                                 "return null;" +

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

                                                 "function getRubyInSelection(){" +
                                                     "var selection = window.getSelection();" +
                                                     "if(selection.isCollapsed == true){" +
                                                         "return getRubyNode(true);" +
                                                     "}else{" +
                                                         "var node = getRubyNode(true);" +
                                                         "if (node != null){" +
                                                             "return node;" +
                                                         "}else {" +
                                                             "node = getRubyNode(false);" +
                                                             "if (node != null){" +
                                                                 "return node;" +
                                                             "}else{" +
                                                                 "var range = selection.getRangeAt(0);" +
                                                                 "var documentFragment = range.cloneContents();" +
                                                                 "var children = documentFragment.childNodes;" +
                                                                 "for (var i = 0; i < children.length; i++){" +
                                                                     "if( children[i].nodeType == Node.ELEMENT_NODE){" +
                                                                         "if(children[i].tagName.toLowerCase() == \"ruby\"){" +
                                                                             "var rangeNode = range.startContainer;" +
                                                                             "while (rangeNode != null){" +
                                                                                 "if(rangeNode.nodeType == Node.ELEMENT_NODE && rangeNode.tagName.toLowerCase() == \"ruby\"){" +
                                                                                     "break;" +
                                                                                 "}" +
                                                                                 "rangeNode = rangeNode.nextSibling;" +
                                                                             "}" +
                                                                             "return rangeNode;" +
                                                                         "}" +
                                                                     "}" +
                                                                 "}" +
                                                             "}" +
                                                         "}" +
                                                         "return null;" +
                                                     "}" +
                                                 "}" +

                                                 //getRubyNode
                                                 "function getRubyNode(anchor){" +
                                                     "var selection = window.getSelection();" +
                                                     "if(selection != null){" +
                                                         "var node = null;" +
                                                         "if(anchor == true){" +
                                                             "node = selection.anchorNode;" +
                                                         "}else{" +
                                                             "node = selection.focusNode;" +
                                                         "}" +
                                                         "do{" +
                                                             "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                                 "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                                                     "return node;" +
                                                                 "}" +
                                                             "}" +
                                                             "node = node.parentNode;" +
                                                         "} while(node != null);" +
                                                     "}" +
                                                     "return null;" +
                                                 "}" +

                                                 //isAnchorFocusCaretInRuby
                                                 "function isAnchorFocusCaretInRuby(){" +
                                                     "if(isAnchorCaretInRuby() == true){" +
                                                         "return true;" +
                                                     "}else{" +
                                                         "return isFocusCaretInRuby();" +
                                                     "}" +
                                                 "}" +

                                                 "function isAnchorCaretInRuby(){" +
                                                     "var node = getRubyNode(true);" +
                                                     "if(node != null){" +
                                                         "var selection = window.getSelection();" +
                                                         "if(selection != null){" +
                                                             "if(selection.anchorNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                                                                 "return true;" +
                                                             "}else{" +
                                                                 "var offset = new Array(2);" +
                                                                 "offset[0] = 0;offset[1] = 0;" +
                                                                 "getRubyNodeOffset(offset, node, selection.anchorNode);" +
                                                                 "offset[0] += selection.anchorOffset;" +
                                                                 "if (selection.anchorOffset > 0){" +
                                                                     "offset[0] += offset[1];" +
                                                                 "}" +
                                                                 "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                                                                     "return true;" +
                                                                 "}" +
                                                             "}" +
                                                         "}" +
                                                     "}" +
                                                     "return false;" +
                                                 "}" +

                                                 "function getRubyNode(anchor){" +
                                                     "var selection = window.getSelection();" +
                                                     "if(selection != null){" +
                                                         "var node = null;" +
                                                         "if(anchor == true){" +
                                                             "node = selection.anchorNode;" +
                                                         "}else{" +
                                                             "node = selection.focusNode;" +
                                                         "}" +
                                                         "do{" +
                                                             "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                                 "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                                                     "return node;" +
                                                                 "}" +
                                                             "}" +
                                                             "node = node.parentNode;" +
                                                         "} while(node != null);" +
                                                     "}" +
                                                     "return null;" +
                                                 "}" +

                                                 "function getRubyNodeOffset(offset, node, anchor){" +
                                                     "if(node == anchor){" +
                                                         "return false;" +
                                                     "}else{" +
                                                         "if(node.nodeType != Node.TEXT_NODE){" +
                                                             "if(node.hasChildNodes() == true){" +
                                                                 "for(var i=0; i<node.childNodes.length; i++){" +
                                                                     "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                                         "if(i < node.childNodes.length - 1){" +
                                                                             "if(node.childNodes[i+1].localName != null){" +
                                                                                 "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                                                                                     "offset[1] = node.childNodes[i+1].textContent.length;" +
                                                                                 "}" +
                                                                             "}" +
                                                                         "}" +
                                                                         "return false;" +
                                                                     "}" +
                                                                 "}" +
                                                             "}" +
                                                         "}else{" +
                                                             "offset[0] += node.textContent.length;" +
                                                         "}" +
                                                     "}" +
                                                     "return true;" +
                                                 "}" +

                                                 "function isFocusCaretInRuby(){" +
                                                     "var node = getRubyNode(false);" +
                                                     "if(node != null){" +
                                                         "var selection = window.getSelection();" +
                                                         "if(selection != null){" +
                                                             "if(selection.focusNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                                                                 "return true;" +
                                                             "}else{" +
                                                                 "var offset = new Array(2);" +
                                                                 "offset[0] = 0;offset[1] = 0;" +
                                                                 "getRubyNodeOffset(offset, node, selection.focusNode);" +
                                                                 "offset[0] += selection.focusOffset;" +
                                                                 "if (selection.focusOffset > 0){" +
                                                                     "offset[0] += offset[1];" +
                                                                 "}" +
                                                                 "if(0 < offset[0] && offset[0] < node.textContent.length){" +
                                                                     "return true;" +
                                                                 "}" +
                                                             "}" +
                                                         "}" +
                                                     "}" +
                                                     "return false;" +
                                                 "}" +

                                                 "function getRubyNode(anchor){" +
                                                     "var selection = window.getSelection();" +
                                                     "if(selection != null){" +
                                                         "var node = null;" +
                                                         "if(anchor == true){" +
                                                             "node = selection.anchorNode;" +
                                                         "}else{" +
                                                             "node = selection.focusNode;" +
                                                         "}" +
                                                         "do{" +
                                                             "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                                 "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                                                     "return node;" +
                                                                 "}" +
                                                             "}" +
                                                             "node = node.parentNode;" +
                                                         "} while(node != null);" +
                                                     "}" +
                                                     "return null;" +
                                                 "}" +

                                                 "function getRubyNodeOffset(offset, node, anchor){" +
                                                     "if(node == anchor){" +
                                                         "return false;" +
                                                     "}else{" +
                                                         "if(node.nodeType != Node.TEXT_NODE){" +
                                                             "if(node.hasChildNodes() == true){" +
                                                                 "for(var i=0; i<node.childNodes.length; i++){" +
                                                                     "if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                                         "if(i < node.childNodes.length - 1){" +
                                                                             "if(node.childNodes[i+1].localName != null){" +
                                                                                 "if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                                                                                     "offset[1] = node.childNodes[i+1].textContent.length;" +
                                                                                 "}" +
                                                                             "}" +
                                                                         "}" +
                                                                         "return false;" +
                                                                     "}" +
                                                                 "}" +
                                                             "}" +
                                                         "}else{" +
                                                             "offset[0] += node.textContent.length;" +
                                                         "}" +
                                                     "}" +
                                                     "return true;" +
                                                 "}" +

                                                 "function getNodeBeginOffset(offset, node, anchor){" +
                                                     "if(node.nodeType != Node.TEXT_NODE){" +
                                                         "if(node == anchor){" +
                                                             "return false;" +
                                                         "}else if(node.hasChildNodes() == true){" +
                                                             "for(var i=0; i<node.childNodes.length; i++){" +
                                                                 "if(getNodeBeginOffset(offset, node.childNodes[i], anchor) == false){" +
                                                                     "return false;" +
                                                                 "}" +
                                                             "}" +
                                                         "}" +
                                                     "}else{" +
                                                         "if(node != anchor){" +
                                                             "offset[0] += node.textContent.length;" +
                                                         "}else{" +
                                                             "return false;" +
                                                         "}" +
                                                     "}" +
                                                     "return true;" +
                                                 "}" +
                                               "')"))
                            {
                                // getNodeBeginOffset walks the phrase depth first and adds the
                                // length of every text node it meets before reaching the ruby
                                // element, where the walk stops. The rt text of earlier ruby
                                // elements counts toward the offset, and this element's own rt
                                // text counts toward the length. For example, a phrase with text
                                // xy followed by a ruby with text A and rt a gives [2, 2]: two
                                // characters before the element and two in its textContent. If the
                                // ruby element is not inside the phrase, the walk covers the whole
                                // phrase and the offset equals the phrase's full text length.
                                dynamic rubyObj = offsetResult.Invoke();
                                // A null result means the anchor has no enclosing phrase span or
                                // this second search found no ruby element. A length of zero means
                                // the ruby element has no text at all. Both cases make the method
                                // return null, even though BaseText, RubyText and IsTextuallyRuby
                                // were already written above.
                                if (rubyObj != null && 0 < rubyObj[1])
                                {
                                    // Offset is counted in UTF-16 code units of textContent from
                                    // the start of the phrase. JavaScript string length uses the
                                    // same unit, so the offset lines up with .NET indexing of the
                                    // same text.
                                    rubyInfo.Offset = rubyObj[0];
                                    // Length covers the ruby element's full text, base and rt
                                    // together. For text A with rt a it is 2, while BaseText is
                                    // just A, so Length is not the length of BaseText.
                                    rubyInfo.Length = rubyObj[1];
                                }
                                else
                                {
                                    // The finally clause releases the read lock. rubyInfo keeps
                                    // the base and ruby text written above, but callers receive
                                    // null.
                                    return null;
                                }
                            }
                        }
                        else
                        {
                            // With no ruby element, this script measures the selection itself
                            // inside the anchor's phrase span. getNodeOffset adds the lengths of
                            // the text nodes met depth first before the anchor node, and adding
                            // selection.anchorOffset gives the anchor's position in the phrase
                            // text. A collapsed selection returns length 0, and a focus in a
                            // different phrase returns -1. Otherwise the lower of the two
                            // positions is the start and their difference is the length. For
                            // example, phrase text nodes abc and def, with the anchor at 1 in def
                            // and the focus at 2 in abc, give positions 4 and 2 and the result [2,
                            // 2].
                            using (dynamic offsetResult = (JSObject)outer.ExecuteJavascriptWithResult(
                                "new Function('var phrase = getAnchorPhrase();" +
                                        "if(phrase != null){" +
                                            "var selection = window.getSelection();" +
                                            "if(selection != null){" +
                                                "var anchorOffset = new Array(1);" +
                                                "anchorOffset[0] = 0;" +
                                                "getNodeOffset(anchorOffset, phrase, selection.anchorNode);" +
                                                "anchorOffset[0] += selection.anchorOffset;" +
                                                "if(selection.isCollapsed == true){" +
                                                    "return [anchorOffset[0], 0];" +
                                                "}else{" +
                                                    "if(phrase != getFocusPhrase()){" +
                                                        "return [anchorOffset[0], -1];" +
                                                    "}else{" +
                                                        "var focusOffset = new Array(1);" +
                                                        "focusOffset[0] = 0;" +
                                                        "getNodeOffset(focusOffset, phrase, selection.focusNode);" +
                                                        "focusOffset[0] += selection.focusOffset;" +
                                                        "if(anchorOffset[0] < focusOffset[0]){" +
                                                            "return [anchorOffset[0], focusOffset[0] - anchorOffset[0]];" +
                                                        "}else{" +
                                                            "return [focusOffset[0], anchorOffset[0] - focusOffset[0]];" +
                                                        "}" +
                                                    "}" +
                                                "}" +
                                            "}" +
                                        "}" +
                                        "return null;" +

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

                                        "function getFocusPhrase(){" +
                                            "var selection = window.getSelection();" +
                                            "if(selection != null && selection.focusNode != null){" +
                                                "var node = selection.focusNode;" +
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

                                        "function getNodeOffset(offset, node, anchor){" +
                                            "if(node == anchor){" +
                                                "return false;" +
                                            "}else{" +
                                                "if(node.nodeType != Node.TEXT_NODE){" +
                                                    "if(node.hasChildNodes() == true){" +
                                                        "for(var i=0; i<node.childNodes.length; i++){" +
                                                            "if(getNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                                                "return false;" +
                                                            "}" +
                                                        "}" +
                                                    "}" +
                                                "}else{" +
                                                    "offset[0] += node.textContent.length;" +
                                                "}" +
                                            "}" +
                                            "return true;" +
                                        "}" +
                                 "')"))
                            {
                                // Invoke runs the script against the current selection. The result
                                // is null when the anchor has no phrase span or
                                // window.getSelection returns null. Otherwise it is a two-element
                                // array of start and length.
                                dynamic rubyObj = offsetResult.Invoke();
                                // Only a positive length passes. A caret (length 0), a selection
                                // whose anchor and focus sit in different phrases (length -1) and
                                // a missing result all return null. Plain-text results therefore
                                // always describe a non-empty range inside one phrase.
                                if (rubyObj != null && 0 < rubyObj[1])
                                {
                                    // Offset is the start of the selected range in the phrase text
                                    // whichever direction the selection was made. The script swaps
                                    // the two positions when the focus comes before the anchor.
                                    rubyInfo.Offset = rubyObj[0];
                                    // Length is the number of selected code units in the phrase's
                                    // textContent. Together with Offset it is used below to cut
                                    // BaseText out of that same text.
                                    rubyInfo.Length = rubyObj[1];

                                    // A separate script fetches the phrase span again, because the
                                    // previous one returned only numbers. It uses the same
                                    // ancestor search from the anchor node, so it finds the span
                                    // the offsets were measured in as long as the selection has
                                    // not moved.
                                    using (dynamic phraseResult = (JSObject)outer.ExecuteJavascriptWithResult(
                                        "new Function('return getAnchorPhrase();" +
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
                                                    "')"))
                                    {
                                        // Invoke returns a handle to the span element. Because it
                                        // is dynamic, phraseObj.textContent below reads the
                                        // property from the page element.
                                        dynamic phraseObj = phraseResult.Invoke();
                                        // A missing phrase, or one with no text, ends the method
                                        // with null. Offset and Length are left set in rubyInfo,
                                        // but nothing is returned to the caller.
                                        if (phraseObj != null && String.IsNullOrEmpty(phraseObj.textContent) == false)
                                        {
                                            // textContent joins the text of every descendant, so
                                            // any rt text inside the phrase is part of this
                                            // string. This matches how getNodeOffset summed text
                                            // node lengths, so the offsets index into it directly.
                                            string phraseText = phraseObj.textContent;
                                            // Substring takes the start and length computed by the
                                            // script, so BaseText becomes exactly the selected
                                            // characters. For example, phrase text abcdef with the
                                            // result [2, 2] gives cd. If start plus length went
                                            // past the end of phraseText, Substring would throw
                                            // ArgumentOutOfRangeException, which leaves the method
                                            // after the finally clause releases the lock.
                                            rubyInfo.BaseText = phraseText.Substring(rubyObj[0], rubyObj[1]);
                                        }
                                        else
                                        {
                                            // Returning null here skips the rest of the plain-text
                                            // branch, and the lock is still released in finally.
                                            return null;
                                        }
                                    }
                                }
                                else
                                {
                                    // This is reached for a caret, a cross-phrase selection or a
                                    // selection outside any span with an id. Only Clear has
                                    // touched rubyInfo on this path.
                                    return null;
                                }
                            }
                        }
                    }
                    // Both branches reach this return only after every check has passed. In the
                    // ruby case rubyInfo carries BaseText, RubyText, IsTextuallyRuby, Offset and
                    // Length. In the plain-text case it carries Offset, Length and the selected
                    // BaseText, with the other fields as Clear set them. The next call clears and
                    // refills the rubyInfo field.
                    return rubyInfo;
                }
                finally
                {
                    // This runs on every path out of the try block, including each return of null
                    // and any exception, so the read lock taken at the start is released exactly
                    // once per call.
                    slimLock.ExitReadLock();
                }
            }
        }
    }
}
