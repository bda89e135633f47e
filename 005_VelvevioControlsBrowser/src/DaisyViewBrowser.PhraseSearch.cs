/*
 * Maps the playback position, held as the page selection in an Awesomium view, to phrase ids,
 * where a phrase is a span element with a non-empty id. Each page query builds a JavaScript
 * Function in the page, calls it once through a dynamic JSObject and disposes it. SearchNextPhrase
 * expands a phrase id into the ids read with it as a sentence or paragraph, GetAttribute reads an
 * attribute of a phrase, and GetCurrentPhraseID finds the phrase enclosing the selection anchor.
 * GetCurrentPhraseAndIndex combines GetCurrentPhraseID with selection offsets to choose the phrase
 * and character index for a one-step move. The page-querying methods hold slimLock's read lock and
 * return empty results until IsDocumentCompleated is true.
 */
using Awesomium.Core;
using System;
using System.Collections.Generic;
namespace Velvevio.Controls.Browser
{
	/// <summary>
	/// Daisy VewBrowser
	/// </summary>
	public partial class DaisyViewBrowser : ViewBrowser
	{		/// <summary>
		/// 再生位置の次のフレーズIDを取得する。
		/// </summary>
		/// <returns>フレーズID配列</returns>
		public List<string> SearchNextPhrase(string id, SearchTypeEnum type)
		{
			// The read lock covers the whole script run and is released in finally, so an
			// exception from the script or a cast still frees it.
			slimLock.EnterReadLock();
			try
			{
				var list = new List<string>();
				// Before the document has finished loading no script runs and the list comes back
				// empty; a type outside the three cases also gives an empty list.
				if (IsDocumentCompleated)
				{
					switch (type)
					{
						case SearchTypeEnum.Phrase:
							// Phrase mode needs no page lookup: the id alone is the unit, even if
							// no element has that id.
							list.Add(id);
							break;

						case SearchTypeEnum.Sentence:
							{
								// The script returns null when no element has the id, and only the
								// id for headings, epub:type spans, list items, figcaption and
								// img. Otherwise it scans the phrase spans among the direct
								// children of the enclosing td or div (inside a figure) or p,
								// starting at the given id. It stops after a phrase whose text
								// ends in one of 。｡．.?？!！, or at a br after the start. Example:
								// children A 'Hello,' B 'world.' C with id A gives [A, B]. An id
								// nested deeper than a direct child gives an empty array.
								var result = (JSObject)ExecuteJavascriptWithResult(@"new Function('id','var array = new Array();var element = document.getElementById(id);if(element == null){return null;}if(isHeadingPhrase(element) == true || isSkippablePhrase(element) == true || isListPhrase(element) == true || element.tagName.toLowerCase() == ""figcaption"" || element.tagName.toLowerCase() == ""img""){array.push(id);}else{var parent = null;if(isFigurePhrase(element) == true){parent = getCurrentFrame(element);}else{parent = getCurrentParagraph(element);}if(parent != null){var find = false;for(var i=0; i<parent.childNodes.length; i++){if(isPhraseNode(parent.childNodes[i]) == true){if(find == false){if(parent.childNodes[i].id == id){array.push(parent.childNodes[i].id);var innerText = parent.childNodes[i].innerText.replace(/[\\\\n\\\\r]/g,"""");if(innerText.match(/^.*[。｡．.?？!！]$/) != null){break;}else{find = true;}}}else{array.push(parent.childNodes[i].id);var innerText = parent.childNodes[i].innerText.replace(/[\\\\n\\\\r]/g,"""");if(innerText.match(/^.*[。｡．.?？!！]$/) != null){break;}}}else if(find == true && isBreakNode(parent.childNodes[i]) == true){break;}}}}return array;function isHeadingPhrase(node){if(node == null){node = getCurrentPhrase();if(node == null){return false;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}node = node.parentNode;} while(node != null);return false;}function isSkippablePhrase(node){if(node == null){node = getCurrentPhrase();}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.getAttribute(""epub:type"") != null){return true;}}node = node.parentNode;} while(node != null);return false;}function isListPhrase(node){if(node == null){node = getCurrentPhrase();}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""li""){return true;}}node = node.parentNode;} while(node != null);return false;}function isFigurePhrase(node){if(node == null){node = getCurrentPhrase();}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""figure""){return true;}}node = node.parentNode;} while(node != null);return false;}function getCurrentParagraph(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""p""){return node;}}node = node.parentNode;} while(node != null);return null;}function getCurrentFrame(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""td"" || node.tagName.toLowerCase() == ""div""){return node;}}node = node.parentNode;} while(node != null);return null;}function isPhraseNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return true;}}return false;}function isBreakNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""br""){return true;}}return false;}')");
								// The using block disposes the function object after its single
								// call.
								using (dynamic func = result)
								{
									var array = (object[])func(id);
									if (array != null)
									{
										// Each element is cast to string; the script only pushes
										// id values.
										list.AddRange(Array.ConvertAll<object, string>(array, value => (string)value));
									}
								}
							}
							break;

						case SearchTypeEnum.Paragraph:
							{
								// Same lookup as the sentence case, but it keeps every phrase span
								// from the given id to the end of the paragraph or frame, ignoring
								// punctuation and br. Example: children A, br, B, C with id B
								// gives [B, C]; with id A gives [A, B, C].
								var result = (JSObject)ExecuteJavascriptWithResult(@"new Function('id','var array = new Array();var element = document.getElementById(id);if(element == null){return null;}if(isHeadingPhrase(element) == true || isSkippablePhrase(element) == true || isListPhrase(element) == true || element.tagName.toLowerCase() == ""figcaption"" || element.tagName.toLowerCase() == ""img""){array.push(id);}else{var parent = null;if(isFigurePhrase(element) == true){parent = getCurrentFrame(element);}else{parent = getCurrentParagraph(element);}if(parent != null){var find = false;for(var i=0; i<parent.childNodes.length; i++){if(isPhraseNode(parent.childNodes[i]) == true){if(find == false){if(parent.childNodes[i].id == id){array.push(parent.childNodes[i].id);find = true;}}else{array.push(parent.childNodes[i].id);}}}}}return array;function isHeadingPhrase(node){if(node == null){node = getCurrentPhrase();if(node == null){return false;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}node = node.parentNode;} while(node != null);return false;}function isSkippablePhrase(node){if(node == null){node = getCurrentPhrase();}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.getAttribute(""epub:type"") != null){return true;}}node = node.parentNode;} while(node != null);return false;}function isListPhrase(node){if(node == null){node = getCurrentPhrase();}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""li""){return true;}}node = node.parentNode;} while(node != null);return false;}function isFigurePhrase(node){if(node == null){node = getCurrentPhrase();}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""figure""){return true;}}node = node.parentNode;} while(node != null);return false;}function getCurrentParagraph(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""p""){return node;}}node = node.parentNode;} while(node != null);return null;}function getCurrentFrame(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""td"" || node.tagName.toLowerCase() == ""div""){return node;}}node = node.parentNode;} while(node != null);return null;}function isPhraseNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return true;}}return false;}function isBreakNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""br""){return true;}}return false;}')");
								using (dynamic func = result)
								{
									var array = (object[])func(id);
									if (array != null)
									{
										list.AddRange(Array.ConvertAll<object, string>(array, value => (string)value));
									}
								}
							}
							break;
					}
				}
				return list;
			}
			finally
			{
				slimLock.ExitReadLock();
			}
		}		/// <summary>
		/// フレーズの属性情報を取得する。
		/// </summary>
		/// <param name="id">フレーズ識別子</param>
		/// <param name="attribute">属性名</param>
		/// <returns>フレーズの属性情報</returns>
		public string GetAttribute(string id, string attribute)
		{
			slimLock.EnterReadLock();
			try
			{
				if (IsDocumentCompleated)
				{
					// The script uses the element with the id, or, when id is undefined, the
					// nearest span with a non-empty id at or above the selection anchor. If that
					// phrase lacks the attribute, the first direct child element that has it
					// supplies the value; deeper descendants are not searched.
					var result = (JSObject)ExecuteJavascriptWithResult(@"new Function('id','attr','var phrase = null;if(id == undefined){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}if(phrase != null){var value = phrase.getAttribute(attr);if(value == null && 0 < phrase.children.length){for (var i = 0; i < phrase.children.length; i++) {if(phrase.children[i].nodeType == Node.ELEMENT_NODE && phrase.children[i].hasAttribute(attr) == true){return phrase.children[i].getAttribute(attr);}}}return value;}return null;function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}')");
					using (dynamic func = result)
					{
						var value = func(id, attribute);
						if (value != null)
						{
							return (string)value;
						}
					}
				}
				// An empty string covers a missing phrase, a missing attribute and an incomplete
				// document alike, so callers cannot tell these apart.
				return string.Empty;
			}
			finally
			{
				slimLock.ExitReadLock();
			}
		}

