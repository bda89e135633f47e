/*
 * Toggles the horizontal text alignment of a table cell in the edited page by running script in
 * the embedded browser. Two page-side functions are compiled, one reading the cell's inline style
 * and one writing its textAlign. Both target the element with a given id or, when the id is
 * undefined, the nearest td ancestor of the selection's anchor node. The read, compare and write
 * run as one sequence under the write lock of slimLock.
 */
using System;

namespace Velvevio.Controls.Browser
{
    using Awesomium.Core;

    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class TableEditManager : FigureManager, IVisibleManager
        {
            /// <summary>
            /// Returns true once an alignment value has been written back. Returns false when the
            /// getter function is null or reports no values for the cell.
            /// </summary>
            public bool SetTextAlign(TextAlignEnum textAlign)
            {
                Table table = new Table();
                String script;

                // The lock is taken before any script runs and is released in the finally block,
                // so every return path below exits it.
                slimLock.EnterWriteLock();
                try
                {
                    // Compiles but does not call a getter; for the found element it returns an
                    // array whose first item is the inline textAlign.
                    script = @"" +
                        @"new Function('id','var element;" +
                            @"if(id == undefined){" +
                               @"element = getCurrentCell(null);" +
                            @"}else{" +
                                @"element = document.getElementById(id);" +
                            @"}" +
                            @"if(element != null){" +
                                @"return [element.style.textAlign, element.style.textIndent];" +
                            @"}" +
                            @"function getCurrentCell(node){" +
                                @"if(node == null){" +
                                    @"var selection = window.getSelection();" +
                                    @"if(selection != null && selection.anchorNode != null){" +
                                        @"node = selection.anchorNode;" +
                                    @"}" +
                                @"}" +
                                @"do{" +
                                    @"if(node.nodeType == Node.ELEMENT_NODE){" +
                                        @"if(node.tagName.toLowerCase() == ""td""){" +
                                            @"return node;" +
                                        @"}" +
                                    @"}" +
                                    @"node = node.parentNode;" +
                                @"} while(node != null);" +
                                @"return null;" +
                            @"}" +
                        @"')";
 
                    // The result is a callable JS function object; the using block disposes it
                    // when the method leaves this scope.
                    using (dynamic getTextAlignObject = (JSObject)outer.ExecuteJavascriptWithResult(script))
                    {
                        // The setter uses the same cell lookup as the getter, so both address the
                        // same cell as long as the selection does not move between the two calls.
                        script = @"" +
                            @"new Function('id','textAlign','var element;" +
                                @"if(id == undefined){" +
                                   @"element = getCurrentCell(null);" +
                                @"}else{" +
                                    @"element = document.getElementById(id);" +
                                @"}" +
                                @"if(element != null){" +
                                    @"setTextAlign(element, textAlign);" +
                                @"}" +
                                @"function setTextAlign(node, textAlign){" +
                                    @"if(node != null){" +
                                        @"node.style.textAlign = textAlign;" +
                                    @"}" +
                                @"}" +
                                @"function getCurrentCell(node){" +
                                    @"if(node == null){" +
                                        @"var selection = window.getSelection();" +
                                        @"if(selection != null && selection.anchorNode != null){" +
                                            @"node = selection.anchorNode;" +
                                        @"}" +
                                    @"}" +
                                    @"do{" +
                                        @"if(node.nodeType == Node.ELEMENT_NODE){" +
                                            @"if(node.tagName.toLowerCase() == ""td""){" +
                                                @"return node;" +
                                            @"}" +
                                        @"}" +
                                        @"node = node.parentNode;" +
                                    @"} while(node != null);" +
                                    @"return null;" +
                                @"}" +
                            @"')";

                        // Nested so that both function objects stay alive until the setter has
                        // been called.
                        using (dynamic setTextAlignObject =
                            (JSObject)outer.ExecuteJavascriptWithResult(script))
                        {
                            // Passing no id to either function (an empty JSValue) makes both fall
                            // back to the cell containing the current selection.
                            if (getTextAlignObject != null)
                            {
                                dynamic alignValues = getTextAlignObject(new JSValue());
                                // When no element is found the getter has nothing to return, and
                                // that case ends the method with false before anything is written.
                                if (alignValues == null)
                                {
                                    return false;
                                }
                                // Only the alignment item is read; an alignment that was never set
                                // inline reads as an empty string.
                                String _textAlign = (String)alignValues[0];
                                // Each button toggles: requesting the value already applied clears
                                // it, and otherwise the requested value replaces it. For example,
                                // a cell at "center" asked for Center becomes empty, while the
                                // same cell asked for Left becomes "left". A value outside these
                                // three cases leaves the current alignment unchanged and writes it
                                // back as it was.
                                if(textAlign.Equals(TextAlignEnum.Left))
                                {
                                    if (_textAlign.Equals("left"))
                                    {
                                        _textAlign = String.Empty;
                                    }
                                    else
                                    {
                                        _textAlign = "left";
                                    }
                                }
                                else if (textAlign.Equals(TextAlignEnum.Center))
                                {
                                    if (_textAlign.Equals("center"))
                                    {
                                        _textAlign = String.Empty;
                                    }
                                    else
                                    {
                                        _textAlign = "center";
                                    }
                                }
                                else if (textAlign.Equals(TextAlignEnum.Right))
                                {
                                    if (_textAlign.Equals("right"))
                                    {
                                        _textAlign = String.Empty;
                                    }
                                    else
                                    {
                                        _textAlign = "right";
                                    }
                                }
                                // An empty string removes the inline alignment, so the cell falls
                                // back to whatever alignment it would have without an inline
                                // style.
                                setTextAlignObject(new JSValue(), _textAlign);
                                return true;
                            }
                            // Reached only when the getter object is null, in which case nothing
                            // is written.
                            return false;
                        }
                    }
                }
                finally
                {
                    // Runs on every exit, including an early return false or an exception from the
                    // browser calls.
                    slimLock.ExitWriteLock();
                }
            }
        }
    }
}
