/*
 * Asks the embedded page, through a JavaScript function, for a phrase's characters and tests
 * whether a given decoration is present on them. The phrase is the element with the given id, or
 * the nearest ancestor span with a non-empty id of the selection's anchor. The script returns one
 * string per text character: the character followed by a bracketed tag for each element between
 * the phrase and that text. Each string becomes a DecorationCharacter, and that object's Exist
 * check decides the answer.
 */
using System.Collections.Generic;
namespace Velvevio.Controls.Browser {
    public partial class ViewBrowser : VelvevioWebControl {
        protected partial class DecorationEditManager {
            /// <summary>
            /// Checks one character, chosen by offset, of the phrase under the current selection.
            /// </summary>
            public
            bool ExistDecoration(string name, string clazz, string style, int offset) {
                // Below the phrase, each element adds "[localName,className," plus either a
                // preorder node counter (for ruby) or its quoted style attribute, then "]". So "a"
                // inside <b class="x"> gives "a[b,x,]". The script object is disposed when the
                // using block ends.
                using(dynamic script = (Awesomium.Core.JSObject)this.outer.ExecuteJavascriptWithResult("new Function('id','var phrase;if(id == undefined){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}if(phrase != null){var nodeindex = new Array(1);nodeindex[0] = 0;return parceDecoration(phrase, \"\", false, nodeindex);}return null;function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function parceDecoration(node, decoration, parce, nodeindex){var result = new Array();nodeindex[0]++;if(node.nodeType != Node.TEXT_NODE){if(parce == true){if(node.nodeType == Node.ELEMENT_NODE){decoration += \"[\" + node.localName + \",\";if(node.className != null){decoration += node.className;}decoration += \",\";if(node.tagName.toLowerCase() == \"ruby\"){decoration += nodeindex;}else if(node.hasAttribute(\"style\") == true){decoration += \"\\'\";decoration += node.getAttribute(\"style\");decoration += \"\\'\";}decoration += \"]\";}else{decoration += \"[\" + node.localName + \",,]\";}}if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){result = result.concat(parceDecoration(node.childNodes[i], decoration, true, nodeindex));}}}else{for(var i=0; i<node.textContent.length; i++){result.push(node.textContent.charAt(i) + decoration);}}return result;}')")) {
                    // Passes a default JSValue instead of an id. When that reaches the script as
                    // undefined, the phrase is taken from the selection.
                    dynamic tags = script(default(Awesomium.Core.JSValue));
                    if (tags != null) {
                        List<DecorationCharacter> characters = new List<DecorationCharacter>();
                        for (int i = 0; i < tags.Length; i++) {
                            characters.Add(new DecorationCharacter(tags[i]));
                        }
                        // The offset must lie between 0 and the character count minus one, or the
                        // list indexer throws.
                        return characters[offset].Exist(name, clazz, style);
                    }
                    // The script returned null because no phrase was found.
                    return false;
                }
            }
            /// <summary>
            /// Returns true if any character in the range from offset to offset plus length has the
            /// decoration.
            /// </summary>
            public
            bool ExistDecorationInSelection(string name, string clazz, string style, string id, int offset, int length) {
                using(dynamic script = (Awesomium.Core.JSObject)this.outer.ExecuteJavascriptWithResult("new Function('id','var phrase;if(id == undefined){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}if(phrase != null){var nodeindex = new Array(1);nodeindex[0] = 0;return parceDecoration(phrase, \"\", false, nodeindex);}return null;function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function parceDecoration(node, decoration, parce, nodeindex){var result = new Array();nodeindex[0]++;if(node.nodeType != Node.TEXT_NODE){if(parce == true){if(node.nodeType == Node.ELEMENT_NODE){decoration += \"[\" + node.localName + \",\";if(node.className != null){decoration += node.className;}decoration += \",\";if(node.tagName.toLowerCase() == \"ruby\"){decoration += nodeindex;}else if(node.hasAttribute(\"style\") == true){decoration += \"\\'\";decoration += node.getAttribute(\"style\");decoration += \"\\'\";}decoration += \"]\";}else{decoration += \"[\" + node.localName + \",,]\";}}if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){result = result.concat(parceDecoration(node.childNodes[i], decoration, true, nodeindex));}}}else{for(var i=0; i<node.textContent.length; i++){result.push(node.textContent.charAt(i) + decoration);}}return result;}')")) {
                    // Here the phrase is looked up by the given id rather than taken from the
                    // selection.
                    dynamic tags = script(id);
                    if (tags != null) {
                        List<DecorationCharacter> characters = new List<DecorationCharacter>();
                        // A length of -1 means up to the end of the phrase. For example, with 10
                        // characters and offset 3, length becomes 7, covering indexes 3 through 9.
                        if (length == -1) {
                            length = tags.Length - offset;
                        }
                        // Every index in the range must exist in the returned array, since the
                        // range is not clamped to its size.
                        for (int i = offset; i < offset + length; i++) {
                            characters.Add(new DecorationCharacter(tags[i]));
                        }
                        // Stops at the first character that matches, so later characters in the
                        // range are not checked.
                        for (int i = 0; i < characters.Count; i++) {
                            if (characters[i].Exist(name, clazz, style)) {
                                return true;
                            }
                        }
                    }
                    // Reached when no phrase was found, the range was empty, or no character in it
                    // matched.
                    return false;
                }
            }
        }
    }
}
