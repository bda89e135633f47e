/*
 * Splits the phrase span holding the caret into two phrases at the caret, keeping each character's
 * inline decoration. DividePhrase takes the write lock, then runs a series of JavaScript functions
 * in the browser in a fixed order. The first checks whether the selection allows a split. The
 * second turns the caret into a character index within the phrase. The third flattens the phrase
 * into one decorated string per character. The phrase is then rewritten with the front characters,
 * and a new span with a fresh id and the back characters is inserted after it, with that id handed
 * back through insertid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class PhraseEditManager
        {
            /// <value>フレーズを分割する</value>
            public bool DividePhrase(ref string insertid)
            {
                // The write lock covers every browser script below, so the checks, the rewrite of
                // the current phrase and the insertion of the new one run as one step against
                // other users of slimLock; the finally block releases it on every return path.
                this.slimLock.EnterWriteLock();

                // Any exception from a script call or from the dynamic accesses on its results is
                // caught below and turned into a false result, so callers only ever see true or
                // false.
                try
                {
                    // Character index in the phrase's flattened text where the split happens. Ruby
                    // annotation (rt) characters are counted, so it lines up with the
                    // per-character list built later.
                    int anchorCaretRubyOffset = 0;

                    // フレーズ内での分割を確認する
                    using (dynamic jsValueAbleToDivide = (JSObject)this.outer.ExecuteJavascriptWithResult(
                        "new Function('" +
                            "var selection = window.getSelection();" +
                            "if(selection != null){" +
                                "if(selection.isCollapsed == false){" +
                                    "return false;" +
                                "}else if(isAnchorCaretInRuby() == true){" +
                                    "return false;" +
                                "}else if(isFigcaptionPhrase(selection.anchorNode) == true){" +
                                    "return false;" +
                                "}else if(isListPhrase(selection.anchorNode) == true){" +
                                    "return false;" +
                                "}" +
                            "}" +
                            "return true;" +
                            "function isAnchorCaretInRuby(){" +
                                "var node = getRubyNode(true);" +
                                "if(node != null){" +
                                    "var selection = window.getSelection();" +
                                    "if(selection != null){" +
                                        "if(selection.anchorNode.parentNode.localName.toLowerCase() == \"rt\"){" +
                                            "return true;" +
                                        "}else{" +
                                            "var offset = new Array(2);" +
                                            "offset[0] = 0;" +
                                            "offset[1] = 0;" +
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
                            "function isListPhrase(node){" +
                                "if(node == null){" +
                                    "node = getCurrentPhrase();" +
                                "}" +
                                "do{" +
                                    "if(node.nodeType == Node.ELEMENT_NODE){" +
                                        "if(node.tagName.toLowerCase() == \"li\"){" +
                                            "return true;" +
                                        "}" +
                                    "}" +
                                    "node = node.parentNode;" +
                                "} while(node != null);" +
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
                        "')"))
                    {
                        // The script returns false for a non-collapsed selection, and when the
                        // caret is strictly inside a ruby base or in its rt text, inside a
                        // figcaption, or inside an li. In every other case, including no selection
                        // at all, it returns true.
                        dynamic ableToDivide = jsValueAbleToDivide();
                        // Inside a ruby, with base "AB" and rt "xy", a caret at the end of "AB"
                        // gives 0 + 2 + 2 = 4. That is not less than the ruby's text length of 4,
                        // so it counts as after the ruby and the split is allowed. A caret between
                        // "A" and "B" gives 1 + 2 = 3, which blocks it.
                        if (ableToDivide == false)
                        {
                            // Returning from inside the try still runs the finally block, so the
                            // lock is released.
                            return false;
                        }
                    }

                    // The script walks the anchor phrase depth-first, adding up the text lengths
                    // of text nodes that come before the anchor node. If the anchor node is
                    // followed by an rt sibling, it adds that rt's length when the anchor offset
                    // is above zero. It returns [start, length] for the selection, or null when no
                    // phrase with an id is found.
                    using (dynamic jsValueOffset = (JSObject)this.outer.ExecuteJavascriptWithResult(
                        "new Function('" +
                            "var phrase = getAnchorPhrase();" +
                            "if(phrase != null){" +
                                "var selection = window.getSelection();" +
                                "if(selection != null){" +
                                    "var anchorOffset = new Array(2);" +
                                    "anchorOffset[0] = 0;" +
                                    "anchorOffset[1] = 0;" +
                                    "getRubyNodeOffset(anchorOffset, phrase, selection.anchorNode);" +
                                    "anchorOffset[0] += selection.anchorOffset;" +
                                    "if (selection.anchorOffset > 0){" +
                                        "anchorOffset[0] += anchorOffset[1];" +
                                    "}" +
                                    "if(selection.isCollapsed == true){" +
                                        "return [anchorOffset[0], 0];" +
                                    "}else{" +
                                        "if(phrase != getFocusPhrase()){" +
                                            "return [anchorOffset[0], -1];" +
                                        "}else{" +
                                            "var focusOffset = new Array(2);" +
                                            "focusOffset[0] = 0;" +
                                            "focusOffset[1] = 0;" +
                                            "getRubyNodeOffset(focusOffset, phrase, selection.focusNode);" +
                                            "focusOffset[0] += selection.focusOffset;" +
                                            "if (selection.focusOffset > 0){" +
                                                "focusOffset[0] += focusOffset[1];" +
                                            "}" +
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
                        // For <span><ruby>AB<rt>xy</rt></ruby>CD</span> with the caret after "C",
                        // the walk adds 2 for "AB" and 2 for "xy". Adding the anchor offset of 1
                        // gives offsets[0] = 5.
                        dynamic offsets = jsValueOffset();
                        // An index of 0 means the caret is at the very start of the phrase, where
                        // a split would leave an empty front phrase, so both that case and a null
                        // result end with false.
                        if (offsets != null && 0 < offsets[0])
                        {
                            // Only the start index is used. Because the first script already
                            // rejected non-collapsed selections, the second element is 0 here.
                            anchorCaretRubyOffset = (int)offsets[0];
                        }
                        else
                        {
                            // The finally block still releases the lock on this early return.
                            return false;
                        }
                    }

                    // Passing an undefined id makes the script use the caret's phrase.
                    // parceDecoration emits one string per character, including rt text. Each
                    // string is the character followed by a "[tag,class,extra]" group for every
                    // element between the phrase and that character. The extra part is the node
                    // counter for ruby elements, or the quoted style attribute for other elements
                    // that have one.
                    using (dynamic phraseXMLTagTextsObject = (JSObject)this.outer.ExecuteJavascriptWithResult(
                        "new Function('id','" +
                            "var phrase;" +
                            "if(id == undefined){" +
                                "phrase = getCurrentPhrase();" +
                            "}else{" +
                                "phrase = document.getElementById(id);" +
                            "}" +
                            "if(phrase != null){" +
                                "var nodeindex = new Array(1);" +
                                "nodeindex[0] = 0;" +
                                "return parceDecoration(phrase, \"\", false, nodeindex);" +
                            "}" +
                            "return null;" +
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
                            "function parceDecoration(node, decoration, parce, nodeindex)" +
                            "{" +
                                "var result = new Array();" +
                                "nodeindex[0]++;" +
                                "if(node.nodeType != Node.TEXT_NODE)" +
                                "{" +
                                    "if(parce == true){" +
                                        "if(node.nodeType == Node.ELEMENT_NODE){" +
                                            "decoration += \"[\" + node.localName + \",\";" +
                                            "if(node.className != null){" +
                                                "decoration += node.className;" +
                                            "}" +
                                            "decoration += \",\";" +
                                            "if(node.tagName.toLowerCase() == \"ruby\"){" +
                                                "decoration += nodeindex;" +
                                            "}else if(node.hasAttribute(\"style\") == true){" +
                                                "decoration += \"\\'\";" +
                                                "decoration += node.getAttribute(\"style\");" +
                                                "decoration += \"\\'\";" +
                                            "}" +
                                            "decoration += \"]\";" +
                                        "}else{" +
                                            "decoration += \"[\" + node.localName + \",,]\";" +
                                        "}" +
                                    "}" +
                                    "if(node.hasChildNodes() == true){" +
                                        "for(var i=0; i<node.childNodes.length; i++){" +
                                            "result = result.concat(parceDecoration(node.childNodes[i], decoration, true, nodeindex));" +
                                        "}" +
                                    "}" +
                                "}else{" +
                                    "for(var i=0; i<node.textContent.length; i++){" +
                                        "result.push(node.textContent.charAt(i) + decoration);" +
                                    "}" +
                                "}" +
                                "return result;" +
                            "}" +
                        "')"))
                    {
                        // A fresh JSValue is passed as the id argument, and the script treats it
                        // as undefined, so the phrase is again found from the selection anchor,
                        // the same phrase the offset was measured in.
                        dynamic phraseXMLTagTexts = phraseXMLTagTextsObject(new JSValue());
                        // Null means no phrase with an id was found at the anchor. Execution then
                        // falls through to the final return false.
                        if (phraseXMLTagTexts != null)
                        {
                            // Each decorated string becomes one DecorationCharacter, so list
                            // indexes are the same character indexes the offset script produced.
                            List<ViewBrowser.DecorationCharacter> characters = new List<ViewBrowser.DecorationCharacter>();
                            // phraseXMLTagTexts is a dynamic JavaScript array, so Length and the
                            // indexer are resolved at run time against the returned value.
                            for (int i = 0; i < phraseXMLTagTexts.Length; i++)
                            {
                                // Each DecorationCharacter is built from its single decorated
                                // string.
                                characters.Add(new ViewBrowser.DecorationCharacter(phraseXMLTagTexts[i]));
                            }

                            // An index equal to the count means the caret sits at the end of the
                            // phrase, which would leave an empty back phrase. That case, like any
                            // larger index, skips the split and returns false.
                            if (anchorCaretRubyOffset < characters.Count)
                            {
                                // With the characters A, B, x, y, C, D and index 5, the front part
                                // is A B x y C, which keeps the whole ruby with its rt text.
                                List<ViewBrowser.DecorationCharacter> frontCharacters = characters.GetRange(0, anchorCaretRubyOffset);
                                // The back part has Count - index elements, here 6 - 5 = 1, the
                                // single D. The two ranges together cover every character exactly
                                // once.
                                List<ViewBrowser.DecorationCharacter> backCharacters = characters.GetRange(anchorCaretRubyOffset, characters.Count - anchorCaretRubyOffset);
                                // The runtime type name of this manager is used as the name of the
                                // global JavaScript object. The rewrite script reaches back into
                                // .NET through that object.
                                string objectName = this.GetType().Name;

                                // The global object is disposed by this using block. That happens
                                // only after the rewrite script has run and SendEditCaption has
                                // been called.
                                using (JSObject globalObject = (JSObject)this.outer.CreateGlobalJavascriptObject(objectName))
                                {
                                    // The script marks with {0} the places where the global
                                    // object's name goes, and objectName is passed with it to
                                    // Func.SetCallbackObject. The function replaces the phrase's
                                    // innerHTML with the given text. If the phrase lies inside an
                                    // h1 to h6 element and the global object exists, it calls
                                    // editCaption with the phrase id and the phrase text without
                                    // the rt content.
                                    using (dynamic jsValueDocumentObject = (JSObject)this.outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(
                                        "new Function('id','text', '" +
                                            "var phrase;" +
                                            "if(id == undefined){" +
                                                "phrase = getCurrentPhrase();" +
                                            "}else{" +
                                                "phrase = document.getElementById(id);" +
                                            "}" +
                                            "if(phrase != null){" +
                                                "phrase.innerHTML = text;" +
                                                "if(window.{0} && isHeadingPhrase(phrase) == true){" +
                                                    "{0}.editCaption(phrase.id, getNonRubyText(phrase));" +
                                                "}" +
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
                                            "function getNonRubyText(node){" +
                                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                    "var ruby = document.createElement(\"span\");" +
                                                    "ruby.innerHTML = node.innerHTML;" +
                                                    "var rts = ruby.getElementsByTagName(\"rt\");" +
                                                    "for(var i = 0; i < rts.length; i++){" +
                                                        "rts[i].textContent = \"\";" +
                                                    "}" +
                                                    "return ruby.textContent;" +
                                                "}else{" +
                                                    "return null;" +
                                                "}" +
                                            "}" +
                                        "')", objectName)))
                                    {
                                        // The global object is null-checked before editCaption is
                                        // bound to it, so a failed creation skips only the
                                        // binding.
                                        if (globalObject != null)
                                        {
                                            // The binding has to exist before the rewrite runs,
                                            // because the script only calls editCaption when
                                            // window.{0} is present when the function is executed.
                                            globalObject.Bind("editCaption", true, new JavascriptMethodEventHandler(this.outer.OnEditCaption));
                                        }
                                        // The script result is null-checked before it is called as
                                        // a function, so the front text is not written when the
                                        // function could not be created.
                                        if (jsValueDocumentObject != null)
                                        {
                                            // The undefined id makes the script target the caret's
                                            // phrase, whose content becomes the markup rebuilt
                                            // from the front characters.
                                            jsValueDocumentObject(new JSValue(), ViewBrowser.DecorationCharacter.ConvertTagString(frontCharacters));
                                        }
                                        // SendEditCaption is called after the rewrite, whether or
                                        // not the rewrite function could be created.
                                        this.outer.SendEditCaption();
                                    }
                                }

                                // The insert function takes outerHtml and then id. It is called
                                // below with only the HTML, so id is undefined, compares equal to
                                // null, and the caret's phrase is used as the reference node.
                                using (dynamic jsValueInsertObject = (JSObject)this.outer.ExecuteJavascriptWithResult(
                                    "new Function('outerHtml','id','" +
                                        "var phrase = null;" +
                                        "if(id == null){" +
                                            "phrase = getCurrentPhrase();" +
                                        "}else{" +
                                            "phrase = document.getElementById(id);" +
                                        "}" +
                                        "insertNextPhrase(phrase, outerHtml);" +
                                        "function insertNextPhrase(phrase, outerHtml){" +
                                            "if(phrase != null){" +
                                                "if(isHeadingPhrase(phrase) == false && isSkippablePhrase(phrase) == false){" +
                                                    "phrase.insertAdjacentHTML(\"afterend\", outerHtml);" +
                                                "}else{" +
                                                    "if(isHeadingPhrase(phrase) == true){" +
                                                        "phrase = getCurrentHeading(phrase);" +
                                                    "}" +
                                                    "if(isFigurePhrase(phrase) == true || isInnerParagraphSkipPhrase(phrase) == true){" +
                                                        "phrase.insertAdjacentHTML(\"afterend\", outerHtml);" +
                                                    "}else{" +
                                                        "phrase.insertAdjacentHTML(\"afterend\",  \"<p>\" + outerHtml + \"</p>\");" +
                                                    "}" +
                                                "}" +
                                            "}" +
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
                                        "function isInnerParagraphSkipPhrase(node){" +
                                            "if(node == null){" +
                                                "node = getCurrentPhrase();" +
                                            "}" +
                                            "do{" +
                                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                    "if(node.tagName.toLowerCase() == \"span\" && node.getAttribute(\"epub:type\") != null){" +
                                                        "if(node.getAttribute(\"epub:type\") == \"pagebreak\" || node.getAttribute(\"epub:type\") == \"help\" || node.getAttribute(\"epub:type\") == \"noteref\"){" +
                                                            "return true;" +
                                                        "}else{" +
                                                            "return false;" +
                                                        "}" +
                                                    "}" +
                                                "}" +
                                                "node = node.parentNode;" +
                                            "} while(node != null);" +
                                            "return false;" +
                                        "}" +
                                        "function isFigurePhrase(node){" +
                                            "if(node == null){" +
                                                "node = getCurrentPhrase();" +
                                            "}" +
                                            "do{" +
                                                "if(node.nodeType == Node.ELEMENT_NODE){" +
                                                    "if(node.tagName.toLowerCase() == \"figure\"){" +
                                                        "return true;" +
                                                    "}" +
                                                "}" +
                                                "node = node.parentNode;" +
                                            "} while(node != null);" +
                                            "return false;" +
                                        "}" +
                                    "')"))
                                {
                                    // If the insert function could not be created, no new phrase
                                    // is added and the method returns false. By then the front
                                    // text has already been written into the current phrase.
                                    if (jsValueInsertObject != null)
                                    {
                                        // The back characters are rebuilt into markup the same way
                                        // as the front, so their decorations carry over into the
                                        // new phrase.
                                        string backText = ViewBrowser.DecorationCharacter.ConvertTagString(backCharacters);
                                        // NewTextIDString on the outer browser supplies the id for
                                        // the new span. It is written into insertid for the caller
                                        // before the insert runs.
                                        insertid = this.outer.NewTextIDString;
                                        // A plain phrase gets the new span directly after it.
                                        // Inside a heading, the span goes after the heading
                                        // element, wrapped in a p. Inside a span with an
                                        // epub:type, it goes after the phrase unwrapped for
                                        // pagebreak, help or noteref types or inside a figure, and
                                        // wrapped in a p otherwise.
                                        jsValueInsertObject("<span id=\"" + insertid + "\">" + backText + "</span>");
                                        // True is returned only after the insert function has been
                                        // called, and the lock is released in finally.
                                        return true;
                                    }
                                }
                            }
                        }
                    }

                    // This is reached when the phrase text could not be read, when the caret was
                    // at the end of the phrase, or when the insert function could not be created.
                    return false;
                }
                catch
                {
                    // The exception is swallowed and reported only as a false result. Any DOM
                    // changes made before the failure stay in the document.
                    return false;
                }
                finally
                {
                    // Every path out of the try, including the early returns and the catch, passes
                    // through here. This keeps each EnterWriteLock matched by exactly one exit.
                    this.slimLock.ExitWriteLock();
                }
            }
        }
    }
}
