using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using Velvevio.Utility.Convert;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Event;

using System.Xml.Linq;


namespace Velvevio.Utility.Content.Single.Convert.DB
{
	/// <summary>
	/// DB 用 Velvevio.Utility.Content.Single.Convert.DB.VelvevioHtmlCreator イベントクラスです。
	/// </summary>
	public class VelvevioHtmlCreator
	{

		protected XDocument xdoc;

		protected XElement root;
		protected XElement head;
		protected XElement body;
		protected XElement paragraph;

		/// <summary>
		/// Text is read from source XML through this accessor. hashTextID keeps an id from being
		/// written twice from one source file.
		/// </summary>
		protected IVelvevioAccess textAccess;
		protected HashSet<string> hashTextID;
		protected int textCount;


		/// <summary>
		/// このインスタンスが使用するファイルパスを取得します。
		/// </summary>
		public string Path { get; protected set; }


		/// <summary>
		/// Creates an instance of the Velvevio.Utility.Content.Single.Convert.DB.VelvevioHtmlCreator class.
		/// </summary>
		public VelvevioHtmlCreator()
		{
			textAccess = new Velvevio.Utility.Content.Access.Xml.XmlAccessByLinq();
			hashTextID = new HashSet<string>();
		}

		/// <summary>
		/// オーバーライド先のメソッドは、ファイルを作成するときに使用します。
		/// </summary>
		/// <param name="path">ファイルパスを表す文字列。</param>
		/// <returns>ファイルを作成し、処理が成功した場合は true。それ以外は false。</returns>
		public virtual bool CreateFile(string path)
		{
			xdoc = new XDocument();
			if (xdoc != null) { 
				// Ids are tracked per source file, and start empty for each output document.
				hashTextID.Clear();
				Path = path;
				return true;
			}
			return false;
		}

		/// <summary>
		/// オーバーライド先のメソッドは、ファイルを閉じるときに使用します。
		/// </summary>
		/// <returns>ファイルを閉じ、処理が成功した場合は true。それ以外は false。</returns>
		public virtual bool CloseFile()
		{
			if (xdoc != null) {
				XElement idFormatMeta = new XElement(root.Name.Namespace + "meta",
					new XAttribute("name", "velvevio:idformat"), new XAttribute("content", "t{0,0:D7}"));

				// idmax is the larger of the id count and the number in the highest id, over every
				// id written into the document from all its source files. For example, ids
				// t0000003 and t0000010 give 10. Max compares strings, so this relies on ids of
				// equal width, as in the t{0,0:D7} format.
				var ids = body.Descendants().Attributes("id").Select(a => a.Value);
				int n = ids.Count();
				var s = ids.Max();
				if (!string.IsNullOrEmpty(s)) {
					s = s.Replace("t", string.Empty);
					int m = int.Parse(s);
					if (n < m) {
						n = m;
					}
				}

				var idMaxMeta = new XElement(root.Name.Namespace + "meta",
					new XAttribute("name", "velvevio:idmax"), new XAttribute("content", n));

				head.Add(idFormatMeta);
				head.Add(idMaxMeta);

				xdoc.Save(Path);
				// Cleared so that a second CloseFile writes nothing.
				xdoc = null;
			}
			return true;
		}

		/// <summary>
		/// オーバーライド先のメソッドは、ファイルに構造を設定するときに使用します。
		/// </summary>
		/// <returns>ファイルに構造を設定し、処理が成功した場合は true。それ以外は false。</returns>
		public virtual bool SetStructure()
		{
			xdoc.Add(new XDocumentType(
				"html",
				"-//W3C//DTD XHTML 1.0 Transitional//EN",
				"xhtml1-transitional.dtd",
				null));

			XNamespace xmlns = "http://www.w3.org/1999/xhtml";
			root = new XElement(xmlns + "html");
			xdoc.Add(root);

			head = new XElement( xmlns + "head");
			body = new XElement(xmlns + "body");
			root.Add(head);
			root.Add(body);
			return true;
		}

