/*
 * Builds an EPUB3 XHTML navigation document, a toc nav and a page-list nav, in memory and saves it
 * to the given path. Callers go CreateFile, SetStructure, optionally SetContentInfo, then
 * AddSectionElement and AddSkippableElement per entry, and finally CloseFile. Sections nest into
 * ol/li lists by level, using lastAddNavPoint and its "levelN" class to decide where each new li
 * goes, while page entries go into one flat list. CloseFile adds the language, headings, head
 * title and style, removes an empty page list and writes the file.
 */
using System;
using System.Xml.Linq;
using System.IO;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Convert.Core;
using System.Collections;

namespace Velvevio.Utility.Content.Single.Convert.EPUB3 {
  /// <summary>
  /// ナビゲーションデータの生成クラス(EPUB2対応).
  /// </summary>
  public class NcxCreator {
    #region フィールド
    /// <summary>Xml文章.</summary>
    protected XDocument xdoc;
    /// <summary>ルートノード.</summary>
    protected XElement root;
    /// <summary>ヘッダノード.</summary>
    protected XElement head;
    /// <summary>ディレクターノード.</summary>
    protected XElement title;
    /// <summary>著作者ノード.</summary>
    protected XElement author;
    /// <summary>ナビゲーションポイント一覧のノード.</summary>
    protected XElement navMap;
    /// <summary>ページ一覧のノード.</summary>
    protected XElement pageList;
    /// <summary>ページ一覧のリストノード.</summary>
    protected XElement pageOl;
    /// <summary>追加するノードのリストのルートノード.</summary>
    protected Hashtable navListTable;
    /// <summary>最後に追加したナビゲーションポイントのノード.</summary>
    protected XElement lastAddNavPoint;
    /// <summary>コンテンツ情報.</summary>
    protected ContentInfo contentInfo;
    /// <summary>PlayOrderのカウンタ.</summary>
    protected int playOrder;
    #endregion

    #region コンストラクタ
    /// <summary>
    /// ナビゲーションデータ生成のコンストラクタ.
    /// </summary>
    public NcxCreator() {
      // The table is created once and cleared on every SetStructure.
      this.navListTable = new Hashtable();
    }
    #endregion

    #region プロパティ
    /// <summary>ナビゲーションファイルの作成パス.</summary>
    public string Path { get; protected set; }
    /// <summary>ナビゲーションの深さ.</summary>
    protected int Depth {
      get;
      set;
    }
    /// <summary>ページ数.</summary>
    protected int TotalPageCount {
      get;
      set;
    }
    #endregion

    #region メソッド
    #region ファイル操作
    /// <summary>
    /// ファイルを作成を開始.
    /// </summary>
    /// <param name="path">ファイルパス.</param>
    public virtual bool CreateFile(string path) {
      this.xdoc = new XDocument();
      if(this.xdoc != null) {
        this.Path = path;
        return true;
      } else {
        return false;
      }
    }
    /// <summary>
    /// ファイルを作成を終了.
    /// </summary>
    public virtual bool CloseFile() {
      if(xdoc != null) {
        // 言語を設定
        if(this.contentInfo == null) {
          // Without content info the language defaults to "ja" and the Japanese headings below are
          // used.
          root.SetAttributeValue(XNamespace.Xml + "lang", "ja");
        } else {
          root.SetAttributeValue(XNamespace.Xml + "lang", this.contentInfo.Language);
        }
        // 目次のタイトル
        if(this.contentInfo == null || this.contentInfo.Language.Equals("ja")) {
          // AddFirst puts each heading ahead of the entries already added.
          this.navMap.AddFirst(new XElement(root.Name.Namespace + "h1", "目次"));
          this.pageList.AddFirst(new XElement(root.Name.Namespace + "h2", "ページ"));
        } else {
          this.navMap.AddFirst(new XElement(root.Name.Namespace + "h1", "CONTENTS"));
          this.pageList.AddFirst(new XElement(root.Name.Namespace + "h2", "PAGE LIST"));
        }
        XElement titleMain = new XElement(root.Name.Namespace + "title", "xxx");
        XElement style = new XElement(root.Name.Namespace + "style",
           new XAttribute("type", "text/css"), "ol { list-style: none; }");
        this.head.Add(titleMain);
        this.head.Add(style);
        // When no page entries were added, the page-list nav is removed, leaving only the toc.
        if(!pageOl.HasElements) {
          this.pageList.Remove();
        }
        // 保存先のディレクトリがなければ作成
        string directory = System.IO.Path.GetDirectoryName(this.Path);
        if(!Directory.Exists(directory)) {
          Directory.CreateDirectory(directory);
        }
        // The file is written to Path exactly as given to CreateFile.
        xdoc.Save(this.Path);
      }
      return true;
    }
    #endregion

