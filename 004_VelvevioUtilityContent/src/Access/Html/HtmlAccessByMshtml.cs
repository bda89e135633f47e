/*
 * Wraps the MSHTML COM document object behind the IVelvevioAccess calls for finding elements and
 * moving between them. Load creates an empty parent HTMLDocument and asks it to create a second
 * document from the given path. It then pumps the Windows Forms message loop until that document
 * reports complete, and keeps it in htmlDocument, which every lookup reads. Load must therefore
 * succeed before the element, attribute and value calls are used. Nodes are handed out as plain
 * objects and accepted back as input, and every method that works on the document or its nodes
 * holds the write lock of one ReaderWriterLockSlim, so these calls run one at a time.
 */
namespace Velvevio.Utility.Content.Access.Html {
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Web;
    using Ionic.Zip;
    using mshtml;

    /// <summary>
    /// Holds at most one loaded document at a time, and Path names the source it came from.
    /// </summary>
    public class HtmlAccessByMshtml : IVelvevioAccess {
        /// <summary>
        /// The four style patterns use a lookbehind anchored at the string start that allows no
        /// '&gt;', so in outerHTML they only match inside the element's own opening tag. The
        /// negative lookbehind rejects longer names such as MAX-WIDTH or LINE-HEIGHT. They match
        /// upper-case property names only. The plain height and width patterns match only an
        /// unquoted number such as width=120.
        /// </summary>
        public HtmlAccessByMshtml() {
            this.rwlock             = new System.Threading.ReaderWriterLockSlim();
            this.IsHtmlText         = false;
            this.regexHeight        = new Regex(@"height\s*=\s*[0-9]+");
            this.regexWidth         = new Regex(@"width\s*=\s*[0-9]+");
            this.regexStyleHeight   = new Regex(@"(?<=^[^>]*)(?<![-\w])HEIGHT:\s*[0-9]+px");
            this.regexStyleWidth    = new Regex(@"(?<=^[^>]*)(?<![-\w])WIDTH:\s*[0-9]+px");
            this.regexStyleHeightPer= new Regex(@"(?<=^[^>]*)(?<![-\w])HEIGHT:\s*[0-9]+%");
            this.regexStyleWidthPer = new Regex(@"(?<=^[^>]*)(?<![-\w])WIDTH:\s*[0-9]+%");
        }

        public string Path { get; protected set; }

        /// <summary>
        /// Chooses what GetValue returns: raw innerHTML when true, or text with ruby readings and
        /// tags removed when false, which is the default set in the constructor.
        /// </summary>
        public bool IsHtmlText { get; set; }

