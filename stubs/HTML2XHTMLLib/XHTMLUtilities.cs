// Stand-in for HTML2XHTMLLib (a COM HTML-to-XHTML converter), which no registry serves. Only
// convertToXHTML, the one member the project's code calls, is here. HtmlAgilityPack parses the
// HTML; the tree is then written as XHTML: lower-case names, every attribute with a quoted value,
// every element closed (<br />), text with &amp; &lt; &gt; and no HTML-only entities. Each
// top-level element gets xmlns="http://www.w3.org/1999/xhtml" as its last attribute, and the
// prefixes used below it (epub:type, ssml:ph) are declared on it, so the output parses as XML.
namespace HTML2XHTMLLib
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using HtmlAgilityPack;

    public class XHTMLUtilities
    {
        private const string XhtmlNamespace = "http://www.w3.org/1999/xhtml";

        // The namespaces of the prefixes that the books use; any other prefix p gets "urn:p".
        private static readonly Dictionary<string, string> prefixes = new Dictionary<string, string>
        {
            { "epub", "http://www.idpf.org/2007/ops" },
            { "ssml", "http://www.w3.org/2001/10/synthesis" },
        };

        /// <summary>
        /// Gives well-formed XHTML for an HTML fragment or document: "&lt;P&gt;a&lt;BR&gt;b" gives
        /// "&lt;p xmlns=...&gt;a&lt;br /&gt;b&lt;/p&gt;". Several top-level nodes stay several.
        /// </summary>
        public string convertToXHTML(string htmlFragment)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml(htmlFragment ?? string.Empty);
            var sb = new StringBuilder();
            foreach (HtmlNode node in doc.DocumentNode.ChildNodes)
                Write(sb, node, true);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, HtmlNode node, bool top)
        {
            switch (node.NodeType)
            {
                case HtmlNodeType.Text:
                    string text = ((HtmlTextNode)node).Text;
                    if (node.ParentNode.Name != "script" && node.ParentNode.Name != "style")
                        text = HtmlEntity.DeEntitize(text);
                    sb.Append(Escape(text, false));
                    break;
                case HtmlNodeType.Comment:
                    // A doctype or an XML declaration is dropped; a comment keeps its text.
                    string comment = ((HtmlCommentNode)node).Comment;
                    if (comment.StartsWith("<!--") && comment.EndsWith("-->") && 7 <= comment.Length)
                        sb.Append("<!--").Append(comment.Substring(4, comment.Length - 7).Replace("--", "- -").TrimEnd('-')).Append("-->");
                    break;
                case HtmlNodeType.Element:
                    if (!IsName(node.Name))
                    {
                        // A tag that is no XML name keeps only its content.
                        foreach (HtmlNode child in node.ChildNodes)
                            Write(sb, child, top);
                        break;
                    }
                    sb.Append('<').Append(node.Name);
                    var seen = new HashSet<string>();
                    foreach (HtmlAttribute attribute in node.Attributes)
                    {
                        if (IsName(attribute.Name) && seen.Add(attribute.Name))
                        {
                            string value = attribute.QuoteType == AttributeValueQuote.WithoutValue ? attribute.Name : HtmlEntity.DeEntitize(attribute.Value);
                            sb.Append(' ').Append(attribute.Name).Append("=\"").Append(Escape(value, true)).Append('"');
                        }
                    }
                    if (top)
                    {
                        var used = node.DescendantsAndSelf().Where(n => n.NodeType == HtmlNodeType.Element)
                            .SelectMany(n => new[] { n.Name }.Concat(n.Attributes.Select(a => a.Name)))
                            .Where(n => IsName(n) && 0 < n.IndexOf(':')).Select(n => n.Substring(0, n.IndexOf(':')))
                            .Where(p => p != "xml" && p != "xmlns" && !seen.Contains("xmlns:" + p)).Distinct();
                        foreach (string prefix in used)
                            sb.Append(" xmlns:").Append(prefix).Append("=\"").Append(prefixes.ContainsKey(prefix) ? prefixes[prefix] : "urn:" + prefix).Append('"');
                        if (!seen.Contains("xmlns"))
                            sb.Append(" xmlns=\"").Append(XhtmlNamespace).Append('"');
                    }
                    if (!node.HasChildNodes && HtmlNode.IsEmptyElement(node.Name))
                    {
                        sb.Append(" />");
                        break;
                    }
                    sb.Append('>');
                    foreach (HtmlNode child in node.ChildNodes)
                        Write(sb, child, false);
                    sb.Append("</").Append(node.Name).Append('>');
                    break;
            }
        }

        private static bool IsName(string name)
        {
            try
            {
                XmlConvert.VerifyName(name);
                return name.IndexOf(':') == name.LastIndexOf(':') && !name.StartsWith(":") && !name.EndsWith(":");
            }
            catch (XmlException)
            {
                return false;
            }
        }

        /// <summary>Escapes markup characters and drops those that XML does not allow.</summary>
        private static string Escape(string text, bool attribute)
        {
            var sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '&')
                    sb.Append("&amp;");
                else if (c == '<')
                    sb.Append("&lt;");
                else if (c == '>')
                    sb.Append("&gt;");
                else if (c == '"' && attribute)
                    sb.Append("&quot;");
                else if (XmlConvert.IsXmlChar(c))
                    sb.Append(c);
                else if (i + 1 < text.Length && XmlConvert.IsXmlSurrogatePair(text[i + 1], c))
                    sb.Append(c).Append(text[++i]);
            }
            return sb.ToString();
        }
    }
}
