// Stand-in for the MSHTML interop's node, element and collection interfaces (IHTMLDOMNode,
// IHTMLElement, IHTMLElementCollection, IHTMLDOMChildrenCollection), on HtmlAgilityPack nodes. Only the members that the
// project's code calls are here. tagName is upper case, and outerHTML and innerHTML are written
// as the callers match them: upper-case tags (<RT>, <SPAN style=...>), lower-case attribute
// names, a value in quotes only when it is more than letters, digits, '-' and '_' or when the
// name has a prefix (height=120, class=em_1, epub:type="x"), and style text as IE gives it
// (HEIGHT: 120px; MARGIN: 0px; BORDER-TOP: 1px solid; PADDING-TOP: 10px), see Style.
namespace mshtml
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using HtmlAgilityPack;

    public interface IHTMLDOMNode
    {
        /// <summary>The text of a text or comment node; null for an element.</summary>
        string nodeValue { get; }

        /// <summary>An IHTMLDOMChildrenCollection of all child nodes, text included.</summary>
        object childNodes { get; }

        IHTMLDOMNode firstChild { get; }

        IHTMLDOMNode lastChild { get; }

        IHTMLDOMNode nextSibling { get; }

        IHTMLDOMNode previousSibling { get; }

        IHTMLDOMNode parentNode { get; }
    }

    public interface IHTMLElement
    {
        /// <summary>The class attribute; null when there is none. Setting null removes it.</summary>
        string className { get; set; }

        /// <summary>The id attribute; null when there is none.</summary>
        string id { get; set; }

        string tagName { get; }

        string outerHTML { get; }

        string innerHTML { get; }

        string innerText { get; set; }

        IHTMLElement parentElement { get; }

        /// <summary>An IHTMLElementCollection of the child elements.</summary>
        object children { get; }

        /// <summary>
        /// The attribute's value, or null when it is missing. The name is not case-sensitive.
        /// With lFlags 0 the name is read as a property: "classname" is the class attribute, and
        /// src and href give the address resolved against the document's.
        /// </summary>
        string getAttribute(string strAttributeName, int lFlags = 0);

        void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1);
    }

    public interface IHTMLElementCollection : IEnumerable
    {
        int length { get; }

        /// <summary>The node at the index that name gives, or null.</summary>
        object item(object name, object index);
    }

    public interface IHTMLDOMChildrenCollection : IEnumerable
    {
        int length { get; }
    }

    /// <summary>A node's child nodes, text included, in document order.</summary>
    public class HTMLDOMChildrenCollection : List<object>, IHTMLDOMChildrenCollection
    {
        internal HTMLDOMChildrenCollection(IEnumerable<object> items)
            : base(items)
        {
        }

        public int length
        {
            get { return this.Count; }
        }
    }

    /// <summary>A snapshot of nodes in document order.</summary>
    public class HTMLElementCollection : IHTMLElementCollection
    {
        private readonly List<object> items;

        internal HTMLElementCollection(IEnumerable<object> items)
        {
            this.items = items.ToList();
        }

        public int length
        {
            get { return this.items.Count; }
        }

        public object item(object name, object index)
        {
            int i = Convert.ToInt32(name);
            return 0 <= i && i < this.items.Count ? this.items[i] : null;
        }

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }
    }

    /// <summary>A text or comment node, and the base of elements.</summary>
    public class HTMLDOMNode : IHTMLDOMNode
    {
        internal HTMLDOMNode(HTMLDocument owner, HtmlNode node)
        {
            this.Owner = owner;
            this.Node = node;
        }

        internal HTMLDocument Owner { get; private set; }

        internal HtmlNode Node { get; private set; }

        public virtual string nodeValue
        {
            get
            {
                if (this.Node.NodeType == HtmlNodeType.Comment)
                    return Regex.Replace(((HtmlCommentNode)this.Node).Comment, "^<!--|-->$", string.Empty);
                return HtmlEntity.DeEntitize(((HtmlTextNode)this.Node).Text);
            }
        }

        public object childNodes
        {
            get { return new HTMLDOMChildrenCollection(this.Node.ChildNodes.Select(n => this.Owner.Wrap(n))); }
        }

        public IHTMLDOMNode firstChild
        {
            get { return this.Owner.Wrap(this.Node.FirstChild); }
        }

        public IHTMLDOMNode lastChild
        {
            get { return this.Owner.Wrap(this.Node.LastChild); }
        }

        public IHTMLDOMNode nextSibling
        {
            get { return this.Owner.Wrap(this.Node.NextSibling); }
        }

        public IHTMLDOMNode previousSibling
        {
            get { return this.Owner.Wrap(this.Node.PreviousSibling); }
        }

        public IHTMLDOMNode parentNode
        {
            get { return this.Owner.Wrap(this.Node.ParentNode); }
        }

        internal static string Escape(string text, bool attribute)
        {
            var sb = new StringBuilder(text.Replace("&", "&amp;"));
            if (attribute)
                return sb.Replace("\"", "&quot;").ToString();
            return sb.Replace("<", "&lt;").Replace(">", "&gt;").Replace("\u00A0", "&nbsp;").ToString();
        }
    }

    public class HTMLElement : HTMLDOMNode, IHTMLElement
    {
        private static readonly Regex plainValue = new Regex("^[A-Za-z0-9_-]+$");
        private static readonly string[] sides = { "top", "right", "bottom", "left" };
        private static readonly Regex spaceInParentheses = new Regex(@"\s+(?=[^()]*\))");
        private static readonly Regex valueTokens = new Regex(@"[^\s(]+(\([^)]*\))?");

        internal HTMLElement(HTMLDocument owner, HtmlNode node)
            : base(owner, node)
        {
        }

        public override string nodeValue
        {
            get { return null; }
        }

        public string className
        {
            get { return this.getAttribute("class", 1); }
            set { this.setAttribute("class", value); }
        }

        public string id
        {
            get { return this.getAttribute("id", 1); }
            set { this.setAttribute("id", value); }
        }

        /// <summary>The upper-case name; an end tag of an unknown element is "/NAME".</summary>
        public string tagName
        {
            get { return this.Node.Name.ToUpperInvariant(); }
        }

        public string outerHTML
        {
            get
            {
                var sb = new StringBuilder();
                Write(sb, this.Node);
                return sb.ToString();
            }
        }

        public string innerHTML
        {
            get
            {
                var sb = new StringBuilder();
                foreach (HtmlNode child in this.Node.ChildNodes)
                    Write(sb, child);
                return sb.ToString();
            }
        }

        /// <summary>The text of all descendants, a BR giving a line break.</summary>
        public string innerText
        {
            get
            {
                var sb = new StringBuilder();
                foreach (HtmlNode node in this.Node.Descendants())
                {
                    if (node.NodeType == HtmlNodeType.Text && node.ParentNode.Name != "script" && node.ParentNode.Name != "style")
                        sb.Append(HtmlEntity.DeEntitize(((HtmlTextNode)node).Text));
                    else if (node.Name == "br")
                        sb.Append("\r\n");
                }
                return sb.ToString();
            }
            set
            {
                this.Node.RemoveAllChildren();
                this.Node.AppendChild(this.Node.OwnerDocument.CreateTextNode(Escape(value ?? string.Empty, false)));
            }
        }

        public IHTMLElement parentElement
        {
            get { return this.Owner.Wrap(this.Node.ParentNode) as IHTMLElement; }
        }

        public object children
        {
            get
            {
                return new HTMLElementCollection(this.Node.ChildNodes.Where(n => n.NodeType == HtmlNodeType.Element).Select(n => this.Owner.Wrap(n)));
            }
        }

        public string getAttribute(string strAttributeName, int lFlags = 0)
        {
            string name = strAttributeName.ToLowerInvariant();
            if (lFlags == 0 && name == "classname")
                name = "class";
            HtmlAttribute attribute = this.Node.Attributes[name];
            if (attribute == null)
                return null;
            string value = HtmlEntity.DeEntitize(attribute.Value);
            Uri url;
            if (lFlags == 0 && (name == "src" || name == "href") && this.Owner.Url != null && Uri.TryCreate(this.Owner.Url, value, out url))
                value = url.ToString();
            return value;
        }

        public void setAttribute(string strAttributeName, object AttributeValue, int lFlags = 1)
        {
            string name = strAttributeName.ToLowerInvariant();
            if (AttributeValue == null)
                this.Node.Attributes.Remove(name);
            else
                this.Node.SetAttributeValue(name, Escape(AttributeValue.ToString(), true));
        }

        private static void Write(StringBuilder sb, HtmlNode node)
        {
            switch (node.NodeType)
            {
                case HtmlNodeType.Text:
                    string text = ((HtmlTextNode)node).Text;
                    if (node.ParentNode.Name == "script" || node.ParentNode.Name == "style")
                        sb.Append(text);
                    else
                        sb.Append(Escape(HtmlEntity.DeEntitize(text), false));
                    break;
                case HtmlNodeType.Comment:
                    sb.Append(((HtmlCommentNode)node).Comment);
                    break;
                case HtmlNodeType.Element:
                    string name = node.Name.ToUpperInvariant();
                    if (name.StartsWith("/"))
                    {
                        sb.Append('<').Append(name).Append('>');
                        break;
                    }
                    sb.Append('<').Append(name);
                    var seen = new HashSet<string>();
                    foreach (HtmlAttribute attribute in node.Attributes)
                    {
                        if (!seen.Add(attribute.Name))
                            continue;
                        sb.Append(' ').Append(attribute.Name);
                        if (attribute.QuoteType == AttributeValueQuote.WithoutValue)
                            continue;
                        string value = HtmlEntity.DeEntitize(attribute.Value);
                        if (attribute.Name == "style")
                            value = Style(value);
                        if (plainValue.IsMatch(value) && attribute.Name.IndexOf(':') < 0)
                            sb.Append('=').Append(value);
                        else
                            sb.Append("=\"").Append(Escape(value, true)).Append('"');
                    }
                    sb.Append('>');
                    if (HtmlNode.IsEmptyElement(node.Name) || !HTMLDocument.IsKnown(node.Name))
                        break;
                    foreach (HtmlNode child in node.ChildNodes)
                        Write(sb, child);
                    sb.Append("</").Append(name).Append('>');
                    break;
            }
        }

        /// <summary>
        /// "margin-top: 0px; margin-right: 0px; margin-bottom: 0px; margin-left: 0px; padding: 1px;
        /// border-width: 1px; border-style: solid; border-color: rgb(0, 0, 0)" gives "MARGIN: 0px;
        /// PADDING-TOP: 1px; ...; BORDER-TOP: 1px solid rgb(0,0,0); ...". Four margins become one
        /// MARGIN, padding and the border parts are given per side (the callers read MARGIN,
        /// PADDING-TOP and BORDER-TOP), and a value "initial", unknown to IE7, is dropped.
        /// </summary>
        private static string Style(string css)
        {
            var names = new List<string>();
            var values = new Dictionary<string, string>();
            foreach (string declaration in css.Split(';'))
            {
                int colon = declaration.IndexOf(':');
                if (colon <= 0)
                    continue;
                string name = declaration.Substring(0, colon).Trim().ToLowerInvariant();
                string value = spaceInParentheses.Replace(declaration.Substring(colon + 1).Trim(), string.Empty);
                if (name.Length == 0 || value.Length == 0 || value == "initial")
                    continue;
                string[] v = valueTokens.Matches(value).Cast<Match>().Select(m => m.Value).ToArray();
                string[] parts = null;
                if (name == "padding")
                    parts = sides.Select(side => "padding-" + side).ToArray();
                else if (name == "border-width" || name == "border-style" || name == "border-color")
                    parts = sides.Select(side => "border-" + side + name.Substring(6)).ToArray();
                if (parts == null || v.Length == 0 || 4 < v.Length)
                {
                    Set(names, values, name, value);
                    continue;
                }
                // One to four values, in the order top, right, bottom, left.
                for (int i = 0; i < 4; i++)
                    Set(names, values, parts[i], i < v.Length ? v[i] : i == 3 && 1 < v.Length ? v[1] : v[0]);
            }

            string[] margin = sides.Select(s => "margin-" + s).ToArray();
            if (margin.All(values.ContainsKey))
            {
                string[] v = margin.Select(m => values[m]).ToArray();
                int count = v[1] != v[3] ? 4 : v[0] != v[2] ? 3 : v[0] != v[1] ? 2 : 1;
                Join(names, values, margin, "margin", string.Join(" ", v.Take(count)));
            }
            foreach (string side in sides)
            {
                string[] border = new[] { "width", "style", "color" }.Select(p => "border-" + side + "-" + p).ToArray();
                if (border.Take(2).Any(values.ContainsKey))
                    Join(names, values, border, "border-" + side, string.Join(" ", border.Where(values.ContainsKey).Select(b => values[b])));
            }

            return string.Join("; ", names.Select(n => n.ToUpperInvariant() + ": " + values[n]));
        }

        private static void Set(List<string> names, Dictionary<string, string> values, string name, string value)
        {
            if (!values.ContainsKey(name))
                names.Add(name);
            values[name] = value;
        }

        /// <summary>Puts one declaration where the first of the parts stood.</summary>
        private static void Join(List<string> names, Dictionary<string, string> values, string[] parts, string name, string value)
        {
            int at = parts.Where(names.Contains).Min(p => names.IndexOf(p));
            names[at] = name;
            names.RemoveAll(n => n != name && parts.Contains(n));
            values[name] = value;
        }
    }
}
