/*
 * Implements the selection operations of the text-editing manager nested in DaisyEditBrowser:
 * copying the selected markup out of the page, deleting the selection, and forwarding typed text.
 * Both selection methods hold slimLock and check outer.IsDocumentCompleated. They then build a
 * JavaScript Function from a string, run it in the page through ExecuteJavascriptWithResult and
 * call it through a dynamic JSObject, so the work is done on the page's DOM. Extraction takes the
 * read side of the lock and returns an HTML fragment or an empty string. Deletion takes the write
 * side, binds a deletePhrase callback on a global object named after the manager's type before its
 * script runs, and on success can pass the change on through SendDeletePhrase and SendEditCaption.
 * TextInput passes composed text to another TextInput overload.
 */
using System;
using System.Web;
using System.Windows.Input;

using Awesomium.Core;


using BeforeHandle = System.Func<int, int>;
using AfterHandle = System.Func<object, bool>;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;

using Touch = System.Windows.Input.Touch;

namespace Velvevio.Controls.Browser
{
	/// <summary>
	/// 新DAISY情報Editor用Browser
	/// </summary>
	public partial class DaisyEditBrowser : DaisyViewBrowser
	{
		#region [ 定義 - Class ]

		/// <summary>
		/// 原稿操作管理Class
		/// </summary>
		protected partial class TextEditManager
		{
			#region [ 処理 - Public ]

