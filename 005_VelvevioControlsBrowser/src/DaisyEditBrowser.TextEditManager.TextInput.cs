    /*
     * Inserts typed text into the phrase that holds the browser selection of an Awesomium-hosted
     * document, using JavaScript functions built from strings and run in the page. A flag picks
     * one of two paths. In the first, the phrase and the new text are each flattened into a list
     * of characters tagged with their enclosing element path, spliced in C# at the selection
     * offsets, and written back as HTML. In the second, the page script puts the text in directly
     * at the caret. Both paths bind a global JavaScript object whose editCaption callback reaches
     * the outer browser when an edited phrase lies inside a heading, and both end by calling
     * SendEditCaption.
     */
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    using Awesomium.Core;



    namespace Velvevio.Controls.Browser
    {
        public partial class DaisyEditBrowser : DaisyViewBrowser
        {

            //文字入力による編集
            protected partial class TextEditManager
            {
                /// <summary>
                /// Cleans the typed text, then either rebuilds the current phrase with the text
                /// spliced in (style true) or inserts it at the caret (style false). A phrase is
                /// the nearest span with a non-empty id above the selection, and every script looks
                /// it up again from the live selection. The selection must therefore stay put
                /// between the script calls. If no phrase is found, the caret path does nothing and
                /// the style path writes nothing back.
                /// </summary>
                public void TextInput(string text, bool style)
                {
                    //特殊文字を除去
                    text = Regex.Replace(text, @"([\u0001-\u001f]|[\u007f])+", string.Empty);

                    // The runtime type name serves two purposes: it names the global JavaScript
                    // object, and it is passed with each callback script to fill its {0}
                    // placeholders. This keeps the name the scripts call in step with the name
                    // given to CreateGlobalJavascriptObject. Because GetType() reports the runtime
                    // type, a derived class would produce a different name, and the scripts would
                    // follow it.
                    string objectName = this.GetType().Name;
                    // The using block disposes the JSObject wrapper only after both editing paths
                    // and SendEditCaption have run. Every script that refers to the object runs
                    // inside this block.
                    using (JSObject globalObject = (JSObject)this.outer.CreateGlobalJavascriptObject(objectName))
                    {
                        // When creation yields null, nothing is bound. The scripts test window.{0}
                        // before calling editCaption, so in that case they skip the callback
                        // instead of calling a missing member.
                        if (globalObject != null)
                        {
                            // Scripts call editCaption as {0}.editCaption(phraseId,
                            // textWithoutReadings). Binding it here routes those calls to the
                            // outer browser's OnEditCaption.
                            globalObject.Bind("editCaption", true, this.outer.OnEditCaption);
                        }

                        // The true branch keeps decoration: both the existing phrase and the typed
                        // text are turned into tagged character lists, so the typed text keeps its
                        // own markup and the untouched characters keep theirs. The false branch
                        // leaves structure to the page: it uses the browser's own insertText
                        // command or string concatenation on innerHTML.
                        if (style == true)
                        {
                            //装飾情報更新
                            List<DecorationCharacter> insertElement = new List<DecorationCharacter>();
                            // Starts as the phrase's current characters. After the splice it holds
                            // the new content written back by writePhrase.
                            List<DecorationCharacter> deleteElement = new List<DecorationCharacter>();
                            // The splice bounds start at 0. They keep that value when
                            // measureSelection returns null, for example when the anchor is not
                            // inside an id-bearing span.
                            int deleteStart = 0;
                            // The length stays 0 for a collapsed caret, for a selection whose
                            // focus lies in another phrase (the script's -1 is clamped below), and
                            // when no phrase is found.
                            int deleteLength = 0;

                            // The text is parsed as HTML inside a detached span. Each text
                            // character becomes one string: the character followed by one
                            // "[localName,className,extra]" group for each element between it and
                            // that span. The span itself adds no group. The extra part is the
                            // quoted style attribute, or, for ruby elements, a running node count.
                            // The count is kept in a one-element array so every recursive call
                            // shares it. Worked example: "a<b>c</b>" gives ["a", "c[b,,]"]. The b
                            // element has an empty className and no style, so both fields are
                            // empty. The script is compiled again on each call.
                            dynamic encodeText = (JSObject)this.outer.ExecuteJavascriptWithResult(
                                "new Function('text'," +
                                "               'var span = document.createElement(\"span\");" +
                                "                span.innerHTML = text;" +
                                "                var nodeindex = new Array(1);" +
                                "                nodeindex[0] = 0;" +
                                "                return parceDecoration(span, \"\", false, nodeindex);" +
                                "                function parceDecoration(node, decoration, parce, nodeindex){" +
                                "                 var result = new Array();" +
                                "                 nodeindex[0]++;" +
                                "                 if(node.nodeType != Node.TEXT_NODE){" +
                                "                  if(parce == true){" +
                                "                   if(node.nodeType == Node.ELEMENT_NODE){" +
                                "                    decoration += \"[\" + node.localName + \",\";" +
                                "                    if(node.className != null){" +
                                "                     decoration += node.className;" +
                                "                    }" +
                                "                    decoration += \",\";" +
                                "                    if(node.tagName.toLowerCase() == \"ruby\"){" +
                                "                     decoration += nodeindex;" +
                                "                    }else if(node.hasAttribute(\"style\") == true){" +
                                "                     decoration += \"\\'\";" +
                                "                     decoration += node.getAttribute(\"style\");" +
                                "                     decoration += \"\\'\";" +
                                "                    }" +
                                "                    decoration += \"]\";" +
                                "                   }else{" +
                                "                    decoration += \"[\" + node.localName + \",,]\";" +
                                "                   }" +
                                "                  }" +
                                "                  if(node.hasChildNodes() == true){" +
                                "                   for(var i=0; i<node.childNodes.length; i++){" +
                                "                    result = result.concat(parceDecoration(node.childNodes[i], decoration, true, nodeindex));" +
                                "                   }" +
                                "                  }" +
                                "                 }else{" +
                                "                  for(var i=0; i<node.textContent.length; i++){" +
                                "                   result.push(node.textContent.charAt(i) + decoration);" +
                                "                  }" +
                                "                 }" +
                                "                 return result;" +
                                "                }')");
                            // The using block disposes the function wrapper once the typed text
                            // has been encoded. The returned array is read inside the block,
                            // before the wrapper goes away.
                            using (encodeText)
                            {
                                // This call runs the parser on the cleaned text and returns a
                                // JavaScript array of strings. An empty text yields an empty
                                // array, which leaves insertElement empty, so the splice only
                                // removes the selected characters.
                                dynamic characters = encodeText(text);
                                // The null guard also covers a failed call. In that case
                                // insertElement stays empty and the splice below deletes without
                                // inserting.
                                if (characters != null)
                                {
                                    // The script splits text with charAt, so it produces one entry
                                    // per UTF-16 code unit. A character outside the Basic
                                    // Multilingual Plane therefore gives two entries, and
                                    // measureSelection counts it the same way, so offsets stay
                                    // aligned.
                                    for (int i = 0; i < characters.Length; i++)
                                    {
                                        // Each entry is a single encoded string: the character
                                        // first, then its decoration groups. For ruby base and
                                        // reading text, the groups include the ruby's count, so
                                        // characters from two separate ruby elements carry
                                        // different paths.
                                        insertElement.Add(new DecorationCharacter(characters[i]));
                                    }
                                }
                            }
                            // Uses the same encoding as for the typed text, applied to the phrase
                            // that will receive it, so the two lists can be spliced character for
                            // character. Readings inside rt appear as characters too. The phrase
                            // is the nearest span with a non-empty id above the selection anchor.
                            // encodePhrase, measureSelection and writePhrase each look it up from the selection
                            // again, so the selection must not move between these calls. Returns
                            // null when no phrase is found.
                            dynamic encodePhrase = (JSObject)this.outer.ExecuteJavascriptWithResult(
                                "new Function('id'," +
                                "               'var phrase;" +
                                "                if(id == undefined){" +
                                "                 phrase = getCurrentPhrase();" +
                                "                }else{" +
                                "                 phrase = document.getElementById(id);" +
                                "                }" +
                                "                if(phrase != null){" +
                                "                 var nodeindex = new Array(1);" +
                                "                 nodeindex[0] = 0;" +
                                "                 return parceDecoration(phrase, \"\", false, nodeindex);" +
                                "                }" +
                                "                return null;" +
                                "                function getCurrentPhrase(){" +
                                "                 return getAnchorPhrase();" +
                                "                }" +
                                "                function getAnchorPhrase(){" +
                                "                 var selection = window.getSelection();" +
                                "                 if(selection != null && selection.anchorNode != null){" +
                                "                  var node = selection.anchorNode;" +
                                "                  do{" +
                                "                   if(node.nodeType == Node.ELEMENT_NODE){" +
                                "                    if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                "                     return node;" +
                                "                    }" +
                                "                   }" +
                                "                   node = node.parentNode;" +
                                "                  } while(node != null);" +
                                "                 }" +
                                "                 return null;" +
                                "                }" +
                                "                function parceDecoration(node, decoration, parce, nodeindex){" +
                                "                 var result = new Array();" +
                                "                 nodeindex[0]++;" +
                                "                 if(node.nodeType != Node.TEXT_NODE){" +
                                "                  if(parce == true){" +
                                "                   if(node.nodeType == Node.ELEMENT_NODE){" +
                                "                    decoration += \"[\" + node.localName + \",\";" +
                                "                    if(node.className != null){" +
                                "                     decoration += node.className;" +
                                "                    }" +
                                "                    decoration += \",\";" +
                                "                    if(node.tagName.toLowerCase() == \"ruby\"){" +
                                "                     decoration += nodeindex;" +
                                "                    }else if(node.hasAttribute(\"style\") == true){" +
                                "                     decoration += \"\\'\";" +
                                "                     decoration += node.getAttribute(\"style\");" +
                                "                     decoration += \"\\'\";" +
                                "                    }" +
                                "                    decoration += \"]\";" +
                                "                   }else{" +
                                "                    decoration += \"[\" + node.localName + \",,]\";" +
                                "                   }" +
                                "                  }" +
                                "                  if(node.hasChildNodes() == true){" +
                                "                   for(var i=0; i<node.childNodes.length; i++){" +
                                "                    result = result.concat(parceDecoration(node.childNodes[i], decoration, true, nodeindex));" +
                                "                   }" +
                                "                  }" +
                                "                 }else{" +
                                "                  for(var i=0; i<node.textContent.length; i++){" +
                                "                   result.push(node.textContent.charAt(i) + decoration);" +
                                "                  }" +
                                "                 }" +
                                "                 return result;" +
                                "                }')");
                            // The wrapper is disposed as soon as the phrase has been encoded. The
                            // phrase itself is looked up again later by measureSelection and
                            // writePhrase.
                            using (encodePhrase)
                            {
                                // default(JSValue) is passed as the id, so the script finds the
                                // phrase from the selection anchor. Whether this argument arrives
                                // as undefined or null, the loose test id == undefined holds,
                                // because loose equality treats the two alike.
                                dynamic characters = encodePhrase(default(JSValue));
                                // Null means no phrase contains the anchor. deleteElement then
                                // stays empty, measureSelection also returns null, and the splice
                                // simply places the typed characters into an empty list.
                                if (characters != null)
                                {
                                    // Each character of the phrase, reading text inside rt
                                    // included, becomes one entry in document order. The indexes
                                    // therefore match the offsets measureSelection returns.
                                    for (int i = 0; i < characters.Length; i++)
                                    {
                                        // After the splice, this list carries the phrase's
                                        // surviving characters and their decorations into
                                        // ConvertTagString.
                                        deleteElement.Add(new DecorationCharacter(characters[i]));
                                    }
                                }
                            }
                            // Returns [start, length] for the selection, counted in the same
                            // character units that encodePhrase produces, so the pair can index
                            // deleteElement directly. Text nodes before the anchor are summed in
                            // document order, and readings inside rt count as well. When the
                            // anchor's text is followed by an rt sibling and the caret is at the
                            // end of that text, the reading's length is added too, so the position lands
                            // after the reading. For <ruby>ab<rt>xyz</rt></ruby>c with the caret
                            // after "ab", the start is 2 + 3 = 5, just before "c". When both ends
                            // lie in the phrase, a backward selection is reordered so start is the
                            // smaller offset. A collapsed selection gives length 0.
                            dynamic measureSelection = (JSObject)this.outer.ExecuteJavascriptWithResult(
                                "new Function('var phrase = getAnchorPhrase();" +
                                "               if(phrase != null){" +
                                "                var selection = window.getSelection();" +
                                "                if(selection != null){" +
                                "                 var anchorOffset = new Array(2);" +
                                "                 anchorOffset[0] = 0;" +
                                "                 anchorOffset[1] = 0;" +
                                "                 getRubyNodeOffset(anchorOffset, phrase, selection.anchorNode);" +
                                "                 anchorOffset[0] += selection.anchorOffset;" +
                                "                 if (selection.anchorOffset > 0 && selection.anchorOffset == selection.anchorNode.textContent.length){" +
                                "                  anchorOffset[0] += anchorOffset[1];" +
                                "                 }" +
                                "                 if(selection.isCollapsed == true){" +
                                "                  return [anchorOffset[0], 0];" +
                                "                 }else{" +
                                "                  if(phrase != getFocusPhrase()){" +
                                "                   return [anchorOffset[0], -1];" +
                                "                  }else{" +
                                "                   var focusOffset = new Array(2);" +
                                "                   focusOffset[0] = 0;" +
                                "                   focusOffset[1] = 0;" +
                                "                   getRubyNodeOffset(focusOffset, phrase, selection.focusNode);" +
                                "                   focusOffset[0] += selection.focusOffset;" +
                                "                   if (selection.focusOffset > 0 && selection.focusOffset == selection.focusNode.textContent.length){" +
                                "                    focusOffset[0] += focusOffset[1];" +
                                "                   }" +
                                "                   if(anchorOffset[0] < focusOffset[0]){" +
                                "                    return [anchorOffset[0], focusOffset[0] - anchorOffset[0]];" +
                                "                   }else{" +
                                "                    return [focusOffset[0], anchorOffset[0] - focusOffset[0]];" +
                                "                   }" +
                                "                  }" +
                                "                 }" +
                                "                }" +
                                "               }" +
                                "               return null;" +
                                "               function getAnchorPhrase(){" +
                                "                var selection = window.getSelection();" +
                                "                if(selection != null && selection.anchorNode != null){" +
                                "                 var node = selection.anchorNode;" +
                                "                 do{" +
                                "                  if(node.nodeType == Node.ELEMENT_NODE){" +
                                "                   if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                "                    return node;" +
                                "                   }" +
                                "                  }" +
                                "                  node = node.parentNode;" +
                                "                 } while(node != null);" +
                                "                }" +
                                "                return null;" +
                                "               }" +
                                "               function getFocusPhrase(){" +
                                "                var selection = window.getSelection();" +
                                "                if(selection != null && selection.focusNode != null){" +
                                "                 var node = selection.focusNode;" +
                                "                 do{" +
                                "                  if(node.nodeType == Node.ELEMENT_NODE){" +
                                "                   if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                "                    return node;" +
                                "                   }" +
                                "                  }" +
                                "                  node = node.parentNode;" +
                                "                 } while(node != null);" +
                                "                }" +
                                "                return null;" +
                                "               }" +
                                "               function getRubyNodeOffset(offset, node, anchor){" +
                                "                if(node == anchor){" +
                                "                 return false;" +
                                "                }else{" +
                                "                 if(node.nodeType != Node.TEXT_NODE){" +
                                "                  if(node.hasChildNodes() == true){" +
                                "                   for(var i=0; i<node.childNodes.length; i++){" +
                                "                    if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){" +
                                "                     if(i < node.childNodes.length - 1){" +
                                "                      if(node.childNodes[i+1].localName != null){" +
                                "                       if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){" +
                                "                        offset[1] = node.childNodes[i+1].textContent.length;" +
                                "                       }" +
                                "                      }" +
                                "                     }" +
                                "                     return false;" +
                                "                    }" +
                                "                   }" +
                                "                  }" +
                                "                 }else{" +
                                "                  offset[0] += node.textContent.length;" +
                                "                 }" +
                                "                }" +
                                "                return true;" +
                                "               }')");
                            // The wrapper is disposed after the two numbers have been copied into
                            // C# ints. Nothing later reads the JavaScript array.
                            using (measureSelection)
                            {
                                // The call takes no arguments and returns a two-element array, or
                                // null when no phrase contains the anchor.
                                dynamic range = measureSelection();
                                // On null, deleteStart and deleteLength stay 0, so the typed
                                // characters are inserted at index 0.
                                if (range != null)
                                {
                                    // The start is already the smaller of the anchor and focus
                                    // positions when both lie in the phrase. When only the anchor
                                    // does, the start is the anchor position.
                                    int startIndex = range[0];
                                    // The length is -1 when the focus lies in a different phrase
                                    // from the anchor. Otherwise it is the distance between the
                                    // two positions, or 0 when the selection is collapsed.
                                    int removeLength = range[1];

                                    // deleteStart is an index into deleteElement, which holds one
                                    // entry per encoded character. The same value is used for both
                                    // the removal and the insertion.
                                    deleteStart = startIndex;
                                    // A -1 length from a cross-phrase selection is turned into 0.
                                    // Such a selection then removes nothing, and the text is
                                    // inserted at the anchor position. Example: range [4, -1]
                                    // gives deleteStart 4 and deleteLength 0.
                                    deleteLength = removeLength < 0 ? 0 : removeLength;
                                }
                            }
                            // Removing before inserting at the same index makes the typed
                            // characters take the place of the selected ones. With a collapsed
                            // selection nothing is removed and the text is only inserted. If
                            // measureSelection found no phrase, both values stay 0 and the text goes to the
                            // front.
                            deleteElement.RemoveRange(deleteStart, deleteLength);
                            // InsertRange accepts an index equal to the list's count and appends
                            // there. A caret after the last character of "abc" (start 3, length 0)
                            // therefore adds the typed text at the end. As a worked splice: phrase
                            // "abcde" with start 1 and length 2 loses "bc" to give "ade", and
                            // typed "X" then gives "aXde".
                            deleteElement.InsertRange(deleteStart, insertElement);

                            // The phrase (found from the selection when id is undefined) has its
                            // innerHTML replaced with the given markup. The browser re-parses it,
                            // so the old nodes, and with them the caret position, are replaced. If
                            // the phrase lies inside an h1 to h6 element (any case), the script
                            // then calls editCaption with the phrase id and its text with every rt
                            // emptied. Example: <ruby>ab<rt>xyz</rt></ruby>c is reported as "abc".
                            // Nothing is returned, and no phrase means no change and no callback.
                            dynamic writePhrase = (JSObject)this.outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(
                                "new Function('id'," +
                                "              'text'," +
                                "              'var phrase;" +
                                "               if(id == undefined){" +
                                "                phrase = getCurrentPhrase();" +
                                "               }else{" +
                                "                phrase = document.getElementById(id);" +
                                "               }" +
                                "               if(phrase != null){" +
                                "                phrase.innerHTML = text;" +
                                "                if(window.{0} && isHeadingPhrase(phrase) == true){" +
                                "                 {0}.editCaption(phrase.id, getNonRubyText(phrase));" +
                                "                }" +
                                "               }" +
                                "               function getCurrentPhrase(){" +
                                "                return getAnchorPhrase();" +
                                "               }" +
                                "               function getAnchorPhrase(){" +
                                "                var selection = window.getSelection();" +
                                "                if(selection != null && selection.anchorNode != null){" +
                                "                 var node = selection.anchorNode;" +
                                "                 do{" +
                                "                  if(node.nodeType == Node.ELEMENT_NODE){" +
                                "                   if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                "                    return node;" +
                                "                   }" +
                                "                  }" +
                                "                  node = node.parentNode;" +
                                "                 } while(node != null);" +
                                "                }" +
                                "                return null;" +
                                "               }" +
                                "               function isHeadingPhrase(node){" +
                                "                if(node == null){" +
                                "                 node = getCurrentPhrase();" +
                                "                 if(node == null){" +
                                "                  return false;" +
                                "                 }" +
                                "                }" +
                                "                do{" +
                                "                 if(node.nodeType == Node.ELEMENT_NODE){" +
                                "                  if(node.tagName.match(/^(h|H)[1-6]$/) != null){" +
                                "                   return true;" +
                                "                  }" +
                                "                 }" +
                                "                 node = node.parentNode;" +
                                "                } while(node != null);" +
                                "                return false;" +
                                "               }" +
                                "               function getNonRubyText(node){" +
                                "                if(node.nodeType == Node.ELEMENT_NODE){" +
                                "                 var ruby = document.createElement(\"span\");" +
                                "                 ruby.innerHTML = node.innerHTML;" +
                                "                 var rts = ruby.getElementsByTagName(\"rt\");" +
                                "                 for(var i = 0; i < rts.length; i++){" +
                                "                  rts[i].textContent = \"\";" +
                                "                 }" +
                                "                 return ruby.textContent;" +
                                "                }else{" +
                                "                 return null;" +
                                "                }" +
                                "               }')", objectName));
                            // The using block disposes the writer wrapper after its single call.
                            using (dynamic function = writePhrase)
                            {
                                // With a null wrapper the spliced list is dropped, and the
                                // document keeps its old phrase content.
                                if (function != null)
                                {
                                    // The id is again left default so the writer targets the
                                    // phrase at the selection anchor, the same one that was
                                    // encoded and measured above. ConvertTagString turns the
                                    // spliced character list back into the markup that becomes the
                                    // phrase's innerHTML.
                                    function(default(JSValue), DecorationCharacter.ConvertTagString(deleteElement));
                                }
                            }
                        }
                        else
                        {
                            // The script acts only when anchor and focus are the same node. It
                            // refuses to act when that node or its parent is an rt element, so
                            // typing inside a reading is ignored. It also refuses when the whole
                            // phrase is selected and the text has nothing but spaces. If the whole
                            // phrase is selected, the text replaces its innerHTML and the caret
                            // collapses at the phrase end. Inside ruby, text is prepended to the
                            // phrase at offset 0; otherwise it is appended after the ruby element
                            // through outerHTML. Anywhere else, execCommand("insertText") inserts
                            // the text, replacing any selection. After an edit in a heading
                            // phrase, editCaption reports the phrase text without its readings.
                            dynamic editAtCaret = (JSObject)this.outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(
                                "new Function('text'," +
                                "              'var selection = window.getSelection();" +
                                "               if(selection.anchorNode == selection.focusNode){" +
                                "                if(isRubyTextNode(selection.anchorNode) == true || isRubyTextNode(selection.anchorNode.parentNode) == true){" +
                                "                 return false;" +
                                "                }" +
                                "                var phrase = getCurrentPhrase();" +
                                "                if(phrase != null){" +
                                "                 var length = selection.focusOffset < selection.anchorOffset ? " +
                                "                              selection.anchorOffset - selection.focusOffset : " +
                                "                              selection.focusOffset - selection.anchorOffset;" +
                                "                 if(length == phrase.textContent.length && text.replace(/ /g,\"\").length == 0){" +
                                "                  return false;" +
                                "                 }else{" +
                                "                  if(length == phrase.textContent.length){" +
                                "                   phrase.innerHTML = text;" +
                                "                   selection.collapse(phrase, phrase.childNodes.length);" +
                                "                  }else{" +
                                "                   if(selection != null && selection.focusNode.parentElement.localName.toLowerCase() == \"ruby\"){" +
                                "                    if(selection.focusOffset == 0){" +
                                "                     phrase.innerHTML = text + phrase.innerHTML;" +
                                "                    }else{" +
                                "                     selection.focusNode.parentNode.outerHTML += text;" +
                                "                    }" +
                                "                   }else{" +
                                "                    document.execCommand(\"insertText\", false, text);" +
                                "                   }" +
                                "                  }" +
                                "                  var heading = getHeadingPhrase();" +
                                "                  if(window.{0} && heading != null){" +
                                "                   {0}.editCaption(heading.id, getNonRubyText(heading));" +
                                "                  }" +
                                "                  return true;" +
                                "                 }" +
                                "                }" +
                                "                return false;" +
                                "               }" +
                                "               function getCurrentPhrase(){" +
                                "                return getAnchorPhrase();" +
                                "               }" +
                                "               function getAnchorPhrase(){" +
                                "                var selection = window.getSelection();" +
                                "                if(selection != null && selection.anchorNode != null){" +
                                "                 var node = selection.anchorNode;" +
                                "                 do{" +
                                "                  if(node.nodeType == Node.ELEMENT_NODE){" +
                                "                   if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                                "                    return node;" +
                                "                   }" +
                                "                  }" +
                                "                  node = node.parentNode;" +
                                "                 } while(node != null);" +
                                "                }" +
                                "                return null;" +
                                "               }" +
                                "               function isHeadingPhrase(node){" +
                                "                if(node == null){" +
                                "                 node = getCurrentPhrase();" +
                                "                 if(node == null){" +
                                "                  return false;" +
                                "                 }" +
                                "                }" +
                                "                do{" +
                                "                 if(node.nodeType == Node.ELEMENT_NODE){" +
                                "                  if(node.tagName.match(/^(h|H)[1-6]$/) != null){" +
                                "                   return true;" +
                                "                  }" +
                                "                 }" +
                                "                 node = node.parentNode;" +
                                "                } while(node != null);" +
                                "                return false;" +
                                "               }" +
                                "               function getHeadingPhrase(){" +
                                "                if(isHeadingPhrase(null) == true){" +
                                "                 return getCurrentPhrase();" +
                                "                }" +
                                "                return null;" +
                                "               }" +
                                "               function getNonRubyText(node){" +
                                "                if(node.nodeType == Node.ELEMENT_NODE){" +
                                "                 var ruby = document.createElement(\"span\");" +
                                "                 ruby.innerHTML = node.innerHTML;" +
                                "                 var rts = ruby.getElementsByTagName(\"rt\");" +
                                "                 for(var i = 0; i < rts.length; i++){" +
                                "                  rts[i].textContent = \"\";" +
                                "                 }" +
                                "                 return ruby.textContent;" +
                                "                }else{" +
                                "                 return null;" +
                                "                }" +
                                "               }" +
                                "               function isRubyTextNode(node){" +
                                "                if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                                "                 if(node.tagName.toLowerCase() == \"rt\"){" +
                                "                  return true;" +
                                "                 }" +
                                "                }" +
                                "                return false;" +
                                "               }')", objectName));
                            // The wrapper is disposed after one call. The script returns true
                            // after an edit and false when it refuses one, but that result is not
                            // read here.
                            using (dynamic function = editAtCaret)
                            {
                                // The text passed in is the cleaned string. On the whole-phrase
                                // and ruby paths it goes through innerHTML or outerHTML, so any
                                // markup in it is parsed instead of shown literally.
                                function(text);
                            }
                        }

                        // This runs after either branch and any editCaption callbacks that branch
                        // triggered, and it runs before globalObject is disposed at the end of the
                        // using block.
                        this.outer.SendEditCaption();
                    }
                }
            }
        }
    }