		/// <summary>
		/// オーバーライド先のメソッドは、ファイルにセクション要素を追加するときに使用します。
		/// </summary>
		/// <param name="section">セクション要素。</param>
		/// <param name="text">テキストファイル用テキスト要素。</param>
		/// <returns>ファイルにセクション要素を追加し、処理が成功した場合は true。それ以外は false。</returns>
		public virtual bool AddSectionElement(SectionElement section, TextElement text)
		{
			// Each section opens a new p element. Skippable and text spans go into the latest one,
			// so a section must come first.
			paragraph = new XElement(root.Name.Namespace + "p");
			body.Add(paragraph);

			if (IsNewText(text)) {
				var textValue = GetValue(text.Url, text.TextID);

				var ele = new XElement(root.Name.Namespace + "span",
					new XAttribute("id", text.TextID),
					new XAttribute("class", "h" + section.Level.ToString()), textValue);

				paragraph.Add(ele);
				hashTextID.Add(text.TextID);
			}
			return true;
		}

		/// <summary>
		/// オーバーライド先のメソッドは、ファイルにスキップ要素を追加するときに使用します。
		/// </summary>
		/// <param name="par">パラレル要素。</param>
		/// <param name="text">テキストファイル用テキスト要素。</param>
		/// <returns>ファイルにスキップ要素を追加し、処理が成功した場合は true。それ以外は false。</returns>
		public virtual bool AddSkippableElement(ParElement par, TextElement text)
		{
			if (IsNewText(text)) {
				var textValue = GetValue(text.Url, text.TextID);

				var ele = new XElement(root.Name.Namespace + "span",
					new XAttribute("id", text.TextID),
					new XAttribute("class", GetSkippableType(par.SkippableType)), textValue);

				paragraph.Add(ele);
				hashTextID.Add(text.TextID);
			}
			return true;
		}

		/// <summary>
		/// オーバーライド先のメソッドは、ファイルにテキスト要素を追加するときに使用します。
		/// </summary>
		/// <param name="text">テキスト要素。</param>
		/// <returns>ファイルにテキスト要素を追加し、処理が成功した場合は true。それ以外は false。</returns>
		public virtual bool AddTextElement(TextElement text)
		{
			if (IsNewText(text)) {
				var textValue = GetValue(text.Url, text.TextID);

				var ele = new XElement(root.Name.Namespace + "span",
					new XAttribute("id", text.TextID), textValue);

				paragraph.Add(ele);
				hashTextID.Add(text.TextID);
			}
			return true;
		}


		/// <summary>
		/// スキップ可能要素 種類を取得します。
		/// </summary>
		/// <param name="type">スキップ可能要素 種類。</param>
		/// <returns>スキップ可能要素 種類を格納した文字列。</returns>
		protected virtual string GetSkippableType(ElementType type)
		{
			// Class names for skippable spans. Unknown types give an empty class.
			switch (type) {
			case ElementType.Annotation:
				return "annotation";

			case ElementType.LineNumber:
				return "linenumber";

			case ElementType.Note:
				return "note";

			case ElementType.Noteref:
				return "noteref";

			case ElementType.PageFront:
				return "page-front";

			case ElementType.PageNormal:
				return "page-normal";

			case ElementType.PageSpecial:
				return "page-special";

			case ElementType.Prodnote:
				return "prodnote";

			case ElementType.Sidebar:
				return "sidebar";

			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// A text is written unless its id was already written from the source file that is loaded;
		/// a text of another source file may reuse an id.
		/// </summary>
		private bool IsNewText(TextElement text)
		{
			return !hashTextID.Contains(text.TextID) || (!string.IsNullOrEmpty(text.Url) && !text.Url.Equals(textAccess.Path, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// 文字列を取得します。
		/// </summary>
		/// <param name="path">ファイルパス。</param>
		/// <param name="id">テキスト文字列のID。</param>
		/// <returns>文字列。パスが空の場合は string.Empty。</returns>
		protected virtual string GetValue(string path, string id)
		{
			if (!string.IsNullOrEmpty(path)) {
				if (!path.Equals(textAccess.Path, StringComparison.OrdinalIgnoreCase)) {
					hashTextID.Clear();											// 同じファイルパスで　クリアしていないから。
					if (!textAccess.Load(path)) {
						// A source file that cannot be loaded stops the whole document.
						throw new FileNotFoundException();
					}
				}

				var node = textAccess.GetElement(id);
				return textAccess.GetValue(node);
			}

			return string.Empty;
		}
	}

}
