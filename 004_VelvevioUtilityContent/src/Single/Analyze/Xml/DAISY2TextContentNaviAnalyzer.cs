/*
 * Builds the navigation list for DAISY 2 text content. It collects every h1–h6 and span element
 * from the loaded document and converts each one with ConvertElement. It keeps only results whose
 * type has a Section, Block or Skippable flag and brackets the list with Begin and End markers. A
 * heading becomes a SectionElement that holds its level and the text of its first anchor. A span
 * is typed by its class attribute and becomes a BlockElement or a SkippableElement. Any other
 * result falls back to a new BaseElement.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Analyze.Xml
{
  public class DAISY2TextContentNaviAnalyzer : XmlNaviAnalyzer
  {
    #region コンストラクタ

    public DAISY2TextContentNaviAnalyzer(string typeName) : base(typeName)
    {
    }
    #endregion

    protected override void SetNaviElements()
    {

      // Matches whole element names only and ignores case, so "H2" matches but "h7" and "spans" do
      // not.
      Regex rext = new Regex(@"^(h[1-6]|span)$", RegexOptions.IgnoreCase);

      object[] elements = dom.GetElements(rext);
      if (elements != null)
      {
        foreach (object ele in elements)
        {
          BaseElement element = ConvertElement(ele);
          // The null check guards against ConvertElement overrides that return null. The flag test
          // is what limits the list to section, block and skippable entries.
          if (element != null && (element.Type & (ElementType.Section | ElementType.Block | ElementType.Skippable)) > 0)
          {
            naviElements.Add(element);
          }
        }
      }
      // Begin and End are added after the loop, so they bracket the list even when no element
      // matched or elements is null.
      naviElements.Insert(0, BaseElement.Begin);
      naviElements.Add(BaseElement.End);
    }

    protected override BaseElement ConvertElement(object obj)
    {
      string name = dom.GetName(obj);
      if (!string.IsNullOrEmpty(name))
      {
        switch (name)
        {
          case "h1":
          case "h2":
          case "h3":
          case "h4":
          case "h5":
          case "h6":
            SectionElement sectionElement = new SectionElement();
            // The level is the digit after "h". For "h3", name[1] is '3', which becomes "3" and
            // parses to 3.
            sectionElement.Level = int.Parse(string.Concat(string.Empty, name[1]));

            // Only the first anchor child supplies the heading text, and only then is NaviID taken
            // from the heading's own id. A heading with no anchor returns with neither set.
            object[] child_a = dom.GetChildElements(obj, "a");
            if (child_a != null && child_a.Length != 0)
            {
              string v = ((XElement)child_a[0]).ToString();
              // Strips the anchor's opening tag and its trailing closing tag and keeps the inner
              // content. For example, <a href="x">Intro</a> becomes Intro.
              sectionElement.Value = outerTagRegex.Replace(v, string.Empty);
              sectionElement.NaviID = dom.GetAttribute(obj, "id");
            }

            return sectionElement;

          case "span":
            // GetElementType differs from GetSkippableType only in also mapping class "group" to
            // Block.
            ElementType type = GetElementType(obj);

            if (type != ElementType.None)
            {
              string value = string.Empty;
              object[] child_a_a = dom.GetChildElements(obj, "a");
              // If the span has an anchor, only its first anchor's markup is used; otherwise the
              // whole span's markup is used.
              if (child_a_a.Length != 0)
              {
                value = ((XElement)child_a_a[0]).ToString();

              }
              else
              {
                value = obj.ToString();
              }
              value = outerTagRegex.Replace(value, string.Empty);
              // Removes each line break together with the spaces that follow it, so indented
              // multi-line text joins into one line. For example, "a\r\n   b" becomes "ab".
              value = Regex.Replace(value, @"\r*\n[ ]*", string.Empty);

              // Only Block becomes a BlockElement. Every other recognised class, such as page,
              // note or sidebar, becomes a SkippableElement of that type.
              if (type.Equals(ElementType.Block))
              {
                return new BlockElement(type) {
                  Value = value, NaviID = dom.GetAttribute(obj, "id")
                };
              }
              else
              {
                return new SkippableElement(type) {
                  Value = value, NaviID = dom.GetAttribute(obj, "id")
                };
              }
            }
            // A span whose class is missing or unrecognised reaches the default BaseElement below.
            break;
        }
      }

      return new BaseElement();
    }

    protected override ElementType GetSkippableType(object obj)
    {
      // Here the class attribute decides the type, compared case-insensitively, instead of the
      // element name.
      string className = dom.GetAttribute(obj, "class");
      if (!string.IsNullOrEmpty(className))
      {
        switch (className.ToLower())
        {
          case "page-normal":
            return ElementType.PageNormal;
          case "page-front":
            return ElementType.PageFront;
          case "page-special":
            return ElementType.PageSpecial;
          case "footnote":
            return ElementType.Note;
          case "noteref":
            return ElementType.Noteref;
          case "optional-prodnote":
            return ElementType.Prodnote;
          case "sidebar":
            return ElementType.Sidebar;
        }
      }

      return ElementType.None;
    }

    private ElementType GetElementType(object obj)
    {
      string className = dom.GetAttribute(obj, "class");
      if (!string.IsNullOrEmpty(className))
      {
        switch (className.ToLower())
        {
          case "page-normal":
            return ElementType.PageNormal;
          case "page-front":
            return ElementType.PageFront;
          case "page-special":
            return ElementType.PageSpecial;
          case "footnote":
            return ElementType.Note;
          case "noteref":
            return ElementType.Noteref;
          case "optional-prodnote":
            return ElementType.Prodnote;
          case "sidebar":
            return ElementType.Sidebar;
          case "group":
            return ElementType.Block;//span group　なのでspan class = group を取得する
        }
      }

      return ElementType.None;
    }
  }
}
