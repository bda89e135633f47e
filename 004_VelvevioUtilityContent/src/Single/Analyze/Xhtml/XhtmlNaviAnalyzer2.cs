/*
 * Extends the XHTML navigation analyzer with an image-copy handler and its own SetNaviElements.
 * OnCopyImageFile resolves a source path against the document's folder and refuses anything
 * outside it. It then picks the first free "imageNN" name in the destination's image folder,
 * copies the file and returns the relative URI, or null on any rejection or error. SetNaviElements
 * walks the same elements as the base class, but takes vertical writing only from the first link's
 * href. With no links the href is treated as empty, so IsVertical is never read here.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Single.Analyze.Xhtml {
	public class XhtmlNaviAnalyzer2 : XhtmlNaviAnalyzer {
		/// <summary>
		/// Private fields are not shared with the base class, so this class holds its own copy of
		/// the outer-tag pattern for its getStyleValue.
		/// </summary>
		private Regex outerTagRegex = new Regex(@"(^<.*?>|</([a-z]|[A-Z])*?>$)");

		public XhtmlNaviAnalyzer2() : base() { }
		public XhtmlNaviAnalyzer2(string typeName) : base(typeName) { }

		/// <summary>
		/// args.Value[0] is the source path relative to the document, and args.Value[1] is the
		/// destination folder, under which an "image" subfolder is used. A result looks like
		/// "image/image03.png".
		/// </summary>
		public virtual string OnCopyImageFile(object sender, SimpleEventArgs<string[]> args) {
			string src = args.Value[0];
			string dst = args.Value[1];
			int imageCount = 0;

			try {
				string baseDir = Path.GetDirectoryName(this.dom.Path);
				// An empty directory is treated as "."; the prefix ends in exactly one separator,
				// so a sibling folder such as "docs2" does not pass as being inside "docs". The
				// check ignores case.
				string baseFull = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
				string basePrefix = baseFull.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				string fromPath = Path.GetFullPath(Path.Combine(baseFull, src));
				if (!fromPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase)) {
					return null;
				}
				string toPath = Path.Combine(dst, @"image");
				string toUri = string.Empty;

				// ファイル名が重複しない名称を取得
				while (File.Exists(Path.Combine(toPath, @"image" + string.Format(@"{0:D2}", imageCount) + ".jpg")) ||
					File.Exists(Path.Combine(toPath, @"image" + string.Format(@"{0:D2}", imageCount) + ".png"))) {
					imageCount++;
				}

				// ファイル名を取得
				if (0 <= src.IndexOf(".jpg", StringComparison.OrdinalIgnoreCase) ||
					0 <= src.IndexOf(".bmp", StringComparison.OrdinalIgnoreCase)) {
					toPath = Path.Combine(toPath, @"image" + string.Format(@"{0:D2}", imageCount) + ".jpg");
					toUri = @"image/" + @"image" + string.Format(@"{0:D2}", imageCount) + ".jpg";
				} else if (0 <= src.IndexOf(".png", StringComparison.OrdinalIgnoreCase)) {
					toPath = Path.Combine(toPath, @"image" + string.Format(@"{0:D2}", imageCount) + ".png");
					toUri = @"image/" + @"image" + string.Format(@"{0:D2}", imageCount) + ".png";
				} else {
					return null;
				}

				if (File.Exists(fromPath)) {
					if (!string.IsNullOrEmpty(toPath)) {
						File.Copy(fromPath, toPath, true);
						// The copy overwrites any file of that name, gets normal attributes and
						// takes the current time for creation, access and write.
						File.SetAttributes(toPath, FileAttributes.Normal);
						DateTime now = System.DateTime.Now;
						File.SetCreationTime(toPath, now);
						File.SetLastAccessTime(toPath, now);
						File.SetLastWriteTime(toPath, now);
						return toUri;
					} else {
						return null;
					}
				} else {
					return null;
				}
			} catch {
				return null;
			}
		}

		protected override void SetNaviElements() {
			Regex multiSectionsRegex = new Regex(@"^(h[1-6]|span)$", RegexOptions.IgnoreCase);
			
			// セクションエレメントがspan要素の場合はclass属性で細分化する
			object[] elements = this.dom.GetElements(multiSectionsRegex);
			if (elements != null) {
				foreach (object objs in elements) {
					BaseElement be = this.ConvertElement(objs);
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
							var links = this.dom.GetElements("link");
							// A null or empty link list gives an empty href, which never matches,
							// so VerticalWrite keeps its default.
							var href = (links != null && 0 < links.Length) ? this.dom.GetAttribute(links[0], "href") : string.Empty;
							if (Regex.IsMatch(href, @".*ebook_style_v.css")) {
								((SectionElement)be).VerticalWrite = true;
							}
						}

						this.naviElements.Add(be);
					}
				}
			}

			// 開始・終了エレメントを追加する
			this.naviElements.Insert(0, BaseElement.Begin);
			// Begin is inserted at index 0 and End appended last, bracketing the list even when
			// nothing matched.
			this.naviElements.Add(BaseElement.End);
		}

		private string getStyleValue(System.Xml.Linq.XElement element) {
			var value = element.ToString();
			return Regex.Replace(outerTagRegex.Replace(value, string.Empty), @"[ ]*\r\n[ ]*", string.Empty);
		}
	}
}
