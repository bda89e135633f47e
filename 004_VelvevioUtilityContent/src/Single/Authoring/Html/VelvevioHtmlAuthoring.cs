/*
 * Assembles an XHTML document in memory from a sequence of content elements and saves it as a
 * UTF-8 file. OpenProject builds an empty html, head and body tree. The Add methods then append
 * paragraphs, spans, figures, tables, framed divs, rules, lists and line breaks, choosing where to
 * insert from shared cursors (last, parent, secElement, paraElement) that earlier calls and
 * SetParent leave behind. CloseProject completes head, turns empty paragraphs into line breaks,
 * removes line breaks from the markup and writes the file. Row, cell and list item calls expect
 * the matching table or list call before them, and an image at a positive level can continue
 * output in a new numbered file.
 */
namespace Velvevio.Utility.Content.Single.Authoring.Html
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Web;
    using System.Xml.Linq;
    using Velvevio.Utility.Content.Element;
    using Velvevio.Utility.Content.Single.Authoring.Core;

    public class VelvevioHtmlAuthoring : BuildTextAuthoring
    {
        /// <summary>
        /// The document under construction; it is null before OpenProject and after CloseProject,
        /// and CloseProject uses that to decide whether there is anything to save.
        /// </summary>
        protected XDocument xdoc;

        /// <summary>
        /// Write lock taken by open, close and the insertion methods that change the tree; it is
        /// created with the default no-recursion policy, so a thread that already holds it cannot
        /// enter it again.
        /// </summary>
        protected ReaderWriterLockSlim rwlock;

        /// <summary>
        /// XHTML namespace, assigned in OpenProject before the root is built, because
        /// SetRootElement creates the root in it.
        /// </summary>
        protected XNamespace nameSpace;

        /// <summary>
        /// Root html element; elements made with rootElement.Name.Namespace land in the same
        /// namespace as those made with nameSpace.
        /// </summary>
        protected XElement rootElement;

        protected XElement headElement;

        protected XElement bodyElement;

        /// <summary>
        /// Paragraph most recently opened by AddPElement; spans and plain line breaks go into it,
        /// and CloseProject clears it.
        /// </summary>
        protected XElement paraElement;

        /// <summary>
        /// Container that receives paragraphs, figures, tables and lists; OpenProject does not
        /// assign it, and AddImageElement points it at body after moving to a new file.
        /// </summary>
        protected XElement secElement;

        /// <summary>
        /// Most recently added container, starting as body; the image roll-over check and GetParent
        /// read it.
        /// </summary>
        protected XElement last;

        /// <summary>
        /// Outer context assigned only through SetParent; the frame, table and list lookups and the
        /// Li step read nesting from it rather than from last.
        /// </summary>
        protected XElement parent;

        /// <summary>
        /// Counter for the fallback _N suffix in GetFilePath; incremented before use and reset to 0
        /// on close.
        /// </summary>
        protected int index;

        /// <summary>
        /// Only the lock is made here; the document itself exists only after OpenProject.
        /// </summary>
        public VelvevioHtmlAuthoring()
        {
            this.rwlock = new ReaderWriterLockSlim();
        }

        public string TextIDFormat { get; set; }

        /// <summary>
        /// Composite format string for the next file name in GetFilePath; it receives the
        /// incremented trailing number as argument {0} and must include the extension, since only
        /// the directory of Path is combined with it.
        /// </summary>
        public string FormatTextName { get; set; }

        public int TextMax { get; set; }

        /// <summary>
        /// Source file read by SetCssLink to decide which stylesheet link comes first.
        /// </summary>
        public string ImportPath { get; set; }

        public bool IsOldFormat { get; set; }

        /// <summary>
        /// When non-empty, written as the class attribute of body at close.
        /// </summary>
        public string Column { get; set; }

        /// <summary>
        /// Write-only; when null the root language defaults to ja and the Japanese stylesheet links
        /// are added.
        /// </summary>
        public ContentInfo Info { private get; set; }

        public bool IsConvertIndent { get; set; }

        /// <summary>
        /// Percentage applied by ConvertScale to pixel sizes; 100 keeps them, 50 halves them.
        /// </summary>
        public int ImageRate { get; set; }

        /// <summary>
        /// Output file path taken from the id passed to OpenProject; also the base name for
        /// GetFilePath.
        /// </summary>
        protected string Path { get; set; }

        /// <summary>
        /// Discards any previous tree and builds a fresh skeleton: an html DOCTYPE, the root from
        /// SetRootElement, then empty head and body. Head stays empty until CloseProject adds meta,
        /// stylesheet links and title. Returns true in every case.
        /// </summary>
        public override bool OpenProject(string id)
        {
            this.rwlock.EnterWriteLock();

            try
            {
                this.Path = id;
                this.xdoc = new XDocument();
                this.xdoc.Add(new XDocumentType("html", null, null, null));

                this.nameSpace = "http://www.w3.org/1999/xhtml";
                RubyExtensions.NameSpace = this.nameSpace;
                this.SetRootElement();
                this.xdoc.Add(this.rootElement);

                this.headElement = new XElement(this.nameSpace + "head");
                this.bodyElement = new XElement(this.nameSpace + "body");
                this.rootElement.Add(this.headElement);
                this.rootElement.Add(this.bodyElement);

                this.TextMax = 0;
                // New content starts at body, so AddImageElement sees a file with nothing added
                // yet and does not roll over to another file.
                this.last = this.bodyElement;

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Completes and saves the current document, then clears the per-file state; with no open
        /// project it does nothing and returns false. Head entries are added in the order meta,
        /// stylesheet links, title.
        /// </summary>
        public override bool CloseProject()
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (this.xdoc != null)
                {
                    var meta = new XElement(
                        this.rootElement.Name.Namespace + "meta",
                        new XAttribute("charset", "UTF-8"));
                    // The title text is fixed and not taken from the content.
                    var title = new XElement(this.rootElement.Name.Namespace + "title", "xxx");
                    this.headElement.Add(meta);
                    this.SetCssLink();
                    this.headElement.Add(title);

                    // Every p with no child node at all becomes a br with its attributes removed,
                    // e.g. <p style="text-align:center"/> is written as <br/>.
                    var emptyPs = from el
                                  in this.xdoc.Descendants()
                                  where el.Name.LocalName.Equals("p") && el.FirstNode == null
                                  select el;
                    if (emptyPs.Count() != 0)
                    {
                        foreach (var emptyP in emptyPs)
                        {
                            emptyP.Name = this.nameSpace + "br";
                            emptyP.RemoveAttributes();
                        }
                    }

                    if (!string.IsNullOrEmpty(this.Column))
                    {
                        this.bodyElement.SetAttributeValue("class", this.Column);
                    }

                    // The tree is written without indentation, then each newline is removed along
                    // with carriage returns before it and spaces after it, e.g. "a\r\n  b" becomes
                    // "ab"; the result is parsed again with whitespace preserved so remaining
                    // spaces survive the final save.
                    var xmlString = new StringBuilder();
                    using (var writer = new StringWriter(xmlString))
                    {
                        this.xdoc.Save(writer, SaveOptions.DisableFormatting | SaveOptions.OmitDuplicateNamespaces);
                        var newDoc = XDocument.Parse(
                            Regex.Replace(xmlString.ToString(), @"\r*\n[ ]*", string.Empty),
                            LoadOptions.PreserveWhitespace);
                        // Writing to a StringWriter records utf-16 in the declaration; setting
                        // UTF-8 here makes saving to a path encode the file as UTF-8.
                        newDoc.Declaration.Encoding = "UTF-8";
                        newDoc.Save(
                            this.Path,
                            SaveOptions.DisableFormatting | SaveOptions.OmitDuplicateNamespaces);
                    }

                    // Clearing xdoc makes a second close return false; the suffix counter and the
                    // open paragraph and section start over for the next file.
                    this.xdoc = null;
                    this.Path = string.Empty;
                    this.index = 0;
                    this.paraElement = null;
                    this.secElement = null;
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
        /// Section, skippable and text elements are accepted with no effect on the document; each
        /// of these methods just reports success.
        /// </summary>
        public override bool AddSectionElement(SectionElement element, string textpath, string textid)
        {
            return true;
        }

        public override bool AddSkippableElement(SkippableElement element, string textpath, string textid)
        {
            return true;
        }

        /// <summary>
        /// Appends the element's text to the open paragraph as a span with class group and textid
        /// as id, and makes that span current. With no paragraph opened yet the text is dropped,
        /// yet true is still returned. SetValue stores a text node, so markup characters are
        /// escaped on save.
        /// </summary>
        public override bool AddBlockElement(BlockElement element, string textpath, string textid)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (this.paraElement != null)
                {
                    var span = new XElement(this.nameSpace + "span");
                    span.SetAttributeValue("class", "group");
                    span.SetAttributeValue("id", textid);
                    span.SetValue(element.Value);
                    this.paraElement.Add(span);
                    this.last = span;
                }

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Adds a figure holding an img and an optional caption, placed into the current table
        /// cell, the current frame or secElement.
        /// </summary>
        public override bool AddImageElement(ImageElement imageElement)
        {
            try
            {
                // A positive-level image starts a new file once something has been added after
                // body. The next name is computed before CloseProject clears Path, and both calls
                // take the write lock themselves, so they must run before this method enters it;
                // re-entering the non-recursive lock would throw.
                if ((imageElement.Level > 0) && !this.last.Name.LocalName.Equals("body"))
                {
                    var path = this.GetFilePath();
                    this.CloseProject();
                    this.OpenProject(path);
                    this.secElement = this.bodyElement;
                }

                this.rwlock.EnterWriteLock();

                XElement dest = null;
                var src = this.last;
                // dest stays null when the image is not inside a frame or table, or when the
                // lookup through parent finds no matching figure, and the figure then goes to
                // secElement.
                if (imageElement.OuterElement == ElementType.Frame)
                {
                    dest = this.GetFrameElement(src);
                }
                else if (imageElement.OuterElement == ElementType.Table)
                {
                    dest = this.GetTableElement(src);
                }

                if (dest == null) { dest = this.secElement; }
                var figureBox = new XElement(this.nameSpace + "figure");
                if (!string.IsNullOrEmpty(imageElement.Align))
                {
                    figureBox.SetAttributeValue("style", imageElement.Align);
                }

                dest.Add(figureBox);

                XElement figCaption = null;
                if (!string.IsNullOrEmpty(imageElement.Caption))
                {
                    figCaption = new XElement(this.nameSpace + "figcaption", imageElement.Caption);
                    if (!string.IsNullOrEmpty(imageElement.CaptionID))
                    {
                        figCaption.SetAttributeValue("id", imageElement.CaptionID);
                    }
                }

                // The caption goes above the img when IsCaptionUpper is set; otherwise it is
                // appended after the img further down.
                if ((figCaption != null) && imageElement.IsCaptionUpper)
                {
                    figureBox.Add(figCaption);
                }

                var img = new XElement(
                    this.nameSpace + "img",
                    new XAttribute("src", imageElement.Uri.Replace("../images", "image")));
                if (!string.IsNullOrEmpty(imageElement.Alt))
                {
                    img.SetAttributeValue("alt", imageElement.Alt);

                    // The alt id is written only together with a non-empty alt.
                    if (!string.IsNullOrEmpty(imageElement.AltID))
                    {
                        img.SetAttributeValue("id", imageElement.AltID);
                    }
                }

                if (!string.IsNullOrEmpty(imageElement.Width))
                {
                    // A Width without a percent sign is read as up to two semicolon-separated
                    // parts; a part mentioning width sets the width, any other part sets the
                    // height, and parts after the second are not looked at.
                    if (!imageElement.Width.Contains("%"))
                    {
                        string strWidth = string.Empty;
                        string strHeight = string.Empty;

                        string[] style_arr = imageElement.Width.Split(';');
                        if (style_arr.Length != 0)
                        {
                            if (style_arr[0].Contains("width"))
                            {
                                strWidth = this.ConvertScale(style_arr[0], this.ImageRate);
                            }
                            else
                            {
                                strHeight = this.ConvertScale(style_arr[0], this.ImageRate);
                            }
                        }

                        if (style_arr.Length > 1)
                        {
                            if (style_arr[1].Contains("width"))
                            {
                                strWidth = this.ConvertScale(style_arr[1], this.ImageRate);
                            }
                            else
                            {
                                strHeight = this.ConvertScale(style_arr[1], this.ImageRate);
                            }
                        }

                        // Trace with ImageRate 50: "width:300px;height:200px" gives "width: 150px;
                        // height: 100px;". A dimension not given is written here with no number.
                        string userStyle = string.Format("width: {0}px; height: {1}px;", strWidth, strHeight);
                        img.SetAttributeValue("style", userStyle);
                    }
                    else
                    {
                        // A percentage Width is copied into style unchanged, provided it holds at
                        // least one digit.
                        if (!string.IsNullOrEmpty(Regex.Replace(imageElement.Width, @"[^\d]", string.Empty)))
                        {
                            img.SetAttributeValue("style", imageElement.Width);
                        }
                    }
                }

                figureBox.Add(img);

                if ((figCaption != null) && !imageElement.IsCaptionUpper)
                {
                    figureBox.Add(figCaption);
                }

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Builds a table in steps driven by element.Type: Table adds a figure with optional
        /// caption and an empty table to secElement, Tr appends a row to that table, and Td appends
        /// a cell to the last row. Tr and Td reach the table through secElement's last child, so
        /// the table's figure must still be the last thing added there. Other types return false
        /// without changes.
        /// </summary>
        public override bool AddTableElement(TableElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                XElement dest = null;
                XElement src = null;
                switch (element.Type)
                {
                    case ElementType.Table:
                        src = new XElement(this.nameSpace + "figure");
                        if (!string.IsNullOrEmpty(element.Align))
                        {
                            src.SetAttributeValue("style", element.Align);
                        }

                        XElement figCaption = null;
                        if (!string.IsNullOrEmpty(element.Caption))
                        {
                            figCaption = new XElement(this.nameSpace + "figcaption", element.Caption);
                            if (!string.IsNullOrEmpty(element.CaptionID))
                            {
                                figCaption.SetAttributeValue("id", element.CaptionID);
                            }
                        }

                        if ((figCaption != null) && element.IsCaptionUpper)
                        {
                            src.Add(figCaption);
                        }

                        // Border goes on the table itself, while Align goes on the enclosing
                        // figure.
                        dest = new XElement(this.nameSpace + "table");

                        if (!string.IsNullOrEmpty(element.Border))
                        {
                            dest.SetAttributeValue("style", element.Border);
                        }

                        src.Add(dest);

                        if ((figCaption != null) && !element.IsCaptionUpper)
                        {
                            src.Add(figCaption);
                        }

                        this.secElement.Add(src);

                        break;
                    case ElementType.Tr:
                        // The figure holds the table alone, caption then table, or table then
                        // caption; when the last child is not the table, the caption is last and
                        // the table is first.
                        src = (XElement)this.secElement.LastNode;
                        if (((XElement)src.LastNode).Name.LocalName.Equals("table"))
                        {
                            dest = (XElement)src.LastNode;
                        }
                        else
                        {
                            dest = (XElement)src.FirstNode;
                        }

                        dest.Add(new XElement(this.rootElement.Name.Namespace + "tr"));

                        break;
                    case ElementType.Td:
                        src = (XElement)this.secElement.LastNode;
                        if (((XElement)src.LastNode).Name.LocalName.Equals("table"))
                        {
                            dest = (XElement)src.LastNode;
                        }
                        else
                        {
                            dest = (XElement)src.FirstNode;
                        }

                        XElement parentTrEl = (XElement)dest.LastNode;
                        XElement newTdEl = new XElement(this.rootElement.Name.Namespace + "td");
                        // Style is always set from Border; a null Border leaves the attribute out,
                        // since setting a null value removes it.
                        newTdEl.SetAttributeValue("style", element.Border);

                        if (!string.IsNullOrEmpty(element.Colspan))
                        {
                            newTdEl.SetAttributeValue("colspan", element.Colspan);
                        }

                        if (!string.IsNullOrEmpty(element.Rowspan))
                        {
                            newTdEl.SetAttributeValue("rowspan", element.Rowspan);
                        }

                        parentTrEl.Add(newTdEl);
                        break;

                    default:
                        return false;
                }

                // For all three types last becomes the table's figure, not the row or cell.
                this.last = src;

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Adds a figure wrapping an empty div that carries the border style, appends it to
        /// secElement and makes the figure current; later content reaches the div through
        /// GetFrameElement once parent points at this figure.
        /// </summary>
        public override bool AddFrameElement(FrameElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                var figureBox = new XElement(this.nameSpace + "figure");
                if (!string.IsNullOrEmpty(element.Align))
                {
                    figureBox.SetAttributeValue("style", element.Align);
                }

                XElement divBox = new XElement(this.nameSpace + "div");
                if (!string.IsNullOrEmpty(element.Border))
                {
                    // A border without the text color: gets a black border colour prefixed, e.g.
                    // "border: 1px solid" becomes "border-color: rgb(0,0,0); border: 1px solid";
                    // as this is a substring search, border-color: also counts.
                    if (0 > element.Border.IndexOf("color:"))
                    {
                        divBox.SetAttributeValue("style", "border-color: rgb(0,0,0); " + element.Border);
                    }
                    else
                    {
                        divBox.SetAttributeValue("style", element.Border);
                    }
                }

                figureBox.Add(divBox);
                this.secElement.Add(figureBox);

                this.last = figureBox;

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Adds a horizontal rule wrapped in a figure that carries the alignment, placed inside the
        /// current frame or table cell when the element asks for it and the lookup succeeds,
        /// otherwise in secElement; the figure becomes current.
        /// </summary>
        public override bool AddBoundaryElement(BoundaryElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                XElement dest = null;
                var src = this.last;

                if (element.OuterElement == ElementType.Frame)
                {
                    dest = this.GetFrameElement(src);
                }
                else if (element.OuterElement == ElementType.Table)
                {
                    dest = this.GetTableElement(src);
                }

                if (dest == null) { dest = this.secElement; }

                XElement figureBox = new XElement(this.nameSpace + "figure");
                if (!string.IsNullOrEmpty(element.Align))
                {
                    figureBox.SetAttributeValue("style", element.Align);
                }

                XElement border = new XElement(this.nameSpace + "hr");
                figureBox.Add(border);

                dest.Add(figureBox);

                this.last = figureBox;

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Type List opens a new ul and Li appends an item to the list held in parent; other types
        /// return false. In both cases last ends up on a ul, never on an li.
        /// </summary>
        public override bool AddListElement(ListElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                XElement src = null;

                switch (element.Type)
                {
                    case ElementType.List:
                        XElement dest = null;
                        // Nesting is only considered when secElement's last child is an element;
                        // otherwise, including an empty secElement, the list goes straight into
                        // secElement.
                        if (this.secElement.LastNode is XElement)
                        {
                            XElement lastChild = (XElement)this.secElement.LastNode;
                            // A parent that is already a ul takes precedence, so a nested list
                            // becomes a direct child of the outer ul, ahead of any frame or table
                            // placement.
                            if ((this.parent != null)
                                && this.parent.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase))
                            {
                                dest = this.parent;
                            }
                            else if (element.OuterElement == ElementType.Frame)
                            {
                                dest = this.GetFrameElement(lastChild);
                            }
                            else if (element.OuterElement == ElementType.Table)
                            {
                                dest = this.GetTableElement(lastChild);
                            }
                        }

                        if (dest == null) { dest = this.secElement; }

                        src = new XElement(this.rootElement.Name.Namespace + "ul");
                        // Mark is always written as style; a null Mark leaves the attribute out.
                        src.SetAttributeValue("style", element.Mark);
                        dest.Add(src);
                        break;
                    case ElementType.Li:
                        // Li relies on SetParent having supplied the target ul; with parent null
                        // this throws a NullReferenceException. The new li is empty.
                        src = this.parent;
                        src.Add(new XElement(this.rootElement.Name.Namespace + "li"));
                        break;
                    default:
                        return false;
                }

                this.last = src;
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Adds a br to the current frame or table cell when the element asks for it, otherwise to
        /// the open paragraph; with neither available nothing is added. Clear is applied only in
        /// the paragraph case, and last is left unchanged.
        /// </summary>
        public override bool AddBrElement(BrElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                XElement dest = null;
                XElement brElement = null;
                XElement src = this.last;
                brElement = new XElement(this.rootElement.Name.Namespace + "br");

                if (element.OuterElement == ElementType.Frame)
                {
                    dest = this.GetFrameElement(src);
                }
                else if (element.OuterElement == ElementType.Table)
                {
                    dest = this.GetTableElement(src);
                }

                if (dest == null)
                {
                    dest = this.paraElement;
                    if (!string.IsNullOrEmpty(element.Clear))
                    {
                        brElement.SetAttributeValue("style", element.Clear);
                    }
                }

                if (dest != null)
                {
                    dest.Add(brElement);
                }

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Non-phrase elements open a new paragraph in secElement and make it the target of later
        /// spans and line breaks; phrase elements add nothing and leave the previous paragraph
        /// open.
        /// </summary>
        public override bool AddPElement(PtagElement element)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (!element.IsPhrase)
                {
                    var paragraph = new XElement(this.rootElement.Name.Namespace + "p");
                    if (!string.IsNullOrEmpty(element.Arrange))
                    {
                        paragraph.SetAttributeValue("style", element.Arrange);
                    }

                    this.secElement.Add(paragraph);
                    this.paraElement = paragraph;
                }

                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        public override bool AddTextElement(TextElement element)
        {
            return true;
        }

        public XElement GetCurrent()
        {
            return this.last;
        }

        /// <summary>
        /// Picks the enclosing context for the next nested content, checking in order: last is a ul
        /// (returned, and last moves up to its parent as a side effect); a td or bordered div under
        /// a ul parent (the figure around the td, or the div's parent); a td or bordered div under
        /// a figure parent (parent itself); otherwise secElement. A div counts as bordered when its
        /// first attribute contains border-.
        /// </summary>
        public XElement GetParent()
        {
            XElement p;
            if ((this.last != null) && this.last.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase))
            {
                p = this.last;
                this.last = p.Parent;
            }
            else if ((this.parent != null) && this.parent.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase)
                     && (this.last != null) && this.last.Name.LocalName.ToLower().Equals("td"))
            {
                p = this.last;
                // Climbs from the cell through row and table to the enclosing figure; this
                // requires such a figure above the cell.
                while (p.Name.LocalName.Equals("figure", StringComparison.OrdinalIgnoreCase) != true)
                {
                    p = p.Parent;
                }
            }
            else if ((this.parent != null) && this.parent.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase)
                     && (this.last != null) && this.last.Name.LocalName.ToLower().Equals("div") &&
                     this.last.FirstAttribute != null && this.last.FirstAttribute.Value.ToLower().Contains("border-"))
            {
                p = this.last;
                p = p.Parent;
            }
            else if ((this.parent != null)
                     && this.parent.Name.LocalName.Equals("figure", StringComparison.OrdinalIgnoreCase) &&
                     (this.last != null) && this.last.Name.LocalName.ToLower().Equals("td"))
            {
                p = this.parent;
            }
            else if ((this.parent != null)
                     && this.parent.Name.LocalName.Equals("figure", StringComparison.OrdinalIgnoreCase) &&
                     (this.last != null) && this.last.Name.LocalName.ToLower().Equals("div") &&
                     this.last.FirstAttribute != null && this.last.FirstAttribute.Value.ToLower().Contains("border-"))
            {
                p = this.parent;
            }
            else
            {
                p = this.secElement;
            }

            return p;
        }

        public void SetParent(XElement parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Derives the next output path from the trailing digits of the current file name. With
        /// trailing digits and a FormatTextName, the number plus one is formatted; otherwise the
        /// current name gets _N.html with the next counter value. Example: dir/text005.html yields
        /// 5, giving dir/text006.html with FormatTextName "text{0:000}.html" and dir/text005_1.html
        /// without it.
        /// </summary>
        public string GetFilePath()
        {
            var currentNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(this.Path);

            var chs = currentNameWithoutExtension.ToCharArray();
            var numberIndex = -1;
            // Scans backward to the last non-digit so numberIndex points at the first trailing
            // digit. A name of only digits never breaks and keeps -1, and a name ending in a
            // non-digit yields its length; both fall to the counter form.
            for (var i = chs.Length - 1; i >= 0; i--)
            {
                if (Char.IsDigit(chs[i]) == false)
                {
                    numberIndex = i + 1;
                    break;
                }
            }

            if ((numberIndex >= 0) && (numberIndex < chs.Length))
            {
                // int.Parse throws an OverflowException when the trailing digits exceed the int
                // range.
                numberIndex = int.Parse(currentNameWithoutExtension.Substring(numberIndex));
            }
            else
            {
                numberIndex = -1;
            }

            string nextFilePath = string.Empty;
            if (!string.IsNullOrEmpty(this.FormatTextName) && (numberIndex >= 0))
            {
                var nextNameWithoutExtension = string.Format(this.FormatTextName, ++numberIndex);
                nextFilePath = System.IO.Path.Combine(
                    System.IO.Path.GetDirectoryName(this.Path),
                    nextNameWithoutExtension);
            }
            else
            {
                var nextNameWithoutExtension = string.Format(
                    "{0}_{1}.html", System.IO.Path.GetFileNameWithoutExtension(this.Path), ++this.index);
                nextFilePath = System.IO.Path.Combine(
                    System.IO.Path.GetDirectoryName(this.Path),
                    nextNameWithoutExtension);
            }

            return nextFilePath;
        }

        /// <summary>
        /// Returns the last cell of the last row of the table inside parent, or null unless parent
        /// is a figure whose last or first child is a table. Both ends are checked because caption
        /// placement puts the table either first or last.
        /// </summary>
        protected XElement GetTableElement(XElement lastElement)
        {
            XElement figureElement = null;

            if ((this.parent != null)
                && this.parent.Name.LocalName.Equals("figure", StringComparison.OrdinalIgnoreCase)
                && ((XElement)this.parent.LastNode).Name.LocalName.Equals("table", StringComparison.OrdinalIgnoreCase))
            {
                figureElement = (XElement)this.parent.LastNode;
            }
            else if ((this.parent != null)
                     && this.parent.Name.LocalName.Equals("figure", StringComparison.OrdinalIgnoreCase)
                     &&
                     ((XElement)this.parent.FirstNode).Name.LocalName.Equals(
                         "table",
                         StringComparison.OrdinalIgnoreCase))
            {
                figureElement = (XElement)this.parent.FirstNode;
            }

            XElement currentElement = null;
            if (figureElement != null)
            {
                // Walks from the table to its last row, then to that row's last node, which is the
                // cell AddTableElement added most recently.
                currentElement = (XElement)((XElement)figureElement.LastNode).LastNode;
            }

            return currentElement;
        }

        /// <summary>
        /// Returns the last child of parent when parent is a figure whose first child is a div, as
        /// AddFrameElement builds it, so content lands in that div; otherwise null.
        /// </summary>
        protected XElement GetFrameElement(XElement lastElement)
        {
            XElement figureElement = null;

            if ((this.parent != null)
                && this.parent.Name.LocalName.Equals("figure", StringComparison.OrdinalIgnoreCase)
                &&
                ((XElement)this.parent.FirstNode).Name.LocalName.Equals(
                    "div",
                    StringComparison.OrdinalIgnoreCase))
            {
                figureElement = this.parent;
            }

            XElement currentElement = null;
            if (figureElement != null)
            {
                currentElement = (XElement)figureElement.LastNode;
            }

            return currentElement;
        }

        /// <summary>
        /// Returns the last child of the ul held in parent, or null when parent is not a ul.
        /// </summary>
        protected XElement GetListElement(XElement lastElement)
        {
            XElement figureElement = null;

            if ((this.parent != null)
                && this.parent.Name.LocalName.Equals("ul", StringComparison.OrdinalIgnoreCase))
            {
                figureElement = this.parent;
            }

            XElement currentElement = null;
            if (figureElement != null)
            {
                currentElement = (XElement)figureElement.LastNode;
            }

            return currentElement;
        }

        /// <summary>
        /// Makes an element in the XHTML namespace whose only content is text. The value first
        /// passes through RemoveAllTag, then entities are decoded, e.g. "a &amp;amp; b" becomes "a
        /// &amp; b"; saving escapes &amp; and &lt; again, so the text is not encoded twice.
        /// </summary>
        protected XElement CreateElement(string elementName, string elementValue)
        {
            XElement element = new XElement(this.nameSpace + elementName);

            elementValue = RemoveAllTag(elementValue);

            string htmlDecode = HttpUtility.HtmlDecode(elementValue);

            element.Add(htmlDecode);

            return element;
        }

        /// <summary>
        /// Inserts &amp;nbsp; right after the first &gt; that follows the start of each match of an
        /// img tag directly followed by another tag, e.g. &lt;img src="a.png"/&gt;&lt;span&gt;
        /// becomes &lt;img src="a.png"/&gt;&amp;nbsp;&lt;span&gt;. Searching resumes at the
        /// insertion point; because .+ is greedy, one match can reach the last /&gt; followed by
        /// &lt; on a line.
        /// </summary>
        private static string InsertSpaceAfterImageTag(string text)
        {
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(
                "<img.+/><",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            int index = -1;
            var match = reg.Match(text);
            while (match.Success)
            {
                index = text.IndexOf(">", match.Index) + 1;
                text = text.Insert(index, "&nbsp;");
                match = reg.Match(text, index);
            }

            return text;
        }

        /// <summary>
        /// True when no ContentInfo was given, or when its EditLanguage equals japanese ignoring
        /// case; this gates the stylesheet links in SetCssLink.
        /// </summary>
        private bool IsJapaneseOutputType()
        {
            if (this.Info == null)
            {
                return true;
            }

            if (this.Info.EditLanguage.Equals("japanese", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds a horizontal and a vertical stylesheet link to head, only for Japanese output,
        /// ordering them by a scan of the ImportPath source.
        /// </summary>
        private void SetCssLink()
        {
            if (this.IsJapaneseOutputType())
            {
                bool isVertical = false;
                try
                {
                    using (var sr = new StreamReader(new FileStream(this.ImportPath, FileMode.Open)))
                    {
                        var sb = new StringBuilder(sr.ReadToEnd());
                        // Dropping CRLF pairs lets the first pattern match when vertical and
                        // horizontal sit on different lines, since . does not match a newline;
                        // bare \n breaks are kept and still block that match.
                        sb.Replace("\r\n", string.Empty);

                        // Vertical wins when vertical appears anywhere before horizontal, or when
                        // a div with class tate is present, allowing spaces around the equals
                        // sign.
                        if (Regex.IsMatch(sb.ToString(), @"vertical.*horizontal") ||
                            Regex.IsMatch(sb.ToString(), @"div[ ]+class[ ]*=[ ]*""tate"""))
                        {
                            isVertical = true;
                        }
                        else
                        {
                            isVertical = false;
                        }

                    }
                }
                catch (Exception)
                {
                }

                // Any failure reading the source, such as a missing file or an empty ImportPath,
                // is swallowed and leaves isVertical false, so the horizontal link comes first.
                var horizontalCss = new XElement(
                    this.rootElement.Name.Namespace + "link",
                    new XAttribute("rel", "stylesheet"),
                    new XAttribute("href", "../styles/ebook_style_h.css"),
                    new XAttribute("type", "text/css"),
                    new XAttribute("class", "horizontal"),
                    new XAttribute("title", "横組"));

                var verticalCss = new XElement(
                    this.rootElement.Name.Namespace + "link",
                    new XAttribute("rel", "stylesheet"),
                    new XAttribute("href", "../styles/ebook_style_v.css"),
                    new XAttribute("type", "text/css"),
                    new XAttribute("class", "vertical"),
                    new XAttribute("title", "縦組"));

                // Both links carry a title, and browsers apply the first titled stylesheet by
                // default and treat the other as an alternate, so this order picks the default
                // layout.
                if (isVertical)
                {
                    this.headElement.Add(verticalCss);
                    this.headElement.Add(horizontalCss);
                }
                else
                {
                    this.headElement.Add(horizontalCss);
                    this.headElement.Add(verticalCss);
                }
            }
        }

        /// <summary>
        /// Creates the html root with an epub namespace declaration plus lang and xml:lang; both
        /// language attributes are ja without ContentInfo and Info.Language otherwise.
        /// </summary>
        private void SetRootElement()
        {
            XNamespace epubNameSpace = "http://www.idpf.org/2007/ops";

            if (this.Info == null)
            {
                this.rootElement = new XElement(
                    this.nameSpace + "html",
                    new XAttribute(XNamespace.Xmlns + "epub", epubNameSpace.NamespaceName),
                    new XAttribute("lang", "ja"),
                    new XAttribute(XNamespace.Xml + "lang", "ja"));
                return;
            }

            this.rootElement = new XElement(
                this.nameSpace + "html",
                new XAttribute(XNamespace.Xmlns + "epub", epubNameSpace.NamespaceName),
                new XAttribute("lang", this.Info.Language),
                new XAttribute(XNamespace.Xml + "lang", this.Info.Language));
        }

        /// <summary>
        /// Scales the digits in a CSS fragment by rate percent and returns an integer string, or
        /// empty when there are no digits. Every non-digit is dropped first, so "width:300px" reads
        /// as 300 and rate 50 gives 150, while 12.5 reads as 125. The cast truncates any fraction,
        /// and a parse exception is swallowed, leaving the result empty.
        /// </summary>
        private string ConvertScale(string s, int rate)
        {
            string scaled = string.Empty;
            string num = Regex.Replace(s, @"[^\d]", string.Empty);

            if (!string.IsNullOrEmpty(num))
            {
                try
                {
                    scaled = ((int)(double.Parse(num) * (rate / 100.0))).ToString();
                }
                catch
                {
                }
            }

            return scaled;
        }
    }
}
