/*
 * Strips every decoration from a span of characters in the phrase that holds the current
 * selection, then writes the phrase back. A first script flattens the phrase into one tagged
 * string per character. Each string is wrapped in a DecorationCharacter, and the decorations in
 * the requested range are cleared. ConvertTagString then rebuilds the markup, and a second script
 * replaces the phrase's inner HTML with it. If the phrase sits under an h1 to h6 heading, the
 * second script reports the new caption text back through a bound callback.
 */
using Awesomium.Core;
using System;
using System.Collections.Generic;

namespace Velvevio.Controls.Browser
{
    public partial class ViewBrowser : VelvevioWebControl
    {
        #region DecorationEditManager

        protected partial class DecorationEditManager
        {
            /// <summary>
            /// The offset and length count characters of the phrase's text content, starting at
            /// zero. The method returns true even when no phrase is found.
            /// </summary>
            public bool DeleteAllDecoration(int offset, int length)
            {
                // The script finds the nearest ancestor span with a non-empty id, starting from
                // the selection's anchor node. For each character it returns the character
                // followed by one bracket per enclosing element below that span. A bracket has the
                // form "[name,class,'style']". For example, "a" inside <b class="x"
                // style="color:red"> yields "a[b,x,'color:red']". A ruby element gets the running
                // node counter instead of a style. If no phrase is found, the script returns null.
                using (dynamic decorationFunction = (JSObject)outer.ExecuteJavascriptWithResult("new Function('id','var phrase;if(id == undefined){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}if(phrase != null){var nodeindex = new Array(1);nodeindex[0] = 0;return parceDecoration(phrase, \"\", false, nodeindex);}return null;function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function parceDecoration(node, decoration, parce, nodeindex){var result = new Array();nodeindex[0]++;if(node.nodeType != Node.TEXT_NODE){if(parce == true){if(node.nodeType == Node.ELEMENT_NODE){decoration += \"[\" + node.localName + \",\";if(node.className != null){decoration += node.className;}decoration += \",\";if(node.tagName.toLowerCase() == \"ruby\"){decoration += nodeindex;}else if(node.hasAttribute(\"style\") == true){decoration += \"\\'\";decoration += node.getAttribute(\"style\");decoration += \"\\'\";}decoration += \"]\";}else{decoration += \"[\" + node.localName + \",,]\";}}if(node.hasChildNodes() == true){for(var i=0; i<node.childNodes.length; i++){result = result.concat(parceDecoration(node.childNodes[i], decoration, true, nodeindex));}}}else{for(var i=0; i<node.textContent.length; i++){result.push(node.textContent.charAt(i) + decoration);}}return result;}')"))
                {
                    // Passing an undefined id makes the script use the selected phrase rather than
                    // look one up by id.
                    dynamic tags = decorationFunction(new JSValue());
                    if (tags != null)
                    {
                        List<DecorationCharacter> characters = new List<DecorationCharacter>();
                        for (int i = 0; i < tags.Length; i++)
                        {
                            characters.Add(new DecorationCharacter(tags[i]));
                        }

                        // The range is clipped to the characters that exist. With offset 2, length
                        // 5 and 4 characters, only indexes 2 and 3 are cleared.
                        for (int i = offset; (i < offset + length && i < characters.Count); i++)
                        {
                            // Every enum value is visited, so grouped kinds such as the four
                            // underline styles call the same delete method once per value.
                            foreach (DecorationEnum type in Enum.GetValues(typeof(DecorationEnum)))
                            {
                                switch (type)
                                {
                                    // 下線
                                    case DecorationEnum.UnderLineSolid:
                                    case DecorationEnum.UnderLineDotted:
                                    case DecorationEnum.UnderLineDashed:
                                    case DecorationEnum.UnderLineDouble:
                                        characters[i].DeleteUnderLine();
                                        break;
                                    // 傍点
                                    case DecorationEnum.EmphasisDot:
                                    case DecorationEnum.EmphasisCircle:
                                    case DecorationEnum.EmphasisSesame:
                                    case DecorationEnum.EmphasisDoubleCircle:
                                    case DecorationEnum.EmphasisTriangle:
                                        characters[i].DeleteEmphasis();
                                        break;
                                    // 文字色
                                    case DecorationEnum.FontColor:
                                        characters[i].DeleteFontColor();
                                        break;
                                    default:
                                        // Any other kind is removed by the element name and class
                                        // taken from its attributes.
                                        characters[i].DeleteDecoration(NameAttribute.GetName(type), ClazzAttribute.GetClazz(type), string.Empty);
                                        break;
                                }
                            }
                        }

                        // The runtime type name becomes the JavaScript global the replace script
                        // tests for and calls as window.{0}.
                        string globalName = GetType().Name;
                        using (JSObject globalObject = (JSObject)outer.CreateGlobalJavascriptObject(globalName))
                        {
                            using (dynamic replaceFunction = (JSObject)outer.ExecuteJavascriptWithResult(Func.SetCallbackObject("new Function('id','text', 'var phrase;if(id == undefined){phrase = getCurrentPhrase();}else{phrase = document.getElementById(id);}if(phrase != null){phrase.innerHTML = text;if(window.{0} && isHeadingPhrase(phrase) == true){{0}.editCaption(phrase.id, getNonRubyText(phrase));}}function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function isHeadingPhrase(node){if(node == null){node = getCurrentPhrase();if(node == null){return false;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}node = node.parentNode;} while(node != null);return false;}function getNonRubyText(node){if(node.nodeType == Node.ELEMENT_NODE){var ruby = document.createElement(\"span\");ruby.innerHTML = node.innerHTML;var rts = ruby.getElementsByTagName(\"rt\");for(var i = 0; i < rts.length; i++){rts[i].textContent = \"\";}return ruby.textContent;}else{return null;}}')", globalName)))
                            {
                                if (globalObject != null)
                                {
                                    // The callback is bound before the replace script runs,
                                    // because that script calls editCaption synchronously when the
                                    // phrase is a heading.
                                    globalObject.Bind("editCaption", true, outer.OnEditCaption);
                                }
                                if (replaceFunction != null)
                                {
                                    // The caption sent to editCaption is the phrase text with ruby
                                    // rt readings blanked out.
                                    replaceFunction(new JSValue(), DecorationCharacter.ConvertTagString(characters));
                                }
                                // Runs after the replacement whether or not the phrase was a
                                // heading.
                                outer.SendEditCaption();
                            }
                        }
                    }
                    return true;
                }
            }
        }

        #endregion
    }
}
