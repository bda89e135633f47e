/*
 * Builds the EPUB form of the HTML document on top of the DAISY authoring base. Each Add method
 * takes the write lock on rwlock, turns the incoming element into XHTML and attaches it to one of
 * these: the current section, the current paragraph, or a frame, table or list container found
 * from the last element. Skippable parts such as page numbers and notes become spans that carry
 * both an epub:type attribute and a class. Text that has a skip name is sent down that same path.
 * Values with inline markup go through ConvertTag, which parses them, keeps a small set of inline
 * tags and falls back to plain content when parsing fails.
 */
using Velvevio.Utility.Content.Access.Text;
using Velvevio.Utility.Content.Element;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Velvevio.Utility.Content.Single.Authoring.Html
{
    /// <summary>
    /// EPUB用HTML文書作成クラス
    /// </summary>
    public class VelvevioHtmlEpubAuthoring : VelvevioHtmlDaisyAuthoring
    {
        /// <summary>
        /// Only decides whether ConvertTag parses a value as markup. It matches an opening b, i,
        /// ruby, rt, sup or sub tag, or a span, sup or sub tag written with attributes, in any
        /// letter case. A value with none of these goes straight to CreateElement.
        /// </summary>
        private Regex regexStyleName = new Regex(@"<(b|i|ruby|rt|span class=.*|span style=.*|sup|sup class=.*|sub|sub class=.*)>", RegexOptions.IgnoreCase);

        /// <summary>
        /// セクション要素を追加する
        /// </summary>
        /// <param name="element">文書要素</param>
        /// <param name="textpath">問い合わせ位置</param>
        /// <param name="textid">問い合わせＩＤ</param>
        /// <returns>追加成功すればＴｒｕｅ</returns>
        public override bool AddSectionElement(SectionElement element, string textpath, string textid)
        {
            // The base call runs before the lock is taken here. The write lock is then held only
            // to copy Column onto secElement as its class attribute.
            base.AddSectionElement(element, textpath, textid);

            rwlock.EnterWriteLock();
            try
            {
                // A null or empty Column leaves the class attribute untouched.
                if (!string.IsNullOrEmpty(element.Column))
                {
                    secElement.SetAttributeValue("class", element.Column);
                }

                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 省略可能要素を追加する
        /// </summary>
        /// <param name="element">省略可能要素</param>
        /// <param name="textpath">問い合わせ位置</param>
        /// <param name="textid">問い合わせＩＤ</param>
        /// <returns>追加成功すればＴｒｕｅ</returns>
        public override bool AddSkippableElement(SkippableElement element, string textpath, string textid)
        {
            rwlock.EnterWriteLock();
            try
            {
                string roleType = string.Empty;
                string epubType = string.Empty;

                // Page kinds fill only epubType, and every other listed kind fills only roleType;
                // the two defaults below complete the pair. An unlisted type returns false, and
                // the finally block still releases the lock.
                switch (element.Type)
                {
                    case ElementType.PageFront:
                        epubType = "front";
                        break;
                    case ElementType.PageNormal:
                        epubType = "normal";
                        break;
                    case ElementType.PageSpecial:
                        epubType = "special";
                        break;
                    case ElementType.Prodnote:
                        roleType = "help";
                        break;
                    case ElementType.Sidebar:
                        roleType = "sidebar";
                        break;
                    case ElementType.Annotation:
                        roleType = "annotation";
                        break;
                    case ElementType.LineNumber:
                        roleType = "index";
                        break;
                    case ElementType.Note:
                        roleType = "note";
                        break;
                    case ElementType.Noteref:
                        roleType = "noteref";
                        break;
                    default:
                        return false;
                }

                // Worked pairs: PageNormal gives epub:type "pagebreak" with class "normal", and
                // Note gives epub:type "note" with class "note".
                if (epubType.Equals(string.Empty))
                    epubType = roleType;
                if (roleType.Equals(string.Empty))
                    roleType = "pagebreak";

                // A note or annotation whose value is one p element is unwrapped, so the span
                // holds the p's children instead of a nested p: "<p>a<b>x</b></p>" becomes
                // "a<b>x</b>". A p with no child nodes is left as it is.
                if (roleType.Equals("note") || roleType.Equals("annotation"))
                    if (element.Value.Contains("<p>"))
                    {
                        var paraValue = XElement.Parse(element.Value);
                        if (paraValue.Name.LocalName.Equals("p") && paraValue.Nodes().Count() > 0)
                        {
                            element.Value = string.Empty;

                            foreach (var node in paraValue.Nodes())
                                element.Value += node.ToString();
                        }
                    }

                XElement tagPart = ConvertTag("span", element.Value);
                tagPart.SetAttributeValue("id", textid);
                // The attribute name is in the OPS namespace, which yields the epub:type
                // attribute. It is kept separate from the class attribute set next.
                tagPart.SetAttributeValue(XNamespace.Get("http://www.idpf.org/2007/ops") + "type", roleType);
                tagPart.SetAttributeValue("class", epubType);

                var last = this.last;
                var outerElement = default(XElement);
                // Frame and table content goes into the container found from the last added
                // element. When none is found, the pagebreak, noteref and help roles go into the
                // current paragraph, and every other role goes into the section.
                if (element.OuterElement == ElementType.Frame)
                    outerElement = GetFrameElement(last);
                else if (element.OuterElement == ElementType.Table)
                    outerElement = GetTableElement(last);

                if (outerElement == null)
                {
                    if (roleType.Equals("noteref") || roleType.Equals("pagebreak") || roleType.Equals("help"))
                        outerElement = paraElement;
                    else
                        outerElement = secElement;
                }

                outerElement.Add(tagPart);
                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 改行要素を追加する
        /// </summary>
        /// <param name="element">改行要素</param>
        /// <returns>追加成功すればＴｒｕｅ</returns>
        public override bool AddBrElement(BrElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                XElement outerElement = default(XElement);
                XElement last = this.last;
                // The br takes the root element's namespace. Clear is copied unchanged into the
                // style attribute.
                XElement brElement = new XElement(rootElement.Name.Namespace + "br");

                if (!string.IsNullOrEmpty(element.Clear))
                {
                    brElement.SetAttributeValue("style", element.Clear);
                }

                if (element.OuterElement == ElementType.Frame)
                    outerElement = GetFrameElement(last);
                else if (element.OuterElement == ElementType.Table)
                    outerElement = GetTableElement(last);

                if (outerElement == null)
                {
                    // A br outside any paragraph is added to the section and then becomes
                    // paraElement. Later additions in this class that target paraElement therefore
                    // attach to this br.
                    if (element.IsOutParagraph)
                    {
                        secElement.Add(brElement);
                        paraElement = brElement;
                        return true;
                    }
                    outerElement = paraElement;
                }

                outerElement.Add(brElement);
                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Ｐタグ要素を生成する
        /// </summary>
        /// <param name="element">テキスト要素</param>
        /// <returns>生成したＰ要素</returns>
        public override bool AddPElement(PtagElement element)
        {
            // The base call runs without this lock. Afterwards paraElement may be a br (see
            // AddBrElement), so the Break class is set only when it is a real p.
            base.AddPElement(element);

            if (paraElement.Name.LocalName == "p" && !string.IsNullOrEmpty(element.Break))
            {
                rwlock.EnterWriteLock();
                try
                {
                    paraElement.SetAttributeValue("class", element.Break);
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
            }

            return true;
        }

        /// <summary>
        /// テキスト要素を追加する
        /// </summary>
        /// <param name="element">テキスト要素</param>
        /// <returns>追加成功すればＴｒｕｅ</returns>
        public override bool AddTextElement(TextElement element)
        {
            // A text element with a skip name is turned back into a skippable element. The names
            // are the epub:type and class values that AddSkippableElement writes, so "index" maps
            // back to LineNumber and "normal" to PageNormal.
            if (element != null && !string.IsNullOrEmpty(element.SkipName))
            {
                ElementType elementType;
                switch (element.SkipName)
                {
                    case "normal":
                        elementType = ElementType.PageNormal;
                        break;
                    case "front":
                        elementType = ElementType.PageFront;
                        break;
                    case "special":
                        elementType = ElementType.PageSpecial;
                        break;
                    case "help":
                        elementType = ElementType.Prodnote;
                        break;
                    case "sidebar":
                        elementType = ElementType.Sidebar;
                        break;
                    case "annotation":
                        elementType = ElementType.Annotation;
                        break;
                    case "index":
                        elementType = ElementType.LineNumber;
                        break;
                    case "note":
                        elementType = ElementType.Note;
                        break;
                    case "noteref":
                        elementType = ElementType.Noteref;
                        break;
                    default:
                        elementType = ElementType.None;
                        break;
                }

                // This happens before this method takes the write lock, because
                // AddSkippableElement acquires the lock itself. A name outside the list maps to
                // None, which AddSkippableElement answers with false, but this method still
                // returns true.
                var skippableElement = new SkippableElement(elementType);
                skippableElement.TextID = element.TextID;
                skippableElement.Value = ((element as TextEXElement).Value);
                AddSkippableElement(skippableElement, element.Url, element.TextID);
                return true;
            }

            rwlock.EnterWriteLock();
            try
            {
                // With no current paragraph, nothing is added but true is still returned. List,
                // frame or table content goes to the container found from the last element;
                // otherwise it goes to the paragraph.
                if (paraElement != null)
                {
                    var outerElement = default(XElement);
                    var last = this.last;
                    if (element.OuterElement == ElementType.List)
                        outerElement = GetListElement(last);
                    else if (element.OuterElement == ElementType.Frame)
                        outerElement = GetFrameElement(last);
                    else if (element.OuterElement == ElementType.Table)
                        outerElement = GetTableElement(last);

                    if (outerElement == null)
                        outerElement = paraElement;

                    string textValue = (element as TextEXElement).Value;
                    XElement textSpanPart = ConvertTag("span", textValue);
                    textSpanPart.SetAttributeValue("id", element.TextID);

                    outerElement.Add(textSpanPart);
                }

                return true;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 要素を作成する
        /// </summary>
        /// <param name="elementName">タグ名</param>
        /// <param name="elementValue">要素値</param>
        /// <returns>Div要素</returns>
        protected override XElement ConvertTag(string elementName, string elementValue)
        {
            XElement tagPart;
            try
            {
                // An empty value becomes one space, so the built element always has text content.
                if (string.IsNullOrEmpty(elementValue))
                    elementValue = " ";
                // XML predefines only amp, lt, gt, quot and apos, so a literal &nbsp; would make
                // XElement.Parse throw. Both the entity and U+00A0 become a plain space.
                elementValue = elementValue.Replace("&nbsp;", " ").Replace("\u00A0", " ");
                // 全角・半角扱いと属性扱いの文字を削除                
                IncompatibleCode.RemoveCode(ref elementValue);

                // Markup path. The value is wrapped in a temporary style root so that mixed text
                // and tags parse as one element: "<b>太</b>字" becomes "<style><b>太</b>字</style>".
                // The root is then renamed to elementName, giving "<span><b>太</b>字</span>" when
                // elementName is "span".
                if (regexStyleName.IsMatch(elementValue))
                {
                    var xelement = XElement.Parse(String.Format("<{0}>{1}</{0}>", "style", elementValue), LoadOptions.PreserveWhitespace);
                    xelement.Name = rootElement.Name.Namespace + elementName;

                    // Each supported inline tag is moved into nameSpace and stripped of its
                    // attributes. A ruby keeps only class="original", and a span keeps all of its
                    // attributes.
                    foreach (var el in xelement.Descendants().Where(el => el.Name.LocalName.Equals("b")).ToList())
                    {
                        el.Name = nameSpace + "b";
                        el.RemoveAttributes();
                    }

                    foreach (var el in xelement.Descendants().Where(el => el.Name.LocalName.Equals("i")).ToList())
                    {
                        el.Name = nameSpace + "i";
                        el.RemoveAttributes();
                    }

                    foreach (var el in xelement.Descendants().Where(el => el.Name.LocalName.Equals("ruby")).ToList())
                    {
                        el.Name = nameSpace + "ruby";
                        if (el.Attribute("class") != null && el.Attribute("class").Value == "original")
                        {
                            el.RemoveAttributes();
                            el.SetAttributeValue("class", "original");
                        }
                        else
                            el.RemoveAttributes();
                    }

                    foreach (var el in xelement.Descendants().Where(el => el.Name.LocalName.Equals("rt")).ToList())
                    {
                        el.Name = nameSpace + "rt";
                        el.RemoveAttributes();
                    }

                    // Span matching lowercases the local name, so SPAN or Span is also renamed to
                    // span. The other tags match only in lower case.
                    foreach (var el in xelement.Descendants().Where(el => el.Name.LocalName.ToLower().Equals("span")).ToList())
                    {
                        el.Name = nameSpace + "span";
                        // Add the underline style if the css is lost or overwrite when exporting to HTML.
                        if (el.Attribute("class") != null && el.Attribute("class").Value.IndexOf("underline") >= 0
                            && el.Attribute("style") == null)
                            el.SetAttributeValue("style", "border-bottom-color: rgb(0,0,0); border-right-color: rgb(0,0,0);");
                    }

                    // Both tags are selected in one pass, so each branch checks the name again
                    // before renaming.
                    foreach (var el in xelement.Descendants().Where(el => el.Name.LocalName.Equals("sup") || el.Name.LocalName.Equals("sub")).ToList())
                    {
                        if (el.Name.LocalName.Equals("sup"))
                        {
                            el.Name = nameSpace + "sup";
                            el.RemoveAttributes();
                        }

                        if (el.Name.LocalName.Equals("sub"))
                        {
                            el.Name = nameSpace + "sub";
                            el.RemoveAttributes();
                        }
                    }

                    // The rebuilt markup is serialised without formatting, so no indentation
                    // whitespace is added. It then passes through RemoveUnsupportedTag and is
                    // parsed again into the returned element.
                    elementValue = RemoveUnsupportedTag(xelement.ToString(SaveOptions.DisableFormatting));
                    tagPart = XElement.Parse(elementValue, LoadOptions.PreserveWhitespace);

                }
                else
                {
                    tagPart = CreateElement(elementName, elementValue);
                }
            }
            catch (XmlException)
            {
                elementValue = RemoveRuby(elementValue, Velvevio.Utility.Content.Single.Convert.Core.ConvertInfo.RubyOutput.NoRuby);
                tagPart = CreateElement(elementName, elementValue);
            }

            return tagPart;
        }

    }
}
