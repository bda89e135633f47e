/*
 * Reports where the start of the current selection sits inside its phrase (a span with a non-empty
 * id) as "begin", "middle" or "end". One injected script finds the earlier end of the selection as
 * a phrase id and a character offset. A second script returns that phrase's id and full text
 * length, and comparing the two gives the answer. Both scripts are built as JavaScript Function
 * objects and then called from C#, and an empty string comes back when nothing usable is found.
 */
using System.Windows;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
	public partial class DaisyEditBrowser : DaisyViewBrowser
	{
		/// <returns>
		/// 先頭:begin
		/// 中途:middle
		/// 末尾:end
		/// </returns>
		private string ChekCurretPos()
		{
			// The empty string is the result whenever a lookup below yields nothing.
			string retPos = string.Empty;
			// The script walks up from the anchor and focus nodes to the nearest span with an id
			// and counts the text in front of the caret inside that span. It returns [startId,
			// startOffset, endId, endOffset], with the pair ordered by span position in the
			// document or, within one span, by offset. An rt sibling right after the caret's node
			// is added when the in-node offset is above zero: for <ruby>ab<rt>xyz</rt></ruby> with
			// the caret after "a", the offset is 1 + 3 = 4.
			dynamic res = (JSObject)base.ExecuteJavascriptWithResult
			("new Function('var selection = window.getSelection();if(selection != null){var anchorOffset = new Array(2);anchorOffset[0] = 0;anchorOffset[1] = 0;var anchorphrase = getAnchorPhrase();if(anchorphrase != null){getRubyNodeOffset(anchorOffset, anchorphrase, selection.anchorNode);anchorOffset[0] += selection.anchorOffset;if (selection.anchorOffset > 0){anchorOffset[0] += anchorOffset[1];}}var focusOffset = new Array(2);focusOffset[0] = 0;focusOffset[1] = 0;var focusphrase = getFocusPhrase();if(focusphrase != null){getRubyNodeOffset(focusOffset, focusphrase, selection.focusNode);focusOffset[0] += selection.focusOffset;if (selection.focusOffset > 0){focusOffset[0] += focusOffset[1];}}if(anchorphrase != null && focusphrase != null){var ids = getAllPhraseId();if(ids.indexOf(anchorphrase.id) < ids.indexOf(focusphrase.id) || (anchorphrase == focusphrase && anchorOffset[0] < focusOffset[0])){return [anchorphrase.id, anchorOffset[0], focusphrase.id, focusOffset[0]];}else{return [focusphrase.id, focusOffset[0], anchorphrase.id, anchorOffset[0]];}}}return null;function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getFocusPhrase(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function getAllPhraseId(){var elements = document.getElementsByTagName(\"span\");var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){ids.push(elements[i].id);}}return ids;}')");
			// The function wrapper is disposed when the block ends.
			using (dynamic selectionFunction = res)
			{
				// Calling it with no arguments runs the selection script; null means there is no
				// selection or one of its ends has no enclosing phrase.
				dynamic result = selectionFunction();
				if (result != null)
				{
					//[先頭フレーズ, オフセット, 終端フレーズ, オフセット]
					string anchorId = result[0];
					// The offset counts characters from the start of the start phrase, with ruby
					// text included as described above.
					int anchorOffset = (int)result[1];
					
					// With a second argument of 0 or 2, the script picks the previous or next
					// heading, id-bearing span or figure caption. Any other value looks the id up
					// directly, and the result is [id, textContent length] or [null, null].
					dynamic resPhrase = (JSObject)ExecuteJavascriptWithResult
					("new Function('id', 'bsho', 'var array = new Array();var elm;if(bsho == 0){elm = getPrevElement(id);}else if(bsho == 2){elm = getNextElement(id);}else{elm = document.getElementById(id);}if(elm != null){array[0] = elm.id;array[1] = elm.textContent.length;}else{array[0] = null;array[1] = null;}return array;function getPrevElement(id){var elm = null;if(id == null){elm = getCurrentPhrase();}else{elm = document.getElementById(id);}if(elm != null){var elements = document.getElementsByTagName(\"*\");var elementarray = Array.prototype.slice.call(elements);var elementarrayselect  = new Array();var idx = 0;for(var i=0; i<elementarray.length; i++){if(elementarray[i].tagName.match(/^(h|H)[1-6]$/) != null){elementarrayselect[idx] = elementarray[i];idx++;}if(elementarray[i].tagName == \"SPAN\"){if(elementarray[i].id != \"\"){elementarrayselect[idx] = elementarray[i];idx++;}}if(elementarray[i].tagName == \"FIGUECAPTION\"){elementarrayselect[idx] = elementarray[i];idx++;}}for(var i=0; i<elementarrayselect.length; i++){if(elementarrayselect[i].id != null && elementarrayselect[i].id == elm.id){if(i != 0){return elementarrayselect[i-1];}else{return null;}break;}}return null;}return null;}function getNextElement(id){var elm = null;if(id == null){elm = getCurrentPhrase();}else{elm = document.getElementById(id);}if(elm != null){var elements = document.getElementsByTagName(\"*\");var elementarray = Array.prototype.slice.call(elements);var elementarrayselect  = new Array();var idx = 0;for(var i=0; i<elementarray.length; i++){if(elementarray[i].tagName.match(/^(h|H)[1-6]$/) != null){elementarrayselect[idx] = elementarray[i];idx++;}if(elementarray[i].tagName == \"SPAN\"){if(elementarray[i].id != \"\"){elementarrayselect[idx] = elementarray[i];idx++;}}if(elementarray[i].tagName == \"FIGUECAPTION\"){elementarrayselect[idx] = elementarray[i];idx++;}}for(var i=0; i<elementarrayselect.length; i++){if(elementarrayselect[i].id != null && elementarrayselect[i].id == elm.id){if(i+1 < elementarrayselect.length){return elementarrayselect[i+1];}else{return null;}break;}}return null;}return null;}')");
					using (dynamic phraseFunction = resPhrase)
					{
						if (phraseFunction != null)
						{
							// Passing 1 takes the direct lookup, so resultPhrase[1] is the whole
							// text length of the start phrase, rt text included.
							dynamic resultPhrase = phraseFunction(anchorId, 1);
							if (resultPhrase != null)
							{
								// For a phrase whose textContent is "abcde", offset 0 gives
								// "begin", 5 gives "end" and 2 gives "middle".
								if (anchorOffset == 0)
								{
									return "begin";
								}
								else if (anchorOffset == (int)resultPhrase[1])
								{
									return "end";
								}
								else
								{
									return "middle";
								}
							}
						}
					}
				}
			}

			// Reached when a script or its result is null.
			return retPos;
		}
	}
}
