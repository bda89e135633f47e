/*
 * Manages image figures in the editing browser. It shows and hides an image's alt text as a
 * coloured div placed right after the image, and it overrides the FigureManager hooks that return
 * JavaScript source for adding, editing, reading and deleting an img inside a figure. ShowAltText
 * and HideAltText both run under the write lock of slimLock and share the IsShowAltText flag, so
 * hiding changes the page only after a show has set that flag. The edit and info scripts find
 * their image from the current selection: they climb to the nearest figure and take its first img
 * child.
 */
using Awesomium.Core;
using Velvevio.Controls.Properties;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        #region EditManager
        protected partial class ImageEditManager : FigureManager, IVisibleManager
        {
            /// <summary>
            /// Expects e.Value to hold at least two strings: the id of the target img and a CSS
            /// colour value used for the alt div's background. If every attempt fails or returns
            /// null, the method returns without changing IsShowAltText.
            /// </summary>
            public void ShowAltText(object sender, SimpleEventArgs<string[]> e)
            {
                string id = e.Value[0];
                string backgroundColorStyle = e.Value[1];
                // Holding the write lock across the retries keeps HideAltText from running while
                // the alt div is being built.
                slimLock.EnterWriteLock();
                try
                {
                    // Each pass either returns as soon as the script yields a value, or tries
                    // again. Only thrown exceptions pause before the next pass; a null script,
                    // null document or null result moves straight on.
                    for (int i = 0; i < Settings.Default.BrowserAccessRetryCnt; i++)
                    {
                        try
                        {
                            // Builds a function object in the page with new Function, passing the
                            // element id and the colour as parameters instead of splicing them
                            // into the source. The function inserts the div only for an img with a
                            // non-empty alt, returning true then and false otherwise. The div
                            // always gets the fixed id "altID", which is how HideAltText finds it
                            // again, and its class holds the image's id.
                            dynamic objScript = (JSObject)outer.ExecuteJavascriptWithResult("new Function('id','backgroundColorStyle',"
                                + "'var node = document.getElementById(id);"
                                + "if(node != null && node.tagName.toLowerCase() == \"img\"){"
                                    + "var alt = node.alt;"
                                    + "if(alt != null && alt != \"\"){"
                                        + "var altDiv = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"div\");"
                                        + "altDiv.setAttribute(\"id\", \"altID\");"
                                        + "altDiv.setAttribute(\"class\", id);"
                                        + "altDiv.setAttribute(\"style\", \"background-color: \" + backgroundColorStyle);"
                                        + "altDiv.textContent = alt;"
                                        + "node.parentNode.insertBefore(altDiv, node.nextSibling);"
                                        + "return true;"
                                    + "}"
                                + "}"
                                + "return false;')");
                            // Disposes the JSObject wrapper once the call is done, on both the
                            // return path and the retry path.
                            using (objScript)
                            {
                                if (objScript != null && outer.document != null)
                                {
                                    // The dynamic JSObject is invoked as a function with the two
                                    // arguments, so the page code runs against the live document.
                                    dynamic dAltText = objScript(id, backgroundColorStyle);
                                    if (dAltText != null)
                                    {
                                        // A false result still counts as an answer: IsShowAltText
                                        // becomes false and the loop stops, so an image without
                                        // alt text is not retried.
                                        IsShowAltText = (bool)dAltText;
                                        return;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Pumps pending window messages so the browser can finish its work
                            // before the next attempt, then waits the configured interval.
                            Application.DoEvents();
                            Thread.Sleep(Settings.Default.BrowserAccessRetryIntarval);
                        }
                    }
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Removes the div created by ShowAltText. It does nothing unless IsShowAltText is set,
            /// so repeated calls touch the page at most once per show.
            /// </summary>
            public void HideAltText(object sender, SimpleEventArgs<string> e)
            {
                slimLock.EnterWriteLock();
                try
                {
                    if (IsShowAltText)
                    {
                        // The flag is cleared before the script runs, so a later call skips the
                        // page even if this removal does not go through.
                        IsShowAltText = false;
                        // The script looks up "altID", the fixed id ShowAltText gives its div, and
                        // removes that one element from its parent if it is still attached.
                        dynamic objScript = (JSObject)outer.ExecuteJavascriptWithResult("new Function('"
                            + "var node = document.getElementById(\"altID\");"
                            + "if(node != null && node.parentNode != null){"
                                + "node.parentNode.removeChild(node);"
                            + "}return null;')");
                        using (objScript)
                        {
                            if (objScript != null && outer.document != null)
                            {
                                objScript();
                            }
                        }
                    }
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Returns the source of createFigChildElement, which builds a new XHTML img and fills
            /// it from params in the order src, width, height, altText, altId.
            /// </summary>
            protected override string GetJSAddFunc()
            {
                // In editImageArg an empty string means leave unchanged for src, height and width,
                // but clears the attribute for id and alt. A non-empty altId forces an empty
                // altText to a single space, so an image with an id always has an alt. For
                // example, altId "img1" with altText "" gives id="img1" and alt=" ". Any alt that
                // is set is also copied into the first div under the image's parent, keeping a
                // shown alt div in step.
                return ("function createFigChildElement(params, ids){"
                        + "var imgElement = document.createElementNS(\"http://www.w3.org/1999/xhtml\",\"img\");"
                        + "return editImageArg(imgElement, params[0], params[1], params[2], params[3], params[4]);"
                        + "function editImageArg(imgElement, src, width, height, altText, altId){"
                            + "if(imgElement != null){"
                                + "if(src != \"\"){"
                                    + "imgElement.src = src;"
                                + "}"
                                + "if(height != \"\"){"
                                    + "imgElement.style.height = height;"
                                + "}"
                                + "if(width != \"\"){"
                                    + "imgElement.style.width = width;"
                                + "}"
                                + "if(altId != \"\"){"
                                    + "imgElement.id = altId;"
                                    + "if(altText == \"\"){"
                                        + "altText = \" \";"
                                    + "}"
                                + "}else{"
                                    + "imgElement.removeAttribute(\"id\");"
                                + "}"
                                + "if(altText != \"\"){"
                                    + "imgElement.alt = altText;"
                                    + "if(imgElement.parentElement != null){"
                                        + "var altelem = imgElement.parentElement.getElementsByTagName(\"div\");"
                                        + "if(altelem != null && 0 < altelem.length){"
                                            + "altelem[0].textContent = altText;"
                                        + "}"
                                    + "}"
                                + "}else{"
                                    + "imgElement.removeAttribute(\"alt\");"
                                + "}"
                            + "}"
                            + "return imgElement;"
                        + "}"
                    + "}");
            }

            /// <summary>
            /// Returns the source of editFigChildElement, which applies params to the image in the
            /// figure that holds the current selection, or returns null when there is none.
            /// </summary>
            protected override string GetJSSetFunc()
            {
                // The script passes "" as src, so an edit never changes the image source and
                // params[0] is not read. It carries its own copies of the selection helpers and of
                // editImageArg, so the string works without the add script.
                return ("function editFigChildElement(params){"
                        + "var imageElement = getCurrentImg();"
                        + "if (imageElement != null){"
                            + "imageElement = editImageArg(imageElement, \"\", params[1], params[2], params[3], params[4]);"
                            + "return imageElement;"
                        + "}"
                        + "return null;"
                        + "function getCurrentImg(){"
                            + "var figure = getCurrentFigure(null);"
                            + "if(figure == null){"
                                + "return null;"
                            + "}else{"
                                + "var children = figure.childNodes;"
                                + "for (var i = 0; i < children.length; i++){"
                                    + "if(children[i].nodeType == Node.ELEMENT_NODE && children[i].tagName.toLowerCase() == \"img\"){"
                                        + "return children[i];"
                                    + "}"
                                + "}"
                            + "}"
                            + "return null;"
                            + "function getCurrentFigure(node){"
                                + "if(node == null){"
                                    + "var selection = window.getSelection();"
                                    + "if(selection != null && selection.anchorNode != null){"
                                        + "node = selection.anchorNode;"
                                    + "}"
                                + "}"
                                + "do{"
                                    + "if(node.nodeType == Node.ELEMENT_NODE){"
                                        + "if(node.tagName.toLowerCase() == \"figure\"){"
                                            + "return node;"
                                        + "}"
                                    + "}"
                                    + "node = node.parentNode;"
                                + "} while(node != null);"
                                + "return null;"
                            + "}"
                        + "}"
                        + "function editImageArg(imgElement, src, width, height, altText, altId){"
                            + "if(imgElement != null){"
                                + "if(src != \"\"){"
                                    + "imgElement.src = src;"
                                + "}"
                                + "if(height != \"\"){"
                                    + "imgElement.style.height = height;"
                                + "}"
                                + "if(width != \"\"){"
                                    + "imgElement.style.width = width;"
                                + "}"
                                + "if(altId != \"\"){"
                                    + "imgElement.id = altId;"
                                    + "if(altText == \"\"){"
                                        + "altText = \" \";"
                                    + "}"
                                + "}else{"
                                    + "imgElement.removeAttribute(\"id\");"
                                + "}"
                                + "if(altText != \"\"){"
                                    + "imgElement.alt = altText;"
                                    + "if(imgElement.parentElement != null){"
                                        + "var altelem = imgElement.parentElement.getElementsByTagName(\"div\");"
                                        + "if(altelem != null && 0 < altelem.length){"
                                            + "altelem[0].textContent = altText;"
                                        + "}"
                                    + "}"
                                + "}else{"
                                    + "imgElement.removeAttribute(\"alt\");"
                                + "}"
                            + "}"
                            + "return imgElement;"
                        + "}"
                    + "}");
            }

            /// <summary>
            /// Returns the source of getFigChildInfo, which reads the selected figure's image back
            /// to the caller.
            /// </summary>
            protected override string GetJSGetInfoFunc()
            {
                // Appends seven values to the passed array in a fixed order: style height, style
                // width, rendered height, rendered width, src, alt and id. For example, an empty
                // array comes back with those seven entries at indexes 0 to 6. The style values
                // are what the edit script writes, while height and width are the element's
                // numeric sizes. The result is null when the selection is not inside a figure
                // holding a direct img child.
                return ("function getFigChildInfo(params){"
                        + "var image = getCurrentImg();"
                        + "if (image == null){"
                            + "return null;"
                        + "}else {"
                            + "params.push(image.style.height);"
                            + "params.push(image.style.width);"
                            + "params.push(image.height);"
                            + "params.push(image.width);"
                            + "params.push(image.src);"
                            + "params.push(image.alt);"
                            + "params.push(image.id);"
                            + "return params;"
                        + "}"
                        + "function getCurrentImg(){"
                            + "var figure = getCurrentFigure(null);"
                            + "if(figure == null){"
                                + "return null;"
                            + "}else{"
                                + "var children = figure.childNodes;"
                                + "for (var i = 0; i < children.length; i++){"
                                    + "if(children[i].nodeType == Node.ELEMENT_NODE && children[i].tagName.toLowerCase() == \"img\"){"
                                        + "return children[i];"
                                    + "}"
                                + "}"
                            + "}"
                            + "return null;"
                            + "function getCurrentFigure(node){"
                                + "if(node == null){"
                                    + "var selection = window.getSelection();"
                                    + "if(selection != null && selection.anchorNode != null){"
                                        + "node = selection.anchorNode;"
                                    + "}"
                                + "}"
                                + "do{"
                                    + "if(node.nodeType == Node.ELEMENT_NODE){"
                                        + "if(node.tagName.toLowerCase() == \"figure\"){"
                                            + "return node;"
                                        + "}"
                                    + "}"
                                    + "node = node.parentNode;"
                                + "} while(node != null);"
                                + "return null;"
                            + "}"
                        + "}"
                    + "}");
            }

            /// <summary>
            /// Images need no clean-up before their figure is removed, so the hook body is empty.
            /// </summary>
            protected override string GetJSDelFunc()
            {
                return ("function preDeleteFigure(figure){}");
            }

            /// <summary>
            /// Supplies the Figure instance this manager works with, a new Image.
            /// </summary>
            protected override Figure FigureFactory()
            {
                return new Image();
            }

            /// <summary>
            /// Identifies this manager's figure kind as FigureEnum.Image to the base class.
            /// </summary>
            protected override FigureEnum GetFigureEnum()
            {
                return (FigureEnum.Image);
            }
        }
        #endregion
    }
}