			/// <summary>
			/// 選択文字列の抽出
			/// </summary>
			public string ExtractSelectionTag(bool isListAll)
			{
				// The read side is held for the whole script run, so a holder of the write side of
				// the same slimLock, such as DeleteSelection, cannot change the page while this
				// selection is widened and copied.
				this.slimLock.EnterReadLock();
				// In the same-cell test, each end's nearest td (and then nearest div) is looked up
				// separately, and both must exist and be the same element. A focus node that is
				// itself a ruby element gets no extra range. addrange climbs from the given node
				// to the nearest element with the wanted tag and adds nothing if there is none.
				try
				{
					// Before the page reports completion no script is run and the method falls
					// through to string.Empty, the same value that stands for an empty selection.
					if (this.outer.IsDocumentCompleated)
					{
						// Builds a function of isListAll and runs it in the page. It first widens
						// the selection. An end lying in ruby or rt pulls in the whole ruby
						// element. The focus is read before the anchor's ruby is added, as adding
						// a range may move it. The figure and ul around each end are added in
						// document order, taken from compareDocumentPosition, where an anchor equal
						// to or before the focus counts as forward. Figures count only when the ends are in
						// different nodes or the anchor is outside a figcaption. When both ends
						// share one td or div, figures count only if the anchor's figure holds an
						// img as a direct child. Otherwise a figure inside a td or div is replaced
						// by its nearest table or div ancestor. Lists are added when isListAll is
						// set or the ends are in different nodes. The br placed after a figure or
						// ul exists only while its range is made, so no br stays in the page. Only
						// getRangeAt(0) is copied afterwards.
						using (dynamic range = (JSObject)outer.ExecuteJavascriptWithResult("new Function('isListAll'," +
							  "'var selection = window.getSelection();" +
							  "if(selection != null){" +
							  "	var isFwd = compareAnchorFocusPosition();" +
							  "	var focusNode = selection.focusNode;" +
							  "	var isFocusInRuby = isFocusCaretInRuby2();" +
							  "	if(isAnchorCaretInRuby2() == true){" +
							  "		addrange(selection.anchorNode, \"ruby\");" +
							  "	}" +
							  "	if(isFocusInRuby == true){" +
							  "		if(focusNode.nodeType == Node.ELEMENT_NODE && focusNode.tagName.toLowerCase() == \"ruby\"){" +
							  "		}else{" +
							  "			addrange(focusNode, \"ruby\");" +
							  "		}" +
							  "	}" +
							  "	var isSameCell = false;" +
							  "	var upperFigure = null;" +
							  "	var lowerFigure = null;" +
							  "	var upperList = null;" +
							  "	var lowerList = null;" +
							  "	if (selection.anchorNode != selection.focusNode || isFigcaptionPhrase(selection.anchorNode) == false) {" +
							  "		if(checkParentNode(\"td\", selection.anchorNode, selection.focusNode) == true ||" +
							  "			checkParentNode(\"div\", selection.anchorNode, selection.focusNode) == true){" +
							  "			isSameCell = true;" +
							  "			if(getCurrentImg(null) != null){" +
							  "				var anchorFigure = getCurrentFigure(selection.anchorNode);" +
							  "				var focusFigure = getCurrentFigure(selection.focusNode);" +
							  "				if(anchorFigure != null){" +
							  "					if(isFwd){" +
							  "						upperFigure = anchorFigure;" +
							  "					}else{" +
							  "						lowerFigure = anchorFigure;" +
							  "					}" +
							  "				}" +
							  "				if(focusFigure != null && focusFigure != anchorFigure){" +
							  "					if(isFwd){" +
							  "						lowerFigure = focusFigure;" +
							  "					}else{" +
							  "						upperFigure = focusFigure;" +
							  "					}" +
							  "				}" +
							  "			}" +
							  "		}else{" +
							  "			var anchorFigure = getCurrentFigure(selection.anchorNode);" +
							  "			var focusFigure = getCurrentFigure(selection.focusNode);" +
							  "			var isInboxAnchor = checkInTableOrBox(selection.anchorNode);" +
							  "			var isInboxFocus = checkInTableOrBox(selection.focusNode);" +
							  "			if(anchorFigure != null){" +
							  "				if(isInboxAnchor == true){" +
							  "					var parnode = anchorFigure;" +
							  "					while(parnode != null && parnode.localName != \"body\"){" +
							  "						if((parnode.tagName.toLowerCase() == \"table\") || (parnode.tagName.toLowerCase() == \"div\")){" +
							  "							anchorFigure = parnode;" +
							  "							break;" +
							  "						}" +
							  "						parnode = parnode.parentNode;" +
							  "					}" +
							  "				}" +
							  "				if(isFwd){" +
							  "					upperFigure = anchorFigure;" +
							  "				}else{" +
							  "					lowerFigure = anchorFigure;" +
							  "				}" +
							  "			}" +
							  "			if(focusFigure != null && focusFigure != anchorFigure){" +
							  "				if(isInboxFocus == true){" +
							  "					var parnode = focusFigure;" +
							  "					while(parnode != null && parnode.localName != \"body\"){" +
							  "						if((parnode.tagName.toLowerCase() == \"table\") || (parnode.tagName.toLowerCase() == \"div\")){" +
							  "							focusFigure = parnode;" +
							  "							break;" +
							  "						}" +
							  "						parnode = parnode.parentNode;" +
							  "					}" +
							  "				}" +
							  "				if(isFwd){" +
							  "					lowerFigure = focusFigure;" +
							  "				}else{" +
							  "					upperFigure = focusFigure;" +
							  "				}" +
							  "			}" +
							  "		}" +
							  "	}" +
							  "	if(isListAll || selection.anchorNode != selection.focusNode){" +
							  "		var anchorList = getCurrentList(selection.anchorNode);" +
							  "		var focusList = getCurrentList(selection.focusNode);" +
							  "		if(anchorList != null){" +
							  "			if(isFwd){" +
							  "				upperList = anchorList;" +
							  "			}else{" +
							  "				lowerList = anchorList;" +
							  "			}" +
							  "		}" +
							  "		if(focusList != null && focusList != anchorList){" +
							  "			if(isFwd){" +
							  "				lowerList = focusList;" +
							  "			}else{" +
							  "				upperList = focusList;" +
							  "			}" +
							  "		}" +
							  "	}" +
							  "	if(upperFigure != null){" +
							  "		addrange(upperFigure, \"figure\");" +
							  "	}" +
							  "	if(upperList != null){" +
							  "		addrange(upperList, \"ul\");" +
							  "	}" +
							  "	if(lowerFigure != null){" +
							  "		addrange(lowerFigure, \"figure\");" +
							  "	}" +
							  "	if(lowerList != null){" +
							  "		addrange(lowerList, \"ul\");" +
							  "	}" +
							  "	var range = selection.getRangeAt(0);" +
							  "	if(range != null){" +
							  "		var contents = range.cloneContents();" +
							  "		if(contents != null){" +
							  "			var isbr = true;" +
							  "			var text = \"\";" +
							  "			for(var i=0; i<contents.childNodes.length; i++){" +
							  "				if(contents.childNodes[i].nodeType != Node.ELEMENT_NODE || contents.childNodes[i].tagName.toLowerCase() != \"br\"){" +
							  "					isbr = false;" +
							  "					break;" +
							  "				}else{" +
							  "					text += contents.childNodes[i].outerHTML;" +
							  "				}" +
							  "			}" +
							  "			if(isbr == true){" +
							  "				return text;" +
							  "			}else{" +
							  "				var clone = contents;" +
							  "				var parent = range.commonAncestorContainer;" +
							  "				while(parent != null && parent.localName != \"body\"){" +
							  "					var node =  parent.cloneNode(false);" +
							  "					if(node.nodeType == Node.ELEMENT_NODE){" +
							  "						if(parent.localName == \"rt\" || parent.localName == \"figcaption\"){" +
							  "							var span = document.createElement(\"span\");" +
							  "							span.appendChild(clone);" +
							  "							span.setAttribute(\"id\", \"dummy\");" +
							  "							var p = document.createElement(\"p\");" +
							  "							p.appendChild(span);" +
							  "							return p.outerHTML;" +
							  "						}else if(isSameCell == true && (parent.localName == \"td\" || parent.localName == \"div\")){" +
							  "							node.appendChild(clone);" +
							  "							clone = node;" +
							  "							var body = document.createElement(\"body\");" +
							  "							var p = null;" +
							  "							for(var i=0; i<clone.childNodes.length; i++){" +
							  "                                if(clone.childNodes[i].nodeType == Node.ELEMENT_NODE && clone.childNodes[i].localName == \"span\"){" +
							  "									if(p == null){" +
							  "										p = document.createElement(\"p\");" +
							  "									}" +
							  "									p.appendChild(clone.childNodes[i].cloneNode(true));" +
							  "								}else{" +
							  "									if(p != null){" +
							  "										body.appendChild(p);" +
							  "										p = null;" +
							  "									}" +
							  "									body.appendChild(clone.childNodes[i].cloneNode(true));" +
							  "								}" +
							  "							}" +
							  "							if(p != null){" +
							  "								body.appendChild(p);" +
							  "							}" +
							  "							return body.innerHTML;" +
							  "						}else{" +
							  "							node.appendChild(clone);" +
							  "							clone = node;" +
							  "						}" +
							  "					}" +
							  "                   if(parent.localName == \"section\"){" +
							  "                       break;" +
							  "                   }" +
							  "					parent = parent.parentElement;" +
							  "				}" +
							  "				return clone.innerHTML;" +
							  "			}" +
							  "		}" +
							  "	}" +
							  "}" +
							  "return null;" +
							  "function isAnchorCaretInRuby2(){" +
							  "	var selection = window.getSelection();" +
							  "	if(selection != null){" +
							  "		var node = selection.anchorNode;" +
							  "		do{" +
							  "			if(node.nodeType == Node.ELEMENT_NODE){" +
							  "				if(node.tagName.toLowerCase() == \"rt\"){" +
							  "					return true;" +
							  "				}" +
							  "				if(node.tagName.toLowerCase() == \"ruby\"){" +
							  "					return true;" +
							  "				}" +
							  "			}" +
							  "			node = node.parentNode;" +
							  "		} while(node != null);" +
							  "	}" +
							  "	return false;" +
							  "}" +
							  "function isFocusCaretInRuby2(){" +
							  "	var selection = window.getSelection();" +
							  "	if(selection != null){" +
							  "		var node = selection.focusNode;" +
							  "		do{" +
							  "			if(node.nodeType == Node.ELEMENT_NODE){" +
							  "				if(node.tagName.toLowerCase() == \"rt\"){" +
							  "					return true;" +
							  "				}" +
							  "				if(node.tagName.toLowerCase() == \"ruby\"){" +
							  "       		 return true;" +
							  "				}" +
							  "			}" +
							  "			node = node.parentNode;" +
							  "		} while(node != null);" +
							  "	}" +
							  "	return false;" +
							  "}" +
							  "function addrange(node, name){" +
							  "	var selection = window.getSelection();" +
							  "	if(selection != null){" +
							  "		while(node != null){" +
							  "			if(node.nodeType == Node.ELEMENT_NODE && node.tagName.toLowerCase() == name){" +
							  "				var range = document.createRange();" +
							  "				if(node.tagName.toLowerCase() == \"figure\" || node.tagName.toLowerCase() == \"ul\"){" +
							  "					var br = document.createElement(\"br\");" +
							  "					node.insertAdjacentElement(\"afterend\", br);" +
							  "				}" +
							  "				range.selectNode(node);" +
							  "				selection.addRange(range);" +
							  "				if(node.tagName.toLowerCase() == \"figure\" || node.tagName.toLowerCase() == \"ul\"){" +
							  "					br.parentNode.removeChild(br);" +
							  "				}" +
							  "				break;" +
							  "			}" +
							  "			node = node.parentElement;" +
							  "		}" +
							  "	}" +
							  "}" +
							  "function isSelectedPhrases(){" +
							  "	var anchorphrase = getAnchorPhrase();" +
							  "	var focusphrase = getFocusPhrase();" +
							  "	return (anchorphrase != focusphrase);" +
							  "}" +
							  "function getAnchorPhrase(){" +
							  "	var selection = window.getSelection();" +
							  "	if(selection != null && selection.anchorNode != null){" +
							  "		var node = selection.anchorNode;" +
							  "		do{" +
							  "			if(node.nodeType == Node.ELEMENT_NODE){" +
							  "				if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
							  "					return node;" +
							  "				}" +
							  "			}" +
							  "			node = node.parentNode;" +
							  "		} while(node != null);" +
							  "	}" +
							  "	return null;" +
							  "}" +
							  "function getFocusPhrase(){" +
							  "	var selection = window.getSelection();" +
							  "	if(selection != null && selection.focusNode != null){" +
							  "		var node = selection.focusNode;" +
							  "		do{" +
							  "			if(node.nodeType == Node.ELEMENT_NODE){" +
							  "				if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
							  "					return node;" +
							  "				}" +
							  "			}" +
							  "			node = node.parentNode;" +
							  "		} while(node != null);" +
							  "	}" +
							  "	return null;" +
							  "}" +
							  "function isFigureInImg(figure){" +
							  "	if(figure == null){" +
							  "		return false;" +
							  "	}else{" +
							  "		var children = figure.childNodes;" +
							  "		for (var i = 0; i < children.length; i++){" +
							  "			if(children[i].tagName.toLowerCase() == \"img\"){" +
							  "				return true;" +
							  "			}" +
							  "		}" +
							  "	}" +
							  "	return false;" +
							  "}" +
							  "function getCurrentFigure(node){" +
							  "	if(node == null){" +
							  "		var selection = window.getSelection();" +
							  "		if(selection != null && selection.anchorNode != null){" +
							  "			node = selection.anchorNode;" +
							  "		}" +
							  "	}" +
							  " 	do{" +
							  " 		if(node.nodeType == Node.ELEMENT_NODE){" +
							  " 			if(node.tagName.toLowerCase() == \"figure\"){" +
							  " 				return node;" +
							  " 			}" +
							  " 		}" +
							  " 		node = node.parentNode;" +
							  " 	} while(node != null);" +
							  " 	return null;" +
							  "}" +
							  "function isFigcaptionPhrase(node){" +
							  "	if(node == null){" +
							  "		var selection = window.getSelection();" +
							  "		if(selection == null){" +
							  "			return false;" +
							  "		}else{" +
							  "			node = selection.anchorNode;" +
							  "		}" +
							  "	}" +
							  "	do{" +
							  "		if(node.nodeType == Node.ELEMENT_NODE){" +
							  "			if(node.tagName.toLowerCase() == \"figcaption\"){" +
							  "				return true;" +
							  "			}" +
							  "		}" +
							  "		node = node.parentNode;" +
							  "	} while(node != null);" +
							  "	return false;" +
							  "}" +
							  "function getCurrentList(node){" +
							  "	if(node == null){" +
							  "		var selection = window.getSelection();" +
							  "		if(selection != null && selection.anchorNode != null){" +
							  "			node = selection.anchorNode;" +
							  "		}else{" +
							  "			return null;" +
							  "		}" +
							  "	}" +
							  "	do{" +
							  "		if(node.nodeType == Node.ELEMENT_NODE){" +
							  "			if(node.tagName.toLowerCase() == \"ul\"){" +
							  "				return node;" +
							  "			}" +
							  "		}" +
							  "		node = node.parentNode;" +
							  "	} while(node != null);" +
							  "	return null;" +
							  "}" +
							  "function checkParentNode(parent, node1, node2){" +
							  "	var parent1 = null;" +
							  "	do{" +
							  "		if(node1.nodeType == Node.ELEMENT_NODE){" +
							  "			if(node1.tagName.toLowerCase() == parent){" +
							  "				parent1 = node1;" +
							  "				break;" +
							  "			}" +
							  "		}" +
							  "		node1 = node1.parentNode;" +
							  "	} while(node1 != null);" +
							  "	var parent2 = null;" +
							  "	do{" +
							  "		if(node2.nodeType == Node.ELEMENT_NODE){" +
							  "			if(node2.tagName.toLowerCase() == parent){" +
							  "				parent2 = node2;" +
							  "				break;" +
							  "			}" +
							  "		}" +
							  "		node2 = node2.parentNode;" +
							  "	} while(node2 != null);" +
							  "	if(parent1 == null || parent2 == null){" +
							  "		return false;" +
							  "	}else if(parent1 != parent2){" +
							  "		return false;" +
							  "	}" +
							  "	return true;" +
							  "}" +
							  "function getCurrentImg(){" +
							  "	var figure = getCurrentFigure(null);" +
							  "	if(figure == null){" +
							  "		return null;" +
							  "}else{" +
							  "	var children = figure.childNodes;" +
							  "	for (var i = 0; i < children.length; i++){" +
							  "		if(children[i].nodeType == Node.ELEMENT_NODE && children[i].tagName.toLowerCase() == \"img\"){" +
							  "			return children[i];" +
							  "		}" +
							  "	}" +
							  "}" +
							  "	return null;" +
							  "	function getCurrentFigure(node){" +
							  "		if(node == null){" +
							  "			var selection = window.getSelection();" +
							  "			if(selection != null && selection.anchorNode != null){" +
							  "				node = selection.anchorNode;" +
							  "			}" +
							  "		}" +
							  "		do{" +
							  "			if(node.nodeType == Node.ELEMENT_NODE){" +
							  "				if(node.tagName.toLowerCase() == \"figure\"){" +
							  "					return node;" +
							  "				}" +
							  "			}" +
							  "			node = node.parentNode;" +
							  "		} while(node != null);" +
							  "		return null;" +
							  "	}" +
							  "}" +
							  "function compareAnchorFocusPosition(){" +
							  "	var selection = window.getSelection();" +
							  "	if (selection != null){" +
							  "		var pos = selection.anchorNode.compareDocumentPosition(selection.focusNode);" +
							  "		if (pos == 0 || pos & Node.DOCUMENT_POSITION_FOLLOWING){" +
							  "			return true;" +
							  "		}else{" +
							  "			return false;" +
							  "		}" +
							  "	}" +
							  "	return null;" +
							  "}" +
							  "function checkInTableOrBox(node){" +
							  "	var parnode = node;" +
							  "	var isInBox = false;" +
							  "	while(parnode != null){" +
							  "		if (parnode.tagName == \"TD\"){" +
							  "			isInBox = true;" +
							  "			break;" +
							  "		}" +
							  "		if (parnode.tagName == \"DIV\"){" +
							  "			isInBox = true;" +
							  "			break;" +
							  "		}" +
							  "		parnode = parnode.parentNode;" +
							  "	}" +
							  "	return isInBox;" +
							  "}" +
							  "')"))
						{
							// Calling the dynamic Function object runs the script with isListAll
							// as its argument. The result has one of four shapes. If every
							// top-level node of the copied range is a br, it is their outerHTML
							// joined, such as "<br><br>", or "" for an empty copy. Inside rt or
							// figcaption it is the contents wrapped as <p><span
							// id="dummy">…</span></p>. For a selection within one td or div it is
							// that cell's children, with each run of consecutive span children
							// gathered into one p. Otherwise it is the contents rewrapped in
							// shallow copies of their ancestors up to a section or the body.
							dynamic tag = range(isListAll);
							// A null result means the script found no selection or no range to
							// copy. That case, like an unfinished page, ends as string.Empty.
							if (tag != null)
							{
								// In the ancestor-rewrapping shape the outermost wrapper is left
								// out. A selection in a span under p under section returns
								// section.innerHTML, which is "<p><span>…</span></p>". With a p
								// directly under body, only p.innerHTML comes back, because body
								// itself is never copied.
								return (string)tag;
							}
						}
					}
					// Reached for an unfinished page and for a null script result alike.
					return string.Empty;
				}
				finally
				{
					// Released in finally, so an exception thrown by the script call cannot leave
					// the read lock held and block later writers.
					slimLock.ExitReadLock();
				}
			}

