/*
 * Builds one XHTML document with LINQ to XML. OpenProject either creates an html/head/body
 * skeleton or loads an existing file and finds where new content goes. The Add*Element methods
 * append headings, spans and paragraphs at that point. CloseProject adds head metadata, rewrites
 * parts of the tree and writes the file. The inherited fields for the document, root, head,
 * insertion level (lastAddLevel) and last added element (last) connect these calls, so OpenProject
 * must run before any Add call and CloseProject after them. A nested StringWriter reports
 * FileEncoding so the saved XML declaration matches the encoding the file is written in.
 */
using Velvevio.Utility.Content.Element;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Velvevio.Utility.Content.Single.Authoring.Xml
{

    public class VelvevioXhtml4Authoring : VelvevioXmlAuthoring
    {
        #region メンバー変数
        /// <summary>
        /// Matches an opening RUBY or RT tag in any letter case.
        /// </summary>
        protected Regex regexRuby = new Regex("<(RUBY|RT)>", RegexOptions.IgnoreCase);

        /// <summary>
        /// Recorded by SetContentInfo only while the first section is open.
        /// SetJapaneseVerticalStyle is the only method that reads it.
        /// </summary>
        private bool isVertical;

        /// <summary>
        /// Matches "&lt;ruby&gt;" with or without class="original", ignoring case.
        /// </summary>
        private Regex regexRubyStart;

        /// <summary>
        /// Matches a whole rt element with its text. Because the match is non-greedy, two rt
        /// elements in one string match separately.
        /// </summary>
        private Regex regexRt;

        private Regex regexRubyClose;
        #endregion

        #region コンストラクター
        public VelvevioXhtml4Authoring()
        {
            regexRubyStart = new Regex("<ruby( class=\"original\")?>", RegexOptions.IgnoreCase);
            regexRubyClose = new Regex("</ruby>", RegexOptions.IgnoreCase);
            regexRt = new Regex("<rt>.*?</rt>", RegexOptions.IgnoreCase);
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Supplies the XML declaration encoding, the charset meta value, the StreamWriter encoding
        /// and StringWriterEx.Encoding. It must be set before OpenProject, which reads its WebName.
        /// </summary>
        public Encoding FileEncoding { get; set; }
        #endregion

        #region 公開メソッド(実装IVelvevioAuthoring)
        /// <summary>
        /// Returns false for a null or empty id. Otherwise it stores the id as the file path and
        /// prepares the document so that later Add calls have a root, a head and an insertion
        /// point.
        /// </summary>
        public override bool OpenProject(string id)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (string.IsNullOrEmpty(id))
                {
                    return false;
                }
                this.xmlPath = id;
                // For an existing file this declaration-only document is replaced by the one
                // loaded below.
                this.xdoc = new XDocument(new XDeclaration("1.0", this.FileEncoding.WebName, null), Array.Empty<object>());
                this.nameSpace = "http://www.w3.org/1999/xhtml";
                if (!System.IO.File.Exists(this.xmlPath))
                {
                    this.isFirstSection = true;
                    XDocument xdoc = this.xdoc;
                    // The doctype starts with no public or system id. CloseProject fills these in
                    // for new documents.
                    xdoc.Add(new XDocumentType("html", null, null, null));
                    this.rootElement = new XElement(this.nameSpace + "html", new XAttribute(XNamespace.Xml + "lang", this.GetLanguage()));
                    this.xdoc.Add(this.rootElement);
                    this.headElement = new XElement(this.nameSpace + "head");
                    this.rootElement.Add(this.headElement);
                    this.book = new XElement(this.nameSpace + "body");
                    this.rootElement.Add(this.book);
                    // In a new document the body is at once the book, the bodymatter, the
                    // insertion level and the last element, so the first Add call appends straight
                    // into body.
                    this.bodymatter = this.book;
                    this.lastAddLevel = this.bodymatter;
                    this.last = this.bodymatter;
                }
                else
                {
                    // A reopened file already has its head metadata and direction wrapper, so
                    // CloseProject must not add them again.
                    this.isFirstSection = false;
                    this.xdoc = XDocument.Load(this.xmlPath, LoadOptions.PreserveWhitespace);
                    // Descendants come in document order, so html and head are assigned before
                    // body is reached. If no body exists, the loop ends and the method still
                    // returns true with the insertion fields unchanged.
                    foreach (XElement current in this.xdoc.Descendants())
                    {
                        if (current.Name.LocalName.Equals("html"))
                        {
                            this.rootElement = current;
                        }
                        else
                        {
                            if (current.Name.LocalName.Equals("head"))
                            {
                                this.headElement = current;
                            }
                            else
                            {
                                if (current.Name.LocalName.Equals("body"))
                                {
                                    this.lastAddLevel = current;
                                    // Only the first div child of body is checked. If its class is
                                    // tate, rtl or ltr (the values GetDirectionAttribute writes),
                                    // new content goes inside that wrapper; otherwise body is
                                    // used.
                                    IEnumerable<XElement> source = from el in current.Elements()
                                                                   where el.Name.LocalName.Equals("div")
                                                                   select el;
                                    if (source != null && source.Count<XElement>() > 0)
                                    {
                                        XElement wrapper = source.First<XElement>();
                                        if (wrapper.HasAttributes)
                                        {
                                            foreach (XAttribute attribute in wrapper.Attributes())
                                            {
                                                if (attribute.Name.LocalName.Equals("class", StringComparison.OrdinalIgnoreCase) && (attribute.Value.ToLower().Equals("tate") || attribute.Value.ToLower().Equals("rtl") || attribute.Value.ToLower().Equals("ltr")))
                                                {
                                                    this.lastAddLevel = source.First<XElement>();
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Returns as soon as body is handled, so later elements are
                                    // not scanned.
                                    this.last = this.lastAddLevel;
                                    this.book = this.lastAddLevel;
                                    this.bodymatter = this.lastAddLevel;
                                    return true;
                                }
                            }
                        }
                    }
                }
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        public override bool CloseProject()
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // Returns false when no document is open, including a second call after a
                // successful close.
                if (this.xdoc != null)
                {
                    // Doctype ids and head metadata are added only to documents that OpenProject
                    // created.
                    if (this.isFirstSection)
                    {
                        if (this.Info.IsXHTML11)
                        {
                            this.xdoc.DocumentType.PublicId = "-//W3C//DTD XHTML 1.1//EN";
                            this.xdoc.DocumentType.SystemId = "http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd";
                        }
                        else
                        {
                            this.xdoc.DocumentType.PublicId = "-//W3C//DTD XHTML 1.0 Transitional//EN";
                            this.xdoc.DocumentType.SystemId = "xhtml1-transitional.dtd";
                        }
                        // With a UTF-8 encoding, WebName is "utf-8" and the content becomes
                        // "text/html; charset='utf-8'".
                        XElement contentTypeMeta = new XElement(this.rootElement.Name.Namespace + "meta", new object[]
                        {
                            new XAttribute("content", string.Format("text/html; charset='{0}'", this.FileEncoding.WebName)),
                            new XAttribute("http-equiv", "Content-type")
                        });
                        this.headElement.Add(contentTypeMeta);
                        XElement identifierMeta = new XElement(this.rootElement.Name.Namespace + "meta", new object[]
                        {
                            new XAttribute("name", "dc:identifier"),
                            new XAttribute("content", this.Info.ContentID)
                        });
                        this.headElement.Add(identifierMeta);
                        string cssFileName = this.GetCssFileName();
                        XElement cssLink = new XElement(this.rootElement.Name.Namespace + "link", new object[]
                        {
                            new XAttribute("rel", "stylesheet"),
                            new XAttribute("type", "text/css"),
                            new XAttribute("media", "all"),
                            new XAttribute("href", cssFileName)
                        });
                        this.headElement.Add(cssLink);
                        XElement titleElement = new XElement(this.rootElement.Name.Namespace + "title", this.Info.ContentTitle);
                        this.headElement.Add(titleElement);
                        // Runs before the empty-paragraph rewrite and the save, so class changes
                        // on sub, sup and u reach the file.
                        this.SetJapaneseVerticalStyle();
                    }
                    // Any p with no child nodes becomes a br with all attributes dropped, so <p
                    // class="x"/> is written as <br/>.
                    IEnumerable<XElement> source = from el in this.xdoc.Descendants()
                                                   where el.Name.LocalName.Equals("p") && el.FirstNode == null
                                                   select el;
                    if (source.Count<XElement>() != 0)
                    {
                        foreach (XElement current in source)
                        {
                            current.Name = this.nameSpace + "br";
                            current.RemoveAttributes();
                        }
                    }
                    // A plain StringWriter reports UTF-16, which would appear in the XML
                    // declaration. StringWriterEx reports FileEncoding instead, so OuterClass must
                    // be set before Save.
                    StringBuilder sb = new StringBuilder();
                    StringWriterEx stringWriterEx = new StringWriterEx(sb);
                    stringWriterEx.OuterClass = this;
                    using (StringWriter stringWriter = stringWriterEx)
                    {
                        // DisableFormatting keeps whitespace exactly as built or loaded. That
                        // leaves the whole document on one line, which the next replacement splits
                        // once.
                        this.xdoc.Save(stringWriter, SaveOptions.DisableFormatting | SaveOptions.OmitDuplicateNamespaces);
                        // Searches only the first 200 characters, so only the join between the
                        // prolog and the html start tag gets a line break.
                        sb.Replace("><html", ">\r\n<html", 0, 200);
                        if (this.isFirstSection)
                        {
                            string directionAttribute = this.GetDirectionAttribute();
                            if (!string.IsNullOrEmpty(directionAttribute))
                            {
                                // The wrapper div is added as text after serialization. It is
                                // added only when body opens and closes around elements. For
                                // Japanese vertical text, "<body><h1" becomes "<body><div
                                // class=\"tate\" id=\"honbun\"><h1". OpenProject finds this div on
                                // the next open.
                                sb.Replace("<body><", "<body><div " + directionAttribute + "><");
                                sb.Replace("></body>", "></div></body>");
                            }
                        }
                        // Overwrites the file at xmlPath with the serialized text in FileEncoding.
                        StreamWriter streamWriter = new StreamWriter(this.xmlPath, false, this.FileEncoding);
                        streamWriter.Write(sb.ToString());
                        streamWriter.Close();
                    }
                    // Clearing the document makes later CloseProject calls return false until
                    // OpenProject runs again.
                    this.xdoc = null;
                    this.xmlPath = string.Empty;
                    return true;
                }
                return false;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Only the vertical flag is taken from info, and only while isFirstSection is set, so the
        /// call is meaningful after OpenProject has opened a new file. It always returns true.
        /// </summary>
        public override bool SetContentInfo(ContentInfo info)
        {
            if (this.isFirstSection)
            {
                if (info.IsVertical)
                {
                    this.isVertical = true;
                }
                else
                {
                    this.isVertical = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds an h element whose level number comes from element.Level, for example h2 with id
        /// textid. The element holds an anchor linking to textpath and is appended to last. The
        /// previous last then becomes the insertion level and the heading becomes last.
        /// </summary>
        public override bool AddSectionElement(SectionElement element, string textpath, string textid)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                XElement heading = new XElement(this.rootElement.Name.Namespace + "h" + element.Level.ToString(), new XAttribute("id", textid));
                XElement anchor = this.ConverTextStyle("a", element.Value);
                anchor.SetAttributeValue("href", textpath);
                heading.Add(anchor);
                this.last.Add(heading);
                this.lastAddLevel = this.last;
                this.last = heading;
                this.isExistLevel = true;
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// The switch sets two values. className decides where the span goes (footnote and sidebar
        /// go directly into the insertion level). text becomes the span's class. Page types share
        /// className "pagenum" but get distinct span classes such as "page-front".
        /// </summary>
        public override bool AddSkippableElement(SkippableElement element, string textpath, string textid)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                string className = string.Empty;
                string text = string.Empty;
                string value = string.Empty;
                XElement container = null;
                XElement span = null;
                switch (element.Type)
                {
                    case ElementType.PageNormal:
                        className = "pagenum";
                        text = "page-normal";
                        break;
                    case ElementType.PageFront:
                        className = "pagenum";
                        text = "page-front";
                        break;
                    case ElementType.PageSpecial:
                        className = "pagenum";
                        text = "page-special";
                        break;
                    case ElementType.Note:
                        text = (className = "footnote");
                        break;
                    case ElementType.Noteref:
                        {
                            text = (className = "noteref");
                            // Takes the digits that regexTextFormat finds in textid and adds one.
                            // For example, a match of "5" gives 6, which is then formatted with
                            // FormatTextID.
                            int num = int.Parse(this.regexTextFormat.Match(textid).Value) + 1;
                            value = string.Format("#{0}", string.Format(this.Info.FormatTextID, num));
                            break;
                        }
                    case ElementType.Prodnote:
                        text = (className = "optional-prodnote");
                        break;
                    case ElementType.Sidebar:
                        text = (className = "sidebar");
                        break;
                    // Untyped elements get a paragraph and a styled span at once. isInsertP is
                    // reset so the next element does not start a new paragraph because of this
                    // one.
                    default:
                        container = this.GetParagraph(element, true, false, string.Empty);
                        if (container != null)
                        {
                            span = this.ConverTextStyle("span", element.Value);
                        }
                        this.isInsertP = false;
                        break;
                }
                // When the insertion level ends in an element, this choice replaces any container
                // set in the default branch. Frame and table content goes into the enclosing frame
                // or table. Other content continues the last child if it is a non-empty p, and
                // otherwise gets a new paragraph.
                XNode lastNode = this.lastAddLevel.LastNode;
                if (lastNode is XElement)
                {
                    XElement lastChild = (XElement)lastNode;
                    if (element.OuterElement == ElementType.Frame)
                    {
                        container = this.GetFrameElement(lastChild);
                    }
                    else
                    {
                        if (element.OuterElement == ElementType.Table)
                        {
                            container = this.GetTableElement(lastChild);
                        }
                        else
                        {
                            if (className.Equals("footnote") || className.Equals("sidebar"))
                            {
                                container = this.lastAddLevel;
                            }
                            else
                            {
                                if (!lastChild.Name.LocalName.Equals("p", StringComparison.OrdinalIgnoreCase) || lastChild.LastNode == null)
                                {
                                    container = this.GetParagraph(element, false, false, null);
                                }
                                else
                                {
                                    container = lastChild;
                                }
                            }
                        }
                    }
                }
                else if (container == null)
                {
                    if (className.Equals("footnote") || className.Equals("sidebar"))
                    {
                        container = this.lastAddLevel;
                    }
                    else
                    {
                        container = this.GetParagraph(element, false, false, null) ?? this.lastAddLevel;
                    }
                }
                // Typed elements reach here without a span, so an empty one is created.
                if (span == null)
                {
                    span = new XElement(this.rootElement.Name.Namespace + "span");
                }
                span.SetAttributeValue("id", textid);
                // Typed spans get their class and a link to textpath, and become last. The default
                // branch's span keeps its text but does not become last.
                if (!string.IsNullOrEmpty(text))
                {
                    span.SetAttributeValue("class", text);
                    XElement anchor = this.ConverTextStyle("a", element.Value);
                    anchor.SetAttributeValue("href", textpath);
                    span.Add(anchor);
                    this.last = span;
                }
                container.Add(span);
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Wraps the block's styled text in a span with class "group" and id textid. isInsertP is
        /// cleared even when no paragraph was returned.
        /// </summary>
        public override bool AddBlockElement(BlockElement element, string textpath, string textid)
        {
            XElement paragraph = this.GetParagraph(element, true, false, string.Empty);
            if (paragraph != null)
            {
                XElement span = this.ConverTextStyle("span", element.Value);
                span.SetAttributeValue("id", textid);
                span.SetAttributeValue("class", "group");
                paragraph.Add(span);
            }
            this.isInsertP = false;
            return true;
        }

        /// <summary>
        /// The element must actually be a TextEXElement, otherwise the cast throws. Its TextID
        /// becomes the span id.
        /// </summary>
        public override bool AddTextElement(TextElement element)
        {
            XElement paragraph = this.GetParagraph(element, true, false, null);
            if (paragraph != null)
            {
                XElement span = this.ConverTextStyle("span", ((TextEXElement)element).Value);
                span.SetAttributeValue("id", element.TextID);
                paragraph.Add(span);
            }
            this.isInsertP = false;
            return true;
        }

        /// <summary>
        /// Picks the element that later content should attach to. If last is a ul, that list is
        /// returned and last moves up to its parent, closing the list. Inside a list context, a td
        /// last climbs to its nearest div ancestor, and a div whose first attribute contains
        /// "border-" yields that div's parent. All other cases return the insertion level.
        /// </summary>
        public override XElement GetLastParent()
        {
            XElement lastParent;
            if (this.last != null && this.last.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase))
            {
                lastParent = this.last;
                this.last = lastParent.Parent;
            }
            else
            {
                if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase) && this.last != null && this.last.Name.LocalName.ToLower().Equals("td"))
                {
                    lastParent = this.last;
                    while (!lastParent.Name.LocalName.Equals("div", StringComparison.OrdinalIgnoreCase))
                    {
                        lastParent = lastParent.Parent;
                    }
                }
                else
                {
                    if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase) && this.last != null && this.last.Name.LocalName.ToLower().Equals("div") && this.last.FirstAttribute != null && this.last.FirstAttribute.Value.ToLower().Contains("border-"))
                    {
                        lastParent = this.last;
                        lastParent = lastParent.Parent;
                    }
                    else
                    {
                        lastParent = this.lastAddLevel;
                    }
                }
            }
            return lastParent;
        }
        #endregion

        #region サブメソッド
        /// <summary>
        /// Replaces any existing style attribute with the given text unchanged.
        /// </summary>
        protected override void SetElementStyle(XElement element, string style)
        {
            element.SetAttributeValue("style", style);
        }

        protected override void SetHrElement(XElement div)
        {
            XElement content = new XElement(this.rootElement.Name.Namespace + "hr");
            div.Add(content);
        }

        /// <summary>
        /// The br always carries clear="all"; the clear argument does not affect the result.
        /// </summary>
        protected override XElement CreateBrFloatClearElement(string clear)
        {
            return new XElement(this.rootElement.Name.Namespace + "br", new XAttribute("clear", "all"));
        }

        /// <summary>
        /// Lists are built as ul elements. GetListAttributeValue below supplies "disc" as their
        /// attribute value.
        /// </summary>
        protected override string GetListElementName()
        {
            return "ul";
        }

        protected override string GetListAttributeValue()
        {
            return "disc";
        }

        protected override void SetRubyTag(XElement tag)
        {
            tag.Name = this.rootElement.Name.Namespace + "ruby";
        }

        /// <summary>
        /// Puts full-width parenthesis rp elements on both sides of the rt. Browsers that do not
        /// render ruby then show the reading in parentheses after the base text.
        /// </summary>
        protected override void SetRtTag(XElement tag)
        {
            tag.Name = this.rootElement.Name.Namespace + "rt";
            XElement openRp = new XElement(this.rootElement.Name.Namespace + "rp");
            openRp.Value = "（";
            tag.AddBeforeSelf(openRp);
            XElement closeRp = new XElement(this.rootElement.Name.Namespace + "rp");
            closeRp.Value = "）";
            tag.AddAfterSelf(closeRp);
        }

        /// <summary>
        /// Uses the document namespace and drops every attribute, so styling on the original tag is
        /// lost.
        /// </summary>
        protected override void SetUnderlineTag(XElement tag)
        {
            tag.Name = this.nameSpace + "u";
            tag.RemoveAttributes();
        }

        /// <summary>
        /// The color text becomes the whole style attribute and replaces any existing style.
        /// </summary>
        protected override void SetFontColorAttribute(XElement tag, string color)
        {
            tag.SetAttributeValue("style", color);
        }

        protected override void SetBoldTag(XElement tag)
        {
            tag.Name = this.rootElement.Name.Namespace + "b";
        }

        protected override void SetItalicTag(XElement tag)
        {
            tag.Name = this.rootElement.Name.Namespace + "i";
        }

        /// <summary>
        /// Returns the last child of parentInfo when parentInfo is a ul, and null otherwise or when
        /// the list has no children. The lastElement argument does not affect the result.
        /// </summary>
        protected override XElement GetListElement(XElement lastElement)
        {
            XElement list = null;
            XElement lastItem = null;
            if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase))
            {
                list = this.parentInfo;
            }
            if (list != null)
            {
                lastItem = (XElement)list.LastNode;
            }
            return lastItem;
        }

        /// <summary>
        /// Always passes false for isSetTableID and null for textpath, whatever the caller gives.
        /// </summary>
        protected override XElement GetParagraph(BaseElement element, bool isCheckOuterElement, bool isSetTableID, string textpath)
        {
            return base.GetParagraph(element, isCheckOuterElement, false, null);
        }

        /// <summary>
        /// Applies when the language is not "ar", the isVertical field is set, and the language is
        /// "ja" or IsJapaneseOutputType is true. For example, "en" with a Japanese output type and
        /// vertical text qualifies. Each sup, sub and u then loses its attributes and gets class
        /// "okuri", "mark" or "underline" respectively.
        /// </summary>
        private void SetJapaneseVerticalStyle()
        {
            bool isVerticalJapanese = false;
            if (!this.Info.CntInfo.Language.Equals("ar", StringComparison.OrdinalIgnoreCase))
            {
                if (this.Info.CntInfo.Language.Equals("ja", StringComparison.OrdinalIgnoreCase))
                {
                    if (this.isVertical)
                    {
                        isVerticalJapanese = true;
                    }
                }
                else
                {
                    if (this.IsJapaneseOutputType() && this.isVertical)
                    {
                        isVerticalJapanese = true;
                    }
                }
            }
            if (isVerticalJapanese)
            {
                IEnumerable<XElement> source = from el in this.xdoc.Descendants()
                                               where el.Name.LocalName.Equals("sub") || el.Name.LocalName.Equals("sup") || el.Name.LocalName.Equals("u")
                                               select el;
                if (source.Count<XElement>() != 0)
                {
                    foreach (XElement current in source)
                    {
                        if (current.Name.LocalName.Equals("sup"))
                        {
                            current.RemoveAttributes();
                            current.SetAttributeValue("class", "okuri");
                        }
                        if (current.Name.LocalName.Equals("sub"))
                        {
                            current.RemoveAttributes();
                            current.SetAttributeValue("class", "mark");
                        }
                        if (current.Name.LocalName.Equals("u"))
                        {
                            current.RemoveAttributes();
                            current.SetAttributeValue("class", "underline");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns "default_v.css" only when Info.CntInfo.IsVertical is true and the language is
        /// "ja", or is not "ar" but IsJapaneseOutputType is true. Every other case returns
        /// "default.css".
        /// </summary>
        private string GetCssFileName()
        {
            string text = "default.css";
            if (this.Info.CntInfo.Language.Equals("ar", StringComparison.OrdinalIgnoreCase))
            {
                text = "default.css";
            }
            else
            {
                if (this.Info.CntInfo.Language.Equals("ja", StringComparison.OrdinalIgnoreCase))
                {
                    if (this.Info.CntInfo.IsVertical)
                    {
                        text = "default_v.css";
                    }
                    else
                    {
                        text = "default.css";
                    }
                }
                else
                {
                    if (this.IsJapaneseOutputType())
                    {
                        if (this.Info.CntInfo.IsVertical)
                        {
                            text = "default_v.css";
                        }
                        else
                        {
                            text = "default.css";
                        }
                    }
                    else
                    {
                        text = "default.css";
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// "ar" gives rtl when vertical and ltr otherwise. "ja", or a Japanese output type, gives
        /// the tate class with id honbun when vertical and an empty string when not. Other
        /// languages give rtl or ltr by the same flag. An empty result means CloseProject adds no
        /// wrapper div.
        /// </summary>
        private string GetDirectionAttribute()
        {
            string empty = string.Empty;
            if (this.Info.CntInfo.Language.Equals("ar", StringComparison.OrdinalIgnoreCase))
            {
                if (this.Info.CntInfo.IsVertical)
                {
                    empty = "class=\"rtl\" dir=\"rtl\"";
                }
                else
                {
                    empty = "class=\"ltr\" dir=\"ltr\"";
                }
            }
            else
            {
                if (this.Info.CntInfo.Language.Equals("ja", StringComparison.OrdinalIgnoreCase))
                {
                    if (this.Info.CntInfo.IsVertical)
                    {
                        empty = "class=\"tate\" id=\"honbun\"";
                    }
                }
                else
                {
                    if (this.IsJapaneseOutputType())
                    {
                        if (this.Info.CntInfo.IsVertical)
                        {
                            empty = "class=\"tate\" id=\"honbun\"";
                        }
                    }
                    else
                    {
                        if (this.Info.CntInfo.IsVertical)
                        {
                            empty = "class=\"rtl\" dir=\"rtl\"";
                        }
                        else
                        {
                            empty = "class=\"ltr\" dir=\"ltr\"";
                        }
                    }
                }
            }
            return empty;
        }
        #endregion

        #region Classクラス
        /// <summary>
        /// StringWriterを継承し、エンコーディングを変更する
        /// </summary>
        protected class StringWriterEx : StringWriter
        {

            public StringWriterEx()
            {
            }

            public StringWriterEx(IFormatProvider formatProvider) : base(formatProvider)
            {
            }

            public StringWriterEx(StringBuilder sb) : base(sb)
            {
            }

            public StringWriterEx(StringBuilder sb, IFormatProvider formatProvider) : base(sb, formatProvider)
            {
            }

            //スーパークラスのEncodingプロパティをオーバーライドし、プロパティ値を返す部分を書き換える
            public override Encoding Encoding
            {
                // Throws if OuterClass is unset. CloseProject assigns it right after constructing
                // the writer.
                get
                {
                    return this.OuterClass.FileEncoding;
                }
            }

            public VelvevioXhtml4Authoring OuterClass { get; set; }
        }
        #endregion
    }
}
