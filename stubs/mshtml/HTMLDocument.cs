// Stand-in for the MSHTML interop (Internet Explorer's HTML DOM, coclass HTMLDocument,
// CLSID 25336920-03F9-11CF-8FD0-00AA00686F13), which no registry serves. Only the members
// that the project's code calls are here. HtmlAgilityPack parses the HTML; the tree is then
// shaped the way the callers walk MSHTML's: elements unknown to IE's default (IE7) document
// mode, such as FIGURE, FIGCAPTION and SECTION, stay empty, their content follows them as
// siblings and their end tag is an element of its own ("/FIGCAPTION"); rows of a table sit
// in a TBODY; whitespace-only text next to a block is dropped.
namespace mshtml
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using HtmlAgilityPack;

    public interface IHTMLDocument2
    {
        string readyState { get; }
    }

    public interface IHTMLDocument3
    {
        IHTMLElement documentElement { get; }
    }

    public interface IHTMLDocument4
    {
        IHTMLDocument2 createDocumentFromUrl(string bstrUrl, string bstrOptions);
    }

    /// <summary>
    /// A document loaded from a file by createDocumentFromUrl, or written by write and close.
    /// Loading is synchronous, so readyState is "complete" as soon as the call returns.
    /// </summary>
    public class HTMLDocument : IHTMLDocument2, IHTMLDocument3, IHTMLDocument4
    {
        // Elements that IE's default document mode knows; any other element is parsed as an
        // empty element followed by its content and an end-tag element.
        private static readonly HashSet<string> knownElements = new HashSet<string>(
            ("a abbr acronym address applet area b base basefont bdo bgsound big blink blockquote body br button caption center "
            + "cite code col colgroup comment dd del dfn dir div dl dt em embed fieldset font form frame frameset h1 h2 h3 h4 "
            + "h5 h6 head hr html i iframe img input ins isindex kbd label legend li link listing map marquee menu meta nobr "
            + "noembed noframes noscript object ol optgroup option p param plaintext pre q rp rt ruby s samp script select "
            + "small span strike strong style sub sup table tbody td textarea tfoot th thead title tr tt u ul var wbr xmp")
            .Split(' '));

        // Elements next to which whitespace-only text is kept.
        private static readonly HashSet<string> inlineElements = new HashSet<string>(
            ("a abbr acronym b bdo big cite code dfn em font i img input kbd label q rp rt ruby s samp select small span "
            + "strike strong sub sup textarea tt u var").Split(' '));

        private readonly Dictionary<HtmlNode, HTMLDOMNode> wrappers = new Dictionary<HtmlNode, HTMLDOMNode>();
        private HtmlDocument document;
        private StringBuilder written;
        private string state = "uninitialized";

        /// <summary>The address relative URLs (src, href) are resolved against.</summary>
        internal Uri Url { get; private set; }

        public string readyState
        {
            get { return this.state; }
        }

        public IHTMLElement documentElement
        {
            get { return (IHTMLElement)this.Wrap(this.Root.ChildNodes.FirstOrDefault(n => n.NodeType == HtmlNodeType.Element)); }
        }

        public IHTMLElement body
        {
            get { return this.Elements().FirstOrDefault(e => e.tagName == "BODY"); }
        }

        public IHTMLElementCollection all
        {
            get { return new HTMLElementCollection(this.Elements()); }
        }

        public IHTMLElementCollection images
        {
            get { return this.getElementsByTagName("img"); }
        }

        public void write(params object[] psarray)
        {
            if (this.written == null)
                this.written = new StringBuilder();
            foreach (object text in psarray)
                this.written.Append(text);
            this.state = "loading";
        }

        public void close()
        {
            if (this.written != null)
            {
                this.Load(this.written.ToString());
                this.written = null;
            }
        }

        /// <summary>
        /// Loads the file that bstrUrl names (a path or a file: URL) into a new document. The
        /// options string is not used.
        /// </summary>
        public IHTMLDocument2 createDocumentFromUrl(string bstrUrl, string bstrOptions)
        {
            Uri uri;
            string path = bstrUrl;
            if (Uri.TryCreate(bstrUrl, UriKind.Absolute, out uri) && uri.IsFile)
                path = uri.LocalPath;
            path = Path.GetFullPath(path);

            // A file without a byte order mark is read as UTF-8, or again in the charset its
            // meta element declares.
            var doc = new HtmlDocument();
            doc.Load(path);
            Encoding declared = doc.DeclaredEncoding;
            if (declared != null && declared.WebName != doc.StreamEncoding.WebName)
            {
                doc = new HtmlDocument();
                doc.Load(path, declared);
            }
            var result = new HTMLDocument();
            result.Url = new Uri(path);
            result.Load(doc);
            return result;
        }

        public IHTMLElement getElementById(string v)
        {
            return this.Elements().FirstOrDefault(e => v != null && v == e.Node.GetAttributeValue("id", null));
        }

        public IHTMLElementCollection getElementsByTagName(string v)
        {
            return new HTMLElementCollection(this.Elements().Where(e => e.Node.Name.Equals(v, StringComparison.OrdinalIgnoreCase)));
        }

        private HtmlNode Root
        {
            get { return this.document == null ? new HtmlDocument().DocumentNode : this.document.DocumentNode; }
        }

        private void Load(string html)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml(html);
            this.Load(doc);
        }

        private void Load(HtmlDocument doc)
        {
            this.document = doc;
            this.wrappers.Clear();
            Shape(doc.DocumentNode);
            this.state = "complete";
        }

        /// <summary>All elements in document order.</summary>
        private IEnumerable<HTMLElement> Elements()
        {
            return this.Root.Descendants().Where(n => n.NodeType == HtmlNodeType.Element).Select(n => (HTMLElement)this.Wrap(n));
        }

        /// <summary>The one wrapper of a node, so the same node always gives the same object.</summary>
        internal HTMLDOMNode Wrap(HtmlNode node)
        {
            if (node == null || node.NodeType == HtmlNodeType.Document)
                return null;
            HTMLDOMNode wrapper;
            if (!this.wrappers.TryGetValue(node, out wrapper))
            {
                wrapper = node.NodeType == HtmlNodeType.Element ? new HTMLElement(this, node) : new HTMLDOMNode(this, node);
                this.wrappers.Add(node, wrapper);
            }
            return wrapper;
        }

        private static void Shape(HtmlNode parent)
        {
            for (int i = 0; i < parent.ChildNodes.Count; i++)
            {
                HtmlNode node = parent.ChildNodes[i];
                if (node.NodeType != HtmlNodeType.Element || node.Name.StartsWith("/"))
                    continue;
                if (!IsKnown(node.Name))
                {
                    // The content moves out behind the element, and an explicit end tag becomes
                    // an element after it. The moved nodes are shaped as the loop reaches them.
                    bool endTag = node.EndNode != null && node.EndNode != node;
                    HtmlNode at = node;
                    foreach (HtmlNode child in node.ChildNodes.ToList())
                    {
                        node.RemoveChild(child);
                        parent.InsertAfter(child, at);
                        at = child;
                    }
                    if (endTag)
                        parent.InsertAfter(node.OwnerDocument.CreateElement("/" + node.Name), at);
                    continue;
                }
                if (node.Name == "table")
                {
                    HtmlNode tbody = null;
                    foreach (HtmlNode child in node.ChildNodes.ToList())
                    {
                        if (child.Name == "tr")
                        {
                            if (tbody == null)
                                tbody = node.InsertBefore(node.OwnerDocument.CreateElement("tbody"), child);
                            node.RemoveChild(child);
                            tbody.AppendChild(child);
                        }
                        else if (child.NodeType == HtmlNodeType.Element)
                        {
                            tbody = null;
                        }
                    }
                }
                Shape(node);
            }
            if (parent.Name == "pre" || parent.Name == "textarea")
                return;
            foreach (HtmlNode text in parent.ChildNodes.Where(n => n.NodeType == HtmlNodeType.Text).ToList())
            {
                if (((HtmlTextNode)text).Text.Trim().Length == 0 && !(IsInline(text.PreviousSibling) && IsInline(text.NextSibling)))
                    parent.RemoveChild(text);
            }
        }

        internal static bool IsKnown(string name)
        {
            return knownElements.Contains(name);
        }

        private static bool IsInline(HtmlNode node)
        {
            return node != null && (node.NodeType == HtmlNodeType.Text || inlineElements.Contains(node.Name));
        }
    }
}
