/*
 * Builds navigation entries from XML by element name: headings, page numbers, notes, note
 * references, producer notes, sidebars, annotations, line numbers and groups. SetNaviElements
 * finds these elements with one regex. ConvertElement turns each into a SectionElement,
 * BlockElement or SkippableElement, and the list is bracketed by Begin and End. The document is
 * read through XmlAccessByLinq. Page looks up a previous element, matched against a mask of
 * boundary, page and skippable kinds, while holding a read lock. Subclasses override
 * ConvertElement and GetSkippableType to read other markup.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.Xml;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Xml
{
  public class XmlNaviAnalyzer : AbstractNaviAnalyzer
  {
    /// <summary>
    /// Removes an element's leading opening tag and a trailing closing tag. For example, &lt;sent
    /// id="s1"&gt;Title&lt;/sent&gt; becomes Title. The closing part matches letters only, so a tag
    /// with a digit, such as &lt;/h1&gt;, is left in place.
    /// </summary>
    protected Regex outerTagRegex = new Regex(@"(^<.*?>|</([a-z]|[A-Z])*?>$)");

    //*******************************************************************
    //* コンストラクタ
    //*****************************************************************

    public XmlNaviAnalyzer() : base()
    {
    }

    public XmlNaviAnalyzer(string typeName) : base(typeName)
    {
    }

    #region プロパティ

    /// <summary>
    /// ナビゲーションパネルの1番最初の表示位置を取得します
    /// </summary>
    public override BaseElement Page
    {
      get
      {
        // The read lock is held for the whole lookup and is released in finally, even if
        // GetPrevElement throws.
        rwlock.EnterReadLock();
        try {
          if (IsAnalyze) {

            // These kinds are combined into one flag mask and passed to GetPrevElement as a single
            // argument.
            ElementType type = ElementType.Begin |
                               ElementType.End |
                               ElementType.PageNormal |
                               ElementType.PageFront |
                               ElementType.PageSpecial |
                               ElementType.Sidebar |
                               ElementType.Note |
                               ElementType.Prodnote |
                               ElementType.Noteref |
                               ElementType.LineNumber |
                               ElementType.Annotation;


            return GetPrevElement(type);
          } else {
            // Page is null until IsAnalyze is true.
            return null;
          }
        } finally {
          rwlock.ExitReadLock();
        }
      }
    }

    #endregion 

    protected override IVelvevioAccess CreateVelvevioDom()
    {
      return new XmlAccessByLinq();
    }

    protected override void SetContentInfo()
    {
    }

    protected override void SetSyncFiles()
    {
      // The document path goes in the middle slot, with empty strings in the first and third
      // slots.
      syncFiles.Add(string.Empty);
      syncFiles.Add(dom.Path);
      syncFiles.Add(string.Empty);
    }

    protected override void SetNaviElements()
    {
      // Matches whole names only and ignores case. Group is the only name here that yields a
      // BlockElement.
      Regex rext = new Regex(@"^(h[1-6]|pagenum|note|noteref|prodnote|sidebar|annotation|linenum|group)$", RegexOptions.IgnoreCase);

      object[] elements = dom.GetElements(rext);
      if (elements != null)
      {
        foreach (object ele in elements)
        {
          BaseElement element = ConvertElement(ele);
          if (element != null && (element.Type & (ElementType.Section | ElementType.Block | ElementType.Skippable)) > 0)
          {
            naviElements.Add(element);

          }
        }
      }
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
            sectionElement.Level = int.Parse(string.Concat(string.Empty, name[1]));
        
            // Only the first sent child supplies the heading text and NaviID. The id comes from
            // that sentence, not from the heading.
            object[] child_sent = dom.GetChildElements(obj, "sent");
            if (child_sent != null)
            {
              string v = ((XElement)child_sent[0]).ToString();
              string s = outerTagRegex.Replace(v, string.Empty);
              sectionElement.Value = s;

              sectionElement.NaviID = ((XElement)child_sent[0]).Attribute("id").Value;
            }

            return sectionElement;


          case "group":
            // GetValue belongs to XmlAccessByLinq, so this cast relies on dom being the object
            // that CreateVelvevioDom returns.
            return new BlockElement() {
              Value = ((XmlAccessByLinq)dom).GetValue(obj), NaviID = dom.GetAttribute(obj, "id")
            };

          case "pagenum":
          case "note":
          case "prodnote":
          case "sidebar":
          case "annotation":
          case "linenum":
          case "noteref":
            // GetSkippableType returns None for a pagenum whose page attribute is not normal,
            // front or special. Such elements drop to the default BaseElement.
            ElementType type = GetSkippableType(obj);
         
            if (type != ElementType.None)
            {
              SkippableElement skippableElement = new SkippableElement(type);
              string v = obj.ToString();
              string ss = outerTagRegex.Replace(v, string.Empty);
              skippableElement.Value = ss;
              skippableElement.NaviID = dom.GetAttribute(obj, "id");
              return skippableElement;
            }
            break;
        }
      }
     
      return new BaseElement();
    }

    protected virtual ElementType GetSkippableType(object obj)
    {
      string name = dom.GetName(obj);
      if (!string.IsNullOrEmpty(name))
      {
        string s = name.ToLower();
        switch (s)
        {
          case "pagenum":
            // The page value is lowercased before matching, so "Front" maps to PageFront.
            switch (dom.GetAttribute(obj, "page").ToLower())
            {
              case "normal":
                return ElementType.PageNormal;
              case "front":
                return ElementType.PageFront;
              case "special":
                return ElementType.PageSpecial;
            }
            break;
          case "prodnote":
            return ElementType.Prodnote;
          case "sidebar":
            return ElementType.Sidebar;
          case "annotation":
            return ElementType.Annotation;
          case "linenum":
            return ElementType.LineNumber;
          case "note":
            return ElementType.Note;
          case "noteref":
            return ElementType.Noteref;
        }
      }
       
      return ElementType.None;
    }
  }
}