    #region ナビゲーション登録
    /// <summary>
    /// 基本構造の設定.
    /// </summary>
    public virtual bool SetStructure()
    {
      // A doctype with only the name "html" serializes as the HTML5 doctype.
      this.xdoc.Add(new XDocumentType("html", null, null, null));
      XNamespace nsdefault = "http://www.w3.org/1999/xhtml";
      root = new XElement(nsdefault + "html");
      // Declaring the epub prefix on the root lets the epub:type attributes below serialize with
      // that prefix.
      root.SetAttributeValue(XNamespace.Xmlns + "epub", "http://www.idpf.org/2007/ops");
      this.xdoc.Add(root);
      head = new XElement(root.Name.Namespace + "head");
      // This body element, held in the title field, contains the toc nav first and the page-list
      // nav after it.
      title = new XElement(root.Name.Namespace + "body");
      navMap = new XElement(root.Name.Namespace + "nav");
      navMap.SetAttributeValue(XNamespace.Get("http://www.idpf.org/2007/ops") + "type", "toc");
      pageList = new XElement(root.Name.Namespace + "nav");
      pageList.SetAttributeValue(XNamespace.Get("http://www.idpf.org/2007/ops") + "type", "page-list");
      pageOl = new XElement(root.Name.Namespace + "ol");
      root.Add(head);
      root.Add(title);
      root.Add(author);
      title.Add(navMap);
      pageList.Add(pageOl);
      title.Add(pageList);
      // ナビゲーションポイントを常に挿入するための最初のポイント
      lastAddNavPoint = navMap;
      // PlayOrderの番号を初期化
      playOrder = 0;
      // Depth and page count restart for each document.
      this.Depth = 0;
      this.TotalPageCount = 0;
      this.navListTable.Clear();
      return true;
    }

    /// <summary>
    /// ナビゲーションの作成情報を設定.
    /// </summary>
    /// <param name="info">コンテンツ情報.</param>
    public virtual bool SetContentInfo(ContentInfo info) {
      this.contentInfo = info;
      return true;
    }

    /// <summary>
    /// 通常の見出しを登録する.
    /// </summary>
    /// <param name="section">目次の要素.</param>
    /// <param name="phrase">参照する本文の要素.</param>
    /// <param name="naviID">目次のID.</param>
    /// <param name="syncName">同期用のファイル名.</param>
    /// <param name="syncID">同期用の再生位置ID.</param>
    public virtual bool AddSectionElement(SectionElement section, BaseElement phrase, string naviID, string syncName, string syncID) {
      // The ol is created on every call but attached only when the section goes one level deeper.
      XElement li = new XElement(root.Name.Namespace + "li");
      XElement ol = new XElement(root.Name.Namespace + "ol");
      //ナビゲーションポイントを作る
      li.Add(new XElement(navMap.Name.Namespace + "a",
            new XAttribute("href", ((TextElement)phrase).Url + "#" + ((TextElement)phrase).TextID),
            section.Value));
      XAttribute av = lastAddNavPoint.Attribute("class");
      // The last entry's level is read from its class, e.g. "level2" gives 2; the nav itself has
      // no class and counts as level 0.
      int lastLevel = av == null || string.IsNullOrEmpty(av.Value) ? 0 : int.Parse(av.Value.Replace("level", string.Empty));
      // Going deeper adds only one level however large the jump: after a level 1 entry, a level 3
      // section goes into a new ol under that li with class "level2". Depth keeps the deepest
      // level reached.
      if(lastLevel < section.Level) {
        li.SetAttributeValue("class", "level" + (lastLevel + 1));
        // 部分の区切りに合わせてタグを追加
        lastAddNavPoint.Add(ol);
        // タグの追加の区切りが変わったので新しいタグに追加
        ol.Add(li);
        if(this.Depth < lastLevel + 1) {
          this.Depth = lastLevel + 1;
        }
      } else if(lastLevel == section.Level) {
        // 直下のリストに追加
            lastAddNavPoint.Parent.Add(li);
        // A level of 0 or below is written as "level1".
        li.SetAttributeValue("class", "level" + (0 < section.Level ? section.Level : 1));
      } else {
        // 上のレベルに戻る
        XElement parent = lastAddNavPoint;
        parent = parent.Parent;
        for(int i = 0; i < lastLevel - section.Level; ++i) {
          parent = parent.Parent;
          parent = parent.Parent;
          if(parent.Name.LocalName.Equals("nav")) {
            break;
          }
        }
        // 戻ったレベルに追加
        parent.Add(li);
        li.SetAttributeValue("class", "level" + (0 < section.Level ? section.Level : 1));
      }
      // The new li becomes the reference point for the next section's level comparison.
      lastAddNavPoint = li;
      return true;
    }

