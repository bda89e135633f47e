/*
 * Builds a DAISY 3 NCX navigation document. Sections become nested navPoint elements in navMap,
 * page markers become pageTarget elements in pageList, and other skippable items become navTarget
 * elements in one navList per kind. Callers use CreateFile, SetStructure and SetContentInfo, then
 * the Add methods, then CloseFile. playOrder numbers every navPoint, pageTarget and navTarget in
 * call order. Depth, TotalPageCount and MaxPageNumber are tallied during the adds and written as
 * head meta elements only in CloseFile. CloseFile also writes the smilCustomTest entries and the
 * title, all taken from the contentInfo stored by SetContentInfo.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Collections;

using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy3
{
	/// <summary>
	/// DAISY3のナビゲーションファイルを作成するためのクラス
	/// </summary>
	public class NcxCreator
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
		/// title要素
		/// </summary>
		protected XElement title;

		/// <summary>
		/// author要素
		/// </summary>
		protected XElement author;

		/// <summary>
		/// navMap要素
		/// </summary>
		protected XElement navMap;

		/// <summary>
		/// pageList要素
		/// </summary>
		protected XElement pageList;

		/// <summary>
		/// navList要素一覧
		/// </summary>
		protected Hashtable navListTable;

		/// <summary>
		/// 最後に追加したnavPointエレメント
		/// </summary>
		protected XElement lastAddNavPoint;

		/// <summary>
		/// コンテンツ情報
		/// </summary>
		protected ContentInfo contentInfo;

		/// <summary>
		/// 再生順序
		/// </summary>
		protected int playOrder;

		#endregion

		#region プロパティ

		/// <summary>
		/// ファイルパス
		/// </summary>
		public string Path { get; protected set; }

		/// <summary>
		/// レベルの深さ
		/// </summary>
		protected int Depth { get; set; }

		/// <summary>
		/// ページ数
		/// </summary>
		protected int TotalPageCount { get; set; }

		/// <summary>
		/// ページ数の最大値
		/// </summary>
		protected int MaxPageNumber { get; set; }

		#endregion

		#region パブリック メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NcxCreator()
		{
			// Keys are ElementType values and values are the navList element made for that kind;
			// SetStructure clears it, so each document starts with no lists.
			this.navListTable = new Hashtable();
		}

		/// <summary>
		/// ファイルの生成
		/// </summary>
		/// <param name="path">生成するファイルのパス</param>
		/// <returns>成功一覧</returns>
		public virtual bool CreateFile(string path)
		{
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
				// This needs SetContentInfo to have run. Each SkippableDataList entry yields one
				// smilCustomTest whose id is the entry's Value. GetSkippableGroup returns that
				// same string as the class of pageTarget, navTarget and navList. defaultState is
				// the inverse of IsSkip.
				foreach (ContentInfo.SkippableData skippableData in this.contentInfo.SkippableDataList)
				{
					XElement xsmilCustomTest = new XElement(root.Name.Namespace + "smilCustomTest");
					xsmilCustomTest.SetAttributeValue("id", skippableData.Value);
					xsmilCustomTest.SetAttributeValue("defaultState", skippableData.IsSkip ? "false" : "true");
					xsmilCustomTest.SetAttributeValue("override", skippableData.IsOverride ? "visible" : "hidden");
					xsmilCustomTest.SetAttributeValue("bookStruct", GetBookStruct(skippableData.SkippableType));
					this.head.Add(xsmilCustomTest);
				}

				// The arrays are paired by index; the counters are written as decimal strings, for
				// example a Depth of 2 becomes "2".
				string[] values = { "dtb:uid", "dtb:depth", "dtb:generator", "dtb:totalPageCount", "dtb:maxPageNumber" };
				string[] date = { contentInfo.ContentID, Depth.ToString(), contentInfo.Generator, TotalPageCount.ToString(), MaxPageNumber.ToString() };
				for (int i = 0; i < values.Length && i < date.Length; i++)
				{
					XElement x = new XElement(root.Name.Namespace + "meta");
					x.SetAttributeValue("name", values[i]);
					x.SetAttributeValue("content", date[i]);
					head.Add(x);
				}

				// タイトル
				title.Add(new XElement(root.Name.Namespace + "text", contentInfo.Title));

				// pagelistは要素が存在する場合のみ残す
				if (!pageList.HasElements)
				{
					// An empty pageList is dropped here, at save time, so pages can be added at
					// any point until CloseFile.
					pageList.Remove();
				}

				// xdoc stays set after saving, so calling CloseFile again appends another set of
				// head entries and title text before saving again.
				xdoc.Save(Path);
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
			xdoc.Add(new XDocumentType(
				"ncx",
				"-//NISO//DTD ncx 2005-1//EN",
				"ncx-2005-1.dtd", null));

			XNamespace ncxnamespace = "http://www.daisy.org/z3986/2005/ncx/";
			root = new XElement(ncxnamespace + "ncx");
			root.SetAttributeValue("version", "2005-1");
			// "ja" is the default; SetContentInfo replaces it with a non-empty language.
			root.SetAttributeValue(XNamespace.Xml + "lang", "ja");
			xdoc.Add(root);

			head = new XElement(root.Name.Namespace + "head");
			title = new XElement(root.Name.Namespace + "docTitle");
			navMap = new XElement(root.Name.Namespace + "navMap");
			pageList = new XElement(root.Name.Namespace + "pageList");
			// Children are added in this order; navList elements created later by
			// AddSkippableElement are appended after pageList, in order of first use.
			root.Add(head);
			root.Add(title);
			root.Add(author);
			root.Add(navMap);
			root.Add(pageList);

			// navMap has no class attribute, so the first section is measured from depth 0.
			this.lastAddNavPoint = this.navMap;

			// playOrder is pre-incremented on use, so the first navigation element gets 1.
			this.playOrder = 0;
			this.Depth = 0;
			this.TotalPageCount = 0;
			this.MaxPageNumber = 0;

			this.navListTable.Clear();

			return true;
		}

		/// <summary>
		/// ファイルにコンテンツの情報を設定
		/// </summary>
		/// <param name="info">コンテンツ情報</param>
		/// <returns>成功一覧</returns>
		public virtual bool SetContentInfo(ContentInfo info)
		{
			contentInfo = info;

			if (!string.IsNullOrEmpty(info.Language))
			{
				root.SetAttributeValue(XNamespace.Xml + "lang", info.Language);
			}
			return true;
		}

		/// <summary>
		/// ファイルに節要素を追加
		/// </summary>
		/// <param name="section">文節の要素</param>
		/// <param name="syncName">SMILファイルのパス</param>
		/// <param name="syncID">SMILファイルの要素ID</param>
		/// <returns>成功一覧</returns>
		public virtual bool AddSectionElement(SectionElement section, BaseElement phrase, string naviID, string syncName, string syncID)
		{
			// navPoint
			XElement xnav = new XElement(root.Name.Namespace + "navPoint");

			// navLabel
			xnav.Add(new XElement(root.Name.Namespace + "navLabel",
				new XElement(root.Name.Namespace + "text", section.Value)));

			// content
			string content = System.IO.Path.GetFileName(syncName) + "#" + (!string.IsNullOrEmpty(syncID) ? syncID : section.SyncID);
			// An empty syncID falls back to the section's own SyncID; only the SMIL file name is
			// kept, not its folder.
			xnav.Add(new XElement(root.Name.Namespace + "content", new XAttribute("src", content)));

			// id
			xnav.SetAttributeValue("id", !string.IsNullOrEmpty(naviID) ? naviID : section.NaviID);

			// playOrder
			xnav.SetAttributeValue("playOrder", ++playOrder);

			XAttribute attr = lastAddNavPoint.Attribute("class");
			// The previous navPoint's depth is read back from its class "levelN", so "level2"
			// gives 2, and navMap gives 0.
			int addlevel = attr == null || string.IsNullOrEmpty(attr.Value) ? 0 : int.Parse(attr.Value.Replace("level", string.Empty));

			// 要素の挿入先を決める
			if (addlevel < section.Level)
			{
				// xnav要素をさげる
				xnav.SetAttributeValue("class", "level" + (addlevel + 1));
				// This nests at most one level deeper and keeps Depth at the maximum reached. From
				// level1, a Level 3 section is classed level2 and Depth becomes at least 2.
				lastAddNavPoint.Add(xnav);
				if (Depth < addlevel + 1) Depth = addlevel + 1;
			}
			else
			{
				// The climb mirrors the DTBook side. From a level3 navPoint with a Level 2
				// section, two parent steps reach the level1 navPoint, so the new point becomes a
				// sibling of the previous level2.
				XElement addTarget = lastAddNavPoint;
				for (int i = 0; i <= (addlevel - section.Level); i++)
				{
					addTarget = addTarget.Parent;
					if (addTarget.Name.LocalName.Equals("navMap"))
					{
						// navMapに到達したらそれ以上は遡らない
						break;
					}
				}
				addTarget.Add(xnav);
				// A Level of 0 or less is classed level1 and attached to navMap via the break
				// above.
				xnav.SetAttributeValue("class", "level" + (0 < section.Level ? section.Level : 1));
			}

			// 最後に作成したレベル
			lastAddNavPoint = xnav;

			return true;
		}

		/// <summary>
		/// ファイルに提示制御要素を追加
		/// </summary>
		/// <param name="skippable">提示制御要素</param>
		/// <param name="syncName">SMILファイルのパス</param>
		/// <param name="syncID">SMILファイルの要素ID</param>
		/// <returns>成功一覧</returns>
		public virtual bool AddSkippableElement(SkippableElement skippable, BaseElement phrase, string naviID, string syncName, string syncID)
		{
			// This branch runs when the type shares any flag with NaviGroup; a null skippable goes
			// to the ParElement branch.
			if (skippable != null && 0 < (int)(skippable.Type & ElementType.NaviGroup))
			{
				// pageTarget
				string type = "normal";
				// Any type in this branch other than PageFront or PageSpecial is written as type
				// normal.
				if (skippable.Type == ElementType.PageFront)
				{
					type = "front";
				}
				else if (skippable.Type == ElementType.PageSpecial)
				{
					type = "special";
				}

				// class is the group name from contentInfo, or empty when no entry matches the
				// type.
				XElement xtarget = new XElement(root.Name.Namespace + "pageTarget",
					new XAttribute("id", !string.IsNullOrEmpty(naviID) ? naviID : skippable.NaviID),
					new XAttribute("type", type),
					new XAttribute("class", GetSkippableGroup(skippable.Type)),
					new XAttribute("playOrder", ++playOrder));

				// 通常ページは、@value情報も書く
				if (skippable.Type == ElementType.PageNormal)
				{
					xtarget.SetAttributeValue("value", skippable.Value);
				}

				// navLabel
				xtarget.Add(new XElement(root.Name.Namespace + "navLabel",
					new XElement(root.Name.Namespace + "text", skippable.Value)));

				// content
				string content = System.IO.Path.GetFileName(syncName) + "#" + (!string.IsNullOrEmpty(syncID) ? syncID : skippable.SyncID);
				xtarget.Add(new XElement(root.Name.Namespace + "content", new XAttribute("src", content)));

				// pagenum要素ならpagelistに挿入
				pageList.Add(xtarget);
				// Every pageTarget counts toward TotalPageCount, but only normal pages feed
				// MaxPageNumber. A normal page Value of "12" after "9" raises it to 12; a
				// non-integer Value makes int.Parse throw FormatException.
				TotalPageCount++;
				if (skippable.Type == ElementType.PageNormal && MaxPageNumber < int.Parse(skippable.Value))
				{
					MaxPageNumber = int.Parse(skippable.Value);
				}
			}
			else if (phrase is ParElement)
			{
				// When phrase is not a ParElement and the first test failed, nothing is added and
				// true is still returned.
				ParElement par = ((ParElement)phrase);
				// pageTarget
				string group = GetSkippableGroup(par.SkippableType);

				// navList は種別ごとに１つあるので、種別に対応したnavlist要素を探す
				XElement xlist = (XElement)this.navListTable[par.SkippableType];

				// navList が作られてない場合は作る
				if (xlist == null)
				{
					// The list id is the group plus "-navList", for example group "note" gives
					// "note-navList"; its label text is the group itself.
					xlist = new XElement(root.Name.Namespace + "navList",
						new XAttribute("id", group + "-navList"),
						new XAttribute("class", group));
					xlist.Add(new XElement(root.Name.Namespace + "navLabel",
						new XElement(root.Name.Namespace + "text", group)));
					this.navListTable.Add(par.SkippableType, xlist);
					root.Add(xlist);
				}

				// navTarget を navList以下に追加
				XElement xtarget = new XElement(root.Name.Namespace + "navTarget",
					new XAttribute("id", !string.IsNullOrEmpty(naviID) ? naviID : par.NaviID),
					new XAttribute("class", group),
					new XAttribute("playOrder", ++playOrder));

				// navLabel
				xtarget.Add(new XElement(root.Name.Namespace + "navLabel",
					new XElement(root.Name.Namespace + "text", par.Value)));

				// content
				string content = System.IO.Path.GetFileName(syncName) + "#" + (!string.IsNullOrEmpty(syncID) ? syncID : par.SyncID);
				xtarget.Add(new XElement(root.Name.Namespace + "content", new XAttribute("src", content)));

				xlist.Add(xtarget);
			}

			return true;
		}

		/// <summary>
		/// XMLの属性名の取得
		/// </summary>
		/// <param name="type">提示制御の種類</param>
		/// <returns>XMLの属性名</returns>
		protected string GetBookStruct(ElementType type)
		{
			// These values are written as bookStruct on smilCustomTest; unlisted kinds give an
			// empty string.
			switch (type)
			{
				case ElementType.PageNormal:
				case ElementType.PageFront:
				case ElementType.PageSpecial:
					return "PAGE_NUMBER";
				case ElementType.Note:
					return "NOTE";
				case ElementType.Noteref:
					return "NOTE_REFERENCE";
				case ElementType.Annotation:
					return "ANNOTATION";
				case ElementType.LineNumber:
					return "LINE_NUMBER";
				case ElementType.Sidebar:
					return "OPTIONAL_SIDEBAR";
				case ElementType.Prodnote:
					return "OPTIONAL_PRODUCER_NOTE";
			}
			return string.Empty;
		}

		/// <summary>
		/// 提示制御要素のグループ取得
		/// </summary>
		/// <param name="type">提示制御の種類</param>
		/// <returns>グループ名</returns>
		protected string GetSkippableGroup(ElementType type)
		{
			// The search is linear and the first matching entry wins; contentInfo must already be
			// set.
			foreach (ContentInfo.SkippableData skippableData in contentInfo.SkippableDataList)
			{
				if (skippableData.SkippableType == type)
				{
					return skippableData.Value;
				}
			}
			return string.Empty;
		}

		#endregion
	}
}
