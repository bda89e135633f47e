/*
 * Builds a playback navigation model from an EPUB package document, its navigation document and
 * the media overlay (SMIL) files they reference. OpenNaviContent loads the package into opf, finds
 * the manifest item whose properties is "nav" and loads it into the base dom, then fills
 * navigation elements, content information and the sync file list in that order. Navigation
 * entries come from every li in the nav document, merged with skippable span keys gathered from
 * the spine's XHTML files and sorted by file and anchor. SetAnchorInfo links each entry to a SMIL
 * file and par id. SetSyncFiles then renames matching section IDs. A reader-writer lock guards the
 * shared lists and indices.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Velvevio.Utility.Convert;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;

using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Epub3
{
	/// <summary>
	/// EPUB3のナビゲーションファイルを解析するためのクラスです。
	/// </summary>
	public class Epub3NaviAnalyzer : AbstractNaviAnalyzer
	{
		/// <summary>
		/// Loaded once per OpenNaviContent. Metadata, manifest, spine and anchor resolution all
		/// read from it.
		/// </summary>
		protected IVelvevioAccess opf;		//opfファイル解析用DOM
		/// <summary>
		/// Reloaded for each block SetAnchorInfo resolves, so it holds the last SMIL file opened.
		/// </summary>
		protected IVelvevioAccess smil;		//smilファイル解析用DOM
		/// <summary>
		/// Scratch DOM that is reloaded for each spine file in CreateSkippableList and for each toc
		/// entry in ConvertElement.
		/// </summary>
		protected IVelvevioAccess xhtml;		//xhtmlファイル解析用DOM

		/// <summary>
		/// Keys have the form "fileNameWithoutExtension#spanId" and values are the span's class.
		/// The field stays null until CreateSkippableList gets a usable spine file list.
		/// </summary>
		protected StringDictionary skipDictionary;	//スキップ要素を格納するディクショナリ

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public Epub3NaviAnalyzer() : base()
		{
			// Filled by SetManifest with one combined path per manifest item.
			this.ContentFiles = new List<string>();
		}

		/// <summary>
		/// スキップ要素格納する文字列のディクショナリクラスのインスタンスを取得します。
		/// </summary>
		public StringDictionary SkipDictionary
		{
			get
			{
				// Null until the first open has built a dictionary.
				return skipDictionary;
			}
		}

		/// <summary>
		/// ナビゲーション用ファイルのパスを渡し、ナビゲーション用ファイルを解析して、クラスの持つデータを再設定します。
		/// スキップ要素を取得するため、データ再設定完了まで時間がかかります。
		/// </summary>
		/// <param name="naviPath">ナビゲーション用ファイルのパスを取得します。</param>
		/// <returns>解析に成功するとtrueを、失敗するとfalseを返します。</returns>
		public override bool OpenNaviContent(string naviPath)
		{
			// A write lock is needed because every shared list and both indices are rebuilt below.
			this.rwlock.EnterWriteLock();

			try
			{
				// The base close routine runs before any new document is loaded, and it runs again
				// in the catch block.
				this.CloseNaviContentCore();

				opf = this.CreateVelvevioDom(this.TypeName);
				// IsAnalyze is overwritten at each stage, and its final value is what the method
				// returns.
				this.IsAnalyze = opf.Load(naviPath);

				if (IsAnalyze)
				{
					//NAVファイルからNCXファイルのパスを取得
					string ncxPath = this.GetNcxPath(opf);

					// An empty path means no manifest item has properties "nav". In that case
					// nothing else is built and the result of loading the package is returned.
					if (!string.IsNullOrEmpty(ncxPath))
					{
						// The href is resolved against the package file. For example,
						// C:\book\OEBPS\content.opf with "nav.xhtml" gives
						// C:\book\OEBPS\nav.xhtml.
						Uri ncxUri = new Uri(new Uri(naviPath), ncxPath);
						// The nav document goes into the base dom field, which SetNaviElements,
						// ConvertElement and SetTitleAndAuthor read.
						dom = this.CreateVelvevioDom(this.TypeName);
						this.IsAnalyze = dom.Load(ncxUri.LocalPath);

						if (IsAnalyze)
						{
							this.naviElements.Clear();
							// SetNaviElements can clear IsAnalyze, and so can the SMIL loads in
							// SetAnchorInfo; that is why it is checked again.
							this.SetNaviElements();		//ナビゲーション要素のセット

							if (IsAnalyze)
							{
								this.ContentInfo.Clear();
								this.SetContentInfo();		//コンテンツ情報のセット

								this.syncFiles.Clear();
								// This must run after SetNaviElements, because it rewrites the
								// NaviID of sections already collected in both element lists.
								this.SetSyncFiles();		//同期情報ファイル群のセット

								// Index 0 is the Begin sentinel in naviElements and the leading
								// empty string in syncFiles.
								this.NaviIndex = 0;
								this.SyncIndex = 0;
							}
						}
					}
				}

				return this.IsAnalyze;
			}
			catch (Exception)
			{
				// The value returned is whatever IsAnalyze holds after the close routine runs.
				this.CloseNaviContentCore();

				//解析失敗時の処理
				return this.IsAnalyze;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// 指定された要素を返却します。
		/// </summary>
		/// <param name="type">取得する要素の種類を指定します。</param>
		/// <param name="id">取得する要素のIDを指定します。</param>
		/// <returns>指定された要素を返します。</returns>
		public override BaseElement[] GetElements(ElementType type, string id)
		{
			// Read lock only: lookups do not change the lists or indices.
			this.rwlock.EnterReadLock();

			try
			{
				if (IsAnalyze)
				{
					// None means match by ID alone, whatever the element's type.
					if (type == ElementType.None)
					{
						// IDs are compared case-insensitively. No match gives an empty array; null
						// is returned only when nothing has been analyzed.
						return naviAllElements.Where(el => (el.NaviID.Equals(id, StringComparison.OrdinalIgnoreCase))).ToArray();
					}

					// ElementType is tested as flags, so an element matches when it shares at
					// least one bit with the requested type.
					return naviAllElements.Where(el => 	((el.Type & type) > 0) &&
															(el.NaviID.Equals(id, StringComparison.OrdinalIgnoreCase))).ToArray();
				}

				return null;
			}
			finally
			{
				this.rwlock.ExitReadLock();
			}
		}

		/// <summary>
		/// 指定された要素を現在の要素とし、ナビゲーションファイルの現在の要素及び、
		/// 除法ファイルの現在のファイルを更新して、ディレクトリ内の指定した要素を
		/// 含むファイルに移動します。
		/// </summary>
		/// <param name="element">指定される要素を指定します。</param>
		/// <returns>処理を正常に終了するとtrueを、正常終了しないとfalseを返却します。</returns>
		public override bool SetCurrent(BaseElement element)
		{
			this.rwlock.EnterWriteLock();

			try
			{
				if (IsAnalyze)
				{
					switch (element.Type)
					{
						case ElementType.Begin:
							// Begin moves both indices to the leading sentinels.
							this.NaviIndex = 0;
							this.SyncIndex = 0;
							break;
						case ElementType.End:
							// End moves both indices to the trailing sentinels: BaseElement.End
							// and the final empty sync path.
							this.NaviIndex = naviElements.Count - 1;
							this.SyncIndex = syncFiles.Count - 1;
							break;
						default:
							// The lookup runs in naviAllElements, which also holds skippable
							// elements that never reach naviElements. This NaviID comparison is
							// case-sensitive.
							int arIdx = element == null ? 0 : this.naviAllElements.FindIndex(el => element.NaviID == el.NaviID);

							if (0 <= arIdx)
							{
								// Walks backward to the nearest Page or Section element. For
								// example, with [Section s1, Note n1, Note n2] and target n2, i
								// runs 2, 1, 0 and settles on s1. If that element is not in
								// naviElements, the walk keeps going back.
								for (int i = arIdx; 0 <= i; i--)
								{
									if ((naviAllElements[i].Type & (ElementType.Page | ElementType.Section)) > 0)
									{
										int arNaviIdx = this.naviElements.FindIndex(el => naviAllElements[i].NaviID == el.NaviID);

										if (0 <= arNaviIdx)
										{
											//ナビゲーションファイルのインデックスを更新
											this.NaviIndex = arNaviIdx;

											// Every non-sentinel entry in naviElements is treated
											// as a BlockElement here.
											string syncID = ((BlockElement)naviElements[this.NaviIndex]).SyncID;
											string path = ((BlockElement)naviElements[this.NaviIndex]).Url;

											// Moves forward over following entries that share the
											// same SyncID and Url, stopping before the End
											// sentinel. For example, if entries 3, 4 and 5 match
											// and entry 6 differs, NaviIndex ends at 5.
											for (int j = this.NaviIndex + 1; j < naviElements.Count - 1; j++)
											{
												string js = ((BlockElement)naviElements[j]).SyncID;
												string jp = ((BlockElement)naviElements[j]).Url;

												if (syncID.Equals(js) && path.Equals(jp))
												{
													this.NaviIndex = j;
												}
												else
												{
													break;
												}
											}

											//除法ファイルのインデックスを更新
											int arSyncFileIdx = this.syncFiles.FindIndex(str =>	{
																									// The first sync path that contains the Url as a
																									// substring wins. An empty Url would match the
																									// leading empty sentinel at index 0.
																									if (str.IndexOf(path) < 0)
																									{
																										return false;
																									}
																									else
																									{
																										return true;
																									}
																								}
																						);	//除法ファイルのIndex

											if (0 <= arSyncFileIdx)
											{
												this.SyncIndex = arSyncFileIdx;	//除法ファイルのIndexを更新
											}

											// True even when no sync file matched; in that case
											// SyncIndex keeps its old value.
											return true;
										}
									}
								}
							}
							// Reached when the element is absent, or when no Page or Section at or
							// before it appears in naviElements.
							return false;
					}

					// Only the Begin and End cases get here.
					return true;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// 引数に指定したパスを、群情報リストの中から検索し、見つけた場合、同期情報リストの、
		/// 現在のインデックスを更新します。
		/// </summary>
		/// <param name="path">群情報リスト内から検索するパスを指定します。</param>
		/// <returns>群情報リストからパスを検出した場合、もしくは、同期情報リストの現在のインデックスを更新した場合、trueを返却し、
		/// そうでない場合は、falseを返します。</returns>
		public virtual bool SetCurrentSyncPath(string path)
		{
			this.rwlock.EnterWriteLock();

			try
			{
				if (IsAnalyze == true)
				{
					// Uses the same first-substring-match rule as SetCurrent.
					int idx = this.syncFiles.FindIndex(data =>	{
																	if (data.IndexOf(path) < 0)
																	{
																		return false;
																	}
																	else
																	{
																		return true;
																	}
																}
														);

					if (0 <= idx)
					{
						this.SyncIndex = idx;
						return true;
					}
					else
					{
						return false;
					}
				}

				return false;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// 指定された要素の種類を返却します。
		/// </summary>
		/// <param name="className">種類を取得する要素の名前を指定します。</param>
		/// <returns>引数に指定された要素の種類を返却します。</returns>
		public ElementType GetSkippableTypeByClassName(string className)
		{
			// These class names are the values stored in skipDictionary and in SetCustomTest. An
			// empty or unknown name gives None, which callers treat as "not skippable".
			switch (className)
			{
				case "normal":
					return ElementType.PageNormal;
				case "front":
					return ElementType.PageFront;
				case "special":
					return ElementType.PageSpecial;
				case "index":
					return ElementType.LineNumber;
				case "note":
					return ElementType.Note;
				case "noteref":
					return ElementType.Noteref;
				case "annotation":
					return ElementType.Annotation;
				case "help":
					return ElementType.Prodnote;
				case "sidebar":
					return ElementType.Sidebar;
				default:
					return ElementType.None;
			}
		}

		/// <summary>
		/// IVelvevioAccess型のDOMクラスを生成して返却します。
		/// </summary>
		/// <returns>生成したIVelvevioAccess型のDOMクラスを返します。</returns>
		protected override IVelvevioAccess CreateVelvevioDom()
		{
			// Returns a new XmlAccessByLinq instance on each call.
			return new Velvevio.Utility.Content.Access.Xml.XmlAccessByLinq();
		}

		/// <summary>
		/// コンテンツ情報をセットします。
		/// </summary>
		protected override void SetContentInfo()
		{
			//基本情報のセット
			this.SetMetadata();

			//タイトルと著者のセット
			this.SetTitleAndAuthor();

			//カスタムテストのセット
			this.SetCustomTest();

			//マニフェスト情報のセット
			this.SetManifest();
		}

		/// <summary>
		/// カスタムテストのセットを行います。
		/// </summary>
		protected void SetCustomTest()
		{
			// Appends nine fixed entries, one per class name handled by
			// GetSkippableTypeByClassName. The three page kinds and line numbers default to
			// skipped; notes, note references, annotations, "help" and sidebars default to played.
			// All nine can be overridden. The list is not cleared here; OpenNaviContent clears
			// ContentInfo first.
			ContentInfo.SkippableData skipData = null;

			//テキストページ
			skipData = new ContentInfo.SkippableData();
			skipData.SkippableType = Content.Element.ElementType.Page;
			skipData.Value = "normal";
			skipData.IsSkip = true;
			skipData.IsOverride = true;
			this.ContentInfo.SkippableDataList.Add(skipData);

			//前付けページ
			skipData = new ContentInfo.SkippableData();
			skipData.SkippableType = Content.Element.ElementType.Page;
			skipData.Value = "front";
			skipData.IsSkip = true;
			skipData.IsOverride = true;
			this.ContentInfo.SkippableDataList.Add(skipData);

			//特殊ページ
			skipData = new ContentInfo.SkippableData();
			skipData.SkippableType = Content.Element.ElementType.Page;
			skipData.Value = "special";
			skipData.IsSkip = true;
			skipData.IsOverride = true;
			this.ContentInfo.SkippableDataList.Add(skipData);

			//行番号
			skipData = new ContentInfo.SkippableData();
			skipData.SkippableType = Content.Element.ElementType.LineNumber;
			skipData.Value = "index";
			skipData.IsSkip = true;
			skipData.IsOverride = true;
			this.ContentInfo.SkippableDataList.Add(skipData);

			//ノート
			skipData = new ContentInfo.SkippableData();
			skipData.SkippableType = Content.Element.ElementType.Note;
			skipData.Value = "note";
			skipData.IsSkip = false;
			skipData.IsOverride = true;
			this.ContentInfo.SkippableDataList.Add(skipData);

			//ノート参照
			skipData = new ContentInfo.SkippableData();
			skipData.SkippableType = Content.Element.ElementType.Noteref;
			skipData.Value = "noteref";
			skipData.IsSkip = false;
			skipData.IsOverride = true;
			this.ContentInfo.SkippableDataList.Add(skipData);

			//付属文書詳細記述の特別ケース
			skipData = new ContentInfo.SkippableData();
			skipData.SkippableType = Content.Element.ElementType.Annotation;
			skipData.Value = "annotation";
			skipData.IsSkip = false;
			skipData.IsOverride = true;
			this.ContentInfo.SkippableDataList.Add(skipData);

			//取扱い上の注意
			skipData = new ContentInfo.SkippableData();
			skipData.SkippableType = Content.Element.ElementType.Prodnote;
			skipData.Value = "help";
			skipData.IsSkip = false;
			skipData.IsOverride = true;
			this.ContentInfo.SkippableDataList.Add(skipData);

			//枠囲み資料
			skipData = new ContentInfo.SkippableData();
			skipData.SkippableType = Content.Element.ElementType.Sidebar;
			skipData.Value = "sidebar";
			skipData.IsSkip = false;
			skipData.IsOverride = true;
			this.ContentInfo.SkippableDataList.Add(skipData);
		}

		/// <summary>
		/// タイトルと著者をセットします。
		/// </summary>
		protected virtual void SetTitleAndAuthor()
		{
			// Index i pairs each nav element name with the ContentInfo target it fills.
			string[] docStr = { "docTitle", "docAuthor" };
			ContentInfo.DocData[] docData = { this.ContentInfo.DocTitle, this.ContentInfo.DocAuthor };

			for (int i = 0; i < docStr.Length; i++)
			{
				// Reads from the nav document (dom), not from the package, and uses only the first
				// match.
				object[] obj = dom.GetElements(docStr[i]);

				if (obj != null && (0 < obj.Count()))
				{
					// Children named "text" set the text, and children named "audio" set clip
					// times and path; other children are ignored.
					for (object oj = dom.GetFirstChildElement(obj[0]); oj != null; oj = dom.GetNextElement(oj))
					{
						string str = this.dom.GetName(oj);

						if (!string.IsNullOrEmpty(str))
						{
							switch (str)
							{
								case "text":
									docData[i].Text = this.dom.GetValue(oj);
									break;
								case "audio":
									//clipBeginから始まる秒数
									docData[i].AudioBegin = ConvertString.TimeToMills(this.dom.GetAttribute(oj, "clipBegin"));

									//clipEndから始まる秒数
									docData[i].AudioEnd = ConvertString.TimeToMills(this.dom.GetAttribute(oj, "clipEnd"));

									//smilファイルの相対パス
									string src = this.dom.GetAttribute(oj, "src");

									if (!string.IsNullOrEmpty(src))
									{
										// src is resolved against the nav document's path. An
										// audio child with no src clears AudioPath.
										docData[i].AudioPath = new Uri(new Uri(this.dom.Path), src).LocalPath;
									}
									else
									{
										docData[i].AudioPath = string.Empty;
									}
									break;
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// メタデータを取得するメソッドです。
		/// </summary>
		protected virtual void SetMetadata()
		{
			object[] objArray = null;

			// Exactly one metadata element is required; otherwise no metadata is set.
			objArray = this.opf.GetElements("metadata");

			if ((objArray != null) && (objArray.Length == 1))
			{
				object[] objMetaArray = null;

				// Only the first title, publisher and date are used, but every creator is added.
				objMetaArray = this.opf.GetChildElements(objArray[0], "title");
				if ((objMetaArray != null) && (objMetaArray.Length > 0))
				{
					this.ContentInfo.Title = this.opf.GetValue(objMetaArray[0]);
				}

				objMetaArray = this.opf.GetChildElements(objArray[0], "publisher");
				if ((objMetaArray != null) && (objMetaArray.Length > 0))
				{
					this.ContentInfo.Publisher = this.opf.GetValue(objMetaArray[0]);
				}

				objMetaArray = this.opf.GetChildElements(objArray[0], "date");
				if ((objMetaArray != null) && (objMetaArray.Length > 0))
				{
					this.ContentInfo.Date = this.opf.GetValue(objMetaArray[0]);
				}

				objMetaArray = this.opf.GetChildElements(objArray[0], "creator");
				if ((objMetaArray != null) && (objMetaArray.Length > 0))
				{
					foreach (object obj in objMetaArray)
					{
						this.ContentInfo.Creators.Add(this.opf.GetValue(obj));
					}
				}

				objMetaArray = this.opf.GetChildElements(objArray[0], "source");
				if ((objMetaArray != null) && (objMetaArray.Length > 0))
				{
					// Examines up to two siblings after the first source element. A meta sibling
					// with id "date" or "publisher" sets the source date or publisher, and the
					// second sibling overwrites the first.
					object objMeta1 = this.opf.GetNextElement(objMetaArray[0]);

					if ((objMeta1 != null) && (this.opf.GetName(objMeta1).Equals("meta")))
					{
						string metaId = this.opf.GetAttribute(objMeta1, "id");
						if (!string.IsNullOrEmpty(metaId))
						{
							if (metaId.Equals("date"))
							{
								this.ContentInfo.SourceDate = this.opf.GetValue(objMeta1);
							}
							if (metaId.Equals("publisher"))
							{
								this.ContentInfo.SourcePublisher = this.opf.GetValue(objMeta1);
							}
						}
					}

					object objMeta2 = this.opf.GetNextElement(objMeta1);

					if ((objMeta2 != null) && (this.opf.GetName(objMeta2).Equals("meta")))
					{
						string metaId = this.opf.GetAttribute(objMeta2, "id");
						if (!string.IsNullOrEmpty(metaId))
						{
							if (metaId.Equals("date"))
							{
								this.ContentInfo.SourceDate = this.opf.GetValue(objMeta2);
							}
							if (metaId.Equals("publisher"))
							{
								this.ContentInfo.SourcePublisher = this.opf.GetValue(objMeta2);
							}
						}
					}
				}

				// Only identifiers with a non-empty id attribute count. "urn:isbn:123" sets Isbn
				// to "123". Any other value has "urn:uuid:" removed where present and goes to
				// SetIdentifier. With several identifiers, the last one of each kind wins.
				objMetaArray = this.opf.GetChildElements(objArray[0], "identifier");
				if (objMetaArray != null && objMetaArray.Length > 0)
				{
					foreach (object obj in objMetaArray)
					{
						if (!string.IsNullOrEmpty(this.opf.GetAttribute(obj, "id")))
						{
							string strmeta = this.opf.GetValue(obj);

							if (strmeta.StartsWith("urn:isbn:"))
							{
								this.ContentInfo.Isbn = strmeta.Replace("urn:isbn:", string.Empty);
							}
							else
							{
								string uuid = strmeta.Replace("urn:uuid:", string.Empty);
								this.SetIdentifier(uuid);
							}
						}
					}
				}

				objMetaArray = this.opf.GetChildElements(objArray[0], "language");
				if ((objMetaArray != null) && (objMetaArray.Length > 0))
				{
					this.ContentInfo.Language = this.opf.GetValue(objMetaArray[0]);
				}

				// A media:duration without refines is treated as the book's total time: 0 ms gives
				// textNCX, and any other value gives textPartAudio. Durations that refine an
				// overlay are ignored. The same meta element is also checked for name="generator".
				objMetaArray = this.opf.GetChildElements(objArray[0], "meta");
				if (objMetaArray != null && objMetaArray.Length > 0)
				{
					foreach (object obj in objMetaArray)
					{
						string metaStr = this.opf.GetAttribute(obj, "property");

						if (metaStr.Equals("media:duration"))
						{
							if (string.IsNullOrEmpty(this.opf.GetAttribute(obj, "refines")))
							{
								long ms = ConvertString.TimeToMills(this.opf.GetValue(obj));

								if (0 == ms)
								{
									this.ContentInfo.MultimediaType = MultimediaType.textNCX;
								}
								else
								{
									this.ContentInfo.MultimediaType = MultimediaType.textPartAudio;
								}

								this.ContentInfo.TotalTime = ms;
							}
						}
						else if (metaStr.Equals("media:narrator"))
						{
							this.ContentInfo.Narrators.Add(this.opf.GetValue(obj));
						}

						if (this.opf.GetAttribute(obj, "name").Equals("generator"))
						{
							string generator = this.opf.GetAttribute(obj, "content");
							if (!string.IsNullOrEmpty(generator))
							{
								this.ContentInfo.Generator = generator;
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// マニフェェストをセットします。
		/// </summary>
		protected void SetManifest()
		{
			// Rebuilt from scratch. Each manifest item href is joined to the package file's
			// directory, and exactly one manifest element is required.
			this.ContentFiles.Clear();

			object[] objArray = null;
			objArray = this.opf.GetElements("manifest");

			object[] objItemArray = null;
			if (objArray != null && (1 == objArray.Length))
			{
				objItemArray = this.opf.GetChildElements(objArray[0], "item");
				if (objItemArray != null && (0 < objItemArray.Length))
				{
					foreach(object obj in objItemArray)
					{
						string href = this.opf.GetAttribute(obj, "href");
						string filePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.opf.Path), href);

						this.ContentFiles.Add(filePath);
					}
				}

			}
		}

		/// <summary>
		/// ナビゲーション情報をセットします。
		/// </summary>
		protected override void SetNaviElements()
		{
			// Takes every li in the nav document at any depth, whether it is under toc, page-list
			// or another list.
			object[] navi = dom.GetElements("li");	//liタグを取得
			object[] sortedNavi = null;	//ソートされたLiタグ

			// skipDictionary stays null only when the spine file list could not be built and no
			// earlier dictionary exists; analysis then fails.
			this.CreateSkippableList();
			if (null == skipDictionary)
			{
				IsAnalyze = false;
				return;
			}

			// li nodes and skip-key strings are merged into one list sorted by file, then anchor.
			sortedNavi = this.SortNaviElementsByContentID(navi, this.skipDictionary);

			this.naviAllElements.Clear();
			if (null != sortedNavi)
			{
				// Gives NaviIDs "nav00001", "nav00002" and so on; count advances only for accepted
				// elements.
				int count = 1;

				foreach (object oj in sortedNavi)
				{
					BaseElement element = this.ConvertElement(oj);

					// An element is kept only if it is a section, page or skippable and
					// SetAnchorInfo gave it a SyncID.
					if ((element != null) &&
						(0 < (element.Type & (ElementType.Section | ElementType.Page | ElementType.Skippable))) &&
						(false == string.IsNullOrEmpty(element.SyncID)))
					{
						element.NaviID = string.Format("nav{0,0:D5}", count++);

						// Pages and skippables reach naviElements only as front, normal or special
						// pages; notes and similar elements live only in naviAllElements. Sections
						// go into both lists.
						if (0 < (element.Type & (ElementType.Page | ElementType.Skippable)))
						{
							if (0 < (element.Type & (ElementType.PageFront | ElementType.PageNormal | ElementType.PageSpecial)))
							{
								this.naviElements.Add(element);
							}
						}
						else
						{
							this.naviElements.Add(element);
						}
						this.naviAllElements.Add(element);
					}
				}
			}

			// With these sentinels, real entries occupy indices 1 to Count-2, and Count is at
			// least 2.
			naviElements.Insert(0, BaseElement.Begin);
			naviElements.Add(BaseElement.End);
		}

		/// <summary>
		/// 同期情報を持ったファイル群をセットします。
		/// </summary>
		protected override void SetSyncFiles()
		{
			// Walks spine itemrefs in order and adds the SMIL path of each one that has a
			// media-overlay.
			object[] spine = opf.GetElements("spine");

			if (spine != null && 0 < spine.Count())
			{
				object oj = opf.GetFirstChildElement(spine[0]);

				while (oj != null)
				{
					if (opf.GetName(oj).Equals("itemref", StringComparison.OrdinalIgnoreCase))
					{
						string idref = opf.GetAttribute(oj, "idref");
						if (!string.IsNullOrEmpty(idref))
						{
							// idref
							object item = opf.GetElement(idref);
							// media-overray
							string mediaOverray = opf.GetAttribute(item, "media-overlay");
							if (!string.IsNullOrEmpty(mediaOverray))
							{
								object overlayItem = opf.GetElement(mediaOverray);
								// smilpath
								if (opf.GetName(overlayItem).Equals("item", StringComparison.OrdinalIgnoreCase))
								{
									string href = opf.GetAttribute(overlayItem, "href");
									if (!string.IsNullOrEmpty(href))
									{
										Uri temp = new Uri(new Uri(opf.Path), href);
										syncFiles.Add(temp.LocalPath);

										foreach (BaseElement el in naviElements)
										{
											// Exact equality, so only plain sections match; the
											// Begin and End sentinels are skipped. A section whose
											// Url is this SMIL path gets the spine idref as its
											// NaviID, replacing "navNNNNN".
											if (el.Type == ElementType.Section)
											{
												if (((SectionElement)el).Url.Equals(temp.LocalPath))
												{
													el.NaviID = idref;
												}
											}
										}

										foreach (BaseElement el in naviAllElements)
										{
											if (el.Type == ElementType.Section)
											{
												if (((SectionElement)el).Url.Equals(temp.LocalPath))
												{
													el.NaviID = idref;
												}
											}
										}

									}
								}
							}
						}
					}

					oj = opf.GetNextElement(oj);
				}

			}

			// Empty-string sentinels mirror the Begin and End entries in naviElements, so both
			// lists share index 0 and a last-index convention.
			syncFiles.Insert(0, string.Empty);
			syncFiles.Add(string.Empty);
		}

		/// <summary>
		/// NCXファイルのパスを取得するメソッドです。
		/// </summary>
		/// <param name="opfDom">NAVファイルのDOMクラス上のオブジェクトを指定します。</param>
		/// <returns>NCXファイルのパスを返します。</returns>
		protected string GetNcxPath(IVelvevioAccess opfDom)
		{
			// Uses the first manifest and returns the first item whose properties equals "nav"
			// exactly. A multi-word properties value does not match.
			object[] objArray = opfDom.GetElements("manifest");

			if ((objArray != null) && (0 < objArray.Count()))
			{
				for (object obj = opfDom.GetFirstChildElement(objArray[0]); obj != null; obj = opfDom.GetNextElement(obj))
				{
					if (opfDom.GetName(obj).Equals("item") && opfDom.GetAttribute(obj, "properties").Equals("nav"))
					{
						return opfDom.GetAttribute(obj, "href");
					}
				}
			}

			return string.Empty;
		}
		
		/// <summary>
		/// コンテンツを再生可能かどうかによって並び替えするメソッドです。
		/// </summary>
		/// <param name="navigation">ナビゲーションファイル上の要素</param>
		/// <param name="skipDic">スキップ情報のディクショナリ</param>
		/// <returns>並び替えた要素の配列を返します。</returns>
		protected object[] SortNaviElementsByContentID(object[] navigation, StringDictionary skipDic)
		{
			// The list mixes li nodes from the nav DOM with string skip keys of the form
			// "file#id".
			List<object> list = new List<object>();
			list.AddRange(navigation); // Listに変換

			//スキップ情報リストを走査し、並び替えが可能の場合は、naviのObjectのリストに加える
			if (skipDic != null && 0 < skipDic.Count)
			{
				string[] strings = new string[skipDic.Count];
				skipDic.Keys.CopyTo(strings, 0);
				for (int i = 0; i < skipDic.Count; i++)
				{
					// Keys whose class is normal, front or special are left out of the merge.
					if (skipDic[strings[i]] != "normal" && skipDic[strings[i]] != "front" && skipDic[strings[i]] != "special")
					{
						list.Add(strings[i]);
					}
				}
			}

			// Skip keys get ".xhtml" appended so they compare with li hrefs. Each li must have
			// exactly one direct a child; otherwise the comparer throws, List.Sort wraps that in
			// InvalidOperationException, and OpenNaviContent's catch handles it. Example:
			// "chap1.xhtml" against "chap1#p3" gives ["chap1.xhtml"] and ["chap1.xhtml","p3"]; the
			// file names match, so the shorter array (no anchor) sorts first. Anchors compare as
			// strings, so "p10" sorts before "p9".
			list.Sort(delegate(object x, object y)
			{
				string[] xArray;
				string[] yArray;

				if (x is string)
				{
					xArray = ((string)x).Split('#');
					xArray[0] += ".xhtml"; // スキップ要素のSplitを配列へ変換
				}
				else
				{
					object[] a = dom.GetChildElements(x, "a");
					if (a == null || a.Count() != 1)
					{
						throw new ArgumentException();
					}
					xArray = dom.GetAttribute(a[0], "href").Split('#');
				}// liタグのhref属性のSplit

				if (y is string)
				{
					yArray = ((string)y).Split('#');
					yArray[0] += ".xhtml"; // スキップ要素のSplitを配列へ変換
				}
				else
				{
					object[] a = dom.GetChildElements(y, "a");
					if (a == null || a.Count() != 1)
					{
						throw new ArgumentException();
					}
					yArray = dom.GetAttribute(a[0], "href").Split('#');
				}// liタグのhref属性目のSplit

				// xのファイル名とyのファイル名の比較
				int result = string.Compare(xArray[0], yArray[0]);

				// ファイル名が同じ場合
				if (result == 0)
				{
					// アンカーのみで比較
					if (xArray.Length < yArray.Length)
					{
						result = -1;
					}
					else if (xArray.Length > yArray.Length)
					{
						result = 1;
					}
					else if (xArray.Length == 2 && yArray.Length == 2)
					{
						result = string.Compare(xArray[1], yArray[1]);
					}
					else
					{
						result = 0;
					}
				}

				return result;
			}
			);

			return list.ToArray();
		}

		/// <summary>
		/// 有効なノード要素かどうかを判定し、有効な場合はBaseElement型を継承した型へ変換するメソッドです。変換できない場合は不正なBaseElement型の要素を返却します。
		/// </summary>
		/// <param name="obj">要素格納用オブジェクトを指定します。</param>
		/// <returns>要素格納用のオブジェクトを、BaseElement型オブジェクトへ変換して返却します。</returns>
		protected override BaseElement ConvertElement(object obj)
		{
			//新たなインスタンスを定義する
			if (obj is string) // 要素がスキップ要素の時
			{
				// SkippableElement型を宣言
				SkippableElement skip = new SkippableElement(this.GetSkippableType(obj));

				// アンカーへ埋め込む処理を行う
				return SetAnchorInfo(obj, skip);
			}

			// Starting NaviID, taken from the li's id. SetAnchorInfo, SetNaviElements and
			// SetSyncFiles may later replace it.
			string naviID = dom.GetAttribute(obj, "id");
			object[] anchor = null;
			object singleSect = null;

			// エレメントがリスト型(liタグ)の場合、セクション要素を返却する
			if (dom.GetName(obj).ToLower() == "li")
			{
				SectionElement sect = new SectionElement();

				// Counts li/ol nesting. An li in an ol in an li in an ol gets Level 2, and the
				// loop leaves parent on the first ancestor outside that chain.
				sect.Level = 1;
				object parent = dom.GetParentElement(obj);
				if (parent != null && dom.GetName(parent).Equals("ol", StringComparison.OrdinalIgnoreCase))
				{
					parent = dom.GetParentElement(parent);
					while (parent != null && dom.GetName(parent).Equals("li", StringComparison.OrdinalIgnoreCase))
					{
						sect.Level++;

						parent = dom.GetParentElement(parent);
						if (parent != null && dom.GetName(parent).Equals("ol", StringComparison.OrdinalIgnoreCase))
						{
							parent = dom.GetParentElement(parent);
						}
					}
				}

				// The type attribute of that outer ancestor decides whether the li is a
				// table-of-contents entry or a page-list entry.
				switch (dom.GetAttribute(parent, "type"))
				{
					// 目次
					case "toc":
						// Uses every a child: its text with newlines removed becomes the value,
						// and its href without the fragment names the XHTML file loaded to find
						// the writing direction.
						singleSect = dom.GetFirstChildElement(obj);

						while(singleSect != null)
						{
							string name = this.dom.GetName(singleSect);
							if (!string.IsNullOrEmpty(name))
							{
								if (name.Equals("a", StringComparison.OrdinalIgnoreCase))
								{
									string value = this.dom.GetValue(singleSect);
									if (!string.IsNullOrEmpty(value))
									{
										value = value.Replace("\n", string.Empty);
									}
									sect.Value = value;

									string urlStr = this.dom.GetAttribute(singleSect, "href");
									if (0 <= urlStr.IndexOf('#'))
									{
										urlStr = urlStr.Substring(0, urlStr.IndexOf('#'));
									}

									// Resolved against the nav document's path.
									string url = new Uri(new Uri(this.dom.Path), urlStr).LocalPath;

									xhtml = this.CreateVelvevioDom(this.TypeName);
									xhtml.Load(url);

									//メタクラス上にVerticalWriteの情報を見つけられなかった場合
									bool getVertical = false;

									// A link with class "vertical" or "horizontal" decides first.
									// Otherwise the first section with dir "rtl" or "ltr" decides,
									// and if neither is found VerticalWrite is left as it was.
									foreach (object metaObj in xhtml.GetElements("link"))
									{
										string clz = xhtml.GetAttribute(metaObj, "class");

										if (clz.Equals("vertical"))
										{
											sect.VerticalWrite = true;
											getVertical = true;
											break;
										}

										if (clz.Equals("horizontal"))
										{
											sect.VerticalWrite = false;
											getVertical = true;
											break;
										}
									}

									if (!getVertical)//図書館では、ここに来る
									{
										foreach (object secObj in xhtml.GetElements("section"))
										{
											string dir = xhtml.GetAttribute(secObj, "dir");

											if (dir.Equals("rtl"))
											{
												sect.VerticalWrite = true;
												break;
											}

											if (dir.Equals("ltr"))
											{
												sect.VerticalWrite = false;
												break;
											}
										}
									}
								}
							}

							singleSect = dom.GetNextElement(singleSect);
						}

						sect.NaviID = naviID;

						return SetAnchorInfo(obj, sect);

					// ページ一覧
					case "page-list":

						// Looks up the li's href in skipDictionary. A type of None falls through
						// to a plain BaseElement.
						ElementType tempType = this.GetSkippableType(obj);

						if (ElementType.None != tempType)
						{
							SkippableElement skippableElement = new SkippableElement(tempType);	//SkippableElementクラスのインスタンスを定義する

							anchor = dom.GetChildElements(obj, "a");

							if (anchor != null && 0 < anchor.Count())
							{
								skippableElement.Value = dom.GetValue(anchor[0]);
							}

							skippableElement.NaviID = naviID;

							return SetAnchorInfo(obj, skippableElement);
						}

						break;
				}
			}

			// BaseElement型を宣言
			return new BaseElement();
		}

		/// <summary>
		/// ブロック要素にアンカーの情報を埋め込み、返却するメソッドです。
		/// </summary>
		/// <param name="obj">anchor要素が埋め込まれたliタグ要素。</param>
		/// <param name="block">ブロック要素を指定します。</param>
		/// <returns>ブロック要素に、アンカー情報を埋め込んだ要素を返却します。</returns>
		protected virtual BaseElement SetAnchorInfo(object obj, BlockElement block)
		{
			// Only the first manifest element is searched below.
			object[] items = opf.GetElements("manifest");	//opfファイルのitem
			object oj;	//anchor要素上の要素

			if (obj is string)
			{
				// A string key has a non-empty fileStr because ".xhtml" is appended, so the loop
				// body runs once and returns.
				oj = obj as string; //if式でstringにキャストしている時点でnullもありえない
			}
			else
			{
				oj = dom.GetFirstChildElement(obj); //スキップ要素以外
			}

			while (oj != null)
			{
				string fileStr; //ファイル名を格納する変数
				string idStr;	//ID名を格納する変数

				if (obj is string)
				{
					// "chap1#s12" gives fileStr "chap1.xhtml" and idStr "s12".
					fileStr = (obj as string).Split('#').First() + ".xhtml"; // スキップ要素のSplitを配列へ変換し、XHTMLのファイル名を格納
					idStr = (obj as string).Split('#').Last();	//後ろの要素を格納
				}
				else
				{
					fileStr = dom.GetAttribute(oj, "href");	//要素から、hrefに格納されているパス名を取得
					idStr = fileStr.Split('#').Last();
					fileStr = fileStr.Split('#').First();
				}

				// For an li, the first child with a non-empty href decides the result; children
				// without one are skipped.
				if (!string.IsNullOrEmpty(fileStr)) // hrefが存在している場合
				{
					// itemが存在する場合
					if (items != null && 0 < items.Count())
					{
						for (object oItem = this.opf.GetFirstChildElement(items[0]); oItem != null; oItem = this.opf.GetNextElement(oItem))
						{
							string itemStr = opf.GetAttribute(oItem, "href");

							// Manifest items are matched on the last path segment only, so folders
							// in the href are ignored.
							if (!string.IsNullOrEmpty(itemStr) && (itemStr.Split('/').Last() == fileStr))
							{
								// mediaアクセスを取得
								string mediaStr = opf.GetAttribute(oItem, "media-overlay");

								//item内に、media属性が存在している場合
								if (!string.IsNullOrEmpty(mediaStr))
								{
									// mediaのidにあたるアイテムを検索
									object mediaItem = this.opf.GetElement(mediaStr);

									// エレメントがitem要素で
									if (this.opf.GetName(mediaItem).Equals("item", StringComparison.OrdinalIgnoreCase))
									{
										// 検索した要素に含まれるhref属性を取得し、パスを整形
										string item = opf.GetAttribute(mediaItem, "href").Split('/').Last();

										// パスが存在する場合
										if (!string.IsNullOrEmpty(item))
										{
											// The SMIL href is cut to its file name and resolved
											// against the nav document's directory, not the
											// package's.
											block.Url = (new Uri((new Uri(this.dom.Path)), item)).LocalPath;

											//子ノードがある場合ハイパーリンク先を探索する
											this.smil = this.CreateVelvevioDom(this.TypeName);
											// IsAnalyze takes this load result. The value left by
											// the last call is what OpenNaviContent checks after
											// SetNaviElements.
											this.IsAnalyze = this.smil.Load(block.Url);

											// 子ノードが存在する場合パスを取得する
											object[] temp = this.smil.GetElements("par");
											if (temp != null && 0 < temp.Count())
											{
												// SyncIDを格納するための変数
												string smilSyncID = string.Empty;

												// With no fragment, the block is tied to the SMIL
												// file's first par.
												if (fileStr.Equals(idStr))
												{
													smilSyncID = smil.GetAttribute(temp[0], "id");
													block.SyncID = smilSyncID;

													return block;
												}
												else // 例) fileStr : page1_float.xhtml, idStr : 01_01_p_0002
												{
													// 子ノードが存在する場合パスを取得する
													object[] smilText = smil.GetElements("text");//smilファイルのファイル名を取得する

													// Pairs the i-th text element with the i-th par
													// element by position, and matches the fragment
													// after '#' in the text's src.
													for (int i = 0; i < smilText.Count(); i++)
													{
														if (smil.GetAttribute(smilText[i], "src").Split('#').Last() == idStr)	// textのおしりのパスを取得
														{
															smilSyncID = this.smil.GetAttribute(temp[i], "id");
															block.SyncID = smilSyncID;
															// NaviID becomes the manifest id of the XHTML item.
															block.NaviID = this.opf.GetAttribute(oItem, "id");

															return block;
														}
													}
												}

											}
										}
									}
								}
								else
								{
									// An item without a media-overlay gives the block no Url or
									// SyncID.
									return block;
								}
							}
						}
					}

					// Reached when no manifest item or SMIL text matched, so the block keeps
					// whatever was set before.
					return block;
				}
				else // hrefが存在しない場合
				{
					if (obj is string)
					{
						return block;
					}
				}

				//次の子ノードを探索
				oj = dom.GetNextElement(oj);
			}

			return block;
		}

		/// <summary>
		/// スキップ要素かどうか判別し、種類を返却するメソッドです。
		/// </summary>
		/// <param name="obj">判別する要素のオブジェクトを指定します。</param>
		/// <returns>スキップ要素かどうか判別し、種類を返却します。</returns>
		protected ElementType GetSkippableType(object obj)
		{
			string className = string.Empty;
			// Default key used when the li has no anchor or href.
			string strNaviId = "normal";	//スキップ要素の種別（normal, index, front, special, note, noteref, annotation, help, sidebar）

			//オブジェクトがstring型の時は、nSkippableには指定したオブジェクトと等しい
			if (obj is string)
			{
				strNaviId = (string)obj;
			}
			else
			{
				object[] anchors = dom.GetChildElements(obj, "a");
				if(anchors != null && anchors.Count() > 0)
				{
					string href = dom.GetAttribute(anchors[0], "href");
					if (!string.IsNullOrEmpty(href))
					{
						strNaviId = href.Replace(".xhtml", string.Empty);
					}
				}
			}

			//strNaviIdが、ディクショナリ内に存在した場合
			if (this.SkipDictionary.ContainsKey(strNaviId))
			{
				// An absent key leaves className empty, which maps to None.
				className = this.skipDictionary[strNaviId];	//スキップ要素種別を格納
			}

			return GetSkippableTypeByClassName(className);
		}

		/// <summary>
		/// スキップ要素のディクショナリを生成します。
		/// </summary>
		protected virtual void CreateSkippableList()
		{
			// A null list leaves any existing dictionary untouched.
			List<string> array = GetTextfilePathList();

			if (null != array)
			{
				if (null == this.skipDictionary)
				{
					this.skipDictionary = new StringDictionary();
				}
				else
				{
					skipDictionary.Clear();
				}

				foreach (string path in array)
				{
					xhtml = CreateVelvevioDom(TypeName);

					if (xhtml.Load(path))
					{
						object[] spans = xhtml.GetElements("span");

						if (null != spans)
						{
							foreach (object el in spans)
							{
								// Only spans with a non-empty type attribute are recorded.
								if (!string.IsNullOrEmpty(xhtml.GetAttribute(el, "type")))
								{
									string key = string.Format("{0}#{1}", System.IO.Path.GetFileNameWithoutExtension(path), xhtml.GetAttribute(el, "id"));
									// StringDictionary compares keys case-insensitively and
									// enumerates them in lower case. A repeated key makes Add
									// throw, and the catch in OpenNaviContent handles it.
									skipDictionary.Add(key, xhtml.GetAttribute(el, "class"));
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// テキストファイルのパスを格納したリストを返すメソッドです。
		/// </summary>
		/// <returns>テキストファイルのパスを格納したリストを返します。</returns>
		protected virtual List<string> GetTextfilePathList()
		{
			try
			{
				// First throws when there is no spine or manifest; the catch then returns null.
				object spine = opf.GetElements("spine").First();	//opfファイルのspine要素を取得する
				object[] itemref = opf.GetChildElements(spine, "itemref");	//spineの子要素キーから、item要素を探索し取得

				object manifest = opf.GetElements("manifest").First();	//opfファイルのmanifest要素を取得する
				object[] items = opf.GetChildElements(manifest, "item");	//manifestの子要素キーから、item要素を探索し取得

				// エレメントが存在する場合
				if (itemref.Count() > 0)
				{
					List<string> array = new List<string>(itemref.Count());	//itemのパスを格納する配列

					//---アイテムのリファレンスから、UIDのリストを作成する---//
					foreach (object item in itemref)
					{
						// Attributes are read through dom, and paths are resolved against the nav
						// document's directory using the file name only.
						string uid = dom.GetAttribute(item, "idref");

						// manifestのitemの子要素からIDが一致する要素を探索
						foreach (object innner in items)
						{
							if (dom.GetAttribute(innner, "id") == uid)
							{
								string str = dom.GetAttribute(innner, "href").Split('/').Last();	//アイテムのパス名

								// コントロールファイルのパスを決定
								string path = new Uri(new Uri(dom.Path), str).LocalPath;
								array.Add(path);

								break;
							}
						}
					}

					// A list is returned only when every itemref found its manifest item;
					// otherwise the result is null.
					if (array.Count == itemref.Count())
					{
						return array;
					}
				}
			}
			catch (Exception)
			{
				return null;
			}

			return null;
		}

		/// <summary>
		/// オーディオ情報をセットします
		/// </summary>
		/// <param name="obj">オーディオ情報格納オブジェクト</param>
		/// <param name="blockElement">情報セット先のブロック要素</param>
		private void SetAudioInfo(object obj, Content.Element.BlockElement blockElement)
		{
			// ファイルパスには拡張子が.mp3のファイルが指定されているにも関わらず、
			// 実際には.wavファイルが出力されていたため、それに対処する。
			string wavPath = dom.GetAttribute(obj, "src");
			// Besides the extension swap, GetFileNameWithoutExtension drops any folder. For
			// example, "audio/a.mp3" becomes "a.wav", resolved against dom.Path.
			if (!string.IsNullOrEmpty(wavPath))
			{
				if (System.IO.Path.GetExtension(wavPath).Equals(".mp3", StringComparison.OrdinalIgnoreCase))
				{//.mp3から.wavに拡張子置き換えする。
					wavPath = System.IO.Path.GetFileNameWithoutExtension(wavPath) + ".wav";
				}
				blockElement.AudioPath = (new Uri((new Uri(dom.Path)), wavPath)).LocalPath;
			}

			// clipbeginから始まる秒数
			// どうやら属性名が「clip-begin」とされる場合と「clipbegin」とされる場合があるようなので、以下のコードでそれを吸収する。
			string temp = dom.GetAttribute(obj, "clip-begin");
			if (string.IsNullOrEmpty(temp))
			{
				temp = dom.GetAttribute(obj, "clipbegin");
			}
			// If neither attribute spelling is present, AudioBegin is left unchanged; AudioEnd
			// below works the same way.
			if (!string.IsNullOrEmpty(temp))
			{
				blockElement.AudioBegin = ConvertString.TimeToMills(temp);
			}

			// clipendから始まる秒数
			// どうやら属性名が「clip-end」とされる場合と「clipend」とされる場合があるようなので、以下のコードでそれを吸収する。
			temp = dom.GetAttribute(obj, "clip-end");
			if (string.IsNullOrEmpty(temp))
			{
				temp = dom.GetAttribute(obj, "clipend");
			}
			if (!string.IsNullOrEmpty(temp))
			{
				blockElement.AudioEnd = ConvertString.TimeToMills(temp);
			}
		}
	}
}
