/*
 * Turns content elements into nested XHTML sections, headings and spans, marking page breaks,
 * notes, sidebars and similar skippable items with an epub:type attribute and a class.
 * AddTextElement hands skippable text to AddSkippableElement; other text becomes a span in the
 * current paragraph or in the nearest list, frame or table paragraph. The methods share the fields
 * last, paraElement and secElement: headings reset paraElement, and later text and skippable items
 * are attached relative to it. Every markup value goes through ConvertTag, which rewrites inline
 * styling and ruby markup, or falls back to a ruby-free plain element when the markup does not
 * parse.
 */
namespace Velvevio.Utility.Content.Single.Authoring.Html
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml;
  using System.Xml.Linq;
  using System.Xml.Schema;
  using System.Text.RegularExpressions;

  using Velvevio.Utility.Content.Access.Text;
  using Velvevio.Utility.Content.Element;
  using Velvevio.Utility.Content.Operation;
  using Velvevio.Utility.Content.Single.Convert.Core;


  public class VelvevioHtmlDaisyAuthoring : VelvevioHtmlAuthoring
  {
    /// <summary>
    /// Lazy match with no Singleline option, so "." does not cross line breaks; AddSkippableElement
    /// removes newlines before matching so that a paragraph spread over several lines is still
    /// found.
    /// </summary>
    private Regex outerPTagRegex = new Regex(@"<p>.*?</p>", RegexOptions.IgnoreCase);
    /// <summary>
    /// A match here is the only thing that sends ConvertTag down the tag-rewriting path, e.g.
    /// "&lt;strong&gt;", "&lt;em&gt;" or "&lt;span class=\"color:#ff0000\"&gt;"; values without
    /// these tags go straight to CreateElement.
    /// </summary>
    private Regex regexStyleName = new Regex(@"<(span class=""(ruby|underline|color:(.*))|strong|em|sup|sub)", RegexOptions.IgnoreCase);

    #region [Override methods]

    /// <summary>Add section</summary>
    /// <param name="element">Base element</param>
    /// <param name="textpath">Text path</param>
    /// <param name="textid">Text id</param>
    /// <returns>True if success; otherwise false</returns>
    public override bool AddSectionElement(SectionElement element, string textpath, string textid)
    {
      // Close current file
      // Open a new file to create the new section
      if (!this.last.Name.LocalName.Equals("body"))
      {
        // The path is read before CloseProject so that the same file can be reopened; this happens
        // only when the last added node is not the body, so a section placed right after opening
        // stays in the current file.
        var filepath = this.GetFilePath();
        this.CloseProject();
        this.OpenProject(filepath);
      }

      this.rwlock.EnterWriteLock();
      try
      {
        // The section chain is built only once per open file. For Level 3 this gives
        // "sectionstart" with two empty sections nested inside it, and the heading goes into the
        // innermost one.
        if (this.secElement == null)
        {
          this.secElement = new XElement(this.nameSpace + "section");
          this.secElement.SetAttributeValue("id", "sectionstart");
          this.bodyElement.Add(this.secElement);

          // Create empty parent section
          for (int i = 1; i < element.Level; i++)
          {
            XElement frontSec = new XElement(this.nameSpace + "section");
            this.secElement.Add(frontSec);
            this.secElement = frontSec;
          }
        }

        // The heading level is used as given, so a Level 2 element becomes h2 holding a span whose
        // id is textid.
        var elem = new XElement(this.rootElement.Name.Namespace + "h" + element.Level.ToString());
        var span = this.ConvertTag("span", element.Value);
        span.SetAttributeValue("id", textid);
        elem.Add(span);

        this.secElement.Add(elem);
        // The heading also becomes the current paragraph, so noteref, pagebreak and help spans
        // that follow are placed inside it.
        this.last = elem;
        this.paraElement = elem;

        return true;
      }
      finally
      {
        this.rwlock.ExitWriteLock();
      }
    }

    public override bool AddSkippableElement(SkippableElement element, string textpath, string textid)
    {
      this.rwlock.EnterWriteLock();
      try
      {
        // Before any section exists, nothing is added but the result is still true. Any type not
        // listed below returns false, and the finally block still releases the lock.
        if (this.secElement != null)
        {
          var role = string.Empty;
          var roledescription = string.Empty;
          switch (element.Type)
          {
            case ElementType.PageFront:
              role = "pagebreak";
              roledescription = "front";
              break;
            case ElementType.PageNormal:
              role = "pagebreak";
              roledescription = "normal";
              break;
            case ElementType.PageSpecial:
              role = "pagebreak";
              roledescription = "special";
              break;
            case ElementType.Prodnote:
              role = "help";
              roledescription = "help";
              break;
            case ElementType.Sidebar:
              role = "sidebar";
              roledescription = "sidebar";
              break;
            case ElementType.Annotation:
              role = "annotation";
              roledescription = "annotation";
              break;
            case ElementType.LineNumber:
              role = "index";
              roledescription = "index";
              break;
            case ElementType.Note:
              role = "note";
              roledescription = "note";
              break;
            case ElementType.Noteref:
              role = "noteref";
              roledescription = "noteref";
              break;
            default:
              return false;
          }

          // Remove ontop p when skippable element has paragraph
          if ((role.Equals("note") || role.Equals("annotation")) && element.Value.Contains("<p>"))
          {
            // For note and annotation values, only the inner nodes of the first <p>…</p> match are
            // kept; any text outside that paragraph is replaced. If the match has no child nodes,
            // the value stays as it was.
            var onlinevalue = Regex.Replace(element.Value, @"\r*\n[ ]*", string.Empty);
            var match = this.outerPTagRegex.Match(onlinevalue);
            if (match.Success)
            {
              var idoc = XElement.Parse(match.Value, LoadOptions.PreserveWhitespace);
              if (idoc.Name.LocalName.Equals("p") && idoc.Nodes().Count() > 0)
              {
                element.Value = string.Empty;
                foreach (var node in idoc.Nodes())
                {
                  element.Value += node.ToString();
                }
              }
            }
          }

          var spanelement = this.ConvertTag("span", element.Value);
          spanelement.SetAttributeValue("id", textid);
          // The type attribute goes in the OPS namespace, so it is written as epub:type next to
          // the plain id and class attributes.
          spanelement.SetAttributeValue(XNamespace.Get("http://www.idpf.org/2007/ops") + "type", role);
          if (!string.IsNullOrEmpty(roledescription))
            spanelement.SetAttributeValue("class", roledescription);

          // Create new paragraph to show value when skipname equals to "note" or "annotation"
          bool isIgnored = false;
          // A list, frame or table paragraph takes priority. Otherwise inline roles join the
          // current paragraph, and block roles such as note, sidebar, annotation and index are
          // added directly to the section.
          XElement parentpara = this.GetTableFrameListParagraph(element);
          if (parentpara == null)
          {
            if (role.Equals("noteref") || role.Equals("pagebreak") || role.Equals("help"))
            {
              parentpara = this.paraElement;
            }
            else
            {
              parentpara = this.secElement;
              if (this.IsOldFormat)
                isIgnored = true;
            }
          }

          parentpara.Add(spanelement);
          this.last = spanelement;

          // In old format a block item ends the paragraph, so a new empty p is appended after it
          // and later text lands after the note instead of in the paragraph before it.
          if (isIgnored)
          {
            this.paraElement = new XElement(this.rootElement.Name.Namespace + "p");
            this.secElement.Add(this.paraElement);
          }
        }

        return true;
      }
      finally
      {
        this.rwlock.ExitWriteLock();
      }
    }

    /// <summary>Add text element</summary>
    /// <param name="element">Base element</param>
    /// <returns>True if success; otherwise false</returns>
    public override bool AddTextElement(TextElement element)
    {
      // Text that has a SkipName is turned into a SkippableElement. An unknown name maps to
      // ElementType.None, which AddSkippableElement rejects, yet true is still returned here. This
      // delegation happens before the write lock below is taken, so the lock is not held when
      // AddSkippableElement takes it.
      if (element != null && !string.IsNullOrEmpty(element.SkipName))
      {
        ElementType type;
        switch (element.SkipName)
        {
          case "normal":
            type = ElementType.PageNormal;
            break;
          case "front":
            type = ElementType.PageFront;
            break;
          case "special":
            type = ElementType.PageSpecial;
            break;
          case "note":
            type = ElementType.Note;
            break;
          case "noteref":
            type = ElementType.Noteref;
            break;
          case "prodnote":
            type = ElementType.Prodnote;
            break;
          case "sidebar":
            type = ElementType.Sidebar;
            break;
          case "annotation":
            type = ElementType.Annotation;
            break;
          case "linenum":
            type = ElementType.LineNumber;
            break;
          default:
            type = ElementType.None;
            break;
        }

        var skippable = new SkippableElement(type);
        skippable.TextID = element.TextID;
        // The cast requires the element to be a TextEXElement; any other subtype throws here.
        skippable.Value = ((TextEXElement)element).Value;
        this.AddSkippableElement(skippable, element.Url, element.TextID);
        return true;
      }

      this.rwlock.EnterWriteLock();
      try
      {
        // Text that arrives before any heading or paragraph exists is dropped silently, and the
        // method still returns true.
        if (this.paraElement != null)
        {
          XElement parentpara = this.GetTableFrameListParagraph(element);
          if (parentpara == null)
          {
            // In old format, text that follows a figure starts a new paragraph after it and is not
            // appended to the paragraph before the figure.
            if (this.IsOldFormat && ((XElement)secElement.LastNode).Name.LocalName.Equals("figure", StringComparison.OrdinalIgnoreCase))
            {
              this.paraElement = new XElement(this.rootElement.Name.Namespace + "p");
              this.secElement.Add(this.paraElement);
            }
            // Regard as general element
            parentpara = this.paraElement;
          }

          var value = ((TextEXElement)element).Value;
          var span = this.ConvertTag("span", value);
          span.SetAttributeValue("id", element.TextID);
          parentpara.Add(span);
        }
        return true;
      }
      finally
      {
        this.rwlock.ExitWriteLock();
      }
    }

    #endregion

    /// <summary>Create the element from name and value</summary>
    /// <param name="elementName">The element name</param>
    /// <param name="elementValue">The element value</param>
    /// <returns>Return element; otherwise null</returns>
    protected virtual XElement ConvertTag(string elementName, string elementValue)
    {
      try
      {
        // An empty value becomes one space, so the element still gets a text node.
        if (string.IsNullOrEmpty(elementValue))
        elementValue = " ";

        // "&nbsp;" is not a predefined XML entity and would make XElement.Parse fail, so it and
        // U+00A0 both become a plain space.
        elementValue = elementValue.Replace("&nbsp;", " ").Replace("\u00A0", " ");

        // Remove incompatible code checked with DTB
        IncompatibleCode.RemoveCode(ref elementValue);

        if (regexStyleName.IsMatch(elementValue))
        {
          // The fragment is wrapped in a temporary root so that mixed text and tags parse as one
          // element; the root is then renamed to the requested name in the root namespace.
          XElement root = XElement.Parse(string.Format("<{0}>{1}</{0}>", "style", elementValue), LoadOptions.PreserveWhitespace);
          root.Name = this.rootElement.Name.Namespace + elementName;

          // <strong> -> <b>
          var descendants = from el in root.Descendants()
                            where el.Name.LocalName.Equals("strong")
                            select el;
          foreach (var de in descendants)
          {
            de.Name = this.nameSpace + "b";
            de.RemoveAttributes();
          }

          // <em> -> <i>
          descendants = from el in root.Descendants()
                        where el.Name.LocalName.Equals("em")
                        select el;
          foreach (var de in descendants)
          {
            de.Name = this.nameSpace + "i";
            de.RemoveAttributes();
          }

          // <span class="ruby"> / <span class="ruby original"> -> <ruby> / <ruby class="original">
          descendants = from el in root.Descendants()
                        where el.Name.LocalName.Equals("span") && !string.IsNullOrEmpty((string)el.Attribute("class")) && (el.Attribute("class").Value.Equals("ruby") || el.Attribute("class").Value.Equals("ruby original"))
                        select el;
          foreach (var de in descendants)
          {
            de.Name = this.nameSpace + "ruby";
            var tmpStr = de.Attribute("class").Value;
            de.RemoveAttributes();

            if (tmpStr.Equals("ruby original", StringComparison.OrdinalIgnoreCase))
              de.SetAttributeValue("class", "original");
          }

          // <span class="rt"> -> <rt>
          descendants = from el in root.Descendants()
                        where el.Name.LocalName.Equals("span") && !string.IsNullOrEmpty((string)el.Attribute("class")) && el.Attribute("class").Value.Equals("rt")
                        select el;
          foreach (var de in descendants)
          {
            de.Name = this.nameSpace + "rt";
            de.RemoveAttributes();
          }

          // Remove <span class="rp">
          (from el in root.Descendants()
               where el.Name.LocalName.Equals("span") && !string.IsNullOrEmpty((string)el.Attribute("class")) && el.Attribute("class").Value.Equals("rp")
               select el).Remove();

          // <span class="rb"> -> <rb>
          descendants = from el in root.Descendants()
                        where el.Name.LocalName.Equals("span") && !string.IsNullOrEmpty((string)el.Attribute("class")) && el.Attribute("class").Value.Equals("rb")
                        select el;
          foreach (var de in descendants)
          {
            de.Name = this.nameSpace + "rb";
            de.RemoveAttributes();
          }

          // <span underline> -> <span class="underline-solid"/> and 
          // <span color> -> <span style="color : #..."/>
          descendants = from el in root.Descendants()
                        where el.Name.LocalName.ToLower().Equals("span")
                        select el;
          // Only the first attribute is checked, whatever its name. A value of "underline" becomes
          // the underline-solid class with black borders, and any value containing "color:" is
          // moved into style, e.g. class="color:#ff0000" becomes style="color:#ff0000".
          foreach (var de in descendants)
          {
            de.Name = this.nameSpace + "span";
            if (de.FirstAttribute != null && de.FirstAttribute.Value.Equals("underline"))
            {
              de.RemoveAttributes();
              de.SetAttributeValue("class", "underline-solid");
              de.SetAttributeValue("style", "border-bottom-color : #000000; border-right-color : #000000;");
            }
            else if (de.FirstAttribute != null && 0 <= de.FirstAttribute.Value.IndexOf("color:"))
            {
              var tmpStr = de.FirstAttribute.Value;
              de.RemoveAttributes();
              de.SetAttributeValue("style", tmpStr);
            }
          }

          // <sup> / <sub>: remove attributes
          descendants = from el in root.Descendants()
                        where el.Name.LocalName.Equals("sup") || el.Name.LocalName.Equals("sub")
                        select el;
          foreach (var de in descendants)
          {
            if (de.Name.LocalName.Equals("sup"))
            {
              de.Name = this.nameSpace + "sup";
              de.RemoveAttributes();
            }

            if (de.Name.LocalName.Equals("sub"))
            {
              de.Name = this.nameSpace + "sub";
              de.RemoveAttributes();
            }
          }

          // The tree is serialized without formatting, filtered by RemoveUnsupportedTag as a
          // string, then parsed again with whitespace preserved, so the spaces between inline tags
          // are kept.
          elementValue = this.RemoveUnsupportedTag(root.ToString(SaveOptions.DisableFormatting));
          return XElement.Parse(elementValue, LoadOptions.PreserveWhitespace);
        }
        else
        {
          return this.CreateElement(elementName, elementValue);
        }
      }
      catch (XmlException)
      {
        elementValue = this.RemoveRuby(elementValue, ConvertInfo.RubyOutput.NoRuby);
        return this.CreateElement(elementName, elementValue);
      }
    }

    /// <summary>Find the paragraph element in table/list/frame if exist</summary>
    /// <param name="element">The base element</param>
    /// <returns>Return xml element if list/frame/table exist; otherwise null</returns>
    protected XElement GetTableFrameListParagraph(BaseElement element)
    {
      XElement parentpara = null;
      // The search starts from the last added node, so an item inside a list, frame or table is
      // placed after the most recently written part of that structure; for any other OuterElement
      // the result is null.
      var lastelement = this.last;
      // Check list to append after the last list
      if (element.OuterElement == ElementType.List)
      {
        parentpara = this.GetListElement(lastelement);
      }
      else if (element.OuterElement == ElementType.Frame)
      {
        parentpara = this.GetFrameElement(lastelement);
      }
      else if (element.OuterElement == ElementType.Table)
      {
        parentpara = this.GetTableElement(lastelement);
      }

      return parentpara;
    }
  }

}
