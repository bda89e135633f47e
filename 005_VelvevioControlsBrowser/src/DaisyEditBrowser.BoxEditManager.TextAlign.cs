/*
 * Toggles the CSS text alignment of the div that holds the current selection in the browser-hosted
 * document. It creates two JavaScript functions in the page: one reads the div's inline textAlign
 * and textIndent, and the other writes textAlign. It calls the reader, picks a new value from the
 * request, then calls the writer. All of it runs under the shared write lock, so it cannot
 * interleave with other code using slimLock.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Web;
using System.Xml.XPath;
using Awesomium.Core;
using Awesomium.Windows.Forms;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser:DaisyViewBrowser
    {
        protected partial class BoxEditManager : FigureManager, IVisibleManager
        {
            public bool SetTextAlign(TextAlignEnum textAlign)
            {
                // The lock is released in the finally block, so every return path and any
                // exception from the JavaScript calls frees it.
                slimLock.EnterWriteLock();
                try
                {
                    // The reader walks up from the selection's anchor node to the nearest div
                    // element and returns nothing when no div is found.
                    dynamic currentBox = (JSObject)outer.ExecuteJavascriptWithResult("new Function('id','var element;if(id == undefined){element = getCurrentDiv(null);}else{element = document.getElementById(div);}if(element != null){return [element.style.textAlign, element.style.textIndent];}function getCurrentDiv(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}while(node != null){if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"div\"){return node;}}node = node.parentNode;}return null;}')");
                    // Both using blocks dispose their JSObject wrappers when they end, including
                    // on the early returns inside them.
                    using (currentBox)
                    {
                        dynamic function = (JSObject)outer.ExecuteJavascriptWithResult("new Function('id','textAlign','var element;if(id == undefined){element = getCurrentDiv(null);}else{element = document.getElementById(id);}if(element != null){setTextAlign(element, textAlign);}function setTextAlign(node, textAlign){if(node != null){node.style.textAlign = textAlign;}}function getCurrentDiv(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}while(node != null){if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"div\"){return node;}}node = node.parentNode;}return null;}')");
                        using (function)
                        {
                            if (currentBox != null && function != null)
                            {
                                // Null values means no div surrounds the selection, so the method
                                // reports false without changing the page.
                                dynamic values = currentBox(default(JSValue));
                                if (values == null)
                                {
                                    return false;
                                }
                                // Index 0 holds the inline textAlign, which is an empty string
                                // when no inline alignment is set.
                                string oldTextAlign = (string)values[0];
                                string textAlignValue = oldTextAlign;
                                // Each branch toggles. Asking for the alignment already set clears
                                // it to an empty string, which removes the inline style. Otherwise
                                // the requested alignment is set. For example, old "center" with
                                // Center gives "", while old "center" with Left gives "left". Any
                                // other enum value keeps the old value.
                                if (textAlign.Equals(TextAlignEnum.Left))
                                {
                                    if (oldTextAlign.Equals("left"))
                                    {
                                        textAlignValue = string.Empty;
                                    }
                                    else
                                    {
                                        textAlignValue = "left";
                                    }
                                }
                                else if(textAlign.Equals(TextAlignEnum.Center))
                                {
                                    if (oldTextAlign.Equals("center"))
                                    {
                                        textAlignValue = string.Empty;
                                    }
                                    else
                                    {
                                        textAlignValue = "center";
                                    }
                                }
                                else if(textAlign.Equals(TextAlignEnum.Right))
                                {
                                    if (oldTextAlign.Equals("right"))
                                    {
                                        textAlignValue = string.Empty;
                                    }
                                    else
                                    {
                                        textAlignValue = "right";
                                    }
                                }
                                // The writer is given the same default id, so it finds the
                                // selection's div again before assigning the chosen value.
                                function(default(JSValue), new JSValue(textAlignValue));
                                return true;
                            }else{
                                // Reached when either script did not yield a function object.
                                return false;
                            }
                        }
                    }
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }
        }
    }
}
