/*
 * Builds an EPUB3 media overlay (SMIL) document in memory and writes it to an OEBPS/text folder
 * beside the given path. Callers use it in order: CreateSyncFile creates an empty document and
 * records the path, SetSyncStructure adds the smil root with its body and resets the id counters,
 * the Add methods append seq, par, text and audio nodes under a given parent or the body, and
 * CloseSyncFile saves the document and drops it. The field last holds the most recently added
 * node, which GetCurrent returns so the caller can nest further elements under it, and GetParent
 * climbs back up until it reaches body. The image, table, frame, boundary, list, br and p methods
 * change nothing and return true.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Utility.Convert;
using System.Linq;
using System.Threading;

namespace Velvevio.Utility.Content.Single.Convert.EPUB3 {
  /// <summary>
  /// EPUB3Vからデータを出力するコンバータ.
  /// </summary>
  public class EPUB3SyncConverter : ISyncConverter {
    #region フィールド
    /// <summary>Xml文章.</summary>
    protected XDocument xdoc;
    /// <summary>ルートノード.</summary>
    protected XElement root;
    /// <summary>ヘッダノード.</summary>
    protected XElement head;
    /// <summary>本体のノード.</summary>
    protected XElement body;
    /// <summary>最後に追加したノード.</summary>
    protected XElement last;
    /// <summary>コンテンツ情報.</summary>
    protected ContentInfo contentInfo;
    /// <summary>シーケンス数のカウンタ.</summary>
    protected int seqCount;
    /// <summary>パラレル数のカウンタ.</summary>
    protected int parCount;
    /// <summary>テキスト追加数のカウンタ.</summary>
    protected int textCount;
    /// <summary>読み書きロック.</summary>
    protected ReaderWriterLockSlim rwlock = new System.Threading.ReaderWriterLockSlim();
    #endregion

    #region プロパティ
    /// <summary>SMILファイルの作成パス.</summary>
    public string Path { get; set; }
    /// <summary>シーケンスの登録数.</summary>
    public int SeqCount { get { return seqCount; } }
    /// <summary>
    /// パラレルの登録数.
    /// </summary>
    /// 作成したパラレルの数を数える
    public int ParCount { get { return parCount; } }
    /// <summary>
    /// テキストの登録数。
    /// 作成したテキストの数を数える
    /// </summary>
    public int TextCount { get { return textCount; } set { textCount = 0; } }
    #endregion

    /// <summary>
    /// 同期用ファイルの作成を開始す.
    /// </summary>
    /// <param name="syncPath">同期用ファイルパス(拡張子を含む).</param>
    public virtual bool CreateSyncFile(string syncPath) {
      // The lock is taken only here and in CloseSyncFile; the Add methods and SetSyncStructure run
      // without it.
      rwlock.EnterWriteLock();
      try {
        this.xdoc = new XDocument();
        if(this.xdoc != null) {
          this.Path = syncPath;
          return true;
        } else {
          return false;
        }
      } finally {
        rwlock.ExitWriteLock();
      }
    }
    /// <summary>
    /// コンテンツを保存して作成終了.
    /// </summary>
    /// <param name="save">保存するか.</param>
    public virtual bool CloseSyncFile(bool save) {
      rwlock.EnterWriteLock();
      try {
        // When save is false or no document exists, nothing is written, but the document is still
        // dropped and true is returned.
        if(save && xdoc != null) {
          // Example: Path "out/book/ch1.smil" is saved as "out/book/OEBPS/text/ch1.smil", keeping
          // only the file name from Path.
          string directory = System.IO.Path.Combine(
              System.IO.Path.GetDirectoryName(this.Path), "OEBPS", "text");
          // CreateDirectory does nothing when the folder already exists, so repeated saves into
          // the same folder are fine.
          Directory.CreateDirectory(directory);
          xdoc.Save(System.IO.Path.Combine(
             directory, System.IO.Path.GetFileName(this.Path)));
        }
        // With xdoc null, every Add method and SetSyncStructure becomes a no-op until
        // CreateSyncFile is called again.
        xdoc = null;
        return true;
      } finally {
        rwlock.ExitWriteLock();
      }
    }

    /// <summary>
    /// コンテンツの基本構造を設定.
    /// </summary>
    public virtual bool SetSyncStructure() {
      // If CreateSyncFile was not called first, nothing is built and true is still returned.
      if(xdoc != null) {
        // 名前空間を準備
        XNamespace smilNamespace = "http://www.w3.org/ns/SMIL";
        XNamespace opsNamespace = "http://www.idpf.org/2007/ops";
        // The root is in the SMIL namespace and declares the epub prefix, so the epub:textref and
        // epub:type attributes added later serialize with that prefix.
        root = new XElement(smilNamespace + "smil",
          new XAttribute(XNamespace.Xmlns + "epub", opsNamespace.NamespaceName),
          new XAttribute("version", "3.0")
          );
        this.xdoc.Add(root);
        // Children take the root's namespace so they serialize unprefixed under the default SMIL
        // namespace.
        body = new XElement(root.Name.Namespace + "body");
        root.Add(body);
        // last starts at body, so GetCurrent returns body before any element is added.
        last = body;
        // The seq and par counters restart for each document, so generated ids begin again at
        // "seq1" and "par1"; textCount is not reset here.
        this.seqCount = 0;
        this.parCount = 0;
      }
      return true;
    }

    /// <summary>
    /// 同期用ファイルの作成情報を設定.
    /// </summary>
    /// <param name="info">コンテンツ情報.</param>
    public virtual bool SetSyncInfo(ContentInfo info) {
      // The info is ignored, so the contentInfo field stays unset.
      return true;
    }

    /// <summary>
    /// シーケンスを同期用ファイルのノードに登録する.
    /// </summary>
    /// <param name="parent">登録するノードの親ノード.</param>
    /// <param name="seq">登録するシーケンス要素.</param>
    /// <param name="naviName">ナビゲーションファイルのパス.</param>
    /// <param name="naviID">ナビゲーションファイルのID.</param>
    /// <param name="syncID">同期用データのID.</param>
    public virtual bool AddSeqElement(object parent, SeqElement seq, string naviName, string naviID, string syncID) {
      if(xdoc != null) {
        // Any parent that is not an XElement, null included, falls back to the body.
        XElement parentElement = body;
        if(parent is XElement) {
          parentElement = (XElement)parent;
        }
        // seqノードを作成
        XElement seqElement = new XElement(root.Name.Namespace + "seq");
        // An explicit syncID wins over seq.SyncID; only when both are empty is an id generated,
        // and only then does the counter advance, so the first such seq gets "seq1".
        if(!string.IsNullOrEmpty(syncID) || !string.IsNullOrEmpty(seq.SyncID)) {
          seqElement.SetAttributeValue("id", !string.IsNullOrEmpty(syncID) ? syncID : seq.SyncID);
        } else {
          seqElement.SetAttributeValue("id", "seq" + (++seqCount).ToString());
        }
        // The textref points at the XHTML file with the SMIL file's base name: Path "ch1.smil"
        // gives "ch1.xhtml#sectionstart". naviName and naviID are not used.
        string id = System.IO.Path.GetFileNameWithoutExtension(this.Path) + ".xhtml#sectionstart";
        seqElement.SetAttributeValue(XNamespace.Get("http://www.idpf.org/2007/ops") + "textref", id);
        parentElement.Add(seqElement);
        // Making the new seq current lets the caller pass it back as the parent of the pars that
        // follow.
        last = seqElement;
      }
      return true;
    }

    /// <summary>
    /// パラレルを同期用ファイルのノードに登録する.
    /// </summary>
    /// <param name="parent">登録するノードの親ノード.</param>
    /// <param name="par">登録するパラレル要素.</param>
    /// <param name="naviName">ナビゲーションファイルのパス.</param>
    /// <param name="naviID">ナビゲーションファイルのID.</param>
    /// <param name="syncID">同期用データのID.</param>
    public virtual bool AddParElement(object parent, ParElement par, string naviName, string naviID, string syncID) {
      if(xdoc != null) {
        XElement parentElement = body;
        if(parent is XElement) {
          parentElement = (XElement)parent;
        }
        // parノードを作成
        XElement parElement = new XElement(root.Name.Namespace + "par");
        // Same id rule as for seq: syncID, then par.SyncID, else a generated "par1", "par2" and so
        // on.
        if(!string.IsNullOrEmpty(syncID) || !string.IsNullOrEmpty(par.SyncID)) {
          parElement.SetAttributeValue("id", !string.IsNullOrEmpty(syncID) ? syncID : par.SyncID);
        } else {
          parElement.SetAttributeValue("id", "par" + (++parCount).ToString());
        }
        parentElement.Add(parElement);
        last = parElement;
        if(par.IsSkippable) {
          // For example, a skippable PageNormal par gets epub:type "pagebreak"; the attribute is
          // added only when the group is non-empty.
          string group = this.GetSkippableGroup(par.SkippableType);
          if(!string.IsNullOrEmpty(group)) {
            parElement.SetAttributeValue(XNamespace.Get("http://www.idpf.org/2007/ops") + "type", group);
          }
        }
      }
      return true;
    }

    /// <summary>
    /// テキストを同期用ファイルのノードに登録する.
    /// </summary>
    /// <param name="parent">登録するノードの親ノード.</param>
    /// <param name="text">登録するテキスト要素.</param>
    /// <param name="naviName">ナビゲーションファイルのパス.</param>
    /// <param name="naviID">ナビゲーションファイルのID.</param>
    /// <param name="syncID">同期用データのID.</param>
    public virtual bool AddTextElement(object parent, TextElement text, string naviName, string naviID, string syncID) {
      if(xdoc != null) {
        XElement parentElement = body;
        if(parent is XElement) {
          parentElement = (XElement)parent;
        }
        // textノードを作成
        XElement textElement = new XElement(root.Name.Namespace + "text");
        // src is written only when both Url and TextID are present; otherwise an empty text node
        // is still added but not counted.
        if(!string.IsNullOrEmpty(text.Url) && !string.IsNullOrEmpty(text.TextID)) {
          // テキスト要素ファイル名をsmilファイルの相対位置に変更
          string name = System.IO.Path.GetFileName(text.Url);
          textElement.SetAttributeValue("src", name + "#" + text.TextID);
          textCount++;
        }
        parentElement.Add(textElement);
        last = textElement;
      }
      return true;
    }

    /// <summary>
    /// 音声を同期用ファイルのノードに登録する.
    /// </summary>
    /// <param name="parent">登録するノードの親ノード.</param>
    /// <param name="audio">登録する音声要素.</param>
    /// <param name="syncID">同期用データのID.</param>
    public virtual bool AddAudioElement(object parent, AudioElement audio, string syncID) {
      if(xdoc != null) {
        XElement parentElement = body;
        if(parent is XElement) {
          parentElement = (XElement)parent;
        }
        // audioノードを作成
        XElement audioElement = new XElement(root.Name.Namespace + "audio");
        // Without an audio path, an audio node with no attributes is still added.
        if(!string.IsNullOrEmpty(audio.AudioPath)) {
          // 音声要素ファイル名をsmilファイルの相対位置に変更
          string name = System.IO.Path.GetFileName(audio.AudioPath);
          audioElement.SetAttributeValue("src", name);
          // clipBegin and clipEnd come from the millisecond values; their text format is set by
          // ConvertInteger.ToTimeString.
          audioElement.SetAttributeValue("clipBegin", ConvertInteger.ToTimeString(audio.MillsBegin, true));
          audioElement.SetAttributeValue("clipEnd", ConvertInteger.ToTimeString(audio.MillsEnd, true));
        }
        parentElement.Add(audioElement);
        last = audioElement;
      }
      return true;
    }

    /// <summary>
    /// 画像を同期用ファイルのノードに登録する.
    /// </summary>
    /// <param name="parent">登録するノードの親ノード.</param>
    /// <param name="image">登録する画像要素.</param>
    public virtual bool AddImageElement(object parent, ImageElement image) {
      // Returning true without changes lets callers go on through the element tree.
      return true;
    }

    /// <summary>
    /// テーブル要素を同期用ファイルのノードに登録する.
    /// </summary>
    /// <param name="parent">登録するノードの親ノード.</param>
    /// <param name="table">登録するテーブル要素.</param>
    public virtual bool AddTableElement(object parent, TableElement table) {
      return true;
    }

    /// <summary>
    /// フレーム要素を同期用ファイルのノードに登録する.
    /// </summary>
    /// <param name="parent">登録するノードの親ノード.</param>
    /// <param name="frame">登録するフレーム要素.</param>
    public virtual bool AddFrameElement(object parent, FrameElement frame) {
      return true;
    }

    /// <summary>
    /// 境界要素を同期用ファイルのノードに登録する.
    /// </summary>
    /// <param name="parent">登録するノードの親ノード.</param>
    /// <param name="boundary">登録する境界要素.</param>
    public virtual bool AddBoundaryElement(object parent, BoundaryElement boundary) {
      return true;
    }

    /// <summary>
    /// リスト要素をコンテンツに登録する.
    /// </summary>
    /// <param name="parent">登録するノードの親ノード.</param>
    /// <param name="list">登録するリスト要素.</param>
    public virtual bool AddListElement(object parent, ListElement list) {
      return true;
    }

    /// <summary>
    /// 改行要素をコンテンツに登録する.
    /// </summary>
    /// <param name="parent">登録するノードの親ノード.</param>
    /// <param name="br">登録する境界要素.</param>
    public virtual bool AddBrElement(object parent, BrElement br) {
      return true;
    }

    /// <summary>
    /// 段落要素を同期用ファイルのノードに登録する.
    /// </summary>
    /// <param name="parent">登録するノードの親ノード.</param>
    /// <param name="p">登録する境界要素.</param>
    public virtual bool AddPElement(object parent, PtagElement p) {
      return true;
    }

    /// <summary>
    /// 同期用ファイルのノードの親ノードを取得する.
    /// </summary>
    /// <param name="obj">調査するノード.</param>
    public virtual object GetParent(object obj) {
      // Both body and non-element input give null, so a caller climbing parents stops at body
      // instead of reaching the smil root.
      if(obj is XElement) {
        XElement element = (XElement)obj;
        if(element.Name.LocalName.Equals("body")) {
          return null;
        } else {
          return element.Parent;
        }
      } else {
        return null;
      }
    }

    /// <summary>
    /// 登録済みの最後のノードを取得する.
    /// </summary>
    public virtual object GetCurrent() {
      // This is null before SetSyncStructure has run.
      return last;
    }

    /// <summary>
    /// テキストと音声の途中にある脚注への対応.
    /// </summary>
    /// <param name="noteref">脚注参照の要素.</param>
    /// <param name="note">脚注本体の要素.</param>
    protected void RepleceNoterefAudio(XElement noteref, XElement note) {
      // Moves the first audio child of the noteref into a new a element that links to the note's
      // id and appends that link at the end of the noteref; other audio children stay in place.
      IEnumerable<XElement> childs = noteref.Elements(root.Name.Namespace + "audio");
      if(childs != null) {
        // Elements returns an empty sequence rather than null, so this count is what guards the
        // no-audio case.
        if(0 < childs.Count()) {
          XElement audio = childs.First();
          audio.Remove();
          XElement link = new XElement(root.Name.Namespace + "a");
          // The note must carry an id attribute, or Attribute returns null and this line throws.
          link.SetAttributeValue("href", "#" + note.Attribute("id").Value);
          link.Add(audio);
          noteref.Add(link);
        }
      }
    }

    /// <summary>
    /// 脚注本体に対応する脚注参照かを判別.
    /// </summary>
    /// <param name="node">判別するノード.</param>
    protected bool IsNoterefNode(XNode node) {
      if(node != null && node.NodeType == System.Xml.XmlNodeType.Element) {
        XElement element = (XElement)node;
        if(element.Name.LocalName.Equals("par")) {
          // A par counts as a noteref when its customTest attribute equals the noteref group,
          // which is "noteref" from the lowercased enum name.
          XAttribute att = element.Attribute("customTest");
          if(att != null) {
            if(att.Value.Equals(this.GetSkippableGroup(ElementType.Noteref))) {
              return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// スキップ可能要素のtype属性を取得.
    /// </summary>
    /// <param name="type">ナビゲーションの要素型.</param>
    protected string GetSkippableGroup(ElementType type) {
      // All three page kinds collapse to "pagebreak", Prodnote becomes "help" and LineNumber
      // "index"; any other type uses its lowercased enum name, e.g. Sidebar gives "sidebar".
      if(type.Equals(ElementType.PageFront) || type.Equals(ElementType.PageNormal) || type.Equals(ElementType.PageSpecial)) {
        return "pagebreak";
      } else if(type.Equals(ElementType.Prodnote)) {
        return "help";
      } else if(type.Equals(ElementType.LineNumber)) {
        return "index";
      }
      return type.ToString().ToLower();
    }
  }
}
