/*
 * Builds an XHTML body from incoming document elements. Headings go into nested section elements,
 * while text, markers and line breaks are placed into the current paragraph, into a table found
 * under the parent element, or directly under the section. Every public Add method reads and
 * changes the inherited state fields last, parent, secElement and paraElement while holding the
 * write lock of rwlock. ConvertTag turns values with inline markup into real child elements. A
 * section has to be created first, because AddParagraph and the other paragraph-based adds append
 * to secElement.
 */
using System;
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
	public class VelvevioHtml4Authoring : VelvevioHtmlAuthoring
	{
		/// <summary>
		/// Decides whether ConvertTag must parse a value as markup. The match ignores case, so
		/// "&lt;b&gt;" and "&lt;B&gt;" both count, but it only matches bare opening tags: a value
		/// whose only tag is "&lt;B class='x'&gt;" is not parsed.
		/// </summary>
		private Regex regexStyleName = new Regex(@"<(RUBY|RT|B|I|U)>", RegexOptions.IgnoreCase);

		/// <summary>
		/// セクション要素を作成します
		/// </summary>
		public override bool AddSectionElement(SectionElement element, string textpath, string textid)
		{
			// pタグ再作成
			if (!this.last.Name.LocalName.Equals("body"))
			{
				// The path is read before CloseProject because it is needed to reopen the same
				// file afterwards.
				string path =
					this.GetFilePath();
				this.CloseProject();
				this.OpenProject(path);
			}

			// The lock is taken only after the reopen, so CloseProject and OpenProject run outside
			// it.
			this.rwlock.EnterWriteLock();
			try
			{
				// セクション情報の作成
				if (this.secElement == null)
				{
					// With no section yet, an outer section with id "sectionstart" is attached to
					// body. Then Level-1 nested sections are added and secElement moves down to
					// the innermost one. For example, Level 3 gives section#sectionstart > section
					// > section, and the h3 goes into the deepest section. Level 1 or lower adds
					// no nesting.
					this.secElement = new XElement(nameSpace + "section");
					this.secElement.SetAttributeValue("id", "sectionstart");
					this.bodyElement.Add(this.secElement);

					for (int levelindex = 1; levelindex < element.Level; levelindex++)
					{
						XElement sectionElement_sub = new XElement(nameSpace + "section");
						this.secElement.Add(sectionElement_sub);
						this.secElement = sectionElement_sub;
					}
				}
				// 見出し情報の作成
				XElement hElement = new XElement(rootElement.Name.Namespace + "h" + element.Level.ToString());
				// The heading text goes through ConvertTag so that ruby and style markup become
				// child elements. The id is set on the inner span, not on the heading.
				XElement spanElement = this.ConvertTag("span", element.Value);
				spanElement.SetAttributeValue("id", textid);
				hElement.Add(spanElement);
				this.secElement.Add(hElement);
				// After this, last is the heading rather than body, so a following
				// AddSectionElement call takes the reopen branch.
				this.last = hElement;
				return true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// ページ、欄外などの除去要素を作成します
		/// </summary>
		public override bool AddSkippableElement(SkippableElement element, string textpath, string textid)
		{
			this.rwlock.EnterWriteLock();
			try
			{
				// セクション良いより上位にはいかない
				if (this.secElement != null)
				{
					String epubType = String.Empty;
					String epubClass = String.Empty;
					// Maps each type to an epub:type value and a class. The three page types share
					// "pagebreak" and differ only by class, so PageSpecial gives type pagebreak
					// and class special. Any other type returns false and adds nothing. When no
					// section exists, the method returns true without adding anything.
					switch (element.Type)
					{
						case ElementType.PageFront:
							epubType = "pagebreak";
							epubClass = "front";
							break;
						case ElementType.PageNormal:
							epubType = "pagebreak";
							epubClass = "normal";
							break;
						case ElementType.PageSpecial:
							epubType = "pagebreak";
							epubClass = "special";
							break;
						case ElementType.Prodnote:
							epubType = "help";
							epubClass = "help";
							break;
						case ElementType.Sidebar:
							epubType = "sidebar";
							epubClass = "sidebar";
							break;
						case ElementType.Annotation:
							epubType = "annotation";
							epubClass = "annotation";
							break;
						case ElementType.LineNumber:
							epubType = "index";
							epubClass = "index";
							break;
						case ElementType.Note:
							epubType = "note";
							epubClass = "note";
							break;
						case ElementType.Noteref:
							epubType = "noteref";
							epubClass = "noteref";
							break;
						default:
							return false;
					}

					XElement xElement = this.ConvertTag("span", element.Value);
					xElement.SetAttributeValue("id", textid);
					// The type attribute is created in the OPS namespace rather than as a plain
					// attribute.
					xElement.SetAttributeValue(XNamespace.Get("http://www.idpf.org/2007/ops") + "type", epubType);
					if ( !String.IsNullOrEmpty(epubClass) )
					{
						xElement.SetAttributeValue("class", epubClass);
					}

					XElement xParagraph = null;
					XElement xTable = null;
					// A table is looked for under parent. A table that is the last child is
					// preferred; otherwise a table that is the first child is used.
					if (this.parent != null && this.parent.LastNode is XElement && ((XElement)this.parent.LastNode).Name.LocalName.Equals("table", StringComparison.OrdinalIgnoreCase))
					{
						xTable = (XElement)this.parent.LastNode;
					}
					else if (this.parent != null && this.parent.FirstNode is XElement && ((XElement)this.parent.FirstNode).Name.LocalName.Equals("table", StringComparison.OrdinalIgnoreCase))
					{
						xTable = (XElement)this.parent.FirstNode;
					}
					
					if(xTable != null)
					{
						// Inside a table the span goes into the last child of the table's last
						// child, for example the last td of the last tr. Both casts require those
						// nodes to be elements.
						xParagraph = (XElement)((XElement)xTable.LastNode).LastNode;
					}
					else if(epubType.Equals("noteref"))
					{
						// Outside a table, a noteref stays inline in the current paragraph, which
						// is created if missing. Every other type goes directly under the section
						// and clears paraElement, so the next text starts a fresh paragraph.
						if (this.paraElement == null)
							this.AddParagraph();
						xParagraph = this.paraElement;
					}
					else
					{
						this.paraElement = null;
						xParagraph = this.secElement;
					}

					xParagraph.Add(xElement);
					this.last = xElement;
				}
				return true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}
		
		/// <summary>
		/// テキスト要素を作成します
		/// </summary>
		public override bool AddTextElement(TextElement element)
		{
			this.rwlock.EnterWriteLock();
			try
			{
				XElement xParagraph = null;
				XElement xTable = null;

				// This uses the same table lookup under parent as AddSkippableElement.
				if (this.parent != null && this.parent.LastNode is XElement && ((XElement)this.parent.LastNode).Name.LocalName.Equals("table", StringComparison.OrdinalIgnoreCase))
				{
					xTable = (XElement)this.parent.LastNode;
				}
				else if (this.parent != null && this.parent.FirstNode is XElement && ((XElement)this.parent.FirstNode).Name.LocalName.Equals("table", StringComparison.OrdinalIgnoreCase))
				{
					xTable = (XElement)this.parent.FirstNode;
				}

				if (xTable != null)
				{
					xParagraph = (XElement)((XElement)xTable.LastNode).LastNode;
				}
				else if (this.paraElement == null)
				{
					xParagraph = this.AddParagraph();
				}
				else if (element.TextType == ElementType.Paragraph)
				{
					xParagraph = this.AddParagraph();
				}
				else
				{
					xParagraph = this.paraElement;
				}

				// The cast requires the element to actually be a TextEXElement. Unlike the other
				// adds, this method does not update last.
				string elementValue = ((TextEXElement)element).Value;

				XElement xElement = this.ConvertTag("span", elementValue);
				xElement.SetAttributeValue("id", element.TextID);
				xParagraph.Add(xElement);
				return true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}


		/// <summary>
		/// Brタグ要素を作成します
		/// </summary>
		public override bool AddBrElement(BrElement element)
		{
			this.rwlock.EnterWriteLock();
			try
			{
				XElement xParagraph = null;
				XElement xBr = null;

				XElement table = null;

				XElement last = this.last;

				// Unlike the other adds, the table is looked for under last rather than parent,
				// and only when parent is a figure element.
				if (this.parent != null && this.parent.Name.LocalName.Equals("figure", StringComparison.OrdinalIgnoreCase)
					&& last.LastNode is XElement && ((XElement)last.LastNode).Name.LocalName.Equals("table", StringComparison.OrdinalIgnoreCase))
				{
					table = (XElement)last.LastNode;
				}
				else if (this.parent != null && this.parent.Name.LocalName.Equals("figure", StringComparison.OrdinalIgnoreCase)
					&& last.FirstNode is XElement && ((XElement)last.FirstNode).Name.LocalName.Equals("table", StringComparison.OrdinalIgnoreCase))
				{
					table = (XElement)last.FirstNode;
				}

				if (table != null)
				{
					xParagraph = (XElement)((XElement)table.LastNode).LastNode;
					// A br placed inside a table never receives the clear attribute.
					xBr = new XElement(rootElement.Name.Namespace + "br");
				}
				else
				{
					xBr = new XElement(rootElement.Name.Namespace + "br");

					if (!String.IsNullOrEmpty(element.Clear))
					{
						xBr.SetAttributeValue("clear", element.Clear);
					}
					// A paragraph is created if needed, so outside a table the br is never
					// attached directly to the section.
					if (this.paraElement == null)
					{
						this.AddParagraph();
					}
					xParagraph = this.paraElement;
				}

				xParagraph.Add(xBr);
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
		private XElement ConvertTag(string elementName, string elementValue)
		{
			try
			{
				// A null or empty value becomes a single space, so the result still carries a text
				// node.
				if (String.IsNullOrEmpty(elementValue))
				{
					elementValue = " ";
				}

				// Non-breaking spaces, whether written as the entity or as the character, are
				// written out as ordinary spaces.
				elementValue = elementValue.Replace("&nbsp;", " ").Replace("\u00A0", " ");
				IncompatibleCode.RemoveCode(ref elementValue);
				if (this.regexStyleName.IsMatch(elementValue))
				{
					// With PreserveWhitespace, whitespace-only text between tags is kept,
					// such as the space in "<B>a</B> <I>b</I>".
					XElement xElement = XElement.Parse(String.Format("<{0}>{1}</{0}>", "SPAN", elementValue), LoadOptions.PreserveWhitespace);
					xElement.Name = rootElement.Name.Namespace + elementName;

					// Each loop matches local names without regard to case, renames them into
					// nameSpace and strips their attributes. U becomes a span with an underline
					// class and an inline border colour style instead of a u element.
					foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.Equals("U", StringComparison.OrdinalIgnoreCase))))
					{
						item.Name = nameSpace + "span";
						item.RemoveAttributes();
						item.SetAttributeValue("class", "underline-solid");
						item.SetAttributeValue("style", "border-bottom-color : #000000; border-right-color : #000000;");
					}
					foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.Equals("RUBY", StringComparison.OrdinalIgnoreCase))))
					{
						item.Name = nameSpace + "ruby";
						item.RemoveAttributes();
					}
					foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.Equals("RT", StringComparison.OrdinalIgnoreCase))))
					{
						item.Name = nameSpace + "rt";
						item.RemoveAttributes();
					}
					foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.Equals("B", StringComparison.OrdinalIgnoreCase))))
					{
						item.Name = nameSpace + "b";
						item.RemoveAttributes();
					}
					foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.Equals("I", StringComparison.OrdinalIgnoreCase))))
					{
						item.Name = nameSpace + "i";
						item.RemoveAttributes();
					}

					return xElement;
				}
				// A value with no matching tag goes to CreateElement without being parsed.
				return CreateElement(elementName, elementValue);
			}
			catch (XmlException)
			{
				// When the value is not well-formed XML, ruby markup is removed with the NoRuby
				// option and the rest goes to CreateElement.
				elementValue = RemoveRuby(elementValue, ConvertInfo.RubyOutput.NoRuby);
				return CreateElement(elementName, elementValue);
			}
		}

		/// <summary>
		/// Appends a new p to the current section and makes it paraElement. It fails if secElement
		/// is still null.
		/// </summary>
		private XElement AddParagraph()
		{
			this.paraElement = new XElement(rootElement.Name.Namespace + "p");
			this.secElement.Add(paraElement);
			return this.paraElement;
		}

	}
}
