/*
 * Serves project content stored in a SQL Server database through LINQ to SQL, exposing rows as
 * XML-like elements with string attributes. Load finds or creates one project row and caches it in
 * Project; most queries filter on Project.projectid, so Load must succeed before the getters are
 * used, and Close drops it. Each call opens its own ProjectDataContext on databasePath under a
 * shared ReaderWriterLockSlim: the write lock for Load and Close, the read lock for the getters.
 * GetElements maps type-name constants to phraseorder-sorted queries, GetAttribute maps row types
 * to attribute readers, and helper pairs split and rebuild marker-packed comment fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Transactions;
using System.Data;
using System.Data.SqlClient;
using System.Data.Linq;
using Velvevio.Utility.Content.DB.SqlServer.Express;

namespace Velvevio.Utility.Content.Access.DB.Express
{
	/// <summary>
	/// SQLServerコンテンツ情報のアクセスクラス
	/// </summary>
	public class DBAccess : IVelvevioAccess
	{
		#region 定数

		#region XML要素属性名
		/// <summary>プロジェクトを表現する属性値</summary>
		public const string TypeProject = "project";
		/// <summary>プロジェクト基本情報を表現する属性値</summary>
		public const string TypeInfo = "meta";
		/// <summary>節を表現する属性値</summary>
		public const string TypeSection = "section";
		/// <summary>読飛ばしを表現する属性値</summary>
		public const string TypeSkippable = "skippable";
		/// <summary>ブロックを表現する属性値</summary>
		public const string TypeBlock = "group";
		/// <summary>文を表現する属性値</summary>
		public const string TypeSentence = "sentence";
		/// <summary>音声ファイル情報を表現する属性値</summary>
		public const string TypeAudio = "audio";
		/// <summary>指定した節内の音声情報を表現する属性値</summary>
		public const string TypeSecAudio = "secaudio";
		/// <summary>文章内ナビゲーションを表現する属性値</summary>
		public const string TypeNavigation = "navigation";
		/// <summary>音声情報を表現する属性値</summary>
		public const string TypePhrase = "phrase";
		/// <summary>指定した節内の音声情報を表現する属性値</summary>
		public const string TypeSecPhrase = "secphrase";
		/// <summary>通常ページを表現する属性値</summary>
		public const string TypePageNormal = "page-normal";
		/// <summary>見開きページを表現する属性値</summary>
		public const string TypePageFront = "page-front";
		/// <summary>特殊ページを表現する属性値</summary>
		public const string TypePageSpecial = "page-special";
		/// <summary>追加情報を表現する属性値</summary>
		public const string TypeAnnotation = "annotation";
		/// <summary>行番号を表現する属性値</summary>
		public const string TypeLinenumber = "linenumber";
		/// <summary>脚注情報を表現する属性値</summary>
		public const string TypeNote = "note";
		/// <summary>脚注参照を表現する属性値</summary>
		public const string TypeNoteref = "noteref";
		/// <summary>製作者用備考を表現する属性値</summary>
		public const string TypeProdnote = "prodnote";
		/// <summary>サイドバーを表現する属性値</summary>
		public const string TypeSidebar = "sidebar";
		/// <summary>テキスト読み上げSAPIを使用したフレーズ属性値</summary>
		public const short TypeTtsSapi = 8;
		/// <summary>SAPIのゆっくり読みの指定情報分割文字 </summary>
		public const string TypeSapiVoiceSplit = "<sapivoice>";
		/// <summary>作業再開情報の指定情報分割文字 </summary>
		public const string TypeResumeIDSplit = "<resumeid>";
		/// <summary>作業再開情報の指定情報分割文字 </summary>
		public const string TypeResumeLastPhraseIDSplit = "<resumelastphraseid>";

		/// <summary>DAISYのタイトルを表現するメタ情報に使用される属性値</summary>
		public const string MetaTitle = "velvevio:title";
		/// <summary>DAISYのオーサーを表現するメタ情報に使用される属性値</summary>
		public const string MetaCreator = "velvevio:creator";
		/// <summary>DAISYのパブリッシャを表現するメタ情報に使用される属性値</summary>
		public const string MetaPublisher = "velvevio:publisher";
		/// <summary>DAISYの最終更新日を表現するメタ情報に使用される属性値</summary>
		public const string MetaDate = "velvevio:date";
		/// <summary>DAISYの音源元パブリッシャを表現するメタ情報に使用される属性値</summary>
		public const string MetaSourcePublisher = "velvevio:sourcepublisher";
		/// <summary>DAISYの音源元音源記録日を表現するメタ情報に使用される属性値</summary>
		public const string MetaSourceDate = "velvevio:sourcedate";
		/// <summary>DAISYのISBNを表現するメタ情報に使用される属性値</summary>
		public const string MetaIsbn = "velvevio:isbn";
		/// <summary>イヤホンガイド利用者の言語設定を表現するメタ情報に使用される属性値</summary>
		public const string MetaLanguage = "velvevio:language";
		/// <summary>文書テキスト情報のContentIDが格納されてるメタ情報に使用される属性値</summary>
		public const string MetaContentID = "velvevio:contentid";
		/// <summary>TextRubyのContentIDが格納されてるメタ情報に使用される属性値</summary>
		public const string MetaContentIDTextRuby = "velvevio:contentidtextruby";
		/// <summary>AllRubyのContentIDが格納されてるメタ情報に使用される属性値</summary>
		public const string MetaContentIDAllRuby = "velvevio:contentidallruby";
		/// <summary>編集言語 </summary>
		public const string MetaEditLanguage = "velvevio:EditLanguage";
		/// <summary>読み手情報のリストを格納してるメタ情報に使用される属性値</summary>
		public const string MetaNarrators = "velvevio:narrators";

		/// <summary>フレーズIDを表現する属性名</summary>
		public const string AttrPhrid = "phraseid";
		/// <summary>節IDを表現する属性名</summary>
		public const string AttrSecid = "sectionid";
		/// <summary>ナビゲーションのマーク非表示/表示を表現する属性名</summary>
		public const string AttrMark = "mark";
		/// <summary>SoundCollectorによる節に対する編集工程に応じたコメント情報を表現する属性名</summary>
		public const string AttrSecComment = "sectioncomment";
		/// <summary>SoundCollectorのUser Comment情報を表現する属性名</summary>
		public const string AttrComment = "comment";
		/// <summary> SAPIのゆっくり読み情報を表現する属性名</summary>
		public const string AttrSapiVoice = "sapivoice";
		/// <summary>テキスト情報のファイル名を表現する属性名</summary>
		public const string AttrTextPath = "textpath";
		/// <summary>テキスト情報のファイル名に対するIDを表現する属性名</summary>
		public const string AttrTextid = "textid";
		/// <summary>読飛ばしのContentID属性値を表現する属性名</summary>
		public const string AttrValue = "value";
		/// <summary>読み手情報による音声合成速度変更情報を表現する属性名</summary>
		public const string AttrTtsType = "ttstype";
		/// <summary>種別情報を表現する属性名</summary>
		public const string AttrType = "type";
		/// <summary>読飛ばしの種類情報を表現する属性名</summary>
		public const string AttrSkippableType = "skippabletype";
		/// <summary>自動ページ更新情報を表現する属性名</summary>
		public const string AttrAutoPage = "autopage";
		/// <summary>メタ情報の名称情報を表現する属性名</summary>
		public const string AttrName = "name";
		/// <summary>メタ情報の音声属性のContentID情報を表現する属性名</summary>
		public const string AttrContent = "content";
		/// <summary>メタ情報の種類情報を表現する属性名</summary>
		public const string AttrScheme = "scheme";
		/// <summary>節の階層レベル情報を表現する属性名</summary>
		public const string AttrLevel = "level";
		/// <summary>節のContentID情報を表現する属性名</summary>
		public const string AttrCaption = "caption";      
		/// <summary>音声情報の音声ファイル名情報を表現する属性名 </summary>
		public const string AttrAudiopath = "audiopath";
		/// <summary>音声情報のオフセット情報を表現する属性名 </summary>
		public const string AttrTimeoffset = "timeoffset";
		/// <summary>音声情報の長さ情報を表現する属性名</summary>
		public const string AttrLength = "length";
		/// <summary>音声情報の文章連動種別情報を表現する属性名</summary>
		public const string AttrSyncType = "synctype";

		/// <summary>プロジェクトIDを表現する属性名</summary>
		public const string AttrProjectid = "projectid";
		/// <summary>プロジェクトが編集対象としているプロジェクトIDを表現する属性名</summary>
        public const string AttrBaseProjectid= "baseprojectid";
		/// <summary>プロジェクトが管理する音声ファイルなどを含むフォルダへのパス情報を表現する属性名</summary>
		public const string AttrProjectPath = "rootpath";
		/// <summary>プロジェクトの節連動再生フラグ情報を表現する属性名</summary>
		public const string AttrSyncHeading = "syncheading";
		/// <summary>プロジェクトが保持する文書のタイトルが格納されてる番号値を表現する属性名</summary>
		public const string AttrDocTitle = "doctitle";
		/// <summary>プロジェクトが保持する文書の著者が格納されてる番号値を表現する属性名</summary>
		public const string AttrDocAuthor = "docauthor";
		/// <summary>プロジェクトが使用してるテキストID番号の最大値情報を表現する属性名</summary>
		public const string AttrMaxTextid = "maxtextid";
        /// <summary>サンプリング周波数情報を表現する属性名</summary>
        public const string AttrSamplingRate = "samplingrate";
        /// <summary>チャンネル情報を表現する属性名</summary>
        public const string AttrChannels = "channels";
        /// <summary>読み再開用ポイントを表現する属性名</summary>
        public const string AttrResumeID = "resumeid";
        /// <summary>読み再開用最終フレーズポイントを表現する属性名</summary>
        public const string AttrResumeLastPhraseID = "resumelastphraseid";
        /// <summary>サンプルサイズ（1サンプルのビット数）を表現する属性名</summary>
        public const string AttrBps = "bitspersample";
        /// <summary>ポーズ（スペース挿入）の長さを表現する属性名</summary>
        public const string AttrPoseLength = "poselength";
        /// <summary>ノイズフロアレベルを表現する属性名</summary>
        public const string AttrNoiseLevel = "noiselevel";
        /// <summary>縦書きかどうかを表現する属性名</summary>
        public const string AttrVerticalWrite = "verticalwrite";
        /// <summary>総時間を表現する属性名</summary>
        public const string AttrAudioLength = "audiolength";
        /// <summary>バックアップ元IDを表現する属性名</summary>
        public const string AttrBackup = "backup";
        /// <summary>プロジェクトの最終アクセス日時を表現する属性名</summary>
        public const string AttrLastAccessDate = "lastaccessdate";
        /// <summary>プロジェクトの作成日時を表現する属性名</summary>
        public const string AttrCreationDate = "creationdate";
		
		#endregion
		
		#endregion

		#region 非公開

		/// <summary>入出力アクセス用R/Wロック</summary>
		protected ReaderWriterLockSlim rwlock;

		/// <summary>ファイル出力先の絶対パスを格納する</summary>
		protected string databasePath;

		#endregion
		#region メソッド

		/// <summary>
		/// SQLServerコンテンツ情報のアクセスクラス
		/// </summary>
		/// <param name="path">データベースのパス</param>
		public DBAccess(string path)
		{
			// The lock belongs to this instance, so it orders Load, Close and the getters only
			// among callers sharing this object; separate DBAccess instances on the same database
			// do not wait for each other.
			this.rwlock = new ReaderWriterLockSlim();
			// Kept as given and handed to every ProjectDataContext the methods below create; no
			// connection stays open between calls.
			this.databasePath = path;
		}

		/// <summary>
		/// データベース名称
		/// </summary>
		public static string DatabaseName
		{
			// Fixed data file name; the raw SQL in ExistMissingPhraseOrder and GetProjectID also
			// addresses the database as ProjectDatabase2.
			get { return "ProjectDatabase2.mdf"; }
		}

		/// <summary>
		/// データベースログ名称
		/// </summary>
		public static string DatabaseLogName
		{
			// Fixed log file name that accompanies DatabaseName.
			get { return "ProjectDatabase2_log.ldf"; }
		}

		/// <summary>
		/// 開いてるDBの絶対パスを返す
		/// </summary>
		public string Path { get; protected set; }

		/// <summary>
		/// 開いているDBファイルのプロジェクト情報にアクセスするためのクラス
		/// </summary>
		protected t_project Project { get; set; }

		/// <summary>現在の節情報が格納されている要素</summary>
		protected t_section CurSection { get; set; }

		/// <summary>現在の読飛ばし情報が格納されている要素</summary>
		protected t_skippable CurSkippable { get; set; }
		
		/// <summary>現在のフレーズ情報が格納されている要素</summary>
        protected t_phrase CurPhrase { get; set; }
        
        /// <summary>現在のフレーズの親となるフレーズ情報（節）が格納されている要素</summary>
        protected t_phrase ParentPhrase { get; set; }
		
		/// <summary>
		/// DBアクセスを開始（Stream.Readでファイルを開く）
		/// </summary>
		/// <param name="path">ファイルパス（プロジェクトID）</param>
		public virtual bool Load(string path)
		{
			// Uses FileMode.Open, so a project id that has no row raises FileNotFoundException
			// instead of creating a project.
			return this.Load(path, FileMode.Open);
		}

		/// <summary>
		/// DBアクセスを開始（Stream.Readでファイルを開く）
		/// </summary>
		/// <param name="path">ファイルパス（プロジェクトID）</param>
		/// <param name="mode">開きモード</param>
		public virtual bool Load(string path, FileMode mode)
		{
			// 指定モードを確認
			if (FileMode.Append == mode ||
				FileMode.Truncate == mode ||
				FileMode.Create == mode) {
				// Only Open, OpenOrCreate and CreateNew pass this check; OpenOrCreate is later
				// turned into one of the other two, so the switch below needs just those two
				// cases.
				throw new NotSupportedException();
			}

			// 開始。（すでに読み込み中なら何もしない）
			this.rwlock.EnterWriteLock();
			// The finally block releases the write lock even when long.Parse, the lookup or the
			// FileNotFoundException and IOException paths throw.
			try {
				//---------------------------
				// 初期化されていない場合に読み込み
				//---------------------------
				if (this.Project == null) {
					// Changes made inside the scope commit only when Complete is called; leaving
					// the using block without it rolls back the lastaccessdate update or the
					// insert.
					using (TransactionScope tran = new TransactionScope()) {
						using (ProjectDataContext database = new ProjectDataContext(this.databasePath)) {
							// 指定モードによる存在確認と分岐
							long value = string.IsNullOrEmpty(path) ? 0L : long.Parse(path);
							// The query is deferred, so each Count() and First() below sends its
							// own SQL statement.
							var query = database.t_project.Where(el => el.projectid == value);
							// OpenOrCreate is resolved by existence: no row means CreateNew, a row
							// means Open. CreateNew does not reuse the requested id; it takes the
							// lowest free id from GetProjectID, so asking for a missing id 5 when
							// ids 1, 2 and 4 exist creates project 3.
							if (FileMode.OpenOrCreate == mode) {
								if (query == null || query.Count() <= 0) {
									mode = FileMode.CreateNew;
								} else {
									mode = FileMode.Open;
								}
							}

							// After the resolution above, mode is Open or CreateNew, the only two
							// cases handled here.
							switch (mode) {
								case FileMode.Open:
									if (query == null || query.Count() <= 0) {
										// The exception carries the default FileNotFoundException
										// message with the requested path as its file name.
										throw new FileNotFoundException(new FileNotFoundException().Message, path);
									}
									// 保持
									this.Project = query.First();
									// 更新
									try {
										// 最終アクセス日をプロジェクトに入力
										this.Project.lastaccessdate = DateTime.Now;
										// Project was read through this context, so the context
										// tracks it and submits the new lastaccessdate here.
										database.SubmitChanges();
										// If SubmitChanges or Complete fails, the catch below
										// swallows it; Project stays cached and Load still returns
										// true, only the access date is not committed.
										tran.Complete();
									} catch (Exception) {
										// 失敗した場合は処理なし
									}
									break;
								case FileMode.CreateNew:
									// CreateNew fails with IOException when a row with the
									// requested id exists, even though the new project would
									// receive its id from GetProjectID rather than from path.
									if (query != null && query.Count() > 0) {
										throw new IOException();
									}
									// 新規プロジェクト情報を作成
									try {
										// ProjectIDを作成
										this.Project = new t_project();
										// Picks the smallest positive id not yet in t_project; see
										// GetProjectID for the SQL and a worked example.
										this.Project.projectid = this.GetProjectID(database);
										// A new project starts with heading sync on and with zero
										// for its source id, its phrase and text id counters, and
										// its title and author numbers.
										this.Project.syncheading = true;//デフォルトでは見出し連動にしておく
										this.Project.sourceid = 0;
										this.Project.maxphraseid = 0;
										this.Project.maxtextid = 0;
										this.Project.doctitle = 0;
										this.Project.docauthor = 0;
										// One timestamp is taken and reused for lastaccessdate and
										// creationdate, so all three dates are equal on a new
										// project.
										this.Project.lastupdate = DateTime.Now;
										this.Project.lastaccessdate = this.Project.lastupdate;
										this.Project.creationdate = this.Project.lastupdate;
										// The id query and the insert run inside the same
										// transaction scope, and nothing is committed until
										// Complete.
										database.t_project.InsertOnSubmit(this.Project);
										database.SubmitChanges();

										tran.Complete();
									} catch (Exception) {
										// The transaction is not completed on failure, so the
										// insert is rolled back, Project is left null and false is
										// returned.
										this.Project = null;
										return false;
									}
									break;
							}// end of switch (mode)
						}// using end of ProjectDataContext
					}// using end of TransactionScope
				} // end of if (this.Project == null) 
			} finally {
				// 終了
				this.rwlock.ExitWriteLock();
			}

			// true is returned on every other path that does not throw.
			return true;
		}


		/// <summary>
		/// DBアクセスを終了（Stream.Closeでファイルを閉じる）
		/// </summary>
		/// <param name="save">終了処理後に書き込みも行うか</param>
		public virtual void Close(bool save)
		{
			// 開始。（未初期化なら何もしない）
			this.rwlock.EnterWriteLock();
			try {
				// With no project loaded Close does nothing. Otherwise Project is set to null
				// after the date update whether that update succeeded or not, so the next Load
				// reads the row again.
				if (this.Project != null) {
					using (TransactionScope tran = new TransactionScope()) {
						// A fresh context is opened for the update, separate from the one that
						// read Project in Load.
						using (ProjectDataContext database = new ProjectDataContext(this.databasePath)) {
							// 最終アクセス日をプロジェクトに入力
							try {
								this.Project.lastaccessdate = DateTime.Now;
								database.SubmitChanges();
								// Failures in SubmitChanges or Complete are swallowed, so Close
								// does not throw for them and the project is still released.
								tran.Complete();
							} catch (Exception) {
								// 失敗した場合は処理なし
							}
						}
					}
					// データを破棄
					this.Project = null;
				}
			} finally {
				// 終了
				this.rwlock.ExitWriteLock();
			}
		}


		/// <summary>
		/// XMLの要素の取得
		/// </summary>
		/// <param name="id">要素ID。（現在の要素なら null を返す）</param>
		/// <returns>要素</returns>
		public virtual object GetElement(string id)
		{
			// Stays null when the id matches no enabled phrase of the current project.
			object retVal = null;
			// 開始。
			this.rwlock.EnterReadLock();
			try {
				// A null or empty id returns the cached project object without querying; any other
				// id is read as a phrase id.
				using (ProjectDataContext database = new ProjectDataContext(this.databasePath)) {
					// idが指定なし
					if (string.IsNullOrEmpty(id)) {
						// Projectが指定なら全プロジェクト
						retVal = this.Project;
					} else {
						// Eager loading pulls each phrase's section, file, skippable and audio
						// rows in the same query, so GetAttribute and GetValue can read those
						// properties after this context is disposed.
						DataLoadOptions loadOption = new DataLoadOptions();
						loadOption.LoadWith<t_phrase>(phrase => phrase.t_section);
						loadOption.LoadWith<t_phrase>(phrase => phrase.t_file);
						loadOption.LoadWith<t_phrase>(phrase => phrase.t_skippable);
						loadOption.LoadWith<t_phrase>(phrase => phrase.t_audio);
						database.LoadOptions = loadOption;
						// long.Parse throws FormatException for a non-numeric id; the lookup is
						// limited to enabled phrases of the current project.
						retVal = this.GetPhraseElementByPhraseID(database, long.Parse(id));
					}
				}
			} finally {
				// 終了
				this.rwlock.ExitReadLock();
			}

			return retVal;
		}

		/// <summary>
		/// XMLの要素の取得
		/// </summary>
		/// <param name="name">要素名</param>
		/// <returns>要素</returns>
		public virtual object[] GetElements(string name)
		{
			// Remains null for any name not in the switch; the section-scoped names secphrase and
			// secaudio are served by the overload that takes an id.
			object[] retVal = null;
			// 開始。
			this.rwlock.EnterReadLock();
			try {
				using (ProjectDataContext database = new ProjectDataContext(this.databasePath)) {
					// 名称に応じて分岐
					switch (name) {
						case DBAccess.TypeProject:
							// プロジェクト一覧
							retVal = this.GetProjectElementsInDB(database);
							break;
						case DBAccess.TypeInfo:
							// 基本情報一覧
							retVal = this.GetMetaElementsInProject(database);
							break;
						case DBAccess.TypeSection:
							// 節一覧
							retVal = this.GetSectionElementsInProject(database);
							break;
						case DBAccess.TypeSkippable:
							// 読飛ばし一覧
							DataLoadOptions skippableLoadOption = new DataLoadOptions();
							skippableLoadOption.LoadWith<t_skippable>(skippable => skippable.t_phrase);
							database.LoadOptions = skippableLoadOption;
							retVal = this.GetSkippableElementsInProject(database);
							break;
						case DBAccess.TypeNavigation:
							// ナビゲーション情報
							DataLoadOptions loadOption = new DataLoadOptions();
							loadOption.LoadWith<t_phrase>(phrase => phrase.t_section);
							loadOption.LoadWith<t_phrase>(phrase => phrase.t_file);
							loadOption.LoadWith<t_phrase>(phrase => phrase.t_skippable);
							loadOption.LoadWith<t_phrase>(phrase => phrase.t_audio);
							database.LoadOptions = loadOption;
							retVal = this.GetPhraseElementsByNavigation(database);
							break;
						case DBAccess.TypePhrase:
							// 音声情報
							retVal = this.GetPhraseElementsInProject(database);
							break;
						case DBAccess.TypeAudio:
							// 音声情報
							DataLoadOptions audioLoadOption = new DataLoadOptions();
							audioLoadOption.LoadWith<t_audio>(audio => audio.t_phrase);
							database.LoadOptions = audioLoadOption;
							retVal = this.GetAudioPhraseElementsInProject(database);
							break;
					} // end of switch (name)
				}// using end of ProjectDataContext
			} finally {
				// 終了
				this.rwlock.ExitReadLock();
			}
			return retVal;
		}

		/// <summary>
		/// XMLの要素の取得
		/// </summary>
		/// <param name="name">要素名</param>
		/// <param name="id">指定ID</param>
		/// <returns>要素</returns>
		public virtual object[] GetElements(string name, string id)
		{
			// Stays null for names other than the two section-scoped types.
			object[] retVal = null;
			// 開始。
			this.rwlock.EnterReadLock();
			try {
				using (ProjectDataContext database = new ProjectDataContext(this.databasePath)) {
					// 名称に応じて分岐
					switch (name) {
						case DBAccess.TypeSecPhrase:
							DataLoadOptions loadOption = new DataLoadOptions();
							loadOption.LoadWith<t_phrase>(phrase => phrase.t_section);
							loadOption.LoadWith<t_phrase>(phrase => phrase.t_file);
							loadOption.LoadWith<t_phrase>(phrase => phrase.t_skippable);
							loadOption.LoadWith<t_phrase>(phrase => phrase.t_audio);
							database.LoadOptions = loadOption;
							// id is the phrase id where the section begins; long.Parse throws
							// FormatException if it is not numeric.
							retVal = this.GetPhraseElementsBySectionID(database, long.Parse(id));
							break;
						case DBAccess.TypeSecAudio:
							// 音声情報
							DataLoadOptions audioLoadOption = new DataLoadOptions();
							audioLoadOption.LoadWith<t_audio>(audio => audio.t_phrase);
							database.LoadOptions = audioLoadOption;
							// Returns the enabled audio rows that fall in the same phrase range as
							// the section phrases above.
							retVal = this.GetAudioPhraseElementsBySectionID(database, long.Parse(id));
							break;
					} // end of switch (name)
				}// using end of ProjectDataContext
			} finally {
				// 終了
				this.rwlock.ExitReadLock();
			}
			return retVal;
		}

		/// <summary>
		/// XMLの要素の取得
		/// </summary>
		/// <param name="regex">要素名</param>
		/// <returns>要素</returns>
		public virtual object[] GetElements(Regex regex)
		{
			// Pattern lookup is not available on this database-backed access and always throws.
			throw new NotSupportedException();
		}

		/// <summary>
		/// XMLの要素の取得
		/// </summary>
		/// <param name="obj">現在のオブジェクト</param>
		/// <returns>要素</returns>
		public virtual object GetNextElement(object obj)
		{
			// Moving between siblings, children and parents is not available here; most arrays
			// from GetElements already come sorted by phraseorder.
			throw new NotSupportedException();
		}

		/// <summary>
		/// XMLの要素の取得
		/// </summary>
		/// <param name="obj">現在のオブジェクト</param>
		/// <returns>要素</returns>
		public virtual object GetPrevElement(object obj)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// XMLの要素の取得
		/// </summary>
		/// <param name="name">要素名</param>
		/// <param name="obj">現在のオブジェクト</param>
		/// <returns>要素</returns>
		public virtual object[] GetChildElements(object obj, string name)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// XMLの要素の取得
		/// </summary>
		/// <param name="obj">現在のオブジェクト</param>
		/// <returns>要素</returns>
		public virtual object GetFirstChildElement(object obj)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// XMLの要素の取得
		/// </summary>
		/// <param name="obj">現在のオブジェクト</param>
		/// <returns>要素</returns>
		public virtual object GetLastChildElement(object obj)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// XMLの要素の取得
		/// </summary>
		/// <param name="obj">現在のオブジェクト</param>
		/// <returns>要素</returns>
		public virtual object GetParentElement(object obj)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// XMLの要素の取得
		/// </summary>
		/// <param name="obj">現在のオブジェクト</param>
		/// <param name="name">属性名</param>
		/// <returns>属性値</returns>
		public virtual string GetAttribute(object obj, string name)
		{
			// Unrecognised object types, such as a t_file, fall through every branch and yield an
			// empty string.
			string retVal = string.Empty;
			// 開始。
			this.rwlock.EnterReadLock();
			try {
				// t_project
				if (obj is t_project || obj == null) {
					// A null object means the cached project; if no project is loaded either, a
					// known project attribute name throws NullReferenceException while an unknown
					// name returns an empty string.
					if (obj == null) {
						obj = this.Project;
					}
					retVal = this.GetProjectAttribute((t_project)obj, name);
				} else if (obj is t_meta) {
					retVal = this.GetMetaAttribute((t_meta)obj, name);
				} else if (obj is t_section) {
					retVal = this.GetSectionAttribute((t_section)obj, name);
				} else if (obj is t_skippable) {
					retVal = this.GetSkippableAttribute((t_skippable)obj, name);
				} else if (obj is t_audio) {
					retVal = this.GetAudioAttribute((t_audio)obj, name);
				} else if (obj is t_phrase) {
					// None of these readers use a data context; they read properties already
					// loaded on the object, which is why the element getters set eager-load
					// options.
					retVal = this.GetPhraseAttribute((t_phrase)obj, name);
				}
			} finally {
				// 終了
				this.rwlock.ExitReadLock();
			}
			return retVal;
		}

		/// <summary>
		/// XMLの要素の全属性の取得
		/// </summary>
		/// <param name="obj">現在のオブジェクト</param>
		/// <returns>属性値</returns>
		public virtual Object[] GetAttributes(object obj)
		{
			// Listing every attribute is not available; attributes are read one name at a time
			// through GetAttribute.
			throw new NotSupportedException();
		}

		/// <summary>
		/// XMLの要素名の取得
		/// </summary>
		/// <param name="obj">現在のオブジェクト</param>
		/// <returns>属性値</returns>
		public virtual string GetName(object obj)
		{
			// Types not listed below, such as t_meta and t_project, keep this empty name.
			string retVal = string.Empty;
			// 開始。
			this.rwlock.EnterReadLock();
			try{
				// Phrases report their own type column, so the name comes from stored data rather
				// than from the row's class.
				if (obj is t_phrase) {
					retVal = ((t_phrase)obj).type;
				} else if (obj is t_section) {
					retVal = DBAccess.TypeSection;
				} else if (obj is t_skippable) {
					// A skippable takes its name from its phrase's type, which needs t_phrase
					// already loaded, as the skippable list in GetElements arranges.
					retVal = ((t_skippable)obj).t_phrase.type;
				} else if (obj is t_audio) {
					retVal = DBAccess.TypeAudio;
				}
			}finally{
				// 終了
				this.rwlock.ExitReadLock();
			}
			return retVal;
		}

		/// <summary>
		/// XMLの要素の値の取得
		/// </summary>
		/// <param name="obj">現在のオブジェクト</param>
		/// <returns>属性値</returns>
		public virtual string GetValue(object obj)
		{
			string retVal = string.Empty;
			// 開始。
			this.rwlock.EnterReadLock();
			try {
				// The context is only used to look up the section for a section-type phrase.
				using (ProjectDataContext database = new ProjectDataContext(this.databasePath)) {
					if (obj is t_phrase) {
						switch (((t_phrase)obj).type) {
							case DBAccess.TypeSection:
								// The phrase id is passed as the section id, the same id sharing
								// that GetPhraseAttribute uses for AttrSecid; if no section of the
								// current project has that id, reading caption throws
								// NullReferenceException.
								retVal = this.GetSectionElementBySectionID(database, ((t_phrase)obj).phraseid).caption;
								break;
							case DBAccess.TypeSkippable:
								// Reads the value from the phrase's related skippable row; any
								// other phrase type yields an empty value.
								retVal = ((t_phrase)obj).t_skippable.value;
								break;
							default:
								retVal = string.Empty;
								break;
						}
					} else if (obj is t_section) {
						retVal = ((t_section)obj).caption;
					} else if (obj is t_skippable) {
						retVal = ((t_skippable)obj).value;
					}
				}// using end of ProjectDataContext
			} finally {
				// 終了
				this.rwlock.ExitReadLock();
			}
			return retVal;
		}

		#endregion

		#region プロジェクト情報取得用メソッド
		/// <summary>
		/// DBに含まれる全プロジェクトのレコードを取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <returns>プロジェクト情報</returns>
		protected virtual t_project[] GetProjectElementsInDB(ProjectDataContext database)
		{
			try {
				IEnumerable<t_project> query = (
					from el in database.t_project
					select el);
				// ToArray runs the query while the context is still open; an
				// InvalidOperationException from it gives null instead of an array.
				return query.ToArray();
			} catch (InvalidOperationException) {
				return null;
			}
		}
		/// <summary>
		/// 指定されたprojectidに該当するt_projectの情報を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">プロジェクトID</param>
		/// <returns>プロジェクト情報</returns>
		protected virtual t_project GetProjectElementByProjectID(ProjectDataContext database, long id)
		{
			try {
				IEnumerable<t_project> query = (
					from el in database.t_project
					where el.projectid == id
					select el);
				// FirstOrDefault returns null when the id is not present.
				return query.FirstOrDefault();
			} catch (NullReferenceException) {
				return null;
			}
		}
		/// <summary>
		/// 指定されたプロジェクトIDをバックアップ元に持つプロジェクトのレコードを取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">バックアップ元のプロジェクトID</param>
		/// <returns>プロジェクト情報</returns>
		protected virtual t_project[] GetBackupProjectElementsByProjectID(ProjectDataContext database, long id)
		{
			// Returns every project whose sourceid equals id, newest creationdate first, and an
			// empty array when there are none.
			try {
				IEnumerable<t_project> query = (
					from el in database.t_project
					where el.sourceid == id
					//バックアップの新しい順に取得
					orderby el.creationdate descending
					select el);
				return query.ToArray();
			} catch (NullReferenceException) {
				return null;
			}
		}
		#endregion
		#region 基本情報取得用メソッド
		/// <summary>
		/// プロジェクトIDに該当する基本情報を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <returns>基本情報</returns>
		protected virtual t_meta[] GetMetaElementsInProject(ProjectDataContext database)
		{
			try {
				// Meta rows are tied to the loaded project only, with no enable filter.
				IEnumerable<t_meta> query = (
					from el in database.t_meta
					where el.projectid == this.Project.projectid
					select el);

				return query.ToArray();
			} catch (NullReferenceException) {
				return null;
			}
		}
		#endregion
		#region 節情報取得用メソッド
		/// <summary>
		/// プロジェクトIDに該当する節情報一覧を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">プロジェクトID</param>
		/// <returns>節情報</returns>
		protected virtual t_section[] GetSectionElementsByProjectID(ProjectDataContext database, long id)
		{
			// Only enabled sections count, ordered by the phraseorder of the phrase each section
			// is attached to, which LINQ to SQL resolves with a join.
			try {
				IEnumerable<t_section> query = (
					from el in database.t_section
					where el.projectid == id &&
						el.enable == true
					orderby el.t_phrase.phraseorder
					select el);

				return query.ToArray();
			} catch (NullReferenceException) {
				return null;
			}
		}
		/// <summary>
		/// プロジェクトIDに該当する節情報一覧を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <returns>節情報</returns>
		protected virtual t_section[] GetSectionElementsInProject(ProjectDataContext database)
		{
			// Same as GetSectionElementsByProjectID but scoped to the loaded project.
			try {
				IEnumerable<t_section> query = (
					from el in database.t_section
					where el.projectid == this.Project.projectid &&
						el.enable == true
					orderby el.t_phrase.phraseorder
					select el);

				return query.ToArray();
			} catch (NullReferenceException) {
				return null;
			}
		}
		/// <summary>
		/// 節IDに該当する節情報を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">節ID</param>
		/// <returns>節情報</returns>
		protected virtual t_section GetSectionElementBySectionID(ProjectDataContext database, long id)
		{
			// Unlike the list queries this one does not check enable, so a disabled section can
			// still be returned; null when no row matches.
			try {
				IEnumerable<t_section> query = (
					from el in database.t_section
					where el.projectid == this.Project.projectid &&
						el.sectionid == id
					select el);

				return query.FirstOrDefault();
			} catch (NullReferenceException) {
				return null;
			}
		}
		/// <summary>
		/// フレーズIDに対応する節情報を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">フレーズID</param>
		/// <returns>節情報</returns>
		protected virtual t_section GetSectionElementByPhraseID(ProjectDataContext database, long id)
		{
			try {
				// An id of 0 or less uses the highest order in the project, giving the last
				// section; an id missing from the project makes GetPhraseOrder throw
				// InvalidOperationException, which this catch does not handle.
				long order = this.GetPhraseOrder(database, id);

				// The section that contains a phrase is the enabled section with the largest
				// phraseorder not after the phrase. Example: sections at orders 1, 10 and 25 and a
				// phrase at 17 leave 1 and 10, and the descending sort returns the section at 10.
				IEnumerable<t_section> query = (
					from el in database.t_section
					where el.projectid == this.Project.projectid &&
						el.enable == true &&
						el.t_phrase.phraseorder <= order
					orderby el.t_phrase.phraseorder descending
					select el);

				return query.FirstOrDefault();
			} catch (NullReferenceException) {
				return null;
			}
		}
		/// <summary>
		/// データベース内の最も最初の節情報を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <returns>節情報</returns>
		protected virtual t_section GetSectionElementOfProjectBegin(ProjectDataContext database)
		{
			try {
				// First enabled section by phraseorder, or null when the project has none.
				IEnumerable<t_section> query = (
					from el in database.t_section
					where el.projectid == this.Project.projectid &&
						el.enable == true
					orderby el.t_phrase.phraseorder
					select el);

				return query.FirstOrDefault();
			} catch (NullReferenceException) {
				return null;
			}
		}
		/// <summary>
		/// データベース内の最も最後の節情報を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <returns>節情報</returns>
		protected virtual t_section GetSectionElementOfProjectEnd(ProjectDataContext database)
		{
			try {
				IEnumerable<t_section> query = (
					from el in database.t_section
					where el.projectid == this.Project.projectid &&
						el.enable == true
					select el);

				return query.Last();
			} catch (NullReferenceException) {
				return null;
			}
		}
		/// <summary>
		/// ファイル情報を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">ファイル情報</param>
		/// <returns>ファイル情報</returns>
		protected virtual t_file GetFileElementByFileID(ProjectDataContext database, long id)
		{
			try {
				// File lookup scoped to the loaded project; no enable filter is applied.
				IEnumerable<t_file> query = (
					from el in database.t_file
					where el.projectid == this.Project.projectid &&
						el.fileid == id
					select el);
				return query.FirstOrDefault();
			} catch (NullReferenceException) {
				return null;
			}
		}
		#endregion
		#region 読飛ばし情報取得用メソッド
		/// <summary>
		/// プロジェクトIDに該当する読飛ばし情報一覧を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <returns>読飛ばし情報</returns>
		protected virtual t_skippable[] GetSkippableElementsInProject(ProjectDataContext database)
		{
			try {
				// Enabled skippables of the loaded project in the order of their phrases.
				IEnumerable<t_skippable> query = (
					from el in database.t_skippable
					where el.projectid == this.Project.projectid &&
						el.enable == true
					orderby el.t_phrase.phraseorder
					select el);
				return query.ToArray();
			} catch (NullReferenceException) {
				return null;
			}
		}
		/// <summary>
		/// プロジェクトIDに該当する読飛ばし情報を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">読飛ばしID</param>
		/// <returns>読飛ばし情報</returns>
		protected virtual t_skippable GetSkippableElementBySkippableID(ProjectDataContext database, long id)
		{
			try {
				// No enable filter, so disabled skippables are found too; null when absent.
				IEnumerable<t_skippable> query = (
					from el in database.t_skippable
					where el.projectid == this.Project.projectid &&
						el.skippableid == id
					select el);

				return query.FirstOrDefault();
			} catch (InvalidOperationException) {
				return null;
			}
		}
		#endregion

		#region フレーズ情報取得用メソッド
		/// <summary>
		/// プロジェクトIDとフレーズIDを基にフレーズ情報を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">フレーズID</param>
		/// <returns>フレーズ情報</returns>
		protected virtual t_phrase GetPhraseElementByPhraseID(ProjectDataContext database, long id)
		{
			try {
				// Disabled phrases are excluded, so a disabled id returns null just like a missing
				// one.
				IEnumerable<t_phrase> query = (
					from el in database.t_phrase
					where el.projectid == this.Project.projectid &&
						el.phraseid == id &&
						el.enable == true
					select el);

				return query.FirstOrDefault();
			} catch (InvalidOperationException) {
				return null;
			}
		}
		/// <summary>
		/// フレーズ情報一覧を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <returns>フレーズ情報一覧</returns>
		protected virtual t_phrase[] GetPhraseElementsByNavigation(ProjectDataContext database)
		{
			try {
				// Navigation covers only section, skippable and group phrases; Contains on the
				// local array becomes an SQL IN list.
				string[] types = new string[]{
					DBAccess.TypeSection ,
					DBAccess.TypeSkippable,
					DBAccess.TypeBlock,
				};
				IEnumerable<t_phrase> query = (
					from el in database.t_phrase
					where el.projectid == this.Project.projectid &&
						el.enable == true &&
						types.Contains(el.type)
					orderby el.phraseorder
					select el);

				return query.ToArray();
			} catch (InvalidOperationException) {
				return null;
			}
		}
		/// <summary>
		/// プロジェクトIDに該当する節情報一覧を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <returns>フレーズ情報</returns>
		protected virtual t_phrase[] GetPhraseElementsInProject(ProjectDataContext database)
		{
			try {
				// Every enabled phrase of the loaded project, sorted by phraseorder.
				IEnumerable<t_phrase> query = (
					from el in database.t_phrase
					where el.projectid == this.Project.projectid &&
						el.enable == true
					orderby el.phraseorder
					select el);

				return query.ToArray();
			} catch (InvalidOperationException) {
				return null;
			}
		}
		/// <summary>
		/// プロジェクトIDと節情報を指定して、フレーズ情報一覧を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">節ID</param>
		/// <returns>フレーズ情報</returns>
		protected virtual t_phrase[] GetPhraseElementsBySectionID(ProjectDataContext database, long id)
		{
			try {
				// Reads the order of the starting phrase: 0 when the project has no phrases, the
				// highest order when id is 0 or less. An unknown id makes First throw
				// InvalidOperationException, which the catch turns into null.
				long start = this.GetPhraseOrder(database, id);
				// Collects phrases at or after start that carry an enabled section; the first is
				// the requested section, or the next one if id is not a section phrase, and the
				// second, if any, marks where it ends.
				t_phrase[] sections = (
					from el in database.t_phrase
					where el.projectid == this.Project.projectid &&
						start <= el.phraseorder &&
						el.t_section != null && el.t_section.enable == true
					orderby el.phraseorder
					select el).ToArray();
				// No enabled section at or after start means there is nothing to return.
				if (sections.Length == 0) {
					return null;
				}
				// The last section runs to the end of the project; otherwise the range stops
				// before the next section. Example: section phrases at orders 4 and 9 with id at
				// order 4 return the enabled phrases at orders 4 to 8.
				if (sections.Length <= 1) {
					return(
						from el in database.t_phrase
						where el.projectid == this.Project.projectid &&
							el.enable == true &&
							sections[0].phraseorder <= el.phraseorder
						orderby el.phraseorder
						select el).ToArray();
				} else {
					return( 
						from el in database.t_phrase
						where el.projectid == this.Project.projectid &&
							el.enable == true &&
							sections[0].phraseorder <= el.phraseorder && el.phraseorder < sections[1].phraseorder
						orderby el.phraseorder
						select el).ToArray();
				}
			} catch (InvalidOperationException) {
				return null;
			}
		}
		/// <summary>
		/// プロジェクトIDと節情報を指定して、マーク付近のフレーズ情報を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">フレーズID</param>
		/// <returns>フレーズ情報</returns>
		protected virtual t_phrase GetPhraseElementOfPrevMark(ProjectDataContext database, long id)
		{
			try {
				// A null phrase here means the id is missing or disabled, and the method returns
				// null below.
				t_phrase phrase = this.GetPhraseElementByPhraseID(database, id);

				// Enabled marked phrases, latest first, so the loop meets the nearest earlier mark
				// first.
				t_phrase[] query = (
					from el in database.t_phrase
					where el.projectid == this.Project.projectid &&
						el.enable == true &&
						el.mark == true
					orderby el.phraseorder descending
					select el).ToArray();

				if (phrase == null || query.Length == 0) {
					return null;
				}
				// The comparison is strict, so a marked phrase never returns itself.
				for (int i = 0; i < query.Length; i++) {
					if (query[i].phraseorder < phrase.phraseorder) {
						return query[i];
					}
				}
				// With no mark before the phrase the search wraps to the last mark. Example: marks
				// at orders 3, 8 and 15; a phrase at 8 gets 3, a phrase at 2 gets 15.
				return query[0];
			} catch (InvalidOperationException) {
				return null;
			}
		}
		/// <summary>
		/// プロジェクトIDと節情報を指定して、マーク付近のフレーズ情報を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">フレーズID</param>
		/// <returns>フレーズ情報</returns>
		protected virtual t_phrase GetPhraseElementOfNextMark(ProjectDataContext database, long id)
		{
			try {
				t_phrase phrase = this.GetPhraseElementByPhraseID(database, id);

				// Marked phrases in ascending order, so the loop meets the nearest later mark
				// first.
				t_phrase[] query = (
					from el in database.t_phrase
					where el.projectid == this.Project.projectid &&
						el.enable == true &&
						el.mark == true
					orderby el.phraseorder
					select el).ToArray();

				if (phrase == null || query.Length == 0) {
					return null;
				}
				for (int i = 0; i < query.Length; i++) {
					if (phrase.phraseorder < query[i].phraseorder) {
						return query[i];
					}
				}

				// Wraps to the first mark when none follows. Example: marks at orders 3, 8 and 15;
				// a phrase at 15 gets 3, a phrase at 9 gets 15.
				return query[0];
			} catch (InvalidOperationException) {
				return null;
			}
		}
		#endregion

		#region 音声情報取得用メソッド
		/// <summary>
		/// プロジェクトIDに該当する音声情報一覧を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <returns>音声情報</returns>
		protected virtual t_audio[] GetAudioPhraseElementsInProject(ProjectDataContext database)
		{
			try {
				// Enabled audio rows of the loaded project, sorted by the order of their phrases.
				IEnumerable<t_audio> query = (
					from el in database.t_audio
					where el.projectid == this.Project.projectid &&
						el.enable == true
					orderby el.t_phrase.phraseorder
					select el);

				return query.ToArray();
			} catch (InvalidOperationException) {
				return null;
			}
		}
		/// <summary>
		/// プロジェクトIDと節情報を指定して、フレーズ情報一覧を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">節ID</param>
		/// <returns>音声情報</returns>
		protected virtual t_audio[] GetAudioPhraseElementsBySectionID(ProjectDataContext database, long id)
		{
			try {
				// Same section range logic as GetPhraseElementsBySectionID, applied through each
				// audio row's phrase; only the audio row's enable flag is tested, not the
				// phrase's.
				long start = this.GetPhraseOrder(database, id);
				t_phrase[] sections = (
					from el in database.t_phrase
					where el.projectid == this.Project.projectid &&
							start <= el.phraseorder &&
							el.t_section != null &&
							el.t_section.enable == true
					orderby el.phraseorder
					select el).ToArray();

				if (sections.Length == 0) {
					return null;
				}
				if (sections.Length <= 1) {
					return (
						from el in database.t_audio
						where el.projectid == this.Project.projectid &&
							el.enable == true &&
							sections[0].phraseorder <= el.t_phrase.phraseorder
						orderby el.t_phrase.phraseorder
						select el).ToArray();
				} else {
					return (
						from el in database.t_audio
						where el.projectid == this.Project.projectid &&
							el.enable == true &&
							sections[0].phraseorder <= el.t_phrase.phraseorder && el.t_phrase.phraseorder < sections[1].phraseorder
						orderby el.t_phrase.phraseorder
						select el).ToArray();
				}
			} catch (InvalidOperationException) {
				return null;
			}
		}
		/// <summary>
		/// フレーズIDを指定して音声情報一覧を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">フレーズID</param>
		/// <returns>音声情報</returns>
		protected virtual t_audio GetAudioPhraseElementByPhraseID(ProjectDataContext database, long id)
		{
			try {
				// The audio row is found by audioid equal to the given phrase id, so an audio row
				// shares its id with its phrase; disabled audio gives null.
				IEnumerable<t_audio> query = (
					from el in database.t_audio
					where el.projectid == this.Project.projectid &&
						el.audioid == id &&
						el.enable == true
					select el);

				return query.FirstOrDefault();
			} catch (InvalidOperationException) {
				return null;
			}
		}
		/// <summary>
		/// プロジェクトIDと節情報を指定して、音声情報一覧の長さの総計を取得する
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">節ID</param>
		/// <returns>音声情報</returns>
		protected virtual long GetAudioPhraseElementsTotalLengthBySectionID(ProjectDataContext database, long id)
		{
			try {
				// The start order comes from GetPhraseOrder with the same rules as the phrase
				// range query.
				long start = this.GetPhraseOrder(database, id);
				t_phrase[] sections = (
					from el in database.t_phrase
					where el.projectid == this.Project.projectid &&
							start <= el.phraseorder &&
							el.t_section != null &&
							el.t_section.enable == true
					orderby el.phraseorder
					select el).ToArray();

				long? query = null;
				// With no enabled section at or after start the total is 0.
				if (sections.Length == 0) {
					return 0;
				}
				// Sums length over enabled phrases that have enabled audio, within the section
				// range. Example: lengths 1200, 800 and 0 in range give 2000.
				if (sections.Length <= 1) {
					query = (
						from el in database.t_phrase
						where el.projectid == this.Project.projectid &&
							el.enable == true &&
							el.t_audio != null && 
							el.t_audio.enable == true &&
							sections[0].phraseorder <= el.phraseorder
						orderby el.phraseorder
						select el.t_audio.length).Sum();
				} else {
					query = (
						from el in database.t_phrase
						where el.projectid == this.Project.projectid &&
							el.enable == true &&
							el.t_audio != null && 
							el.t_audio.enable == true &&
							sections[0].phraseorder <= el.phraseorder && el.phraseorder < sections[1].phraseorder
						orderby el.phraseorder
						select el.t_audio.length).Sum();
				}

				// SQL SUM over no rows yields NULL, which arrives as a null long? and is reported
				// as 0.
				if (!query.HasValue) { return 0; }
				return query.Value;
			} catch (InvalidOperationException) {
				// An unknown id makes GetPhraseOrder throw InvalidOperationException, reported as
				// a total of 0.
				return 0;
			}
		}
		#endregion

		#region 属性情報取得用メソッド
		/// <summary>
		/// 指定の属性名の属性値を返す
		/// </summary>
		/// <param name="name">属性値</param>
		/// <param name="phrase">対象フレーズ</param>
		/// <returns>属性値</returns>
		protected virtual string GetPhraseAttribute(t_phrase phrase, string name)
		{
			// Any exception while reading, such as a null related row or a null type, is turned
			// into an empty string by the outer catch.
			try {
				switch (name) {
					case AttrType: return phrase.type;
					case AttrPhrid: return phrase.phraseid.ToString();
					// The section id of a phrase is the phrase id itself.
					case AttrSecid: return phrase.phraseid.ToString();
					case AttrMark: return phrase.mark.ToString();
					// The comment column holds the user comment and an optional SAPI slow-reading
					// part separated by TypeSapiVoiceSplit; these two names read each half.
					case AttrComment: return this.GetComment(phrase.comment);
					case AttrSapiVoice: return this.GetSapiVoice(phrase.comment);
					// A null tts value is reported as "-1".
					case AttrTtsType: return (phrase.tts == null) ? "-1" : phrase.tts.ToString();
					// Audio attributes need an enabled audio row attached to the phrase, otherwise
					// they read as empty; the row must already be loaded, as GetElement and the
					// navigation and section lists arrange.
					case AttrAudiopath: return (phrase.t_audio != null && phrase.t_audio.enable) ? this.GetAudioAttribute(phrase.t_audio, name) : string.Empty;
					case AttrTimeoffset: return (phrase.t_audio != null && phrase.t_audio.enable) ? this.GetAudioAttribute(phrase.t_audio, name) : string.Empty;
					case AttrLength: return (phrase.t_audio != null && phrase.t_audio.enable) ? this.GetAudioAttribute(phrase.t_audio, name) : string.Empty;
					case AttrSyncType: return (phrase.t_audio != null && phrase.t_audio.enable) ? this.GetAudioAttribute(phrase.t_audio, name) : string.Empty;
					default:
						// value starts empty, so the text attribute is always tried first and the
						// type-specific readers are fallbacks. Example: caption on a section
						// phrase gets nothing from GetTextAttribute, then the section reader
						// returns the caption.
						string value = string.Empty;
						if (string.IsNullOrEmpty(value)) {
							value = this.GetTextAttribute(phrase, name);
						}
						// phrase.type.Equals throws on a null type, which the outer catch turns
						// into an empty string.
						if (string.IsNullOrEmpty(value) && phrase.type.Equals(DBAccess.TypeSkippable)) {
							value = this.GetSkippableAttribute(phrase.t_skippable, name);
						}
						if (string.IsNullOrEmpty(value) && phrase.type.Equals(DBAccess.TypeAudio)) {
							value = this.GetAudioAttribute(phrase.t_audio, name);
						}
						if (string.IsNullOrEmpty(value) && phrase.type.Equals(DBAccess.TypeSection)) {
							value = this.GetSectionAttribute(phrase.t_section, name);
						}
						return value;
				}
			} catch (Exception) {
				return string.Empty;
			}
		}
		/// <summary>
		/// フレーズのテキスト属性情報を取得する
		/// </summary>
		/// <param name="name">属性値</param>
		/// <param name="text">テキスト情報</param>
		/// <returns>属性値</returns>
		protected virtual string GetTextAttribute(t_phrase text, string name)
		{
			//-----------------------------
			// 属性名による入力値取得処理
			//-----------------------------
			switch (name) {
				case AttrTextid:
					// textid is the only text attribute; every other name returns empty here so
					// the caller can try further readers.
					return text.textid;
			}

			return string.Empty;
		}
		/// <summary>
		/// フレーズのaudio属性情報を取得する
		/// </summary>
		/// <param name="name">属性値</param>
		/// <param name="audio">音声情報</param>
		/// <returns>属性値</returns>
		protected virtual string GetAudioAttribute(t_audio audio, string name)
		{
			//-----------------------------
			// 属性名による入力値取得処理
			//-----------------------------
			switch (name) {
				case AttrPhrid:
					// Asking an audio row for phraseid gives its audioid.
					return audio.audioid.ToString();
				case AttrAudiopath:
					return audio.name;
				case AttrTimeoffset:
					return audio.offset.ToString();
				case AttrLength:
					return audio.length.ToString();
				case AttrSyncType:
					return audio.synctype.ToString();

				case AttrMark:
					// mark and comment come from the audio's phrase, which must already be loaded;
					// the comment is stripped of its SAPI part.
					return audio.t_phrase.mark.ToString();
				case AttrComment:
					return this.GetComment(audio.t_phrase.comment);
			}

			return string.Empty;
		}
		/// <summary>
		/// 読飛ばし要素の属性情報を取得する
		/// </summary>
		/// <param name="name">属性値</param>
		/// <param name="skippable">読飛ばし情報</param>
		/// <returns>属性値</returns>
		protected virtual string GetSkippableAttribute(t_skippable skippable, string name)
		{
			//-----------------------------
			// 属性名による入力値取得処理
			//-----------------------------
			switch (name) {
				case AttrPhrid:
					return skippable.skippableid.ToString();
				case AttrValue:
					return skippable.value;
				// Both type and skippabletype read the skippable's own type column, not the phrase
				// type that GetName reports.
				case AttrType:
				case AttrSkippableType:
					return skippable.type;
				case AttrAutoPage:
					return skippable.auto.ToString();
				case AttrTextid:
					// Reads textid through the skippable's phrase.
					return skippable.t_phrase.textid;
			}

			return string.Empty;
		}
		/// <summary>
		/// 節要素の属性情報を取得する
		/// </summary>
		/// <param name="name">属性値</param>
		/// <param name="section">節情報</param>
		/// <returns>属性値</returns>
		protected virtual string GetSectionAttribute(t_section section, string name)
		{
			//-----------------------------
			// 属性名による入力値取得処理
			//-----------------------------
			switch (name) {
				case AttrSecid:
					return section.sectionid.ToString();
				case AttrLevel:
					return section.level.ToString();
				case AttrCaption:
					return section.caption;
				// Section comments are returned as stored, without the SAPI splitting applied to
				// phrase comments.
				case AttrSecComment:
				case AttrComment:
					return section.comment;
				// phraseid on a section returns its sectionid, matching the shared ids.
				case AttrPhrid:
					return section.sectionid.ToString();
                // Text id, file name and vertical-write flag come through the section's phrase and
                // its file; a missing link gives an empty string instead of an exception.
                case AttrTextid:
                    if (section.t_phrase != null) {
	                    return section.t_phrase.textid;
                    }
                    return string.Empty;
				case AttrTextPath:
                    if (section.t_phrase != null && section.t_phrase.t_file != null) {
					return section.t_phrase.t_file.name;
                    }
                    return string.Empty;
                case AttrVerticalWrite:
                    if (section.t_phrase != null && section.t_phrase.t_file != null) {
					return section.t_phrase.t_file.verticalwrite.ToString();
                    }
                    return string.Empty;
                case AttrAudioLength:
					// audiolength is read as stored on the section row;
					// GetAudioPhraseElementsTotalLengthBySectionID computes a total from the audio
					// rows separately.
					return section.audiolength.ToString();
			}

			return string.Empty;
		}
		/// <summary>
		/// メタ要素の属性情報を取得する
		/// </summary>
		/// <param name="name">属性値</param>
		/// <param name="meta">メタ情報</param>
		/// <returns>属性値</returns>
		protected virtual string GetMetaAttribute(t_meta meta, string name)
		{
			//-----------------------------
			// 属性名による入力値取得処理
			//-----------------------------
			switch (name) {
				// Meta rows expose only name, content and scheme.
				case AttrName:
					return meta.name;
				case AttrContent:
					return meta.content;
				case AttrScheme:
					return meta.scheme;
			}

			return string.Empty;
		}

		/// <summary>
		/// 指定の属性名の属性値を返す
		/// </summary>
		/// <param name="name">属性値</param>
		/// <param name="project">プロジェクト情報</param>
		/// <returns>属性値</returns>
		protected virtual string GetProjectAttribute(t_project project, string name)
		{
			//-----------------------------
			// 属性名による入力値取得処理
			//-----------------------------
			switch (name) {
				case AttrProjectid:
					return project.projectid.ToString();
                // baseprojectid and backup both report sourceid.
                case AttrBaseProjectid:
					return project.sourceid.ToString();
				case AttrName:
					return project.name;
				case AttrProjectPath:
					return project.rootpath;
                case AttrSamplingRate:
					return project.samplingrate.ToString();
                case AttrChannels:
					return project.channel.ToString();
				case AttrDocTitle:
					return project.doctitle.ToString();
				case AttrDocAuthor:
					return project.docauthor.ToString();
				case AttrMaxTextid:
					return project.maxtextid.ToString();
                case AttrSyncHeading:
					return project.syncheading.ToString();
                case AttrBackup:
					return project.sourceid.ToString();
                // Dates are formatted with ToString, so the text follows the current culture.
                case AttrLastAccessDate:
					return project.lastaccessdate.ToString();
                case AttrCreationDate:
					return project.creationdate.ToString();
                // The project comment column packs the comment, a resume id and a last-phrase id;
                // SplitProjectComment separates them.
                case AttrComment:
					return this.GetProjectComment(project.comment);
                case AttrResumeID:
                    return this.GetProjectResumeID(project.comment);
                case AttrResumeLastPhraseID:
                    return this.GetProjectResumeLastPhraseID(project.comment);
			}

			return string.Empty;
		}

        /// <summary>
        /// 文字列中からコメント文字列を取得する
        /// </summary>
        /// <param name="text">文字列</param>
        /// <returns>コメント文字列</returns>
        protected string GetComment(string text)
        {
            // Null or empty text gives an empty comment.
            if (string.IsNullOrEmpty(text)) {
                return string.Empty;
            }
            // The comment is the text before the first marker. Example: "check<sapivoice>slow"
            // gives "check".
            if (0 <= text.IndexOf(DBAccess.TypeSapiVoiceSplit)) {
                return text.Split(new string[] { DBAccess.TypeSapiVoiceSplit }, StringSplitOptions.None)[0];
            }
            return text;
        }
        /// <summary>
        /// 文字列中のコメント文字列を置き換える
        /// </summary>
        /// <param name="text">文字列</param>
        /// <param name="comment">コメント文字列</param>
        /// <returns>退避文字列</returns>
        protected string ReplaceComment(string text, string comment)
        {
            // With nothing stored, the new comment is returned as the whole value and no SAPI part
            // is added.
            if (string.IsNullOrEmpty(text)) {
                return comment;
            }
            // Keeps the stored SAPI part and swaps the comment. Example: text "old<sapivoice>slow"
            // and comment "new" give "new<sapivoice>slow". Only the segment right after the first
            // marker is kept.
            if (0 <= text.IndexOf(DBAccess.TypeSapiVoiceSplit)) {
                String[] values = text.Split(new string[] { DBAccess.TypeSapiVoiceSplit }, StringSplitOptions.None);
                return this.JoinComment(comment, values[1]);
            }
            // Text without a marker had no SAPI part, so the comment replaces it entirely.
            return comment;
        }
        /// <summary>
        /// 文字列中からSAPIのゆっくり読み用文字列部分を取得する
        /// </summary>
        /// <param name="text">文字列</param>
        /// <returns>ゆっくり読み用文字列部分</returns>
        protected string GetSapiVoice(string text)
        {
            // Returns the segment after the first marker, or empty when there is no marker.
            // Example: "check<sapivoice>slow" gives "slow".
            if (!string.IsNullOrEmpty(text)) {
                if (0 <= text.IndexOf(DBAccess.TypeSapiVoiceSplit)) {
                    return text.Split(new string[] { DBAccess.TypeSapiVoiceSplit }, StringSplitOptions.None)[1];
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 文字列中のSAPIのゆっくり読み用文字列を置き換える
        /// </summary>
        /// <param name="text">文字列</param>
        /// <param name="sapivoice">ゆっくり読み用文字列部分</param>
        /// <returns>退避文字列</returns>
        protected string ReplaceSapiVoice(string text, string sapivoice)
        {
            // An empty stored value becomes just the SAPI part behind a marker with an empty
            // comment, e.g. "<sapivoice>slow".
            if (string.IsNullOrEmpty(text)) {
                return this.JoinComment(string.Empty, sapivoice);
            }
            // Keeps the comment before the marker and replaces what follows.
            if (0 <= text.IndexOf(DBAccess.TypeSapiVoiceSplit)) {
                String[] values = text.Split(new string[] { DBAccess.TypeSapiVoiceSplit }, StringSplitOptions.None);
                return this.JoinComment(values[0], sapivoice);
            }
            // Text without a marker is all comment, so the SAPI part is appended to it.
            return this.JoinComment(text, sapivoice);
        }

        /// <summary>
        /// コメント文字列とSAPIのゆっくり読み用文字列を結合する
        /// </summary>
        /// <param name="comment">コメント文字列</param>
        /// <param name="sapivoice">ゆっくり読み用文字列部分</param>
        /// <returns>結合文字列</returns>
        protected string JoinComment(string comment, string sapivoice)
        {
            // An empty SAPI part adds no marker, so clearing it through ReplaceSapiVoice leaves
            // only the comment, and GetSapiVoice then returns empty.
            if (string.IsNullOrEmpty(sapivoice)) { return comment; }   
            return comment + DBAccess.TypeSapiVoiceSplit + sapivoice;
        }

        /// <summary>
        /// プロジェクトのcommentフィールドからコメント部分を取得する
        /// </summary>
        /// <param name="text">commentフィールドの値</param>
        /// <returns>退避文字列</returns>
        protected string GetProjectComment(string text)
        {
            // Empty text has no comment; otherwise the comment is slot 0 of the three-part split.
            if (string.IsNullOrEmpty(text)) {
                return string.Empty;
            }
            var ret = this.SplitProjectComment(text);
            return ret[0];
        }

        /// <summary>
        /// プロジェクトのcommentフィールド内のコメント部分を置き換える
        /// </summary>
        /// <param name="text">commentフィールドの値</param>
        /// <param name="comment">コメント文字列</param>
        /// <returns>退避文字列</returns>
        protected string ReplaceProjectComment(string text, string comment)
        {
            // Split, change slot 0, join again, so the resume parts survive. Example:
            // "old<resumeid>12" with "new" gives "new<resumeid>12".
            var values = this.SplitProjectComment(text);
            values[0] = comment;
            return this.JoinProjectComment(values);
        }
        /// <summary>
        /// プロジェクトのcommentフィールドから作業再開ポイント部分を取得する
        /// </summary>
        /// <param name="text">commentフィールドの値</param>
        /// <returns>退避文字列</returns>
        protected string GetProjectResumeID(string text)
        {
            // Slot 1 of the split, empty when no resume marker is stored.
            if (string.IsNullOrEmpty(text)) {
                return string.Empty;
            }
            var ret = this.SplitProjectComment(text);
            return ret[1];
        }

        /// <summary>
        /// プロジェクトのcommentフィールドから作業再開最終フレーズポイント部分を取得する
        /// </summary>
        /// <param name="text">commentフィールドの値</param>
        /// <returns>退避文字列</returns>
        protected string GetProjectResumeLastPhraseID(string text)
        {
            // Slot 2 of the split, empty when no last-phrase marker is stored.
            if (string.IsNullOrEmpty(text)) {
                return string.Empty;
            }
            var ret = this.SplitProjectComment(text);
            return ret[2];
        }

        /// <summary>
        /// プロジェクトのcommentフィールド内の作業再開ポイント部分を置き換える
        /// </summary>
        /// <param name="text">commentフィールドの値</param>
        /// <param name="resumeid">作業再開ID文字列</param>
        /// <returns>退避文字列</returns>
        protected string ReplaceProjectResumeID(string text, string resumeid)
        {
            // Replaces slot 1 only; a null resumeid makes JoinProjectComment throw when it reads
            // the length.
            var values = this.SplitProjectComment(text);
            values[1] = resumeid;
            return this.JoinProjectComment(values);
        }
        /// <summary>
        /// プロジェクトのcommentフィールド内の作業再開最終フレーズポイント部分を置き換える
        /// </summary>
        /// <param name="text">commentフィールドの値</param>
        /// <param name="lastphraseid">作業再開最終フレーズ文字列</param>
        /// <returns>退避文字列</returns>
        protected string ReplaceProjectResumeLastPhraseID(string text, string lastphraseid)
        {
            // Replaces slot 2 only; an empty value drops the last-phrase marker on join.
            var values = this.SplitProjectComment(text);
            values[2] = lastphraseid;
            return this.JoinProjectComment(values);
        }

        #endregion

		#region その他のメソッド
		/// <summary>
		/// 最高IDを調べる
		/// </summary>
		/// <returns>最高フレーズID</returns>
		protected virtual long GetMaxPhraseID()
		{
			// Raises the counter on the cached project before returning it, so each call yields a
			// new id. Example: maxphraseid 41 becomes 42 and 42 is returned; no database write
			// happens here.
			this.Project.maxphraseid++;

			return this.Project.maxphraseid;
		}
		/// <summary>
		/// 指定IDのフレーズorderの値を求める
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">フレーズID</param>
		/// <returns>フレーズorder</returns>
		protected virtual long GetPhraseOrder(ProjectDataContext database, long id)
		{
			// フレーズが無い場合＝起動時
			if (database.t_phrase.Where(el => el.projectid == this.Project.projectid).Select(el => el.phraseorder).Count() <= 0) {
				// A project without phrases has order 0, which lets the range queries start at the
				// beginning.
				return 0;
			}
			// idの指定がない場合
			else if (id <= 0) {
				// An id of 0 or less stands for the end of the project: the highest phraseorder,
				// disabled phrases included.
				return database.t_phrase.Where(el => el.projectid == this.Project.projectid).Select(el => el.phraseorder).Max();
			}
			// idの指定がある場合
			else {
				// First throws InvalidOperationException when the id is not a phrase of the loaded
				// project.
				return database.t_phrase.Where(el =>
						el.projectid == this.Project.projectid && el.phraseid == id)
						.Select(el => el.phraseorder)
						.First();
			}
		}
		/// <summary>
		/// 指定IDに次の/前のフレーズIDの値を求める
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <param name="id">フレーズID</param>
		/// <param name="next">次のフレーズならtrue/前のフレーズならfalse</param>
		/// <param name="count">現在のフレーズから距離</param>
		/// <returns>フレーズID</returns>
		protected virtual long GetPhraseID(ProjectDataContext database, long id, bool next, long count)
		{
			// The target order is the order of id plus count when next is true, minus count
			// otherwise, and the phrase at that order is returned. Example: id at order 10 and
			// count 3 give order 13 forward or 7 backward. Disabled phrases are not excluded.
			var query = database.t_phrase.Where(el =>
						el.projectid == this.Project.projectid &&
						el.phraseorder ==
							database.t_phrase.Where(sub =>
								sub.projectid == this.Project.projectid &&
								sub.phraseid == id
							).Select(sub =>
								sub.phraseorder
							).First() + ((next == true) ? count : -count)
					).Select(el =>
						el.phraseid
					);

			// 0 is returned when no phrase sits at the target order, for instance past either end
			// of the project.
			if (query == null || query.Count() <= 0) { return 0; }

			return query.First();
		}

        /// <summary>
        /// 指定プロジェクト内における欠番PhraseOrderを取得する、その値を返す。存在しない場合はNULL
        /// </summary>
        /// <param name="database">データベースコネクション</param>
        /// <param name="projectid">プロジェクトID</param>
        /// <returns>なし時はNULL/あり時は欠番PhraseOrder配列</returns>
        protected virtual long[] GetMissingPhraseOrder(ProjectDataContext database, long projectid)
        {
			// The debug output and the stopwatch only report progress and timing; Debug.WriteLine
			// is compiled only into DEBUG builds.
			Debug.WriteLine("■GetMissingPhraseOrder-開始");
			var sw = new Stopwatch();
			sw.Start();

			try{
				Debug.WriteLine("1.トランザクション○");
				//生存
				if (!this.ExistMissingPhraseOrder(database, projectid)) {
					Debug.WriteLine("2.ExistMissingPhraseOrder()＝NOT");
					// null means the orders have no gaps according to the count check.
					return null;
				}

				Debug.WriteLine("2.ExistMissingPhraseOrder()＝OK");

				// The highest phraseorder sets the length of the expected sequence 1 to max.
				var maxphraseorder = database.t_phrase
					.Where(el => el.projectid == projectid)
					.Select(el => el.phraseorder).Max();

				// Builds the expected orders 1 through max. Example: stored orders 1, 2, 4 and 5
				// give max 5 and the expected list 1, 2, 3, 4, 5.
				var allphraseorders = new long[maxphraseorder];
				for(long index = 0; index < maxphraseorder; ++index) {
					allphraseorders[index] = index + 1;
				}

				Debug.WriteLine("3.プロジェクト内のデータベースの連続性をチェック開始");
				long[] existingphraseorders = database.t_phrase
					.Where(el => el.projectid == projectid)
					.OrderBy(el => el.phraseorder)
					.Select(el => el.phraseorder)
					.ToArray();

				// Except removes every stored order and also drops duplicates, so the example
				// above returns [3].
				return allphraseorders.Except(existingphraseorders).ToArray();
			} finally{
				sw.Stop();
				Debug.WriteLine("■GetMissingPhraseOrder-終了-[ms]=" + sw.ElapsedMilliseconds);
			}
		}

		/// <summary>
		/// 指定プロジェクト内におけるPhraseOrderの欠番生存を確認する
		/// </summary>
		/// <param name="database">データベースコネクション</param>
		/// <param name="projectid">プロジェクトID</param>
		/// <returns>なし時はFALSE/あり時はTrue</returns>
		protected virtual bool ExistMissingPhraseOrder(ProjectDataContext database, long projectid)
		{
			var sb = new StringBuilder();
			// One row comes back when the project's phrase count differs from its highest
			// phraseorder. Example: four phrases with max order 5 return a row and true. A project
			// with no phrases gives COUNT 0 against a NULL MAX, the HAVING test is not true, and
			// the result is false.
			sb.Append("SELECT '' FROM ProjectDatabase2.dbo.t_phrase ");
			sb.Append("WHERE projectid = {0} HAVING COUNT(*) <> MAX(phraseorder);");
			// {0} is a placeholder that ExecuteQuery passes as an SQL parameter.
			return database.ExecuteQuery<string>(sb.ToString(), projectid).Any();
		}

		/// <summary>
		/// DBを探索し、プロジェクトIDの要素がない数値を探して、それを返す
		/// </summary>
		/// <param name="database">DataContext</param>
		/// <returns>プロジェクトID</returns>
		protected virtual long GetProjectID(ProjectDataContext database)
		{
			// プロジェクトが無い場合＝起動時
			if (database.t_project.Select(el => el).Any() == false) {
				// An empty project table starts numbering at 1.
				return 1;
			}
			
			// Candidates are every existing id plus 0, with UNION removing the repeated zeros;
			// each candidate + 1 that is not already an id is free, and the smallest wins.
			// Example: ids 1, 2, 4 give candidates 0, 1, 2, 4, next values 1, 2, 3, 5, free 3 and
			// 5, result 3; ids 2 and 3 give 1.
			var sb = new StringBuilder();
			sb.Append("SELECT MIN(projectid+1) AS ID ");
			sb.Append("FROM (SELECT projectid FROM ProjectDatabase2.dbo.t_project ");
			sb.Append("UNION ");
			sb.Append("SELECT 0 AS seq FROM ProjectDatabase2.dbo.t_project) AS x ");
			sb.Append("WHERE (projectid+1) NOT IN(SELECT projectid FROM ProjectDatabase2.dbo.t_project)");

			// The query yields the single MIN row, which First takes.
			return database.ExecuteQuery<long>(sb.ToString()).First();
		}

        /// <summary>
        /// プロジェクトのcommentフィールド内のコメント部分を分割して取得する
        /// </summary>
        /// <param name="text">フィールドの値</param>
        /// <returns>退避文字列</returns>
        private string[] SplitProjectComment(string text)
        {
            // All three parts default to empty, so callers always get a three-element array with
            // no nulls.
            string comment = string.Empty;
            string resumeid = string.Empty;
            string lastphraseid = string.Empty;
            // 空の場合
            if (!string.IsNullOrEmpty(text)) {
                //先頭から分解
                string[] splitsText;
                // 再開IDが先に格納されている場合
                if (0 <= text.IndexOf(DBAccess.TypeResumeIDSplit)) {
                    // With a resume marker present, the comment is the text before it. Example:
                    // "memo<resumeid>12<resumelastphraseid>30" gives comment "memo", resume id
                    // "12" and last-phrase id "30".
                    splitsText = text.Split(new string[] { DBAccess.TypeResumeIDSplit }, StringSplitOptions.None);
                    comment = splitsText[0];
                    //再開IDと最終フレーズ情報が格納さているかを確認
                    if (0 <= splitsText[1].IndexOf(DBAccess.TypeResumeLastPhraseIDSplit)) {
                        //再開IDと最終フレーズIDの順番に格納されていることを前提に分割
                        splitsText = splitsText[1].Split(new string[] { DBAccess.TypeResumeLastPhraseIDSplit }, StringSplitOptions.None);
                        // The resume id is expected before the last-phrase id; only the first two
                        // segments of this split are used.
                        resumeid = splitsText[0];
                        lastphraseid = splitsText[1];
                    }
                    else {
                        //最終フレーズ情報が格納されていない場合は再開IDを取得
                        resumeid = splitsText[1];
                    }
                //最終フレーズ情報が格納されている場合
                } else if (0 <= text.IndexOf(DBAccess.TypeResumeLastPhraseIDSplit)) {
                    //分割
                    splitsText = text.Split(new string[] { DBAccess.TypeResumeLastPhraseIDSplit }, StringSplitOptions.None);
                    // Only the last-phrase marker is present here. Example:
                    // "memo<resumelastphraseid>30" gives "memo", "" and "30".
                    comment = splitsText[0];
                    lastphraseid = splitsText[1];
                }
                else
                {
                    //プロジェクトコメント以外の情報が格納されていない場合
                    comment = text;
                }
            }

            // Text with neither marker is all comment. Example: "memo" gives "memo", "" and "".
            return new string[] { comment, resumeid, lastphraseid };
        }

        /// <summary>
        /// コメント文字列配列からプロジェクトのcommentフィールドに格納できる形で再連結する
        /// </summary>
        /// <param name="comments">プロジェクトコメント</param>
        /// <returns>退避文字列</returns>
        protected string JoinProjectComment(string[] comments)
        {
            // Rebuilds the stored form in the order comment, resume part, last-phrase part, adding
            // each marker only when its part is non-empty. Example: "memo", "" and "30" give
            // "memo<resumelastphraseid>30", which SplitProjectComment reads back to the same
            // parts.
            string comment = string.Empty;
            comment = comments[0];
            // Parts 1 and 2 must not be null, since their Length is read.
            if (comments[1].Length > 0) {
                comment = comment + DBAccess.TypeResumeIDSplit + comments[1];
            }
            if (comments[2].Length > 0) {
                comment = comment + DBAccess.TypeResumeLastPhraseIDSplit + comments[2];
            }

            return comment;
        }
        #endregion
	}//end of Class
}// end of namespace
