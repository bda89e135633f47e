/*
 * Provides ruby (annotation) editing helpers for a browser-based editor: it checks whether the
 * current selection sits in a ruby element, toggles a class on the selected ruby elements, and
 * finds or deletes ruby decorations of two kinds through decorationEditManager. The two
 * script-running methods hold slimLock around their calls to outer.ExecuteJavascriptWithResult: a
 * read lock for the check and a write lock for the change. Each script comes back as a JavaScript
 * Function object that the C# code then calls. The shared rubyInfo supplies the offset and length
 * that RemovePhraseRubyText deletes over, so it must be filled before that call.
 */
using Awesomium.Core;
using Awesomium.Windows.Forms;
using System;
using System.Windows.Forms;

namespace Velvevio.Controls.Browser
{
	public partial class DaisyEditBrowser : DaisyViewBrowser
	{
		protected partial class RubyEditManager : RubyViewManager
		{
			/// <summary>
			/// Returns true when the script finds a ruby element for the selection. For a collapsed
			/// caret, the script walks up from the anchor node to the nearest ruby ancestor. For a
			/// range, it accepts a ruby shared by the anchor and focus ancestors. Failing that, it
			/// accepts a ruby found in the selection, but only when the selected text equals that
			/// ruby's innerText.
			/// </summary>
			public bool CheckSelectionInRuby()
			{
				// A read lock is enough here because the script only inspects the selection and
				// the DOM.
				slimLock.EnterReadLock();
				try
				{
					// The string only builds the function. Nothing in the page runs until the
					// dynamic object is invoked below, and only isSelectionInRuby and the helpers
					// it calls are reached.
					dynamic jSObject = (JSObject)outer.ExecuteJavascriptWithResult("new Function('return isSelectionInRuby();function isSelectionInRuby(){var selection = window.getSelection();if(selection.isCollapsed == true){return getRubyNode(true);}else{var nodeBegin = getRubyNode(true);var nodeEnd = getRubyNode(false);if((nodeBegin != null) && (nodeEnd != null) && (nodeBegin == nodeEnd)){return nodeBegin;}else{var rubyNode = getRubyInSelection();if(rubyNode != null){if(selection == rubyNode.innerText){if(nodeBegin != null){return nodeBegin;}else{return nodeEnd;}}}}return null;}}function getRubyInSelection(){var selection = window.getSelection();if(selection.isCollapsed == true){return getRubyNode(true);}else{var node = getRubyNode(true);if (node != null){return node;}else {node = getRubyNode(false);if (node != null){return node;}else{var range = selection.getRangeAt(0);var documentFragment = range.cloneContents();var children = documentFragment.childNodes;for (var i = 0; i < children.length; i++){if( children[i].nodeType == Node.ELEMENT_NODE){if(children[i].tagName.toLowerCase() == \"ruby\"){var rangeNode = range.startContainer;while (rangeNode != null){if(rangeNode.nodeType == Node.ELEMENT_NODE && rangeNode.tagName.toLowerCase() == \"ruby\"){break;}rangeNode = rangeNode.nextSibling;}return rangeNode;}}}}}return null;}}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ruby\"){return node;}}node = node.parentNode;} while(node != null);}return null;}function isAnchorFocusCaretInRuby(){if(isAnchorCaretInRuby() == true){return true;}else{return isFocusCaretInRuby();}}function isAnchorCaretInRuby(){var node = getRubyNode(true);if(node != null){var selection = window.getSelection();if(selection != null){if(selection.anchorNode.parentNode.localName.toLowerCase() == \"rt\"){return true;}else{var offset = new Array(2);offset[0] = 0;offset[1] = 0;getRubyNodeOffset(offset, node, selection.anchorNode);offset[0] += selection.anchorOffset;if (selection.anchorOffset > 0){offset[0] += offset[1];}if(0 < offset[0] && offset[0] < node.textContent.length){return true;}}}}return false;}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ruby\"){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function isFocusCaretInRuby(){var node = getRubyNode(false);if(node != null){var selection = window.getSelection();if(selection != null){if(selection.focusNode.parentNode.localName.toLowerCase() == \"rt\"){return true;}else{var offset = new Array(2);offset[0] = 0;offset[1] = 0;getRubyNodeOffset(offset, node, selection.focusNode);offset[0] += selection.focusOffset;if (selection.focusOffset > 0){offset[0] += offset[1];}if(0 < offset[0] && offset[0] < node.textContent.length){return true;}}}}return false;}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ruby\"){return node;}}node = node.parentNode;} while(node != null);}return null;}function getRubyNodeOffset(offset, node, anchor){if(node == anchor){return false;}else{if(node.nodeType != Node.TEXT_NODE){if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){if(getRubyNodeOffset(offset, node.childNodes[i], anchor) == false){if(i < node.childNodes.length - 1){if(node.childNodes[i+1].localName != null){if(node.childNodes[i+1].localName.toLowerCase() == \"rt\"){offset[1] = node.childNodes[i+1].textContent.length;}}}return false;}}}}else{offset[0] += node.textContent.length;}}return true;}function getRubyNode(anchor){var selection = window.getSelection();if(selection != null){var node = null;if(anchor == true){node = selection.anchorNode;}else{node = selection.focusNode;}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"ruby\"){return node;}}node = node.parentNode;} while(node != null);}return null;}')");
					using (jSObject)
					{
						// If evaluating the script gave no object, the selection is treated as not
						// in ruby.
						if (jSObject != null)
						{
							object result = jSObject();
							// The script returns the ruby node or null, so any non-null value
							// counts as inside ruby.
							if (result == null)
							{
								return false;
							}
							return true;
						}
					}
					return false;
				}
				finally
				{
					slimLock.ExitReadLock();
				}
			}

