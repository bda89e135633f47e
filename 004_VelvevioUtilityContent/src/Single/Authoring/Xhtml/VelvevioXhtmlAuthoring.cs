/*
 * Builds one XHTML content document as an in-memory XDocument from a stream of element calls, then
 * writes it to disk. OpenProject either loads the file named by the id or creates a new
 * html/head/body skeleton. The Add methods then append sections, headings, paragraphs, spans,
 * figures, tables, frames, lists and breaks. CloseProject fills the head of a new document,
 * rewrites empty paragraphs as br elements, adjusts sub/sup classes for vertical text and saves.
 * The methods share cursor state: lastAddLevel is the current container, last is the newest
 * element, lastParagraph is a pending paragraph, and parentInfo is an enclosing ul or figure
 * supplied through SetParent. Info must be set and OpenProject called before any Add method, and
 * CloseProject comes last.
 */
using Velvevio.Utility.Content.Access.Text;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Utility.Event;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace Velvevio.Utility.Content.Single.Authoring.Xhtml
{
    /// <summary>
    /// XHTML制作
    /// </summary>
    public class VelvevioXhtmlAuthoring : Core.BuildTextAuthoring
    {
        /// <summary>
        /// Document under construction; CloseProject sets it back to null after saving, so a second
        /// CloseProject returns false until the next OpenProject.
        /// </summary>
        protected XDocument xdoc;
        /// <summary>
        /// Only the write lock is ever taken, so it serializes the building calls that use it;
        /// AddTextElement, SetParent and the navigation getters run without it.
        /// </summary>
        protected ReaderWriterLockSlim rwlock;
        /// <summary>
        /// XHTML namespace assigned in OpenProject; most new elements take rootElement's namespace
        /// instead, which is the same namespace for a newly created document.
        /// </summary>
        protected XNamespace nameSpace;
        protected XElement rootElement;
        protected XElement headElement;
        /// <summary>
        /// The body element; AddSectionElement searches its descendants for earlier headings and
        /// SetSectionAttribute for sections.
        /// </summary>
        protected XElement book;
        /// <summary>
        /// Container that AddSectionElement adds a sibling section to; after each section call it
        /// holds that new section, whose first child is the heading CloseProject uses as the title.
        /// </summary>
        protected XElement bodymatter;
        /// <summary>
        /// Current container that new paragraphs, figures, tables, frames and lists are appended
        /// to; AddSectionElement moves it to the section it creates.
        /// </summary>
        protected XElement lastAddLevel;
        /// <summary>
        /// Paragraph made by AddPElement or by AddBrElement that GetParagraph hands out once and
        /// then clears, so the next text lands in it even while it is still empty.
        /// </summary>
        protected XElement lastParagraph;
        protected string xmlPath;
        /// <summary>
        /// True only when OpenProject created a new document; it makes CloseProject write head
        /// content and AddSectionElement set section attributes.
        /// </summary>
        protected bool isFirstSection;
        /// <summary>
        /// Most recently added element, returned by GetLastNavi and moved by GetLastParent.
        /// </summary>
        protected XElement last;
        /// <summary>
        /// Enclosing element set from outside through SetParent; a ul lets list items and nested
        /// lists go into it, and a figure lets content go into a frame div or a table cell.
        /// </summary>
        protected XElement parentInfo;
        /// <summary>
        /// Inline tags whose presence sends text through the parsing branch of ConverTextStyle
        /// instead of plain-text stripping.
        /// </summary>
        protected Regex regexStyle;
        /// <summary>
        /// SPAN tags carrying style or class; a match triggers the XHTML conversion pass that turns
        /// those spans into U, FONT and EM placeholders.
        /// </summary>
        protected Regex regexUnderlineStyle;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VelvevioXhtmlAuthoring()
        {
            this.rwlock = new ReaderWriterLockSlim();
            this.isFirstSection = false;
            this.regexStyle = new Regex(@"<(RT|U|B|I|FONT|EM|sup|sub)>", RegexOptions.IgnoreCase);
            this.regexUnderlineStyle = new Regex(@"<(SPAN style=""(.*)""(.*?)|SPAN class=(.*) (.*?)|SPAN style=""(.*)""|SPAN class=(.*))>", RegexOptions.IgnoreCase);
            // Matches the run of digits at the end of a string, used to read the number at the end
            // of a note text id.
            this.regexTextFormat = new Regex("[0-9]+$");
        }
        /// <summary>
        /// Asked once in CloseProject; the handler must return a boxed bool because the result is
        /// cast, and true makes the close pad a near-empty container with an empty paragraph.
        /// </summary>
        public event ReturnObjectEventHandler<SimpleEventArgs<string>> IsLastHtml;
        /// <summary>
        /// 変換情報
        /// </summary>
        public ConvertInfo Info { get; set; }

        /// <summary>
        /// プロジェクトを開く
        /// </summary>
        /// <param name="id">プロジェクトを一意に求めるための情報</param>
        /// <returns>成功したか</returns>
        public override bool OpenProject(string id)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // An empty id leaves all state untouched; the finally block still releases the
                // lock.
                if (String.IsNullOrEmpty(id))
                {
                    return false;
                }

                // The id is used as the file path that CloseProject saves to.
                this.xmlPath = id;
                this.xdoc = new XDocument();
                this.nameSpace = "http://www.w3.org/1999/xhtml";
                // For an existing file, whitespace is preserved on load and the html, head and
                // body references are taken from a scan in document order that returns as soon as
                // body is found. This branch sets only rootElement, headElement and book;
                // lastAddLevel, last and bodymatter keep whatever values they held before.
                if (File.Exists(this.xmlPath))
                {
                    this.isFirstSection = false;
                    this.xdoc = XDocument.Load(this.xmlPath, LoadOptions.PreserveWhitespace);
                    foreach (var element in this.xdoc.Descendants())
                    {
                        if (element.Name.LocalName.Equals("html"))
                        {
                            this.rootElement = element;
                        }
                        else if (element.Name.LocalName.Equals("head"))
                        {
                            this.headElement = element;
                        }
                        else if (element.Name.LocalName.Equals("body"))
                        {
                            this.book = element;
                            return true;
                        }
                    }
                }
                else
                {
                    // A new document gets its head filled at close, and its first section gets the
                    // sectionstart id.
                    this.isFirstSection = true;
                    // Doctype named html with no public id, system id or internal subset.
                    this.xdoc.Add(new XDocumentType("html", null, null, null));
                    this.nameSpace = "http://www.w3.org/1999/xhtml";
                    XNamespace opsns = "http://www.idpf.org/2007/ops";
                    // The root declares the epub prefix for the ops namespace, which
                    // AddSkippableElement later uses for epub:type, and sets both lang and
                    // xml:lang to the same language.
                    if (this.Info == null)
                    {
                        this.rootElement = new XElement(this.nameSpace + "html",
                            new XAttribute(XNamespace.Xmlns + "epub", opsns.NamespaceName),
                            new XAttribute("lang", "ja"),
                            new XAttribute(XNamespace.Xml + "lang", "ja"));
                    }
                    else
                    {
                        this.rootElement = new XElement(this.nameSpace + "html",
                            new XAttribute(XNamespace.Xmlns + "epub", opsns.NamespaceName),
                            new XAttribute("lang", this.Info.CntInfo.Language),
                            new XAttribute(XNamespace.Xml + "lang", this.Info.CntInfo.Language));
                    }

                    this.xdoc.Add(this.rootElement);
                    this.headElement = new XElement(this.nameSpace + "head");
                    this.rootElement.Add(this.headElement);
                    this.book = new XElement(this.nameSpace + "body");
                    this.rootElement.Add(this.book);
                    // All three cursors start at body, so the first section, paragraph or figure
                    // is appended directly under body.
                    this.lastAddLevel = this.book;
                    this.last = this.book;
                    this.bodymatter = this.book;
                }

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// プロジェクトを閉じる
        /// </summary>
        /// <returns>成功したか</returns>
        public override bool CloseProject()
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // Returns false when no document is open, for example on a repeated close.
                if (this.xdoc != null)
                {
                    // Head content is written only for documents created by OpenProject; a loaded
                    // file keeps its existing head.
                    if (this.isFirstSection)
                    {
                        XElement meta = new XElement(this.rootElement.Name.Namespace + "meta", new XAttribute("charset", "UTF-8"));
                        // The title is the text of bodymatter's first child. After
                        // AddSectionElement that child is the heading of the most recently added
                        // section, so headings "Chapter 1" then "1.1" give the title "1.1".
                        XElement title = new XElement(this.rootElement.Name.Namespace + "title", ((XElement)this.bodymatter.FirstNode).Value);
                        this.headElement.Add(meta);
                        XElement commonCssLink = new XElement(this.rootElement.Name.Namespace + "link",
                            new XAttribute("rel", "stylesheet"),
                            new XAttribute("href", "../styles/ebook_common.css"),
                            new XAttribute("type", "text/css"));
                        XElement styleCssLink = new XElement(this.rootElement.Name.Namespace + "link",
                            new XAttribute("rel", "stylesheet"),
                            new XAttribute("href", "../styles/ebook_style.css"),
                            new XAttribute("type", "text/css"));
                        // Head order is meta, the common stylesheet, the style stylesheet, the
                        // links added by SetCssElement, and finally the title.
                        this.headElement.Add(commonCssLink);
                        this.headElement.Add(styleCssLink);
                        SetCssElement();
                        this.headElement.Add(title);
                    }

                    // Every p with no child nodes is renamed to br. Its attributes are all removed
                    // only when it has a non-empty style other than "clear:both;". For example, an
                    // empty paragraph from AddBrElement with Clear "clear:both;" becomes a br that
                    // keeps that style, while one with style "text-align:center;" becomes a bare
                    // br.
                    var emptyPs = from el in this.xdoc.Descendants()
                                 where el.Name.LocalName.Equals("p") && el.FirstNode == null
                                 select el;
                    if (emptyPs.Count() != 0)
                    {
                        foreach (var element in emptyPs)
                        {
                            element.Name = this.nameSpace + "br";
                            var at = element.Attribute("style");
                            if (at != null && !String.IsNullOrEmpty(at.Value) && !at.Value.Equals("clear:both;", StringComparison.OrdinalIgnoreCase))
                            {
                                element.RemoveAttributes();
                            }
                        }
                    }

                    // In vertical text, every sup loses its attributes and gets class okuri, and
                    // every sub loses its attributes and gets class mark.
                    if (this.Info.CntInfo.IsVertical)
                    {
                        var subSupUElements = from el in this.xdoc.Descendants()
                                      where el.Name.LocalName.Equals("sub") || el.Name.LocalName.Equals("sup") || el.Name.LocalName.Equals("u")
                                      select el;

                        if (subSupUElements.Count() != 0)
                        {
                            foreach (var element in subSupUElements)
                            {
                                if (element.Name.LocalName.Equals("sup"))
                                {
                                    element.RemoveAttributes();
                                    element.SetAttributeValue("class", "okuri");
                                }

                                if (element.Name.LocalName.Equals("sub"))
                                {
                                    element.RemoveAttributes();
                                    element.SetAttributeValue("class", "mark");
                                }
                            }
                        }
                    }

                    if (this.IsLastHtml != null && (bool)this.IsLastHtml(this, new SimpleEventArgs<string>(null)))
                    {
                        // A container holding at most one node, such as a section with only its
                        // heading, gets an empty p. This runs after the empty-paragraph pass, so
                        // this p is saved as a p and not a br.
                        if (this.lastAddLevel.Nodes().Count() <= 1)
                        {
                            this.lastAddLevel.Add(new XElement(this.lastAddLevel.Name.Namespace + "p"));
                        }
                    }

                    // DisableFormatting writes the tree without added indentation, and
                    // OmitDuplicateNamespaces drops xmlns declarations that repeat one already in
                    // scope.
                    var option = SaveOptions.DisableFormatting | SaveOptions.OmitDuplicateNamespaces;
                    this.xdoc.Save(this.xmlPath, option);
                    // Clearing the document and path marks the project closed, so a later
                    // CloseProject returns false.
                    this.xdoc = null;
                    this.xmlPath = String.Empty;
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
        /// 複数言語情報
        /// </summary>
        /// <param name="info">複数言語情報</param>
        /// <returns>成功したか</returns>
        public override bool SetContentInfo(ContentInfo info)
        {
            // The content info passed here is not stored; language and direction come from
            // Info.CntInfo instead.
            return true;
        }

        /// <summary>
        /// Sectionの挿入
        /// </summary>
        /// <param name="element">Section要素</param>
        /// <param name="textpath">テキストファイルパス</param>
        /// <param name="textid">テキストのタグID</param>
        /// <returns>成功したか</returns>
        public override bool AddSectionElement(SectionElement element, string textpath, string textid)
        {
            // element.Level also names the heading, so a level of 3 produces an h3.
            Int32 curLevel = element.Level;
            // Zero means no earlier heading was taken into account, so the new heading opens Level
            // nested sections from the current container.
            Int32 lastLevel = 0;
            this.rwlock.EnterWriteLock();
            try
            {
                // Unless each section gets its own text file, the last heading already in body
                // sets the starting depth, and the container moves to that heading's section. For
                // example, a last heading of h2 gives lastLevel 2 and lastAddLevel set to the h2's
                // section.
                if (this.Info.DivisionUnit != ConvertInfo.DivTextFile.Section)
                {
                    var headings = from el in this.book.Descendants()
                                 where el.Name.LocalName.Equals("h1") ||
                                 el.Name.LocalName.Equals("h2") ||
                                 el.Name.LocalName.Equals("h3") ||
                                 el.Name.LocalName.Equals("h4") ||
                                 el.Name.LocalName.Equals("h5") ||
                                 el.Name.LocalName.Equals("h6")
                                 select el;
                    if (headings.Count() > 0)
                    {
                        var hElement = headings.Last();
                        // Heading depth comes from the digit in the name, so "h4" gives 4.
                        lastLevel = int.Parse(hElement.Name.LocalName.Replace("h", string.Empty));
                        this.lastAddLevel = hElement.Parent;
                    }
                }

                // Going deeper creates Level minus lastLevel nested sections, each inside the
                // previous one. For example, with lastLevel 1 and Level 3, two sections are nested
                // inside the h1's section, and the heading goes into the inner one.
                if (curLevel > lastLevel)
                {
                    for (; curLevel > lastLevel; curLevel--)
                    {
                        XElement sectionElement = new XElement(this.nameSpace + "section");
                        this.lastAddLevel.Add(sectionElement);
                        this.last = sectionElement;
                        this.lastAddLevel = sectionElement;
                    }

                    curLevel = element.Level;
                }
                else
                {
                    // Going shallower walks up from the current container, counting lastLevel down
                    // at each section passed, until Level exceeds the count or body is reached.
                    // Example: from an h3's section with Level 2, the walk reaches the h2's
                    // section (lastLevel 2) and then the h1's section (lastLevel 1) and stops, so
                    // the new section becomes a sibling of the h2's section.
                    if (curLevel < lastLevel)
                    {
                        var elem = this.lastAddLevel;
                        while (curLevel <= lastLevel)
                        {
                            elem = elem.Parent;
                            this.bodymatter = elem;
                            if (elem.Name.LocalName.Equals("body"))
                            {
                                break;
                            }

                            if (elem.Name.LocalName.Equals("section"))
                            {
                                lastLevel--;
                            }
                        }
                    }
                    else
                    {
                        // At the same level, the new section becomes a sibling of the current
                        // section; if the container is body itself, bodymatter is left as it was.
                        if (this.lastAddLevel.Name.LocalName.Equals("section"))
                        {
                            this.bodymatter = this.lastAddLevel.Parent;
                        }
                    }

                    XElement sectionElement = new XElement(this.nameSpace + "section");
                    this.bodymatter.Add(sectionElement);
                    this.last = sectionElement;
                }

                // Both cursors move to the new section, so the following paragraphs and figures
                // land inside it.
                this.bodymatter = this.last;
                this.lastAddLevel = this.last;
                // Section attributes are written only while building a new document.
                if (this.isFirstSection)
                {
                    SetSectionAttribute(element);
                }

                // The heading text passes through ConverTextStyle, and the resulting span carries
                // textid; afterwards last points at the heading element, not at the section.
                XElement hElem = new XElement(this.rootElement.Name.Namespace + "h" + element.Level.ToString());
                var headingSpan = ConverTextStyle("span", element.Value);
                headingSpan.SetAttributeValue("id", textid);
                hElem.Add(headingSpan);
                this.last.Add(hElem);
                this.last = hElem;
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Div以外で改編可能な要素を挿入
        /// </summary>
        /// <param name="element">Skippable要素</param>
        /// <param name="textpath">テキストファイルパス</param>
        /// <param name="textid">テキストのタグID</param>
        /// <returns>成功したか</returns>
        public override bool AddSkippableElement(SkippableElement element, string textpath, string textid)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                string epubtype = string.Empty;
                string epubclass = string.Empty;

                // Each supported type sets a class and an epub:type value; any other type returns
                // false without touching the document.
                switch (element.Type)
                {
                    case ElementType.PageNormal:
                        epubclass = "normal";
                        epubtype = "pagebreak";
                        break;
                    case ElementType.PageFront:
                        epubclass = "front";
                        epubtype = "pagebreak";
                        break;
                    case ElementType.PageSpecial:
                        epubclass = "special";
                        epubtype = "pagebreak";
                        break;
                    case ElementType.LineNumber:
                        epubclass = "index";
                        epubtype = "index";
                        break;
                    case ElementType.Note:
                        epubclass = "note";
                        epubtype = "note";
                        break;
                    case ElementType.Noteref:
                        epubclass = "noteref";
                        epubtype = "noteref";
                        // textid must end in digits, because Int32.Parse throws otherwise. The
                        // number plus one is formatted through Info.FormatTextID into a fragment
                        // link, so an id ending in 12 produces the link for text number 13.
                        Int32 noteFormat = Int32.Parse(this.regexTextFormat.Match(textid).Value) + 1;
                        string noteHref = string.Format("#{0}", string.Format(this.Info.FormatTextID, noteFormat));
                        break;
                    case ElementType.Annotation:
                        epubclass = "annotation";
                        epubtype = "annotation";
                        break;
                    case ElementType.Prodnote:
                        epubclass = "help";
                        epubtype = "help";
                        break;
                    case ElementType.Sidebar:
                        epubclass = "sidebar";
                        epubtype = "sidebar";
                        break;
                    default:
                        return false;
                }

                XElement last = null;
                XElement addElem = null;
                // The target is chosen in this order: a frame div or table cell found through
                // parentInfo; for noteref, pagebreak and help, the last element when it is a
                // non-empty p, otherwise the result of GetParagraph; and finally the current
                // container. Note, annotation, sidebar and index spans outside a frame or table
                // always go straight into the container.
                if (this.lastAddLevel.LastNode is XElement)
                {
                    XElement lastElement = (XElement)this.lastAddLevel.LastNode;
                    if (element.OuterElement == ElementType.Frame)
                    {
                        last = GetFrameElement(lastElement);
                    }
                    else if (element.OuterElement == ElementType.Table)
                    {
                        last = GetTableElement(lastElement);
                    }

                    if (last == null)
                    {
                        if (epubtype.Equals("noteref") || epubtype.Equals("pagebreak") || epubtype.Equals("help"))
                        {
                            if (lastElement.Name.LocalName.Equals("p", StringComparison.OrdinalIgnoreCase) && lastElement.LastNode != null)
                            {
                                last = lastElement;
                            }
                            else
                            {
                                last = GetParagraph(false, element);
                            }
                        }
                    }
                }

                if (last == null)
                {
                    // Falling back to the container discards the pending paragraph, so later text
                    // does not jump back into a paragraph created before this element.
                    this.lastParagraph = null;
                    last = this.lastAddLevel;
                }

                addElem = ConverTextStyle("span", element.Value);
                addElem.SetAttributeValue("id", textid);
                // epub:type is set in the ops namespace, which the root of a new document binds to
                // the epub prefix.
                addElem.SetAttributeValue(XNamespace.Get("http://www.idpf.org/2007/ops") + "type", epubtype);
                if (!string.IsNullOrEmpty(epubclass))
                {
                    addElem.SetAttributeValue("class", epubclass);
                }

                last.Add(addElem);

                // last points at the inserted span.
                this.last = addElem;
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Block要素の挿入
        /// </summary>
        /// <param name="element">Block要素</param>
        /// <param name="textpath">テキストファイルパス</param>
        /// <param name="textid">テキストのタグID</param>
        /// <returns>成功したか</returns>
        public override bool AddBlockElement(BlockElement element, string textpath, string textid)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // GetParagraph checks list, frame and table placement first, so block text can
                // join a list item, a frame div or a table cell as well as a paragraph; last is
                // not updated here.
                var last = GetParagraph(true, element);
                var addElem = ConverTextStyle("span", element.Value);
                addElem.SetAttributeValue("id", textid);
                last.Add(addElem);

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 画像要素の挿入
        /// </summary>
        /// <param name="element">画像要素</param>
        /// <returns>成功したか</returns>
        public override bool AddImageElement(ImageElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                XElement last = null;
                // An image goes into a frame div or table cell only when the container's last node
                // is an element and parentInfo is a matching figure; otherwise it goes into the
                // current container.
                if (this.lastAddLevel.LastNode is XElement)
                {
                    XElement lastElement = (XElement)this.lastAddLevel.LastNode;
                    if (element.OuterElement == ElementType.Frame)
                    {
                        last = GetFrameElement(lastElement);
                    }
                    else if (element.OuterElement == ElementType.Table)
                    {
                        last = GetTableElement(lastElement);
                    }
                }

                if (last == null)
                {
                    last = this.lastAddLevel;
                }

                XElement figure = new XElement(this.rootElement.Name.Namespace + "figure");
                if (!string.IsNullOrEmpty(element.Align))
                {
                    figure.SetAttributeValue("style", element.Align);
                }

                // The caption is built once and placed either before or after the img, depending
                // on IsCaptionUpper; without caption text there is no figcaption and CaptionID is
                // ignored.
                XElement caption = null;
                if (!string.IsNullOrEmpty(element.Caption))
                {
                    caption = new XElement(this.rootElement.Name.Namespace + "figcaption", element.Caption);
                    if (!string.IsNullOrEmpty(element.CaptionID))
                    {
                        caption.SetAttributeValue("id", element.CaptionID);
                    }
                }

                if (caption != null)
                {
                    if (element.IsCaptionUpper)
                    {
                        figure.Add(caption);
                    }
                }

                // Every "image/" is removed from the uri before it is prefixed, so
                // "image/cover.jpg" becomes "../images/cover.jpg".
                var uri = element.Uri.Replace("image/", string.Empty);
                string path = string.Format("../images/{0}", uri);
                XElement addElem = new XElement(this.rootElement.Name.Namespace + "img", new XAttribute("src", path));
                // alt is always written, empty when the element has none, and AltID becomes the
                // img id only when alt text exists.
                if (!string.IsNullOrEmpty(element.Alt))
                {
                    addElem.SetAttributeValue("alt", element.Alt);
                    if (!string.IsNullOrEmpty(element.AltID))
                    {
                        addElem.SetAttributeValue("id", element.AltID);
                    }
                }
                else
                {
                    addElem.SetAttributeValue("alt", string.Empty);
                }

                // Width and height from GetImageSize become an inline style, for example "width:
                // 100px; height: 50px;".
                var imageSize = GetImageSize(element);
                if (!String.IsNullOrEmpty(imageSize))
                {
                    addElem.SetAttributeValue("style", imageSize);
                }

                figure.Add(addElem);
                if (caption != null)
                {
                    if (!element.IsCaptionUpper)
                    {
                        figure.Add(caption);
                    }
                }

                last.Add(figure);
                this.last = figure;
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Table要素の挿入
        /// </summary>
        /// <param name="element">Table要素</param>
        /// <returns>成功したか</returns>
        public override bool AddTableElement(TableElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                XElement figure = null;
                // Table calls must come in order: Table creates the figure in the current
                // container, Tr then expects that figure to still be the container's last node,
                // and Td expects a row to exist in it.
                switch (element.Type)
                {
                    case ElementType.Table:
                        figure = new XElement(this.rootElement.Name.Namespace + "figure");
                        if (!string.IsNullOrEmpty(element.Align))
                        {
                            figure.SetAttributeValue("style", element.Align.ToLower());
                        }

                        XElement caption = null;
                        if (!string.IsNullOrEmpty(element.Caption))
                        {
                            caption = new XElement(this.rootElement.Name.Namespace + "figcaption", element.Caption);
                            if (!string.IsNullOrEmpty(element.CaptionID))
                            {
                                caption.SetAttributeValue("id", element.CaptionID);
                            }
                        }

                        if (caption != null)
                        {
                            if (element.IsCaptionUpper)
                            {
                                figure.Add(caption);
                            }
                        }

                        XElement table = new XElement(this.rootElement.Name.Namespace + "table");
                        if (!string.IsNullOrEmpty(element.Border))
                        {
                            table.SetAttributeValue("style", element.Border.ToLower());
                        }

                        figure.Add(table);
                        if (caption != null)
                        {
                            if (!element.IsCaptionUpper)
                            {
                                figure.Add(caption);
                            }
                        }

                        // The figure holds the table and an optional caption placed before or
                        // after it, and GetTableElement and the Tr and Td cases later look up the
                        // table in that figure.
                        this.lastAddLevel.Add(figure);
                        break;
                    case ElementType.Tr:
                        figure = (XElement)this.lastAddLevel.LastNode;
                        XElement tableElement = null;
                        // The table is the figure's last child when the caption is above it or
                        // absent, and the first child when the caption sits below it.
                        if (((XElement)figure.LastNode).Name.LocalName.Equals("table"))
                        {
                            tableElement = (XElement)figure.LastNode;
                        }
                        else
                        {
                            tableElement = (XElement)figure.FirstNode;
                        }

                        tableElement.Add(new XElement(this.rootElement.Name.Namespace + "tr"));
                        break;
                    case ElementType.Td:
                        figure = (XElement)this.lastAddLevel.LastNode;
                        if (((XElement)figure.LastNode).Name.LocalName.Equals("table"))
                        {
                            tableElement = (XElement)figure.LastNode;
                        }
                        else
                        {
                            tableElement = (XElement)figure.FirstNode;
                        }

                        // A cell always goes into the table's last row, whose last node must be a
                        // tr added by the Tr case.
                        var tr = (XElement)tableElement.LastNode;
                        var td = new XElement(this.rootElement.Name.Namespace + "td");
                        // The td style comes from GetTableStyle, which lowercases Align by
                        // default; colspan and rowspan are copied only when given.
                        td.SetAttributeValue("style", GetTableStyle(element));
                        if (!string.IsNullOrEmpty(element.Colspan))
                        {
                            td.SetAttributeValue("colspan", element.Colspan);
                        }

                        if (!string.IsNullOrEmpty(element.Rowspan))
                        {
                            td.SetAttributeValue("rowspan", element.Rowspan);
                        }

                        tr.Add(td);
                        break;
                    default:
                        return false;
                }

                // For all three table types, last ends at the figure, not at the row or cell.
                this.last = figure;
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Frame要素の挿入
        /// </summary>
        /// <param name="element">Frame要素</param>
        /// <returns>成功したか</returns>
        public override bool AddFrameElement(FrameElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                XElement figure = new XElement(this.rootElement.Name.Namespace + "figure");
                if (!string.IsNullOrEmpty(element.Align))
                {
                    figure.SetAttributeValue("style", element.Align);
                }

                // The figure's only child is this div, which GetFrameElement later returns so that
                // framed content is appended into it.
                XElement div = new XElement(this.rootElement.Name.Namespace + "div");
                if (!string.IsNullOrEmpty(element.Border))
                {
                    // A black border color is dropped, and element.Border itself is changed. For
                    // example, "border: 1px solid; border-color: rgb(0,0,0);" becomes "border: 1px
                    // solid;".
                    if (element.Border.Contains("border-color: rgb(0,0,0);"))
                    {
                        element.Border = element.Border.Replace("border-color: rgb(0,0,0);", string.Empty).Trim();
                    }
                    div.SetAttributeValue("style", element.Border);
                }

                figure.Add(div);

                this.lastAddLevel.Add(figure);
                this.last = figure;
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Boundary要素の挿入
        /// </summary>
        /// <param name="element">Boundary要素</param>
        /// <returns>成功したか</returns>
        public override bool AddBoundaryElement(BoundaryElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                XElement last = null;
                if (this.lastAddLevel.LastNode is XElement)
                {
                    XElement lastElement = (XElement)this.lastAddLevel.LastNode;
                    if (element.OuterElement == ElementType.Frame)
                    {
                        last = GetFrameElement(lastElement);
                    }
                    else if (element.OuterElement == ElementType.Table)
                    {
                        last = GetTableElement(lastElement);
                    }
                }

                if (last == null)
                {
                    last = this.lastAddLevel;
                }

                // The rule is wrapped in a figure so it can carry the Align style; placement
                // follows the same frame, table and container order as images.
                var figure = new XElement(this.nameSpace + "figure");
                if (!string.IsNullOrEmpty(element.Align))
                {
                    figure.SetAttributeValue("style", element.Align);
                }

                var hr = new XElement(this.nameSpace + "hr");
                figure.Add(hr);
                last.Add(figure);

                this.last = figure;
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// List要素の挿入
        /// </summary>
        /// <param name="element">List要素</param>
        /// <returns>成功したか</returns>
        public override bool AddListElement(ListElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                XElement ListElement = null;
                switch (element.Type)
                {
                    case ElementType.List:
                        XElement last = null;
                        if (this.lastAddLevel.LastNode is XElement)
                        {
                            XElement lastElement = (XElement)this.lastAddLevel.LastNode;
                            // A new list nests inside parentInfo when that is a ul; otherwise it
                            // goes into a frame div, a table cell or the current container. These
                            // checks run only when the container's last node is an element.
                            if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase))
                            {
                                last = this.parentInfo;
                            }
                            else if (element.OuterElement == ElementType.Frame)
                            {
                                last = GetFrameElement(lastElement);
                            }
                            else if (element.OuterElement == ElementType.Table)
                            {
                                last = GetTableElement(lastElement);
                            }
                        }

                        if (last == null)
                        {
                            last = this.lastAddLevel;
                        }

                        ListElement = new XElement(this.rootElement.Name.Namespace + "ul");
                        // The ul's style comes from Mark.
                        ListElement.SetAttributeValue("style", element.Mark);

                        last.Add(ListElement);
                        break;
                    case ElementType.Li:
                        // Li expects SetParent to have supplied the ul; the new li is appended to
                        // it, and last points at the ul rather than the li.
                        ListElement = this.parentInfo;
                        ListElement.Add(new XElement(this.rootElement.Name.Namespace + "li"));
                        break;
                    default:
                        return false;
                }

                this.last = ListElement;
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Br要素の挿入
        /// </summary>
        /// <param name="element">Br要素</param>
        /// <returns>成功したか</returns>
        public override bool AddBrElement(BrElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                XElement br = null;
                XElement last = null;
                // Nothing is added when the container's last node is not an element, for example
                // in an empty section.
                if (this.lastAddLevel.LastNode is XElement)
                {
                    XElement lastElement = (XElement)this.lastAddLevel.LastNode;
                    if (element.OuterElement == ElementType.Frame)
                    {
                        last = GetFrameElement(lastElement);
                        br = new XElement(this.rootElement.Name.Namespace + "br");
                    }
                    else if (element.OuterElement == ElementType.Table)
                    {
                        last = GetTableElement(lastElement);
                        br = new XElement(this.rootElement.Name.Namespace + "br");
                    }

                    if (last == null)
                    {
                        // An out-of-paragraph break adds no br. It opens a new empty paragraph,
                        // held as pending, that takes Clear as its style; if no text joins it,
                        // CloseProject later turns it into a br.
                        if (element.IsOutParagraph)
                        {
                            this.lastParagraph = AddParagraph();
                            if (!string.IsNullOrEmpty(element.Clear))
                            {
                                this.lastParagraph.SetAttributeValue("style", element.Clear);
                            }
                        }
                        else
                        {
                            // An in-paragraph break is appended to whatever element is last in the
                            // container.
                            last = lastElement;
                            br = new XElement(this.rootElement.Name.Namespace + "br");
                        }
                    }
                }

                if (br != null)
                {
                    if (!string.IsNullOrEmpty(element.Clear))
                    {
                        br.SetAttributeValue("style", element.Clear);
                    }

                    last.Add(br);
                }

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// P要素の挿入
        /// </summary>
        /// <param name="element">P要素</param>
        /// <returns>成功したか</returns>
        public override bool AddPElement(PtagElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // The new paragraph becomes pending, so the next GetParagraph returns it while it
                // is still empty. After text joins it, it is a non-empty last p, and later text
                // keeps joining it until another element is appended.
                this.lastParagraph = AddParagraph();
                if (!string.IsNullOrEmpty(element.Arrange))
                {
                    // Arrange becomes the inline style and Break becomes the class.
                    this.lastParagraph.SetAttributeValue("style", element.Arrange);
                }

                if (!string.IsNullOrEmpty(element.Break))
                {
                    this.lastParagraph.SetAttributeValue("class", element.Break);
                }

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// TextEX要素の追加
        /// </summary>
        /// <param name="element">TextEX要素</param>
        /// <returns>成功したか</returns>
        public override bool AddTextElement(TextElement element)
        {
            // No lock is taken here. element must be a TextEXElement because of the cast, and the
            // span carries element.TextID rather than a separate id argument.
            var paragraph = GetParagraph(true, element);
            var el = ConverTextStyle("span", ((TextEXElement)element).Value);
            el.SetAttributeValue("id", element.TextID);
            paragraph.Add(el);
            return true;
        }

       /// <summary>
       /// Gives callers the newest element, for example so they can pass it back through SetParent
       /// to nest later content.
       /// </summary>
       public XElement GetLastNavi()
        {
            return this.last;
        }

        public XElement GetLastParent()
        {
            XElement last;
            // When last is a ul, that ul is returned and last moves up to its parent, so each call
            // climbs one list level.
            if (this.last != null && this.last.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase))
            {
                last = this.last;
                this.last = last.Parent;
            }
            else if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase) && this.last != null && this.last.Name.LocalName.ToLower().Equals("td"))
            {
                last = this.last;
                while (!last.Name.LocalName.Equals("figure", StringComparison.OrdinalIgnoreCase))
                {
                    last = last.Parent;
                }
            }
            else if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase) && this.last != null && this.last.Name.LocalName.ToLower().Equals("div") && this.last.FirstAttribute != null && this.last.FirstAttribute.Value.ToLower().Contains("border-"))
            {
                last = this.last;
                last = last.Parent;
            }
            else
            {
                // In all other cases the current container is returned, and last is left
                // unchanged.
                last = this.lastAddLevel;
            }

            return last;
        }

        public void SetParent(XElement parent)
        {
            // The value is kept until the next call and decides whether the Get*Element helpers
            // and AddListElement nest content inside a ul or figure; null turns that nesting off.
            this.parentInfo = parent;
        }

        /// <summary>
        /// The default td style is the cell's Align lowercased; overriding this changes only the td
        /// style.
        /// </summary>
        protected virtual string GetTableStyle(TableElement element)
        {
            return element.Align.ToLower();
        }

        /// <summary>
        /// Returns an empty string when neither size is given, and the caller then adds no style. A
        /// height alone gives " height: 50px;" with a leading space.
        /// </summary>
        protected virtual string GetImageSize(ImageElement element)
        {
            string imageStyle = string.Empty;
            if (!string.IsNullOrEmpty(element.Width))
            {
                imageStyle = "width: " + element.Width + ";";
            }

            if (!string.IsNullOrEmpty(element.Height))
            {
                imageStyle = imageStyle + " height: " + element.Height + ";";
            }

            return imageStyle;
        }

        /// <summary>
        /// Called by ConverTextStyle after ruby removal and before style detection; the default
        /// returns the text unchanged.
        /// </summary>
        protected virtual string SetRB(string element)
        {
            return element;
        }

        private XElement GetTableElement(XElement lastElement)
        {
            XElement tableRoot = null;
            XElement addTr = null;
            // Works only when parentInfo is a figure. The table is the last or first child of
            // lastElement, depending on caption placement, and the result is the last node of the
            // table's last row. For example, figure(table(tr(td, td))) returns the second td;
            // without a match it returns null and the callers fall back.
            if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("figure", StringComparison.OrdinalIgnoreCase) && ((XElement)lastElement.LastNode).Name.LocalName.Equals("table", StringComparison.OrdinalIgnoreCase))
            {
                tableRoot = (XElement)lastElement.LastNode;
            }
            else if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("figure", StringComparison.OrdinalIgnoreCase) && ((XElement)lastElement.FirstNode).Name.LocalName.Equals("table", StringComparison.OrdinalIgnoreCase))
            {
                tableRoot = (XElement)lastElement.FirstNode;
            }

            if (tableRoot != null)
            {
                addTr = (XElement)((XElement)tableRoot.LastNode).LastNode;
            }

            return addTr;
        }

        private XElement GetFrameElement(XElement lastElement)
        {
            XElement frameRoot = null;
            XElement addDiv = null;
            // Matches only when parentInfo is a figure and lastElement's first child is a div, as
            // built by AddFrameElement; the returned node is lastElement's last child, which is
            // that same div when it is the only child.
            if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("figure", StringComparison.OrdinalIgnoreCase) && ((XElement)lastElement.FirstNode).Name.LocalName.Equals("div", StringComparison.OrdinalIgnoreCase))
            {
                frameRoot = lastElement;
            }

            if (frameRoot != null)
            {
                addDiv = (XElement)frameRoot.LastNode;
            }

            return addDiv;
        }

        private XElement GetListElement(XElement lastElement)
        {
            XElement listRoot = null;
            XElement addLi = null;
            // lastElement is not consulted; the result is the last child of the ul in parentInfo,
            // that is the newest li, or null when parentInfo is not a ul.
            if (this.parentInfo != null && this.parentInfo.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase))
            {
                listRoot = this.parentInfo;
            }

            if (listRoot != null)
            {
                addLi = (XElement)listRoot.LastNode;
            }

            return addLi;
        }

        /// <summary>
        /// テキストのスタイルをHtmlタグに変換する
        /// </summary>
        /// <param name="elementName">ルートエレメント</param>
        /// <param name="elementValue">スタイルタグを含むテキスト</param>
        /// <returns>スタイルタグをHtmlタグに変換したテキスト</returns>
        private XElement ConverTextStyle(string elementName, string elementValue)
        {
            try
            {
                // Null text is treated as empty, so the result is an empty element named
                // elementName.
                if (string.IsNullOrEmpty(elementValue))
                {
                    elementValue = string.Empty;
                }

                List<string> spanType = new List<string>();
                List<string> spanStyle = new List<string>();
                List<string> underlineStyle = new List<string>();
                if (this.regexUnderlineStyle.IsMatch(elementValue))
                {
                    // Span markup is first made well formed by the HTML to XHTML converter. The
                    // xhtml namespace declaration is then stripped from its output so that the
                    // wrapped string parses with spans that have no namespace.
                    var converter = new HTML2XHTMLLib.XHTMLUtilities();
                    var converted = converter.convertToXHTML(elementValue);
                    converted = converted.Replace(@"xmlns=""http://www.w3.org/1999/xhtml""", string.Empty);
                    IncompatibleCode.RemoveCode(ref converted);
                    var underlineElement = XElement.Parse(string.Format("<{0}>{1}</{0}>", "span", converted), LoadOptions.PreserveWhitespace);
                    var spans = from el in underlineElement.Descendants()
                                  where el.Name.LocalName.ToLower().Equals("span")
                                  select el;
                    // Each span becomes a placeholder, and its attribute values are queued in
                    // document order. A single style becomes FONT in spanStyle, and a single class
                    // becomes EM in spanType. A span with two attributes becomes U, with class
                    // then style in underlineStyle. The U, FONT and EM loops below take these
                    // values from the front of each queue in the same order, so the number of
                    // placeholders has to match the queue entries.
                    foreach (var underlineItem in spans)
                    {
                        if (underlineItem.FirstAttribute == null)
                        {
                            // A span without attributes becomes EM with a null class queued, so
                            // it is written back as a plain span.
                            spanType.Add(null);
                            underlineItem.Name = "EM";
                            continue;
                        }

                        if (underlineItem.FirstAttribute.Name.LocalName.Equals(underlineItem.LastAttribute.Name.LocalName))
                        {
                            if (underlineItem.FirstAttribute.Name.LocalName.Equals("style"))
                            {
                                spanStyle.Add(underlineItem.FirstAttribute.Value.ToLower());
                                underlineItem.Name = "FONT";
                                underlineItem.RemoveAttributes();
                            }
                            else if (underlineItem.FirstAttribute.Name.LocalName.Equals("class"))
                            {
                                spanType.Add(underlineItem.FirstAttribute.Value);
                                underlineItem.Name = "EM";
                                underlineItem.RemoveAttributes();
                            }
                        }
                        else
                        {
                            if (underlineItem.FirstAttribute.Name.LocalName.Equals("class"))
                            {
                                underlineStyle.Add(underlineItem.FirstAttribute.Value.ToLower());
                                underlineStyle.Add(underlineItem.LastAttribute.Value.ToLower());
                            }
                            else
                            {
                                underlineStyle.Add(underlineItem.LastAttribute.Value.ToLower());
                                underlineStyle.Add(underlineItem.FirstAttribute.Value.ToLower());
                            }

                            underlineItem.Name = "U";
                            underlineItem.RemoveAttributes();
                        }
                    }

                    // ToString indents the wrapper, so the wrapper's inner markup is taken from
                    // between its span tags, and each line break with its indentation spaces is
                    // deleted.
                    Regex regexParentSpan = new Regex("<span>(?<spanstyle>.*?)</span>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    elementValue = Regex.Replace(regexParentSpan.Match(underlineElement.ToString()).Groups["spanstyle"].Value, @"\r*\n[ ]*", string.Empty);
                }

                // Ruby markup is reduced only when the MixText or MarkOutput flag is set, and the
                // current RubyOutputs value is passed along.
                if ((this.Info.RubyOutputs & (ConvertInfo.RubyOutput.MixText | ConvertInfo.RubyOutput.MarkOutput)) != 0)
                {
                    elementValue = this.RemoveRuby(elementValue, this.Info.RubyOutputs);
                }

                elementValue = SetRB(elementValue);

                if (this.regexStyle.IsMatch(elementValue))
                {
                    var parseelement = this.ParseElement(elementValue);
                    // The parsed wrapper is renamed to elementName in the document's namespace,
                    // and the loops below move recognised inline tags into that namespace. The
                    // matches ignore case, so an uppercase RT becomes rt.
                    parseelement.Name = this.rootElement.Name.Namespace + elementName;
                    var rubyElements = from el in parseelement.Descendants()
                                  where el.Name.LocalName.ToLower().Equals("ruby")
                                  select el;
                    foreach (var element in rubyElements)
                    {
                        element.Name = this.rootElement.Name.Namespace + "ruby";
                    }

                    var rbElements = from el in parseelement.Descendants()
                                  where el.Name.LocalName.ToLower().Equals("rb")
                                  select el;
                    foreach (var element in rbElements)
                    {
                        element.Name = this.rootElement.Name.Namespace + "rb";
                    }

                    var rtElements = from el in parseelement.Descendants()
                                  where el.Name.LocalName.ToLower().Equals("rt")
                                  select el;
                    foreach (var element in rtElements)
                    {
                        element.Name = this.rootElement.Name.Namespace + "rt";
                    }

                    var uElements = from el in parseelement.Descendants()
                                  where el.Name.LocalName.ToLower().Equals("u")
                                  select el;
                    foreach (var element in uElements)
                    {
                        element.Name = this.rootElement.Name.Namespace + "span";
                        // The first queued value is the class. The next is the style, with
                        // "rgb(255, 0, 0)" tightened to "rgb(255,0,0)", and it is written only
                        // when it is not black. Example: class "ul" with style "color: rgb(255, 0,
                        // 0)" gives a span with class ul and style "color: rgb(255,0,0)".
                        element.SetAttributeValue("class", underlineStyle[0]);
                        underlineStyle.RemoveAt(0);
                        underlineStyle[0] = Regex.Replace(underlineStyle[0], @"rgb\((\d+), (\d+), (\d+)\)", "rgb($1,$2,$3)");
                        if (!underlineStyle[0].Contains("rgb(0,0,0)"))
                        {
                            element.SetAttributeValue("style", underlineStyle[0]);
                        }

                        underlineStyle.RemoveAt(0);
                    }

                    var fontElements = from el in parseelement.Descendants()
                                  where el.Name.LocalName.ToLower().Equals("font")
                                  select el;
                    foreach (var element in fontElements)
                    {
                        // FONT tags that had no queued style, such as FONT tags already present in
                        // the source text, are left as they are.
                        if (spanStyle.Count == 0)
                        {
                            continue;
                        }

                        spanStyle[0] = Regex.Replace(spanStyle[0], @"rgb\((\d+), (\d+), (\d+)\)", "rgb($1,$2,$3)");
                        // A black color style is dropped, leaving a span without a style.
                        if (spanStyle[0].Contains("rgb(0,0,0)"))
                        {
                            element.Name = "span";
                        }
                        else
                        {
                            element.Name = this.rootElement.Name.Namespace + "span";
                            element.SetAttributeValue("style", spanStyle[0]);
                        }

                        spanStyle.RemoveAt(0);
                    }

                    var emElements = from el in parseelement.Descendants()
                                  where el.Name.LocalName.ToLower().Equals("em")
                                  select el;
                    foreach (var element in emElements)
                    {
                        element.Name = this.rootElement.Name.Namespace + "span";
                        // Each EM takes the next queued class; a null entry sets no class
                        // attribute.
                        element.SetAttributeValue("class", spanType[0]);
                        spanType.RemoveAt(0);
                    }

                    var bElements = from el in parseelement.Descendants()
                                 where el.Name.LocalName.ToLower().Equals("b")
                                 select el;
                    foreach (var element in bElements)
                    {
                        element.Name = this.rootElement.Name.Namespace + "b";
                    }

                    var iElements = from el in parseelement.Descendants()
                                  where el.Name.LocalName.ToLower().Equals("i")
                                  select el;
                    foreach (var element in iElements)
                    {
                        element.Name = this.rootElement.Name.Namespace + "i";
                    }

                    var supElements = from el in parseelement.Descendants()
                                  where el.Name.LocalName.ToLower().Equals("sup")
                                  select el;
                    foreach (var element in supElements)
                    {
                        element.Name = this.rootElement.Name.Namespace + "sup";
                    }

                    var subElements = from el in parseelement.Descendants()
                                   where el.Name.LocalName.ToLower().Equals("sub")
                                   select el;
                    foreach (var element in subElements)
                    {
                        element.Name = this.rootElement.Name.Namespace + "sub";
                    }

                    // The serialized result goes through RemoveUnsupportedTag and is parsed again,
                    // so any tag that is left must still form well-formed XML.
                    elementValue = RemoveUnsupportedTag(parseelement.ToString(System.Xml.Linq.SaveOptions.DisableFormatting));
                    return XElement.Parse(elementValue, LoadOptions.PreserveWhitespace);
                }
                else
                {
                    // Without style tags, all markup is stripped and entities are decoded into
                    // plain text. XElement escapes the text again on save, so "&amp;" is written
                    // back as "&amp;".
                    elementValue = RemoveAllTag(elementValue);
                    var decodeText = HttpUtility.HtmlDecode(elementValue);
                    var element = new XElement(this.rootElement.Name.Namespace + elementName);
                    element.Add(decodeText);
                    return element;
                }
            }
            catch (System.Xml.XmlException)
            {
                // Any XmlException raised while parsing in the steps above falls back to a plain
                // element whose text has ruby removed and all tags stripped.
                var element = new XElement(this.rootElement.Name.Namespace + elementName);
                element.Add(RemoveAllTag(this.RemoveRuby(elementValue, ConvertInfo.RubyOutput.NoRuby)));
                return element;
            }
        }

        private XElement AddParagraph()
        {
            // The paragraph goes into the current container and becomes last; callers decide
            // whether it is also held as pending.
            XElement paragraph = new XElement(this.rootElement.Name.Namespace + "p");
            this.lastAddLevel.Add(paragraph);
            this.last = paragraph;
            return paragraph;
        }

        private XElement GetParagraph(bool isCheckOuterElement, BaseElement element)
        {
            XElement returnValue = null;
            // Returns null when the container's last node is not an element, for example an empty
            // container or one that ends in text.
            if (this.lastAddLevel.LastNode is XElement)
            {
                XElement lastElement = (XElement)this.lastAddLevel.LastNode;
                // Outer placement is tried first and only when requested: the newest list item, a
                // frame div or a table cell.
                if (isCheckOuterElement)
                {
                    if (element.OuterElement == ElementType.List)
                    {
                        returnValue = GetListElement(lastElement);
                    }
                    else if (element.OuterElement == ElementType.Frame)
                    {
                        returnValue = GetFrameElement(lastElement);
                    }
                    else if (element.OuterElement == ElementType.Table)
                    {
                        returnValue = GetTableElement(lastElement);
                    }
                }

                if (returnValue == null)
                {
                    // A non-empty paragraph at the end of the container is reused, so consecutive
                    // text calls share one paragraph.
                    if (lastElement.Name.LocalName.Equals("p", StringComparison.OrdinalIgnoreCase) && lastElement.LastNode != null)
                    {
                        returnValue = lastElement;
                    }
                    else
                    {
                        // The pending paragraph is handed out once and then cleared.
                        if (this.lastParagraph != null)
                        {
                            returnValue = this.lastParagraph;
                            this.lastParagraph = null;
                        }
                    }
                }

                if (returnValue == null)
                {
                    // With no paragraph available, text goes directly into the container.
                    returnValue = this.lastAddLevel;
                }
            }

            return returnValue;
        }

        private bool IsJapaneseOutputType()
        {
            // Info itself must be set. A missing CntInfo counts as Japanese, as does an
            // EditLanguage of "japanese" in any letter case.
            if (this.Info.CntInfo == null)
            {
                return true;
            }

            if (this.Info.CntInfo.EditLanguage.Equals("japanese", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        private void SetSectionAttribute(SectionElement element)
        {
            // The first section in body is given the id sectionstart on every call, so the id
            // stays on that same section.
            var selected = from el in this.book.Descendants()
                           where el.Name.LocalName.Equals("section")
                           select el;
            if (selected.Count() > 0)
            {
                selected.First().SetAttributeValue("id", "sectionstart");

                // Only non-Japanese output gets a dir attribute, rtl for vertical and ltr
                // otherwise.
                if (!IsJapaneseOutputType())
                {
                    if (this.Info.CntInfo.IsVertical)
                    {
                        selected.First().SetAttributeValue("dir", "rtl");
                    }
                    else
                    {
                        selected.First().SetAttributeValue("dir", "ltr");
                    }
                }

                // The Column class goes on the last section in document order.
                if (!string.IsNullOrEmpty(element.Column))
                {
                    selected.Last().SetAttributeValue("class", element.Column);
                }
            }
        }

        private void SetCssElement()
        {
            // Japanese output links both the horizontal and the vertical stylesheet, each with a
            // class and a title. The one matching IsVertical is written first. Other languages get
            // a single ar stylesheet.
            if (this.IsJapaneseOutputType())
            {
                XElement horizontalLink = new XElement(this.rootElement.Name.Namespace + "link",
                           new XAttribute("rel", "stylesheet"),
                           new XAttribute("href", "../styles/ebook_style_h.css"),
                           new XAttribute("type", "text/css"),
                           new XAttribute("class", "horizontal"),
                           new XAttribute("title", "横組"));
                XElement verticalLink = new XElement(this.rootElement.Name.Namespace + "link",
                           new XAttribute("rel", "stylesheet"),
                           new XAttribute("href", "../styles/ebook_style_v.css"),
                           new XAttribute("type", "text/css"),
                           new XAttribute("class", "vertical"),
                           new XAttribute("title", "縦組"));
                if (this.Info.CntInfo.IsVertical)
                {
                    this.headElement.Add(verticalLink);
                    this.headElement.Add(horizontalLink);
                }
                else
                {
                    this.headElement.Add(horizontalLink);
                    this.headElement.Add(verticalLink);
                }
            }
            else
            {
                XElement arElement = new XElement(this.rootElement.Name.Namespace + "link",
                           new XAttribute("rel", "stylesheet"),
                           new XAttribute("href", "../styles/ebook_style_ar.css"),
                           new XAttribute("type", "text/css"));
                this.headElement.Add(arElement);
            }
        }

    }
}
