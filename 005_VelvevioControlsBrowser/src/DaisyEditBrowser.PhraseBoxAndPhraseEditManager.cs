/*
 * Keeps border colours for CSS selectors and runs JavaScript that edits phrase spans in the page
 * shown by DaisyEditBrowser. BoxColor holds one selector and its colour, and builds the CSS border
 * value from that colour. BoxColorFactory keeps these entries. PhraseBoxViewManager writes a
 * border rule and a margin rule for every entry through the outer browser's cssManager, then has
 * fontManager update. PhraseEditManager builds JavaScript functions with `new Function`, calls
 * them through Awesomium with JSValue arguments, and reads back a span id array or a boolean. Each
 * manager guards its work with its own ReaderWriterLockSlim.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;

using Awesomium.Core;
using Awesomium.Windows.Forms;

namespace Velvevio.Controls.Browser
{
	/// <summary>
	/// DAISY編集対応ViewBrowser
	/// </summary>
	public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        /// <summary>
        /// 枠線指定色
        /// </summary>
        protected class BoxColor : ViewBrowser.IFactoryItem
        {
            /// <summary>
            /// Every string starts empty rather than null, so SelectorStyle and CheckParams can
            /// call string members before anything is assigned. The StringBuilder exists from the
            /// start, so ColorStyle can test its Length at once.
            /// </summary>
            public BoxColor()
            {
                Name = string.Empty;
                Clazz = string.Empty;
                color = Color.Empty;
                colorStyle = new StringBuilder();
            }

            // @Name
            public string Name
            {
                get;
                set;
            }

            // @Clazz
            public string Clazz
            {
                get;
                set;
            }

            /// <summary>
            /// 枠線の色
            /// </summary>
            protected Color color;

            /// <summary>
            /// 枠線の色
            /// </summary>
            public Color Color
            {
                get
                {
                    return color;
                }
                set
                {
                    // The cached CSS text is cleared only when the colour really changes. The next
                    // ColorStyle read then rebuilds it from the new colour. Setting the same
                    // colour keeps the cached text.
                    if (color != value)
                    {
                        color = value;
                        colorStyle.Clear();
                    }
                }
            }

            /// <summary>
            /// セレクター指定
            /// </summary>
            public string SelectorStyle
            {
                get
                {
                    // Builds a CSS selector from the element name and an optional class. For
                    // example, Name "span" with Clazz "x" gives "span.x". With an empty Clazz,
                    // only "span" is returned.
                    if (string.IsNullOrEmpty(Clazz))
                    {
                        return Name;
                    }
                    return string.Format("{0}.{1}", Name, Clazz);
                }
            }

            /// <summary>
            /// 枠線のスタイル(CSSスタイル)
            /// </summary>
            protected StringBuilder colorStyle;

            /// <summary>
            /// 枠線のスタイル(CSSスタイル)
            /// </summary>
            public string ColorStyle
            {
                get
                {
                    // Builds the border value lazily and caches it until Color changes. For
                    // example, Color.Red has ToArgb 0xFFFF0000, which "X8" formats as "FFFF0000".
                    // Substring(2) drops the alpha pair, giving "solid 2px #FF0000". When the
                    // colour is Color.Empty, nothing is appended and an empty string is returned.
                    if (colorStyle.Length == 0 && color != Color.Empty)
                    {
                        colorStyle.Append("solid 2px");
                        colorStyle.Append(" #");
                        colorStyle.Append(color.ToArgb().ToString("X8").Substring(2));
                    }
                    return colorStyle.ToString();
                }
            }

            /// <summary>
            /// Matches an entry by its first two parameters, name and class, using ordinal string
            /// equality. Any further parameters are ignored. Null or fewer than two parameters
            /// never match.
            /// </summary>
            public bool CheckParams(params string[] param)
            {
                if (param == null || param.Length < 2)
                {
                    return false;
                }
                if (Name.Equals(param[0]) && Clazz.Equals(param[1]))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 枠線指定色リスト
        /// </summary>
        protected class BoxColorFactory : ViewBrowser.AbstractFactory<BoxColor>
        {
            protected override ICollection<BoxColor> CollectionFactory()
            {
                return new List<BoxColor>();
            }

            /// <summary>
            /// Creates an entry from parameters ordered name then class, and adds it to the base
            /// class's collection before returning it. Null or empty parameters return null and add
            /// nothing.
            /// </summary>
            protected override ViewBrowser.IFactoryItem ItemFactory(params string[] param)
            {
                if (param == null || param.Length == 0)
                {
                    return null;
                }
                BoxColor box = new BoxColor()
                {
                    Name = param[0],
                    Clazz = param[1],
                };
                collection.Add(box);
                return box;
            }
        }

        /// <summary>
        /// 枠付き管理クラス
        /// </summary>
        protected class PhraseBoxViewManager : DaisyViewBrowser.AbstractVisibleManager
        {
            /// <summary>
            /// The lock allows recursion because SetPhraseBox calls Update while it still holds the
            /// write lock. Update then enters the write lock again, and a non-recursive lock would
            /// throw LockRecursionException there. Boxes start hidden.
            /// </summary>
            public PhraseBoxViewManager(DaisyEditBrowser outer)
                : base(outer)
            {
                isVisible = false;
                slimLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
                factory = new DaisyEditBrowser.BoxColorFactory();
            }

            /// <summary>
            /// 枠線指定色リスト
            /// </summary>
            protected DaisyEditBrowser.BoxColorFactory factory;

            /// <summary>
            /// 同期用Lockスリム
            /// </summary>
            protected ReaderWriterLockSlim slimLock;

            /// <summary>
            /// Rewrites the border and margin rules of every registered selector. When visible, the
            /// border uses the entry's ColorStyle. When hidden, it keeps the same "solid 2px" width
            /// but uses the browser's BackColor. Only the colour differs between the two states. A
            /// plain "p" selector gets margin "0em", and every other selector gets "auto 0.15em".
            /// Font rules are refreshed at the end with the same immed flag.
            /// </summary>
            public override void Update(bool immed)
            {
                slimLock.EnterWriteLock();
                try
                {
                    var daisyEditBrowser = outer as DaisyEditBrowser;

                    if (isVisible == true)
                    {
                        foreach (DaisyEditBrowser.BoxColor box in factory.Iterator())
                        {
                            if (box.SelectorStyle != "p")
                            {
                                // An entry whose Color is Color.Empty passes an empty border value
                                // here, because ColorStyle returns "" in that case.
                                daisyEditBrowser.cssManager.InsertRule(box.SelectorStyle, "border", box.ColorStyle, false);
                                daisyEditBrowser.cssManager.InsertRule(box.SelectorStyle, "margin", "auto 0.15em", immed);
                            }
                            else
                            {
                                daisyEditBrowser.cssManager.InsertRule(box.SelectorStyle, "border", box.ColorStyle, false);
                                daisyEditBrowser.cssManager.InsertRule(box.SelectorStyle, "margin", "0em", immed);
                            }
                        }
                    }
                    else
                    {
                        foreach (DaisyEditBrowser.BoxColor box in factory.Iterator())
                        {
                            // ColorTranslator.ToHtml turns BackColor into an HTML colour string.
                            // It is computed inside the loop but has the same value for every
                            // entry.
                            string color = ColorTranslator.ToHtml(daisyEditBrowser.BackColor);
                            if (box.SelectorStyle != "p")
                            {
                                daisyEditBrowser.cssManager.InsertRule(box.SelectorStyle, "border", "solid 2px " + color, false);
                                daisyEditBrowser.cssManager.InsertRule(box.SelectorStyle, "margin", "auto 0.15em", immed);
                            }
                            else
                            {
                                // Unlike the other branches, here the border rule for "p" passes
                                // immed as well as the margin rule.
                                daisyEditBrowser.cssManager.InsertRule(box.SelectorStyle, "border", "solid 2px " + color, immed);
                                daisyEditBrowser.cssManager.InsertRule(box.SelectorStyle, "margin", "0em", immed);
                            }
                        }
                    }
                    (outer as DaisyEditBrowser).fontManager.Update(immed);
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Looks up or makes the entry for name and class, and reapplies the CSS immediately
            /// only when the colour differs. Setting an unchanged colour does not touch the page.
            /// The method returns true on every path that does not throw.
            /// </summary>
            public bool SetPhraseBox(string name, string clazz, Color color)
            {
                slimLock.EnterWriteLock();
                try
                {
                    var box = factory.Factory(name, clazz) as DaisyEditBrowser.BoxColor;
                    if (box.Color != color)
                    {
                        box.Color = color;
                        Update(true);
                    }
                    return true;
                }
                finally
                {
                    slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Returns the stored colour under a read lock. An entry whose colour was never set
            /// returns Color.Empty, which is the constructor default.
            /// </summary>
            public Color GetPhraseBox(string name, string clazz)
            {
                slimLock.EnterReadLock();
                try
                {
                    var box = factory.Factory(name, clazz) as DaisyEditBrowser.BoxColor;
                    return box.Color;
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// フレーズ編集クラス
        /// </summary>
        protected partial class PhraseEditManager
        {
            /// <summary>
            /// This lock does not allow recursion. The methods here do not call one another while
            /// holding it.
            /// </summary>
            public PhraseEditManager(DaisyEditBrowser outer)
            {
                this.outer = outer;
                slimLock = new ReaderWriterLockSlim();
            }

            protected DaisyEditBrowser outer;

            /// <summary>
            /// 同期用Lockスリム
            /// </summary>
            protected ReaderWriterLockSlim slimLock;

            /// <summary>
            /// The script string evaluates to a function object. Calling result() runs it in the
            /// page and returns the ids of every span with a non-empty id, in document order. The
            /// JavaScript array comes back as object[], and each element is cast to string. A page
            /// without such spans gives an empty array.
            /// </summary>
            public string[] GetPhrase()
            {
                slimLock.EnterReadLock();
                try
                {
                    string cmd = "new Function('return getAllPhraseId();function getAllPhraseId(){var elements = document.getElementsByTagName(\"span\");var ids = new Array();for(var i=0; i<elements.length; i++){if(elements[i].id != null && 0 < elements[i].id.length){ids.push(elements[i].id);}}return ids;}')";
                    dynamic result = (JSObject)outer.ExecuteJavascriptWithResult(cmd);
                    using (result)
                    {
                        var list = new List<String>(Array.ConvertAll((object[])result(), delegate(object value) 
                        {
                            return (string)value;
                        }));
                        return list.ToArray();
                    }
                }
                finally
                {
                    slimLock.ExitReadLock();
                }
            }

            /// <summary>
            /// Returns false for an empty id or value before any script runs. The value becomes the
            /// new span's innerHTML, so it is treated as markup, not plain text. A script failure
            /// is caught and also yields false.
            /// </summary>
            public bool AddPhrase(string newId, string value)
            {
                slimLock.EnterWriteLock();
                try
                {
                    if (string.IsNullOrEmpty(newId) || string.IsNullOrEmpty(value))
                    {
                        return false;
                    }
                    // The new span is appended at the first match of three places. First is the
                    // nearest td above the selection anchor. Next is the first div in the
                    // outermost figure above the anchor, if its style attribute contains
                    // "border-". Last is the nearest section, with the span wrapped in a p. The
                    // figure walk keeps overwriting its result while climbing, so the outermost
                    // figure wins. If none is found, the script returns false.
                    string cmd = "new Function('newid','value','var add = document.createElement(\"span\");add.id = newid;add.innerHTML = value;var cell = getCurrentCell(null);if(cell != null){cell.insertAdjacentHTML(\"beforeend\", add.outerHTML);return true;}else{var box = getCurrentBox();if(box != null){box.insertAdjacentHTML(\"beforeend\", add.outerHTML);return true;}else{var section = getCurrentSection(null);if(section != null){section.insertAdjacentHTML(\"beforeend\", \"<p>\" + add.outerHTML + \"<\\\\/p>\");return true;}}}return false;function getCurrentCell(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\"){return node;}}node = node.parentNode;} while(node != null);return null;}function getCurrentSection(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"section\"){return node;}}node = node.parentNode;} while(node != null);return null;}function getCurrentBox(){var figure = getFirstFigure(null);if(figure == null){return null;}else{var elements = figure.getElementsByTagName(\"div\");if(elements[0] != null && elements[0].getAttribute(\"style\") != null && elements[0].getAttribute(\"style\").indexOf(\"border-\") >= 0){return elements[0];}}return null;function getFirstFigure(node){var figueNode = null;if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){figueNode = node;}}node = node.parentNode;} while(node != null);return figueNode;}}')";
                    dynamic result = (JSObject)outer.ExecuteJavascriptWithResult(cmd);
                    using (result)
                    {
                        // Arguments are passed in the function's parameter order: newid, then
                        // value.
                        dynamic ret = result(new JSValue(newId), new JSValue(value));
                        // Only a JavaScript true counts as success; any other return value falls
                        // through to false.
                        if (ret == true)
                        {
                            return true;
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // Releases the lock on every path, including the early false return and
                    // swallowed exceptions.
                    slimLock.ExitWriteLock();
                }
                return false;
            }

            /// <summary>
            /// Inserts a new span with id newId and HTML value ahead of the phrase named by
            /// insertId. It returns false when any argument is empty, when the script finds no
            /// place, or when the script throws.
            /// </summary>
            public bool InsertPhrase(string insertId, string newId, string value)
            {
                slimLock.EnterWriteLock();
                try
                {
                    if (string.IsNullOrEmpty(insertId) || string.IsNullOrEmpty(newId) || string.IsNullOrEmpty(value))
                    {
                        return false;
                    }
                    // With no id-bearing span around the caret, the script works inside the
                    // nearest td. If the td has no spans, it prepends. Otherwise it inserts before
                    // the span whose id is insertid, or appends if none matches. With no td, it
                    // returns false. With a phrase at the caret and a found element: inside an li,
                    // a new li goes before the element's parent. A span with epub:type, when the
                    // caret phrase is not within a pagebreak, help or noteref span, goes before it
                    // if a td or div encloses it. Otherwise only its immediate previous sibling is
                    // checked: a p gets the span appended, anything else gets a p-wrapped span
                    // before the element. Any other element simply gets the span before it.
                    string cmd = "new Function('insertid','newid','value','var insert = document.createElement(\"span\");insert.id = newid;insert.innerHTML = value;var phrase = getCurrentPhrase();if(phrase == null){var cell = getCurrentCell(null);if(cell != null){var children = cell.getElementsByTagName(\"span\");if(children == null || children.length == 0){cell.insertAdjacentHTML(\"afterbegin\", insert.outerHTML);return true;}else{for(var i=0; i<children.length; i++){if(children[i].id == insertid){children[i].insertAdjacentHTML(\"beforebegin\", insert.outerHTML);return true;}}cell.insertAdjacentHTML(\"beforeend\", insert.outerHTML);return true;}}}else{var elem = document.getElementById(insertid);var previouselem = null;if(elem != null){if(isListPhrase(elem) == true){elem.parentNode.insertAdjacentHTML(\"beforebegin\", \"<li>\" + insert.outerHTML + \"</li>\");return true;}else if(isSkippableNode(elem) == true && isInnerParagraphSkipPhrase(phrase) == false){var parent = null;parent = getCurrentFrame(elem);if(parent != null){elem.insertAdjacentHTML(\"beforebegin\", insert.outerHTML);return true;}else{previouselem = elem;while(previouselem.previousSibling != null){previouselem = previouselem.previousSibling;if(isParagraphNode(previouselem) == true){previouselem.insertAdjacentHTML(\"beforeend\", insert.outerHTML);return true;}else{elem.insertAdjacentHTML(\"beforebegin\", \"<p>\" + insert.outerHTML + \"</p>\");return true;}}}return false;}else{elem.insertAdjacentHTML(\"beforebegin\", insert.outerHTML);return true;}}}return false;function getCurrentCell(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\"){return node;}}node = node.parentNode;} while(node != null);return null;}function getCurrentPhrase(){return getAnchorPhrase();}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function isSkippableNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.getAttribute(\"epub:type\") != null){return true;}}return false;}function isInnerParagraphSkipPhrase(node){if(node == null){node = getCurrentPhrase();}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"span\" && node.getAttribute(\"epub:type\") != null){if(node.getAttribute(\"epub:type\") == \"pagebreak\" || node.getAttribute(\"epub:type\") == \"help\" || node.getAttribute(\"epub:type\") == \"noteref\"){return true;}else{return false;}}}node = node.parentNode;} while(node != null);return false;}function isParagraphNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"p\"){return true;}}return false;}function isHeadingNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}return false;}function isFigureNode(node){if(node != null && node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"figure\"){return true;}}return false;}function isListPhrase(node){if(node == null){node = getCurrentPhrase();}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"li\"){return true;}}node = node.parentNode;} while(node != null);return false;}function getCurrentFrame(node){if(node == null){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){node = selection.anchorNode;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \"td\" || node.tagName.toLowerCase() == \"div\"){return node;}}node = node.parentNode;} while(node != null);return null;}')";
                    dynamic result = (JSObject)outer.ExecuteJavascriptWithResult(cmd);
                    using (result)
                    {
                        // Arguments follow the function's parameter order: insertid, newid, value.
                        dynamic ret = result(new JSValue(insertId), new JSValue(newId), new JSValue(value));
                        if (ret == true)
                        {
                            return true;
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // Releases the lock on every path, including the early false return and
                    // swallowed exceptions.
                    slimLock.ExitWriteLock();
                }
                return false;
            }
        }
    }
}
