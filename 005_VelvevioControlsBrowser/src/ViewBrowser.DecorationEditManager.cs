/*
 * Applies or toggles a decoration on a range of characters in the current phrase of the hosted
 * page through Awesomium JavaScript calls. SetDecorationAuto reads the phrase into
 * DecorationCharacter objects and edits their decoration stacks. It then raises CompleteDecorate,
 * writes the markup from ConvertTagString back into the phrase, and reports heading edits through
 * an editCaption callback bound to the outer browser. Priorities registered with
 * SetDecorationPriority are held in the manager's own factory and are copied onto every character
 * whenever a decoration is added.
 */
using System;
using System.Collections.Generic;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
	partial class ViewBrowser
	{
		protected partial class DecorationEditManager
		{
			protected ViewBrowser outer;

			protected DecorationFactory factory;

			public event EventHandler<SimpleEventArgs<List<DecorationCharacter>>> RemoveDecorate;

			public event EventHandler<SimpleEventArgs<List<DecorationCharacter>>> SetDecorate;

			public event EventHandler<SimpleEventArgs<List<DecorationCharacter>>> CompleteDecorate;

			public DecorationEditManager(ViewBrowser outer)
			{
				this.outer = outer;
				this.factory = new DecorationFactory();
			}

			/// <summary>
			/// The priority stored here is what SetDecorationAuto later pushes onto each
			/// character's matching decoration through SetPriority.
			/// </summary>
			public void SetDecorationPriority(string name, string clazz, string style, int priority)
			{
				(this.factory.Factory(new string[]
				{
					name, 
					clazz, 
					style
				}) as ViewBrowser.Decoration).Priority = priority;
			}

			/// <summary>
			/// offset must index an existing character of the phrase, since list[offset] is read
			/// unguarded; length may run past the end, because every loop stops at list.Count.
			/// Returns true whether or not a phrase was found.
			/// </summary>
			public bool SetDecorationAuto(string name, string clazz, string style, int offset, int length)
			{
				// Called with no id, the function finds the nearest span with a non-empty id above
				// the selection anchor. It returns one string per text character: the character
				// followed by a "[name,class,'style']" group for each element between the phrase
				// and the text, outermost first, with a running node counter in place of the style
				// for ruby elements.
				dynamic parseFunction = (JSObject)this.outer.ExecuteJavascriptWithResult("new Function('id','var phrase;if(id == undefined){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}if(phrase != null){var nodeindex = new Array(1);nodeindex[0] = 0;return parceDecoration(phrase, \"\", false, nodeindex);}return null;function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function parceDecoration(node, decoration, parce, nodeindex){var result = new Array();nodeindex[0]++;if(node.nodeType != Node.TEXT_NODE){if(parce == true){if(node.nodeType == Node.ELEMENT_NODE){decoration += \"[\" + node.localName + \",\";if(node.className != null){decoration += node.className;}decoration += \",\";if(node.tagName.toLowerCase() == \"ruby\"){decoration += nodeindex;}else if(node.hasAttribute(\"style\") == true){decoration += \"\\'\";decoration += node.getAttribute(\"style\");decoration += \"\\'\";}decoration += \"]\";}else{decoration += \"[\" + node.localName + \",,]\";}}if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){result = result.concat(parceDecoration(node.childNodes[i], decoration, true, nodeindex));}}}else{for(var i=0; i<node.textContent.length; i++){result.push(node.textContent.charAt(i) + decoration);}}return result;}')");
				using ((IDisposable)parseFunction)
				{
					dynamic characters = parseFunction(default(JSValue));
					if (characters != null)
					{
						List<ViewBrowser.DecorationCharacter> list = new List<ViewBrowser.DecorationCharacter>();
						for (int i = 0; i < characters.Length; i++)
						{
							list.Add(new ViewBrowser.DecorationCharacter(characters[i]));
						}
						bool isUnderLine = ViewBrowser.Decoration.IsUnderLine(name, clazz, style);
						// Underline, emphasis and font color each toggle as a family: if the
						// character at offset already has a decoration of that kind, the whole
						// range loses it instead of gaining the requested one.
						if (isUnderLine && list[offset].ExistUnderLine())
						{
							for (int j = offset; j < offset + length && j < list.Count; j++)
							{
								list[j].DeleteUnderLine();
							}
						}
						else
						{
							if (ViewBrowser.Decoration.IsEmphasis(name, clazz, style) && list[offset].ExistEmphasis())
							{
								for (int k = offset; k < offset + length && k < list.Count; k++)
								{
									list[k].DeleteEmphasis();
								}
							}
							else
							{
								if (ViewBrowser.Decoration.IsFontColor(name, clazz, style) && list[offset].ExistFontColor())
								{
									for (int l = offset; l < offset + length && l < list.Count; l++)
									{
										list[l].DeleteFontColor();
									}
								}
								else
								{
									// Other decorations toggle only on an exact name, class and
									// style match at offset.
									if (list[offset].Exist(name, clazz, style))
									{
										for (int m = offset; m < offset + length && m < list.Count; m++)
										{
											list[m].DeleteDecoration(name, clazz, style);
										}
									}
									else
									{
										for (int n = offset; n < offset + length && n < list.Count; n++)
										{
											// Before adding, a conflicting decoration is cleared:
											// any existing underline on this character, or, for
											// superscript, the subscript on each character in the
											// range, and for subscript the superscript.
											if (isUnderLine)
											{
												list[n].DeleteUnderLine();
											}
											else
											{
												if (ViewBrowser.Decoration.IsSuperscript(name, clazz, style))
												{
													for (int p = offset; p < offset + length && p < list.Count; p++)
													{
														list[p].DeleteSubscript();
													}
												}
												else
												{
													if (ViewBrowser.Decoration.IsSubscript(name, clazz, style))
													{
														for (int q = offset; q < offset + length && q < list.Count; q++)
														{
															list[q].DeleteSuperscript();
														}
													}
												}
											}
											list[n].SetDecoration(name, clazz, style);
										}
										// Priorities are reapplied to all characters, not only to
										// the range, so every stack is sorted by the manager's
										// priorities before markup is built.
										foreach (ViewBrowser.DecorationCharacter current in list)
										{
											current.SetPriority(this.factory.Iterator());
										}
									}
								}
							}
						}
						// Handlers see the list before ConvertTagString, which strips the
						// decorations from the characters as it builds markup.
						if (this.CompleteDecorate != null)
						{
							this.CompleteDecorate(this, new SimpleEventArgs<List<DecorationCharacter>>(list));
						}
						// The global object's name comes from the runtime type's name and is
						// passed along with the script for its {0} placeholders.
						string callbackName = base.GetType().Name;
						using (JSObject callbackObject = (JSObject)this.outer.CreateGlobalJavascriptObject(callbackName))
						{
							// This function replaces the phrase's innerHTML with the new markup.
							// When the phrase lies inside an h1 to h6 element and the global
							// object exists, it calls editCaption with the phrase id and the
							// phrase text with its ruby rt text blanked.
							dynamic replaceFunction = (JSObject)this.outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('id','text', 'var phrase;if(id == undefined){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}if(phrase != null){phrase.innerHTML = text;if(window.{0} && isHeadingPhrase(phrase) == true){{0}.editCaption(phrase.id, getNonRubyText(phrase));}}function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function isHeadingPhrase(node){if(node == null){node = getCurrentPhrase();if(node == null){return false;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}node = node.parentNode;} while(node != null);return false;}function getNonRubyText(node){if(node.nodeType == Node.ELEMENT_NODE){var ruby = document.createElement(\"span\");ruby.innerHTML = node.innerHTML;var rts = ruby.getElementsByTagName(\"rt\");for(var i = 0; i < rts.length; i++){rts[i].textContent = \"\";}return ruby.textContent;}else{return null;}}')", callbackName));
							using ((IDisposable)replaceFunction)
							{
								// Binding happens before replaceFunction runs so that the script's
								// editCaption call reaches OnEditCaption.
								if (callbackObject != null)
								{
									callbackObject.Bind("editCaption", true, new JavascriptMethodEventHandler(this.outer.OnEditCaption));
								}
								if (replaceFunction != null)
								{
									replaceFunction(default(JSValue), ViewBrowser.DecorationCharacter.ConvertTagString(list));
								}
								this.outer.SendEditCaption();
							}
						}
					}
				}
				return true;
			}
		}
	}
}
