/*
 * Converts analyzed content into a project held by a DB authoring object instead of writing files.
 * ConvertContent opens the project at the given path, runs the base conversion, stores the content
 * info and closes the project once it is open. Navigation and synchronization writes go through
 * DBNaviConverter and DBSyncConverter, which are built over the same authoring object. The
 * AddNaviElement and AddSyncElement overrides rewrite text URLs, audio paths and text IDs as
 * elements pass through, and raise events so subscribers can rename files or learn of each change.
 * The flag isChangeSection is shared by those two overrides and marks where a new paragraph
 * section starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Velvevio.Utility.Constant;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Single.Convert.DB
{
	/// <summary>
	///  Skip Creator の DB　コンバータ
	/// </summary> 

	public class DBConverter : Core.AbstractSimpleConverter
	{
		/// <summary>
		/// Counter for generated html names; GenerateHtmlName increments it before formatting, so
		/// the first name is built from 1.
		/// </summary>
		protected int htmlCount;												// ファイル名インデックス数
		/// <summary>
		/// Set by GenerateHtmlName only while isChangeSection is true, so texts that follow in the
		/// same section reuse this name.
		/// </summary>
		protected string htmlName;												// フォーマットのファイル名
		/// <summary>
		/// Last text URL seen before it was rewritten; reported as xmlPath by the HtmlNameInfo and
		/// SortedTextID events.
		/// </summary>
		protected string xmlName;												// 元のファイル名
		/// <summary>
		/// Set in AddNaviElement when a new paragraph section begins, and cleared there when
		/// HtmlNameInfo is raised for a following text.
		/// </summary>
		protected bool isChangeSection;											// セクションが変更されたか。
		protected bool isChangeSkippable;										// スキップ可能要素が変更されたか
		protected ParElement parElement;										// par 要素。
		/// <summary>
		/// True when the convert info passed to ConvertContent has a text name format; it enables
		/// html renaming in both Add overrides.
		/// </summary>
		protected bool isCreateText;											// テキストを作成するか。
		/// <summary>
		/// Starts at 0 and is pre-incremented per text, so the first renumbered ID is formatted
		/// from 1; ConvertContent does not reset it, so a second conversion with the same instance
		/// continues the count.
		/// </summary>
		protected int sortedTextID;												// テキスト番号。

		/// <summary>
		/// テキストファイル名を変更するイベント。
		/// </summary>
		public event ReturnObjectEventHandler<SimpleEventArgs<string>> ChangeTextName;

		/// <summary>
		/// 音声ファイル名を変更するイベント。
		/// </summary>
		public event ReturnObjectEventHandler<SimpleEventArgs<string>> ChangeAudioName;

		/// <summary>
		/// テキストIDを変更したときに発生するイベント。
		/// </summary>
		public event EventHandler<SimpleEventArgs<string[]>> ChangedTextID;

		/// <summary>
		/// ファイル名情報を変更するイベント。
		/// </summary>
		public event EventHandler<SimpleEventArgs<Dictionary<string, string>>> HtmlNameInfo;

		/// <summary>
		/// テキストフレーズのソートするイベント。
		/// </summary>
		public event EventHandler<SimpleEventArgs<Dictionary<string, string>>> SortedTextID;


		/// <summary>
		/// Creates an instance of the Velvevio.Utility.Content.Single.Convert.DB.DBConverter class.
		/// </summary>
		/// <param name="authoring">データベース用のオーサリングクラス。</param>
		public DBConverter(Authoring.DB.DBAuthoring authoring)
		{
			this.authoring = authoring;
			sortedTextID = 0;
		}

		/// <summary>
		/// Analyze.Core.IAnalyzer 用のコンテンツを SMIL に変換します。
		/// </summary>
		/// <param name="analyzer">IAnalyzer 用のコンテンツを SMIL に変換するコンバーター。</param>
		/// <param name="path">ファイル名を表す文字列。</param> 
		/// <param name="info">コンバート情報。</param>
		/// <returns>分割方法が return の場合、処理が成功したら true。それ以外は false。無駄な引数は、このメソッドでは、無視する。</returns>
		public override bool ConvertContent(Analyze.Core.IAnalyzer analyzer, string path, Core.ConvertInfo info)
		{
			try {
				// The edit language is read from the incoming info before conversion and written
				// onto contentInfo afterwards; it stays empty when CntInfo is null.
				var srcLng = string.Empty;
				if (info.CntInfo != null) {
					srcLng = info.CntInfo.EditLanguage;
				}

				isCreateText = (!string.IsNullOrEmpty(info.FormatTextName));
				// Both flags are reset on each call so state from an earlier conversion does not
				// carry into this one.
				isChangeSection = false;
				isChangeSkippable = false;
				if (authoring.OpenProject(path)) {
					try {
						var f = ConvertContentCore(analyzer, path, info);
						// Content info is saved only when conversion succeeded, was not cancelled
						// and IsConvertContentInfo is set; a failed save turns the result false.
						if (f && (!IsCancel) && (IsConvertContentInfo)) {
							contentInfo.EditLanguage = srcLng;
							f = ((Authoring.DB.DBAuthoring)authoring).SetContentInfo(contentInfo);
						}
						return f;
					}
					finally {
						// Runs whether conversion returns or throws, so the project opened above
						// is always closed.
						authoring.CloseProject();
					}
				}
				return false;
			}
			catch (Exception) {
				return false;
			}
		}


		/// <summary>
		/// 変換クラスを生成します。
		/// </summary>
		/// <returns>INaviConverter を実装した変換クラス。</returns>
		protected override Core.INaviConverter CreateNaviConverter()
		{
			// Shares this converter's authoring object, so navigation entries go into the same
			// open project.
			return new DBNaviConverter((Authoring.DB.DBAuthoring)authoring);
		}

		/// <summary>
		/// ナビゲーションファイルを作成します。
		/// </summary>
		/// <returns>処理が成功した場合は true。それ以外は false。</returns>
		/// <param name="name">ファイル名を表す文字列。</param>
		protected override bool CreateNaviFile(string name)
		{
			// Each section's TextPath is replaced by the handler's result unless that result is
			// null or empty; this runs before the base creates the navigation file, and
			// AddSyncElement later copies the path onto each text URL.
			if (ChangeTextName != null) {
				foreach (BlockElement sct in analyzer.Sections) {
					var newPath = (string)ChangeTextName(this, new SimpleEventArgs<string>(sct.TextPath));
					if (!string.IsNullOrEmpty(newPath)) {
						sct.TextPath = newPath;
					}
				}
			}


			return base.CreateNaviFile(name);
		}

		/// <summary>
		/// ナビゲーションを閉じます。
		/// </summary>
		/// <returns>処理が成功した場合は true。それ以外は false。</returns>
		protected override bool CloseNaviFile()
		{
			return base.CloseNaviFile();
		}

		/// <summary>
		/// 変換クラスを生成します。
		/// </summary>
		/// <returns>ISyncConverter を実装した変換クラス。</returns>
		protected override Core.ISyncConverter CreateSyncConverter()
		{
			return new DBSyncConverter((Authoring.DB.DBAuthoring)authoring);
		}


		/// <summary>
		/// シンクロナイゼーションのパスを生成します。
		/// </summary>
		/// <param name="basePath">ベースのパスを表す文字列。</param>
		/// <returns>常に string.Empty。</returns>
		protected override string CreateSyncPath(string basePath)
		{
			// No synchronization file path is needed, because sync elements are written into the
			// project.
			return string.Empty;
		}


		/// <summary>
		/// ナビゲーションに要素を追加します。
		/// </summary>
		/// <param name="element">追加する Velvevio.Utility.Content.Element.BaseElement 派生の要素。</param>
		/// <returns>要素の追加が成功した場合は true。それ以外は false。</returns>
		protected override bool AddNaviElement(BaseElement element)
		{
			if (isCreateText) {
				// A paragraph-type section that differs from lastSection only sets the flag;
				// HtmlNameInfo waits for the next text element so it carries that text's names.
				if (((analyzer.Section.Type & SectionType.Paragraph) > 0) && (lastSection != analyzer.Section)) {		// 見出し出ないときもターゲットを出力している。
					isChangeSection = true;	// ヘッダ情報に更新がない場合に必要。
				}
				else if ((element is TextElement) && (HtmlNameInfo != null)) {			// セクション以外なら。
					if (isChangeSection) {
						var e = new SimpleEventArgs<Dictionary<string, string>>();

						e.Value = new Dictionary<string, string>();
						e.Value["xmlPath"] = xmlName;
						e.Value["htmlPath"] = htmlName;
						HtmlNameInfo(this, e);
						isChangeSection = false;
					}
				}
			}
			return base.AddNaviElement(element);
		}


		/// <summary>
		/// シンクロナイゼーションに要素を追加します。
		/// </summary>
		/// <param name="parent">メディアオーバレイの親要素。</param>
		/// <param name="element">追加する Velvevio.Utility.Content.Element.BaseElement の派生要素。</param>
		/// <returns>要素の追加が成功した場合は true。それ以外は false。</returns>
		protected override bool AddSyncElement(object parent, BaseElement element)
		{
			var syncID = element.SyncID;
			if (element is TextElement) {
				var txt = (TextElement)element;
				if (isCreateText) {
					// The original URL is kept in xmlName before it is overwritten with the html
					// name.
					xmlName = txt.Url;
					if (isChangeSection) {
						// A fresh name is generated only while isChangeSection is still set, that
						// is, before AddNaviElement clears it for this section.
						htmlName = GenerateHtmlName(txt.Url);
					}
					txt.Url = htmlName;
				}

				if (ChangeTextName != null) {
					// With a ChangeTextName subscriber, the section's renamed TextPath replaces
					// the URL just set, so the html name survives only when there is no such
					// subscriber.
					txt.Url = ((SectionElement)analyzer.Section).TextPath;
				}

				if (SortedTextID != null) {
					var evt = new SimpleEventArgs<Dictionary<string, string>>();
					evt.Value = new Dictionary<string, string>();
					evt.Value["xmlPath"] = xmlName;
					evt.Value["oldID"] = txt.TextID;
					// Example: with sortedTextID at 4, this text gets the ID formatted from 5; the
					// old ID goes into the event and the element takes the new one before the base
					// adds it.
					evt.Value["newID"] = string.Format(converterInfo.FormatTextID, ++sortedTextID);
					evt.Value["customTest"] = txt.SkipName;
					txt.TextID = evt.Value["newID"];

					SortedTextID(this, evt);
				}
			}
			else if (element is AudioElement) {
				// With audio output off, the element is dropped but still reported as success, and
				// the base is not called.
				if (!converterInfo.IsAudioOutput) { 
					return true;
				}

				var aud = (AudioElement)element;
				// Only the file name is kept: a path ending in b.mp3 becomes b.wav with no
				// directory.
				if (System.IO.Path.GetExtension(aud.AudioPath).Equals(".mp3", StringComparison.OrdinalIgnoreCase)) {
					aud.AudioPath = System.IO.Path.GetFileNameWithoutExtension(aud.AudioPath) + ".wav";
				}

				if (ChangeAudioName != null) {
					var oldName = System.IO.Path.GetFileName(aud.AudioPath);
					// The handler receives only the file name, and its result replaces the whole
					// audio path.
					var newName = (string)ChangeAudioName(this, new SimpleEventArgs<string>(oldName));
					aud.AudioPath = newName;
				}
			}

			var b = base.AddSyncElement(parent, element);

			// element が text で ChangedID が登録済みなら、作成後にイベントを呼び出す。
			//（作成最後のゴミtemp_html の削除のために、処理はここにおこう。）
			if ((element is TextElement) && (ChangedTextID != null)) {
				// This is read after the base call, so with SortedTextID subscribed it is the
				// renumbered ID; the project's copy is fetched by the sync ID captured at the
				// start.
				var oldTextID = ((TextElement)element).TextID;
				var newText = ((TextElement)authoring.GetPhraseElement(syncID));
				ChangedTextID(this, new SimpleEventArgs<string[]>(new string[]{ oldTextID, newText.TextID }));
			}
			return b;
		}


		/// <summary>
		/// html のみのファイル名を生成します。
		/// </summary>
		/// <param name="textPath">テキストファイルパス。</param>
		/// <returns>html のみのファイル名を格納した文字列。</returns>
		protected virtual string GenerateHtmlName(string textPath)
		{
			// Without a format, textName stays empty and Path.Combine returns the project path
			// alone.
			var textName = string.Empty;
			if (!string.IsNullOrEmpty(converterInfo.FormatTextName)) {
				// Example: a format of text{0}.html gives text1.html on the first call and
				// text2.html on the next.
				textName = string.Format(converterInfo.FormatTextName, ++htmlCount);
			}
			else if (System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(textPath), ".html").Equals(textName)) {
				isChangeSection = false;
			}

			// データベース 用 として出力ディレクトリを 出力先とする。
			return System.IO.Path.Combine(((Authoring.DB.DBAuthoring)authoring).GetProjectElement().ProjectPath, textName);
		}
	}
}
