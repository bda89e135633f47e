/*
 * Tests whether the current browser selection contains a character from a caller-given list that
 * sits under a ruby decoration. The selection is first split, by phrase, into the characters
 * before it, inside it and after it. The method injects JavaScript functions through
 * outer.ExecuteJavascriptWithResult, each created from a new Function source and later called
 * through dynamic, and uses them to read the selection, phrase ids and per-character decoration
 * strings. A selection that runs across phrases is assembled from the first phrase, the phrases
 * between and the last phrase. A selection inside one phrase is cut by offset and length. The
 * whole run holds the read side of slimLock.
 */
using Awesomium.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class PhraseEditManager
        {
            /// <summary>
            /// Returns true as soon as one selected character equals an entry of separate and has a
            /// decoration named after RubyEnum.ruby. Every early exit, an empty selected part or a
            /// null separate yields false.
            /// </summary>
            public bool CheckDivideRuby(List<string> separate)
            {
                // The read lock is taken before any script runs and is released in the finally
                // block. Each return inside the nested using blocks therefore still releases it,
                // after those blocks have disposed their JSObject handles.
                slimLock.EnterReadLock();
                try
                {
                    // The script returns true only when a selection exists, is not collapsed and
                    // has a range whose common ancestor container, or any element above it, is a
                    // span with a non-empty id or an h1 to h6, p, td or div element. Anything else
                    // gives false.
                    using (dynamic selection = (JSObject)outer.ExecuteJavascriptWithResult(@"new Function('var selection = window.getSelection();if(selection != null){if(selection.isCollapsed == true){return false;}else{if(0 < selection.rangeCount){var node = selection.getRangeAt(0).commonAncestorContainer;while(node != null){if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return true;}else if(node.tagName.match(/^(h[1-6]|p|td|div)$/i) != null){return true;}}node = node.parentElement;}}}}return false;function isAnchorFocusCaretInRuby(){if(isAnchorCaretInRuby() == true){return true;}else{return isFocusCaretInRuby();}}function isAnchorCaretInRuby(){var node = getRubyNode(true);if(node != null){var selection = window.getSelection();if(selection != null){if(selection.anchorNode.parentNode.localName.toLowerCase() == ""rt""){return true;}else{var offset = new Array(2);offset[0] = 0;offset[1] = 0;getRubyNodeOffset(offset, node, selection.anchorNode);offset[0] += selection.anchorOffset;if (selection.anchorOffset > 0){offset[0] += offset[1];}if(0 < offset[0] && offset[0] < node.textContent.length){return true;}}}}return false;}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""ruby""){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == ""rt""){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function isFocusCaretInRuby(){var node = getRubyNode(false);if(node != null){var selection = window.getSelection();if(selection != null){if(selection.focusNode.parentNode.localName.toLowerCase() == ""rt""){return true;}else{var offset = new Array(2);offset[0] = 0;offset[1] = 0;getRubyNodeOffset(offset, node, selection.focusNode);offset[0] += selection.focusOffset;if (selection.focusOffset > 0){offset[0] += offset[1];}if(0 < offset[0] && offset[0] < node.textContent.length){return true;}}}}return false;}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""ruby""){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == ""rt""){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}')"))
                    {
                        // The result is compared with true rather than used as a boolean, so both
                        // a false and a null result from the script end the method with false.
                        if (selection() != true)
                        {
                            return false;
                        }
                    }
                    // The class name becomes the name of the global JavaScript object, and the
                    // same name is handed to Func.SetCallbackObject with each script below.
                    var type = this.GetType().Name;
                    using (var globalObject = (JSObject)outer.CreateGlobalJavascriptObject(type))
                    {
                        // func treats a phrase as the nearest span with a non-empty id at or above
                        // a selection end. It returns true when the anchor phrase and the focus
                        // phrase differ, which includes one end lying in a phrase and the other
                        // lying outside any phrase.
                        using (dynamic func = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(@"new Function('return isSelectedPhrases();function isSelectedPhrases(){var anchorphrase = getAnchorPhrase();var focusphrase = getFocusPhrase();return (anchorphrase != focusphrase);}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getFocusPhrase(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}')", type)))
                        {
                            // fetch turns both selection ends into character offsets within their
                            // phrases. It returns [firstId, firstOffset, lastId, lastOffset],
                            // ordered by the ids' positions among all id-bearing spans, or null
                            // when either end lies outside a phrase. getRubyNodeOffset adds up the
                            // text lengths met before the selection node inside the phrase. When
                            // the branch holding that node is followed by an rt sibling, it
                            // records the rt text length, which is added only when the selection
                            // offset is above 0.
                            using (dynamic fetch = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(@"new Function('var selection = window.getSelection();if(selection != null){var anchorOffset = new Array(2);anchorOffset[0] = 0;anchorOffset[1] = 0;var anchorphrase = getAnchorPhrase();if(anchorphrase != null){getRubyNodeOffset(anchorOffset, anchorphrase, selection.anchorNode);anchorOffset[0] += selection.anchorOffset;if (selection.anchorOffset > 0){anchorOffset[0] += anchorOffset[1];}}var focusOffset = new Array(2);focusOffset[0] = 0;focusOffset[1] = 0;var focusphrase = getFocusPhrase();if(focusphrase != null){getRubyNodeOffset(focusOffset, focusphrase, selection.focusNode);focusOffset[0] += selection.focusOffset;if (selection.focusOffset > 0){focusOffset[0] += focusOffset[1];}}if(anchorphrase != null && focusphrase != null){var ids = getAllPhraseId();if(ids.indexOf(anchorphrase.id) < ids.indexOf(focusphrase.id)){return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0]];}else{return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0]];}}}return null;function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getFocusPhrase(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == ""rt""){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function getAllPhraseId(){var elements = document.getElementsByTagName(""span"");var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){ids.push(elements[i].id);}}return ids;}')", type)))
                            {
                                // build encodes one phrase, given by id or else the anchor phrase,
                                // as one string per text character. Each string is the character
                                // followed by a tag for each element between the phrase and that
                                // text, written [localName,className,extra]. For ruby, extra is
                                // the node counter; for other elements it is the quoted style
                                // attribute when present. The counter is a one-element array
                                // shared through the recursion, and the phrase itself adds no tag.
                                // Example: a phrase holding a b element of class k with text hi
                                // yields h[b,k,] and i[b,k,].
                                using (dynamic build = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(@"new Function('id','var phrase;if(id == undefined){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}if(phrase != null){var nodeindex = new Array(1);nodeindex[0] = 0;return parceDecoration(phrase, """", false, nodeindex);}return null;function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function parceDecoration(node, decoration, parce, nodeindex){var result = new Array();nodeindex[0]++;if(node.nodeType != Node.TEXT_NODE){if(parce == true){if(node.nodeType == Node.ELEMENT_NODE){decoration += ""["" + node.localName + "","";if(node.className != null){decoration += node.className;}decoration += "","";if(node.tagName.toLowerCase() == ""ruby""){decoration += nodeindex;}else if(node.hasAttribute(""style"") == true){decoration += ""\'"";decoration += node.getAttribute(""style"");decoration += ""\'"";}decoration += ""]"";}else{decoration += ""["" + node.localName + "",,]"";}}if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){result = result.concat(parceDecoration(node.childNodes[i], decoration, true, nodeindex));}}}else{for(var i=0; i<node.textContent.length; i++){result.push(node.textContent.charAt(i) + decoration);}}return result;}')", type)))
                                {
                                    // collect applies the same encoding to each id in turn and
                                    // skips ids with no element. It shares one node counter across
                                    // all phrases, so ruby numbers keep rising from one phrase to
                                    // the next. It returns an array of character arrays.
                                    using (dynamic collect = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(@"new Function('ids','var nodeindex = new Array(1);nodeindex[0] = 0;var result = new Array();for(var i=0; i<ids.length; i++){var phrase = document.getElementById(ids[i]);if(phrase != null){result.push(parceDecoration(phrase, """", false, nodeindex));}}return result;function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function parceDecoration(node, decoration, parce, nodeindex){var result = new Array();nodeindex[0]++;if(node.nodeType != Node.TEXT_NODE){if(parce == true){if(node.nodeType == Node.ELEMENT_NODE){decoration += ""["" + node.localName + "","";if(node.className != null){decoration += node.className;}decoration += "","";if(node.tagName.toLowerCase() == ""ruby""){decoration += nodeindex;}else if(node.hasAttribute(""style"") == true){decoration += ""\'"";decoration += node.getAttribute(""style"");decoration += ""\'"";}decoration += ""]"";}else{decoration += ""["" + node.localName + "",,]"";}}if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){result = result.concat(parceDecoration(node.childNodes[i], decoration, true, nodeindex));}}}else{for(var i=0; i<node.textContent.length; i++){result.push(node.textContent.charAt(i) + decoration);}}return result;}')", type)))
                                    {
                                        using (dynamic delete = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(@"new Function('ids','var array = new Array();var bak = null;for(var i=0; i<ids.length; i++){var elem = document.getElementById(ids[i]);if(elem != null){var parent = elem.parentNode;if(parent.tagName.match(/^(h|H)[1-6]$/) != null){continue;}else{parent.removeChild(elem);if(bak != parent){if(bak != null){deleteEmptyElement(bak);}bak = parent;}array.push(ids[i]);}}}if(bak != null){deleteEmptyElement(bak);}return array;function deleteEmptyElement(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}if(node != null){deleteEmptyChildren(node);while(node != null){if(node.nodeType == Node.ELEMENT_NODE){var parent = node.parentNode;if(parent != null && node.textContent.length == 0 && (node.tagName.toLowerCase() != ""td"" && node.tagName.toLowerCase() != ""div"" && node.tagName.toLowerCase() != ""figure"")){parent.removeChild(node);if(parent.hasChildNodes() == true){break;}else{node = parent;}}else{break;}}else{node = node.parentNode;}}}}function deleteEmptyChildren(node){if(node != null && node.hasChildNodes() == true && node.tagName.toLowerCase() != ""figure""){var nodes = node.childNodes;for(var i=0; i<nodes.length; i++){if(nodes[i].nodeType == Node.ELEMENT_NODE && (nodes[i].tagName.toLowerCase() == ""figure"" || nodes[i].tagName.toLowerCase() == ""br"")){continue;}if(nodes[i].hasChildNodes() == true){deleteEmptyChildren(nodes[i]);}if(nodes[i].nodeType == Node.ELEMENT_NODE){if(nodes[i].textContent.length == 0){node.removeChild(nodes[i]);}}}}}')", type)))
                                        {
                                            // getAllIds returns the id of each span with a
                                            // non-empty id, in document order.
                                            using (dynamic getAllIds = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(@"new Function('return getAllPhraseId();function getAllPhraseId(){var elements = document.getElementsByTagName(""span"");var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){ids.push(elements[i].id);}}return ids;}')", type)))
                                            {
                                                using (dynamic insert = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(@"new Function('outerHtml','id','var phrase = null;if(id == null){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}insertNextPhrase(phrase, outerHtml);function insertNextPhrase(phrase, outerHtml){if(phrase != null){if(isHeadingPhrase(phrase) == false && isSkippablePhrase(phrase) == false){phrase.insertAdjacentHTML(""afterend"", outerHtml);}else{if(isHeadingPhrase(phrase) == true){phrase = getCurrentHeading(phrase);}if(isFigurePhrase(phrase) == true || isInnerParagraphSkipPhrase(phrase) == true){phrase.insertAdjacentHTML(""afterend"", outerHtml);}else{phrase.insertAdjacentHTML(""afterend"",  ""<p>"" + outerHtml + ""</p>"");}}}}function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getCurrentHeading(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){return node;}}node = node.parentNode;} while(node != null);return null;}function isHeadingPhrase(node){if(node == null){node = getCurrentPhrase();if(node == null){return false;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}node = node.parentNode;} while(node != null);return false;}function isSkippablePhrase(node){if(node == null){node = getCurrentPhrase();}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.getAttribute(""epub:type"") != null){return true;}}node = node.parentNode;} while(node != null);return false;}function isInnerParagraphSkipPhrase(node){if(node == null){node = getCurrentPhrase();}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.getAttribute(""epub:type"") != null){if(node.getAttribute(""epub:type"") == ""pagebreak"" || node.getAttribute(""epub:type"") == ""help"" || node.getAttribute(""epub:type"") == ""noteref""){return true;}else{return false;}}}node = node.parentNode;} while(node != null);return false;}function isFigurePhrase(node){if(node == null){node = getCurrentPhrase();}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""figure""){return true;}}node = node.parentNode;} while(node != null);return false;}')", type)))
                                                {
                                                    // measureSelection works on the anchor phrase alone.
                                                    // A collapsed selection gives [anchorOffset, 0] and
                                                    // a focus in another phrase gives [anchorOffset,
                                                    // -1]. Otherwise it returns the smaller offset and
                                                    // the distance to the larger, such as [3, 4] for
                                                    // ends at 7 and 3. It returns null when the anchor
                                                    // lies outside a phrase.
                                                    using (dynamic measureSelection = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(@"new Function('var phrase = getAnchorPhrase();if(phrase != null){var selection = window.getSelection();if(selection != null){var anchorOffset = new Array(2);anchorOffset[0] = 0;anchorOffset[1] = 0;getRubyNodeOffset(anchorOffset, phrase, selection.anchorNode);anchorOffset[0] += selection.anchorOffset;if (selection.anchorOffset > 0){anchorOffset[0] += anchorOffset[1];}if(selection.isCollapsed == true){return [anchorOffset[0], 0];}else{if(phrase != getFocusPhrase()){return [anchorOffset[0], -1];}else{var focusOffset = new Array(2);focusOffset[0] = 0;focusOffset[1] = 0;getRubyNodeOffset(focusOffset, phrase, selection.focusNode);focusOffset[0] += selection.focusOffset;if (selection.focusOffset > 0){focusOffset[0] += focusOffset[1];}if(anchorOffset[0] < focusOffset[0]){return [anchorOffset[0], focusOffset[0] - anchorOffset[0]];}else{return [focusOffset[0], anchorOffset[0] - focusOffset[0]];}}}}}return null;function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getFocusPhrase(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == ""rt""){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}')", type)))
                                                    {
                                                        using (dynamic write = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(@"new Function('id','text', 'var phrase;if(id == undefined){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}if(phrase != null){phrase.innerHTML = text;if(window.{0} && isHeadingPhrase(phrase) == true){{0}.editCaption(phrase.id, getNonRubyText(phrase));}}function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function isHeadingPhrase(node){if(node == null){node = getCurrentPhrase();if(node == null){return false;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}node = node.parentNode;} while(node != null);return false;}function getNonRubyText(node){if(node.nodeType == Node.ELEMENT_NODE){var ruby = document.createElement(""span"");ruby.innerHTML = node.innerHTML;var rts = ruby.getElementsByTagName(""rt"");for(var i = 0; i < rts.length; i++){rts[i].textContent = """";}return ruby.textContent;}else{return null;}}')", type)))
                                                        {
                                                            // Returns the id of the phrase holding the selection
                                                            // anchor, or null when the anchor is outside any
                                                            // id-bearing span.
                                                            using (dynamic getAnchorPhraseId = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(@"new Function('var phrase = getCurrentPhrase();if(phrase != null){return phrase.id;}else{return null;}function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}')", type)))
                                                            {
                                                                // The null check lets the run go on without the
                                                                // editCaption binding when no global object was
                                                                // obtained.
                                                                if (globalObject != null)
                                                                {
                                                                    globalObject.Bind("editCaption", true, new JavascriptMethodEventHandler(outer.OnEditCaption));
                                                                }
                                                                // phraseIds holds the phrase ids in document order,
                                                                // and lengths holds their speech lengths in the same
                                                                // order. left, middle and right receive the
                                                                // characters before, inside and after the selection.
                                                                List<string> phraseIds = new List<string>();
                                                                List<int> lengths = new List<int>();
                                                                // left, middle and right start empty; the paths
                                                                // below fill them or replace them with GetRange
                                                                // copies.
                                                                List<ViewBrowser.DecorationCharacter> left = new List<ViewBrowser.DecorationCharacter>();
                                                                List<ViewBrowser.DecorationCharacter> middle = new List<ViewBrowser.DecorationCharacter>();
                                                                List<ViewBrowser.DecorationCharacter> right = new List<ViewBrowser.DecorationCharacter>();
                                                                // func picks the path. True means the two selection
                                                                // ends are in different phrases. False means they
                                                                // share a phrase or both lie outside phrases, and
                                                                // the single-phrase path then handles it.
                                                                if (func() == true)
                                                                {
                                                                    // Offsets index the per-character lists that build
                                                                    // returns, rt text included. Example: a phrase with
                                                                    // text ab, then a ruby holding K with an rt holding
                                                                    // xy, then cd, with the anchor just after K. The
                                                                    // text before it adds 2, the rt length 2 is recorded
                                                                    // and anchorOffset 1 gives 2 + 1 + 2 = 5, the index
                                                                    // of c in a, b, K, x, y, c, d.
                                                                    dynamic selectedinfo = fetch();
                                                                    if (selectedinfo == null)
                                                                    {
                                                                        return false;
                                                                    }
                                                                    // The whole first phrase goes into left at first;
                                                                    // the part from the selection offset onward is moved
                                                                    // into middle further down.
                                                                    dynamic begin = build(selectedinfo[0]);
                                                                    if (begin == null)
                                                                    {
                                                                        return false;
                                                                    }
                                                                    for (int i = 0; i < begin.Length; i++)
                                                                    {
                                                                        left.Add(new ViewBrowser.DecorationCharacter(begin[i]));
                                                                    }
                                                                    phraseIds.Add(selectedinfo[0]);
                                                                    // The length is taken while left still holds the
                                                                    // whole first phrase, before the cut at the
                                                                    // selection offset, so lengths records full phrases.
                                                                    lengths.Add(DecorationSpeechLength(left));
                                                                    // selectedinfo[2] is the later of the two phrases;
                                                                    // all its characters stay in right until the cut at
                                                                    // selectedinfo[3].
                                                                    dynamic end = build(selectedinfo[2]);
                                                                    if (end == null)
                                                                    {
                                                                        return false;
                                                                    }
                                                                    for (int i = 0; i < end.Length; i++)
                                                                    {
                                                                        right.Add(new ViewBrowser.DecorationCharacter(end[i]));
                                                                    }
                                                                    phraseIds.Add(selectedinfo[2]);
                                                                    // As with the first phrase, this length covers the
                                                                    // whole last phrase, not just the part left in right
                                                                    // after the cut.
                                                                    lengths.Add(DecorationSpeechLength(right));
                                                                    // The ids come in the same document order fetch used
                                                                    // to rank its two phrases, so the first phrase's
                                                                    // index here comes before the last phrase's.
                                                                    object[] ids = getAllIds();
                                                                    // Wrapping the ids as JSValue lets the slice taken
                                                                    // below go to collect as a JSValue array.
                                                                    List<JSValue> array = new List<JSValue>(Array.ConvertAll(ids, delegate (object value)
                                                                    {
                                                                        return new JSValue((string)value);
                                                                    }));
                                                                    // FindIndex compares string forms of the ids to
                                                                    // locate the first and the last phrase in the
                                                                    // document-order list.
                                                                    int anchor = array.FindIndex(delegate (JSValue id)
                                                                    {
                                                                        return (string)selectedinfo[0] == (string)id;
                                                                    });
                                                                    int focus = array.FindIndex(delegate (JSValue id)
                                                                    {
                                                                        return (string)selectedinfo[2] == (string)id;
                                                                    });
                                                                    // The slice holds the ids strictly between the two
                                                                    // phrases. Example: anchor 2 and focus 5 give
                                                                    // GetRange(3, 2), the ids at positions 3 and 4.
                                                                    // Adjacent phrases, such as 2 and 3, give a count of
                                                                    // 0, so collect is skipped.
                                                                    List<JSValue> betweenIds = array.GetRange(anchor + 1, focus - (anchor + 1));
                                                                    if (0 < betweenIds.Count)
                                                                    {
                                                                        // collect returns one character array per id it
                                                                        // finds, in the order of betweenIds, numbered with
                                                                        // one shared ruby counter.
                                                                        dynamic phrases = collect(betweenIds.ToArray());
                                                                        for (int k = 0; k < phrases.Length; k++)
                                                                        {
                                                                            List<ViewBrowser.DecorationCharacter> characters = new List<ViewBrowser.DecorationCharacter>();
                                                                            for (int h = 0; h < phrases[k].Length; h++)
                                                                            {
                                                                                // Each encoded string becomes one
                                                                                // DecorationCharacter, in the same way as for the
                                                                                // two end phrases.
                                                                                characters.Add(new ViewBrowser.DecorationCharacter(phrases[k][h]));
                                                                            }
                                                                            // Inserting before the last entry keeps phraseIds in
                                                                            // the order first, between, last, with lengths
                                                                            // parallel to it.
                                                                            phraseIds.Insert(phraseIds.Count - 1, (string)betweenIds[k]);
                                                                            lengths.Insert(lengths.Count - 1, DecorationSpeechLength(characters));
                                                                            // Phrases between the ends are selected whole. The
                                                                            // tail of the first phrase is put in front of them
                                                                            // and the head of the last phrase after them, which
                                                                            // keeps middle in document order.
                                                                            middle.AddRange(characters);
                                                                        }
                                                                    }
                                                                    // Moves the characters from the first phrase's
                                                                    // offset onward to the front of middle. Example: a
                                                                    // 6-character first phrase with offset 4 keeps 4 in
                                                                    // left and puts 2 ahead of the middle phrases.
                                                                    if (0 < selectedinfo[1])
                                                                    {
                                                                        middle.InsertRange(0, left.GetRange(selectedinfo[1], left.Count - selectedinfo[1]));
                                                                        left = left.GetRange(0, selectedinfo[1]);
                                                                    }
                                                                    else
                                                                    {
                                                                        // An offset of 0 means the selection starts at the
                                                                        // phrase's first character, so the whole phrase
                                                                        // moves to middle and left ends empty.
                                                                        middle.InsertRange(0, left);
                                                                        left.Clear();
                                                                    }
                                                                    // Moves the head of the last phrase, up to its
                                                                    // offset, to the end of middle. Example: a
                                                                    // 5-character last phrase with offset 3 appends 3
                                                                    // characters and keeps 2 in right. An offset of 5 or
                                                                    // more takes the whole phrase, and an offset of 0
                                                                    // takes none.
                                                                    if (selectedinfo[3] < right.Count)
                                                                    {
                                                                        middle.AddRange(right.GetRange(0, selectedinfo[3]));
                                                                        right = right.GetRange(selectedinfo[3], right.Count - selectedinfo[3]);
                                                                    }
                                                                    else
                                                                    {
                                                                        middle.AddRange(right);
                                                                        right.Clear();
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // Reaching this branch means anchor and focus share
                                                                    // one phrase, so measureSelection gives [start,
                                                                    // length] without its -1 marker. It gives null when
                                                                    // the anchor is outside any phrase.
                                                                    dynamic range = measureSelection();
                                                                    if (range == null)
                                                                    {
                                                                        return false;
                                                                    }
                                                                    // default(JSValue) is passed in place of an id; in
                                                                    // the script an undefined id falls back to the
                                                                    // phrase holding the anchor.
                                                                    dynamic decoration = build(default(JSValue));
                                                                    if (decoration == null)
                                                                    {
                                                                        return false;
                                                                    }
                                                                    List<ViewBrowser.DecorationCharacter> current = new List<ViewBrowser.DecorationCharacter>();
                                                                    for (int i = 0; i < decoration.Length; i++)
                                                                    {
                                                                        current.Add(new ViewBrowser.DecorationCharacter(decoration[i]));
                                                                    }
                                                                    // Without separators, a selection that covers the
                                                                    // whole phrase is rejected at once. Example: an
                                                                    // 8-character phrase with range [0, 8] returns false
                                                                    // here, while range [0, 5] goes on.
                                                                    if ((separate == null || separate.Count <= 0) && range[0] == 0 && range[1] == current.Count)
                                                                    {
                                                                        return false;
                                                                    }
                                                                    // The anchor phrase id is read again from the page
                                                                    // and stored with the full-phrase length, before
                                                                    // current is cut.
                                                                    dynamic phraseId = getAnchorPhraseId();
                                                                    phraseIds.Add((string)phraseId);
                                                                    lengths.Add(DecorationSpeechLength(current));
                                                                    // A start of 0 leaves left empty. Example: range [0,
                                                                    // 3] on a 10-character phrase gives middle 0 to 2
                                                                    // and right 3 to 9.
                                                                    if (range[0] == 0)
                                                                    {
                                                                        middle = current.GetRange(0, range[1]);
                                                                        right = current.GetRange(range[1], current.Count - range[1]);
                                                                    }
                                                                    else
                                                                    {
                                                                        // Example: range [3, 4] on 10 characters gives left
                                                                        // 0 to 2, middle 3 to 6 and right 7 to 9.
                                                                        left = current.GetRange(0, range[0]);
                                                                        // When start plus length reaches or passes the end,
                                                                        // middle takes the rest and right stays empty, so
                                                                        // GetRange is never asked for more than remains.
                                                                        if (current.Count <= range[0] + range[1])
                                                                        {
                                                                            middle = current.GetRange(range[0], current.Count - range[0]);
                                                                        }
                                                                        else
                                                                        {
                                                                            middle = current.GetRange(range[0], range[1]);
                                                                            right = current.GetRange(range[0] + range[1], current.Count - (range[0] + range[1]));
                                                                        }
                                                                    }
                                                                }
                                                                // Only middle is searched, so a separator counts
                                                                // only when it lies inside the selection.
                                                                if (0 < middle.Count)
                                                                {
                                                                    // rt holds the name NameAttribute gives to
                                                                    // RubyEnum.ruby, the value each decoration's Name is
                                                                    // compared against.
                                                                    string rt = NameAttribute.GetName(RubyEnum.ruby);
                                                                    foreach (ViewBrowser.DecorationCharacter decchar in middle)
                                                                    {
                                                                        // Each entry of separate is matched with
                                                                        // string.Equals against the character as a
                                                                        // one-character string, so a longer entry never
                                                                        // matches. With separate null, no character
                                                                        // qualifies.
                                                                        if (separate != null && separate.Exists(delegate (string value)
                                                                        {
                                                                            return value.Equals(decchar.Character.ToString());
                                                                        }))
                                                                        {
                                                                            // Decorations are scanned by index, and the first
                                                                            // one named as ruby ends the search.
                                                                            for (int i = 0; i < decchar.DecorationCount; i++)
                                                                            {
                                                                                if (decchar.GetDecorationAt(i).Name.Equals(rt))
                                                                                {
                                                                                    // The first separator found under ruby ends the
                                                                                    // method with true; the finally block still releases
                                                                                    // the lock.
                                                                                    return true;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Reached when middle is empty or when no selected separator carries a ruby
                    // decoration.
                    return false;
                }
                finally
                {
                    // Pairs with the EnterReadLock above and runs on each exit path, including an
                    // exception.
                    slimLock.ExitReadLock();
                }
            }
        }
    }
}