			/// <summary>
			/// Toggles the class on every ruby element the selection touches, even partly, since
			/// containsNode is called with true. The first touched ruby sets the direction for all
			/// of them. Example: if A has no class and B has class "original", the direction
			/// becomes "add", so A gains "original" and B keeps its class. If A had a class
			/// instead, every touched ruby would lose its class.
			/// </summary>
			public bool ChangeRubyType()
			{
				// A write lock is taken because the script changes class attributes in the DOM.
				slimLock.EnterWriteLock();
				try
				{
					bool result = false;
					dynamic jSObject = (JSObject)outer.ExecuteJavascriptWithResult("new Function('var select = document.getSelection();var rubyNodes = document.getElementsByTagName(\"ruby\");var execType = 0;for (var i = 0; i < rubyNodes.length; i++){if (select.containsNode(rubyNodes[i], true) == true){if (execType == 0){if (rubyNodes[i].getAttribute(\"class\") != null){execType = 2;}else{execType = 1;}}if (execType == 1){if (rubyNodes[i].getAttribute(\"class\") == null){rubyNodes[i].setAttribute(\"class\", \"original\");}}else if (execType == 2){if (rubyNodes[i].getAttribute(\"class\") != null){rubyNodes[i].removeAttribute(\"class\");}}}}')");
					using (jSObject)
					{
						jSObject();
						// The result becomes true only once the call returns; an exception skips
						// this line, and the finally block still releases the lock.
						result = true;
					}
					return result;
				}
				finally
				{
					slimLock.ExitWriteLock();
				}
			}

			/// <summary>
			/// Gives callers the rubyInfo whose Offset and Length drive RemovePhraseRubyText.
			/// </summary>
			public Ruby GetRubyInfo()
			{
				return rubyInfo;
			}

			public void ClearRubyInfo()
			{
				rubyInfo.Clear();
			}

			/// <summary>
			/// Deletes the ruby decoration with this id over rubyInfo's range. If a normal ruby
			/// decoration exists there, that one is deleted. Otherwise the textual (rubyOriginal)
			/// kind is deleted without a prior check, and the result reports whatever
			/// DeleteDecoration returns.
			/// </summary>
			protected bool RemovePhraseRubyText(string id)
			{
				bool result = false;
				if (decorationEditManager.ExistDecorationInSelection(NameAttribute.GetName(RubyEnum.ruby), ClazzAttribute.GetClazz(RubyEnum.ruby), StyleAttribute.GetStyle(RubyEnum.ruby), id, rubyInfo.Offset, rubyInfo.Length))
				{
					result = decorationEditManager.DeleteDecoration(NameAttribute.GetName(RubyEnum.ruby), ClazzAttribute.GetClazz(RubyEnum.ruby), StyleAttribute.GetStyle(RubyEnum.ruby), id, rubyInfo.Offset, rubyInfo.Length);
				}
				else
				{
					result = decorationEditManager.DeleteDecoration(NameAttribute.GetName(RubyEnum.rubyOriginal), ClazzAttribute.GetClazz(RubyEnum.rubyOriginal), StyleAttribute.GetStyle(RubyEnum.rubyOriginal), id, rubyInfo.Offset, rubyInfo.Length);
				}
				return result;
			}

			protected bool ExistRubyDecoration(string id, int offset, int length)
			{
				// Both lookups always run, not short-circuited, and the result is true if either
				// kind exists in the range.
				bool normal = ExistNomalRubyDecoration(id, offset, length);
				bool textually = ExistTextuallyRubyDecoration(id, offset, length);
				if (normal || textually)
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// Checks for the normal ruby kind (RubyEnum.ruby) over the given offset and length.
			/// </summary>
			protected bool ExistNomalRubyDecoration(string id, int offset, int length)
			{
				return decorationEditManager.ExistDecorationInSelection(NameAttribute.GetName(RubyEnum.ruby), ClazzAttribute.GetClazz(RubyEnum.ruby), StyleAttribute.GetStyle(RubyEnum.ruby), id, offset, length);
			}

			/// <summary>
			/// Checks for the textual kind, which uses the RubyEnum.rubyOriginal name, class and
			/// style.
			/// </summary>
			protected bool ExistTextuallyRubyDecoration(string id, int offset, int length)
			{
				return decorationEditManager.ExistDecorationInSelection(NameAttribute.GetName(RubyEnum.rubyOriginal), ClazzAttribute.GetClazz(RubyEnum.rubyOriginal), StyleAttribute.GetStyle(RubyEnum.rubyOriginal), id, offset, length);
			}

			/// <summary>
			/// Joins the elements with "/" between them. For example, {"a","b","c"} gives "a/b/c",
			/// one element gives itself with no slash, and an empty array gives an empty string. A
			/// null element adds nothing but still gets its separator, and a null array throws when
			/// Length is read.
			/// </summary>
			protected string BindStringWithSlash(string[] strings)
			{
				string text = string.Empty;
				for (int i = 0; i < strings.Length; i++)
				{
					if (i != 0)
					{
						text += "/";
					}
					text += strings[i];
				}
				return text;
			}
		}
	}
}
