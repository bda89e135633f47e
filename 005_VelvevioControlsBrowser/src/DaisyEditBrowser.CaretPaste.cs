/*
 * Decides on and carries out pastes at the editor caret or selection, and checks selections
 * against the page's element structure by running JavaScript in the hosted Awesomium view.
 * CheckCurretPaste only inspects state and returns a "verdict,detail" string, which is empty when
 * the paste may go ahead. TextCurretPaste then pastes under the shared write lock, choosing a path
 * by the current element type from textEditManager. MatchIds checks that a list of ids covers
 * exactly one span of page ids. IsCrossElementInSelection, under the read lock, reports whether
 * the selected phrases fall under different ancestors of a given tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
	public partial class DaisyEditBrowser : DaisyViewBrowser
	{
		/// <summary>
		/// The checks run in order and the first match wins. The result is "unable,..." to refuse
		/// the paste, "before,..." when no-text content would go before the current element,
		/// "cursor,figcaption" for a caption, and an empty string otherwise.
		/// </summary>
		public string CheckCurretPaste(string clipText)
		{
			var reason = string.Empty;

			var containNoTextTag = ContainNoTextTag(clipText);
			var currentRange = CurrentRangeIDAndFigure;
			// A current range containing a comma is treated as spanning several ids. Inside a
			// heading, such a range or clipboard content with no-text tags is refused.
			if (CheckHeadingInRange())
			{
				if (containNoTextTag || (!string.IsNullOrEmpty(currentRange) && currentRange.Contains(",")))
				{
					return "unable,heading";
				}
			}

			// The script returns true when either end of the selection is inside a ruby element,
			// either in its rt text or strictly inside the ruby's combined text. The position is
			// the text length before the caret's node, plus the caret offset, plus the following
			// rt's length when the offset is above zero. Example: base "AB" with rt "ab" (length
			// 4) and the caret at offset 1 in "AB" gives 0+1+2=3, which is inside. Offset 2 gives
			// 4 and offset 0 gives 0; both are boundaries, so pasting there is allowed.
			dynamic containRuby = (JSObject)ExecuteJavascriptWithResult(
				"new Function('var selection = window.getSelection();" +
				"if(selection != null){" +
				"if(isAnchorFocusCaretInRuby() == true){" +
				"return true;" +
				"}" +
				"}" +
				"return false;" +

				"function isAnchorFocusCaretInRuby(){" +
				"if(isAnchorCaretInRuby() == true){return true;}else{return isFocusCaretInRuby();}" +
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
				"offset[0] = 0;" +
				"offset[1] = 0;" +
				"getRubyNodeOffset(offset, node, selection.anchorNode);" +
				"offset[0] += selection.anchorOffset;" +

				"if (selection.anchorOffset > 0){offset[0] += offset[1];}" +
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
				"if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}" +

				"function isFocusCaretInRuby(){" +
				"var node = getRubyNode(false);" +
				"if(node != null){" +
				"var selection = window.getSelection();" +
				"if(selection != null){" +
				"if(selection.focusNode.parentNode.localName.toLowerCase() == \"rt\"){" +
				"return true;" +
				"}else{" +
				"var offset = new Array(2);" +
				"offset[0] = 0;" +
				"offset[1] = 0;" +
				"getRubyNodeOffset(offset, node, selection.focusNode);" +
				"offset[0] += selection.focusOffset;" +

				"if (selection.focusOffset > 0){offset[0] += offset[1];}" +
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
				"if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}'" +
				")");
			// using disposes the JSObject wrapper of the created function once it has been called.
			using (containRuby)
			{
				// containRuby() calls the created function with no arguments; a null function
				// object skips the ruby check.
				if (containRuby != null && containRuby() == true)
				{
					return "unable,ruby";
				}
			}

			string type = textEditManager.GetCurrentType();
			// The structural checks below apply only to a collapsed caret or to a range inside a
			// single id.
			if (!IsSelectedString || (!string.IsNullOrEmpty(currentRange) && !currentRange.Contains(",")))
			{
				if (ContainProhibitedTagInTable(clipText))
				{
					if (type.Contains("box"))
					{
						return "unable,box";
					}
					else if (type.Contains("table"))
					{
						return "unable,table";
					}
				}

				if (containNoTextTag)
				{
					if (type.Contains("figcaption"))
					{
						if (type.Contains("image"))
						{
							return "before,image";
						}
						else
						{
							return "before,table";
						}
					}
					else if (type.Contains("list"))
					{
						return "before,list";
					}
					else if (type.Contains("skippable"))
					{
						return "before,skippable";
					}
					else if (type.Contains("group"))
					{
						return "before,group";
					}
					else if (!IsSelectedString)
					{
						// With no selection, no-text content is flagged only when ChekCurretPos
						// reports the caret in the middle of its text.
						if (ChekCurretPos().Equals("middle"))
						{
							return "before,middle";
						}
					}
				}

				if (type.Contains("figcaption"))
				{
					return "cursor,figcaption";
				}
			}
			return reason;
		}

		/// <summary>
		/// Pastes and returns true on success. On failure, reason holds "TextInput",
		/// "TextInputFigcaption" or the text returned by the range or caret helper. It does not
		/// repeat the CheckCurretPaste checks.
		/// </summary>
		public bool TextCurretPaste(string clipText, List<string> ids, ref string reason)
		{
			// The write lock covers the whole paste, and the finally block releases it on every
			// return or exception.
			slimLock.EnterWriteLock();
			reason = string.Empty;
			try
			{
				string type = textEditManager.GetCurrentType();
				bool containNoTextTag = ContainNoTextTag(clipText);

				if (IsSelectedString)
				{
					reason = RangeCutAndPaste(clipText, ids, type, containNoTextTag);
					return string.IsNullOrEmpty(reason);
				}
				else
				{
					// Plain text going into a list, heading, skippable or group element is
					// converted with GetPhraseValue and typed in, not pasted structurally.
					if (!containNoTextTag)
					{
						if (type.Contains("list") || type.Contains("heading") || type.Contains("skippable") || type.Contains("group"))
						{
							clipText = GetPhraseValue(clipText);
							reason = TextInput(clipText, true) ? string.Empty : "TextInput";
							return string.IsNullOrEmpty(reason);
						}
					}
					if (type.Contains("figcaption"))
					{
						reason = InsertTextToFigcaption(clipText) ? string.Empty : "TextInputFigcaption";
					}
					else
					{
						reason = PasteCurret(containNoTextTag, type, clipText, ids);
					}
					return string.IsNullOrEmpty(reason);
				}
			}
			finally
			{
				slimLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Returns true only when ids, counted with duplicates, equals the page ids from startid up
		/// to but not including endid, in document order. An empty startid means from the first id,
		/// and an empty endid means through the last id inclusive. Example: with page ids t1..t4,
		/// startid t2 and endid t4, ids {t2,t3} gives true, {t2} fails at t3, and {t2,t3,t3} leaves
		/// one t3 over and gives false.
		/// </summary>
		public bool MatchIds(List<string> ids, string startid, string endid)
		{
			// Collects the ids made of "t" followed by digits, in either case, in the document
			// order that querySelectorAll returns.
			dynamic getAllId = (JSObject)ExecuteJavascriptWithResult(
				"new Function('return " +
				"getAllId();" +
				"function getAllId(){" +
				"var elements = document.querySelectorAll(\"\\[id\\]\");" +
				"var ids = new Array();" +
				"for(var i=0; i<elements.length; i++){" +
				"if(elements[i].id.toLowerCase().match(/^t[0-9]+$/) != null){" +
				"ids.push(elements[i].id);" +
				"}" +
				"}" +
				"return ids;" +
				"}" +
				"')");
			using (getAllId)
			{
				// The script's array arrives as object[], and each element is cast to string.
				var allIds = new List<string>(Array.ConvertAll((object[])getAllId(), value => { return (string)value; }));

				int startIndex = 0;
				int endIndex = allIds.Count - 1;

				if (!string.IsNullOrEmpty(startid)) { startIndex = allIds.FindIndex(value => { return value.Equals(startid); }); }
				if (!string.IsNullOrEmpty(endid)) { endIndex = allIds.FindIndex(value => { return value.Equals(endid); }); }

				// A start or end id that is given but not found on the page rejects the match.
				if (startIndex < 0 || endIndex < 0) { return false; }

				// Works on a copy so the caller's list stays unchanged; each page id removes one
				// occurrence.
				var matchIds = new List<string>(ids);
				foreach (var id in allIds.GetRange(startIndex, endIndex - startIndex + 1))
				{
					// endid only marks where to stop and is not required to appear in ids.
					if (id.Equals(endid)) { break; }

					int index = matchIds.FindIndex(value => { return value.Equals(id); });
					if (index < 0) { return false; }
					matchIds.RemoveAt(index);
				}
				return matchIds.Count == 0 ? true : false;
			}
		}

		/// <summary>
		/// Returns true when the selected phrases do not all share one ancestor element named
		/// tagName. Tag names are lower-cased before they are compared with tagName, so tagName
		/// must be lower case. When ids is null or empty, the ids of span elements inside the
		/// current non-collapsed selection are used, and finding none gives false.
		/// </summary>
		public bool IsCrossElementInSelection(string tagName, string[] ids = null)
		{
			slimLock.EnterReadLock();
			try
			{
				// For each id, the nearest tagName ancestor is found and compared with the one for
				// the previous id. For "ul", two different lists still count as one when one is
				// nested in the other, which is found by climbing outward one list at a time.
				dynamic isCrossElement = (JSObject)ExecuteJavascriptWithResult(
					"new Function('tagName','ids'," +
					"'if(ids == null || ids.length == 0){ids = getSelectionPhraseId();}" +
					"if(ids == null || ids.length == 0){return false;}" +
					"var parent = new Array();" +
					"for(var i=0; i<ids.length; i++){" +
					"var node = document.getElementById(ids[i]);" +
					"var length = parent.length;" +
					"if(parent.length == length){" +
					"while(node != null){if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == tagName){break;}}node = node.parentNode;}" +
					"if(node != null){parent.push(node);}" +
					"}" +
					"if(i == 0){continue;}" +
					"if(parent[i] != parent[i-1]){" +
					"var root = null;" +
					"if(tagName == \"ul\"){" +
					"root = parent[i];while(root != null){if(parent[i-1] == root){break;}root = getCurrentList(root.parentNode);}" +
					"if(root == null){" +
					"root = parent[i-1];while(root != null){if(parent[i] == root){break;}root = getCurrentList(root.parentNode);}}}if(root != null){continue;}return true;}}return false;" +

					"function getSelectionPhraseId(){" +
					"var selection = window.getSelection();" +
					"if(selection != null){" +
					"var range = selection.getRangeAt(0);" +
					"if(range != null && (range.startContainer != range.endContainer || range.startOffset != range.endOffset)){" +
					"var documentFragment = range.cloneContents();" +
					"var ids = new Array();" +
					"getPhraseIdInTree(ids, documentFragment.childNodes);" +
					"return ids;" +
					"}" +
					"}" +
					"return null;" +
					"}" +

					"function getPhraseIdInTree(array, children){" +
					"for (var i = 0; i < children.length; i++){" +
					"if(children[i].nodeType == Node.ELEMENT_NODE){" +
					"if(children[i].tagName.toLowerCase() == \"span\" && children[i].id != null && 0 < children[i].id.length){" +
					"array.push(children[i].id);" +
					"}" +
					"if(children[i].hasChildNodes() == true){" +
					"getPhraseIdInTree(array, children[i].childNodes);" +
					"}" +
					"}" +
					"}" +
					"}" +

					"function getCurrentList(node){" +
					"if(node == null){" +
					"var selection = window.getSelection();" +
					"if(selection != null && selection.anchorNode != null){" +
					"node = selection.anchorNode;" +
					"}else{" +
					"return null;" +
					"}" +
					"}" +

					"do{" +
					"if(node.nodeType == Node.ELEMENT_NODE){" +
					"if(node.tagName.toLowerCase() == \"ul\"){" +
					"return node;" +
					"}" +
					"}" +
					"node = node.parentNode;" +
					"} while(node != null);" +
					"return null;" +
					"}" +
					"')"
				);
				using (isCrossElement)
				{
					// If the function object is null, the method falls through and returns false.
					if (isCrossElement != null)
					{
						return (bool)isCrossElement(tagName, ids);
					}
				}
				return false;
			}
			finally
			{
				slimLock.ExitReadLock();
			}
		}
	}
}
