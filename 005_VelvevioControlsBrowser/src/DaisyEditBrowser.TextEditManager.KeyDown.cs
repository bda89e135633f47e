/*
 * Turns key presses in the editable browser view into JavaScript run inside the page through the
 * outer browser's ExecuteJavascriptWithResult. Arrow keys reshape the DOM selection with
 * selection.modify, stepping by line or by character depending on the outer WritingMode.
 * Backspace, Delete and Return first bind editCaption, deletePhrase and debug on a global object
 * named after this manager's runtime type. They then build one to three short-lived script
 * functions from inline text plus helper sources returned by this class's generator methods, and
 * call them in a fixed order against the live selection. Once the scripts have run, the outer
 * SendDeletePhrase and SendEditCaption are called.
 */
using System;

using Awesomium.Core;
using Awesomium.Windows.Forms;

using System.Windows.Forms;
using System.Windows.Input;

namespace Velvevio.Controls.Browser
{
	/// <summary>
	/// 汎用のエディットブラウザクラス
	/// </summary>
	public partial class DaisyEditBrowser : DaisyViewBrowser
	{
		#region テキスト編集用のJavaScript生成

		protected partial class TextEditManager
		{
			#region キーイベント


			/// <summary>
			/// キーダウンイベント
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
			{

				// Only the arrow keys, Backspace, Return and Delete are acted on. Any other key
				// leaves the switch with e.Handled unchanged.
				switch (e.Key)
				{
					// Left and Right share one case. The branch below picks the step size by
					// writing mode, so in vertical text these keys move across lines rather than
					// characters.
					case Key.Left:
					case Key.Right:
						// WriteingModeEnum.Vertical selects line steps for the horizontal arrow
						// keys, and every other mode selects character steps.
						if (outer.WritingMode == WriteingModeEnum.Vertical)
						{
							// ExecuteJavascriptWithResult evaluates a Function constructor, so the
							// result is a callable JS function with parameters left and shift, and
							// nothing happens on the page until it is invoked. The body is a
							// single-quoted JS literal, which is why every inner string uses
							// escaped double quotes. A true shift extends the selection, otherwise
							// the caret moves, and a true left picks the "left" direction.
							dynamic jsTemp = (JSObject)outer.ExecuteJavascriptWithResult("new Function('left', 'shift'," +
							"'var selection = window.getSelection();" +
							"if(selection != null){" +
							"var alter = shift == true ? \"extend\" : \"move\";" +
							"var direction = left == true ? \"left\" : \"right\";" +
							"selection.modify(alter, direction, \"line\");" +
							"}'" +
							")");
							// The using releases the JS function wrapper once the call returns, so
							// each key press builds and releases its own function.
							using (dynamic jsFunc = jsTemp)
							{
								// Shift is read from the WinForms Control.ModifierKeys state, not
								// from the WPF event arguments.
								bool isExtend = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
								// In vertical mode the Right key is passed as left. Right
								// therefore moves one line toward "left" and Left one line toward
								// "right". For example, Right with Shift held runs
								// modify("extend", "left", "line").
								jsFunc(new JSValue(e.Key == Key.Right), new JSValue(isExtend));
							}

						}
						else
						{
							// Same function shape as the vertical branch, but stepping by
							// character.
							dynamic jsTemp = (JSObject)outer.ExecuteJavascriptWithResult("new Function('left', 'shift'," +
							"'var selection = window.getSelection();" +
							"if(selection != null){" +
							"var alter = shift == true ? \"extend\" : \"move\";" +
							"var direction = left == true ? \"left\" : \"right\";" +
							"selection.modify(alter, direction, \"character\");" +
							"}'" +
							")");

							using (dynamic jsFunc = jsTemp)
							{
								bool isExtend = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
								// Here Left itself is passed as left, so Left steps one character
								// left and Right one character right, extending instead of moving
								// when Shift is down.
								jsFunc(new JSValue(e.Key == Key.Left), new JSValue(isExtend));
							}
	
						}
						// The selection has already been changed by the script, and marking the
						// event handled stops later handlers that skip handled events from acting
						// on the key again.
						e.Handled = true;
						break;

					// Up and Down mirror the Left/Right case with the step sizes swapped: vertical
					// mode steps by character, other modes by line.
					case Key.Up:
					case Key.Down:
						if (outer.WritingMode == WriteingModeEnum.Vertical)
						{
							dynamic jsTemp = (JSObject)outer.ExecuteJavascriptWithResult("new Function('left', 'shift'," +
							"'var selection = window.getSelection();" +
							"if(selection != null){" +
							"var alter = shift == true ? \"extend\" : \"move\";" +
							"var direction = left == true ? \"left\" : \"right\";" +
							"selection.modify(alter, direction, \"character\");" +
							"}'" +
							")");

							using (dynamic jsFunc = jsTemp)
							{
								bool isExtend = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
								// Up is passed as left, so in vertical text Up moves one character
								// toward "left" and Down one toward "right". With Shift held, both
								// extend the selection instead of moving the caret.
								jsFunc(new JSValue(e.Key == Key.Up), new JSValue(isExtend));
							}

						}
						else
						{
							dynamic jsTemp = (JSObject)outer.ExecuteJavascriptWithResult("new Function('left', 'shift'," +
							"'var selection = window.getSelection();" +
							"if(selection != null){" +
							"var alter = shift == true ? \"extend\" : \"move\";" +
							"var direction = left == true ? \"left\" : \"right\";" +
							"selection.modify(alter, direction, \"line\");" +
							"}'" +
							")");
							using (dynamic jsFunc = jsTemp)
							{
								bool isExtend = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
								// In horizontal text Up becomes modify(alter, "left", "line") and
								// Down becomes modify(alter, "right", "line").
								jsFunc(new JSValue(e.Key == Key.Up), new JSValue(isExtend));
							}

						}
						// Set for both writing modes, so vertical and horizontal Up/Down are
						// consumed alike.
						e.Handled = true;
						break;

					// Backspace, Return and Delete share their setup and teardown: the global
					// callback object, e.Handled and the two Send calls after the key-specific
					// scripts.
					case Key.Back:		// バックスペース
					case Key.Return:	// エンター
					case Key.Delete:	// デリート
						// The global object takes the name of this manager's runtime type. The
						// same name is handed to every Func.SetCallbackObject call, and the delete
						// scripts test window.{0} before calling {0}.editCaption, which is how
						// they reach these bindings.
						string frameName = this.GetType().Name;
						// The object is created again on every one of these key presses. It is
						// held for the whole case, including the Send calls at its end, before the
						// using releases the wrapper.
						using (JSObject obj = (JSObject)outer.CreateGlobalJavascriptObject(frameName))
						{
							// 必須と思われるメソッドを組み込む
							if (obj != null)
							{
								// When the object comes back null the bindings are skipped, but
								// the key-specific scripts below still run. editCaption and
								// deletePhrase are bound with true and debug with false. The
								// scripts call editCaption with a heading's id and getNonRubyText
								// of that heading.
								obj.Bind("editCaption", true, new JavascriptMethodEventHandler(outer.OnEditCaption));
								obj.Bind("deletePhrase", true, new JavascriptMethodEventHandler(outer.OnDeletePhrase));
								obj.Bind("debug", false, new JavascriptMethodEventHandler(outer.OnDebug));
							}

							// Delete splits on outer.IsSelectedString. A selected string is copied
							// out and removed in one sweep. A bare caret deletes forward, with
							// special handling at phrase, break and paragraph boundaries.
							if (e.Key == Key.Delete)
							{
								// Selection path: a copier, a deleter and a ruby cleanup function
								// are built and then called in that order inside nested using
								// blocks.
								if (outer.IsSelectedString == true)
								{
									// With Shift held and a string selected, no script runs at
									// all. The key is still marked handled, and the Send calls at
									// the end of the case still run.
									if ((Control.ModifierKeys & Keys.Shift) != Keys.Shift)
									{
										// Copier taking isListAll. It first notes the focus node
										// and its ruby state, then widens the selection through
										// addrange over ruby, figure, table-or-box and list ends,
										// and finally returns HTML for the first range. It returns
										// null when there is no selection. The helper sources
										// appended after the last return remain callable because
										// JS hoists function declarations within the body. Each
										// helper's source must avoid single quotes for the literal
										// to stay intact.
										dynamic jsTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('isListAll'," +
										"'var selection = window.getSelection();" +
										"if(selection != null){" +
										"var isFwd = compareAnchorFocusPosition();" +

										#region figureを含むrange調整

										#region Rubyタイプ対応

										// アンカー側のaddrangeで選択範囲が変わる前にフォーカスの位置を控える
										"var focusNode = selection.focusNode;" +
										"var isFocusInRuby = isFocusCaretInRuby2();" +

										// アンカーのカーソルがrubyタグ内にある場合addrangeを調整
										"if(isAnchorCaretInRuby2() == true){" +
										"addrange(selection.anchorNode, \"ruby\");" +
										"}" +

										// フォーカスのカーソルがテキスト（rubyタグ内にはない）にある場合addrangeを調整
										"if(isFocusInRuby == true){" +
										"if(focusNode.nodeType == Node.ELEMENT_NODE && focusNode.tagName.toLowerCase() == \"ruby\"){" +
										"}else{" +
										"addrange(focusNode, \"ruby\");" +
										"}" +
										"}" +

										#endregion

										"var isSameCell = false;" +
										"var upperFigure = null;" +
										"var lowerFigure = null;" +
										"var upperList = null;" +
										"var lowerList = null;" +
										"if(selection.anchorNode != selection.focusNode || isFigcaptionPhrase(selection.anchorNode) == false){" +
										"if(checkParentNode(\"td\", selection.anchorNode, selection.focusNode) == true ||" +
										"checkParentNode(\"div\", selection.anchorNode, selection.focusNode) == true){" +
										"isSameCell = true;" +
										#region figureタイプ対応
										"if(getCurrentImg(null) != null){" +
										"var anchorFigure = getCurrentFigure(selection.anchorNode);" +
										"var focusFigure = getCurrentFigure(selection.focusNode);" +

										"if(anchorFigure != null){" +
										"if(isFwd){" +
										"upperFigure = anchorFigure;" +
										"}else{" +
										"lowerFigure = anchorFigure;" +
										"}" +
										"}" +
										"if(focusFigure != null && focusFigure != anchorFigure){" +
										"if(isFwd){" +
										"lowerFigure = focusFigure;" +
										"}else{" +
										"upperFigure = focusFigure;" +
										"}" +
										"}"+
										"}"+
										#endregion

										#region 表タイプ対応
										"}else{" +
										"var anchorFigure = getCurrentFigure(selection.anchorNode);" +
										"var focusFigure = getCurrentFigure(selection.focusNode);" +
										"var isInboxAnchor = checkInTableOrBox(selection.anchorNode);" +
										"var isInboxFocus = checkInTableOrBox(selection.focusNode);" +
										"if(anchorFigure != null){" +
										"if(isInboxAnchor == true){" +
										"var parnode = anchorFigure;" +
										"while(parnode != null && parnode.localName != \"body\"){" +
										"if((parnode.tagName.toLowerCase() == \"table\") || (parnode.tagName.toLowerCase() == \"div\")){" +
										"anchorFigure = parnode;" +
										"break;" +
										"}" +
										"parnode = parnode.parentNode;" +
										"}" +
										"}" +
										"if(isFwd){" +
										"upperFigure = anchorFigure;" +
										"}else{" +
										"lowerFigure = anchorFigure;" +
										"}" +
										"}" +
										"if(focusFigure != null && focusFigure != anchorFigure){" +
										"if(isInboxFocus == true){" +
										"var parnode = focusFigure;" +
										"while(parnode != null && parnode.localName != \"body\"){" +
										"if((parnode.tagName.toLowerCase() == \"table\") || (parnode.tagName.toLowerCase() == \"div\")){" +
										"focusFigure = parnode;" +
										"break;" +
										"}" +
										"parnode = parnode.parentNode;" +
										"}" +
										"}" +
										"if(isFwd){" +
										"lowerFigure = focusFigure;" +
										"}else{" +
										"upperFigure = focusFigure;" +
										"}" +
										"}" +
										"}"+
										#endregion
										"}" +

										#endregion

										#region list要素対応

										"if(isListAll || selection.anchorNode != selection.focusNode){" +
										"var anchorList = getCurrentList(selection.anchorNode);" +
										"var focusList = getCurrentList(selection.focusNode);" +
										"if(anchorList != null){" +
										"if(isFwd){" +
										"upperList = anchorList;" +
										"}else{" +
										"lowerList = anchorList;" +
										"}" +
										"}" +
										"if(focusList != null && focusList != anchorList){" +
										"if(isFwd){" +
										"lowerList = focusList;" +
										"}else{" +
										"upperList = focusList;" +
										"}" +
										"}" +
										"}" +

										#endregion

										"if(upperFigure != null){" +
										"addrange(upperFigure, \"figure\");" +
										"}" +
										"if(upperList != null){" +
										"addrange(upperList, \"ul\");" +
										"}" +
										"if(lowerFigure != null){" +
										"addrange(lowerFigure, \"figure\");" +
										"}" +
										"if(lowerList != null){" +
										"addrange(lowerList, \"ul\");" +
										"}" +

										"var range = selection.getRangeAt(0);" +    // 最初のRangeのみを取得
										"if(range != null){" +

										"var contents = range.cloneContents();" +
										"if(contents != null){" +
										// <br>は無視して規定値に戻した際には文字列は返さない
										"var isbr = true;" +
										"var text = \"\";" +
										"for(var i=0; i<contents.childNodes.length; i++){" +
										"if(contents.childNodes[i].nodeType != Node.ELEMENT_NODE || contents.childNodes[i].tagName.toLowerCase() != \"br\"){" +
										"isbr = false;" +
										"break;" +
										"}else{" +
										"text += contents.childNodes[i].outerHTML;" +
										"}" +
										"}" +
										"if(isbr == true){" +
										"return text;" +
										"}else{" +
										"var clone = contents;" +
										"var parent = range.commonAncestorContainer;" +
										"while(parent != null && parent.localName != \"body\"){" +
										"var node =  parent.cloneNode(false);" +
										"if(node.nodeType == Node.ELEMENT_NODE){" +
										"if(parent.localName == \"rt\" || parent.localName == \"figcaption\"){" +
										"var span = document.createElement(\"span\");" +
										"span.appendChild(clone);" +
										"span.setAttribute(\"id\", \"dummy\");" +
										"var p = document.createElement(\"p\");" +
										"p.appendChild(span);" +
										"return p.outerHTML;" +
										"}else if(isSameCell == true && (parent.localName == \"td\" || parent.localName == \"div\")){" +
										"node.appendChild(clone);" +
										"clone = node;" +
										"var body = document.createElement(\"body\");" +
										"var p = null;" +
										"for(var i=0; i<clone.childNodes.length; i++){" +
										"if(clone.childNodes[i].nodeType == Node.ELEMENT_NODE && clone.childNodes[i].localName == \"span\"){" +
										"if(p == null){" +
										"p = document.createElement(\"p\");" +
										"}" +
										"p.appendChild(clone.childNodes[i].cloneNode(true));" +
										"}else{" +
										"if(p != null){" +
										"body.appendChild(p);" +
										"p = null;" +
										"}" +
										"body.appendChild(clone.childNodes[i].cloneNode(true));" +
										"}" +
										"}" +
										"if(p != null){" +
										"body.appendChild(p);" +
										"}" +
										"return body.innerHTML;" +
										"}else{" +
										"node.appendChild(clone);" +
										"clone = node;" +
										"}" +
										"}" +
										"if(parent.localName == \"section\"){" +
										"break;" +
										"}" +
										"parent = parent.parentElement;" +
										"}" +
										"return clone.innerHTML;" +
										"}" +
										"}" +
										"}" +
										"}" +
										"return null;" +

										this.IsAnchorCaretInRuby2() +
										this.IsFocusCaretInRuby2() +

										this.AddrangeNode() +
										this.IsSelectedPhrases() +
										this.GetAnchorPhrase() +
										this.GetFocusPhrase() +
										this.IsFigureInImg() +
										this.GetCurrentFigure() +
										this.IsFigcaptionPhrase() +
										this.GetCurrentList() +
										this.CheckParentNode() +
										this.GetCurrentImg() +
										"function compareAnchorFocusPosition(){" +
										"var selection = window.getSelection();" +
										"if (selection != null){" +
										"var pos = selection.anchorNode.compareDocumentPosition(selection.focusNode);" +
										"if (pos == 0 || pos & Node.DOCUMENT_POSITION_FOLLOWING){" +
										"return true;" +
										"}else{" +
										"return false;" +
										"}" +
										"}" +
										"return null;" +
										"}" +
										this.CheckInTableOrBox()+
										"')", frameName));
										// Copier result: if every cloned child is a br, it returns
										// just their joined outerHTML, and an empty range gives
										// "". Otherwise the clone is wrapped in shallow copies of
										// its ancestors, stopping after a section or at body. For
										// text inside a span within a p within a section, that
										// yields "<p><span>…</span></p>". An rt or figcaption
										// ancestor returns the clone inside p > span#dummy
										// instead. A same-cell td or div returns its children with
										// runs of spans gathered into p elements.
										using (dynamic jsFunc = jsTemp)
										{
											// Deleter with no named parameters; it works only on
											// the live, already widened selection. It gathers the
											// ids matching t followed by digits on elements the
											// selection touches. It returns false before changing
											// anything when a touched heading's full text is where
											// getExtractText begins. Otherwise it snapshots all
											// ids with getAllId, keeps a collapsed copy of the
											// first range for the caret, and deletes the selection
											// with deleteFromDocument.
											dynamic deleteTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('" +
											"var selection = window.getSelection();" +
											"if(selection != null){" +
											"var heading = null;" +
											"var ids = new Array();" +
											"var elements = document.querySelectorAll(\"\\[id\\]\");" +
											"for(var i=0; i<elements.length; i++){" +
											"if(elements[i].id.toLowerCase().match(/^t[0-9]+$/) != null){" +
											"if(selection.containsNode(elements[i], true) == true){" +

											"if(isHeadingPhrase(elements[i]) == true){" +

											"elm = document.getElementById(elements[i].id);" +
											"var text = getExtractText();" +
											"if(text.indexOf(elm.textContent) == 0){" +
											"return false;" +
											"}" +

											"heading = elements[i];" +
											"}" +

											"ids.push(elements[i].id);" +
											"}" +
											"}" +
											"}" +

											"var before = getAllId();" +
											"var frame = getCurrentFrame(selection.anchorNode);" +

											"var clone = selection.getRangeAt(0).cloneRange();" +
											"clone.collapse();" +

											"var isboxdelete = true;" +
											"var box = getCurrentBox();" +
											"if(box != null && selection.getRangeAt(0).compareNode(box) == 2){" +
											"isboxdelete = false;" +
											"}" +

											"selection.deleteFromDocument();" +

											"for(var j=0; j<ids.length; j++){" +
											"var element = document.getElementById(ids[j]);" +
											"if(element != null){" +
											"deleteEmptyElement(element);" +
											"}" +
											"}" +

											"if(box != null && isboxdelete == true){" +
											"if(box.childElementCount == 0){" +
											"box.parentElement.removeChild(box);" +
											"}else if(box.childElementCount == 1){" +
											"if(box.children[0].localName.toLowerCase() == \"figure\" && box.children[0].childElementCount == 0){" +
											"box.parentElement.removeChild(box);" +
											"}"+
											"}"+
											"}" +

											"var figures = document.getElementsByTagName(\"figure\");" +
											"for(var j=0; j<figures.length; j++){" +
											"var figcap = figures[j].getElementsByTagName(\"figcaption\");" +
											"if(figcap != null && figcap.length == 1 && figcap[0].textContent.length <= 0 && figures[j] == figcap[0].parentNode){" +
											"figures[j].removeChild(figcap[0]);" +
											"}" +
											"if(figures[j].childElementCount <= 0){" +

											//firefoxで表示できないエラーが起きないように
											"figures[j].parentElement.removeChild(figures[j]);" +
											"}" +
											"}" +


											"if(selection == null){" +
											"}else{" +
											"selection.removeAllRanges();" +
											"selection.addRange(clone);" +
											"}" +

											"if(heading != null){" +
											"if(window.{0}){" +
											"{0}.editCaption(heading.id, getNonRubyText(heading));" +
											"}" +
											"}" +

											"callbackDeletePhrase(before, null, false);" +

											"return true;" +
											"}" +
											"return false;" +

											this.GetAllId() +
											this.IsHeadingPhrase() +
											this.CallbackDeletePhrase() +
											this.DeleteEmptyElement() +
											this.DeleteEmptyChildren() +
											this.GetNonRubyText() +
											this.MoveCaretNode() +
											this.GetCurrentFrame() +
											this.GetExtractText() +
											this.GetCurrentBox() +

											"')", frameName));
											// After deleting, each gathered id still present goes
											// to deleteEmptyElement. The box from getCurrentBox is
											// removed when compareNode did not report 2 for it and
											// the box now has no element children, or holds only
											// one figure that has none. A figure whose only
											// figcaption is its direct child and empty loses it,
											// and a figure with no element children is removed.
											// The caret returns to the collapsed copy, and
											// callbackDeletePhrase receives the earlier id
											// snapshot with null and false.
											using (dynamic deleteFunc = deleteTemp)
											{
												// Cleanup takes a fresh id snapshot, runs
												// deleteEmptyRuby and passes that snapshot to
												// callbackDeletePhrase with null and false. This way
												// ruby emptied by the deletion is handled after the
												// main delete has finished.
												dynamic cleanupTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('" +
												"var before = getAllId();" +
												"deleteEmptyRuby();" +
												"callbackDeletePhrase(before, null, false);" +

												this.GetAllId() +
												this.GetRubyNode(true) +
												this.GetRubyLength() +
												this.GetRubyBaseLength() +
												this.GetPhraseNode() +
												this.DeleteEmptyRuby() +
												this.IsTextNode() +
												this.DeleteEmptyElement() +
												this.DeleteEmptyChildren() +
												this.CallbackDeletePhrase() +

												"')", frameName));
												using (dynamic cleanupFunc = cleanupTemp)
												{
													// CurrentID is read before any script runs, so it
													// names the phrase that was current when the key was
													// pressed.
													string currentID = outer.CurrentID;
													// The copier runs first with isListAll true, so list
													// ends are always considered. Its addrange calls
													// widen the live selection, and the deleter that
													// follows removes exactly that widened range. The
													// returned HTML is passed on as the deleter's second
													// argument.
													dynamic jsCopyText = jsFunc(true);
													deleteFunc(currentID, jsCopyText);
													// Cleanup runs last, after the deleter's own
													// empty-element pass, so it sees the DOM in its
													// final post-delete state.
													cleanupFunc();
												}
											}
										}
									}
								}
								else if ((Control.ModifierKeys & Keys.Shift) != Keys.Shift)
								{

									// Caret path starts with a probe taking an element id. It
									// returns true for an element that exists and either has no
									// previous element sibling, follows a br, or passes the
									// parent-tag check. A missing id gives false.
									dynamic jsTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('id'," +

									"'var element = document.getElementById(id);" +
									"if(element != null){" +
									"if(element.previousElementSibling == null || element.previousElementSibling.tagName.toLowerCase() == \"br\" || (element.parentElement != null && element.parentElement.tagName.toLowerCase() == \"liv\")){" +
									"return true;" +
									"}" +
									"}" +

									"return false;'" +

									")", frameName));

									using (dynamic jsFunc = jsTemp)
									{
										// Forward-delete function taking currentid and isbegin. It
										// acts only when getAnchorPhrase finds a phrase and anchor
										// and focus share one node, or when there is no phrase and
										// the anchor is an element. A phrase whose selection spans
										// two nodes falls through to return false. A ruby text
										// node at the anchor or its parent blocks deletion. A
										// Range selection in a heading with isDeletePhrase(true)
										// is refused. A phrase alone in a box is removed outright,
										// and otherwise execCommand("delete") runs.
										dynamic deleteTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('" +

										"currentid', 'isbegin'," +

										"'var selection = window.getSelection();" +
										"var phrase = getAnchorPhrase();" +

										"if(phrase != null){" +

										"if(selection.anchorNode == selection.focusNode){" +
										"if(isRubyTextNode(selection.anchorNode) == true || isRubyTextNode(selection.anchorNode.parentNode) == true){" +
										"return false;" +
										"}" +

										"var before = getAllId();" +

										"if(selection.type == \"Range\"){" +

										"var isHeading = isHeadingPhrase(phrase);" +
										"var isDelete = isDeletePhrase(true);" +
										"if(isHeading == true && isDelete == true){" +
										"return false;" +
										"}" +

										"if(isBoxNode(phrase.parentNode) == true && isDelete == true && phrase.nextSibling == null && phrase.previousSibling == null){" +
										"var box = phrase.parentNode;" +
										"box.removeChild(phrase);" +
										"}else{" +
										"document.execCommand(\"delete\", false, null);" +
										"}" +

										"if(window.{0} && isHeading == true){" +
										"{0}.editCaption(phrase.id, getNonRubyText(phrase));" +
										"}" +

										"}else{" +

										"var offset = new Array(1);" +
										"offset[0] = 0;" +
										"getNodeOffset(offset, phrase, selection.anchorNode);" +
										"offset[0] += selection.anchorOffset;" +

										"if(phrase.textContent.length <= offset[0]){" +
										"if(phrase.nextSibling != null && isBreakNode(phrase.nextSibling) == true){" +
										"phrase.parentNode.removeChild(phrase.nextSibling);" +
										"return true;" +
										"}else{" +
										"if(isBreakNode(phrase.parentNode.nextSibling) == true){" +
										"phrase.parentNode.parentNode.removeChild(phrase.parentNode.nextSibling);" +
										"return true;" +
										"}else{" +
										"if(moveCaretNextTop() == false){" +
										"return false;" +
										"}" +
										"var next = getAnchorPhrase();" +
										"if(isFigurePhrase(phrase) == false && isFigurePhrase(next) == false &&" +
										"isParagraphNode(phrase.parentNode) == true && isParagraphNode(next.parentNode) == true &&" +
										"phrase.parentNode != next.parentNode){" +
										"joinParagraph(phrase.parentNode, next.parentNode);" +
										"selection.selectAllChildren(phrase);" +
										"selection.collapseToEnd();" +
										"return true;" +
										"}" +
										"}" +
										"}" +
										"}else if(selection.anchorNode.textContent.length <= selection.anchorOffset){" +
										"if(moveCaretNextNodeTop(selection.anchorNode) == false){" +
										"return false;" +
										"}" +
										"}" +

										"var heading = getHeadingPhrase();" +
										"var isDelete = isDeletePhrase(true);" +
										"if(heading != null){" +
										"if(isDelete == true || heading.textContent.length <= 1){" +
										"return false;" +
										"}" +
										"}" +

										"if(isRubyTextNode(selection.anchorNode) == true || isRubyTextNode(selection.anchorNode.parentNode) == true){" +
										"return false;" +
										"}" +

										"if(isBoxNode(phrase.parentNode) == true && (isDelete == true || phrase.textContent.length <= 1) && phrase.nextSibling == null && phrase.previousSibling == null){" +
										"var box = phrase.parentNode;" +
										"box.removeChild(phrase);" +
										"}else{" +
										"document.execCommand(\"forwardDelete\", false, null);" +
										"}" +

										"if(window.{0} && heading != null){" +
										"{0}.editCaption(heading.id, getNonRubyText(heading));" +
										"}" +
										"}" +

										"deleteEmptyRuby();" +

										"deleteEmptyElement(null);" +

										"callbackDeletePhrase(before, currentid, isbegin);" +

										"return true;" +
										"}" +
										"}else if(selection.anchorNode != null && selection.anchorNode.nodeType == Node.ELEMENT_NODE){" +
										"if((isParagraphNode(selection.anchorNode) == true || isHeadingNode(selection.anchorNode) == true) && selection.isCollapsed == true){" +
										"if((isParagraphNode(selection.anchorNode) == true || isHeadingNode(selection.anchorNode) == true) && (selection.anchorNode.childNodes.length - 1) <= selection.anchorOffset){" +
										"if(1 < selection.anchorNode.childNodes.length){" +
										"selection.anchorNode.removeChild(selection.anchorNode.lastChild);" +
										"if(selection.anchorNode.childNodes.length == selection.anchorOffset){" +
										"for(var i = selection.anchorNode.childNodes.length - 1; 0 <= i; i--){" +
										"if(selection.anchorNode.childNodes[i].tagName.toLowerCase() == \"span\" &&" +
										"selection.anchorNode.childNodes[i].id != null && 0 < selection.anchorNode.childNodes[i].id.length){" +
										"selection.selectAllChildren(selection.anchorNode.childNodes[i]);" +
										"selection.collapseToEnd();" +
										"break;" +
										"}" +
										"}" +
										"}" +
										"}" +
										"}else{" +
										"document.execCommand(\"forwardDelete\", false, null);" +
										"}" +
										"return true;" +
										"}else if(isSectionNode(selection.anchorNode) == true || isBoxNode(selection.anchorNode) == true || isTableDataNode(selection.anchorNode) == true){" +
										"var elements = selection.anchorNode.getElementsByTagName(\"br\");" +
										"if (0 < elements.length){" +
										"var array = new Array();" +
										"if(selection.isCollapsed == true){" +
										"selection.modify(\"extend\", \"right\", \"character\");" +
										"}"+
										"for(var i=0; i<elements.length; i++){" +
										"if(selection.containsNode(elements[i], false) == true){" +
										"array.push(elements[i]);" +
										"}" +
										"}" +
										"for(var i=0; i<array.length; i++){" +
										"selection.anchorNode.removeChild(array[i]);" +
										"}" +
										"selection.collapseToStart();" +
										"}" +
										"return true;" +
										"}" +
										"}" +

										"return false;" +
										
										this.GetCurrentPhrase() +
										this.GetAnchorPhrase() +
										this.GetNextPhrase() +
										this.MoveCaretNextTop() +
										this.IsHeadingPhrase() +
										this.GetHeadingPhrase() +
										this.GetRubyNode(true) +
										this.GetRubyLength() +
										this.GetRubyBaseLength() +
										this.DeleteEmptyElement() +
										this.DeleteEmptyChildren() +
										this.GetAllId() +
										this.IsBreakNode() +
										this.IsParagraphNode() +
										this.JoinParagraph() +
										this.IsFigurePhrase() +
										this.IsHeadingNode() +
										this.GetNodeOffset() +
										this.MoveCaretNextNodeTop() +
										this.DeleteEmptyRuby() + this.IsTextNode() + this.GetPhraseNode() +
										this.CallbackDeletePhrase() +
										this.GetNonRubyText() +
										this.IsDeletePhrase() +
										this.IsRubyTextNode() +
										this.IsBoxNode() +
										this.IsSectionNode() +
										this.IsTableDataNode() +

										"')", frameName));

										// Collapsed caret in a phrase: the offset from the phrase
										// start is getNodeOffset plus anchorOffset. At or past the
										// phrase end, it first removes a br right after the phrase
										// or right after its parent, returning true without the
										// final callback. Failing that, it moves to the next
										// phrase's top and joins two non-figure paragraphs,
										// leaving the caret at the end of the original phrase. A
										// heading refuses when isDeletePhrase is true or one
										// character remains. Otherwise forwardDelete runs, then
										// deleteEmptyRuby, deleteEmptyElement(null) and
										// callbackDeletePhrase(before, currentid, isbegin).
										using (dynamic deleteFunc = deleteTemp)
										{
											// The same ruby cleanup script as the selection path,
											// rebuilt for this path.
											dynamic cleanupTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('" +
											"var before = getAllId();" +
											"deleteEmptyRuby();" +
											"callbackDeletePhrase(before, null, false);" +

											this.GetAllId() +
											this.GetRubyNode(true) +
											this.GetRubyLength() +
											this.GetRubyBaseLength() +
											this.GetPhraseNode() +
											this.DeleteEmptyRuby() +
											this.IsTextNode() +
											this.DeleteEmptyElement() +
											this.DeleteEmptyChildren() +
											this.CallbackDeletePhrase() +

											"')", frameName));
											using (dynamic cleanupFunc = cleanupTemp)
											{
												// CurrentID feeds both the probe and the
												// forward-delete function, whose final
												// callbackDeletePhrase receives it together with the
												// probe's answer.
												string currentID = outer.CurrentID;
												// The probe's boolean, held here as isHeading,
												// becomes the script's isbegin argument.
												dynamic isHeading = jsFunc(currentID);
												// For an element anchor in a collapsed p or heading
												// at or beyond its last child slot, the last child
												// is removed when there is more than one. For
												// example, children [span#t1, br] with anchorOffset
												// 1 lose the br, and because the offset now equals
												// the child count 1, the caret moves to the end of
												// span#t1. Earlier offsets use forwardDelete. In a
												// section, box or td, a collapsed selection is
												// stretched one character right, wholly contained br
												// elements are removed and the caret collapses to
												// the start.
												deleteFunc(currentID, isHeading);
												// The deleter's boolean result is not checked, so
												// cleanup runs even when nothing was deleted.
												cleanupFunc();
												// When outer.deletePhraseArgs exists and holds a
												// non-empty SelectPhraseID at this point,
												// SetSelection places the caret at that phrase using
												// SelectPhraseIndex. A null object or an empty id
												// leaves the selection as the scripts left it.
												if (outer.deletePhraseArgs != null && !string.IsNullOrEmpty(outer.deletePhraseArgs.SelectPhraseID))
												{
													// 削除後の計算が終わったら再選択
													outer.SetSelection(outer.deletePhraseArgs.SelectPhraseID, outer.deletePhraseArgs.SelectPhraseIndex);
												}
											}
										}
									}
								}
							}
							else if (e.Key == Key.Back)
							{
								// Backspace has no Shift check. With a string selected it runs the
								// same copy, delete and cleanup sequence as Delete; otherwise it
								// takes the backward caret path.
								if (outer.IsSelectedString == true)
								{
									// Same copier script as the Delete selection path. Direction
									// example: if the anchor lies in a later paragraph than the
									// focus, compareDocumentPosition reports the focus as
									// preceding, so isFwd is false. The anchor's figure and list
									// then become the lower ends and the focus's become the upper
									// ends. addrange is applied in the order upper figure, upper
									// list, lower figure, lower list.
									dynamic jsTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('isListAll'," +
									"'var selection = window.getSelection();" +
									"if(selection != null){" +
									"var isFwd = compareAnchorFocusPosition();" +

									#region figureを含むrange調整

									#region Rubyタイプ対応

									// アンカー側のaddrangeで選択範囲が変わる前にフォーカスの位置を控える
									"var focusNode = selection.focusNode;" +
									"var isFocusInRuby = isFocusCaretInRuby2();" +

									// アンカーのカーソルがrubyタグ内にある場合addrangeを調整
									"if(isAnchorCaretInRuby2() == true){" +
									"addrange(selection.anchorNode, \"ruby\");" +
									"}" +

									// フォーカスのカーソルがテキスト（rubyタグ内にはない）にある場合addrangeを調整
									"if(isFocusInRuby == true){" +
									"if(focusNode.nodeType == Node.ELEMENT_NODE && focusNode.tagName.toLowerCase() == \"ruby\"){" +
									"}else{" +
									"addrange(focusNode, \"ruby\");" +
									"}" +
									"}" +

									#endregion

									"var isSameCell = false;" +
									"var upperFigure = null;" +
									"var lowerFigure = null;" +
									"var upperList = null;" +
									"var lowerList = null;" +
									"if(selection.anchorNode != selection.focusNode || isFigcaptionPhrase(selection.anchorNode) == false){" +
									"if(checkParentNode(\"td\", selection.anchorNode, selection.focusNode) == true ||" +
									"checkParentNode(\"div\", selection.anchorNode, selection.focusNode) == true){" +
									"isSameCell = true;" +
									#region figureタイプ対応
									"if(getCurrentImg(null) != null){" +
									"var anchorFigure = getCurrentFigure(selection.anchorNode);" +
									"var focusFigure = getCurrentFigure(selection.focusNode);" +

									"if(anchorFigure != null){" +
									"if(isFwd){" +
									"upperFigure = anchorFigure;" +
									"}else{" +
									"lowerFigure = anchorFigure;" +
									"}" +
									"}" +
									"if(focusFigure != null && focusFigure != anchorFigure){" +
									"if(isFwd){" +
									"lowerFigure = focusFigure;" +
									"}else{" +
									"upperFigure = focusFigure;" +
									"}" +
									"}" +
									"}" +
									#endregion

									#region 表タイプ対応
									"}else{" +
									"var anchorFigure = getCurrentFigure(selection.anchorNode);" +
									"var focusFigure = getCurrentFigure(selection.focusNode);" +
									"var isInboxAnchor = checkInTableOrBox(selection.anchorNode);" +
									"var isInboxFocus = checkInTableOrBox(selection.focusNode);" +
									"if(anchorFigure != null){" +
									"if(isInboxAnchor == true){" +
									"var parnode = anchorFigure;" +
									"while(parnode != null && parnode.localName != \"body\"){" +
									"if((parnode.tagName.toLowerCase() == \"table\") || (parnode.tagName.toLowerCase() == \"div\")){" +
									"anchorFigure = parnode;" +
									"break;" +
									"}" +
									"parnode = parnode.parentNode;" +
									"}" +
									"}" +
									"if(isFwd){" +
									"upperFigure = anchorFigure;" +
									"}else{" +
									"lowerFigure = anchorFigure;" +
									"}" +
									"}" +
									"if(focusFigure != null && focusFigure != anchorFigure){" +
									"if(isInboxFocus == true){" +
									"var parnode = focusFigure;" +
									"while(parnode != null && parnode.localName != \"body\"){" +
									"if((parnode.tagName.toLowerCase() == \"table\") || (parnode.tagName.toLowerCase() == \"div\")){" +
									"focusFigure = parnode;" +
									"break;" +
									"}" +
									"parnode = parnode.parentNode;" +
									"}" +
									"}" +
									"if(isFwd){" +
									"lowerFigure = focusFigure;" +
									"}else{" +
									"upperFigure = focusFigure;" +
									"}" +
									"}" +
									"}"+
									#endregion
									"}" +

									#endregion

									#region list要素対応

									"if(isListAll || selection.anchorNode != selection.focusNode){" +
									"var anchorList = getCurrentList(selection.anchorNode);" +
									"var focusList = getCurrentList(selection.focusNode);" +
									"if(anchorList != null){" +
									"if(isFwd){" +
									"upperList = anchorList;" +
									"}else{" +
									"lowerList = anchorList;" +
									"}" +
									"}" +
									"if(focusList != null && focusList != anchorList){" +
									"if(isFwd){" +
									"lowerList = focusList;" +
									"}else{" +
									"upperList = focusList;" +
									"}" +
									"}" +
									"}" +

									#endregion

									"if(upperFigure != null){" +
									"addrange(upperFigure, \"figure\");" +
									"}" +
									"if(upperList != null){" +
									"addrange(upperList, \"ul\");" +
									"}" +
									"if(lowerFigure != null){" +
									"addrange(lowerFigure, \"figure\");" +
									"}" +
									"if(lowerList != null){" +
									"addrange(lowerList, \"ul\");" +
									"}" +

									"var range = selection.getRangeAt(0);" +    // 最初のRangeのみを取得
									"if(range != null){" +

									"var contents = range.cloneContents();" +
									"if(contents != null){" +
									// <br>は無視して規定値に戻した際には文字列は返さない
									"var isbr = true;" +
									"var text = \"\";" +
									"for(var i=0; i<contents.childNodes.length; i++){" +
									"if(contents.childNodes[i].nodeType != Node.ELEMENT_NODE || contents.childNodes[i].tagName.toLowerCase() != \"br\"){" +
									"isbr = false;" +
									"break;" +
									"}else{" +
									"text += contents.childNodes[i].outerHTML;" +
									"}" +
									"}" +
									"if(isbr == true){" +
									"return text;" +
									"}else{" +
									"var clone = contents;" +
									"var parent = range.commonAncestorContainer;" +
									"while(parent != null && parent.localName != \"body\"){" +
									"var node =  parent.cloneNode(false);" +
									"if(node.nodeType == Node.ELEMENT_NODE){" +
									"if(parent.localName == \"rt\" || parent.localName == \"figcaption\"){" +
									"var span = document.createElement(\"span\");" +
									"span.appendChild(clone);" +
									"span.setAttribute(\"id\", \"dummy\");" +
									"var p = document.createElement(\"p\");" +
									"p.appendChild(span);" +
									"return p.outerHTML;" +
									"}else if(isSameCell == true && (parent.localName == \"td\" || parent.localName == \"div\")){" +
									"node.appendChild(clone);" +
									"clone = node;" +
									"var body = document.createElement(\"body\");" +
									"var p = null;" +
									"for(var i=0; i<clone.childNodes.length; i++){" +
									"if(clone.childNodes[i].nodeType == Node.ELEMENT_NODE && clone.childNodes[i].localName == \"span\"){" +
									"if(p == null){" +
									"p = document.createElement(\"p\");" +
									"}" +
									"p.appendChild(clone.childNodes[i].cloneNode(true));" +
									"}else{" +
									"if(p != null){" +
									"body.appendChild(p);" +
									"p = null;" +
									"}" +
									"body.appendChild(clone.childNodes[i].cloneNode(true));" +
									"}" +
									"}" +
									"if(p != null){" +
									"body.appendChild(p);" +
									"}" +
									"return body.innerHTML;" +
									"}else{" +
									"node.appendChild(clone);" +
									"clone = node;" +
									"}" +
									"}" +
									"if(parent.localName == \"section\"){" +
									"break;" +
									"}" +
									"parent = parent.parentElement;" +
									"}" +
									"return clone.innerHTML;" +
									"}" +
									"}" +
									"}" +
									"}" +
									"return null;" +

									this.IsAnchorCaretInRuby2() +
									this.IsFocusCaretInRuby2() +

									this.AddrangeNode() +
									this.IsSelectedPhrases() +
									this.GetAnchorPhrase() +
									this.GetFocusPhrase() +
									this.IsFigureInImg() +
									this.GetCurrentFigure() +
									this.IsFigcaptionPhrase() +
									this.GetCurrentList() +
									this.CheckParentNode() +
									this.GetCurrentImg() +
									"function compareAnchorFocusPosition(){" +
									"var selection = window.getSelection();" +
									"if (selection != null){" +
									"var pos = selection.anchorNode.compareDocumentPosition(selection.focusNode);" +
									"if (pos == 0 || pos & Node.DOCUMENT_POSITION_FOLLOWING){" +
									"return true;" +
									"}else{" +
									"return false;" +
									"}" +
									"}" +
									"return null;" +
									"}" +
									this.CheckInTableOrBox()+
									"')", frameName));
									// In the table branch, a figure for which checkInTableOrBox is
									// true is replaced by its nearest table or div ancestor below
									// body. The whole container therefore joins the selection
									// rather than the figure alone. The figure branch applies only
									// when both ends share a td or div and getCurrentImg(null)
									// finds an image.
									using (dynamic jsFunc = jsTemp)
									{
										// Same deleter as Delete with a selection. The heading
										// guard returns false before anything is removed, so a
										// selection whose extracted text starts with a heading's
										// whole text leaves the document untouched.
										dynamic deleteTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('" +
										"var selection = window.getSelection();" +
										"if(selection != null){" +
										"var heading = null;" +
										"var ids = new Array();" +
										"var elements = document.querySelectorAll(\"\\[id\\]\");" +
										"for(var i=0; i<elements.length; i++){" +
										"if(elements[i].id.toLowerCase().match(/^t[0-9]+$/) != null){" +
										"if(selection.containsNode(elements[i], true) == true){" +

										"if(isHeadingPhrase(elements[i]) == true){" +

										"elm = document.getElementById(elements[i].id);" +
										"var text = getExtractText();" +
										"if(text.indexOf(elm.textContent) == 0){" +
										"return false;" +
										"}" +

										"heading = elements[i];" +
										"}" +

										"ids.push(elements[i].id);" +
										"}" +
										"}" +
										"}" +

										"var before = getAllId();" +
										"var frame = getCurrentFrame(selection.anchorNode);" +

										"var clone = selection.getRangeAt(0).cloneRange();" +
										"clone.collapse();" +

										"var isboxdelete = true;" +
										"var box = getCurrentBox();" +
										"if(box != null && selection.getRangeAt(0).compareNode(box) == 2){" +
										"isboxdelete = false;" +
										"}" +

										"selection.deleteFromDocument();" +

										"for(var j=0; j<ids.length; j++){" +
										"var element = document.getElementById(ids[j]);" +
										"if(element != null){" +
										"deleteEmptyElement(element);" +
										"}" +
										"}" +

										"if(box != null && isboxdelete == true){" +
										"if(box.childElementCount == 0){" +
										"box.parentElement.removeChild(box);" +
										"}else if(box.childElementCount == 1){" +
										"if(box.children[0].localName.toLowerCase() == \"figure\" && box.children[0].childElementCount == 0){" +
										"box.parentElement.removeChild(box);" +
										"}"+
										"}"+
										"}" +


										"var figures = document.getElementsByTagName(\"figure\");" +
										"for(var j=0; j<figures.length; j++){" +
										"var figcap = figures[j].getElementsByTagName(\"figcaption\");" +
										"if(figcap != null && figcap.length == 1 && figcap[0].textContent.length <= 0 && figures[j] == figcap[0].parentNode){" +
										"figures[j].removeChild(figcap[0]);" +
										"}" +
										"if(figures[j].childElementCount <= 0){" +

										//firefoxで表示できないエラーが起きないように
										"figures[j].parentElement.removeChild(figures[j]);" +
										"}" +
										"}" +

										"if(selection == null){" +
										"}else{" +
										"selection.removeAllRanges();" +
										"selection.addRange(clone);" +
										"}" +

										"if(heading != null){" +
										"if(window.{0}){" +
										"{0}.editCaption(heading.id, getNonRubyText(heading));" +
										"}" +
										"}" +

										"callbackDeletePhrase(before, null, false);" +

										"return true;" +
										"}" +
										"return false;" +

										this.GetAllId() +
										this.IsHeadingPhrase() +
										this.CallbackDeletePhrase() +
										this.DeleteEmptyElement() +
										this.DeleteEmptyChildren() +
										this.GetNonRubyText() +
										this.MoveCaretNode() +
										this.GetCurrentFrame() +
										this.GetExtractText() +
										this.GetCurrentBox() +

										"')", frameName));
										// Ids are gathered before deleteFromDocument because the
										// elements they name may be emptied by it; each one still
										// found afterwards is handed to deleteEmptyElement.
										using (dynamic deleteFunc = deleteTemp)
										{
											dynamic cleanupTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('" +
											"var before = getAllId();" +
											"deleteEmptyRuby();" +
											"callbackDeletePhrase(before, null, false);" +

											this.GetAllId() +
											this.GetRubyNode(true) +
											this.GetRubyLength() +
											this.GetRubyBaseLength() +
											this.GetPhraseNode() +
											this.DeleteEmptyRuby() +
											this.IsTextNode() +
											this.DeleteEmptyElement() +
											this.DeleteEmptyChildren() +
											this.CallbackDeletePhrase() +

											"')", frameName));
											using (dynamic cleanupFunc = cleanupTemp)
											{
												// Same order as Delete: copy with isListAll true,
												// delete the widened selection, then clean up ruby.
												string currentID = outer.CurrentID;
												dynamic jsCopyText = jsFunc(true);
												deleteFunc(currentID, jsCopyText);
												cleanupFunc();
											}
										}
									}
								}
								else
								{
									// Same probe as the forward path, again evaluated for
									// CurrentID.
									dynamic jsTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('id'," +

									"'var element = document.getElementById(id);" +
									"if(element != null){" +
									"if(element.previousElementSibling == null || element.previousElementSibling.tagName.toLowerCase() == \"br\" || (element.parentElement != null && element.parentElement.tagName.toLowerCase() == \"liv\")){" +
									"return true;" +
									"}" +
									"}" +

									"return false;'" +

									")", frameName));

									using (dynamic jsFunc = jsTemp)
									{
										// Backward counterpart of the forward-delete function.
										// isDeletePhrase gets false, execCommand uses delete, and
										// the boundary tests look at the phrase start rather than
										// its end. For example, a caret at offset 0 in a phrase
										// preceded by a br sibling removes that br and returns
										// true, which skips deleteEmptyRuby, deleteEmptyElement
										// and callbackDeletePhrase.
										dynamic deleteTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('" +

										"currentid', 'isbegin'," +

										"'var selection = window.getSelection();" +
										"var phrase = getAnchorPhrase();" +

										"if(phrase != null){" +

										"if(selection.anchorNode == selection.focusNode){" +
										"if(isRubyTextNode(selection.anchorNode) == true || isRubyTextNode(selection.anchorNode.parentNode) == true){" +
										"return false;" +
										"}" +

										"var before = getAllId();" +

										"if(selection.type == \"Range\"){" +

										"var isHeading = isHeadingPhrase(phrase);" +
										"var isDelete = isDeletePhrase(false);" +
										"if(isHeading == true && isDelete == true){" +
										"return false;" +
										"}" +

										"if(isBoxNode(phrase.parentNode) == true && isDelete == true && phrase.nextSibling == null && phrase.previousSibling == null){" +
										"var box = phrase.parentNode;" +
										"box.removeChild(phrase);" +
										"}else{" +
										"document.execCommand(\"delete\", false, null);" +
										"}" +
										"if(window.{0} && isHeading == true){" +
										"{0}.editCaption(phrase.id, getNonRubyText(phrase));" +
										"}" +
										"}else{" +
										"var offset = new Array(1);" +
										"offset[0] = 0;" +
										"getNodeOffset(offset, phrase, selection.anchorNode);" +
										"offset[0] += selection.anchorOffset;" +

										"if(offset[0] == 0){" +
										"if(phrase.previousSibling != null && isBreakNode(phrase.previousSibling) == true){" +
										"phrase.parentNode.removeChild(phrase.previousSibling);" +
										"return true;" +
										"}else{" +
										"if(isBreakNode(phrase.parentNode.previousSibling) == true){" +
										"phrase.parentNode.parentNode.removeChild(phrase.parentNode.previousSibling);" +
										"return true;" +
										"}else{" +
										"if(moveCaretPrevBottom() == false){" +
										"return false;" +
										"}" +
										"var prev = getAnchorPhrase();" +
										"if(isFigurePhrase(prev) == false && isFigurePhrase(phrase) == false &&" +
										"isParagraphNode(prev.parentNode) == true && isParagraphNode(phrase.parentNode) == true &&" +
										"prev.parentNode != phrase.parentNode){" +
										"joinParagraph(prev.parentNode, phrase.parentNode);" +
										"selection.selectAllChildren(prev);" +
										"selection.collapseToEnd();" +
										"return true;" +
										"}" +
										"}" +
										"}" +
										"}else if(selection.anchorOffset == 0){" +
										"if(moveCaretPrevNodeBottom(selection.anchorNode) == false){" +
										"return false;" +
										"}" +
										"}" +

										"var heading = getHeadingPhrase();" +
										"var isDelete = isDeletePhrase(false);" +
										"if(heading != null){" +
										"if(isDelete == true || heading.textContent.length <= 1){" +
										"return false;" +
										"}" +
										"}" +

										"if(isRubyTextNode(selection.anchorNode) == true || isRubyTextNode(selection.anchorNode.parentNode) == true){" +
										"return false;" +
										"}" +
										"if(isBoxNode(phrase.parentNode) == true && (isDelete == true || phrase.textContent.length <= 1) && phrase.nextSibling == null && phrase.previousSibling == null){" +
										"var box = phrase.parentNode;" +
										"box.removeChild(phrase);" +
										"}else{" +
										"document.execCommand(\"delete\", false, null);" +
										"}" +

										"if(window.{0} && heading != null){" +
										"{0}.editCaption(heading.id, getNonRubyText(heading));" +
										"}" +
										"}" +

										"deleteEmptyRuby();" +

										"deleteEmptyElement(null);" +

										"callbackDeletePhrase(before, currentid, isbegin);" +

										"return true;" +
										"}" +
										"}else if(selection.anchorNode != null && selection.anchorNode.nodeType == Node.ELEMENT_NODE){" +
										"if((isParagraphNode(selection.anchorNode) == true || isHeadingNode(selection.anchorNode) == true) && selection.isCollapsed == true){" +
										"document.execCommand(\"delete\", false, null);" +
										"return true;" +
										"}else if(isSectionNode(selection.anchorNode) == true || isBoxNode(selection.anchorNode) == true || isTableDataNode(selection.anchorNode) == true){" +
										"var elements = selection.anchorNode.getElementsByTagName(\"br\");" +
										"if (0 < elements.length){" +
										"var array = new Array();" +
										"if(selection.isCollapsed == true){" +
										"selection.modify(\"extend\", \"left\", \"character\");" +
										"}"+
										"for(var i=0; i<elements.length; i++){" +
										"if(selection.containsNode(elements[i], false) == true){" +
										"array.push(elements[i]);" +
										"}" +
										"}" +
										"for(var i=0; i<array.length; i++){" +
										"selection.anchorNode.removeChild(array[i]);" +
										"}" +
										"if(0 < array.length){" +
										"selection.collapseToStart();" +
										"}else{" +
										"selection.collapseToEnd();" +
										"}" +
										"}" +
										"return true;" +
										"}" +
										"}" +

										"return false;" +
										
										this.GetCurrentPhrase() +
										this.GetAnchorPhrase() +

										this.GetPrevPhrase() +
										"function moveCaretPrevBottom(){" +
										"var selection = window.getSelection();" +
										"if(selection != null && selection.anchorNode != null){" +
										"var prev = selection.anchorNode.previousSibling;" +
										"if(prev == null){" +
										"prev = getPrevPhrase(null);" +
										"}" +
										"if(prev != null){" +
										"while(prev.hasChildNodes()){" +
										"prev = prev.lastChild;" +
										"}" +
										"selection.collapse(prev, prev.textContent.length);" +
										"return true;" +
										"}" +
										"}" +
										"return false;" +
										"}" +

										this.IsHeadingPhrase() +
										this.GetHeadingPhrase() +
										this.GetRubyNode(true) +
										this.GetRubyLength() +
										this.GetRubyBaseLength() +
										this.DeleteEmptyElement() + 
										this.DeleteEmptyChildren() + 
										this.GetAllId() +
										this.IsBreakNode() +
										this.IsParagraphNode() +
										this.JoinParagraph() +
										this.IsFigurePhrase() +
										this.IsHeadingNode() +
										this.GetNodeOffset() +

										"function moveCaretPrevNodeBottom(node){" +
										"var prev = node;" +
										"while(prev.previousSibling == null){" +
										"prev = prev.parentNode;" +
										"if(prev.nodeType == Node.ELEMENT_NODE && prev.tagName.toLowerCase() == \"span\" && prev.id != null && 0 < prev.id.length){" +
										"return false;" +
										"}" +
										"}" +
										"var selection = window.getSelection();" +
										"if(selection != null){" +
										"if(prev.previousSibling.hasChildNodes() == true){" +
										"selection.selectAllChildren(prev.previousSibling.lastChild);" +
										"selection.collapseToEnd();" +
										"}else{" +
										"selection.collapse(prev.previousSibling, prev.previousSibling.textContent.length);" +
										"}" +
										"return true;" +
										"}" +
										"return false;" +
										"}" +


										this.DeleteEmptyRuby() + this.IsTextNode() + this.GetPhraseNode() +
										this.CallbackDeletePhrase() +
										this.GetNonRubyText() +
										this.IsDeletePhrase() +
										this.IsRubyTextNode() +
										this.IsBoxNode() +
										this.IsSectionNode() +
										this.IsTableDataNode() +

										"')", frameName));

										// At offset 0 with no br before the phrase or its parent,
										// moveCaretPrevBottom puts the caret at the end of the
										// deepest last leaf of the anchor's previous sibling, or
										// of getPrevPhrase(null) when there is none. Two
										// non-figure phrases in different paragraphs are then
										// joined, with the caret at the end of the previous
										// phrase. A caret at offset 0 of a later text node uses
										// moveCaretPrevNodeBottom instead. That function climbs
										// until a previous sibling exists and gives false on
										// reaching a span with an id.
										using (dynamic deleteFunc = deleteTemp)
										{
											// For an element anchor, a collapsed caret in a p or
											// heading simply runs execCommand("delete"). In a
											// section, box or td, a collapsed selection is
											// extended one character left and wholly contained br
											// elements are removed. The caret then collapses to
											// the start when any br was removed, and to the end
											// otherwise.
											dynamic cleanupTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('" +
											"var before = getAllId();" +
											"deleteEmptyRuby();" +
											"callbackDeletePhrase(before, null, false);" +

											this.GetAllId() +
											this.GetRubyNode(true) +
											this.GetRubyLength() +
											this.GetRubyBaseLength() +
											this.GetPhraseNode() +
											this.DeleteEmptyRuby() +
											this.IsTextNode() +
											this.DeleteEmptyElement() +
											this.DeleteEmptyChildren() +
											this.CallbackDeletePhrase() +

											"')", frameName));
											using (dynamic cleanupFunc = cleanupTemp)
											{
												string currentID = outer.CurrentID;
												// As in the forward path, the probe's answer travels
												// to the deleter as isbegin alongside CurrentID.
												dynamic isHeading = jsFunc(currentID);
												deleteFunc(currentID, isHeading);
												// Cleanup runs regardless of the deleter's result,
												// before deletePhraseArgs is checked.
												cleanupFunc();
												// Reselection follows the same rule as for Delete:
												// only a non-null deletePhraseArgs with a non-empty
												// SelectPhraseID moves the caret.
												if (outer.deletePhraseArgs != null && !string.IsNullOrEmpty(outer.deletePhraseArgs.SelectPhraseID))
												{
													// 削除後の計算が終わったら再選択
													outer.SetSelection(outer.deletePhraseArgs.SelectPhraseID, outer.deletePhraseArgs.SelectPhraseIndex);
												}
											}
										}
									}
								}
							}
							else if (e.Key == Key.Return)
							{
								// Shift here is read from WPF Keyboard.Modifiers, unlike the
								// Control.ModifierKeys checks above. Shift+Return calls
								// divedParagraph instead of inserting a br.
								if ((Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0)
								{
									// Acts only on a collapsed caret inside a phrase. At offset 0
									// of a non-heading phrase it calls divedParagraph(phrase,
									// true), and at the phrase end divedParagraph(phrase, false).
									// For example, in a five-character phrase, offset 5 takes the
									// false branch. A mid-phrase caret, a range or a missing
									// phrase changes nothing, and a heading can still take the end
									// branch.
									dynamic jsTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('" +

										// 範囲指定されていない場合はここにリターン文字を挿入する
										"var selection = window.getSelection();" +
										"if(selection.isCollapsed == true){" +
										"var anchorOffset = new Array(1);" +
										"anchorOffset[0] = 0;" +
										"var anchorLength = 0;" +
										"var anchorRuby;" +

										"var phrase = getAnchorPhrase();" +
										"if(phrase != null){" +
										"getNodeOffset(anchorOffset, phrase, selection.anchorNode);" +
										"anchorOffset[0] += selection.anchorOffset;" +

										// 文章の先頭なら引数をバックアップして改段前段を取得
										"if(anchorOffset[0] == 0 && isHeadingPhrase(phrase) == false){" +
										"divedParagraph(phrase, true);" +
										"}" +

										// 文章の末尾なら引数をバックアップして改段後段を取得
										"else if(anchorOffset[0] == phrase.textContent.length){" +
										"divedParagraph(phrase, false);" +
										"}" +
										"}" +
										"}" +

										this.GetAnchorPhrase() +
										this.GetNodeOffset() +
										this.IsHeadingPhrase() +
										this.DivedParagraph() +
										this.IsPhraseNode() +

										"')", frameName));

									using (dynamic jsFunc = jsTemp)
									{
										// Called with no arguments; its result is not used.
										jsFunc();
									}
								}
								else
								{
									// Plain Return inserts <br/> markup. It goes before a
									// non-heading phrase when the caret is at offset 0, and after
									// the phrase when the caret is at its end. For a heading at
									// its end, it goes after getCurrentHeading(null) instead.
									// Carets in a list phrase or in the middle of a phrase do
									// nothing, and so does a non-collapsed selection.
									dynamic jsTemp = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('" +

										// 範囲指定されていない場合はここにリターン文字を挿入する
										"insertBreak();" +
										"function insertBreak(){" +

										"var selection = window.getSelection();" +
										"if(selection.isCollapsed == true){" +
										"var anchorOffset = new Array(1);" +
										"anchorOffset[0] = 0;" +
										"var anchorLength = 0;" +
										"var anchorRuby;" +

										"var phrase = getAnchorPhrase();" +
										"if(phrase != null){" +
										"if(isListPhrase(phrase) == true){" +
										"return;" +
										"}"+

										"getNodeOffset(anchorOffset, phrase, selection.anchorNode);" +
										"anchorOffset[0] += selection.anchorOffset;" +

										"var brElement = \"<br/>\";" +

										// 改段挿入
										"if(anchorOffset[0] == 0 && isHeadingPhrase(phrase) == false){" +
										"phrase.insertAdjacentHTML(\"beforebegin\", brElement);"+
										"}" +

										// 改段挿入
										"else if(anchorOffset[0] == phrase.textContent.length){" +
										"if(isHeadingPhrase(phrase) == false){" +
										"phrase.insertAdjacentHTML(\"afterend\", brElement);"+
										"}else{" +
										"var heading = getCurrentHeading(null);" +
										"heading.insertAdjacentHTML(\"afterend\", brElement);"+
										"}"+
										"}" +
										"}else{" +
										
										"if(selection.anchorNode != null && selection.anchorNode.nodeType == Node.ELEMENT_NODE){" +
										"if(selection.anchorNode.tagName.toLowerCase() == \"p\" || isBoxNode(selection.anchorNode) == true || isTableDataNode(selection.anchorNode) == true || isSectionNode(selection.anchorNode) == true){" +
										"var br = document.createElement(\"br\");" +
										"selection.getRangeAt(0).insertNode(br);" +
										"selection.selectAllChildren(br);" +
										"}" +
										"}" +
										
										"}" +
										"}" +
										"}" +


										this.GetAnchorPhrase() +
										this.GetNodeOffset() +
										this.IsHeadingPhrase() +
										this.IsListPhrase() +
										this.IsBoxNode() +
										this.IsTableDataNode() +
										this.IsSectionNode() +
										this.GetCurrentHeading() +

										"')", frameName));

									// With no phrase at the caret but an anchor element that is a
									// p, box, td or section, a new br element is inserted at the
									// first range and then selected with selectAllChildren.
									using (dynamic jsFunc = jsTemp)
									{
										jsFunc();
									}
								}
							}

							// Set for all three keys whatever branch ran, including the
							// Shift+Delete-with-selection case that ran no script.
							e.Handled = true;
							// SendDeletePhrase and then SendEditCaption run after every Backspace,
							// Delete or Return, while the global object from the using block is
							// still held.
							outer.SendDeletePhrase();
							outer.SendEditCaption();
						}
						break;
				}
			}

			#endregion
		}

		#endregion
	}
}
