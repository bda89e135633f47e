/*
 * Converts analyzed content into XML through a VelvevioXmlAuthoring. ConvertContent hands
 * ConvertInfo to the authoring object, opens the project and runs ConvertContentCore, and on
 * success records content info and closes. AddSyncElement decides whether each text element opens
 * a section, block or page navigation entry, fills a held skippable, or is added as plain text.
 * For text, image and table elements it first lets GetXmlConvertInfo handlers rewrite IDs.
 * lastSection, lastBlock, lastPage, ExistSectionElement and skippableBackup carry over between
 * calls, so each result depends on earlier elements.
 */
using System;
using System.Xml.Linq;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Event;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Single.Authoring.Xml;
using Velvevio.Utility.Content.Single.Convert.Core;

namespace Velvevio.Utility.Content.Single.Convert.Xml
{	/// <summary>
	/// Xmlコンバータです
	/// </summary>
	public class XmlConverter : AbstractSimpleConverter
	{
		/// <summary>
		/// テキスト数
		/// </summary>
		protected int textCount;

		#region コンストラクタ

		/// <summary>
		/// Xmlコンバータオブジェクトを構築します
		/// </summary>
		public XmlConverter(VelvevioXmlAuthoring authoring)
		{
			// プロパティ初期化
			this.authoring = authoring;
			BaseIndex = 0;
		}

		#endregion

		#region イベント

		/// <summary>
		/// XmlのURI(TextElement)を変更するイベント
		/// </summary>
		public event ReturnObjectEventHandler<SimpleEventArgs<string[]>> GetXmlConvertInfo;

		#endregion

		#region "プロパティ"

		/// <summary>
		/// ページ周辺の番号
		/// </summary>
		public int BaseIndex { get; set; }
		#endregion

		#region "IConverter メンバによる実装"

		/// <summary>
		/// 要素を解析した結果に従って変換を行います
		/// </summary>
		/// <param name="analyzer">解析クラス</param>
		/// <param name="path">プロジェクトパス</param>
		/// <param name="info">コンバート情報</param>
		/// <returns>成功したかどうか</returns>
		public override bool ConvertContent(IAnalyzer analyzer, string path, ConvertInfo info)
		{	((VelvevioXmlAuthoring)authoring).Info = info;

			// プロジェクトをオープンする
			if(authoring.OpenProject(path))
			{	// 変換
				bool result = ConvertContentCore(analyzer, path, info);
				// 変換成功の場合のみファイルクローズ
				if (result) CloseFile();
				return result;
			}

			// 失敗
			return false;
		}

		#endregion

		#region "AbstractConverter メンバによる実装"

		/// <summary>
		/// NaviConverterを作成します
		/// </summary>
		/// <returns>作成したコンバータ</returns>
		protected override INaviConverter CreateNaviConverter()
		{
			// The cast requires authoring to be a VelvevioXmlAuthoring, and XhtmlConverter
			// overrides both factories to cast to its own type instead.
			return new XmlNaviConverter((VelvevioXmlAuthoring)authoring);
		}

		/// <summary>
		/// SyncConverterを作成します
		/// </summary>
		/// <returns>作成したコンバータ</returns>
		protected override ISyncConverter CreateSyncConverter()
		{
			return new XmlSyncConverter((VelvevioXmlAuthoring)authoring);
		}

		/// <summary>
		/// Xml変換情報情報を出力して閉じる
		/// </summary>
		protected virtual void CloseFile()
		{	// 縦書き判定
			// Vertical writing is read from the analyzer's current section at close time and
			// overwrites IsVertical on every close, before the info is handed over and the project
			// closed.
			if (((SectionElement)analyzer.Section).VerticalWrite)
				contentInfo.IsVertical = true;
			else
				contentInfo.IsVertical = false;
			authoring.SetContentInfo(contentInfo);

			authoring.CloseProject();
		}
		#endregion

		#region "AbstractNaviConverter・AbstractSyncConverter メンバによる実装"

