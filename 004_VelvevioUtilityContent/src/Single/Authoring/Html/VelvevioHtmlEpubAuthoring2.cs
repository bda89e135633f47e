/*
 * An EPUB variant of the HTML authoring class. It adds a column class to sections, maps page and
 * marginal elements to epub:type and class values, and places spans and line breaks according to
 * each element's OuterElement. Frame and table contexts are resolved from last through
 * GetFrameElement and GetTableElement. When those give nothing, content falls back to the current
 * paragraph or to the section. Text carrying a SkipName is rerouted through AddSkippableElement.
 * ConvertTag rebuilds inline markup, keeping span attributes, and parses the cleaned result again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Access.Text;

namespace Velvevio.Utility.Content.Single.Authoring.Html
{
	/// <summary>
	/// VelvevioHtml用データ制作クラス
	/// </summary>
	public class VelvevioHtmlEpubAuthoring2 : VelvevioHtmlEpubAuthoring
	{
		/// <summary>
		/// Unlike the DAISY pattern there is no u alternative, while "span class=" is allowed.
		/// </summary>
		private Regex regexStyleName = new Regex(@"<(b|i|ruby|rt|span class=.*|span style=.*|sup|sup class=.*|sub|sub class=.*)>", RegexOptions.IgnoreCase);


		/// <summary>
		/// セクション要素を作成します
		/// </summary>
		public override bool AddSectionElement(SectionElement element, string textpath, string textid)
		{
			// The base call runs before this method takes the write lock. Its result is ignored,
			// and true is returned whenever the base call does not throw.
			base.AddSectionElement(element, textpath, textid);
			this.rwlock.EnterWriteLock();
			try
			{
				// The column class lands on secElement as the base call left it.
				if (!String.IsNullOrEmpty(element.Column))
				{
					// 段組
					this.secElement.SetAttributeValue("class", element.Column);
				}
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
				String epubType = String.Empty;
				String epubClass = String.Empty;
				// Page types set only a class and the others set only a type; the two checks below
				// fill in the blank one. For example, PageNormal gives class normal and type
				// pagebreak, and Note gives type note and class note. Unknown types return false.
				switch (element.Type)
				{
					case ElementType.PageFront: epubClass = "front"; break;
					case ElementType.PageNormal: epubClass = "normal"; break;
					case ElementType.PageSpecial: epubClass = "special"; break;
					case ElementType.Prodnote: epubType = "help"; break;
					case ElementType.Sidebar: epubType = "sidebar"; break;
					case ElementType.Annotation: epubType = "annotation"; break;
					case ElementType.LineNumber: epubType = "index"; break;
					case ElementType.Note: epubType = "note"; break;
					case ElementType.Noteref: epubType = "noteref"; break;
					default: return false;
				}

				if (epubClass.Equals(String.Empty))
				{
					epubClass = epubType;
				}

				if (epubType.Equals(String.Empty))
				{
					epubType = "pagebreak";
				}
				if (epubType.Equals("note") || epubType.Equals("annotation"))
				{
					// For a note or annotation whose value parses as a single p with content, the
					// children are serialized and concatenated as the new value, so
					// "<p>a<b>x</b></p>" becomes "a<b>x</b>". This writes back into the caller's
					// element.
					if (element.Value.Contains("<p>"))
					{
						try
						{
							XElement parse = XElement.Parse(element.Value);
							if (parse.Name.LocalName.Equals("p") && parse.Nodes().Count() > 0)
							{
								element.Value = String.Empty;
								foreach (XNode node in parse.Nodes())
								{
									element.Value += node.ToString();
								}
							}
						}
						catch (XmlException)
						{
							// The value is left as is and converted below.
						}
					}
				}
				XElement span = this.ConvertTag("span", element.Value);
				span.SetAttributeValue("id", textid);
				span.SetAttributeValue(XNamespace.Get("http://www.idpf.org/2007/ops") + "type", epubType);
				span.SetAttributeValue("class", epubClass);

				// The frame or table target is resolved from last, not from parent.
				XElement parent = this.last;
				XElement target = null;
				if (element.OuterElement == ElementType.Frame)
				{
					target = this.GetFrameElement(parent);
				}
				else if (element.OuterElement == ElementType.Table)
				{
					target = this.GetTableElement(parent);
				}
				if (target == null)
				{
					// Without a frame or table target, noteref, pagebreak and help stay inline in
					// paraElement. Sidebar, annotation, index and note go directly under the
					// section.
					if (epubType.Equals("noteref") || epubType.Equals("pagebreak") || epubType.Equals("help"))
					{
						target = this.paraElement;
					}
					else
					{
						target = this.secElement;
					}
				}

				target.Add(span);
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
				XElement target = null;

				XElement parent = this.last;
				XElement brElement = new XElement(rootElement.Name.Namespace + "br");

				if (element.OuterElement == ElementType.Frame)
				{
					target = this.GetFrameElement(parent);
				}
				else if (element.OuterElement == ElementType.Table)
				{
					target = this.GetTableElement(parent);
				}
				if (target == null)
				{
					// A br outside a paragraph is attached to the section and becomes paraElement.
					// Later inline content that has no other target is then added to this br
					// element.
					if (element.IsOutParagraph)
					{
						this.secElement.Add(brElement);
						this.paraElement = brElement;
						return true;
					}

					// CSS3クリアの付与
					if (!String.IsNullOrEmpty(element.Clear))
					{
						// Clear is written as a CSS style attribute, not a clear attribute, and
						// only for the paragraph case.
						brElement.SetAttributeValue("style", element.Clear);
					}
					target = this.paraElement;
				}

				target.Add(brElement);
				return true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Pタグ要素を作成します
		/// </summary>
		public override bool AddPElement(PtagElement element)
		{
			// 取得したElementから必要な情報を抽出し,Epubに書き込みする
			base.AddPElement(element);

			// After the base call, paraElement may be something other than a p, so the break class
			// is set only on a real p. The lock is held only around setting the attribute.
			if (this.paraElement.Name.LocalName == "p")
			{
				if (!String.IsNullOrEmpty(element.Break))
				{
					this.rwlock.EnterWriteLock();
					try
					{
						// 改ページの付与
						this.paraElement.SetAttributeValue("class", element.Break);
					}
					finally
					{
						this.rwlock.ExitWriteLock();
					}
				}
			}
			return true;
		}

		/// <summary>
		/// テキスト要素を作成します
		/// </summary>
		public override bool AddTextElement(TextElement element)
		{
			// SkipName values mirror the class names AddSkippableElement writes; for example,
			// "front" maps to PageFront. An unknown name maps to None, which AddSkippableElement
			// rejects, yet true is still returned and the text is not added.
			if (element != null && !String.IsNullOrEmpty(element.SkipName))
			{
				ElementType elementType;
				// ページ、欄外系
				switch (element.SkipName)
				{
					case "normal": elementType = ElementType.PageNormal; break;
					case "front": elementType = ElementType.PageFront; break;
					case "special": elementType = ElementType.PageSpecial; break;
					case "help": elementType = ElementType.Prodnote; break;
					case "sidebar": elementType = ElementType.Sidebar; break;
					case "annotation": elementType = ElementType.Annotation; break;
					case "index": elementType = ElementType.LineNumber; break;
					case "note": elementType = ElementType.Note; break;
					case "noteref": elementType = ElementType.Noteref; break;
					default: elementType = ElementType.None; break;
				}
				SkippableElement skippableElement = new SkippableElement(elementType);
				skippableElement.TextID = element.TextID;
				skippableElement.Value = ((TextEXElement)element).Value;
				// This call is made before the write lock is taken here; AddSkippableElement takes
				// the lock itself.
				this.AddSkippableElement(skippableElement, element.Url, element.TextID);
				return true;
			}

			this.rwlock.EnterWriteLock();
			try
			{
				// With no current paragraph the text is not added, but true is returned.
				if (paraElement != null)
				{
					XElement target = null;

					XElement last = this.last;
					// List contexts are resolved here as well, unlike in AddSkippableElement and
					// AddBrElement.
					if (element.OuterElement == ElementType.List)
					{
						target = this.GetListElement(last);
					}
					else if (element.OuterElement == ElementType.Frame)
					{
						target = this.GetFrameElement(last);
					}
					else if (element.OuterElement == ElementType.Table)
					{
						target = this.GetTableElement(last);
					}

					if (target == null)
					{
						target = this.paraElement;
					}

					string elementValue = ((TextEXElement)element).Value;
					
					XElement xTarget = this.ConvertTag("span", elementValue);
					xTarget.SetAttributeValue("id", element.TextID);
					target.Add(xTarget);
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
				// &nbsp; is not a predefined XML entity, and XElement.Parse would throw on it.
				elementValue = elementValue.Replace("&nbsp;", " ").Replace("\u00A0", " ");
				IncompatibleCode.RemoveCode(ref elementValue);
				if (this.regexStyleName.IsMatch(elementValue))
				{
					// The "style" wrapper lets mixed content parse under one root, which is then
					// renamed to elementName.
					XElement xElement = XElement.Parse(String.Format("<{0}>{1}</{0}>", "style", elementValue), LoadOptions.PreserveWhitespace);
					xElement.Name = rootElement.Name.Namespace + elementName;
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
					foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.Equals("ruby"))))
					{
						item.Name = nameSpace + "ruby";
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
					// Spans are moved into nameSpace but keep all their attributes, class
					// included.
					foreach (XElement item in xElement.Descendants().Where(new Func<XElement, bool>(el => el.Name.LocalName.ToLower().Equals("span"))))
					{
						item.Name = nameSpace + "span";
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
					// The element is serialized without formatting, cleaned by
					// RemoveUnsupportedTag and parsed again. A parse failure here also reaches the
					// catch.
					elementValue = RemoveUnsupportedTag(xElement.ToString(SaveOptions.DisableFormatting));
					return XElement.Parse(elementValue, LoadOptions.PreserveWhitespace);
				}
				return CreateElement(elementName, elementValue);
			}
			catch (XmlException)
			{
				// Ill-formed markup falls back to text with ruby removed.
				elementValue = RemoveRuby(elementValue, Content.Single.Convert.Core.ConvertInfo.RubyOutput.NoRuby);
				return this.CreateElement(elementName, elementValue);
			}
		}
	}
}
