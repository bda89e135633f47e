/*
 * Builds a tree of sync elements from an XHTML document, rooted at a node tagged with a
 * SeqElement. SetSyncInfo resets that root and the NaviID hashtable, then fetches the elements
 * whose names the pattern allows. It converts each one through ConvertElement and hangs its node
 * on the most recently seen matching container. Tables, rows and cells nest in order. Frames and
 * lists attach to the root or their enclosing container, and list items attach to the current
 * list. Other elements attach under a cell, frame or list item according to their parent, skipping
 * a figure wrapper, and otherwise go under the root and are indexed by NaviID. The level of the
 * latest levelN section is handed to the next root-level image. ConvertElement reads attributes
 * through protected virtual hooks that return values unchanged here, so subclasses can reshape
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.Xml;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Xhtml {

	public class XhtmlSyncAnalyzer : AbstractSyncAnalyzerOfTree {
		/// <summary>
		/// Stays null until SetSyncInfo assigns it before the first conversion; the default branch
		/// of ConvertElement relies on it.
		/// </summary>
		private Regex outerTagRegex = null;

		#region Constructor
		public XhtmlSyncAnalyzer() : base() { }
		public XhtmlSyncAnalyzer(string typeName) : base(typeName) { }
		#endregion Constructor


		#region implements AbstractSyncAnalyzerOfTree
		protected override IVelvevioAccess CreateVelvevioDom() { return new XmlAccessByLinq(); }
		protected override void SetSyncInfo() {
			// TreeNode の Root が SequenceElement
			this.syncTreeNode = new TreeNode();
			this.syncTreeNode.Tag = new SeqElement();
			// ---

			// ハッシュテーブルをクリア
			this.syncHashtable.Clear();
			// ---

			// ツリーノードに紐付けるすべてのエレメント
			string reg = @"^(" +
				@"span|pagenum|note|noteref|prodnote|sidebar|annotation|linenum|" +
				@"group|img|table|tr|td|div|hr|ul|li|p|br|level[1-6]" +
				@")$";
			// Matching ignores case; elements not named here, such as figure or figcaption, get no
			// node of their own.
			Regex naviRegex = new Regex(reg, RegexOptions.IgnoreCase);
			var allows = this.dom.GetElements(naviRegex);
			// ---

			// それぞれのエレメントを「SequenceElement」以下にツリー構造で紐づける
			if (allows.Length == 0) { return; }

			{
				// c indexes the element being placed; each pass handles allows[c] and then
				// converts the next one at the bottom of the loop.
				int c = 0;
				var currentObj = allows[c];
				this.outerTagRegex = new Regex(@"(^<.*?>|</([a-z]|[A-Z])*?>$)");
				var be = this.ConvertElement(currentObj);
				// Only an element with no name converts to null, in which case the tree keeps just
				// its root.
				if (be == null) { return; }

				// Last-seen containers: each new row, cell or list item attaches to the most
				// recent table, row or list node.
				TreeNode tableNode = null;
				TreeNode trNode = null;
				TreeNode tdNode = null;
				TreeNode frameNode = null;
				TreeNode listNode = null;
				TreeNode itemNode = null;
				// Holds the level of the latest levelN element until any root-level element
				// consumes and resets it.
				int levelValue = 0;

				while (c < allows.Length) {
					if (be != null) {
						// A section only records its level; it gets no node of its own.
						if (0 < (be.Type & ElementType.Section)) {
							levelValue = ((SectionElement)be).Level;
						} else if (0 < (be.Type & (ElementType.Table | ElementType.TableRow | ElementType.TableCell))) {
							if (0 < (be.Type & ElementType.Table)) { // TABLE
								tableNode = new TreeNode();
								tableNode.Tag = be;
								this.syncTreeNode.Nodes.Add(tableNode);
							} else if (0 < (be.Type & ElementType.TableRow)) { // TR
								trNode = new TreeNode();
								trNode.Tag = be;
								tableNode.Nodes.Add(trNode);
							} else if (0 < (be.Type & ElementType.TableCell)) { // TD
								tdNode = new TreeNode();
								tdNode.Tag = be;
								trNode.Nodes.Add(tdNode);
							}
							// When a container is the last element the method ends here; the frame
							// and list branches do the same.
							if (c >= allows.Length - 1) {
								return;
							}
						} else if (0 < (be.Type & (ElementType.Frame))) { // DIV
							frameNode = new TreeNode();
							frameNode.Tag = be;
							this.syncTreeNode.Nodes.Add(frameNode);
							if (c >= allows.Length - 1) {
								return;
							}
						}
						else if (0 < (be.Type & (ElementType.List | ElementType.ListItem))) {
							if (0 < (be.Type & (ElementType.List))) { // UL
								// The enclosing list is kept so that a ul whose parent is a ul can
								// attach to it.
								var prevNode = listNode;
								listNode = new TreeNode();
								listNode.Tag = be;

								var parent = this.dom.GetParentElement(currentObj);
								var name = this.dom.GetName(parent);

								// The parent's name picks where the list hangs, and OuterElement
								// records the kind of container it sits in.
								if (name.Equals("td")) {
									be.OuterElement = ElementType.Table;
									tdNode.Nodes.Add(listNode);
								} else if (name.Equals("div")) {
									be.OuterElement = ElementType.Frame;
									frameNode.Nodes.Add(listNode);
								} else if (name.Equals(@"ul")) {
									prevNode.Nodes.Add(listNode);
								} else {
									this.syncTreeNode.Nodes.Add(listNode);
								}
							} else if (0 < (be.Type & (ElementType.ListItem))) { // LI
								itemNode = new TreeNode();
								itemNode.Tag = be;
								listNode.Nodes.Add(itemNode);
							}
							if (c >= allows.Length - 1) {
								return;
							}
						} else {
							var parent = this.dom.GetParentElement(currentObj);
							var name = this.dom.GetName(parent);

							TreeNode tNode = new TreeNode();
							// A figure wrapper is looked through, so an image in a figure inside a
							// td still attaches to that cell.
							if (name.Equals("figure")) {
								parent = this.dom.GetParentElement(parent);
								name = this.dom.GetName(parent);
							}

							TreeNode parentNode;
							if (name.Equals("td")) {
								be.OuterElement = ElementType.Table;
								tNode.Tag = be;
								parentNode = tdNode;
							} else if (name.Equals("div")) {
								be.OuterElement = ElementType.Frame;
								tNode.Tag = be;
								parentNode = frameNode;
							} else if (name.Equals("li")) {
								be.OuterElement = ElementType.List;
								tNode.Tag = be;
								parentNode = itemNode;
							} else {
								// Only an image placed at the root takes the pending level. Any
								// root-level element resets it; e.g. level2, p, img leaves the
								// image without a level because the p consumed it.
								if (0 < (be.Type & ElementType.Image)) {
									if (0 < levelValue) {
										((ImageElement)be).Level = levelValue;
									}
								}
								levelValue = 0;

								tNode.Tag = be;
								parentNode = this.syncTreeNode;
								// Only root-level nodes with a non-empty NaviID are entered in the
								// hashtable.
								if (!string.IsNullOrEmpty(be.NaviID)) {
									this.syncHashtable.Add(be.NaviID, tNode);
								}
							}
							parentNode.Nodes.Add(tNode);
							if (c >= allows.Length - 1) {
								break;
							}
						}
					}

					if (c >= allows.Length - 1) {
						break;
					}
					currentObj = allows[++c];
					be = this.ConvertElement(currentObj);

					// When the element before the new one is a ul, that list has ended, so
					// listNode climbs to its parent node. The loop repeats while the last child
					// reached is itself a ul.
					var liObj = this.dom.GetPrevElement(currentObj);
					while (liObj != null && this.dom.GetName(liObj).Equals("ul")) {
						listNode = listNode.Parent;
						liObj = this.dom.GetLastChildElement(liObj);
					}
				}
			}
		}
		/// <summary>
		/// A TreeNode passed in is answered with its Tag. Otherwise the element's name picks the
		/// type, and a null object or empty name gives null.
		/// </summary>
		protected override BaseElement ConvertElement(object obj) {
			if (obj != null) {
				if (obj is TreeNode) {
					return (BaseElement)((TreeNode)obj).Tag;
				}

				string name = this.dom.GetName(obj);
				if (!string.IsNullOrEmpty(name)) {
					switch (name) {
						case "p":
							return new PtagElement {
								Arrange = this.GetAttributeValue(obj, "style"),
								Break = this.GetAttributeValue(obj, "class")
							};

						case "br":
							var brElement = new BrElement();
							var brParent = this.dom.GetParentElement(obj);
							// The pattern is unanchored and matches anywhere in the lower-cased
							// name; e.g. a parent named "span" contains "p", so IsOutParagraph
							// stays false.
							if (brParent != null && !System.Text.RegularExpressions.Regex.IsMatch(this.dom.GetName(brParent).ToLower(), @"(p|td|h[1-6])")) {
								brElement.IsOutParagraph = true;
							}
							brElement.Clear = GetAttributeValue(obj, "style");
							return brElement;
						case "level1":
						case "level2":
						case "level3":
						case "level4":
						case "level5":
						case "level6":
							return new SectionElement {
								Level = int.Parse(name.Replace("level", string.Empty))
							};
						case "img": {
							var img = new ImageElement();
							img.Width = this.ArrangeImageStyle(this.GetAttributeValue(obj, "style"));
							// Backslashes become slashes and any query part is cut off; e.g.
							// "img\a.png?v=1" becomes "img/a.png".
							img.Uri = this.GetAttributeValue(obj, "src").Replace("\\", "/");
							if (0 <= img.Uri.IndexOf('?')) {
								img.Uri = img.Uri.Split('?')[0];
							}
							img.Alt = this.dom.GetAttribute(obj, "alt");
							img.AltID = this.GetAttributeValue(obj, "id");

							// figure align
							var parent = this.dom.GetParentElement(obj);
							// Unlike table, div and hr, the image takes its align from its
							// parent's style whether or not the parent is a figure.
							img.Align = RoundFigureAttribute(GetAttributeValue(parent, "style"));

							// caption
							var nextNode = this.dom.GetNextElement(obj);
							// The caption is looked for after the image. With no next element, the
							// previous one is used and IsCaptionUpper is set, whether or not that
							// element is a figcaption.
							if(nextNode == null) {
								nextNode = dom.GetPrevElement(obj);
								img.IsCaptionUpper = true;
							}
							if(dom.GetName(nextNode).Equals("figcaption")) {
								img.Caption = dom.GetValue(nextNode);
								img.CaptionID = GetAttributeValue(nextNode, "id");
							}

							// The document path is recorded only when the image or its caption
							// carries an id.
							if(!string.IsNullOrEmpty(img.AltID) || !string.IsNullOrEmpty(img.CaptionID)) {
								img.Url = dom.Path;
							}

							return img;
						}
						case "table": {
							var table = new TableElement("TABLE");
							table.Border = this.ArrangeTableStyle(GetAttributeValue(obj, "style"));

							// figure align
							var parent = this.dom.GetParentElement(obj);
							if (this.dom.GetName(parent).Equals(@"figure")) {
								table.Align = RoundFigureAttribute(GetAttributeValue(parent, "style"));
							}

							// caption
							var nextNode = this.dom.GetPrevElement(obj);
							if(nextNode == null) {
								nextNode = dom.GetNextElement(obj);
								if (this.dom.GetName(nextNode).Equals("figcaption")) {
									table.Caption = dom.GetValue(nextNode);
									table.CaptionID = GetAttributeValue(nextNode, "id");
								}
							} else if(dom.GetName(nextNode).Equals("figcaption")) {
								table.IsCaptionUpper = true;
								table.Caption = dom.GetValue(nextNode);
								table.CaptionID = GetAttributeValue(nextNode, "id");
							}

							if(!string.IsNullOrEmpty(table.CaptionID)) {
								table.Url = dom.Path;
							}

							return table;
						}
						case "tr":
							return new TableElement("TR");
						case "td":
							// The cell border goes through a hook, while colspan and rowspan are
							// kept as raw attribute strings.
							return new TableElement("TD") {
								Border = this.RoundTdAttribute(GetAttributeValue(obj, "style")),
								Colspan = this.dom.GetAttribute(obj, "colspan"),
								Rowspan = this.dom.GetAttribute(obj, "rowspan")
							};
						case "div": {
							var div = new FrameElement();
							div.Border = RoundFrameAttribute(GetAttributeValue(obj, "style"));

							var parent = this.dom.GetParentElement(obj);
							if(this.dom.GetName(parent).Equals("figure")) {
								div.Align = RoundFigureAttribute(GetAttributeValue(parent, "style"));
							}

							return div;
						}
						case "hr": {
							var hr = new BoundaryElement();

							var parent = this.dom.GetParentElement(obj);
							if(this.dom.GetName(parent).Equals("figure")) {
								hr.Align = RoundFigureAttribute(GetAttributeValue(parent, "style"));
							}

							return hr;
						}
						case "ul":
							return new ListElement("UL") { Mark = GetAttributeValue(obj, "style") };
						case "li":
							return new ListElement("LI");
						default:
							// Any other name becomes a text element whose id serves as NaviID,
							// SyncID and TextID. Its value is the inner markup with each CRLF and
							// its surrounding spaces removed.
							string oid = this.GetAttributeValue(obj, "id");
							TextEXElement addte = new TextEXElement() {
								NaviID = oid,
								SyncID = oid,
								TextID = oid,
								Url = dom.Path
							};

							var value = obj.ToString();
							var stripped = outerTagRegex.Replace(value, string.Empty);
							addte.Value = Regex.Replace(stripped, @"[ ]*\r\n[ ]*", string.Empty);

							return addte;
					}
				}
			}
			return null;
		}
		#endregion implements AbstractSyncAnalyzerOfTree

		#region protected method
		/// <summary>
		/// A p with child elements is removed and reinserted right after its last child appears; if
		/// that child never appears, the p is added before the next p or at the end. A p without child
		/// elements stays in place. For example, [p, span, br] with br as the p's last child becomes
		/// [span, br, p].
		/// </summary>
		protected  object[] SortBRPosition(object[] objs) {
			List<object> sorted = new List<object>();
			// Holds the last child of a p whose own position is still pending.
			object Br = null;
			for (int i = 0; i < objs.Count<object>(); i++) {
				if (!this.dom.GetName(objs[i]).Equals(@"p")) {
					sorted.Add(objs[i]);
					// Once that child has been added, its parent p follows it.
					if (Br != null && objs[i].Equals(Br)) {
						sorted.Add(this.dom.GetParentElement(Br));
						Br = null;
					}
				} else {
					// A new p comes before the pending child was seen, so the pending p is added
					// first.
					if (Br != null) {
						sorted.Add(this.dom.GetParentElement(Br));
						Br = null;
					}
					object lastChild = this.dom.GetLastChildElement(objs[i]);
					if (lastChild == null) {
						sorted.Add(objs[i]);
					} else {
						Br = lastChild;
					}
				}
			}
			// A p still pending at the end is appended last.
			if (Br != null) {
				sorted.Add(this.dom.GetParentElement(Br));
			}
			return sorted.ToArray();
		}

		/// <summary>
		/// These hooks return the raw attribute text unchanged; subclasses can override them to
		/// reshape style values before they are stored on elements.
		/// </summary>
		protected virtual string ArrangeImageStyle(string original) {
			return original;
		}
		protected virtual string ArrangeTableStyle(string original) {
			return original;
		}
		protected virtual string RoundFigureAttribute(string original) {
			return original;
		}
		protected virtual string RoundTdAttribute(string original) {
			return original;
		}
		protected virtual string RoundFrameAttribute(string original) {
			return original;
		}
		/// <summary>
		/// Every attribute read in ConvertElement goes through this hook, except alt, colspan and
		/// rowspan, which are read from the accessor directly.
		/// </summary>
		protected virtual string GetAttributeValue(object obj, string attribute) {
			return this.dom.GetAttribute(obj, attribute);
		}
		#endregion protected method
	}
}