        /// <summary>
        /// Returns false only for a null or empty path. A path equal to the current Path, compared
        /// ignoring case, returns true without loading again.
        /// </summary>
        public bool Load(string path) {
            this.rwlock.EnterWriteLock();
            try {
                if (!string.IsNullOrEmpty(path)) {
                    if (!path.Equals(this.Path, StringComparison.OrdinalIgnoreCase)) {
                        // HTMLDocument is the coclass of CLSID 25336920-03F9-11CF-8FD0-00AA00686F13; mono has
                        // no COM activation by CLSID, so the class is named directly.
                        var   type = typeof(HTMLDocument);
                        int   loop = 0;
                        int   attempts = 5;

                        for ( ; loop < attempts; loop++) {
                            try {
                                // Path is assigned only after loading succeeds, so a failed load
                                // is attempted again on the next call.
                                this.parentDocument = (HTMLDocument)Activator.CreateInstance(type);
                                this.parentDocument.write(new object[] { @"<html></html>" });
                                this.parentDocument.close();

                                IHTMLDocument2 doc = ((IHTMLDocument4)this.parentDocument).createDocumentFromUrl(path, "null");
                                // The document loads asynchronously, so DoEvents keeps the calling
                                // thread's message loop running until readyState is "complete".
                                // The wait has no time limit and happens while the write lock is
                                // held.
                                while (doc.readyState != @"complete")
                                    System.Windows.Forms.Application.DoEvents();

                                this.htmlDocument = (HTMLDocument)doc;
                                this.Path = path;
                                break;
                            }
                            catch (COMException ex) {
                                // With attempts = 5, a COMException on loops 0 to 3 is swallowed
                                // and a fresh parent document is tried. On loop 4 the test 5 - 1
                                // <= 4 holds, so the exception propagates after the finally block
                                // releases the lock.
                                if (attempts - 1 <= loop)
                                    throw ex;
                            }
                        }
                    }
                    return true;
                }
                return false;
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        public bool Load(string path, System.IO.FileMode mode) {
            return this.Load(path);
        }

        /// <summary>
        /// The save flag is not used. Both documents are dropped and Path is reset to empty, so a
        /// later Load of the same path loads it again.
        /// </summary>
        public void Close(bool save) {
            this.rwlock.EnterWriteLock();
            try {
                if (this.htmlDocument != null)
                    this.htmlDocument.close();
                this.htmlDocument = null;
                this.parentDocument = null;
                this.Path = string.Empty;
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Needs a loaded document. After Close, htmlDocument is null and this call throws a
        /// NullReferenceException.
        /// </summary>
        public object GetElement(string id) {
            this.rwlock.EnterWriteLock();
            try {
                return this.htmlDocument.getElementById(id);
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Copies the collection returned by getElementsByTagName into an array, so the returned
        /// set of elements stays fixed even if the document changes afterwards.
        /// </summary>
        public object[] GetElements(string name) {
            this.rwlock.EnterWriteLock();
            try {
                var elements = new List<IHTMLElement>();
                var nodes = this.htmlDocument.getElementsByTagName(name);
                foreach (IHTMLElement element in nodes) {
                    elements.Add(element);
                }
                return elements.ToArray();
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        public object[] GetElements(string name, string id) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Scans every element in document.all. IsMatch finds substrings unless the pattern is
        /// anchored, so the pattern "H" also keeps TH and HTML elements.
        /// </summary>
        public object[] GetElements(Regex regex) {
            this.rwlock.EnterWriteLock();
            try {
                var elements = new List<IHTMLElement>();
                var elementNodes = this.htmlDocument.all;
                foreach (IHTMLElement node in elementNodes) {
                    if (regex.IsMatch(node.tagName))
                        elements.Add(node);
                }
                return elements.ToArray();
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns the next sibling node, which may be a text or comment node rather than an
        /// element. Input that is not a node gives null, and the other single-node moves below
        /// behave the same way.
        /// </summary>
        public object GetNextElement(object obj) {
            this.rwlock.EnterWriteLock();
            try {
                if (obj is IHTMLDOMNode)
                    return ((IHTMLDOMNode)obj).nextSibling;

                return null;
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        public object GetPrevElement(object obj) {
            this.rwlock.EnterWriteLock();
            try {
                if (obj is IHTMLDOMNode)
                    return ((IHTMLDOMNode)obj).previousSibling;

                return null;
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        public object[] GetChildElements(object obj, string name) {
            this.rwlock.EnterWriteLock();
            try {
                if (obj is IHTMLDOMNode) {
                    var node = (IHTMLDOMNode)obj;
                    var childNodes = new List<IHTMLElement>();
                    // Only element children are returned, filtered by tag name when name is given.
                    IHTMLDOMChildrenCollection children = (IHTMLDOMChildrenCollection)node.childNodes;
                    foreach (object child in children) {
                        var ele = child as IHTMLElement;
                        // Tag names compare ignoring case, so "p" and "P" select the same
                        // children.
                        if (ele != null && (string.IsNullOrEmpty(name) || name.Equals(ele.tagName, StringComparison.OrdinalIgnoreCase)))
                            childNodes.Add(ele);
                    }
                    return childNodes.ToArray();
                }

                // A non-node argument gives null, while a node without matching children gives an
                // empty array.
                return null;
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        public object GetFirstChildElement(object obj) {
            this.rwlock.EnterWriteLock();
            try {
                if (obj is IHTMLDOMNode)
                    return ((IHTMLDOMNode)obj).firstChild;

                return null;
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        public object GetLastChildElement(object obj) {
            this.rwlock.EnterWriteLock();
            try {
                if (obj is IHTMLDOMNode)
                    return ((IHTMLDOMNode)obj).lastChild;

                return null;
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        public object GetParentElement(object obj) {
            this.rwlock.EnterWriteLock();
            try {
                if (obj is IHTMLDOMNode)
                    return ((IHTMLDOMNode)obj).parentNode;

                return null;
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Width and height are read from markup rather than through getAttribute. Each tries the
        /// px style value, then the percent style value, then the plain attribute, and stops at the
        /// first non-empty result. For style="WIDTH: 120px" the first pattern matches "WIDTH:
        /// 120px" and the helper leaves "120px". For width=80 with no style width it leaves "80".
        /// </summary>
        public string GetAttribute(object obj, string name) {
            this.rwlock.EnterWriteLock();
            try {
                if (obj is IHTMLElement) {
                    var ele = (IHTMLElement)obj;
                    string value = string.Empty;
                    if (name.Equals("width", StringComparison.OrdinalIgnoreCase)) {
                        value = this.GetAttribute(this.regexStyleWidth, @"WIDTH:", ele.outerHTML);
                        if (string.IsNullOrEmpty(value)) {
                            value = this.GetAttribute(this.regexStyleWidthPer, @"WIDTH:", ele.outerHTML);
                            if (string.IsNullOrEmpty(value)) {
                                value = this.GetAttribute(this.regexWidth, name, ele.outerHTML);
                            }
                        }
                    }
                    else if (name.Equals("height", StringComparison.OrdinalIgnoreCase)) {
                        value = this.GetAttribute(this.regexStyleHeight, @"HEIGHT:", ele.outerHTML);
                        if (string.IsNullOrEmpty(value)) {
                            value = this.GetAttribute(this.regexStyleHeightPer, @"HEIGHT:", ele.outerHTML);
                            if (string.IsNullOrEmpty(value)) {
                                value = this.GetAttribute(this.regexHeight, name, ele.outerHTML);
                            }
                        }
                    }
                    else if (name.Equals("epub:type", StringComparison.OrdinalIgnoreCase)) {
                        // The lazy capture stops at the first closing quote. From
                        // epub:type="chapter", the helper leaves "chapter" with quotes, and the
                        // quotes are then removed.
                        value = this.GetAttribute(new Regex(@"epub:type=""(.*?)"""), name, ele.outerHTML);
                        if (!string.IsNullOrEmpty(value)) {
                            value = value.Replace(@"""", string.Empty);
                        }
                    }
                    else if (name.Equals("style", StringComparison.OrdinalIgnoreCase)) {
                        // The MARGIN value is split on spaces. "1px 2px 3px 4px" has four parts,
                        // taken in CSS order top, right, bottom, left and written as separate
                        // properties. Any other count, such as "0px auto", keeps only the first
                        // part, giving "margin: 0px;".
                        if (ele.tagName.ToLower().Equals(@"figure")) {              // figure
                            string figure = this.GetAttribute(new Regex(@"MARGIN:(\s*\w*)*"), @"MARGIN:", ele.outerHTML);
                            if (!string.IsNullOrEmpty(figure)) {
                                string[] arrayFigure = figure.Split(' ');
                                if (arrayFigure.Length == 4) {
                                        figure = @"margin-top: " + arrayFigure[0]
                                                    + @"; margin-bottom: " + arrayFigure[2]
                                                    + @"; margin-right: " + arrayFigure[1]
                                                    + @"; margin-left: " + arrayFigure[3] + ";";
                                }
                                else
                                    figure = @"margin: " + arrayFigure[0] + ";";
                                value += figure;
                            }
                            // FLOAT is appended whether or not a margin was found. With neither
                            // present, the value stays empty.
                            figure = this.GetAttribute(new Regex(@"FLOAT:\s*\w*"), @"FLOAT:", ele.outerHTML);
                            if (!string.IsNullOrEmpty(figure)) {
                                figure = @" float: " + figure + ";";
                            }
                            value += figure;
                        }
                        else if (ele.tagName.ToLower().Equals(@"table")) {        // table
                            // BORDER-COLLAPSE is only looked for when TABLE-LAYOUT is present.
                            string table = this.GetAttribute(new Regex(@"TABLE-LAYOUT:(\s*\w*)*"), @"TABLE-LAYOUT:", ele.outerHTML);
                            if (!string.IsNullOrEmpty(table)) {
                                table = @"table-layout: " + table + ";";
                                value += table;
                                table = this.GetAttribute(new Regex(@"BORDER-COLLAPSE:\s*\w*"), @"BORDER-COLLAPSE:", ele.outerHTML);
                                if (!string.IsNullOrEmpty(table)) {
                                    table = @" border-collapse: " + table + ";";
                                }
                                value += table;
                            }
                        }
                        else if (ele.tagName.ToLower().Equals(@"td")) {         // td
                            // From a BORDER-TOP value such as "1px solid", only the width "1px" is
                            // kept, and the style is always written as solid with initial colour
                            // and image. PADDING-TOP is only read after a border is found and is
                            // written as the padding shorthand. TEXT-ALIGN is appended in either
                            // case.
                            string td = this.GetAttribute(new Regex(@"BORDER-TOP:(\s*\w*)*"), @"BORDER-TOP:", ele.outerHTML);
                            if (!string.IsNullOrEmpty(td)) {
                                td = @"border-width: " + td.Replace(@" solid", string.Empty) + @";";
                                value = td;
                                value += @" border-style: solid;";
                                value += @" border-color: initial; border-image: initial;";
                                td = this.GetAttribute(new Regex(@"PADDING-TOP:(\s*\w*)*"), @"PADDING-TOP:", ele.outerHTML);
                                if (!string.IsNullOrEmpty(td)) {
                                    td = @" padding: " + td + @";";
                                }
                                value += td;
                            }
                            td = this.GetAttribute(new Regex(@"TEXT-ALIGN:(\s*\w*)*"), @"TEXT-ALIGN:", ele.outerHTML);
                            if (!string.IsNullOrEmpty(td)) {
                                value = value + @" text-align: " + td + @";";
                            }
                        }
                        else if (ele.tagName.ToLower().Equals(@"div")) {          // div
                            // This pattern also accepts parentheses and commas, so "1px solid
                            // rgb(0,0,0)" is captured whole. Each space-separated part counts as a
                            // width if it contains "px", a colour if it contains "rgb", and a
                            // style otherwise. The result starts with a space.
                            string div = this.GetAttribute(new Regex(@"BORDER-TOP:(\s*\w*\(*\,*\)*)*"), @"BORDER-TOP:", ele.outerHTML);
                            if (!string.IsNullOrEmpty(div)) {
                                foreach (string strDiv in div.Split(' ')) {
                                    if (0 <= strDiv.IndexOf(@"px")) {
                                        value = value + @" border-width: " + strDiv + @";";
                                    }
                                    else if(0 <= strDiv.IndexOf(@"rgb")) {
                                        value = value + @" border-color: " + strDiv + @";";
                                    }
                                    else
                                        value = value + @" border-style: " + strDiv + @";";
                                }
                            }
                            div = this.GetAttribute(new Regex(@"PADDING-TOP:(\s*\w*)*"), @"PADDING-TOP:", ele.outerHTML);
                            if (!string.IsNullOrEmpty(div)) {
                                value = value + @" padding: " + div + @";";
                            }
                            div = this.GetAttribute(new Regex(@"TEXT-ALIGN:(\s*\w*)*"), @"TEXT-ALIGN:", ele.outerHTML);
                            if (!string.IsNullOrEmpty(div)) {
                                value = value + @" text-align: " + div + @";";
                            }
                            // Appended unconditionally, so a div never yields an empty style.
                            value += @" display:inline-block;";
                        }
                        else if (ele.tagName.ToLower().Equals(@"p")) {          // p
                            string p = this.GetAttribute(new Regex(@"TEXT-ALIGN:(\s*\w*)*"), @"TEXT-ALIGN:", ele.outerHTML);
                            if (!string.IsNullOrEmpty(p)) {
                                value = @"text-align: " + p + @";";
                            }
                            p = this.GetAttribute(new Regex(@"TEXT-INDENT:(\s*\w*)*"), @"TEXT-INDENT:", ele.outerHTML);
                            if (!string.IsNullOrEmpty(p)) {
                                // text-indent is appended after text-align, so both are
                                // returned when present.
                                value = (value + @" text-indent: " + p + @";").Trim();
                            }
                        }
                        else if (ele.tagName.ToLower().Equals(@"br")) {         // br
                            // Any CLEAR declaration, whatever its value, is reported as
                            // clear:both.
                            string br = this.GetAttribute(new Regex(@"CLEAR:(.*)"), @"CLEAR", ele.outerHTML);
                            if (!string.IsNullOrEmpty(br)) {
                                value = @"clear:both;";
                            }
                        }
                        else if (ele.tagName.ToLower().Equals(@"ul")) {         // ul
                            string ul = this.GetAttribute(new Regex(@"LIST-STYLE-TYPE:(\s*\w*)*"), @"LIST-STYLE-TYPE:", ele.outerHTML);
                            if (!string.IsNullOrEmpty(ul)) {
                                value = @"list-style-type: " + ul + @";";
                            }                           
                        }
                        else if(ele.tagName.ToLower().Equals(@"body")) {       // body
                            // Looks for a marker such as "multicol2" anywhere in the body's
                            // outerHTML. Removing "multicol" leaves "2", so the result is
                            // "multicol2;".
                            string body = this.GetAttribute(new Regex(@"multicol[1-9]"), @"multicol", ele.outerHTML);
                            if (!string.IsNullOrEmpty(body)) {
                                value = @"multicol" + body +  @";";
                            }
                        }
                    }
                    else {
                        // The class attribute is looked up under "classname". Flag 0 asks for a
                        // lookup that ignores case.
                        if (name.Equals(@"class", StringComparison.OrdinalIgnoreCase))
                            name = @"classname";
                        object attr = ele.getAttribute(name, 0);
                        // A missing attribute can come back from COM as null or DBNull, and both
                        // become null.
                        value = (attr == null || attr is DBNull) ? null : Convert.ToString(attr);
                    }
                    // A special-cased name that finds nothing returns an empty string, while a
                    // missing ordinary attribute returns null. Non-element input also returns
                    // null.
                    return value;
                }
                return null;
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        public object[] GetAttributes(object obj) {
            this.rwlock.EnterWriteLock();
            try {
                if (obj is IHTMLElement) {
                    var ele = (IHTMLElement)obj;
                }
                return null;
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        public string GetName(object obj) {
            this.rwlock.EnterWriteLock();
            try {
                if (obj is IHTMLElement)
                    return ((IHTMLElement)obj).tagName;

                return string.Empty;
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        public string GetValue(object obj) {
            this.rwlock.EnterWriteLock();
            try {
                if (obj is IHTMLElement) {
                    var ele = (IHTMLElement)obj;
                    if (this.IsHtmlText)
                        return ele.innerHTML;

                    return this.RemoveRubyText(ele);
                }

                return string.Empty;
            }
            finally {
                this.rwlock.ExitWriteLock();
            }
        }

        protected ManualResetEvent resetEvent;
        /// <summary>
        /// Guards both document fields and Path. This class takes only the write lock, even for
        /// calls that only read.
        /// </summary>
        protected ReaderWriterLockSlim rwlock;

        /// <summary>
        /// The document loaded from Path. It is null before the first Load and after Close.
        /// </summary>
        protected mshtml.HTMLDocument htmlDocument;

        /// <summary>
        /// The empty document whose createDocumentFromUrl produced htmlDocument. It is released
        /// together with it.
        /// </summary>
        protected mshtml.HTMLDocument parentDocument;

        protected Regex regexHeight;

        protected Regex regexWidth;

        protected Regex regexStyleHeight;

        protected Regex regexStyleWidth;

        protected Regex regexStyleHeightPer;

        protected Regex regexStyleWidthPer;

        /// <summary>
        /// Uses only the first match, removes every occurrence of the label and of '=' from it,
        /// then trims. It returns an empty string when nothing matches. The Replace is
        /// case-sensitive, so the label must be spelled as it appears in the matched text.
        /// </summary>
        private string GetAttribute(Regex pattern, string attribute, string outerHTML) {
            var matches = pattern.Matches(outerHTML);
            string strStyle = string.Empty;
            if (matches != null && 0 < matches.Count) {
                System.Text.RegularExpressions.Match match = matches[0];
                strStyle = match.Value;
                strStyle = strStyle.Replace(attribute, string.Empty);
                strStyle = strStyle.Replace("=", string.Empty);
                strStyle = strStyle.Trim();
            }
            return strStyle;
        }

        /// <summary>
        /// First removes each &lt;RT&gt;...&lt;/RT&gt; reading together with its text, then every
        /// remaining tag, keeping the base text. For
        /// "&lt;RUBY&gt;A&lt;RT&gt;b&lt;/RT&gt;&lt;/RUBY&gt;", removing RT leaves
        /// "&lt;RUBY&gt;A&lt;/RUBY&gt;" and removing tags leaves "A". Both patterns are
        /// case-sensitive, so only upper-case RT tags are removed as readings.
        /// </summary>
        private string RemoveRubyText(IHTMLElement element) {
            Regex regexRt = new Regex(@"<RT>.*?</RT>");
            Regex regexElement = new Regex(@"<.*?>");

            if (!string.IsNullOrEmpty(element.innerHTML)) {
                var withoutRuby = regexRt.Replace(element.innerHTML, string.Empty);
                // Decoding runs after tag removal, so "&lt;b&gt;" comes out as the text "<b>"
                // rather than being stripped.
                return HttpUtility.HtmlDecode(regexElement.Replace(withoutRuby, string.Empty));
            }
            return string.Empty;
        }
    }
}
