/*
 * Edits, removes or detects figure elements in an Awesomium page by compiling JavaScript functions
 * and calling them from .NET, each call guarded by the shared slimLock. Set passes the figure's
 * parameters to a script that finds the target child element, styles its parent figure and adds,
 * updates, moves or removes its figcaption. Delete first registers a global callback object named
 * after the concrete manager type so the page script can call back into outer.OnDeletePhrase, then
 * runs a delete script assembled from pieces supplied elsewhere. Exist only reads the document, so
 * it takes a read lock instead of a write lock.
 */
using Awesomium.Core;
using System;
using System.IO.Compression;
using System.Web;
using System.Windows;
using System.Windows.Controls;

namespace Velvevio.Controls.Browser
{
	/// <summary>
	/// Figureの操作ができるDaisyViewBrowser
	/// </summary>
	public partial class DaisyEditBrowser : DaisyViewBrowser
	{
		// Figureの操作マネージャ
		#region Manager

		/// <summary>
		/// Figureの操作マネージャ抽象
		/// </summary>
		protected abstract partial class FigureManager
		{
			/// <summary>
			/// Figureをセットする
			/// </summary>
			/// <param name="figure">セットするFigure</param>
			/// <returns>セットを行ったかどうか</returns>
			public bool Set(Figure figure)
			{
				// The first nine param entries are margin, the four margin sides, float, caption
				// id, caption text and caption side, and entries from index 9 go to
				// editFigChildElement to find the element. The GetJSSetFunc text is spliced in
				// after the return statements, and because function declarations are hoisted,
				// functions declared there can still be called. An empty caption removes any
				// existing figcaption. Otherwise a new caption is placed by captionSide, or an
				// existing one is updated and moved when its side differs. getFigcaption returns
				// undefined when the figure has at most one element child. An empty margin
				// shorthand means the four sides are set one by one.
				string script =
					$@"new Function(
					   'param',
						'var element = editFigChildElement(param.slice(9));' +
						'if(element != null){{' +
						'var figure = element.parentNode;' +
						'if (figure != null){{' +
						'editFigure(figure, param[0],param[1],param[2],param[3],param[4],param[5],param[6],param[7],param[8],element);' +
						'}}' +
						'return figure;' +
						'}}' +
						'return null;' +
						'{GetJSSetFunc()}' +
						'function editFigure(figure, margin, marginTop, marginBottom, marginRight, marginLeft, float, captionID, caption, captionSide, element){{' +
						'figure = editFigureArg(figure, margin, marginTop, marginBottom, marginRight, marginLeft, float);' +
						'var captionInfo = getFigcaption(figure);' +
						'if(caption == \'\'){{' +
						'if(captionInfo != null){{ figure.removeChild(captionInfo[1]);}}' +
						'figure.appendChild(element);' +
						'}}' +
						'else{{' +
						'var figcaption;' +
						'if(captionInfo == null){{' +
						'figcaption = createFigcaption(captionID, caption);' +
						'if(captionSide == \'Top\'){{' +
						'figure.appendChild(figcaption);' +
						'figure.appendChild(element);' +
						'}}' +
						'else{{' +
						'figure.appendChild(element);' +
						'figure.appendChild(figcaption);' +
						'}}' +
						'}}' +
						'else{{' +
						'figcaption = captionInfo[1];' +
						'if (captionInfo[1] != null){{' +
						'editCaptionArg(captionInfo[1], captionID, caption);' +
						'if (captionInfo[0] != captionSide){{' +
						'if(captionSide == \'Top\'){{' +
						'figure.insertBefore(figcaption, element);' +
						'}}' +
						'else{{' +
						'figure.insertBefore(element, figcaption);' +
						'}}' +
						'}}' +
						'}}' +
						'}}' +
						'}}' +
						'function editFigureArg(figure, margin, marginTop, marginBottom, marginRight, marginLeft, cssFloat){{' +
						'if(margin == \'\'){{' +
						'figure.style.marginTop = marginTop;' +
						'figure.style.marginBottom = marginBottom;' +
						'figure.style.marginRight = marginRight;' +
						'figure.style.marginLeft = marginLeft;' +
						'}}' +
						'else{{' +
						'figure.style.margin = margin;' +
						'}}' +
						'figure.style.cssFloat = cssFloat;' +
						'return figure;' +
						'}}' +
						'function editCaptionArg(figcaption, captionID, captionText){{' +
						'if(captionID != \'\'){{' +
						'figcaption.id = captionID;' +
						'}}' +
						'else{{' +
						'figcaption.removeAttribute(\'id\');' +
						'}}' +
						'figcaption.innerText = captionText;' +
						'return figcaption;' +
						'}}' +
						'function getFigcaption(figure){{' +
						'if(figure != null){{' +
						'if(figure.childElementCount <= 1){{' +
						'return;' +
						'}}' +
						'var position = \'\';' +
						'var children = figure.childNodes;' +
						'for (var i = 0; i < children.length; i++){{' +
						'if(children[i].nodeType == Node.ELEMENT_NODE){{' +
						'if(children[i].tagName.toLowerCase() == \'figcaption\'){{' +
						'if(position == \'\'){{' +
						'position = \'Top\';' +
						'}}' +
						'return [position, children[i]];' +
						'}}' +
						'else{{' +
						'position = \'Bottom\';' +
						'}}' +
						'}}' +
						'}}'+
						'}}' +
						'}}' +
						'function createFigcaption(captionID, captionText){{' +
						'var figcaption = document.createElementNS(\'http://www.w3.org/1999/xhtml\',\'figcaption\');' +
						'figcaption = editCaptionArg(figcaption, captionID, captionText);' +
						'return figcaption;' +
						'}}' +
						'}}')";

