/*
 * Rewrites the decoration of one text phrase in the page. A script reads the phrase's DOM into one
 * entry per character, each wrapping the character with the tags above it. Each entry becomes a
 * DecorationCharacter, and the requested range is re-decorated between the SetDecorate and
 * CompleteDecorate events. A second script writes the rebuilt markup back into the phrase and, for
 * headings, reports the caption through a bound global object.
 */
using System.Collections.Generic;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
	public partial class ViewBrowser : VelvevioWebControl
	{
		protected partial class DecorationEditManager
		{
			public bool SetDecoration(string name, string clazz, string style, int offset, int length)
			{
				// The script returns an array with one string per character: the character
				// followed by one "[localName,class,extra]" block for each element between the
				// phrase span and the text, outermost first. The span itself adds no block. For
				// example, "ab" inside <b class="x"> gives "a[b,x,]" and "b[b,x,]". For ruby
				// elements the extra part is the running node-visit count; for other elements it
				// is the quoted style attribute.
				dynamic decorationFunction = (JSObject) outer.ExecuteJavascriptWithResult("new Function('id','var phrase;if(id == undefined){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}if(phrase != null){var nodeindex = new Array(1);nodeindex[0] = 0;return parceDecoration(phrase, \"\", false, nodeindex);}return null;function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function parceDecoration(node, decoration, parce, nodeindex){var result = new Array();nodeindex[0]++;if(node.nodeType != Node.TEXT_NODE){if(parce == true){if(node.nodeType == Node.ELEMENT_NODE){decoration += \"[\" + node.localName + \",\";if(node.className != null){decoration += node.className;}decoration += \",\";if(node.tagName.toLowerCase() == \"ruby\"){decoration += nodeindex;}else if(node.hasAttribute(\"style\") == true){decoration += \"\\'\";decoration += node.getAttribute(\"style\");decoration += \"\\'\";}decoration += \"]\";}else{decoration += \"[\" + node.localName + \",,]\";}}if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){result = result.concat(parceDecoration(node.childNodes[i], decoration, true, nodeindex));}}}else{for(var i=0; i<node.textContent.length; i++){result.push(node.textContent.charAt(i) + decoration);}}return result;}')");
				using(decorationFunction)
				{
					// The id argument is left empty, so the script uses the span with an id that
					// encloses the selection anchor; it returns null if there is none.
					dynamic decorations = decorationFunction(default(JSValue));
					if(decorations != null)
					{
						List<DecorationCharacter> characters = new List<DecorationCharacter>();
						for(int i = 0; i < decorations.Length; i++)
						{
							characters.Add(new DecorationCharacter(decorations[i]));
						}
						SetDecorate?.Invoke(this, new SimpleEventArgs<List<DecorationCharacter>>(characters));
						// The range is clipped to the characters found. For example, offset 2 and
						// length 3 over 4 characters decorate only indices 2 and 3.
						for(int i = offset; i < offset + length && i < characters.Count; i++)
						{
							characters[i].SetDecoration(name, clazz, style);
						}
						foreach(var character in characters)
						{
							// Every character gets a fresh priority in document order, after the
							// range has been decorated.
							character.SetPriority(factory.Iterator());
						}
						CompleteDecorate?.Invoke(this, new SimpleEventArgs<List<DecorationCharacter>>(characters));
						var globalName = GetType().Name;
						using(var global = (JSObject) outer.CreateGlobalJavascriptObject(globalName))
						{
							// The script's callback object is given as the global name, so the
							// heading caption call goes to the object created above.
							dynamic replaceFunction = (JSObject) outer.ExecuteJavascriptWithResult(
								Func.SetCallbackObject("new Function('id','text', 'var phrase;if(id == undefined){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}if(phrase != null){phrase.innerHTML = text;if(window.{0} && isHeadingPhrase(phrase) == true){{0}.editCaption(phrase.id, getNonRubyText(phrase));}}function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function isHeadingPhrase(node){if(node == null){node = getCurrentPhrase();if(node == null){return false;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}node = node.parentNode;} while(node != null);return false;}function getNonRubyText(node){if(node.nodeType == Node.ELEMENT_NODE){var ruby = document.createElement(\"span\");ruby.innerHTML = node.innerHTML;var rts = ruby.getElementsByTagName(\"rt\");for(var i = 0; i < rts.length; i++){rts[i].textContent = \"\";}return ruby.textContent;}else{return null;}}')", globalName));
							using(replaceFunction)
							{
								if(global != null)
								{
									// The binding is made before the replacement runs, so a
									// heading phrase's editCaption call reaches OnEditCaption.
									global.Bind("editCaption", true, outer.OnEditCaption);
								}
								if(replaceFunction != null)
								{
									// The phrase's innerHTML is replaced with markup built from
									// the updated characters. For headings, the caption sent
									// excludes ruby rt text.
									replaceFunction(default(JSValue), DecorationCharacter.ConvertTagString(characters));
								}
								outer.SendEditCaption();
							}
						}
					}
				}
				// Returns true whenever the method completes, including when no phrase was found.
				return true;
			}
		}
	}
}