		/// <summary>
		/// Finds where a one-step move forward (isNext) or back from the selection lands: the
		/// phrase id, an index rebased through GetResetOfset, and indexWithRuby counted from
		/// currentStart. Returns false, leaving phraseID empty, index -1 and indexWithRuby 0, when
		/// there is no current phrase, an offset is negative, or GetElementInfo yields no id. It
		/// takes no lock itself, so it is not holding the read lock when GetCurrentPhraseID takes
		/// it.
		/// </summary>
		public bool GetCurrentPhraseAndIndex(bool isNext, out string phraseID, out int index, out int indexWithRuby)
		{
			phraseID = string.Empty;
			index = -1;
			indexWithRuby = 0;
			string tmpID = string.Empty;
			int currentStart = -1;
			int tmpStart = -1;
			int selectStart = -1;

			string currentPhraseId = GetCurrentPhraseID();
			if (string.IsNullOrEmpty(currentPhraseId) == true)
			{
				return false;
			}

			// Both offsets must be non-negative; their sum is the position the forward case
			// compares against.
			GetSelectOfset(out currentStart, out selectStart);
			if (currentStart < 0 || selectStart < 0)
			{
				return false;
			}

			if (isNext == true)
			{
				GetElementInfo(currentPhraseId, 1, out tmpID, out tmpStart);
				if (string.IsNullOrEmpty(tmpID))
				{
					return false;
				}
				else if (tmpStart <= (currentStart + selectStart))
				{
					// The mode-1 start is at or before currentStart + selectStart, so the move
					// leaves this phrase for the id GetElementInfo gives in mode 2, at index 0.
					// Example: with currentStart 5 and selectStart 3, tmpStart 8 moves on, while
					// tmpStart 10 stays in the phrase with indexWithRuby 8.
					GetElementInfo(currentPhraseId, 2, out tmpID, out tmpStart);
					if (string.IsNullOrEmpty(tmpID))
					{
						return false;
					}
					phraseID = tmpID;
					index = 0;
					indexWithRuby = 0;
				}
				else
				{
					// When the move stays in the phrase, index is rebased through GetResetOfset
					// while indexWithRuby keeps the plain sum.
					int resetStart = -1;
					GetResetOfset(currentPhraseId, currentStart, out resetStart);
					phraseID = currentPhraseId;
					index = resetStart + selectStart;
					indexWithRuby = currentStart + selectStart;
				}
			}
			else
			{
				// Going back, the mode-1 lookup only has to yield an id; its start is not used.
				GetElementInfo(currentPhraseId, 1, out tmpID, out tmpStart);
				if (string.IsNullOrEmpty(tmpID))
				{
					return false;
				}
				else if (currentStart == 0)
				{
					// At offset 0 there is nothing earlier in this phrase, so the mode-0 element
					// is used, with index one below its reset offset and indexWithRuby -1.
					GetElementInfo(currentPhraseId, 0, out tmpID, out tmpStart);
					if (string.IsNullOrEmpty(tmpID))
					{
						return false;
					}
					int resetStart = -1;
					GetResetOfset(tmpID, tmpStart, out resetStart);
					phraseID = tmpID;
					index = resetStart - 1;
					indexWithRuby = -1;
				}
				else
				{
					// Otherwise the move steps back one character within the current phrase:
					// currentStart 5 gives indexWithRuby 4 and index one below the reset offset.
					int resetStart = -1;
					GetResetOfset(currentPhraseId, currentStart, out resetStart);
					phraseID = currentPhraseId;
					index = resetStart - 1;
					indexWithRuby = currentStart - 1;
				}
			}
			return true;
		}
		/// <summary>
		/// 現在の再生位置のフレーズIDを取得する。
		/// </summary>
		/// <returns>フレーズID</returns>
		public string GetCurrentPhraseID()
		{
			slimLock.EnterReadLock();
			try
			{
				if (IsDocumentCompleated)
				{
					// Walks from the selection anchor up through its ancestors to the first span
					// with a non-empty id and returns that id, or null if there is none.
					var result = (JSObject)ExecuteJavascriptWithResult(@"new Function('var phrase = getCurrentPhrase();if(phrase != null){return phrase.id;}else{return null;}function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}')");
					using (dynamic func = result)
					{
						var value = func();
						if (value != null)
						{
							// value is dynamic and is converted to string on return.
							return value;
						}
					}
				}
				// An empty string means loading is incomplete or no phrase encloses the selection;
				// GetCurrentPhraseAndIndex treats it as failure.
				return string.Empty;
			}
			finally
			{
				slimLock.ExitReadLock();
			}
		}
	}
}