				// A write lock is used because the script changes the DOM.
				slimLock.EnterWriteLock();
				try
				{
					// Evaluating the expression yields a Function object, and dynamic lets it be
					// invoked directly with the parameters.
					dynamic jsFunc = (JSObject)outer.ExecuteJavascriptWithResult(script);
					using (jsFunc)
					{
						if(jsFunc != null)
						{
							var param = figure.GetJSParam();

							// The script returns the parent figure when the child element was
							// found and null otherwise, so a null result means nothing was edited.
							var ret = jsFunc(param);
							if(ret != null)
							{
								return true;
							}
						}
					}

					return false;
				}
				catch
				{
					// Any script or conversion exception is reported as false, and the finally
					// block still releases the lock.
					return false;
				}
				finally
				{
					slimLock.ExitWriteLock();
				}
			}

			/// <summary>
			/// Figureを削除する
			/// </summary>
			/// <param name="isPreDelete">プリ挿入の削除かどうか</param>
			/// <returns>削除を行ったかどうか</returns>
			public bool Delete(bool isPreDelete)
			{
				// The INNER_FUNC_PRE_DELETE placeholder in the delete script is replaced with the
				// text from GetJSDelFunc.
				var script = GetJSDelete()
					.Replace("INNER_FUNC_PRE_DELETE", GetJSDelFunc());

				slimLock.EnterWriteLock();
				try
				{
					// The object name comes from the runtime subclass, so each manager type
					// registers its own global object, and Func.SetCallbackObject receives the
					// same name.
					var objName = GetType().Name;
					using (var jsObj = (JSObject)outer.CreateGlobalJavascriptObject(objName))
					{
						if(jsObj != null)
						{
							jsObj.Bind(
								"deletePhrase",
								true,
								outer.OnDeletePhrase);
						}

						dynamic jsFunc = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject(script, objName));
						using (jsFunc)
						{
							if(jsFunc != null)
							{
								// The isPreDelete flag is passed to the script, and
								// SendDeletePhrase runs only after that script call returns.
								jsFunc(isPreDelete);
								outer.SendDeletePhrase();
								return true;
							}
						}
					}
				}
				finally
				{
					slimLock.ExitWriteLock();
				}

				// Reached only when the function could not be created. Unlike Set, exceptions here
				// propagate to the caller.
				return false;
			}

			/// <summary>
			/// ドキュメント上に存在するかどうか
			/// </summary>
			/// <returns>存在するかどうか</returns>
			public bool Exist()
			{
				// Returns true as soon as any figure has a descendant whose tag matches the name
				// taken from figureType.
				var script = "new Function('tagName','var figures = document.getElementsByTagName(\"figure\");for(var i = 0; i < figures.length; i++){var childs = figures[i].getElementsByTagName(tagName);if(childs.length > 0){return true;}}return false;')";

				// A read lock is enough because this only inspects the document.
				slimLock.EnterReadLock();
				try
				{
					dynamic jsFunc = (JSObject)outer.ExecuteJavascriptWithResult(script);
					using (jsFunc)
					{
						if(jsFunc != null)
						{
							var figure = jsFunc(NameAttribute.GetName(figureType));
							if(figure != null)
							{
								// A non-null result is the script's boolean, cast back to a .NET
								// bool.
								return (bool)figure;
							}
						}
					}
				}
				finally
				{
					slimLock.ExitReadLock();
				}

				return false;
			}
		}

		#endregion
	}
}
