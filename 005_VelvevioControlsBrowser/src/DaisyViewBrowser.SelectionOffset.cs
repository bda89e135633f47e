/*
 * Reads the browser's text selection as a character offset and length within its enclosing
 * id-bearing span, and converts a span offset so it skips ruby RT text. Both methods hold slimLock
 * in write mode around one script round trip: they build a JavaScript function object, call it
 * through dynamic, dispose it, and copy its numeric result into out parameters. Defaults are set
 * first, so a null script result leaves them in place.
 */
using System;
using System.Windows;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
	/// <summary>
	/// DAISY図書専用Awesomiumビューイング・コントロール
	/// </summary>
	public partial class DaisyViewBrowser : ViewBrowser
	{
        /// <summary>
        /// 選択されているテキストのオフセットと長さを取得
        /// </summary>
        /// <param name="ofset">選択テキストオフセット</param>
        /// <param name="len">選択テキスト長</param>
		public void GetSelectOfset(out int ofset, out int len)
		{
			// Holding the lock exclusively covers the whole build, call and dispose sequence, and
			// the finally block releases it even if the script or a cast throws.
			this.slimLock.EnterWriteLock();
            // -1 for both outputs means there is no selection inside an id-bearing span, because
            // the script then returns null and these values are kept.
            ofset = -1;
            len = -1;

			try
			{
				// The body is a single-quoted argument to new Function, so it must contain no
				// single quotes and uses escaped double quotes instead. The phrase is the nearest
				// span with a non-empty id above the anchor node. getNodeOffset adds up the
				// lengths of text nodes met in document order until it reaches the target node.
				// For a phrase holding "ab" then <b>"cd"</b>, an anchor one character into "cd"
				// gives 2 + 1 = 3. A collapsed selection gives length 0, and a focus in another
				// phrase gives -1.
				dynamic result = (JSObject)this.ExecuteJavascriptWithResult("new Function('var phrase = getAnchorPhrase();" +
																	"if (phrase != null){" +
																		"var selection = window.getSelection();" +
																		"if (selection != null){" +
																			"var anchorOffset = new Array(1);" +
																			"anchorOffset[0] = 0;" +
																			"getNodeOffset(anchorOffset, phrase, selection.anchorNode);" +
																			"anchorOffset[0] += selection.anchorOffset;" +
																			"if (selection.isCollapsed == true){" +
																				"return [anchorOffset[0], 0];" +
																			"}" +
																			"else{" +
																				"if (phrase != getFocusPhrase()){" +
																				"return [anchorOffset[0], -1];" +
																				"}" +
																				"else{" +
																					"var focusOffset = new Array(1);" +
																					"focusOffset[0] = 0;" +
																					"getNodeOffset(focusOffset, phrase, selection.focusNode);" +
																					"focusOffset[0] += selection.focusOffset;" +
																					"if (anchorOffset[0] < focusOffset[0]){" +
																						"return [anchorOffset[0], focusOffset[0] - anchorOffset[0]];" +
																					"}" +
																					"else{" +
																						"return [focusOffset[0], anchorOffset[0] - focusOffset[0]];" +
																					"}" +
																				"}" +
																			"}" +
																		"}" +
																	"}" +
																	"return null;" +
																	"function getAnchorPhrase(){" +
																		"var selection = window.getSelection();" +
																		"if ((selection != null) && (selection.anchorNode != null)){" +
																			"var node = selection.anchorNode;" +
																			"do{" +
																				"if (node.nodeType == Node.ELEMENT_NODE){" +
																					"if (node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
																						"return node;" +
																					"}" +
																				"}" +
																				"node = node.parentNode;" +
																			"}while(node != null);" +
																		"}" +
																		"return null;" +
																	"}" +
																	"function getFocusPhrase(){" +
																		"var selection = window.getSelection();" +
																		"if ((selection != null) && (selection.focusNode != null)){" +
																			"var node = selection.focusNode;" +
																			"do{" +
																				"if (node.nodeType == Node.ELEMENT_NODE){" +
																					"if (node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
																						"return node;" +
																					"}" +
																				"}" +
																				"node = node.parentNode;" +
																			"}while(node != null);" +
																		"}" +
																		"return null;" +
																	"}" +
																	"function getNodeOffset(offset, node, anchor){" +
																		"if (node == anchor){" +
																			"return false;" +
																		"}" +
																		"else{" +
																			"if (node.nodeType != Node.TEXT_NODE){" +
																				"if (node.hasChildNodes() == true){" +
																					"for (var i=0; i<node.childNodes.length; i++){" +
																						"if (getNodeOffset(offset, node.childNodes[i], anchor) == false){" +
																							"return false;" +
																						"}" +
																					"}" +
																				"}" +
																			"}" +
																			"else{" +
																				"offset[0] += node.textContent.length;" +
																			"}" +
																		"}" +
																		"return true;" +
																	"}" +
																	"')");

				// The using block disposes the function object after its single call.
				using (result)
				{
					dynamic objResult = result();
					if (objResult != null)
					{
						// len is -1 when the selection ends in a different phrase than it starts.
						ofset = (int)objResult[0];
						len = (int)objResult[1];
					}
				}
			}
			finally
			{
				this.slimLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// 文字オフセットをスパンID基準から、テキスト要素基準に変更する。
		/// </summary>
		/// <param name="id">対象スパンID</param>
		/// <param name="oldofset">文字オフセット</param>
		/// <param name="newofset">文字オフセット</param>
		public void GetResetOfset(string id, int oldofset, out int newofset)
		{
			this.slimLock.EnterWriteLock();
			// If the script returns null, the input offset passes through unchanged.
			newofset = oldofset;

			try
			{
                // The script walks the span's descendants in document order with an explicit
                // stack. Before descending it pushes the next sibling, and at a leaf with no
                // sibling it pops. Popping an empty array yields undefined, which ends the loop.
                // Each character gets the flag 1 when its text node's parent is RT, otherwise 0,
                // and the result counts the 0 flags among the first ofset characters. For the text
                // A, then RT text bc, then D, the flags are 0,1,1,0, so ofset 3 gives 1 and ofset
                // 4 gives 2.
                dynamic result = (JSObject)this.ExecuteJavascriptWithResult("new Function('id', 'ofset', " +
    																"'var span = document.getElementById(id); " +
    																"var stack = [];" +
    																"var txtinfoarray = new Array();" +
    																"var newofset = 0;" +
    																"var cnt = 0;" +
    																"var node = span.firstChild;" +
    																"while (node != null){" +
    																	"if (node.nodeType == 3){" +
    																		"for (var i=0; i < node.length; i++){" +
    																			"if (node.parentNode.tagName == \"RT\"){" +
    																				"txtinfoarray[cnt] = 1;" +
    																			"}else{" +
    																				"txtinfoarray[cnt] = 0;" +
    																			"}" +
    																			"cnt ++;" +
    																		"}" +
    																	"}" +
    																	"if (node.firstChild != null){" +
    																		"if (node.nextSibling != null){" +
    																			"stack.push(node.nextSibling);" +
    																		"}" +
    																		"node = node.firstChild;" +
    																	"}else if (node.nextSibling != null){" +
    																		"node = node.nextSibling;" +
    																	"}else{" +
    																		"node = stack.pop();" +
    																	"}" +
    																"}" +
    																"for (var i=0; i < txtinfoarray.length; i++){" +
    																	"if (ofset <= i){" +
    																		"break;" +
    																	"}" +
    																	"if (txtinfoarray[i] != 1){" +
    																		"newofset ++;" +
    																	"}" +
    																"}" +
    																"return newofset;" +
    															"')");

				using (result)
				{
					// The arguments bind in order to the function's id and ofset parameters.
					dynamic objResult = result(id, oldofset);
					if (objResult != null)
					{
						newofset = (int)objResult;
					}
				}
			}
			finally
			{
				this.slimLock.ExitWriteLock();
			}
		}
	}
}
