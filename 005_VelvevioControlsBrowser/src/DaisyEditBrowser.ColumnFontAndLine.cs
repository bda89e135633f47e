/*
 * Edits the loaded document for column, font and line features by running JavaScript in the
 * browser. Each edit builds a JavaScript function from a source string, gets it back as a
 * JSObject, calls it through dynamic dispatch, and then disposes the wrapper. The column edits
 * hold the manager's write lock for the whole round trip. The font manager switches which
 * stylesheet link comes first for the writing mode, and sets line height as a CSS rule. Line is a
 * figure whose only data is a presence flag, which the line manager pairs with a lock and a
 * visibility switch.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Awesomium.Core;

namespace Velvevio.Controls.Browser
{
    public partial class DaisyEditBrowser : DaisyViewBrowser
    {
        protected partial class ColumnEditManager
        {
            /// <summary>
            /// Clears the class attribute of the section element around the current selection and
            /// returns what the script returns. It returns false if the function object could not
            /// be obtained.
            /// </summary>
            public bool RemoveColm()
            {
                // The write lock keeps other holders of slimLock from changing the document while
                // this script runs.
                this.slimLock.EnterWriteLock();
                try
                {
                    // getCurrentSection starts at the selection's anchor node and walks up through
                    // parentNode until it reaches a section element. If no section lies above the
                    // node, it returns null and nothing is changed.
                    using(dynamic removeSectionClass = (JSObject)this.outer.ExecuteJavascriptWithResult( "new Function('var section = getCurrentSection(null);" +
                        "if(section != null){" +
                        "    if (section.getAttribute(\"class\") != null){" +
                        "        section.removeAttribute(\"class\");" +
                        "    }" +
                        "}" +
                        "return true;" +
                        "function getCurrentSection(node){" +
                        "    if(node == null){" +
                        "        var selection = window.getSelection();" +
                        "        if(selection != null && selection.anchorNode != null){" +
                        "            node = selection.anchorNode;" +
                        "        }" +
                        "    }" +
                        "    do{" +
                        "        if(node.nodeType == Node.ELEMENT_NODE){" +
                        "            if(node.tagName.toLowerCase() == \"section\"){" +
                        "                return node;" +
                        "            }" +
                        "        }" +
                        "        node = node.parentNode;" +
                        "    } while(node != null);" +
                        "    return null;" +
                        "}')"))
                    {
                        if(removeSectionClass != null)
                        {
                            // The script returns true whenever it runs to the end, even if no
                            // section or no class attribute was found.
                            return removeSectionClass();
                        }
                    }
                    return false;
                }
                finally
                {
                    this.slimLock.ExitWriteLock();
                }
            }

            /// <summary>
            /// Marks a column break at the phrase span with the given id. If an earlier phrase span
            /// shares its paragraph, the paragraph is split so that the phrase starts a new
            /// paragraph, and that paragraph gets the class "columnbreak".
            /// </summary>
            public bool BreakColumn(string phraseID)
            {
                this.slimLock.EnterWriteLock();
                try
                {
                    // divedParagraph with before set to true walks back through previous siblings
                    // to the nearest phrase span, which is a span with a non-empty id. It inserts
                    // an empty p right after the current paragraph and moves the phrase and every
                    // later sibling into it. For example, in a paragraph holding spans a, b and c,
                    // breaking at b leaves a in place and moves b and c. The caller then reads
                    // element.parentElement after the move, so the class lands on the new
                    // paragraph. If no earlier phrase exists, or the parent is not a p, nothing
                    // moves and the original parent gets the class.
                    using(dynamic breakColumn = (JSObject)this.outer.ExecuteJavascriptWithResult( "new Function('id','var element = document.getElementById(id);" +
                        "if(element != null){" +
                        "    divedParagraph(element, true);" +
                        "    var parent = element.parentElement;" +
                        "    parent.setAttribute(\"class\", \"columnbreak\");" +
                        "}" +
                        "function divedParagraph(phrase, before){" +
                        "    var endphrase = null;" +
                        "    var startphrase = null;" +
                        "    if(before == true){" +
                        "        startphrase = phrase;" +
                        "        while(phrase.previousSibling != null){" +
                        "            if(isPhraseNode(phrase.previousSibling) == true){" +
                        "                endphrase = phrase.previousSibling;" +
                        "                break;" +
                        "            }else{" +
                        "                phrase = phrase.previousSibling;" +
                        "            }" +
                        "        }" +
                        "    }else{" +
                        "        endphrase = phrase;" +
                        "        while(phrase.nextSibling != null){" +
                        "            if(isPhraseNode(phrase.nextSibling) == true){" +
                        "                startphrase = phrase.nextSibling;" +
                        "                break;" +
                        "            }else{" +
                        "                phrase = phrase.nextSibling;" +
                        "            }" +
                        "        }" +
                        "    }" +
                        "    if(endphrase != null && startphrase != null){" +
                        "        var beforeparag = endphrase.parentNode;" +
                        "        if(beforeparag.nodeType == Node.ELEMENT_NODE && beforeparag.tagName.toLowerCase() == \"p\"){" +
                        "            beforeparag.insertAdjacentHTML(\"afterend\", \"<p/>\");" +
                        "            var afterparag = beforeparag.nextSibling;" +
                        "            var movenode = startphrase.previousSibling;" +
                        "            if(before == false){" +
                        "                movenode = endphrase;" +
                        "            }" +
                        "            while(movenode.nextSibling != null){" +
                        "                var node = movenode.nextSibling;" +
                        "                beforeparag.removeChild(node);" +
                        "                afterparag.appendChild(node);" +
                        "            }" +
                        "            return true;" +
                        "        }" +
                        "    }" +
                        "    return false;" +
                        "}" +
                        "function isPhraseNode(node){" +
                        "    if(node != null && node.nodeType == Node.ELEMENT_NODE){" +
                        "        if(node.tagName.toLowerCase() == \"span\" && node.id != null && 0 < node.id.length){" +
                        "            return true;" +
                        "        }" +
                        "    }" +
                        "    return false;" +
                        "}')"))
                    {
                        if(breakColumn != null)
                        {
                            // The script's return value is ignored, so this method reports true
                            // whether or not the id was found.
                            breakColumn( phraseID );
                        }
                    }
                    return true;
                }
                finally
                {
                    this.slimLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Applies writing mode and line height to the edit browser's document. It writes into the
        /// document's stylesheet links and CSS rules.
        /// </summary>
        protected class FontEditManager : ViewBrowser.FontViewManager
        {
            public FontEditManager(DaisyEditBrowser outer) : base(outer) { }

            /// <summary>
            /// It only acts once the document is ready. Otherwise it skips both the link swap and
            /// the base update.
            /// </summary>
            protected override void UpdateWriteingMode(bool immed)
            {
                if(this.outer.IsDocumentReady == true)
                {
                    switch(this.writeingMode)
                    {
                    case WriteingModeEnum.Horizontal_ltr:
                        // The script sets horizontal only when a "vertical" link comes before any
                        // "horizontal" link. Its swap then exchanges the href, title and class of
                        // the two links, so the horizontal stylesheet comes first. If it is
                        // already first, or either link is missing, nothing changes.
                        using(dynamic swapToHorizontal = (JSObject)this.outer.ExecuteJavascriptWithResult( "new Function('var horizontal = false;" +
                            "var elements = document.getElementsByTagName(\"link\");" +
                            "var verticalElement = null;" +
                            "var horizontalElement = null;" +
                            "for(var i=0; i<elements.length; i++){" +
                            "    if(elements[i].className != null){" +
                            "        if(elements[i].className == \"vertical\"){" +
                            "            verticalElement = elements[i];" +
                            "            if(horizontalElement == null){" +
                            "                horizontal = true;" +
                            "            }" +
                            "        }else if(elements[i].className == \"horizontal\"){" +
                            "            horizontalElement = elements[i];" +
                            "        }" +
                            "    }" +
                            "}" +
                            "if(horizontal == true && verticalElement != null && horizontalElement != null){" +
                            "    verticalElement.setAttribute(\"href\", \"../styles/ebook_style_h.css\");" +
                            "    verticalElement.setAttribute(\"title\", \"横組\");" +
                            "    verticalElement.className = \"horizontal\";" +
                            "    horizontalElement.setAttribute(\"href\", \"../styles/ebook_style_v.css\");" +
                            "    horizontalElement.setAttribute(\"title\", \"縦組\");" +
                            "    horizontalElement.className = \"vertical\";" +
                            "}')"))
                        {
                            if(swapToHorizontal != null)
                            {
                                swapToHorizontal();
                            }
                        }
                        break;
                    case WriteingModeEnum.Vertical:
                        // This is the mirror of the horizontal case. The swap runs only when a
                        // "horizontal" link comes before any "vertical" link, and afterwards the
                        // vertical stylesheet comes first.
                        using(dynamic swapToVertical = (JSObject)this.outer.ExecuteJavascriptWithResult( "new Function('var vertical = false;" +
                            "var elements = document.getElementsByTagName(\"link\");" +
                            "var verticalElement = null;" +
                            "var horizontalElement = null;" +
                            "for(var i=0; i<elements.length; i++){" +
                            "    if(elements[i].className != null){" +
                            "        if(elements[i].className == \"vertical\"){" +
                            "            verticalElement = elements[i];" +
                            "        }else if(elements[i].className == \"horizontal\"){" +
                            "            horizontalElement = elements[i];" +
                            "            if(verticalElement == null){" +
                            "                vertical = true;" +
                            "            }" +
                            "        }" +
                            "    }" +
                            "}" +
                            "if(vertical == true && verticalElement != null && horizontalElement != null){" +
                            "    verticalElement.setAttribute(\"href\", \"../styles/ebook_style_h.css\");" +
                            "    verticalElement.setAttribute(\"title\", \"横組\");" +
                            "    verticalElement.className = \"horizontal\";" +
                            "    horizontalElement.setAttribute(\"href\", \"../styles/ebook_style_v.css\");" +
                            "    horizontalElement.setAttribute(\"title\", \"縦組\");" +
                            "    horizontalElement.className = \"vertical\";" +
                            "}')"))
                        {
                            if(swapToVertical != null)
                            {
                                swapToVertical();
                            }
                        }
                        break;
                    // Right-to-left horizontal mode changes no links here and leaves the work to
                    // the base update.
                    case WriteingModeEnum.Horizontal_rtl:
                        break;
                    }
                    // The base update runs after the link swap for every mode.
                    base.UpdateWriteingMode(immed);
                }
            }

            protected override void UpdateLineHeight(bool immed)
            {
                // Format "d" gives the enum's underlying integer as a decimal string, and 50 is
                // added to it. For example, an underlying value of 100 gives the rule value
                // "150%". The rule targets spans that are direct children of p, td, section, li
                // and div. The immed flag is passed through to the CSS manager.
                int lnheight = int.Parse(Enum.Format(typeof(LineHeightEnum), this.lineHeight, "d")) + 50;
                ((DaisyEditBrowser)outer).cssManager.InsertRule("p > span, td > span, section > span, li > span, div > span", "line-height", string.Format("{0}%", lnheight), immed);
            }
        }

        /// <summary>
        /// A line figure whose only state is LinePresence. A value of 0 means no line, and any
        /// other value means a line is present.
        /// </summary>
        public class Line : Figure
        {
            public Line()
            {
                this.Init();
            }

            /// <summary>
            /// InitSub sets this to 1, so a freshly initialised line counts as present.
            /// </summary>
            public int LinePresence { get; set; }

            /// <summary>
            /// Only a LinePresence of exactly 0 counts as empty. Negative values count as present.
            /// </summary>
            public override Boolean IsEmpty
            {
                get
                {
                    if(this.LinePresence != 0)
                    {
                        return false;
                    }
                    return true;
                }
            }

            protected override void InitSub()
            {
                this.LinePresence = 1;
            }

            /// <summary>
            /// A null source leaves the value unchanged. A non-null source that is not a Line
            /// throws InvalidCastException at the cast.
            /// </summary>
            protected override void SetSub(Figure line)
            {
                if(line != null)
                {
                    this.LinePresence = ((Line)line).LinePresence;
                }
            }

            /// <summary>
            /// A line adds no extra parameters to the list sent to JavaScript.
            /// </summary>
            protected override void GetJSParamSub(List<JSValue> jsvalue)
            {
            }

            /// <summary>
            /// The first value is taken as a string. A null or empty string keeps the current
            /// LinePresence, and text that is not an integer makes int.Parse throw.
            /// </summary>
            protected override void SetJSParamSub(List<object> values)
            {
                if(!string.IsNullOrEmpty((string)values[0]))
                {
                    this.LinePresence = int.Parse((string)values[0]);
                }
            }
        }

        protected partial class LineEditManager : FigureManager, DaisyViewBrowser.IVisibleManager
        {
            /// <summary>
            /// Each manager gets its own lock, created in the constructor.
            /// </summary>
            protected ReaderWriterLockSlim readerWriterLockSlim;
            protected JSObject jsobject;

            public LineEditManager(DaisyEditBrowser outer) : base(outer)
            {
                this.readerWriterLockSlim = new ReaderWriterLockSlim();
            }

            public Boolean IsVisible { get; set; }
        }
    }
}