			/// <summary>
			/// 選択文字列の削除
			/// </summary>
			public bool DeleteSelection(bool isChangeDB)
			{
				// The write side is taken because the script deletes nodes. It shuts out
				// ExtractSelectionTag and every other user of slimLock until the script and the
				// follow-up sends are done.
				this.slimLock.EnterWriteLock();
				try
				{
					// Nothing is bound or run before the page is complete, and the method then
					// returns false.
					if (this.outer.IsDocumentCompleated)
					{
						// The runtime type name becomes the name of the global JavaScript object.
						// The same name is passed below together with the script text, which
						// refers to that object as {0}, so both sides use one name.
						string name = this.GetType().Name;
						// The using block disposes the wrapper when execution leaves it, which is
						// after the script has run.
						using (var obj = (JSObject)this.outer.CreateGlobalJavascriptObject(name))
						{
							// Without an object nothing is bound. The script tests window.{0}
							// before it calls editCaption or deletePhrase through it.
							if (obj != (JSObject)null)
							{
								// The binding must exist before the script below runs. The
								// script's callbackDeletePhrase calls {0}.deletePhrase during that
								// run with the removed ids, the id to select next and a position,
								// and those calls reach outer.OnDeletePhrase.
								obj.Bind("deletePhrase", true, this.outer.OnDeletePhrase);
							}
							// The script collects every element whose id matches t followed by
							// digits (case-insensitive) that the selection touches even partly. If
							// one of them lies inside an h1 to h6 and the selected text begins
							// with that element's whole text, it returns false and deletes
							// nothing. Otherwise it snapshots all such ids, keeps a collapsed copy
							// of the first range and deletes the selection. It then prunes emptied
							// elements, a bordered box, figcaptions and figures, restores the
							// caret from the copy, reports a heading edit and the removed ids
							// through {0}, and returns true.
							using (dynamic deleted = (JSObject)this.outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('var selection = window.getSelection();" +
								  "if(selection != null){" +
								  "	var heading = null;" +
								  "	var ids = new Array();" +
								  "	var elements = document.querySelectorAll(\"\\[id\\]\");" +
								  "	for(var i=0; i<elements.length; i++){" +
								  "		if(elements[i].id.toLowerCase().match(/^t[0-9]+$/) != null){" +
								  "			if(selection.containsNode(elements[i], true) == true){" +
								  "				if(isHeadingPhrase(elements[i]) == true){" +
								  "					elm = document.getElementById(elements[i].id);" +
								  "					var text = getExtractText();" +
								  "					if(text.indexOf(elm.textContent) == 0){" +
								  "						return false;" +
								  "					}" +
								  "					heading = elements[i];" +
								  "				}" +
								  "				ids.push(elements[i].id);" +
								  "			}" +
								  "		}" +
								  "	}" +
								  "	var before = getAllId();" +
								  "	var frame = getCurrentFrame(selection.anchorNode);" +
								  "	var clone = selection.getRangeAt(0).cloneRange();" +
								  "	clone.collapse();" +
								  "	var isboxdelete = true;" +
								  "	var box = getCurrentBox();" +
								  "	if(box != null && selection.getRangeAt(0).compareNode(box) == 2){" +
								  "		isboxdelete = false;" +
								  "	}" +
								  "	selection.deleteFromDocument();" +
								  "	for(var j=0; j<ids.length; j++){" +
								  "		var element = document.getElementById(ids[j]);" +
								  "		if(element != null){" +
								  "			deleteEmptyElement(element);" +
								  "		}" +
								  "	}" +
								  "	if(box != null && isboxdelete == true){" +
								  "		if(box.childElementCount == 0){" +
								  "			box.parentElement.removeChild(box);" +
								  "		}else if(box.childElementCount == 1){" +
								  "			if(box.children[0].localName.toLowerCase() == \"figure\" && box.children[0].childElementCount == 0){" +
								  "				box.parentElement.removeChild(box);" +
								  "			}" +
								  "		}" +
								  "	}" +
								  "	var figures = document.getElementsByTagName(\"figure\");" +
								  "	for(var j=0; j<figures.length; j++){" +
								  "		var figcap = figures[j].getElementsByTagName(\"figcaption\");" +
								  "		if(figcap != null && figcap.length == 1 && figcap[0].textContent.length <= 0 && figures[j] == figcap[0].parentNode){" +
								  "			figures[j].removeChild(figcap[0]);" +
								  "		}" +
								  "		if(figures[j].childElementCount <= 0){" +
								  "			figures[j].parentElement.removeChild(figures[j]);" +
								  "		}" +
								  "	}" +
								  "	if(selection == null){" +
								  "	}else{" +
								  "		selection.removeAllRanges();" +
								  "		selection.addRange(clone);" +
								  "	}" +
								  "	if(heading != null){" +
								  "		if(window.{0}){" +
								  "			{0}.editCaption(heading.id, getNonRubyText(heading));" +
								  "		}" +
								  "	}" +
								  "	callbackDeletePhrase(before, null, false);" +
								  "	return true;" +
								  "}" +
								  "return false;" +
								  "function getAllId(){" +
								  "	var elements = document.querySelectorAll(\"\\[id\\]\");" +
								  "	var ids = new Array();" +
								  "	for(var i=0; i<elements.length; i++){" +
								  "		if(elements[i].id.toLowerCase().match(/^t[0-9]+$/) != null){" +
								  "			ids.push(elements[i].id);" +
								  "		}" +
								  "	}" +
								  "	return ids;" +
								  "}" +
								  "function isHeadingPhrase(node){" +
								  "	if(node == null){" +
								  "		node = getCurrentPhrase();" +
								  "		if(node == null){" +
								  "			return false;" +
								  "		}" +
								  "	}" +
								  " 	do{" +
								  " 		if(node.nodeType == Node.ELEMENT_NODE){" +
								  " 			if(node.tagName.match(/^(h|H)[1-6]$/) != null){" +
								  " 				return true;" +
								  " 			}" +
								  " 		}" +
								  " 		node = node.parentNode;" +
								  " 	} while(node != null);" +
								  " 	return false;" +
								  "}" +
								  "function callbackDeletePhrase(ids, currentid, isbegin){" +
								  "	if(window.{0}){" +
								  "		var after = getAllId();" +
								  "		if(ids.length != after.length){" +
								  "			var phrase = new Array();" +
								  "			for(var i=0; i<ids.length; i++){" +
								  "				if(after.indexOf(ids[i]) < 0){" +
								  "					phrase.push(ids[i]);" +
								  "				}" +
								  "			}" +
								  "			if(0 < phrase.length){" +
								  "				var pos = -1;" +
								  "				var selectid = \"\";" +
								  "				var index = ids.indexOf(phrase[phrase.length - 1]);" +
								  "				if(currentid == null){" +
								  "					if(index < ids.length - 1){" +
								  "						selectid = ids[index + 1];" +
								  "						if(isbegin == true){" +
								  "							pos = 0;" +
								  "						}" +
								  "					}else{" +
								  "						index = ids.indexOf(phrase[0]);" +
								  "						selectid = ids[index - 1];" +
								  "					}" +
								  "				}else{" +
								  "					if(phrase.indexOf(currentid) < 0){" +
								  "						if(isbegin == false){" +
								  "							index = ids.indexOf(phrase[0]);" +
								  "							selectid = ids[index - 1];" +
								  "						}else{" +
								  "							selectid = currentid;" +
								  "							if(ids.indexOf(phrase[0]) < ids.indexOf(currentid)){" +
								  "								pos = 0;" +
								  "							}" +
								  "						}" +
								  "					}else{" +
								  "						if(isbegin == false){" +
								  "							index = ids.indexOf(phrase[0]);" +
								  "							selectid = ids[index - 1];" +
								  "						}else{" +
								  "							if(index < ids.length - 1){" +
								  "								selectid = ids[index + 1];" +
								  "								pos = 0;" +
								  "							}else{" +
								  "								index = ids.indexOf(phrase[0]);" +
								  "								selectid = ids[index - 1];" +
								  "							}" +
								  "						}" +
								  "					}" +
								  "				}" +
								  "				{0}.deletePhrase(phrase, selectid, pos);" +
								  "			}" +
								  "		}" +
								  "	}" +
								  "}" +
								  "function deleteEmptyElement(node){" +
								  "	if(node == null){" +
								  "		var selection = window.getSelection();" +
								  "		if(selection != null && selection.anchorNode != null){" +
								  "			node = selection.anchorNode;" +
								  "		}" +
								  "	}" +
								  "	if(node != null){" +
								  "		deleteEmptyChildren(node);" +
								  "		while(node != null){" +
								  "			if(node.nodeType == Node.ELEMENT_NODE){" +
								  "				var parent = node.parentNode;" +
								  "				if(parent != null && node.textContent.length == 0 && (node.tagName.toLowerCase() != \"td\" && node.tagName.toLowerCase() != \"div\" && node.tagName.toLowerCase() != \"figure\")){" +
								  "					parent.removeChild(node);" +
								  "					if(parent.hasChildNodes() == true){" +
								  "						break;" +
								  "					}else{" +
								  "						node = parent;" +
								  "					}" +
								  "				}else{" +
								  "					break;" +
								  "				}" +
								  "			}else{" +
								  "				node = node.parentNode;" +
								  "			}" +
								  "		}" +
								  "	}" +
								  "}" +
								  "function deleteEmptyChildren(node){" +
								  "	if(node != null && node.hasChildNodes() == true && node.tagName.toLowerCase() != \"figure\"){" +
								  "		var nodes = node.childNodes;" +
								  "		for(var i=0; i<nodes.length; i++){" +
								  "			if(nodes[i].nodeType == Node.ELEMENT_NODE && (nodes[i].tagName.toLowerCase() == \"figure\" || nodes[i].tagName.toLowerCase() == \"br\")){" +
								  "				continue;" +
								  "			}" +
								  "			if(nodes[i].hasChildNodes() == true){" +
								  "				deleteEmptyChildren(nodes[i]);" +
								  "			}" +
								  "			if(nodes[i].nodeType == Node.ELEMENT_NODE){" +
								  "				if(nodes[i].textContent.length == 0){" +
								  "					node.removeChild(nodes[i]);" +
								  "				}" +
								  "			}" +
								  "		}" +
								  "	}" +
								  "}" +
								  "function getNonRubyText(node){" +
								  "	if(node.nodeType == Node.ELEMENT_NODE){" +
								  "		var ruby = document.createElement(\"span\");" +
								  "		ruby.innerHTML = node.innerHTML;" +
								  "		var rts = ruby.getElementsByTagName(\"rt\");" +
								  "		for(var i = 0; i < rts.length; i++){" +
								  "			rts[i].textContent = \"\";" +
								  "		}" +
								  "		return ruby.textContent;" +
								  "	}else{" +
								  "		return null;" +
								  "	}" +
								  "}" +
								  "function moveCaretNode(node){" +
								  "	var selection = window.getSelection();" +
								  "	if(selection != null){" +
								  "		selection.removeAllRanges();" +
								  "		selection.collapse(node, 0);" +
								  "		return true;" +
								  "	}" +
								  "	return false;" +
								  "}" +
								  "function getCurrentFrame(node){" +
								  "	if(node == null){" +
								  "		var selection = window.getSelection();" +
								  "		if(selection != null && selection.anchorNode != null){" +
								  "			node = selection.anchorNode;" +
								  "		}" +
								  "	}" +
								  " 	do{" +
								  "		if(node.nodeType == Node.ELEMENT_NODE){" +
								  "			if(node.tagName.toLowerCase() == \"td\" || node.tagName.toLowerCase() == \"div\"){" +
								  "				return node;" +
								  "			}" +
								  "		}" +
								  "		node = node.parentNode;" +
								  "	} while(node != null);" +
								  "	return null;" +
								  "}" +
								  "function getExtractText(){" +
								  "	var selection = window.getSelection();" +
								  "	if(selection != null){" +
								  "		var range = selection.getRangeAt(0);" +
								  "		if(range != null){" +
								  "			var span = document.createElement(\"span\");" +
								  "			var contents = range.cloneContents();" +
								  "			span.appendChild(contents);" +
								  "			return span.innerText;" +
								  "		}" +
								  "	}" +
								  "	return null;" +
								  "}" +
								  "function getCurrentBox(){" +
								  "	var figure = getFirstFigure(null);" +
								  "	if(figure == null){" +
								  "		return null;" +
								  "	}else{" +
								  "		var elements = figure.getElementsByTagName(\"div\");" +
								  "		if(elements[0] != null && elements[0].getAttribute(\"style\") != null && elements[0].getAttribute(\"style\").indexOf(\"border-\") >= 0){" +
								  "			return elements[0];" +
								  "		}" +
								  "	}" +
								  "	return null;" +
								  "	function getFirstFigure(node){" +
								  "		var figueNode = null;" +
								  "		if(node == null){" +
								  "			var selection = window.getSelection();" +
								  "			if(selection != null && selection.anchorNode != null){" +
								  "				node = selection.anchorNode;" +
								  "			}" +
								  "		}" +
								  "		do{" +
								  "			if(node.nodeType == Node.ELEMENT_NODE){" +
								  "				if(node.tagName.toLowerCase() == \"figure\"){" +
								  "					figueNode = node;" +
								  "				}" +
								  "			}" +
								  "			node = node.parentNode;" +
								  "		} while(node != null);" +
								  "		return figueNode;" +
								  "	}" +
								  "}')", new object[] {
									name
								})))
							{
								// Heading check, traced: if heading phrase t5 reads "Intro" and
								// the selected text is "Intro and more", indexOf returns 0, so
								// nothing is deleted and the result is false. Selecting only "tro
								// and more" instead gives -1, so the deletion goes ahead and t5 is
								// later reported through editCaption.
								dynamic result = deleted();
								// Pruning starts at each recorded id that still exists. Element
								// children with no text are removed, except figure and br. Then
								// the element and its ancestors are removed upward while they have
								// no text, stopping at a td, div or figure or at a parent that
								// still has children. The box is the first div inside the anchor's
								// outermost figure whose style contains "border-". It is kept when
								// compareNode reports 2 for it. Otherwise it is removed once it
								// has no element children, or only one figure with none.
								if (result == true)
								{
									// isChangeDB only decides whether the change is sent on. The
									// page has already been changed at this point, and true is
									// returned either way.
									if (isChangeDB)
									{
										// SendDeletePhrase runs before SendEditCaption, and both
										// run only after the script call has returned.
										this.outer.SendDeletePhrase();
										// When the selection touched a heading phrase, the script
										// has already passed that phrase's id and text to
										// {0}.editCaption. That text comes from a detached copy of
										// the heading with every rt emptied, so ruby readings are
										// dropped and only the base text remains.
										this.outer.SendEditCaption();
									}
									// Selection after deletion: callbackDeletePhrase is called
									// with no current id and isbegin false. It selects the id
									// after the last removed one, or, when the last removed id was
									// the final one, the id before the first removed one, with the
									// position left at -1. For ids t1 to t4, deleting t2 and t3
									// selects t4, and deleting t3 and t4 selects t2.
									return true;
								}
							}
						}
					}
					// Reached for an unfinished page and whenever the dynamic result is not true,
					// such as a protected heading or a null selection.
					return false;
				}
				finally
				{
					// Released in finally, so a failing script call or send cannot leave the write
					// lock held.
					this.slimLock.ExitWriteLock();
				}
			}

			/// <summary>
			/// 文字入力の処理
			/// </summary>
			public void TextInput(object sender, TextCompositionEventArgs e)
			{
				// The composed text goes to the TextInput(string, bool) overload with false as its
				// second argument. What that flag selects is decided in the overload.
				this.TextInput(e.Text, false);
				// Marking the event handled stops WPF from passing it on to later handlers, except
				// those registered to receive handled events.
				e.Handled = true;
			}

			#endregion
		}

		#endregion
	}
}
