/*
 * A DAISY-oriented variant that overrides heading creation, adds block elements, and widens inline
 * markup conversion. A heading is also stored as the current paragraph, so later blocks with no
 * other target are placed inside it. AddBlockElement wraps the value in a span with class "group"
 * and puts it into a table, frame or list container, or else into the current paragraph.
 * ConvertTag renames the allowed lowercase tags, drops rp elements, and keeps colour styles on
 * spans. It then passes the serialized result through RemoveUnsupportedTag and parses it again.
 * Every change happens under the inherited write lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Xml;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Access.Text;
using Velvevio.Utility.Content.Single.Convert.Core;

namespace Velvevio.Utility.Content.Single.Authoring.Html
{
  /// <summary>
  /// VelvevioHtml用データ制作クラス
  /// </summary>
  public class VelvevioHtmlDaisy2Authoring : VelvevioHtmlDaisyAuthoring
  {
    /// <summary>
    /// The alternatives ending in ".*" let tags with attributes trigger parsing, such as "&lt;u
    /// class=\"x\"&gt;" or "&lt;span style=\"color:red\"&gt;". Because ".*" may run past the first
    /// '&gt;', any later '&gt;' on the line also completes a match.
    /// </summary>
    private Regex regexStyleName = new Regex(@"<(b|i|u|u class=.*|ruby|rt|span style=.*|sup|sup class=.*|sub|sub class=.*)>", RegexOptions.IgnoreCase);

    /// <summary>
    /// セクション要素を作成します
    /// </summary>
    public override bool AddSectionElement(SectionElement element, string textpath, string textid)
    {
      // pタグ再作成
      if (!this.last.Name.LocalName.Equals("body"))
      {
        // The path is kept so the same file can be reopened after CloseProject.
        string path =
          this.GetFilePath();
        this.CloseProject();
        this.OpenProject(path);
      }

      this.rwlock.EnterWriteLock();
      try
      {
        // セクション情報の作成
        if (this.secElement == null)
        {
          this.secElement = new XElement(nameSpace + "section");
          this.secElement.SetAttributeValue("id", "sectionstart");
          this.bodyElement.Add(this.secElement);

          // The nesting is the same as in the HTML4 variant: Level 3 leaves secElement two
          // sections below section#sectionstart.
          for (int levelindex = 1; levelindex < element.Level; levelindex++)
          {
            XElement sectionElement_sub = new XElement(nameSpace + "section");
            this.secElement.Add(sectionElement_sub);
            this.secElement = sectionElement_sub;
          }
        }
        // 見出し情報の作成
        XElement hElement = new XElement(rootElement.Name.Namespace + "h" + element.Level.ToString());
        XElement spanElement = this.ConvertTag("span", element.Value);
        spanElement.SetAttributeValue("id", textid);
        hElement.Add(spanElement);
        this.secElement.Add(hElement);
        this.last = hElement;
        // The heading also becomes paraElement, so an AddBlockElement with no table, frame or list
        // target appends its span inside this heading.
        this.paraElement = hElement;
        return true;
      }
      finally
      {
        this.rwlock.ExitWriteLock();
      }
    }

    /// <summary>
    /// Blockタグ要素を作成します
    /// </summary>
    public override bool AddBlockElement(BlockElement element, string textpath, string textid)
    {
      this.rwlock.EnterWriteLock();
      try
      {
        // セクション要素より上位にはいかない
        if (this.secElement != null)
        {
          XElement xParagraph = null;
          XElement xElement = this.ConvertTag("span", element.Value);
          xElement.SetAttributeValue("class", "group");
          xElement.SetAttributeValue("id", textid);
          // When GetTableFrameListParagraph returns null, the span falls back to paraElement,
          // which then has to be set.
          xParagraph = this.GetTableFrameListParagraph(element);
          if (xParagraph == null)
          {
            xParagraph = this.paraElement;
          }
          xParagraph.Add(xElement);
        }
        return true;
      }
      finally
      {
        this.rwlock.ExitWriteLock();
      }
    }

    /// <summary>
    /// Rubyタグと装飾体かの変換を行う
    /// </summary>
    protected override XElement ConvertTag(string elementName, string elementValue)
    {
      try
      {
        if (String.IsNullOrEmpty(elementValue))
        {
          elementValue = " ";
        }
        elementValue = elementValue.Replace("&nbsp;", " ").Replace("\u00A0", " ");
        IncompatibleCode.RemoveCode(ref elementValue);
        if (this.regexStyleName.IsMatch(elementValue))
        {
          // The root is temporarily named "style" so that several siblings parse as one element,
          // and is then renamed to elementName.
          XElement xElement = XElement.Parse(String.Format("<{0}>{1}</{0}>", "style", elementValue), LoadOptions.PreserveWhitespace);
          xElement.Name = rootElement.Name.Namespace + elementName;

          // These names are compared with case, unlike the regex. An uppercase "<B>" triggers
          // parsing, but these loops do not rename it.
          foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.Equals("b"))))
          {
            item.Name = nameSpace + "b";
            item.RemoveAttributes();
          }
          foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.Equals("i"))))
          {
            item.Name = nameSpace + "i";
            item.RemoveAttributes();
          }
          foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.Equals("u"))))
          {
            item.Name = nameSpace + "span";
            item.RemoveAttributes();
            item.SetAttributeValue("class", "underline-solid");
            item.SetAttributeValue("style", "border-bottom-color : #000000; border-right-color : #000000;");
          }
          foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.Equals("ruby"))))
          {
            item.Name = nameSpace + "ruby";
            // Only class="original" survives on ruby; all other attributes are dropped.
            if (item.Attribute("class") != null && item.Attribute("class").Value == "original")
            {
              item.RemoveAttributes();
              item.SetAttributeValue("class", "original");
            }
            else
            {
              item.RemoveAttributes();
            }
          }
          foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.Equals("rt"))))
          {
            item.Name = nameSpace + "rt";
            item.RemoveAttributes();
          }
          // rp elements are removed together with their content.
          xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.Equals("rp"))).Remove();
          // Span names are lowercased before comparing, so "SPAN" matches here too.
          foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.ToLower().Equals("span"))))
          {
            item.Name = nameSpace + "span";
            // When the first attribute's value contains "color:", that value is moved into style
            // and every other attribute is removed. For example, <span style="color:#f00" id="a">
            // becomes <span style="color:#f00">. Other spans keep their attributes.
            if (item.FirstAttribute != null && 0 <= item.FirstAttribute.Value.IndexOf("color:")) {
              string attrValue = item.FirstAttribute.Value;
              item.RemoveAttributes();
              item.SetAttributeValue("style", attrValue);
            }
          }
          foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.Equals("sup") || el.Name.LocalName.Equals("sub"))))
          {
            if (item.Name.LocalName.Equals("sup"))
            {
              item.Name = nameSpace + "sup";
              item.RemoveAttributes();
            }

            if (item.Name.LocalName.Equals("sub"))
            {
              item.Name = nameSpace + "sub";
              item.RemoveAttributes();
            }
          }
          // The element is serialized without formatting so whitespace survives, cleaned by
          // RemoveUnsupportedTag, and parsed again. An XmlException from this parse also lands in
          // the catch below.
          elementValue = RemoveUnsupportedTag(xElement.ToString(SaveOptions.DisableFormatting));
          return XElement.Parse(elementValue, LoadOptions.PreserveWhitespace);
        }
        return CreateElement(elementName, elementValue);
      }
      catch (XmlException)
      {
        // Ill-formed markup falls back to text with ruby removed.
        elementValue = RemoveRuby(elementValue, ConvertInfo.RubyOutput.NoRuby);
        return this.CreateElement(elementName, elementValue);
      }
    }

  }
}
