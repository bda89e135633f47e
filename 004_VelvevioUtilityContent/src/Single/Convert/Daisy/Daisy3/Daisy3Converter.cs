/*
 * Builds DAISY3 output on top of the core converter. It resets its per-run state in ConvertContent
 * and hands navigation and SMIL work to a Daisy3NaviConverter and a Daisy3SyncConverter that it
 * creates. Each text element becomes a SMIL text entry, plus an audio entry when a text-to-speech
 * handler returns audio. Along the way every dtbook, SMIL, audio and copied file name is collected
 * in three sets, and CloseNaviFile registers them with the navigation converter before the base
 * close runs. With no event subscribers, text ids stay as analyzed and no audio is added.
 */
namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy3
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml.Linq;
	using Velvevio.Utility.Content.Element;
	using Velvevio.Utility.Convert;
	using Velvevio.Utility.Event;

	/// <summary>
	/// DAISY3 コンテンツを作成するコンバータ
	/// </summary>
	public class Daisy3Converter : Core.AbstractConverter
	{
		/// <summary>
		/// TTSの変換要求通知
		/// </summary>
		public virtual event ReturnObjectEventHandler<SimpleEventArgs<TextElement>> ConvertText2Audio;
		/// <summary>
		/// 文章テキスト変換要求通知
		/// </summary>
		public virtual event EventHandler<SimpleEventArgs<Dictionary<string,string>>> ConvertText;
		/// <summary>
		/// ファイルコピー
		/// </summary>
		public override event ReturnObjectEventHandler<SimpleEventArgs<string[]>> ConvertCopyFile;

		/// <summary>
		/// Output file names gathered during one run; a HashSet keeps a file that many elements
		/// refer to from being registered more than once in CloseNaviFile.
		/// </summary>
		protected HashSet<string> textFileList = new HashSet<string>();
		protected HashSet<string> syncFileList = new HashSet<string>();
		protected HashSet<string> audioFileList = new HashSet<string>();
		/// <summary>dtbookカウント</summary>
		protected int dtbCount = 0;
		/// <summary>
		/// The last source text path and the dtbook name made for it, so that consecutive text
		/// elements from the same source reuse one name in GerenateDtbookName.
		/// </summary>
		protected string prevHtmlPath = string.Empty;
		protected string prevXmlName = string.Empty;
		protected string convertPath;
		/// <summary>
		/// 音声の出力しないの種類
		/// </summary>
		protected ElementType skippableType = ElementType.None;

		/// <summary>
		/// mytts要素を取得
		/// </summary>
		public TextElement TTSTextElement { get; private set; }

		/// <summary>
		/// DAISY3 コンテンツを作成するコンバータ
		/// </summary>
		public Daisy3Converter() : base()
		{
		}

		/// <summary>
		/// コンテンツを作成する
		/// </summary>
		/// <param name="analyzer">コンテンツ解析クラス</param>
		/// <param name="path">出力パス</param>
		/// <param name="info">コンテンツ情報</param>
		/// <returns>True: 作成成功　False: 作成失敗</returns>
		public override bool ConvertContent(Analyze.Core.IAnalyzer analyzer, string path, Core.ConvertInfo info)
		{
			// Clears state from any earlier run so that a reused instance does not register an
			// earlier package's files or count its dtbooks.
			this.convertPath = path;
			this.dtbCount = 0;
			this.skippableType = ElementType.None;
			this.textFileList.Clear();
			this.syncFileList.Clear();
			this.audioFileList.Clear();

			// Copies the content id from the conversion settings onto the analyzer's content info
			// before delegating to the base conversion.
			analyzer.ContentInfo.ContentID = info.ContentID;
			return base.ConvertContent(analyzer, path, info);
		}

		/// <summary>
		/// ナビゲーションクラスのインスタンスを取得する。
		/// </summary>
		/// <returns>ナビゲーションクラスのインスタンス</returns>
		protected override Core.INaviConverter CreateNaviConverter()
		{
			// The nested object initializer sets properties on the OpfCreator already built by the
			// Daisy3NaviConverter constructor rather than replacing it; audio and text are both
			// declared, and partial audio follows the settings.
			return new Daisy3NaviConverter()
			{ 
				OpfCreator =
				{ 
					ExistAudio = true, 
					ExistText = true,
					IsPartAudio = this.converterInfo.IsPartAudioOutput 
				}
			};
		}

		/// <summary>
		/// 管理ファイルクラスのインスタンスを取得する。
		/// </summary>
		/// <returns>管理ファイルクラスのインスタンス</returns>
		protected override Core.ISyncConverter CreateSyncConverter()
		{
			return new Daisy3SyncConverter();
		}

		/// <summary>
		/// ナビゲーション情報ファイルを閉じる。
		/// </summary>
		/// <returns>True: ナビゲーション情報ファイルを閉じた</returns>
		protected override bool CloseNaviFile()
		{
			// Assumes the navigation converter is a Daisy3NaviConverter, such as
			// CreateNaviConverter returns; any other type would throw InvalidCastException here.
			Daisy3NaviConverter navi = (Daisy3NaviConverter)this.naviConverter;
			foreach(string text in this.textFileList) {
				// DTD and entity files among the collected text files are left out of the package
				// file list.
				if(Path.GetExtension(text).Equals(".dtd", StringComparison.OrdinalIgnoreCase) ||
				   Path.GetExtension(text).Equals(".ent", StringComparison.OrdinalIgnoreCase)
				  ) {
					continue;
				}

				// Registration stops at the first failure and returns false without running the
				// base close.
				if(!navi.SetContentFile(text)) {
					// コンテンツファイルの登録失敗
					return false;
				}
			}
			foreach(string sync in this.syncFileList) {
				if(!navi.SetContentFile(sync)) {
					// コンテンツファイルの登録失敗
					return false;
				}
			}
			foreach(string audio in this.audioFileList) {
				if(!navi.SetContentFile(audio)) {
					// コンテンツファイルの登録失敗
					return false;
				}
			}
			return base.CloseNaviFile();
		}

		/// <summary>
		/// ファイルを作成
		/// </summary>
		/// <param name="name">ファイル名</param>
		/// <returns>True: ファイル生成成功</returns>
		protected override bool CreateSyncFile(string name)
		{
			// The name is recorded before the base call, so it is registered even if creating the
			// file then fails.
			this.syncFileList.Add(name);
			return base.CreateSyncFile(name);
		}

		/// <summary>
		/// 作成された構造でコンテンツを作成する。
		/// </summary>
		/// <param name="parent">親構造</param>
		/// <param name="element">子構造</param>
		/// <returns>True: コンテンツ作成成功</returns>
		protected override bool AddSyncElement(object parent, BaseElement element)
		{
			// Only seq, par and text elements are dispatched; any other element type is ignored
			// and the method still reports success.
			if(element is SeqElement) {
				string tableID = null;
				if("table".Equals(element.Class)) {
					// A seq of class table gets a generated id; other seqs pass null and fall back
					// to their own or a counted id.
					tableID = this.MakeTableID();
				}
				this.syncConverter.AddSeqElement(parent, (SeqElement)element, null, null, tableID);
			}
			else if(element is ParElement) {
				this.syncConverter.AddParElement(parent, (ParElement)element, null, null, this.MakeSyncID());
			}
			else if(element is TextElement) {
				// Text goes through this class's AddTextElement so it is renamed and can gain
				// audio.
				this.AddTextElement(parent, (TextElement)element);
			}

			return true;
		}

		/// <summary>
		/// テキスト情報を作る
		/// </summary>
		/// <param name="parent">キー構造</param>
		/// <param name="text">テキスト情報</param>
		protected virtual void AddTextElement(object parent, TextElement text)
		{
			// Speech is requested before Url is rewritten, so the handler still sees the source
			// path.
			AudioElement audio = this.ConvertText2AudioImpl(text);;
			text.Url = this.GerenateDtbookName(text.Url);
			this.textFileList.Add(text.Url);

			// Runs before the SMIL text entry is added because it may replace TextID, which that
			// entry's src uses. It reads TextCount before AddTextElement increments it: with 4
			// texts already written the new id is formatted from 5.
			this.ConvertTextImpl(parent, text);
			this.syncConverter.AddTextElement(parent, text, null, null, null);
			// Audio is added only when a handler returned some; for example, a clip from 1500 to
			// 4200 ms adds 2700 ms to TotalTime.
			if (audio != null) {
				this.syncConverter.AddAudioElement(parent, audio, null);
				this.audioFileList.Add(audio.AudioPath);
				this.contentInfo.TotalTime
					+= audio.MillsEnd - audio.MillsBegin;

			}
		}

		/// <summary>
		/// TTSのテキストを音声に変換する
		/// </summary>
		/// <param name="text">テキスト情報</param>
		/// <returns>音声情報</returns>
		protected virtual AudioElement ConvertText2AudioImpl(TextElement text)
		{
			this.TTSTextElement = text;

			// A negative TtsType or no subscriber yields no audio; the handler's result is cast to
			// AudioElement, so returning another type throws.
			if(0 <= text.TtsType && this.ConvertText2Audio != null) {
				return (AudioElement)this.ConvertText2Audio(this, new SimpleEventArgs<TextElement>(text));
			}
			return null;
		}

		/// <summary>
		/// テキストを変換する
		/// </summary>
		/// <param name="text">テキスト情報</param>
		protected virtual void ConvertTextImpl(object parent, TextElement text)
		{
			if(this.ConvertText != null && parent is XElement) {
				XElement element = (XElement)parent;
				// Renumbering happens only under a SMIL par parent, because SmilRef needs that
				// par's id.
				if(element.Name.LocalName.Equals("par")) {
					SimpleEventArgs<Dictionary<string,string>> args = new SimpleEventArgs<Dictionary<string, string>>();
					args.Value = new Dictionary<string, string>();
					// The handler receives the current section's HTML path, the old and new text
					// ids, a back-reference such as "file.smil#par3" built from the SMIL file name
					// and parent par id, and the dtbook name.
					args.Value["HtmlPath"] = ((SectionElement)this.analyzer.Section).TextPath;
					args.Value["OldTextID"] = text.TextID;
					args.Value["NewTextID"] = string.Format(this.converterInfo.FormatTextID, ((Daisy3SyncConverter)this.syncConverter).TextCount + 1);
					args.Value["SmilRef"] = string.Format("{0}#{1}", Path.GetFileName(((Daisy3SyncConverter)this.syncConverter).Path), element.Attribute("id").Value);
					args.Value["XmlName"] = text.Url;

					text.TextID = args.Value["NewTextID"];
					this.ConvertText(this, args);
				}
			}

		}

		/// <summary>
		/// オリジナルファイルのコピー
		/// </summary>
		/// <param name="output">出力ファイル名</param>
		/// <returns>true:コピー完了</returns>
		protected override bool CopyFiles(string output)
		{
			// Missing sources are skipped. The target comes from ConvertCopyFile when attached,
			// otherwise the file name beside the output; an existing target is overwritten, set to
			// normal attributes and stamped with the current time.
			foreach(string copyFile in this.converterInfo.CopyFiles) {
				if(File.Exists(copyFile)) {
					string new_path = string.Empty;
					if(this.ConvertCopyFile != null) {
						new_path = (string)this.ConvertCopyFile(this, new SimpleEventArgs<string[]>(new[]{output, copyFile}));
					}
					else {
						new_path = Path.Combine(Path.GetDirectoryName(output), Path.GetFileName(copyFile));
					}
					File.Copy(copyFile, new_path, true);
					File.SetAttributes(new_path, FileAttributes.Normal);
					DateTime dt = DateTime.Now;
					File.SetCreationTime(new_path, dt);
					File.SetLastAccessTime(new_path, dt);
					File.SetLastWriteTime(new_path, dt);
					// Copied files join the text list, so CloseNaviFile registers them unless they
					// end in .dtd or .ent.
					this.textFileList.Add(new_path);
					this.copyFiles.Add(new_path);
				}
			}
			return true;
		}

		/// <summary>
		/// テキスト名を作る
		/// </summary>
		/// <param name="textPath">課題のテキスト名</param>
		/// <returns>テキスト名</returns>
		protected virtual string GerenateDtbookName(string textPath)
		{
			string prevXmlName = this.prevXmlName;
			// A new name is made only for a non-empty path that differs from the last one;
			// otherwise the last name made is returned.
			if(!string.IsNullOrEmpty(textPath) && !textPath.Equals(this.prevHtmlPath)) {
				if(!string.IsNullOrEmpty(this.converterInfo.FormatTextName)) {
					// The name and dtbCount are passed by reference with the format and section
					// level; a true result resets the sync converter's text count.
					if(this.GerenateTextFileName(ref prevXmlName, ref this.dtbCount, this.converterInfo.FormatTextName, ((SectionElement)this.analyzer.Section).Level)) {
						// 見出し単位
						((Daisy3SyncConverter)this.syncConverter).TextCount = 0;
					}
				}
				else {
					// Without a format the source file name gets an .xml extension, so
					// "dir/ch1.html" becomes "ch1.xml".
					prevXmlName = Path.ChangeExtension(Path.GetFileName(textPath), ".xml");
				}
				this.prevHtmlPath = textPath;
				this.prevXmlName = prevXmlName;
			}
			return prevXmlName;
		}
	}
}
