/*
 * Builds a DAISY 3 DTBook XML document in memory and writes it to disk. The call order is fixed:
 * CreateFile first, then SetStructure, which builds the stylesheet instruction, the doctype and
 * the dtbook/head/book/bodymatter skeleton. After that come SetContentInfo and the Add methods,
 * and CloseFile saves everything to Path. The Add methods share lastAddLevel, the level element
 * opened most recently. New sections nest by comparing their level with it, and text and pagenum
 * elements are placed inside it. Text is fetched by id from a source file through textAccess.
 * hashTextID remembers the ids already written from the currently loaded file, so repeats of those
 * ids are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;

using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.Html;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Convert.Core;

namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy3
{
	/// <summary>
	/// DAISY3の本文ファイルを作成するためのクラス
	/// </summary>
	public class DtbookCreator
	{
		#region 要素

		/// <summary>
		/// XMLドキュメント
		/// </summary>
		protected XDocument xdoc;

		/// <summary>
		/// XMLルート要素
		/// </summary>
		protected XElement root;

		/// <summary>
		/// head要素
		/// </summary>
		protected XElement head;

		/// <summary>
		/// book要素
		/// </summary>
		protected XElement book;

		/// <summary>
		/// bodymatter要素
		/// </summary>
		protected XElement bodymatter;

		/// <summary>
		/// 最後に追加したレベルを示す要素
		/// </summary>
		protected XElement lastAddLevel;

		/// <summary>
		/// テキストファイルの操作用オブジェクト
		/// </summary>
		protected IVelvevioAccess textAccess;

		/// <summary>
		/// 追加済みのテキストIDを格納するハッシュテーブル
		/// </summary>
		protected HashSet<string> hashTextID;

		#endregion

		#region プロパティ

		/// <summary>
		/// ファイルパス
		/// </summary>
		public string Path { get; protected set; }

		/// <summary>
		/// スタイルシートのファイルパス
		/// </summary>
		public string CssFilePath { get; set; }

		/// <summary>
		/// 変換情報
		/// </summary>
		public ConvertInfo Info { get; set; }

		#endregion

		#region パブリック メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DtbookCreator()
		{
			// GetValue reloads this object whenever the requested path differs from its Path, so
			// one instance serves every source file in turn.
			textAccess = new HtmlAccessByMshtml();
			// Holds the ids already written from the file currently loaded in textAccess; GetValue
			// empties it whenever another file is loaded.
			hashTextID = new HashSet<string>();
		}

		/// <summary>
		/// ファイルの生成
		/// </summary>
		/// <param name="path">生成するファイルのパス</param>
		/// <returns>成功一覧</returns>
		public virtual bool CreateFile(string path)
		{
			// Creates only the empty document; SetStructure must run next, since every other
			// method adds to the elements it creates.
			xdoc = new XDocument();
			if (xdoc != null)
			{
				Path = path;
				return true;
			}
			return false;
		}

		/// <summary>
		/// ファイルのクローズ
		/// </summary>
		/// <returns>成功一覧</returns>
		public virtual bool CloseFile()
		{
			if (xdoc != null)
			{
				// Path is the value given to CreateFile; clearing xdoc makes a repeated call do
				// nothing.
				xdoc.Save(Path);
				xdoc = null;
			}
			return true;
		}

		/// <summary>
		/// 初期構造、ヘッダ設定
		/// 初期化を兼ねる
		/// </summary>
		/// <returns>成功一覧</returns>
		public virtual bool SetStructure()
		{
			// スタイルシートファイルの名前取得
			if (!string.IsNullOrEmpty(CssFilePath))
			{
				// Only the file name goes into the href, so the stylesheet is resolved relative to
				// the folder the DTBook file is saved in.
				string cssfile = System.IO.Path.GetFileName(CssFilePath);
				xdoc.Add(new XProcessingInstruction(
					"xml-stylesheet",
					"href=\"" + cssfile + "\" type=\"text/css\" media=\"screen\""));
			}

			// Nodes are appended in order, so the doctype follows the optional stylesheet
			// instruction and precedes the root element.
			xdoc.Add(new XDocumentType(
				"dtbook",
				"-//NISO//DTD dtbook 2005-3//EN",
				"dtbook-2005-3.dtd", null));

			XNamespace dtbooknamespace = "http://www.daisy.org/z3986/2005/dtbook/";
			// Without Info the xml:lang is "ja"; SetContentInfo later replaces it when given a
			// non-empty language.
			if (Info == null)
			{
				root = new XElement(dtbooknamespace + "dtbook", new XAttribute(XNamespace.Xml + "lang", "ja"), new XAttribute("version", "2005-3"));
			}
			else
			{
				root = new XElement(dtbooknamespace + "dtbook", new XAttribute(XNamespace.Xml + "lang", Info.CntInfo.Language), new XAttribute("version", "2005-3"));
			}
			xdoc.Add(root);

			head = new XElement(dtbooknamespace + "head");
			root.Add(head);

			book = new XElement(dtbooknamespace + "book");
			root.Add(book);

			bodymatter = new XElement(dtbooknamespace + "bodymatter");
			book.Add(bodymatter);

			// bodymatter has no "level" prefix in its name, so the first section is measured from
			// depth 0.
			lastAddLevel = bodymatter;

			return true;
		}

		/// <summary>
		/// ファイルにコンテンツの情報を設定
		/// </summary>
		/// <param name="info">コンテンツ情報</param>
		/// <returns>成功一覧</returns>
		public virtual bool SetContentInfo(ContentInfo info)
		{
			// The arrays are paired by index and produce two meta elements, the title and then the
			// uid; info must not be null.
			string[] names = { "dc:Title", "dtb:uid" };
			string[] contents = { info.Title, info.ContentID };
			for (int i = 0; i < names.Length && i < contents.Length; i++)
			{
				XElement x = new XElement(
					root.Name.Namespace + "meta",
					new XAttribute("name", names[i]),
					new XAttribute("content", contents[i]));
				head.Add(x);
			}

			// An empty language leaves the xml:lang chosen in SetStructure in place.
			if (!string.IsNullOrEmpty(info.Language))
			{
				root.SetAttributeValue(XNamespace.Xml + "lang", info.Language);
			}
			return true;
		}

		/// <summary>
		/// ファイルに節要素を追加
		/// </summary>
		/// <param name="section">節要素</param>
		/// <param name="syncName">SMILファイル名</param>
		/// <param name="syncID">SMIL要素ID</param>
		/// <returns>成功一覧</returns>
		public virtual bool AddSectionElement(SectionElement section, string syncName, string syncID)
		{
			XElement xlevel = null;
			int addlevel = 0;

			// Level element names are "level" plus a depth, so "level2" parses to 2; at bodymatter
			// the depth stays 0.
			if (lastAddLevel.Name.LocalName.StartsWith("level"))
			{
				addlevel = int.Parse(lastAddLevel.Name.LocalName.Replace("level", string.Empty));
			}

			// Going deeper adds one level at a time. From level1, a section of Level 3 gets a
			// level2 child, and its heading is h2 because the heading uses addlevel.
			if (addlevel < section.Level)
			{
				addlevel++;
				xlevel = new XElement(root.Name.Namespace + ("level" + addlevel));
				lastAddLevel.Add(xlevel);
			}
			else
			{
				// Before a sibling or higher level is opened, an empty p is appended to the
				// current level if it has no p child.
				var elements = lastAddLevel.Elements(root.Name.Namespace + "p");
				if (elements == null || elements.Count() <= 0)
				{
					XElement applyP = new XElement(root.Name.Namespace + "p");
					lastAddLevel.Add(applyP);
				}

				XElement addTarget = lastAddLevel;
				// The loop climbs (addlevel - Level + 1) parents. Example: from level3 with a
				// Level 2 section, i runs 0 and 1, reaching the level1 element, so the new level2
				// becomes a sibling of the old level2.
				for (int i = 0; i <= (addlevel - section.Level); i++)
				{
					addTarget = addTarget.Parent;
					if (addTarget.Name.LocalName.Equals("bodymatter"))
					{
						// bodymatterに到達したらそれ以上は遡らない
						break;
					}
				}

				// A section Level of 0 or less is written as level1 with an h1, attached under
				// bodymatter through the break above.
				addlevel = 0 < section.Level ? section.Level : 1;
				xlevel = new XElement(root.Name.Namespace + ("level" + addlevel));
				addTarget.Add(xlevel);
			}

			// This may reload textAccess and clear hashTextID when TextPath names another file,
			// and it throws FileNotFoundException if that load fails. The section's TextID is not
			// added to hashTextID.
			string value = this.GetValue(section.TextPath, section.TextID);

			// sent要素作成
			XElement xsent = new XElement(
				root.Name.Namespace + "sent",
				new XAttribute("id", section.TextID),
				new XAttribute("smilref", System.IO.Path.GetFileName(syncName) + "#" + syncID),
				value);

			// 見出し要素作成
			XElement xh = new XElement(root.Name.Namespace + ("h" + addlevel), xsent);

			// level要素に見出し要素を追加
			xlevel.Add(xh);

			// 最後に作成したレベル
			lastAddLevel = xlevel;

			// This is the only return, so the result is always true; failures surface as
			// exceptions.
			return true;
		}

		/// <summary>
		/// ファイルに提示制御要素を追加
		/// </summary>
		/// <param name="skippableType">提示制御の種類</param>
		/// <param name="text">テキスト要素</param>
		/// <param name="syncName">SMILファイル名</param>
		/// <param name="syncID">SMIL要素ID</param>
		/// <returns>成功一覧</returns>
		public virtual bool AddSkippableElement(ElementType skippableType, TextElement text, string syncName, string syncID)
		{
			string value = string.Empty;
			string customvalue = string.Empty;

			// The three page kinds become pagenum, with a page attribute of normal, front or
			// special. The other listed kinds are passed to AddTextElement, so their kind name is
			// not written. Any other type returns false and adds nothing.
			switch (skippableType)
			{
				case ElementType.PageNormal:
					customvalue = "normal";
					value = "pagenum";
					break;
				case ElementType.PageFront:
					customvalue = "front";
					value = "pagenum";
					break;
				case ElementType.PageSpecial:
					customvalue = "special";
					value = "pagenum";
					break;
				case ElementType.LineNumber:
					value = "linenum";
					break;
				case ElementType.Note:
					value = "note";
					break;
				case ElementType.Noteref:
					value = "noteref";
					break;
				case ElementType.Annotation:
					value = "annotation";
					break;
				case ElementType.Prodnote:
					value = "prodnote";
					break;
				case ElementType.Sidebar:
					value = "sidebar";
					break;
				default:
					return false;
			}

			// A repeated id from the loaded file adds nothing but still returns true.
			if (this.IsNewText(text))
			{
				XElement xskip = null;

				if (value.Equals("pagenum"))
				{
					string textValue = this.GetValue(text.Url, text.TextID);

					xskip = new XElement(
						root.Name.Namespace + value,
						new XAttribute("id", text.TextID),
						new XAttribute("page", customvalue),
						new XAttribute("smilref", System.IO.Path.GetFileName(syncName) + "#" + syncID),
						textValue);

					// pagenum is placed directly in the current level, not in a p. The level's
					// last node is then no longer a p, so the next text element opens a new one.
					lastAddLevel.Add(xskip);
					// Recording the id makes IsNewText reject the same id from this file
					// afterwards.
					this.hashTextID.Add(text.TextID);
				}
				else
				{
					// pagenum以外は、addtext扱い
					return this.AddTextElement(text, syncName, syncID);
				}
			}
			return true;
		}

		/// <summary>
		/// ファイルにテキスト要素を追加
		/// </summary>
		/// <param name="text">テキスト要素</param>
		/// <param name="syncName">SMILファイル名</param>
		/// <param name="syncID">SMIL要素ID</param>
		/// <returns>成功一覧</returns>
		public virtual bool AddTextElement(TextElement text, string syncName, string syncID)
		{
			XElement xp = null;

			// 最後の要素がp要素なら、そこに追加する
			if (this.lastAddLevel.LastNode is XElement)
			{
				XElement xlast = (XElement)this.lastAddLevel.LastNode;

				if (xlast.Name.LocalName.Equals("p", StringComparison.OrdinalIgnoreCase))
				{
					xp = xlast;
				}
			}

			// The p is created before the duplicate check below, so when the text is a repeat, the
			// new p stays empty.
			if (xp == null)
			{
				xp = new XElement(root.Name.Namespace + "p");

				lastAddLevel.Add(xp);
			}

			if (this.IsNewText(text))
			{
				string textValue = this.GetValue(text.Url, text.TextID);

				XElement xsent = new XElement(
					root.Name.Namespace + "sent",
					new XAttribute("id", text.TextID),
					new XAttribute("smilref", System.IO.Path.GetFileName(syncName) + "#" + syncID),
					textValue);

				xp.Add(xsent);
				this.hashTextID.Add(text.TextID);
			}
			return true;
		}

		/// <summary>
		/// A text is written unless its id was already written from the source file that is loaded;
		/// a text of another source file may reuse an id.
		/// </summary>
		private bool IsNewText(TextElement text)
		{
			// The second clause covers a Url naming a file other than the loaded one: GetValue
			// will reload that file and clear the set. Example: id "t1" already written from
			// a.html counts as new again when its Url is b.html.
			return !this.hashTextID.Contains(text.TextID) || (!string.IsNullOrEmpty(text.Url) && !text.Url.Equals(this.textAccess.Path, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// タグのデータ取得
		/// </summary>
		/// <param name="path">ファイルパス</param>
		/// <param name="id">タグ要素ID</param>
		/// <returns>タグデータ</returns>
		protected virtual string GetValue(string path, string id)
		{
			// An empty path yields an empty string without touching textAccess.
			if (!string.IsNullOrEmpty(path))
			{
				// 別のファイルなら読み込み直す
				if (!path.Equals(this.textAccess.Path, StringComparison.OrdinalIgnoreCase))
				{
					// Ids are tracked only for the loaded file, so switching files forgets them;
					// returning to an earlier file can write its ids again.
					this.hashTextID.Clear();
					if (!this.textAccess.Load(path))
					{
						throw new FileNotFoundException();
					}
				}

				object target = this.textAccess.GetElement(id);
				return this.textAccess.GetValue(target);
			}
			return string.Empty;
		}

		#endregion
	}
}
