/*
 * Removes one decoration, given by name, class and style, from a span of characters in a phrase
 * element of the embedded page, then writes the phrase back. A first generated script flattens the
 * phrase into one string per character, holding the character and the chain of elements around it.
 * Each string becomes a DecorationCharacter and the decoration is deleted over offset and length.
 * The RemoveDecorate and CompleteDecorate events then fire on the same list. A second script
 * replaces the phrase's HTML and can call back into the host through a bound global object before
 * SendEditCaption runs.
 */
using	System;
using	System.Collections.Generic;
using	System.Windows;

using	Velvevio.Controls;
using	Velvevio.Controls.Browser;

using	Awesomium.Core;

namespace	Velvevio.Controls.Browser
{
	public partial class ViewBrowser : VelvevioWebControl
	{
//	============================================================
		protected partial class	DecorationEditManager
			{
//============================================================
			public	bool	DeleteDecoration(	string	name
												,	string	clazz
												,	string	style
												,	string	id
												,	int		offset
												,	int		length
												)
			{
				// The script picks the phrase by id, or the nearest ancestor span with a non-empty
				// id around the selection anchor; it returns null if none is found. The phrase
				// element itself adds nothing to the chain. Each element inside it appends
				// "[localName,className,x]", where x is the shared visit counter for ruby elements
				// and the quoted style attribute otherwise. For example, a phrase holding <b
				// class="x">ab</b> yields "a[b,x,]" and "b[b,x,]".
				dynamic	func = ((JSObject)outer.ExecuteJavascriptWithResult("new Function('id','" +
					@"var phrase;" +
					@"if(id == undefined){" +
						@"phrase = getCurrentPhrase();" +
					@"}else{" +
						@"phrase = document.getElementById(id);" +
					@"}" + 
					@"if(phrase != null){" +
						@"var nodeindex = new Array(1);" +
						@"nodeindex[0] = 0;" +
						@"return parceDecoration(phrase, """", false, nodeindex);" +
					@"}" +
					@"return null;" +
					@"" +
					@"function getCurrentPhrase(){" +
						@"return getAnchorPhrase();" +
					@"}" +
					@"" +
					@"function getAnchorPhrase(){" +
						@"var selection = window.getSelection();" +
						@"if(selection != null && selection.anchorNode != null){" +
							@"var node = selection.anchorNode;" +
							@"do{" +
								@"if(node.nodeType == Node.ELEMENT_NODE){" +
									@"if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){" +
										@"return node;" +
									@"}" +
								@"}" +
								@"node = node.parentNode;" +
							@"}" +
							@"while(node != null);" +
						@"}" +
						@"return null;" +
					@"}" +
					@"" +
					@"function parceDecoration(node, decoration, parce, nodeindex){" +
						@"var result = new Array();" +
						@"" +
						@"nodeindex[0]++;" +
						@"if(node.nodeType != Node.TEXT_NODE){" +
							@"if(parce == true){" +
								@"if(node.nodeType == Node.ELEMENT_NODE){" +
									@"decoration += ""["" + node.localName + "","";" +
									@"if(node.className != null){" +
										@"decoration += node.className;" +
									@"}" +
									@"decoration += "","";" +
									@"if(node.tagName.toLowerCase() == ""ruby""){" +
										@"decoration += nodeindex;" +
									@"}else if(node.hasAttribute(""style"") == true){" +
										@"decoration += ""\'"";" +
										@"decoration += node.getAttribute(""style"");" +
										@"decoration += ""\'"";" +
									@"}" +
									@"decoration += ""]"";" +
								@"}else{" +
									@"decoration += ""["" + node.localName + "",,]"";" +
								@"}" +
							@"}" +
							@"if(node.hasChildNodes() == true){" +
									@"for(var i = 0; i < node.childNodes.length; i++){" +
										@"result = result.concat(parceDecoration(node.childNodes[i], decoration, true, nodeindex));" +
									@"}" +
							@"}" +
						@"}else{" +
							@"for(var i = 0; i < node.textContent.length; i++){" +
								@"result.push(node.textContent.charAt(i) + decoration);" +
							@"}" +
						@"}" +
						@"return result;" +
					@"}" +
				@"')"));
				// The script function object is disposed when this block ends.
				using(func){
					// The script uses loose equality, so a null id also selects the phrase at the
					// current selection.
					dynamic	tags = func(id);
					// Null means no phrase was found; nothing changes and the method still returns
					// true.
					if(tags != null){
						List< DecorationCharacter >	characters = new List< DecorationCharacter >();
						for(int i = 0; i < tags.Length; i++){
							characters.Add(new DecorationCharacter(tags[i]));
						}
						// Offset 0 with length -1 means the whole phrase; for 5 characters length
						// becomes 5.
						if(offset == 0 && length == -1){
							length = characters.Count;
						}
						// The range is cut at the list end; offset 2 and length 3 on 4 characters
						// touches indexes 2 and 3 only.
						for(int i = offset; i < offset + length && i < characters.Count; i++){
							(characters[i]).DeleteDecoration(name, clazz, style);
						}
						// RemoveDecorate fires before CompleteDecorate, and both get the same list
						// after deletion.
						if(RemoveDecorate != null){
							RemoveDecorate(this, new SimpleEventArgs< List< DecorationCharacter > >(characters));
						}
						if(CompleteDecorate != null){
							CompleteDecorate(this, new SimpleEventArgs< List< DecorationCharacter > >(characters));
						}
						// The runtime type name of this manager is the name of the global object
						// the second script calls.
						string	jsc = GetType().Name;
						using(JSObject	jso = (JSObject)outer.CreateGlobalJavascriptObject(jsc)){
							// The second script sets the phrase's innerHTML to the given text. If
							// the global object exists and the phrase is inside, or is, an h1 to
							// h6 element, it passes editCaption the phrase text with every rt
							// element emptied.
							dynamic	script = ((JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('id','text', '" +
								@"var phrase;" +
								@"if(id == undefined){" +
									@"phrase = getCurrentPhrase();" +
								@"}else{" +
									@"phrase = document.getElementById(id);" +
								@"}" +
								@"if(phrase != null){" +
									@"phrase.innerHTML = text;" +
									@"if(window.{0} && isHeadingPhrase(phrase) == true){" +
										@"{0}.editCaption(phrase.id, getNonRubyText(phrase));" +
									@"}" +
								@"}" +
								@"" +
								@"function getCurrentPhrase(){" +
									@"return getAnchorPhrase();" +
								@"}" +
								@"" +
								@"function getAnchorPhrase(){" +
									@"var selection = window.getSelection();" +
									@"if(selection != null && selection.anchorNode != null){" +
										@"var node = selection.anchorNode;" +
										@"do{" +
											@"if(node.nodeType == Node.ELEMENT_NODE){" +
												@"if(node.tagName.toLowerCase() == ""span"" && node.id != null && 0 < node.id.length){" +
													@"return node;" +
												@"}" +
											@"}" +
											@"node = node.parentNode;" +
										@"}" +
										@"while(node != null);" +
									@"}" +
									@"return null;" +
								@"}" +
								@"" +
								@"function isHeadingPhrase(node){" +
									@"if(node == null)" + "{" +
										@"node = getCurrentPhrase();" +
										@"if(node == null)" + "{" +
											@"return false;" +
										@"}" +
									@"}" +
									@"do{" +
										@"if(node.nodeType == Node.ELEMENT_NODE){" +
											@"if(node.tagName.match(/^(h|H)[1-6]$/) != null){" +
												@"return true;" +
											@"}" +
										@"}" +
										@"node = node.parentNode;" +
									@"}while(node != null);" +
									@"return false;" +
								@"}" +
								@"" +
								@"function getNonRubyText(node){" +
									@"if(node.nodeType == Node.ELEMENT_NODE){" +
										@"var ruby = document.createElement(""span"");" +
										@"ruby.innerHTML = node.innerHTML;" +
										@"var rts = ruby.getElementsByTagName(""rt"");" +
										@"for(var i = 0; i < rts.length; i++){" +
											@"rts[i].textContent = """";" +
										@"}" +
										@"return ruby.textContent;" +
									@"}else{" +
										@"return null;" +
									@"}" +
								@"}" +
								@"')", jsc)));
							using(script){
								if(jso != null){
									// The callback is bound before the script runs so that
									// editCaption reaches OnEditCaption during the call.
									jso.Bind("editCaption", true, outer.OnEditCaption);
								}
								if(script != null){
									// The characters are converted back into markup by
									// ConvertTagString and become the phrase's new HTML.
									script(id, DecorationCharacter.ConvertTagString(characters));
								}
								// SendEditCaption runs whether or not the script was created.
								outer.SendEditCaption();
							}
						}
					}
				}
				// The result is true on every path, including when no phrase was found.
				return(true);
			}
		}
	}
}