		/// <summary>
		/// 同期コンテンツを追加
		/// </summary>
		/// <param name="parent">親書式</param>
		/// <param name="element">追加する要素書式</param>
		/// <returns>成功か</returns>
		protected override bool AddSyncElement(object parent, BaseElement element)
		{	// 要素によって追加方法が違う	
			if (element is TextElement)
			{	TextElement text;
				// URIとtextIDをイベントで変換
				if (GetXmlConvertInfo != null)
				{	var convertInfo = new[] { ((TextElement)element).Url, ((TextElement)element).TextID };
					// The handler gets [Url, TextID] and must return [TextID, Url]. For example,
					// Url "a.xml" and TextID "t1" with a reply of {"t9", "b.xml"} set TextID to t9
					// and Url to b.xml. A null reply drops the element by returning true with
					// nothing added, and a null TextID skips the handler.
					if (((TextElement)element).TextID != null)
					{	var e = new SimpleEventArgs<string[]>(convertInfo);
						var ret = GetXmlConvertInfo(this, e);
						if (ret != null)
						{	((TextElement)element).TextID = ((string[])ret)[0];
							((TextElement)element).Url = ((string[])ret)[1];
						}
						else
							return true;
					}
				}
				// Section and block are exclusive and checked in that order, each firing only for
				// the first text of a new section or block whose type has the
				// SingleMultimediaElement bit. The page check below runs independently, so one
				// text can open a section or block entry and also a page entry.
				text = (TextElement)element;

				// マルチメディア要素が1つの場合 & セクションタイプが要素のセクションタイプと一致しない
				if (0 < ((int)analyzer.Section.Type & (int)MultimediaSectionType.SingleMultimediaElement)
					&& lastSection != analyzer.Section)
				{	lastSection = (SectionElement)analyzer.Section;
					// A clone receives the new IDs, leaving the analyzer's own section unchanged,
					// while lastSection keeps the original for the identity test.
					var copy = (SectionElement)lastSection.Clone();
					// ナビゲーション要素追加
					if (!naviConverter.AddSectionElement((SectionElement)SetElementID(copy), text, null, text.Url, text.TextID))
						return false;
					// ExistSectionElement stops a default empty section from being added later,
					// and IsNaviElement keeps this text from also being added as plain text.
					ExistSectionElement = true;
					IsNaviElement = true;
				}
				else if (0 < ((int)analyzer.Block.Type & (int)MultimediaBlockType.SingleMultimediaElement)
						 && lastBlock != analyzer.Block)
				{	lastBlock = (BlockElement)analyzer.Block;
					var copy = (BlockElement)lastBlock.Clone();
					// The block copy takes the text's OuterElement, and the authoring's parent is
					// set to the caller's parent before the block is added.
					copy.OuterElement = text.OuterElement;
					SetParent((XElement)parent);
					// ナビゲーション要素追加
					if (!naviConverter.AddBlockElement((BlockElement)SetElementID(copy), text, null, text.Url, text.TextID))
						return false;

					IsNaviElement = true;
				}
			
				// This fires for a page that differs from the last one handled and whose type has
				// SingleMultimediaElement or PageNumber set.
				if (0 < ((int)analyzer.Page.Type & (int)(MultimediaPageType.SingleMultimediaElement | MultimediaPageType.PageNumber))
					&& lastPage != analyzer.Page)
				{	// まだSectionのナビゲーション要素が追加されていなかったら
					// If no section entry exists yet, an empty SectionElement with null URL and
					// IDs is added first, so this page entry follows a section entry.
					if (!ExistSectionElement)
					{	if (!naviConverter.AddSectionElement((SectionElement)SetElementID(new SectionElement()), text, null, null, null))
							return false;
						ExistSectionElement = true;
					}

					lastPage = (SkippableElement)analyzer.Page;
					var copy = (SkippableElement)lastPage.Clone();
					copy.OuterElement = text.OuterElement;
					SetParent((XElement)parent);
					// ナビゲーション要素追加
					if (!naviConverter.AddSkippableElement((SkippableElement)SetElementID(copy), text, null, text.Url, text.TextID))
						return false;

					IsNaviElement = true;
				}

				// ナビゲーション要素で要素追加していない場合のみ、下記処理を行う
				if (!IsNaviElement)
				{	// まだsectionのナビゲーション要素が追加されていなかったら
					if(!ExistSectionElement)
					{	if (!naviConverter.AddSectionElement((SectionElement)SetElementID(new SectionElement()), text, null, null, null))
							return false;
						ExistSectionElement = true;
					}

					// 退避済みスキップがセットされていれば
					if (skippableBackup != null)
					{
						// 削除要素のダミー退避要素が設定されている場合
						if (dummySkippable)
						{	// 該当スキップ要素検索
							// When the held skippable is a dummy, a skippable from the analyzer
							// whose SyncID equals the text's is added instead, without new IDs,
							// and if none matches the held one is used below. Either way the text
							// only accompanies AddSkippableElement and is not added through the
							// sync converter.
							foreach (var skippableElement in analyzer.Skippables)
							{	// Idが一致する場合
								if (skippableElement.SyncID.Equals(text.SyncID))
								{	skippableElement.OuterElement = text.OuterElement;
									// スキップ要素を追加
									if (!naviConverter.AddSkippableElement((SkippableElement)skippableElement, text, null, text.Url, text.TextID))
										return false;
									// 退避スキップは追加済みなので、削除
									skippableBackup = null;
									break;
								}
							}
						}

						// ダミー退避要素が未設定あるいはIdが一致しない場合は先に退避してあった要素を使用する
						if (skippableBackup != null)
						{	skippableBackup.OuterElement = text.OuterElement;
							// スキップ要素を追加
							if (!naviConverter.AddSkippableElement((SkippableElement)SetElementID(skippableBackup), text, null, text.Url, text.TextID))
								return false;
							// 退避スキップは追加済みなので、削除
							skippableBackup = null;
						}
					}
					else if (!syncConverter.AddTextElement(parent, (TextElement)SetElementID(text), null, null, null))
						return false;
				}

				// Reset so the next element starts without the navigation flag.
				IsNaviElement = false;
			}
			else if (element is ImageElement)
			{	// 画像要素のCaptionID,AltIDをイベントで変換
				// There are up to three handler calls, each taking the new ID from index 0 and
				// leaving Url as it is: caption first if it is above the image, then AltID, then
				// caption if it is below. A null reply at any step returns true, skipping the
				// image and any later rewrites.
				if (GetXmlConvertInfo != null)
				{	var imageElement = (ImageElement)element;

					// CaptionIDが指定かつ、キャプションが上の場合
					if (imageElement.IsCaptionUpper && !string.IsNullOrEmpty(imageElement.CaptionID))
					{	var convertInfo = new[] { imageElement.Url, imageElement.CaptionID };
						// イベントリスナの実行を行う。
						var e = new SimpleEventArgs<string[]>(convertInfo);
						var ret = GetXmlConvertInfo(this, e);
						// retが存在する場合
						if (ret != null)
						{	((ImageElement)element).CaptionID = ((string[])ret)[0];
						}
						else
							return true;
					}

					// AltIDが指定されている場合
					if (!string.IsNullOrEmpty(imageElement.AltID))
					{	var convertInfo = new[] {((ImageElement)element).Url, ((ImageElement)element).AltID};
						if (convertInfo[1] != null)
						{	var e = new SimpleEventArgs<string[]>(convertInfo);
							var ret = GetXmlConvertInfo(this, e);
							if (ret != null)
							{	((ImageElement)element).AltID = ((string[])ret)[0];
							}
							else
								return true;
						}
					}

					// CaptionIDが指定かつ、キャプションが上ではない場合
					if (!imageElement.IsCaptionUpper && !string.IsNullOrEmpty(imageElement.CaptionID))
					{	var convertInfo = new[] { imageElement.Url, imageElement.CaptionID };
						{	var e = new SimpleEventArgs<string[]>(convertInfo);
							var ret = GetXmlConvertInfo(this, e);
							if (ret != null)
							{	((ImageElement)element).CaptionID = ((string[])ret)[0];
							}
							else
								return true;
						}
					}
				}
				// The image, with any rewritten IDs, is added by the base implementation.
				return base.AddSyncElement(parent, element);
			}
			else if (element is TableElement)
			{	
				// 表要素のCaptionIDをイベントで変換
				if (GetXmlConvertInfo != null && !string.IsNullOrEmpty(((TableElement)element).CaptionID))
				{	var convertInfo = new[] {((TableElement)element).Url, ((TableElement)element).CaptionID};
					var e = new SimpleEventArgs<string[]>(convertInfo);
					var ret = GetXmlConvertInfo(this, e);
					if (ret != null)
					{	((TableElement)element).CaptionID = ((string[])ret)[0];
					}
					else
						return true;
				}
				return base.AddSyncElement(parent, element);
			}
			else
				return base.AddSyncElement(parent, element);
			// Only the text branch reaches here, and it reports success after its navigation or
			// text add.
			return true;
		}

		/// <summary>
		/// プロジェクトにファイルをコピーします
		/// </summary>
		/// <param name="output">ファイルコピー先フォルダのフルパス</param>
		/// <returns>成功したかどうか</returns>
		protected override bool CopyFiles(string output)
		{
			// Nothing is copied into output, and this step always reports success.
			return true;
		}

		/// <summary>
		/// 親要素を設定します
		/// </summary>
		/// <param name="parent">親要素</param>
		protected virtual void SetParent(XElement parent)
		{
			((VelvevioXmlAuthoring) authoring).SetParent(parent);
		}

		#endregion
	}
}
