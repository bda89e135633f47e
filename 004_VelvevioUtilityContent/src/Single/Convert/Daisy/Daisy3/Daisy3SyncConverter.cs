/*
 * Builds one DAISY3 SMIL document in memory with LINQ to XML and writes it when closed.
 * CreateSyncFile makes an empty document. SetSyncStructure adds the doctype, the smil root, head
 * and body, and the Add methods rely on these. SetSyncInfo fills head with meta entries and custom
 * tests for skippable content. Each seq, par, text or audio Add appends under the given XElement
 * parent, or under body for any other parent, and stores the new element in last, which GetCurrent
 * returns for use as a later parent. CloseSyncFile saves the document and drops it.
 */
namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy3
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml;
	using System.Xml.Linq;
	using System.Threading;
	using Velvevio.Utility.Content.Element;
	using Velvevio.Utility.Convert;

	/// <summary>
	/// DAISY
	/// </summary>
	public class Daisy3SyncConverter : Core.ISyncConverter
	{
		/// <summary>
		/// xdoc is null until CreateSyncFile and again after CloseSyncFile; SetSyncStructure,
		/// SetSyncInfo and the seq, par, text and audio Add methods do nothing while it is null.
		/// </summary>
		protected XDocument xdoc;
		protected XElement root;
		protected XElement head;
		protected XElement body;
		/// <summary>
		/// The most recently added element, starting at body; subclasses read it back to capture
		/// what an Add call created.
		/// </summary>
		protected XElement last;
		protected ContentInfo contentInfo;

		/// <summary>
		/// Counters for generated seq and par ids, reset by SetSyncStructure; textCount counts text
		/// entries that received a src and is not reset there.
		/// </summary>
		protected int seqCount;
		protected int parCount;
		protected int textCount;

		/// <summary>
		/// Write lock held while the document is replaced in CreateSyncFile and CloseSyncFile.
		/// </summary>
		protected ReaderWriterLockSlim rwlock = new ReaderWriterLockSlim();
		
		/// <summary>
		/// DAISY
		/// </summary>
		public Daisy3SyncConverter()
		{
		}

		/// <summary>
		/// ファイルパス
		/// </summary>
		public string Path{
			get; set;
		}

		/// <summary>
		/// seqのカウント数を取得
		/// </summary>
		public int SeqCount{
			get{return this.seqCount;}
		}
		/// <summary>
		/// parのカウント数を取得
		/// </summary>
		public int ParCount{
			get{return this.parCount;}
		}
		/// <summary>
		/// textのカウント数を取得
		/// </summary>
		public int TextCount{
			get{return this.textCount;}
			set{this.textCount = 0;}
		}

		/// <summary>
		/// 管理ファイルコンバータを初期化する。
		/// </summary>
		/// <param name="syncPath">管理ファイルのパス</param>
		/// <returns>true：初期化完了　false：初期化失敗</returns>
		public virtual bool CreateSyncFile(string syncPath)
		{
			this.rwlock.EnterWriteLock();
			try{
				this.xdoc = new XDocument();
				if (this.xdoc != null) {
					// Path is kept for the save in CloseSyncFile and is also read by callers
					// building SMIL references.
					this.Path = syncPath;
					return true;
				}
				return false;
			} finally{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// 管理ファイルコンバータの終了処理を行う。
		/// </summary>
		/// <param name="save">true：ファイルに出力する　false：ファイルに出力しない</param>
		/// <returns>true：処理完了　false：処理失敗</returns>
		public virtual bool CloseSyncFile(bool save)
		{
			// The document is written only when one exists and save is true. Afterwards xdoc is
			// null, so every Add method does nothing until CreateSyncFile runs again.
			this.rwlock.EnterWriteLock();
			try{
				if (this.xdoc != null && save) {
					this.xdoc.Save(this.Path);
				}

				this.xdoc = null;
				return true;
			} finally{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// 管理ファイルの基本構造を作成する。
		/// </summary>
		/// <returns>true：構造作成完了　false：構造作成失敗</returns>
		public virtual bool SetSyncStructure()
		{
			if (this.xdoc != null) {
				// The doctype is added first so it precedes the root; head and body take the
				// root's SMIL namespace, and every later element reuses it.
				this.xdoc.Add(new XDocumentType("smil", "-//NISO//DTD dtbsmil 2005-1//EN", "dtbsmil-2005-2.dtd", null));
				XNamespace ns = "http://www.w3.org/2001/SMIL20/";
				this.root = new XElement(ns + "smil");
				this.xdoc.Add(this.root);
				this.head = new XElement(this.root.Name.Namespace + "head");
				this.body = new XElement(this.root.Name.Namespace + "body");
				this.root.Add(this.head);
				this.root.Add(this.body);
				// Adding starts at body, and generated ids restart per document, so each file has
				// its own seq1 and par1.
				this.last = this.body;
				this.seqCount = 0;
				this.parCount = 0;
			}

			return true;
		}

		/// <summary>
		/// 管理ファイルにコンテンツ情報を設定する。
		/// </summary>
		/// <param name="info">コンテンツ情報</param>
		/// <returns>true：設定完了　false：設定失敗</returns>
		public virtual bool SetSyncInfo(ContentInfo info)
		{
			if (this.xdoc != null) {
				this.contentInfo = info;
				// Three meta entries: uid, generator, and total elapsed time formatted from
				// TotalTime milliseconds.
				string[] names = { "dtb:uid", "dtb:generator", "dtb:totalElapsedTime"};
				string[] values = { this.contentInfo.ContentID, this.contentInfo.Generator, ConvertInteger.ToTimeString(this.contentInfo.TotalTime, true)};

				for(int i = 0; i < names.Length && i < values.Length; i++) {
					XElement meta = new XElement(this.root.Name.Namespace + "meta");
					meta.SetAttributeValue("name", names[i]);
					meta.SetAttributeValue("content", values[i]);
					this.head.Add(meta);
				}

				// customAttributes is written only when skippable data exists. defaultState is the
				// inverse of IsSkip, so IsSkip true gives "false"; override is visible or hidden
				// according to IsOverride.
				if(0 < this.contentInfo.SkippableDataList.Count()) {
					XElement attribute = new XElement(this.root.Name.Namespace + "customAttributes");
					foreach(ContentInfo.SkippableData data in this.contentInfo.SkippableDataList) {
						XElement test = new XElement(this.root.Name.Namespace + "customTest");
						test.SetAttributeValue("id", data.Value);
						test.SetAttributeValue("defaultState", data.IsSkip ? "false" : "true");
						test.SetAttributeValue("override", data.IsOverride ? "visible" : "hidden");

						attribute.Add(test);
					}
					this.head.Add(attribute);
				}
			}
			return true;
		}

		/// <summary>
		/// コンテンツ構造にseq要素を追加する。
		/// </summary>
		/// <param name="parent">親オブジェクト</param>
		/// <param name="seq">seq要素 要素間の連続情報</param>
		/// <param name="syncID">管理情報ID</param>
		/// <returns>true：要素追加完了　false：要素追加失敗</returns>
		public virtual bool AddSeqElement(object parent, SeqElement seq, string naviName, string naviID, string syncID)
		{
			if (this.xdoc != null)
			{
				// Any parent that is not an XElement, including null, means body.
				XElement paren = this.body;

				if (parent is XElement) {
					paren = (XElement)parent;
				}

				XElement element = new XElement(this.root.Name.Namespace + "seq");

				// Id precedence: the explicit syncID, then the seq's own SyncID, otherwise a
				// generated one. The counter advances only in that last case, so the third
				// generated seq is seq3.
				if (!string.IsNullOrEmpty(syncID)
				    || !string.IsNullOrEmpty(seq.SyncID)
				   )
				{
					element.SetAttributeValue("id", !string.IsNullOrEmpty(syncID) ? syncID : seq.SyncID);
				}
				else
				{
					element.SetAttributeValue("id", "seq" + ++this.seqCount);
				}

				paren.Add(element);
				this.last = element;

				// Marking the seq as table makes each par later added directly under it rewrite
				// the seq's end attribute.
				if("table".Equals(seq.Class)) {
					element.SetAttributeValue("class", "table");
				}
			}
			return true;
		}

		/// <summary>
		/// コンテンツ構造にpar要素を追加する。
		/// </summary>
		/// <param name="parent">親オブジェクト</param>
		/// <param name="par">par要素 要素間の連続情報</param>
		/// <param name="naviName">ナビゲーション情報名</param>
		/// <param name="naviID">ナビゲーション情報ID</param>
		/// <param name="syncID">管理情報ID</param>
		/// <returns>true：要素追加完了　false：要素追加失敗</returns>
		public virtual bool AddParElement(object parent, ParElement par, string naviName, string naviID, string syncID)
		{
			if (this.xdoc != null)
			{
				XElement paren = this.body;
	
				if (parent is XElement) {
					paren = (XElement)parent;
				}
	
				XElement element = new XElement(this.root.Name.Namespace + "par");

				// Same id precedence as seq, with generated ids from the par counter, for example
				// par7.
				if (!string.IsNullOrEmpty(syncID)
				    || !string.IsNullOrEmpty(par.SyncID)
				   )
				{
					element.SetAttributeValue("id", !string.IsNullOrEmpty(syncID) ? syncID : par.SyncID);
				}
				else
				{
					element.SetAttributeValue("id", "par" + ++this.parCount);
				}

				paren.Add(element);
				this.last = element;
				
				// テーブルスキップ用の記述
				XAttribute attr = paren.Attribute("class");
				// Rewritten on each par added to a table seq, so it ends up naming the last one,
				// for example "DTBuserEscape;par7.end".
				if(attr != null && "table".Equals(attr.Value)) {
					string end = string.Format("DTBuserEscape;{0}.end", element.Attribute("id").Value);
					paren.SetAttributeValue("end", end);
				}

				// 注釈部分に対応させるために、属性を作成する
				if(par.IsSkippable) {
					// The par gets the custom test id registered for its skippable type; a type
					// with no registered group gets no attribute.
					string group = this.GetSkippableGroup(par.SkippableType);
					if(!string.IsNullOrEmpty(group)) {
						element.SetAttributeValue("customTest", group);
						if(par.SkippableType == ElementType.Note) {
							/*
							 * 注釈へのリンク部分のparにカスタムテストを付与する必要があるため、
							 * 付与する。
							 */
							XNode node = element.PreviousNode;
							// Only the sibling directly before the note is checked; if it is a
							// noteref par, its audio is wrapped in a link to this note.
							if(this.IsNoterefNode(node)) {
								this.RepleceNoterefAudio((XElement)node, element);
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// コンテンツ構造に文章要素を追加する。
		/// </summary>
		/// <param name="parent">親オブジェクト</param>
		/// <param name="text">文章要素 文章に関する情報</param>
		/// <param name="naviName">ナビゲーション情報名</param>
		/// <param name="naviID">ナビゲーション情報ID</param>
		/// <param name="syncID">管理情報ID</param>
		/// <returns>true：要素追加完了　false：要素追加失敗</returns>
		public virtual bool AddTextElement(object parent, TextElement text, string naviName, string naviID, string syncID)
		{
			if (this.xdoc != null)
			{
				XElement paren = this.body;
	
				if (parent is XElement) {
					paren = (XElement)parent;
				}
			
				XElement element = new XElement(this.root.Name.Namespace + "text");
				
				// src and the counter are set only when both Url and TextID exist; otherwise an
				// empty text element is still added. src uses only the file name, so
				// "out/dtb1.xml" with id "t5" gives "dtb1.xml#t5".
				if (!string.IsNullOrEmpty(text.Url)
				    && !string.IsNullOrEmpty(text.TextID)
				   )
				{
					string filename = System.IO.Path.GetFileName(text.Url);
					element.SetAttributeValue("src", filename + "#" + text.TextID);
					this.textCount++;
				}
				
				paren.Add(element);
				this.last = element;
			}
			return true;
		}

		/// <summary>
		/// コンテンツ構造に音声要素を追加する。
		/// </summary>
		/// <param name="parent">親オブジェクト</param>
		/// <param name="audio">音声要素 音声に関する情報</param>
		/// <param name="syncID">管理情報ID</param>
		/// <returns>true：要素追加完了　false：要素追加失敗</returns>
		public virtual bool AddAudioElement(object parent, AudioElement audio, string syncID)
		{
			if (this.xdoc != null)
			{
				XElement paren = this.body;
	
				if (parent is XElement) {
					paren = (XElement)parent;
				}
			
				XElement element = new XElement(this.root.Name.Namespace + "audio");

				// Audio has no counted id; it gets one only from syncID or its own SyncID.
				if (!string.IsNullOrEmpty(syncID)
				    || !string.IsNullOrEmpty(audio.SyncID)
				   )
				{
					element.SetAttributeValue("id", !string.IsNullOrEmpty(syncID) ? syncID : audio.SyncID);
				}

				// Without AudioPath the element has no src or clip times; the times are formatted
				// from millisecond begin and end values.
				if (!string.IsNullOrEmpty(audio.AudioPath))
				{
					string filename = System.IO.Path.GetFileName(audio.AudioPath);
					element.SetAttributeValue("src", filename);
					element.SetAttributeValue("clipBegin", ConvertInteger.ToTimeString(audio.MillsBegin, true));
					element.SetAttributeValue("clipEnd", ConvertInteger.ToTimeString(audio.MillsEnd, true));
				}

				paren.Add(element);
				this.last = element;
			}
			return true;
		}

		/// <summary>
		/// コンテンツ構造に画像要素を追加する。
		/// </summary>
		/// <param name="parent">親オブジェクト</param>
		/// <param name="image">画像要素 画像に関する情報</param>
		/// <returns>true：要素追加完了　false：要素追加失敗</returns>
		public virtual bool AddImageElement(object parent, ImageElement image)
		{
			// Image, table, frame, boundary, list, br and p elements produce nothing in SMIL;
			// these methods only report success.
			return true;
		}

		/// <summary>
		/// コンテンツ構造に表エディタ要素を追加する。
		/// </summary>
		/// <param name="parent">親オブジェクト</param>
		/// <param name="table">表要素</param>
		/// <returns>true：要素追加完了　false：要素追加失敗</returns>
		public virtual bool AddTableElement(object parent, TableElement table)
		{
			return true;
		}

		/// <summary>
		/// コンテンツ構造に枠エディタ要素を追加する。
		/// </summary>
		/// <param name="parent">親オブジェクト</param>
		/// <param name="frame">枠要素</param>
		/// <returns>true：要素追加完了　false：要素追加失敗</returns>
		public virtual bool AddFrameElement(object parent, FrameElement frame)
		{
			return true;
		}

		/// <summary>
		/// コンテンツ構造に罫線エディタ要素を追加する。
		/// </summary>
		/// <param name="parent">親オブジェクト</param>
		/// <param name="boundary">罫線要素</param>
		/// <returns>true：要素追加完了　false：要素追加失敗</returns>
		public virtual bool AddBoundaryElement(object parent, BoundaryElement boundary)
		{
			return true;
		}

		/// <summary>
		/// コンテンツ構造にリストエディタ要素を追加する。
		/// </summary>
		/// <param name="parent">親オブジェクト</param>
		/// <param name="list">リスト要素</param>
		/// <returns>true：要素追加完了　false：要素追加失敗</returns>
		public virtual bool AddListElement(object parent, ListElement list)
		{
			return true;
		}

		/// <summary>
		/// コンテンツ構造に改行エディタ要素を追加する。
		/// </summary>
		/// <param name="parent">親オブジェクト</param>
		/// <param name="br">改行要素</param>
		/// <returns>true：要素追加完了　false：要素追加失敗</returns>
		public virtual bool AddBrElement(object parent, BrElement br)
		{
			return true;
		}

		/// <summary>
		/// コンテンツ構造にP要素を追加する。
		/// </summary>
		/// <param name="parent">親オブジェクト</param>
		/// <param name="p">P要素</param>
		/// <returns>true：要素追加完了　false：要素追加失敗</returns>
		public virtual bool AddPElement(object parent, PtagElement p)
		{
			return true;
		}

		/// <summary>
		/// 指定したオブジェクトの親オブジェクトを取得する。
		/// </summary>
		/// <param name="obj">オブジェクト</param>
		/// <returns>親オブジェクト</returns>
		public virtual object GetParent(object obj)
		{
			if (obj is XElement)
			{
				XElement element = (XElement)obj;
				// Returning null at body stops callers that climb parents; for any other element
				// the XML parent is returned, and non-XElement input gives null.
				if (element.Name.LocalName.Equals("body")) {
					return null;
				}
				return element.Parent;
			}

			return null;
		}

		/// <summary>
		/// 作成された構造から現在の構造情報を取得する。
		/// </summary>
		/// <returns>現在の構造情報</returns>
		public virtual object GetCurrent()
		{
			return this.last;
		}

		#region ユーザーメソッド

		/// <summary>
		/// 注釈部分の対象部分のaudio要素を付与
		/// </summary>
		/// <param name="noteref">対象のnoteref要素</param>
		/// <param name="note">変更対象の要素</param>
		protected void RepleceNoterefAudio(XElement noteref, XElement note)
		{
			// The first audio child of the noteref par is detached and re-added at the end inside
			// an a element that links to the note par's id, such as "#par12"; a noteref with no
			// audio is left unchanged.
			IEnumerable<XElement> all = noteref.Elements(this.root.Name.Namespace + "audio");
			if(all != null && 0 < all.Count()) {
				XElement audio = all.First();
				audio.Remove();
				XElement link = new XElement(this.root.Name.Namespace + "a");
				link.SetAttributeValue("href", "#" + note.Attribute("id").Value);
				link.Add(audio);
				noteref.Add(link);
			}
		}

		/// <summary>
		/// ノードが注釈箇所なのか調べる
		/// </summary>
		/// <returns>True: 注釈箇所</returns>
		protected bool IsNoterefNode(XNode node)
		{
			// A node counts as a noteref only if it is a par element whose customTest equals the
			// group registered for Noteref.
			if(node != null && node.NodeType == XmlNodeType.Element) {
				XElement element = (XElement)node;
				if(element.Name.LocalName.Equals("par")) {
					XAttribute attr = element.Attribute("customTest");
					if(attr != null
					   && attr.Value.Equals(this.GetSkippableGroup(ElementType.Noteref))) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// スキップする種類によってカスタムテストのIDを取る
		/// </summary>
		/// <param name="type">種類</param>
		/// <returns>ID</returns>
		protected string GetSkippableGroup(ElementType type)
		{
			// The first entry of the given type wins. No match returns an empty string, which
			// AddParElement treats as no group. SetSyncInfo must have stored contentInfo before
			// this runs.
			foreach(ContentInfo.SkippableData data in this.contentInfo.SkippableDataList) {
				if(data.SkippableType == type) {
					return data.Value;
				}
			}
			return string.Empty;
		}
		#endregion
	}
}
