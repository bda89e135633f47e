/*
 * Reports whether any character inside the current text selection carries one of the given
 * decorations. Two helper scripts are compiled in the page as JavaScript functions: one turns the
 * selection into a character start and length within the enclosing "phrase" (the nearest ancestor
 * span with a non-empty id), the other lists every character of that phrase with a string
 * describing the elements wrapping it. Both count characters in the same depth-first text order,
 * so a selection offset is also an index into the character list. Each decoration is then tested
 * against each selected character through DecorationCharacter.
 */
using System;
using Awesomium.Core;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Velvevio.Controls.Browser {
	public partial class ViewBrowser : VelvevioWebControl {
		protected partial class DecorationEditManager {
			public bool ExistDecorationInSelection(DecorationEnum[] decorations) {
				// The script returns [start, length] for a selection inside one phrase, [anchor,
				// 0] when collapsed, [anchor, -1] when the focus lies in another phrase, or null
				// with no phrase. getNodeOffset adds the text length of every text node met before
				// the anchor node, then the selection offset is added. Example: phrase
				// "ab<b>cd</b>e", anchor in "cd" at 1 and focus in "e" at 1 give 2+1=3 and
				// 2+2+1=5, so [3, 2].
				dynamic rangeFunction = (JSObject)outer.ExecuteJavascriptWithResult("" + "new Function(" + "    'var phrase = getAnchorPhrase();" + "    if(phrase != null){" + "        var selection = window.getSelection();" + "        if(selection != null){" + "            var anchorOffset = new Array(1);" + "            anchorOffset[0] = 0;" + "            getNodeOffset(anchorOffset, phrase, selection.anchorNode);" + "            anchorOffset[0] += selection.anchorOffset;" + "            if(selection.isCollapsed == true){" + "                return [anchorOffset[0], 0];" + "            }else{" + "                if(phrase != getFocusPhrase()){" + "                    return [anchorOffset[0], -1];" + "                }else{" + "                    var focusOffset = new Array(1);" + "                    focusOffset[0] = 0;" + "                    getNodeOffset(focusOffset, phrase, selection.focusNode);" + "                    focusOffset[0] += selection.focusOffset;" + "                    if(anchorOffset[0] < focusOffset[0]){" + "                        return [anchorOffset[0], focusOffset[0] - anchorOffset[0]];" + "                    }else{" + "                        return [focusOffset[0], anchorOffset[0] - focusOffset[0]];" + "                    }" + "                }" + "            }" + "        }" + "    }" + "    return null;" + "" + "    function getAnchorPhrase(){" + "        var selection = window.getSelection();" + "        if(selection != null && selection.anchorNode != null){" + "            var node = selection.anchorNode;" + "            do{" + "                if(node.nodeType == Node.ELEMENT_NODE){" + "                    if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" + "                        return node;" + "                    }" + "                }" + "                node = node.parentNode;" + "            }while(node != null);" + "        }" + "        return null;" + "    }" + "    function getFocusPhrase(){" + "        var selection = window.getSelection();" + "        if(selection != null && selection.focusNode != null){" + "            var node = selection.focusNode;" + "            do{" + "                if(node.nodeType == Node.ELEMENT_NODE){" + "                    if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" + "                        return node;" + "                    }" + "                }" + "                node = node.parentNode;" + "            }while(node != null);" + "        }" + "        return null;" + "    }" + "    function getNodeOffset(offset, node, anchor){" + "        if(node == anchor){" + "            return false;" + "        }else{" + "            if(node.nodeType != Node.TEXT_NODE){" + "                if(node.hasChildNodes() == true){" + "                    for(var i=0; i<node.childNodes.length; i++){" + "                        if(getNodeOffset(offset, node.childNodes[i], anchor) == false){" + "                            return false;" + "                        }" + "                    }" + "                }" + "            }else{" + "                offset[0] += node.textContent.length;" + "            }" + "        }" + "        return true;" + "    }" + "')");
				// The JSObject is disposed when this block ends, and each return below passes
				// through it.
				using (rangeFunction) {
					// The script takes an id and uses the anchor phrase when id is undefined, else
					// the element with that id. The phrase element itself adds nothing; each
					// descendant element appends "[localName,className,extra]" to its children's
					// string. extra is the running node counter for ruby, or the quoted style
					// attribute otherwise. Each text character becomes that character followed by
					// the string, so "cd" inside a plain b gives "c[b,,]" and "d[b,,]".
					dynamic decorationFunction = (JSObject)outer.ExecuteJavascriptWithResult("" + "new Function(" + "    'id'," + "    'var phrase;" + "    if(id == undefined){" + "        phrase = getCurrentPhrase();" + "    }else{" + "        phrase = document.getElementById(id);" + "    }" + "    if(phrase != null){" + "        var nodeindex = new Array(1);" + "        nodeindex[0] = 0;" + "        return parceDecoration(phrase, \"\", false, nodeindex);" + "    }" + "    return null;" + "    function getCurrentPhrase(){" + "        return getAnchorPhrase();" + "    }" + "    function getAnchorPhrase(){" + "        var selection = window.getSelection();" + "        if(selection != null && selection.anchorNode != null){" + "            var node = selection.anchorNode;" + "            do{" + "                if(node.nodeType == Node.ELEMENT_NODE){" + "                    if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" + "                        return node;" + "                    }" + "                }" + "                node = node.parentNode;" + "            }while(node != null);" + "        }" + "        return null;" + "    }" + "    function parceDecoration(node, decoration, parce, nodeindex){" + "        var result = new Array();" + "        nodeindex[0]++;" + "        if(node.nodeType != Node.TEXT_NODE){" + "            if(parce == true){" + "                if(node.nodeType == Node.ELEMENT_NODE){" + "                    decoration += \"[\" + node.localName + \",\";" + "                    if(node.className != null){" + "                        decoration += node.className;" + "                    }" + "                    decoration += \",\";" + "                    if(node.tagName.toLowerCase() == \"ruby\"){" + "                        decoration += nodeindex;" + "                    }else if(node.hasAttribute(\"style\") == true){" + "                        decoration += \"\\'\";" + "                        decoration += node.getAttribute(\"style\");" + "                        decoration += \"\\'\";" + "                    }" + "                    decoration += \"]\";" + "                }else{" + "                    decoration += \"[\" + node.localName + \",,]\";" + "                }" + "            }" + "            if(node.hasChildNodes() == true){" + "                for(var i=0; i<node.childNodes.length; i++){" + "                    result = result.concat(parceDecoration(node.childNodes[i], decoration, true, nodeindex));" + "                }" + "            }" + "        }else{" + "            for(var i=0; i<node.textContent.length; i++){" + "                result.push(node.textContent.charAt(i) + decoration);" + "            }" + "        }" + "        return result;" + "    }" + "')");
					using (decorationFunction) {
						dynamic range = rangeFunction();
						// Only a positive length goes on, so a collapsed selection, one crossing
						// phrases (-1), or no phrase at all yields false.
						if (range != null && 0 < range[1]) {
							// The id is left at its default, so the script resolves the phrase
							// from the selection anchor, matching the phrase rangeFunction
							// measured.
							dynamic parsed = decorationFunction(default(JSValue));
							if (parsed != null) {
								int start = (int)range[0];
								int length = (int)range[1];
								List<DecorationCharacter> characters = new List<DecorationCharacter>();
								// One DecorationCharacter is built per entry, so list index equals
								// character offset within the phrase.
								for (int i = 0; i < parsed.Length; i++) {
									characters.Add(new DecorationCharacter(parsed[i]));
								}
								// The Count bound stops the loop if the range reaches past the
								// characters listed; in the example indices 3 and 4 are "d[b,,]"
								// and "e".
								for (int i = start; i < start + length && i < characters.Count; i++) {
									for (int n = 0; n < decorations.Length; n++) {
										// Each decoration is checked by the name and class read
										// from its attributes, with an empty third argument; the
										// first match ends the search.
										if (characters[i].Exist(NameAttribute.GetName(decorations[n]), ClazzAttribute.GetClazz(decorations[n]), string.Empty)) {
											return true;
										}
									}
								}
							}
						}
						// Reached when nothing is selected, no phrase list is returned, or no
						// selected character matched.
						return false;
					}
				}
			}
		}
	}
}
