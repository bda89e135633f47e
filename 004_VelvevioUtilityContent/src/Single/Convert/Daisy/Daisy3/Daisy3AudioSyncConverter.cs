namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy3
{
	using System;
	using System.Xml.Linq;
	using Velvevio.Utility.Content.Element;

	/// <summary>
	/// DAISY3用の音声管理ファイルを扱うコンバータ
	/// </summary>
	public class Daisy3AudioSyncConverter : Daisy3SyncConverter
	{
		/// <summary>
		/// isAddAudioSeq and seqElement track the seq that wraps audio clips since the last
		/// accepted text. isAddPar and parElement track the par that later non-skippable pars are
		/// folded into.
		/// </summary>
		protected bool isAddAudioSeq;
		protected XElement seqElement;
		protected bool isAddPar;
		protected XElement parElement;

		/// <summary>
		/// DAISY3用の音声管理ファイルを扱うコンバータ
		/// </summary>
		public Daisy3AudioSyncConverter() : base() {
		}

		/// <summary>
		/// 管理ファイルコンバータを初期化する。
		/// </summary>
		/// <param name="syncPath">管理ファイルのパス</param>
		/// <returns>true：初期化完了　false：初期化失敗</returns>
		public override bool CreateSyncFile(string syncPath)
		{
			// Reset per file, so a new sync file never appends into a seq or par from the previous
			// document.
			this.isAddAudioSeq = false;
			this.isAddPar = false;

			return base.CreateSyncFile(syncPath);
		}

		/// <summary>
		/// 指定したオブジェクトの親オブジェクトを取得する。
		/// </summary>
		/// <param name="obj">オブジェクト</param>
		/// <returns>親オブジェクト</returns>
		public override object GetParent(object obj)
		{
			if (obj is XElement)
			{
				XElement element = (XElement)obj;
				if (element.Name.LocalName.Equals("body")) {
					return null;
				} 
				else if (element.Name.LocalName.Equals("audio")) {
					// Audio sits inside the wrapper seq created by AddAudioElement, so its logical
					// parent is the element holding that seq, one level higher.
					return element.Parent.Parent;
				}

				return element.Parent;
			}

			return null;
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
		public override bool AddParElement(object parent, ParElement par, string naviName, string naviID, string syncID)
		{
			// Once a par exists, later non-skippable pars add no element; last is pointed back at
			// the existing par, so following children land there. Skippable pars always get a par
			// of their own.
			if (this.isAddPar && !par.IsSkippable) {
				this.last = this.parElement;
			}
			else {
				if (base.AddParElement(parent, par, naviName, naviID, syncID)) {
					this.isAddPar = true;
					this.parElement = this.last;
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
		public override bool AddTextElement(object parent, TextElement text, string naviName, string naviID, string syncID)
		{
			// Only text types whose bits intersect this mask produce a text element; any other
			// type is dropped and still reports success. An accepted text closes the current audio
			// seq, so the next clip opens a fresh one.
			if(0 < ((int)text.TextType & 785536)) {
				// 文章の種類が指定の場合
				this.isAddAudioSeq = false;
				return base.AddTextElement(parent, text, naviName, naviID, syncID);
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
		public override bool AddAudioElement(object parent, AudioElement audio, string syncID)
		{
			// The first clip after a text opens a seq, and later clips share it. If seqElement is
			// still null, the base method falls back to body.
			if (!this.isAddAudioSeq && this.AddSeqElement(parent, new SeqElement(), string.Empty, string.Empty, string.Empty)) {
				//seq要素を作っていない場合
				this.isAddAudioSeq = true;
				this.seqElement = this.last;
			}
			return base.AddAudioElement(this.seqElement, audio, syncID);
		}
	}
}
