/*
 * Reads the figure element around the current selection in the hosted page, and adds a clear:both
 * line break before a given element. Each step compiles JavaScript source into a page-side
 * Function with ExecuteJavascriptWithResult and calls it from C# through dynamic. GetFigure builds
 * its script from the JS_GET_FIGURE template, splices in the child-info text a subclass supplies,
 * and loads the result into a Figure made by FigureFactory. Page reads run under slimLock's read
 * lock and the DOM edit under its write lock.
 */
using System;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser
    {
        protected abstract partial class FigureManager
        {
            /// <summary>
            /// GetFigure
            /// </summary>
            public Figure GetFigure()
            {
                // The figure is created and reset before the page is touched, so there is already
                // a value to return if the script yields no function object.
                Figure figure = this.FigureFactory();

                figure.Init();
                // The template calls getFigChildInfo without defining it, so the text from
                // GetJSGetInfoFunc that replaces the marker has to define that function for the
                // script to run; it receives the nine-item array built by getFigureInfo.
                var getfigureFunc = this.GetJSGetFigure()
                    .Replace("INNER_FUNC_GET_FIGCHILD_INFO", this.GetJSGetInfoFunc());
                // Read lock, in contrast to the write lock ClearFloatBoth takes for its DOM
                // change; the finally block releases it even when the script call throws.
                slimLock.EnterReadLock();
                try
                {
                    using (dynamic func = (JSObject)this.outer.ExecuteJavascriptWithResult(getfigureFunc))
                    {
                        dynamic result;
                        // When no function object comes back, the initialized but unfilled figure
                        // is returned rather than null.
                        if (func != null)
                        {
                            // The function finds the figure by walking from the selection's anchor
                            // node up through its parents, and returns null when none of them is a
                            // figure element.
                            result = func();//引数はなし

                            if (result != null)
                            {
                                figure.SetJSParam(result);
                            }
                            else
                            {
                                // Null means there is no figure at the selection, which differs
                                // from the empty figure returned when func is null.
                                return null;
                            }
                        }
                    }
                    return figure;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }

            /// <summary>
            /// Inserts a br element styled clear:both directly before the element with the given
            /// id, so that element starts below floated content; a null or empty id returns false
            /// without touching the page.
            /// </summary>
            public bool ClearFloatBoth(string id)
            {
                if (string.IsNullOrEmpty(id))
                {
                    return false;
                }
                // Write lock, because this call changes the DOM.
                slimLock.EnterWriteLock();
                try
                {
                    using (dynamic func = (JSObject)this.outer.ExecuteJavascriptWithResult(
                        @"new Function('id','if(id == """"){return;}var elmPhrase = document.getElementById(id);if(id == """"){return;}var br = document.createElement(""br"");br.setAttribute(""style"", ""clear:both;"");elmPhrase.insertAdjacentElement(""beforebegin"", br);')"))
                    {
                        dynamic result = func(id);

                        if (result != null)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Overrides may supply a different figure script, but it must keep the
            /// INNER_FUNC_GET_FIGCHILD_INFO marker for GetFigure's replacement to take effect.
            /// </summary>
            protected virtual string GetJSGetFigure()
            {
                return JS_GET_FIGURE;
            }

            protected virtual string GetJSDelete()
            {
                return JS_DELETE;
            }

            /// <summary>
            /// Finds the figure enclosing the selection and collects margin, the four side margins,
            /// caption text, caption id, caption position and float. Caption position is Top when
            /// the figcaption is the first element child and Bottom when another element comes
            /// before it. With one or no element children, the three caption slots stay empty
            /// strings.
            /// </summary>
            protected const string JS_GET_FIGURE =
    @"new Function('var figure = getCurrentFigure(null);if(figure != null){var param = getFigureInfo(figure);return getFigChildInfo(param);}return null;" +

    "INNER_FUNC_GET_FIGCHILD_INFO" +

    @"function getFigureInfo(figure){if(figure != null){var figcaption = getFigcaption(figure);var figcaptionText = """";var pos = """";var captionID = """";if(figcaption != null){figcaptionText = figcaption[1].textContent;captionID = figcaption[1].id;pos = figcaption[0];}return [figure.style.margin, figure.style.marginTop, figure.style.marginRight, figure.style.marginBottom, figure.style.marginLeft,figcaptionText, captionID, pos, figure.style.float];}" +

    @"function getFigcaption(figure){if(figure != null){if(figure.childElementCount <= 1){return;}var position = """";var children = figure.childNodes;" +

    @"for (var i = 0; i < children.length; i++){if(children[i].nodeType == Node.ELEMENT_NODE){if(children[i].tagName.toLowerCase() == ""figcaption""){if(position == """"){position = ""Top"";}return [position, children[i]];}else{position = ""Bottom"";}}}}}}" +
    @"function getCurrentFigure(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}" +
    @"do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""figure""){return node;}}node = node.parentNode;" +
    @"} while(node != null);return null;}')";

            /// <summary>
            /// Removes the figure around the selection, first calling preDeleteFigure when
            /// isPreDelete is true, and compares ids of the form t plus digits before and after. If
            /// any ids vanished and window.{0} exists, it picks an id to select and passes it to
            /// {0}.deletePhrase. Example: ids t1, t2, t3 with t2 removed selects t3 at position 0;
            /// if the last id was removed, the one before the first removed is selected.
            /// </summary>
            protected const string JS_DELETE =
    @"new Function('isPreDelete'," +
    @"'var figure = getCurrentFigure(null);if(figure != null){var before = getAllId();if (isPreDelete == true){preDeleteFigure(figure);}figure.parentNode.removeChild(figure);callbackDeletePhrase(before, null, true);}" +
    "INNER_FUNC_PRE_DELETE" +
    "function getAllId(){var elements = document.querySelectorAll(\"\\[id\\]\");var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id.toLowerCase().match(/^t[0-9]+$/) != null){ids.push(elements[i].id);}}return ids;}" +
    @"function callbackDeletePhrase(ids, currentid, isbegin){if(window.{0}){var after = getAllId();if(ids.length != after.length){var phrase = new Array();for(var i=0; i<ids.length; i++){if(after.indexOf(ids[i]) < 0){phrase.push(ids[i]);}}if(0 < phrase.length){var pos = -1;var selectid = """";var index = ids.indexOf(phrase[phrase.length - 1]);if(currentid == null){if(index < ids.length - 1){selectid = ids[index + 1];if(isbegin == true){pos = 0;}}else{index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}}else{if(phrase.indexOf(currentid) < 0){if(isbegin == false){index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}else{selectid = currentid;if(ids.indexOf(phrase[0]) < ids.indexOf(currentid)){pos = 0;}}}else{if(isbegin == false){index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}else{if(index < ids.length - 1){selectid = ids[index + 1];pos = 0;}else{index = ids.indexOf(phrase[0]);selectid = ids[index - 1];}}}}{0}.deletePhrase(phrase, selectid, pos);}}" +
    "}" +
    "}" +
    "function getCurrentFigure(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}" +
    @"do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == ""figure""){return node;}}node = node.parentNode;" +
    @"} while(node != null);return null;}')";
        }
    }
}
