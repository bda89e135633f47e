/*
 * Builds a flat navigation list from an XHTML document read through an XmlAccessByLinq accessor.
 * SetNaviElements asks the accessor for every h1–h6 and span element and passes each through
 * ConvertElement. Headings become section elements. Spans are classified by their class attribute
 * through GetElementType into block or skippable elements. Only elements of the navigable types
 * are kept, and the list is bracketed with Begin and End markers. Sections also get a
 * vertical-writing flag, taken from the first link's href or from IsVertical. Page answers, under
 * the read lock, with the base class's previous element of a page-like or note type.
 */
using System;
using System.Text.RegularExpressions;

using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.Xml;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Single.Analyze.Xhtml {
	public class XhtmlNaviAnalyzer : AbstractNaviAnalyzer {
		/// <summary>
		/// Removes an opening tag at the very start and a closing tag at the very end of serialized
		/// element text, leaving the inner markup; e.g. "&lt;span id="a"&gt;Text
		/// &lt;b&gt;x&lt;/b&gt;&lt;/span&gt;" becomes "Text &lt;b&gt;x&lt;/b&gt;". A closing tag
		/// whose name holds a digit, such as &lt;/h1&gt;, does not match the second branch.
		/// </summary>
		private Regex outerTagRegex = new Regex(@"(^<.*?>|</([a-z]|[A-Z])*?>$)");

		public XhtmlNaviAnalyzer() { }
		public XhtmlNaviAnalyzer(string typeName) : base(typeName) { }

		#region Public Member
		/// <summary>
		/// Returns null until IsAnalyze is true; otherwise the base class looks back for an element
		/// whose type shares any of the listed flags. The read lock is released in finally even
		/// when the lookup throws.
		/// </summary>
		public override BaseElement Page {
			get {
				this.rwlock.EnterReadLock();
				try {
					return (this.IsAnalyze) ? base.GetPrevElement(
						ElementType.Begin |
						ElementType.End |
						ElementType.PageNormal |
						ElementType.PageFront |
						ElementType.PageSpecial |
						ElementType.Sidebar |
						ElementType.Note |
						ElementType.Prodnote |
						ElementType.Noteref |
						ElementType.LineNumber |
						ElementType.Annotation
					) : null;
				} finally {
					this.rwlock.ExitReadLock();
				}
			}
		}
		/// <summary>
		/// The setter is public but only this class and subclasses can read it; SetNaviElements
		/// uses it just when the accessor returns no link list at all.
		/// </summary>
		public bool IsVertical { protected get; set; }
		#endregion Public Member


		#region implements AbstractNaviAnalyzer
		protected override IVelvevioAccess CreateVelvevioDom() { return new XmlAccessByLinq(); }
		protected override void SetContentInfo() { }
		/// <summary>
		/// Registers three entries, with the document's path in the middle and empty strings around
		/// it.
		/// </summary>
		protected override void SetSyncFiles() {
			this.syncFiles.Add(string.Empty);
			this.syncFiles.Add(this.dom.Path);
			this.syncFiles.Add(string.Empty);
		}
		protected override void SetNaviElements() {
			Regex multiSectionsRegex = new Regex(@"^(h[1-6]|span)$", RegexOptions.IgnoreCase);
			
			// セクションエレメントがspan要素の場合はclass属性で細分化する
			object[] elements = this.dom.GetElements(multiSectionsRegex);
			if (elements != null) {
				foreach (object objs in elements) {
					BaseElement be = this.ConvertElement(objs);
					// The bitwise test keeps an element whose Type shares at least one flag with
					// this set; any other converted element is skipped.
					if (be != null && 0 < (be.Type & (
						ElementType.Section |
						ElementType.PageNormal |
						ElementType.PageFront |
						ElementType.PageSpecial |
						ElementType.Block |
						ElementType.LineNumber |
						ElementType.Note |
						ElementType.Noteref |
						ElementType.Annotation |
						ElementType.Prodnote |
						ElementType.Sidebar))) {
						// 縦書きコンテンツかどうかを取得
						if(be.Type == ElementType.Section) {
							// A link list that exists but whose first href does not match leaves
							// VerticalWrite untouched; IsVertical is consulted only when
							// GetElements returns null.
							var links = this.dom.GetElements("link");
							if (links != null) {
								var href = this.dom.GetAttribute(links[0], "href");
								if (Regex.IsMatch(href, @".*ebook_style_v.css")) {
									((SectionElement)be).VerticalWrite = true;
								}
							} else {
								((SectionElement)be).VerticalWrite = this.IsVertical;
							}
						}
						
						this.naviElements.Add(be);
					}
				}
			}

			// 開始・終了エレメントを追加する
			this.naviElements.Insert(0, BaseElement.Begin);
			// Begin is inserted at index 0 after the loop and End appended last, so the list is
			// bracketed even when no element matched.
			this.naviElements.Add(BaseElement.End);
		}
		protected override BaseElement ConvertElement(object obj) {
			string name = this.dom.GetName(obj);
			if (!string.IsNullOrEmpty(name)) {
				// Names are compared case-sensitively, so only lower-case names reach the heading
				// and span branches.
				switch (name) {
					case "h1": case "h2": case "h3":
					case "h4": case "h5": case "h6": {
						SectionElement se = new SectionElement();
						// The level is the digit after "h"; e.g. "h3" gives 3.
						se.Level = int.Parse(string.Empty + name[1].ToString());
						object[] spans = this.dom.GetChildElements(obj, "span");
						// Only the first child span supplies the section's text and NaviID; a
						// heading without a span keeps their defaults.
						if(spans.Length != 0) {
							se.Value = getStyleValue((System.Xml.Linq.XElement)spans[0]);
							System.Xml.Linq.XAttribute idAttr = ((System.Xml.Linq.XElement)spans[0]).Attribute("id");
							if (idAttr != null) {
								se.NaviID = idAttr.Value;
							}
						}
						// The column comes from the heading's parent element's class attribute and
						// is set only when that value is non-empty.
						object parent = this.dom.GetParentElement(obj);
						string column = this.dom.GetAttribute(parent, "class");
						if (!string.IsNullOrEmpty(column)) {
							se.Column = column;
						}

						return se;
					}
					case "span": {
						ElementType obt = this.GetElementType(obj);
						// An unrecognised class leaves the switch, so the method falls through to
						// a plain BaseElement.
						if (obt.Equals(ElementType.None)) { break; }

						// The class "group" yields a BlockElement; every other recognised class
						// yields a SkippableElement carrying its type.
						if(obt.Equals(ElementType.Block)) {
							BlockElement be = new BlockElement(obt);
							be.Value = this.getStyleValue((System.Xml.Linq.XElement)obj);
							be.NaviID = this.dom.GetAttribute(obj, "id");
							return be;
						} else {
							SkippableElement se = new SkippableElement(obt);
							se.Value = this.getStyleValue((System.Xml.Linq.XElement)obj);
							se.NaviID = this.dom.GetAttribute(obj, "id");
							return se;
						}
					}
				}
			}
			return new BaseElement();
		}

		/// <summary>
		/// Maps the class attribute, ignoring case, to a navigation type; e.g. "Note" gives Note. A
		/// missing, empty or unknown class gives None.
		/// </summary>
		protected virtual ElementType GetElementType(object obj) {
			string value = this.dom.GetAttribute(obj, "class");
			if (!string.IsNullOrEmpty(value)) {
				switch (value.ToLower()) {
					case "normal":
						return ElementType.PageNormal;
					case "front":
						return ElementType.PageFront;
					case "special":
						return ElementType.PageSpecial;
					case "group":
						return ElementType.Block;
					case "index":
						return ElementType.LineNumber;
					case "note":
						return ElementType.Note;
					case "noteref":
						return ElementType.Noteref;
					case "annotation":
						return ElementType.Annotation;
					case "help":
						return ElementType.Prodnote;
					case "sidebar":
						return ElementType.Sidebar;
				}
			}
			return ElementType.None;
		}
		#endregion implements AbstractNaviAnalyzer

		#region private method
		/// <summary>
		/// Serializes the element, strips its outer tags, then removes each CRLF together with the
		/// spaces around it; e.g. "&lt;span&gt;a\r\n  b&lt;/span&gt;" becomes "ab".
		/// </summary>
		private string getStyleValue(System.Xml.Linq.XElement element) {
			var value = element.ToString();
			return Regex.Replace(outerTagRegex.Replace(value, string.Empty), @"[ ]*\r\n[ ]*", string.Empty);
		}
		#endregion private method
	}
}