    /// <summary>
    /// スキップ可能な要素を登録する.
    /// </summary>
    /// <param name="skippable">スキップ要素の要素.</param>
    /// <param name="phrase">参照する本文の要素.</param>
    /// <param name="naviID">目次のID.</param>
    /// <param name="syncName">同期用のファイル名.</param>
    /// <param name="syncID">同期用の再生位置ID.</param>
    public virtual bool AddSkippableElement(SkippableElement skippable, BaseElement phrase, string naviID, string syncName, string syncID) {
      if(skippable != null) {
        // ページ配下のスキップ可能要素を追加するか
        if(skippable.Type == ElementType.PageNormal || skippable.Type == ElementType.PageSpecial || skippable.Type == ElementType.PageFront) {
          //ナビゲーションポイントを作る
          XElement li = new XElement(root.Name.Namespace + "li");
          // Only page types become entries; other skippable types are ignored. Each added entry
          // increments TotalPageCount.
          XElement element = new XElement(root.Name.Namespace + "a", skippable.Value);
          element.SetAttributeValue(XNamespace.Get("http://www.idpf.org/2007/ops") + "type", "pagebreak");
          // As for sections, phrase must be a TextElement and the href is Url + "#" + TextID.
          element.SetAttributeValue("href", ((TextElement)phrase).Url + "#" + ((TextElement)phrase).TextID);
          li.Add(element);
          this.pageOl.Add(li);
          this.TotalPageCount++;
        }
      }
      return true;
    }


    /// <summary>
    /// 本の書き込み構造タイプを取得する.
    /// </summary>
    protected string GetBookStruct(ElementType type) {
      // Maps skippable types to fixed structure names; any other type gives an empty string.
      switch(type) {
        case ElementType.PageNormal:    return "PAGE_NUMBER";
        case ElementType.PageFront:     return "PAGE_NUMBER";
        case ElementType.PageSpecial:   return "PAGE_NUMBER";
        case ElementType.Note:          return "NOTE";
        case ElementType.Noteref:       return "NOTE_REFERENCE";
        case ElementType.Annotation:    return "ANNOTATION";
        case ElementType.LineNumber:    return "LINE_NUMBER";
        case ElementType.Sidebar:       return "OPTIONAL_SIDEBAR";
        case ElementType.Prodnote:      return "OPTIONAL_PRODUCER_NOTE";
        default:                        return string.Empty;
      }
    }
    /// <summary>
    /// スキップ可能要素のGroupを取得.
    /// </summary>
    /// <param name="type">ナビゲーションの要素型.</param>
    protected string GetSkippableGroup(ElementType type) {
      // Returns the Value of the first entry whose type matches, or empty when none does;
      // SetContentInfo must have been called first, since contentInfo is read without a null
      // check.
      foreach(ContentInfo.SkippableData data in this.contentInfo.SkippableDataList) {
        if(data.SkippableType == type) {
          return data.Value;
        }
      }
      return string.Empty;
    }
    #endregion
    #endregion
  }
}
