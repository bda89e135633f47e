/*
 * Runs content format conversions as BackgroundWorker DoWork handlers, covering plain text, HTML,
 * XHTML, XML, CSV, DAISY, EPUB3 and a database. Each run pairs an analyzer that reads the source
 * with a converter that writes the target. Each public conversion method takes the write lock,
 * records the calling BackgroundWorker, builds the analyzer/converter pair for its format, passes
 * this class's event handlers on to the converter or authoring object, and calls Convert. Convert
 * starts an inner BackgroundWorker running ConvertImpl and polls it, passing cancellation and
 * progress to the outer worker. ConvertImpl opens the source, lets a CheckConvertContent handler
 * stop or adjust the run, converts, and writes the boolean outcome onto the outer DoWorkEventArgs.
 * Methods that fill the database then call SyncAddElement with a cancel flag and may copy the
 * inserted section ids back into the arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace Velvevio.Utility.Content
{
    /// <summary>
    /// One instance handles one conversion at a time. The analyzer, converter, outerWorker and
    /// converterArgs fields are shared by the public entry method, Convert and ConvertImpl, so
    /// every entry method holds rwlock's write lock for the whole run. The ReaderWriterLockSlim is
    /// created with the default no-recursion policy. Calling one entry method from inside another
    /// on the same thread therefore throws LockRecursionException instead of nesting.
    /// </summary>
    public class ContentConverter
    {
        /// <summary>
        /// 排他制御用のロック
        /// </summary>
        protected ReaderWriterLockSlim rwlock = new ReaderWriterLockSlim();
        /// <summary>
        /// コンテンツ変換用の引数
        /// </summary>
        public class ContentConverterArgs
        {
            /// <summary>
            /// Defaults are a fresh ConvertInfo, an empty separator list, BaseIndex and LimitCount
            /// of zero, and IsLimit false. Paths, encodings, Sections, TableDictionary and
            /// InsertedSections stay null until the caller or a conversion method sets them.
            /// </summary>
            public ContentConverterArgs()
            {
                // Info has a protected setter, so outside derived types this instance is fixed.
                // Callers fill its contents before a run, and ConvertImpl and the DAISY/EPUB3
                // methods write flags and error ids back into the same object.
                Info = new Single.Convert.Core.ConvertInfo();
                // The list starts empty rather than null, so Text2HtmlConverter,
                // TextFile2HtmlConverter and Epub3Text2DBConverter can always pass it to their
                // analyzers.
                SentenceSeparate = new List<string>();
                BaseIndex = 0;
                LimitCount = 0;
                IsLimit = false;
            }

            /// <summary>
            /// コンテンツのテキストファイル＞ソースの初期位置
            /// </summary>
            public string SrcPath { get; set; }
            /// <summary>
            /// HTML、Audio、Csv＞作成先の初期位置
            /// </summary>
            public string DestPath { get; set; }
            /// <summary>
            /// 複写元テキストファイル＞セクション対象外の位置
            /// </summary>
            public string CopyPath { get; set; }
            /// <summary>
            /// テキストファイルのエンコード
            /// </summary>
            public Encoding TextEncoding { get; set; }
            /// <summary>
            /// データベースファイルのパス
            /// </summary>
            public string DatabasePath { get; set; }
            /// <summary>
            /// 変換オプション
            /// </summary>
            public Single.Convert.Core.ConvertInfo Info { get; protected set; }
            /// <summary>
            /// 文節区切り文字
            /// </summary>
            public List<string> SentenceSeparate { get; set; }
            /// <summary>
            /// セクション
            /// </summary>
            public string[] Sections { get; set; }
            /// <summary>
            /// CSVコンテンツのパス
            /// </summary>
            public string ArchivePath { get; set; }
            /// <summary>
            /// 元テキストの基準インデックス
            /// </summary>
            public int BaseIndex { get; set; }
            /// <summary>
            /// 挿入した要素
            /// </summary>
            public string[] InsertedSections { get; set; }
            /// <summary>
            /// 出力の文字コード
            /// </summary>
            public Encoding OutputEncoding { get; set; }
            /// <summary>
            /// テーブルの辞書
            /// </summary>
            public Dictionary<string, List<string[]>> TableDictionary { get; set; }
            /// <summary>
            /// コンテンツ情報を変換するかどうか
            /// </summary>
            public bool IsConvertContentInfo { get; set; }
            /// <summary>
            /// コンテンツ制作プロデューサーが制作したコンテンツかどうか
            /// </summary>
            public bool ContentsIsMadeInProducer { get; set; }
            /// <summary>
            /// 死活監視 ファイルサイズの上限 
            /// </summary>
            public int LimitCount { get; set; }
            /// <summary>
            /// Output flag. TextFile2HtmlConverter copies the TextFileAnalyzer's IsLimit here in
            /// its finally block, so the flag is written even when the conversion threw. None of
            /// the other methods shown touch it.
            /// </summary>
            public bool IsLimit { get; set; }
            
        }
        /// <summary>
        /// コンテンツ変換実処理用の引数
        /// </summary>
        protected ContentConverterArgs converterArgs;
        /// <summary>
        /// バックグラウンドワーカーの実体
        /// </summary>
        protected BackgroundWorker outerWorker;
        /// <summary>
        /// バックグラウンドワーカーの実処理の引数
        /// </summary>
        protected DoWorkEventArgs outerEventArgs;
        /// <summary>
        /// コンテンツを解析するアクセサ
        /// </summary>
        protected Single.Analyze.Core.IAnalyzer analyzer;
        /// <summary>
        /// コンテンツを変換するアクセサ
        /// </summary>
        protected Single.Convert.Core.IConverter converter;
        /// <summary>
        /// コンテンツへのパス
        /// </summary>
        protected string path;
        /// <summary>
        /// 進捗率の加算分
        /// </summary>
        public int BasePercentProgress { get; set; }
        /// <summary>
        /// 進捗率の分母
        /// </summary>
        public int Denominator { get; set; }
        /// <summary>
        /// Starts with progress offset 0 and denominator 1, so a standalone run reports from 0 up
        /// to 100. A caller chaining several runs into one progress bar adjusts both properties
        /// between runs.
        /// </summary>
        public ContentConverter(string path)
        {
            this.path = path;
            this.BasePercentProgress = 0;
            // Convert divides converter progress by this value with integer division, so it must
            // never be zero. For example, three chained runs could use Denominator 3 with
            // BasePercentProgress 0, 33 and 66 in turn.
            this.Denominator = 1;
        }
        
        #region イベント

        #region メソッド

        /// <summary>
        /// コンテンツ情報の検査イベント
        /// </summary>
        public event EventHandler<Velvevio.Utility.Event.SimpleEventArgs<CheckConvertContentArgs>> CheckConvertContent;

        /// <summary>
        /// 入力テキストの変換イベント
        /// </summary>
        public virtual event EventHandler<Velvevio.Utility.Event.SimpleEventArgs<Dictionary<string, string>>> ConvertText;
        /// <summary>
        /// 入力テキストの変換イベント2
        /// </summary>
        public event Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<Velvevio.Utility.Content.Element.TextElement>> ConvertText2Audio;
        /// <summary>
        /// ファイルの複写イベント
        /// </summary>
        public virtual event Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<string[]>> ConvertCopyFile;

        #endregion

        /// <summary>
        /// XML変換用にHTMLのファイル名情報を支援ソフトから取得するイベント
        /// </summary>
        public event EventHandler<Velvevio.Utility.Event.SimpleEventArgs<Dictionary<string, string>>> Xml2HtmlHtmlNameInfo;
        /// <summary>
        /// XML変換用にソート済みのテキストIDを支援ソフトから取得するイベント
        /// </summary>
        public event EventHandler<Velvevio.Utility.Event.SimpleEventArgs<Dictionary<string, string>>> Xml2HtmlSortedTextID;
        /// <summary>
        /// XML変換用にXMLのファイルパス情報を支援ソフトから取得するイベント
        /// </summary>
        public event Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<string[]>> Xml2HtmlGetXmlConvertInfo;
        /// <summary>
        /// HTML変換用にXMLの変換情報を取得するイベント
        /// </summary>
        public event Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<string[]>> Html2XmlGetXmlConvertInfo;
        /// <summary>
        /// HTMLテーブルのID取得イベント
        /// </summary>
        public event Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<string[]>> Html2XmlRequestTableID;
        /// <summary>
        /// HTMLが最終HTMLかどうかの判定イベント
        /// </summary>
        public event Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<string>> Html2XmlIsLastHtml;
        
        /// <summary>
        /// 出力先のパスを取得するイベント
        /// </summary>
        public virtual event Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<string>> GetDistPath;

        #region CSV対応

        /// <summary>
        /// 事前ファイルコピーでテキスト要素と図画ファイルのファイル名を変更する場合(コンテンツズレ)
        /// </summary>
        public event Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<string>> Csv2DBChangeTextName;

        /// <summary>
        /// 事前ファイルコピーで音声ファイルのファイル名を変更する場合(エンコード不正)
        /// </summary>
        public event Velvevio.Utility.Event.ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<string>> Csv2DBChangeAudioName;
        /// <summary>
        ///  Csv2DBで、TextIDを変更した場合
        /// </summary>
        public event EventHandler<Velvevio.Utility.Event.SimpleEventArgs<string[]>> Csv2DBChangedTextID;
        /// <summary>
        ///  Csv2DB変換処理終了前のイベント
        /// </summary>
        public event Velvevio.Utility.Event.ReturnObjectEventHandler<DoWorkEventArgs> Csv2DBPreCommit;

        #endregion

        #endregion

        #region テキストオンリーインポート変換処理

        /// <summary>
        /// DoWork handler that converts text to HTML using the ruby authoring. With
        /// ContentConverterArgs, the TextAnalyzer splits text on args.SentenceSeparate and the
        /// HtmlConverter receives args.BaseIndex. Any other argument gets a default TextAnalyzer,
        /// but Convert then only sets e.Result to false without running it.
        /// </summary>
        public void Text2HtmlConverter(object sender, DoWorkEventArgs e)
        {
            // The lock is taken before any shared field is touched and released in finally. A
            // second call on this instance waits until this run has cleared outerWorker.
            this.rwlock.EnterWriteLock();
            // Any exception is swallowed. The caller then sees whatever Result was last written:
            // false from entry, or ConvertImpl's value.
            try
            {
                // Convert reads outerWorker's cancellation and progress properties without a null
                // check, so this must run with a BackgroundWorker as sender. Setting Result to
                // false first means any path that never reaches ConvertImpl's assignment reports
                // failure.
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                // The converter is created before the argument check, so both branches below
                // convert with the same ruby authoring.
                this.converter = new Single.Convert.Html.HtmlConverter(new Single.Authoring.Html.VelvevioHtmlRubyAuthoring());
                if (e.Argument is ContentConverterArgs)
                {
                    ContentConverterArgs args = (ContentConverterArgs)e.Argument;
                    this.analyzer = new Single.Analyze.Text.TextAnalyzer(args.SentenceSeparate);
                    (converter as Single.Convert.Html.HtmlConverter).BaseIndex = args.BaseIndex;
                }
                else
                {
                    this.analyzer = new Single.Analyze.Text.TextAnalyzer();
                }
                // Convert blocks until the inner worker finishes, so the lock is still held when
                // the result is known.
                this.Convert(e);
            }
            catch (Exception) { }
            finally
            {
                // outerWorker is cleared before the lock is released, so a later run never sees
                // the worker of a finished one.
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Same flow as Text2HtmlConverter, but the analyzer reads a file with the given encoding.
        /// It also hands over args.LimitCount and reports back through args.IsLimit.
        /// </summary>
        public void TextFile2HtmlConverter(object sender, DoWorkEventArgs e)
        {
            this.rwlock.EnterWriteLock();
            // Declared outside the try block so the finally block can still write IsLimit back
            // after a failure.
            ContentConverterArgs args = null;

            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                this.converter = new Single.Convert.Html.HtmlConverter(new Single.Authoring.Html.VelvevioHtmlRubyAuthoring());
                if (e.Argument is ContentConverterArgs)
                {
                    args = (ContentConverterArgs)e.Argument;
                    // args.TextEncoding is the input file's encoding. LimitCount is passed to the
                    // analyzer before Convert runs, and the analyzer's IsLimit flag is read back
                    // in finally.
                    this.analyzer = new Single.Analyze.Text.TextFileAnalyzer(args.TextEncoding, args.SentenceSeparate);
                    (converter as Single.Convert.Html.HtmlConverter).BaseIndex = args.BaseIndex;
                    (analyzer as Single.Analyze.Text.TextFileAnalyzer).LimitCount = args.LimitCount;
                }
                else
                {
                    // Without ContentConverterArgs the analyzer gets a null encoding. Convert then
                    // marks the run failed without opening anything.
                    this.analyzer = new Single.Analyze.Text.TextFileAnalyzer(null);
                }
                this.Convert(e);
                
            }
            catch (Exception) { }
            finally
            {
                if (args != null)
                {
                    // Runs on success, failure and cancellation alike, because it is in finally.
                    // The caller can inspect args.IsLimit once the worker completes.
                    args.IsLimit = ((Single.Analyze.Text.TextFileAnalyzer)this.analyzer).IsLimit;
                }
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        #endregion

        #region DB

        /// <summary>
        /// html*→DB変換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Html2DBConverter(object sender, DoWorkEventArgs e)
        {
            // DoWork handler that converts HTML into database elements. VelvevioHtmlAnalyzer reads
            // the source, and a DBConverter writes through DBAuthoring into a DBAccessExCache.
            // SyncAddElement is called only after Convert returns.
            this.rwlock.EnterWriteLock();
            try
            {
                // Kept null until valid arguments arrive. The post-Convert sync step is skipped
                // while it is null.
                Access.DB.Express.DBAccessExCache acs = null;

                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                this.analyzer = new Single.Analyze.Html.VelvevioHtmlAnalyzer();

                // Only ContentConverterArgs is accepted. Anything else throws ArgumentException,
                // which the catch turns into Result = false.
                ContentConverterArgs args = e.Argument as ContentConverterArgs;
                if (args != null)
                {
                    // The cache over args.DatabasePath collects what DBAuthoring produces. Its
                    // contents are settled by SyncAddElement after Convert, and the cancel flag
                    // decides the outcome.
                    acs = new Access.DB.Express.DBAccessExCache(args.DatabasePath);

                    acs.InsertID = null;
                    // InsertID is set only from a non-empty first section. For example, Sections
                    // {"S3", "S9"} gives "S3", while Sections {""} or an empty array leaves it
                    // null. Later entries are never read.
                    if (args.Sections != null && args.Sections.Length > 0 &&
                        !(string.IsNullOrEmpty(args.Sections[0])))
                    {
                        acs.InsertID = args.Sections[0];
                    }

                    // The converter is also told not to convert content info. Csv2DBConverter
                    // instead takes that flag from args.
                    this.converter = new Single.Convert.DB.DBConverter(
                        new Single.Authoring.DB.DBAuthoring(acs));

                    // When CntInfo is null, the analyzer keeps its own default vertical setting.
                    if (args.Info.CntInfo != null)
                    {
                        (analyzer as Single.Analyze.Html.VelvevioHtmlAnalyzer).IsVertical =
                            args.Info.CntInfo.IsVertical;
                    }

                    (converter as Single.Convert.DB.DBConverter).IsConvertContentInfo = false;
                }
                else
                {
                    throw new ArgumentException();
                }

                // ConvertImpl writes the boolean outcome onto this same e before Convert returns.
                this.Convert(e);

                if (acs != null)
                {
                    // isCancel is true when ConvertImpl reported false or the outer worker was
                    // cancelled. The unboxing cast requires e.Result to hold a bool. That holds
                    // whenever the sender was a BackgroundWorker, because Result was set to false
                    // at entry.
                    bool isCancel = !(bool)e.Result || e.Cancel;
                    // A false return from SyncAddElement marks the whole run failed, even if the
                    // conversion itself succeeded.
                    if (!acs.SyncAddElement(isCancel))
                    {
                        e.Result = false;
                    }
                    else
                    {
                        // InsertedSections is copied back into the caller's args only when
                        // SyncAddElement succeeded. This includes a cancelled run for which it
                        // returned true.
                        args.InsertedSections = acs.InsertedSections;
                    }
                }
            }
            catch (Exception) { e.Result = false; }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }
        /// <summary>
        /// CSV→DB変換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Csv2DBConverter(object sender, DoWorkEventArgs e, string workspace, bool oldZipFlg)
        {
            // DoWork handler that converts CSV content into database elements. workspace and
            // oldZipFlg choose the analyzer, and four Csv2DB events plus ConvertCopyFile are
            // passed to the DBConverter. A PreCommit handler may veto the run or turn it into a
            // cancellation before SyncAddElement. On success the cache's auto pages are renewed.
            this.rwlock.EnterWriteLock();
            try
            {
                Access.DB.Express.DBAccessExCache acs = null;

                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }
				// oldZipFlg selects the older CsvAnalyzer. Otherwise CsvAnalyzer2 is used and
				// workspace is passed to SetWorkPath.
				if(oldZipFlg) {
                    this.analyzer = new Single.Analyze.Csv.CsvAnalyzer();
                 }
				else {
                    this.analyzer = new Single.Analyze.Csv2.CsvAnalyzer2();
                    (analyzer as Single.Analyze.Csv2.CsvAnalyzer2).SetWorkPath(workspace);
                }

                if (e.Argument is ContentConverterArgs)
                {
                    ContentConverterArgs args = e.Argument as ContentConverterArgs;
                    if (args != null)
                    {
                        acs = new Access.DB.Express.DBAccessExCache(args.DatabasePath);

                        // Unlike Html2DBConverter, an empty-string first section is still used as
                        // InsertID here. Only a null or empty Sections array gives null.
                        if ((args.Sections != null) && (args.Sections.Length > 0))
                        {
                            acs.InsertID = args.Sections[0];
                        }
                        else
                        {
                            acs.InsertID = null;
                        }

                        // TextFormat comes from FormatCommonID when IsCommonID is set, and from
                        // FormatTextID otherwise.
                        if (args.Info.IsCommonID)
                        {
                            acs.TextFormat = args.Info.FormatCommonID;
                        }
                        else
                        {
                            acs.TextFormat = args.Info.FormatTextID;
                        }

                        // The += lines that follow copy the handlers attached to this object's
                        // events at this moment onto the DBConverter. Handlers added to this
                        // object later are not seen by this run, and an event with no handlers
                        // adds nothing.
                        this.converter = new Single.Convert.DB.DBConverter(
                            new Single.Authoring.DB.DBAuthoring(acs));

                        (converter as Single.Convert.DB.DBConverter).ConvertCopyFile += this.ConvertCopyFile;
                        (converter as Single.Convert.DB.DBConverter).ChangeTextName += this.Csv2DBChangeTextName;
                        (converter as Single.Convert.DB.DBConverter).ChangedTextID += this.Csv2DBChangedTextID;
                        (converter as Single.Convert.DB.DBConverter).ChangeAudioName += this.Csv2DBChangeAudioName;
                        // The content-info flag comes from args here, where Html2DBConverter
                        // forces it to false.
                        converter.IsConvertContentInfo = args.IsConvertContentInfo;
                    }
                    else
                    {
                        throw new ArgumentException();
                    }
                }
                else
                {
                    throw new ArgumentException();
                }

                // After Convert, e.Result holds ConvertImpl's outcome and e.Cancel records whether
                // the outer worker asked to stop.
                this.Convert(e);

                if (acs != null)
                {
                    bool isCancel = !(bool)e.Result || e.Cancel;
                    // PreCommit is raised only for a run that reported success and was not
                    // cancelled.
                    if (!isCancel)
                    {
                        // コミット前に処理
                        if (this.Csv2DBPreCommit != null)
                        {
                            // When several handlers are attached to a value-returning delegate,
                            // only the last one's return value is used. That value is unboxed to
                            // bool. Returning false sets Result to false and leaves without
                            // calling SyncAddElement or RenewAutoPage, and finally still releases
                            // the lock.
                            var retObj = this.Csv2DBPreCommit(sender, e);
                            // 失敗
                            if (!(bool)retObj)
                            {
                                e.Result = false;
                                return;
                            }


                            // PreCommit中にキャンセルされた場合の処理
                            // ロールバックする
                            if (e.Cancel)
                            {
                                // A PreCommit handler may set e.Cancel. The run then takes the
                                // cancel path into SyncAddElement instead of the normal one.
                                isCancel = true;
                            }
                        }
                    }


                    // RenewAutoPage and the InsertedSections copy-back run only when
                    // SyncAddElement returns true. This can include a cancelled run.
                    if (acs.SyncAddElement(isCancel))
                    {
                        acs.RenewAutoPage();
                        ((ContentConverterArgs)e.Argument).InsertedSections = acs.InsertedSections;
                    }
                    else
                    {
                        e.Result = false;
                    }
                }
            }
            catch (Exception) { e.Result = false; }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// DB→CSV変換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DB2CsvConverter(object sender, DoWorkEventArgs e)
        {
            // DoWork handler that exports the database to CSV. DBAnalyzer reads args.DatabasePath,
            // and CsvConverter gets args.Sections and the current ConvertCopyFile handlers. No
            // extra step follows Convert, so Result is whatever ConvertImpl wrote.
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    ContentConverterArgs args = e.Argument as ContentConverterArgs;
                    this.analyzer = new Single.Analyze.DB.DBAnalyzer(args.DatabasePath);
                    this.converter = new Single.Convert.Csv.CsvConverter(new Single.Authoring.Csv.CsvAuthoring());
                    ((Single.Convert.Csv.CsvConverter)this.converter).Sections = args.Sections;
                    ((Single.Convert.Csv.CsvConverter)this.converter).ConvertCopyFile += this.ConvertCopyFile;
                }
                else
                {
                    // Rejected arguments are swallowed by the catch, leaving Result false as set
                    // at entry.
                    throw new ArgumentException();
                }

                this.Convert(e);
            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }


        #endregion

        #region ブレイユ(DAISY2)

        /// <summary>
        /// DB→DAISY2 変換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DB2Daisy2Converter(object sender, DoWorkEventArgs e)
        {
            // DoWork handler that converts the database to DAISY2 with audio. Text, text-to-audio
            // and copy-file handlers are forwarded, and args.OutputEncoding becomes the output
            // file encoding. On failure, the position of the converter's current TTS element is
            // recorded in args.Info.
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    ContentConverterArgs args = e.Argument as ContentConverterArgs;
                    this.analyzer = new Single.Analyze.DB.DBAnalyzer(args.DatabasePath);
                    // Created with no constructor arguments. Everything it needs arrives through
                    // the events and FileEncoding below, plus the Info passed to ConvertContent.
                    this.converter = new Single.Convert.Daisy.Daisy2.Daisy2AudioConverter();
                    ((Single.Convert.Daisy.Daisy2.Daisy2AudioConverter)this.converter).ConvertText2Audio += this.ConvertText2Audio;
                    ((Single.Convert.Daisy.Daisy2.Daisy2AudioConverter)this.converter).ConvertText += this.ConvertText;
                    ((Single.Convert.Daisy.Daisy2.Daisy2AudioConverter)this.converter).ConvertCopyFile += this.ConvertCopyFile;
					((Single.Convert.Daisy.Daisy2.Daisy2AudioConverter)this.converter).FileEncoding = args.OutputEncoding;
                }
                else
                {
                    throw new ArgumentException();
                }

                this.Convert(e);
                // Reached on any false Result: a conversion that returned false, a failed open, or
                // a vetoed run. In each case the NaviID and SyncID of the converter's
                // TTSTextElement are copied into Info.ErrorNaviID and ErrorSyncID.
                if (!(bool)e.Result)
                {
                    ContentConverterArgs args = (ContentConverterArgs)e.Argument;
                    args.Info.ErrorNaviID = ((Single.Convert.Daisy.Daisy2.Daisy2Converter)this.converter).TTSTextElement.NaviID;
                    args.Info.ErrorSyncID = ((Single.Convert.Daisy.Daisy2.Daisy2Converter)this.converter).TTSTextElement.SyncID;
                }
            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// DB→DAISY2 音声変換（単体変換）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DB2Daisy2AudioConverter(object sender, DoWorkEventArgs e)
        {
            // Same as DB2Daisy2Converter, but only ConvertText2Audio is forwarded. ConvertText and
            // ConvertCopyFile handlers are not attached to this converter.
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    ContentConverterArgs args = e.Argument as ContentConverterArgs;
                    this.analyzer = new Single.Analyze.DB.DBAnalyzer(args.DatabasePath);
                    this.converter = new Single.Convert.Daisy.Daisy2.Daisy2AudioConverter();
                    ((Single.Convert.Daisy.Daisy2.Daisy2AudioConverter)this.converter).ConvertText2Audio += this.ConvertText2Audio;
                    ((Single.Convert.Daisy.Daisy2.Daisy2AudioConverter)this.converter).FileEncoding = args.OutputEncoding;
                }
                else
                {
                    throw new ArgumentException();
                }

                this.Convert(e);
                // As in DB2Daisy2Converter, a false Result copies the current TTS element's ids
                // into Info for the caller.
                if (!(bool)e.Result)
                {
                    ContentConverterArgs args = (ContentConverterArgs)e.Argument;
                    args.Info.ErrorNaviID = ((Single.Convert.Daisy.Daisy2.Daisy2Converter)this.converter).TTSTextElement.NaviID;
                    args.Info.ErrorSyncID = ((Single.Convert.Daisy.Daisy2.Daisy2Converter)this.converter).TTSTextElement.SyncID;
                }
            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        #endregion

        #region ブレイユ(DAISY3)

        /// <summary>
        /// DB→DAISY3 変換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DB2Daisy3Converter(object sender, DoWorkEventArgs e)
        {
            // DoWork handler that converts the database to DAISY3. The DBAnalyzer also gets
            // args.TableDictionary, and text-to-audio, text and copy-file handlers are forwarded.
            // A failed run records the TTS element's NaviID and SyncID in args.Info.
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    ContentConverterArgs args = e.Argument as ContentConverterArgs;
                    this.analyzer = new Single.Analyze.DB.DBAnalyzer(args.DatabasePath);
                    ((Single.Analyze.DB.DBAnalyzer)this.analyzer).TableDictionary = args.TableDictionary;
                    this.converter = new Single.Convert.Daisy.Daisy3.Daisy3Converter();
                    ((Single.Convert.Daisy.Daisy3.Daisy3Converter)this.converter).ConvertText2Audio += this.ConvertText2Audio;
                    ((Single.Convert.Daisy.Daisy3.Daisy3Converter)this.converter).ConvertText += this.ConvertText;
                    ((Single.Convert.Daisy.Daisy3.Daisy3Converter)this.converter).ConvertCopyFile += this.ConvertCopyFile;
                }
                else
                {
                    throw new ArgumentException();
                }

                this.Convert(e);
                // Any false Result, not only a converter failure, copies the error ids from
                // TTSTextElement.
                if (!(bool)e.Result)
                {
                    ContentConverterArgs args = (ContentConverterArgs)e.Argument;
                    args.Info.ErrorNaviID = ((Single.Convert.Daisy.Daisy3.Daisy3Converter)this.converter).TTSTextElement.NaviID;
                    args.Info.ErrorSyncID = ((Single.Convert.Daisy.Daisy3.Daisy3Converter)this.converter).TTSTextElement.SyncID;
                }
            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// DB→DAISY3(テキスト要素のみ)変換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DB2Daisy3TextConverter(object sender, DoWorkEventArgs e)
        {
            // Text-only DAISY3 variant. It forwards only ConvertText and ConvertCopyFile, attaches
            // no audio handler, and copies no error ids on failure.
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    ContentConverterArgs args = e.Argument as ContentConverterArgs;
                    this.analyzer = new Single.Analyze.DB.DBAnalyzer(args.DatabasePath);
                    ((Single.Analyze.DB.DBAnalyzer)this.analyzer).TableDictionary = args.TableDictionary;
                    // Created as Daisy3TextConverter but subscribed through Daisy3Converter, whose
                    // events are where the handlers are attached.
                    this.converter = new Single.Convert.Daisy.Daisy3.Daisy3TextConverter();
                    ((Single.Convert.Daisy.Daisy3.Daisy3Converter)this.converter).ConvertText += this.ConvertText;
                    ((Single.Convert.Daisy.Daisy3.Daisy3Converter)this.converter).ConvertCopyFile += this.ConvertCopyFile;
                }
                else
                {
                    throw new ArgumentException();
                }

                this.Convert(e);
            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// DB→DAISY3 音声変換（単体変換）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DB2Daisy3AudioConverter(object sender, DoWorkEventArgs e)
        {
            // DAISY3 audio variant. Unlike DB2Daisy3Converter, its DBAnalyzer gets no
            // TableDictionary. It still forwards all three handlers and records error ids on
            // failure.
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    ContentConverterArgs args = e.Argument as ContentConverterArgs;
                    this.analyzer = new Single.Analyze.DB.DBAnalyzer(args.DatabasePath);
                    this.converter = new Single.Convert.Daisy.Daisy3.Daisy3AudioConverter();
                    ((Single.Convert.Daisy.Daisy3.Daisy3Converter)this.converter).ConvertText += this.ConvertText;
                    ((Single.Convert.Daisy.Daisy3.Daisy3Converter)this.converter).ConvertText2Audio += this.ConvertText2Audio;
                    ((Single.Convert.Daisy.Daisy3.Daisy3Converter)this.converter).ConvertCopyFile += this.ConvertCopyFile;
                }
                else
                {
                    throw new ArgumentException();
                }

                this.Convert(e);
                if (!(bool)e.Result)
                {
                    ContentConverterArgs args = (ContentConverterArgs)e.Argument;
                    args.Info.ErrorNaviID = ((Single.Convert.Daisy.Daisy3.Daisy3Converter)this.converter).TTSTextElement.NaviID;
                    args.Info.ErrorSyncID = ((Single.Convert.Daisy.Daisy3.Daisy3Converter)this.converter).TTSTextElement.SyncID;
                }
            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        #endregion

        #region Epub3

        /// <summary>
        /// DB→EPUB3 変換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DB2EPUB3Converter(object sender, DoWorkEventArgs e)
        {
            // DoWork handler that converts the database to EPUB3. It mirrors DB2Daisy3Converter:
            // TableDictionary goes to the analyzer, three handlers are forwarded, and the failure
            // position is recorded from TTSTextElement.
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    ContentConverterArgs args = e.Argument as ContentConverterArgs;
                    this.analyzer = new Single.Analyze.DB.DBAnalyzer(args.DatabasePath);
                    ((Single.Analyze.DB.DBAnalyzer)this.analyzer).TableDictionary = args.TableDictionary;
                    this.converter = new Single.Convert.EPUB3.EPUB3Converter();
                    ((Single.Convert.EPUB3.EPUB3Converter)this.converter).ConvertText2Audio += this.ConvertText2Audio;
                    ((Single.Convert.EPUB3.EPUB3Converter)this.converter).ConvertText += this.ConvertText;
                    ((Single.Convert.EPUB3.EPUB3Converter)this.converter).ConvertCopyFile += this.ConvertCopyFile;
                }
                else
                {
                    throw new ArgumentException();
                }

                this.Convert(e);
                // Any false Result copies the EPUB3 converter's current TTS element ids into Info.
                if (!(bool)e.Result)
                {
                    ContentConverterArgs args = (ContentConverterArgs)e.Argument;
                    args.Info.ErrorNaviID = ((Single.Convert.EPUB3.EPUB3Converter)this.converter).TTSTextElement.NaviID;
                    args.Info.ErrorSyncID = ((Single.Convert.EPUB3.EPUB3Converter)this.converter).TTSTextElement.SyncID;
                }
            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// DB→EPUB3テキストのみ 変換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DB2EPUB3TextConverter(object sender, DoWorkEventArgs e)
        {
            // Text-only EPUB3 variant. Only ConvertText and ConvertCopyFile are forwarded, and
            // nothing is copied into Info on failure.
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    ContentConverterArgs args = e.Argument as ContentConverterArgs;
                    this.analyzer = new Single.Analyze.DB.DBAnalyzer(args.DatabasePath);
                    ((Single.Analyze.DB.DBAnalyzer)this.analyzer).TableDictionary = args.TableDictionary;
                    this.converter = new Single.Convert.EPUB3.EPUB3TextConverter();
                    ((Single.Convert.EPUB3.EPUB3Converter)this.converter).ConvertText += this.ConvertText;
                    ((Single.Convert.EPUB3.EPUB3Converter)this.converter).ConvertCopyFile += this.ConvertCopyFile;
                }
                else
                {
                    throw new ArgumentException();
                }

                this.Convert(e);
            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        #endregion

        #region Daisy2h,Daisy3h,Epub3h,　T2 支援ソフト→DB化

        /// <summary>
        /// DoWork handler that imports DAISY2 or DAISY3 content into the database. The DAISY
        /// version in args.Info and isTextOnly choose one of four analyzers, and the Xml2Html name
        /// and sorted-id events are forwarded to the DBConverter.
        /// </summary>
        public void Daisy2DBConverter(object sender, DoWorkEventArgs e, bool isTextOnly)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                Access.DB.Express.DBAccessExCache acs = null;
                    
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }
                // This cast runs before the type check below. A different argument type therefore
                // fails here with InvalidCastException, and the catch turns that into Result =
                // false.
                ContentConverterArgs args = (ContentConverterArgs)e.Argument;
                // Any ConvertDaisy value other than Daisy3 takes the DAISY2 analyzers.
                if (args.Info.ConvertDaisy.Equals(Single.Convert.Core.ConvertInfo.DaisyVersion.Daisy3))
                {
                    if (isTextOnly)
                    {
                        this.analyzer = new Single.Analyze.Daisy.Daisy3.Daisy3TextAnalyzer();
                    }
                    else
                    {
                        this.analyzer = new Single.Analyze.Daisy.Daisy3.Daisy3Analyzer();
                    }
                }
                else
                {
                    if (isTextOnly)
                    {
                        this.analyzer = new Single.Analyze.Daisy.Daisy2.Daisy2TextAnalyzer();
                    }
                    else
                    {
                        this.analyzer = new Single.Analyze.Daisy.Daisy2.Daisy2Analyzer();
                    }
                }

                if (e.Argument is ContentConverterArgs)
                {
                    acs = new Access.DB.Express.DBAccessExCache(args.DatabasePath);

                    // HtmlNameInfo and SortedTextID receive the handlers currently attached to
                    // Xml2HtmlHtmlNameInfo and Xml2HtmlSortedTextID.
                    this.converter = new Single.Convert.DB.DBConverter(
                        new Single.Authoring.DB.DBAuthoring(acs));

                    (converter as Single.Convert.DB.DBConverter).HtmlNameInfo += this.Xml2HtmlHtmlNameInfo;
                    (converter as Single.Convert.DB.DBConverter).SortedTextID += this.Xml2HtmlSortedTextID;
                }
                else
                {
                    throw new ArgumentException();
                }

                this.Convert(e);

                if (acs != null)
                {
                    // Same cancel rule as the other database imports: a false outcome or a
                    // cancellation sends the cancel flag to SyncAddElement.
                    bool isCancel = !(bool)e.Result || e.Cancel;
                    if (!acs.SyncAddElement(isCancel))
                    {
                        e.Result = false;
                    }
                }
            }
            catch (Exception ) { e.Result = false; }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        #endregion

        #region EPUB3

        /// <summary>
        /// EPUB3 → DB変換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Epub32DBConverter(object sender, DoWorkEventArgs e)
        {
            // DoWork handler that imports an EPUB3 package into the database. Unlike most methods
            // here, its catch rethrows. Exceptions propagate after finally releases the lock, and
            // under a BackgroundWorker they surface in RunWorkerCompletedEventArgs.Error.
            this.rwlock.EnterWriteLock();
            try
            {
                Access.DB.Express.DBAccessExCache acs = null;

                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                // The analyzer is assigned before the arguments are checked, because ZipThawing is
                // called on it right away.
                this.analyzer = new Single.Analyze.Epub3.Epub3Analyzer();

                Single.Analyze.Epub3.Epub3Analyzer epub3Analyzer;
                // ZipThawing receives the current SrcPath, and its return value replaces
                // args.SrcPath. The caller's args are changed by this call, and ConvertImpl opens
                // the returned path.
                epub3Analyzer = (Single.Analyze.Epub3.Epub3Analyzer)this.analyzer;
                ((ContentConverterArgs)e.Argument).SrcPath = epub3Analyzer.ZipThawing(((ContentConverterArgs)e.Argument).SrcPath);

                if (e.Argument is ContentConverterArgs)
                {
                    acs = new Access.DB.Express.DBAccessExCache(((ContentConverterArgs)e.Argument).DatabasePath);

                    this.converter = new Single.Convert.DB.DBConverter(
                        new Single.Authoring.DB.DBAuthoring(acs));

                    (converter as Single.Convert.DB.DBConverter).HtmlNameInfo += this.Xml2HtmlHtmlNameInfo;
                    (converter as Single.Convert.DB.DBConverter).SortedTextID += this.Xml2HtmlSortedTextID;
                }
                else
                {
                    throw new ArgumentException();
                }
                // The vertical flag is set through the XhtmlAnalyzer view of the Epub3Analyzer,
                // and only when CntInfo is present.
                if (((ContentConverterArgs)e.Argument).Info.CntInfo != null)
                {
                    (analyzer as Single.Analyze.Xhtml.XhtmlAnalyzer).IsVertical =
                        ((ContentConverterArgs)e.Argument).Info.CntInfo.IsVertical;
                }

                //  変換処理開始メソッド
                this.Convert(e);

                if (acs != null)
                {
                    bool isCancel = !(bool)e.Result || e.Cancel;
                    if (!acs.SyncAddElement(isCancel))
                    {
                        e.Result = false;
                    }
                }
            }
            catch (Exception ) { throw; }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

   

        #region コンテンツ制作プロデューサーで作成されていないものへの対応
        /// <summary>
        /// Uses a new Epub3TextAnalyzer2 and touches neither the lock nor any shared field. It can
        /// run alongside a conversion.
        /// </summary>
        public string GetContentGenerator(string path)
        {
            var analyzer = new Single.Analyze.Epub3.Epub3TextAnalyzer2();

            return analyzer.GetContentGenerator(path);
        }

        /// <summary>
        /// Returns only the file name part of the NCX path the analyzer finds. For example,
        /// "OEBPS/toc.ncx" gives "toc.ncx". When no path is found, the result is an empty string.
        /// </summary>
        public string GetNavigationFilename(string path)
        {
            var analyzer = new Single.Analyze.Epub3.Epub3TextAnalyzer2();

            var ncxPath = analyzer.GetNcxPath(path);

            string result = string.Empty;
            if (!string.IsNullOrEmpty(ncxPath))
            {
                // GetNcxPath is called again here, and the segment after the last '/' is kept. A
                // path without '/' is returned whole.
                result = analyzer.GetNcxPath(path).Split('/').Last();
            }
            return result;
        }

        #endregion

        /// <summary>
        /// EPUB3テキストファイル変換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Epub3Text2DBConverter(object sender, DoWorkEventArgs e)
        {
            // DoWork handler that imports EPUB3 text into the database. ContentsIsMadeInProducer
            // chooses between the two text analyzers. Like Epub32DBConverter, it unpacks the
            // package, replaces args.SrcPath with the returned path, and rethrows exceptions.
            this.rwlock.EnterWriteLock();
            try
            {
                Access.DB.Express.DBAccessExCache acs = null;
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                // This cast runs before the type check below, so another argument type throws
                // InvalidCastException. Because the catch rethrows, that exception reaches the
                // caller.
                if (((ContentConverterArgs)e.Argument).ContentsIsMadeInProducer)
                {
                    this.analyzer = new Single.Analyze.Epub3.Epub3TextAnalyzer();
                }
                else
                {
                    // The second analyzer also receives args.SentenceSeparate to split sentences.
                    // The first one is given no separators.
                    this.analyzer = new Single.Analyze.Epub3.Epub3TextAnalyzer2();
                    (analyzer as Single.Analyze.Epub3.Epub3TextAnalyzer2).SentenceSeparate
                        = ((ContentConverterArgs)e.Argument).SentenceSeparate;
                }

                Single.Analyze.Epub3.Epub3TextAnalyzer epub3TextAnalyzer;
                // Both analyzer choices are used through Epub3TextAnalyzer here to unpack the
                // package.
                epub3TextAnalyzer = (Single.Analyze.Epub3.Epub3TextAnalyzer)this.analyzer;
                ((ContentConverterArgs)e.Argument).SrcPath = epub3TextAnalyzer.ZipThawing(((ContentConverterArgs)e.Argument).SrcPath);
                
                if (e.Argument is ContentConverterArgs)
                {
                    acs = new Access.DB.Express.DBAccessExCache(((ContentConverterArgs)e.Argument).DatabasePath);

                    this.converter = new Single.Convert.DB.DBConverter(
                        new Single.Authoring.DB.DBAuthoring(acs));

                    (converter as Single.Convert.DB.DBConverter).HtmlNameInfo += this.Xml2HtmlHtmlNameInfo;
                    (converter as Single.Convert.DB.DBConverter).SortedTextID += this.Xml2HtmlSortedTextID;
                }
                else
                {
                    throw new ArgumentException();
                }

                //  変換処理開始メソッド
                this.Convert(e);

                // The database cache is settled the same way as in Epub32DBConverter.
                if (acs != null)
                {
                    bool isCancel = !(bool)e.Result || e.Cancel;
                    if (!acs.SyncAddElement(isCancel))
                    {
                        e.Result = false;
                    }
                }
            }
            catch (Exception ) { throw; }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        #endregion

        #region HTML*→HTML5 変換

        /// <summary>
        /// HTML4(html or The Robust Web)をHTML5に変換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void HTML42HTML5Converter(object sender, DoWorkEventArgs e)
        {
            // DoWork handler that rewrites HTML4 as HTML5. The analyzer is put in HTML-text mode,
            // and HtmlConverter uses the HTML4 authoring. No events are forwarded.
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    this.analyzer = new Single.Analyze.Html.VelvevioHtml4Analyzer();
                    ((Single.Analyze.Html.VelvevioHtml4Analyzer)this.analyzer).IsHtmlText = true;
                    this.converter = new Single.Convert.Html.HtmlConverter(new Single.Authoring.Html.VelvevioHtml4Authoring());
                }
                else
                {
                    throw new ArgumentException();
                }

                this.Convert(e);

            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        #endregion

        #region DAISY2XML→HTML* 変換

        /// <summary>
        /// DoWork handler that converts XML to HTML with the DAISY authoring. ConvertCopyFile is
        /// forwarded, and Xml2HtmlGetXmlConvertInfo is attached as the converter's
        /// GetHtmlConvertInfo.
        /// </summary>
        public void XML2HTMLConverter(object sender, DoWorkEventArgs e)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    this.analyzer = new Single.Analyze.Xml.XmlAnalyzer();
                    this.converter = new Single.Convert.Html.HtmlConverter(new Single.Authoring.Html.VelvevioHtmlDaisyAuthoring());
                    (this.converter as Single.Convert.Html.HtmlConverter).ConvertCopyFile += this.ConvertCopyFile;
                    (this.converter as Single.Convert.Html.HtmlConverter).GetHtmlConvertInfo += this.Xml2HtmlGetXmlConvertInfo;
                }
                else
                {
                    throw new ArgumentException();
                }

                // 実変換
                this.Convert(e);

            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Same structure as XML2HTMLConverter, but with the DAISY2 text-content analyzer and the
        /// DAISY2 HTML authoring.
        /// </summary>
        public void DAISY202XHTML2HTMLConverter(object sender, DoWorkEventArgs e)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    this.analyzer = new Single.Analyze.Xml.DAISY2TextContentAnalyzer();
                    this.converter = new Single.Convert.Html.HtmlConverter(new Single.Authoring.Html.VelvevioHtmlDaisy2Authoring());
                    (this.converter as Single.Convert.Html.HtmlConverter).ConvertCopyFile += this.ConvertCopyFile;
                    (this.converter as Single.Convert.Html.HtmlConverter).GetHtmlConvertInfo += this.Xml2HtmlGetXmlConvertInfo;
                }
                else
                {
                    throw new ArgumentException();
                }


                // 実変換
                this.Convert(e);

            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        #endregion

        #region XHTML1.1 → HTML5

        /// <summary>
        /// DoWork handler that converts XHTML to HTML. ContentsIsMadeInProducer picks the
        /// analyzer/authoring pair. Both pairs forward ConvertCopyFile and GetHtmlConvertInfo.
        /// </summary>
        public void XHTML2HTMLConverter(object sender, DoWorkEventArgs e)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    if (((ContentConverterArgs)e.Argument).ContentsIsMadeInProducer)
                    {
                        this.analyzer = new Single.Analyze.Xhtml.XhtmlAnalyzer();
                        this.converter = new Single.Convert.Html.HtmlConverter(new Single.Authoring.Html.VelvevioHtmlEpubAuthoring());
                        (this.converter as Single.Convert.Html.HtmlConverter).ConvertCopyFile += this.ConvertCopyFile;
                        (this.converter as Single.Convert.Html.HtmlConverter).GetHtmlConvertInfo += this.Xml2HtmlGetXmlConvertInfo;
                    }
                    else
                    {
                        // Only the second analyzer gets GetDistPath, through its GetDistPathEvent.
                        this.analyzer = new Single.Analyze.Xhtml.XhtmlAnalyzer2();

                        (this.analyzer as Single.Analyze.Xhtml.XhtmlAnalyzer2).GetDistPathEvent += this.GetDistPath;

                        this.converter = new Single.Convert.Html.HtmlConverter(new Single.Authoring.Html.VelvevioHtmlEpubAuthoring2());
                        (this.converter as Single.Convert.Html.HtmlConverter).ConvertCopyFile += this.ConvertCopyFile;
                        (this.converter as Single.Convert.Html.HtmlConverter).GetHtmlConvertInfo += this.Xml2HtmlGetXmlConvertInfo;
                    }

                   
                }
                else
                {
                    throw new ArgumentException();
                }

                this.Convert(e);

            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        #endregion

        #region HTML*→DAISY202 , DAISY3(XML)

        /// <summary>
        /// HTML*→DTBOOK-2005-3(xml)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void HTML2DTBOOK_2005_3Converter(object sender, DoWorkEventArgs e)
        {
            // DoWork handler that converts HTML to DTBook XML, using PjtAnalyzer and the DAISY3
            // authoring inside an XmlConverter. The converter receives the XML-info handlers, and
            // the authoring receives the table-id and last-HTML handlers.
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    ContentConverterArgs args = (ContentConverterArgs)e.Argument;
                    this.analyzer = new Single.Analyze.Xhtml.PjtAnalyzer();
                    Single.Authoring.Xml.VelvevioHtml2DAISY3Authoring auth = new Single.Authoring.Xml.VelvevioHtml2DAISY3Authoring();
                    this.converter = new Single.Convert.Xml.XmlConverter(auth);

                    // Each subscription is made only when this object's event has handlers.
                    // Handlers added afterwards are not seen by this run.
                    if (this.Html2XmlGetXmlConvertInfo != null)
                    {
                        (this.converter as Single.Convert.Xml.XmlConverter).GetXmlConvertInfo += this.Html2XmlGetXmlConvertInfo;
                    }
                    
                    // IsVertical is set through the XhtmlAnalyzer view of PjtAnalyzer, and only
                    // when CntInfo is present.
                    if (args.Info.CntInfo != null)
                    {
                        (analyzer as Single.Analyze.Xhtml.XhtmlAnalyzer).IsVertical =
                            args.Info.CntInfo.IsVertical;
                    }

                    if (this.Html2XmlRequestTableID != null)
                    {
                        // Authoring events are attached to auth itself rather than to the
                        // converter, because the authoring object raises them.
                        auth.RequestTableID += this.Html2XmlRequestTableID;
                    }
                    if (this.Html2XmlIsLastHtml != null)
                    {
                        auth.IsLastHtml += this.Html2XmlIsLastHtml;
                    }
                }
                else
                {
                    throw new ArgumentException();
                }

                // 実変換
                this.Convert(e);

            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// HTML→XHTML(DAISY2) 変換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void HTML2XHTML_1_TRADITIONALConverter(object sender, DoWorkEventArgs e)
        {
            // DoWork handler that converts HTML to DAISY2 XHTML. It follows
            // HTML2DTBOOK_2005_3Converter, but the DAISY2 authoring writes with
            // args.OutputEncoding.
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    ContentConverterArgs args = (ContentConverterArgs)e.Argument;
                    this.analyzer = new Single.Analyze.Xhtml.PjtAnalyzer();
                    Single.Authoring.Xml.VelvevioHtml2DAISY2Authoring auth = new Single.Authoring.Xml.VelvevioHtml2DAISY2Authoring();
                    // The encoding is set before the authoring is wrapped by XmlConverter, so it
                    // is in place before Convert runs.
                    auth.FileEncoding = args.OutputEncoding;
                    this.converter = new Single.Convert.Xml.XmlConverter(auth);
                    if (args.Info.CntInfo != null)
                    {
                        (analyzer as Single.Analyze.Xhtml.XhtmlAnalyzer).IsVertical =
                            args.Info.CntInfo.IsVertical;
                    }

                    if (this.Html2XmlGetXmlConvertInfo != null)
                    {
                        (this.converter as Single.Convert.Xml.XmlConverter).GetXmlConvertInfo += this.Html2XmlGetXmlConvertInfo;
                    }
                    if (this.Html2XmlRequestTableID != null)
                    {
                        auth.RequestTableID += this.Html2XmlRequestTableID;
                    }
                    if (this.Html2XmlIsLastHtml != null)
                    {
                        auth.IsLastHtml += this.Html2XmlIsLastHtml;
                    }
                }
                else
                {
                    throw new ArgumentException();
                }

                // 実変換
                this.Convert(e);

            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// DoWork handler that converts HTML to EPUB XHTML through XhtmlConverter. Only
        /// GetXmlConvertInfo and IsLastHtml are forwarded. There is no table-id request and no
        /// vertical setting.
        /// </summary>
        public void HTML2XHTMLConverter(object sender, DoWorkEventArgs e)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (sender is BackgroundWorker)
                {
                    this.outerWorker = sender as BackgroundWorker;
                    e.Result = false;
                }

                if (e.Argument is ContentConverterArgs)
                {
                    ContentConverterArgs args = (ContentConverterArgs)e.Argument;
					this.analyzer = new Single.Analyze.Xhtml.PjtAnalyzer();
                    Single.Authoring.Xhtml.VelvevioHtml2EpubAuthoring auth = new Single.Authoring.Xhtml.VelvevioHtml2EpubAuthoring();
                    this.converter = new Single.Convert.Xhtml.XhtmlConverter(auth);

                    if (this.Html2XmlGetXmlConvertInfo != null)
                    {
                        (this.converter as Single.Convert.Xhtml.XhtmlConverter).GetXmlConvertInfo += this.Html2XmlGetXmlConvertInfo;
                    }
                    if (this.Html2XmlIsLastHtml != null)
                    {
                        auth.IsLastHtml += this.Html2XmlIsLastHtml;
                    }
                }
                else
                {
                    throw new ArgumentException();
                }

                // 実変換
                this.Convert(e);

            }
            catch (Exception ) { }
            finally
            {
                this.outerWorker = null;
                this.rwlock.ExitWriteLock();
            }
        }

        #endregion

        #region コンテンツ変換

        /// <summary>
        /// コンテンツを変換実処理
        /// </summary>
        /// <param name="e">引数</param>
        protected void Convert(DoWorkEventArgs e)
        {
            // Exceptions thrown while polling are swallowed here. The calling entry method then
            // continues with its post-processing.
            try
            {
                if (e.Argument is ContentConverterArgs)
                {
                    // Starting at -1 makes the first computed value of zero or more count as an
                    // increase, so it gets reported.
                    int curPer = -1;
                    this.converterArgs = (ContentConverterArgs)e.Argument;
                    // ConvertImpl runs on an inner BackgroundWorker while this thread polls. The
                    // outer e itself is the inner argument, so ConvertImpl writes its result onto
                    // the outer DoWorkEventArgs, not onto the inner one.
                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += new DoWorkEventHandler(this.ConvertImpl);
                    bw.RunWorkerAsync(e);

                    // This loop is the only path between the outer worker and the running
                    // conversion. It forwards cancellation and throttled progress until the inner
                    // worker finishes.
                    while (bw.IsBusy)
                    {
                        if (this.outerWorker.WorkerSupportsCancellation)
                        {
                            if (this.outerWorker.CancellationPending)
                            {
                                // Cancel is called on both the analyzer and the converter.
                                // e.Cancel is set, so the database post-processing treats the run
                                // as cancelled. Cancel is then repeated while pumping messages
                                // until the inner worker stops.
                                this.analyzer.Cancel();
                                this.converter.Cancel();
                                e.Cancel = true;
                                while (bw.IsBusy)
                                {
                                    System.Windows.Forms.Application.DoEvents();
                                    this.analyzer.Cancel();
                                    this.converter.Cancel();
                                }
                                break;
                            }
                        }

                        if (this.outerWorker.WorkerReportsProgress)
                        {
                            // Integer arithmetic scales converter progress into this run's share
                            // of the bar. For example, with BasePercentProgress 50, Denominator 2
                            // and PercentProgress 31, the result is 50 + 15 = 65.
                            int nextPer = this.BasePercentProgress +
                                (this.converter.PercentProgress / this.Denominator);
                            // Only increases are reported, so repeated or falling values from the
                            // converter produce no extra ReportProgress calls.
                            if (curPer < nextPer)
                            {
                                curPer = nextPer;
                                this.outerWorker.ReportProgress(curPer);
                            }
                        }

                        // Application.DoEvents processes pending window messages on the polling
                        // thread between checks.
                        System.Windows.Forms.Application.DoEvents();
                    }
                    if (!e.Cancel)
                    {
                        if (this.outerWorker.WorkerReportsProgress)
                        {
                            // Final report for an uncancelled run. For example,
                            // BasePercentProgress 66 and Denominator 3 give 66 + 33 = 99, because
                            // 100 / 3 truncates.
                            this.outerWorker.ReportProgress(this.BasePercentProgress + (100 / this.Denominator));
                        }
                    }
                }
                else
                {
                    // Without ContentConverterArgs no inner worker starts and the run is marked
                    // failed.
                    e.Result = false;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// コンテンツの変換実処理
        /// </summary>
        /// <param name="sender">Backgroundworker実体</param>
        /// <param name="e">引数</param>
        protected void ConvertImpl(object sender, DoWorkEventArgs e)
        {
            // Convert passes the outer DoWorkEventArgs as this worker's argument. When the
            // argument is anything else, the result is computed but written nowhere.
            DoWorkEventArgs outEventArgs = e.Argument is DoWorkEventArgs ? (DoWorkEventArgs)e.Argument : null;

            try
            {
                // For database sources, SectionLastPhrase is copied from Info.CntInfo. This
                // requires CntInfo to be non-null. Otherwise the exception is swallowed below and
                // nothing is converted.
                if (this.analyzer is Single.Analyze.DB.DBAnalyzer)
                {
                    ((Single.Analyze.DB.DBAnalyzer)this.analyzer).SectionLastPhrase = this.converterArgs.Info.CntInfo.SectionLastPhrase;    
                }
                

                // When OpenContent returns false, no conversion happens and no result is written.
                // The outer Result keeps the false set at entry.
                if (this.analyzer.OpenContent(this.converterArgs.SrcPath))
                {
                    try
                    {
                        // The check is optional. Without a handler the conversion runs with Info
                        // exactly as the caller set it.
                        if (this.CheckConvertContent != null)
                        {
                            Velvevio.Utility.Event.SimpleEventArgs<CheckConvertContentArgs> checkConvertContentArgs
                                = new Velvevio.Utility.Event.SimpleEventArgs<CheckConvertContentArgs>(new CheckConvertContentArgs(
                                    analyzer.ContentInfo, this.converterArgs.SrcPath, this.converterArgs.Info));

                            this.CheckConvertContent(this, checkConvertContentArgs);

                            // コンテンツ変換処理を開始・中止
                            if (!checkConvertContentArgs.Value.IsConvertContent)
                            {
                                // The handler's veto becomes an exception. It skips
                                // ConvertContent, still closes the content through finally, and is
                                // swallowed by the outer catch, so no result is written.
                                throw new NotSupportedException("変換できないコンテンツです。");
                            }

                            // オーディオ要素の処理対象を、オーディオ以外
                            if (!checkConvertContentArgs.Value.IsAudioOutput)
                            {
                                // The handler can only switch audio output off here. Leaving
                                // IsAudioOutput true keeps whatever Info already held.
                                this.converterArgs.Info.IsAudioOutput = false;
                            }

                            // 旧コンテンツ形式であるかどうかを設定
                            if (checkConvertContentArgs.Value.IsOldFormat)
                            {
                                // Likewise, this only ever sets IsOldFormat to true. A false from
                                // the handler does not clear a value already in Info.
                                this.converterArgs.Info.IsOldFormat = true;
                            }
                        }

                        // ConvertContent receives the opened analyzer, the destination path and
                        // the possibly adjusted Info. Its boolean is the value every entry method
                        // later reads from e.Result.
                        bool result = this.converter.ConvertContent(this.analyzer, this.converterArgs.DestPath, this.converterArgs.Info);
                        if (outEventArgs != null)
                        {
                            outEventArgs.Result = result;
                        }
                    }
                    finally
                    {
                        // Closing in finally releases the source whether conversion succeeded,
                        // returned false, or threw.
                        this.analyzer.CloseContent();
                    }
                }
            }
            catch (Exception ) { }
        }

        #endregion


        /// <summary>
        /// コンテンツ情報の検査情報
        /// </summary>
        public class CheckConvertContentArgs : EventArgs
        {
            /// <summary>
            /// コンテンツ情報の検査情報
            /// </summary>
            /// <param name="contentInfo">コンテンツ情報</param>
            /// <param name="contentPath">コンテンツパス</param>
            /// <param name="convertInfo">コンテンツ変換オプション</param>
            public CheckConvertContentArgs(Single.ContentInfo contentInfo, string contentPath,
                Single.Convert.Core.ConvertInfo convertInfo)
            {
                // The handler sees the analyzer's ContentInfo, the source path and the same Info
                // object the converter will use. Changes the handler makes to Info therefore reach
                // the conversion directly.
                this.ContentInfo = contentInfo;
                this.ContentPath = contentPath;
                this.Info = convertInfo;
                // These defaults allow conversion with audio and the current format. A handler
                // that changes nothing leaves the run as configured.
                this.IsConvertContent = true;
                this.IsAudioOutput = true;
                this.IsOldFormat = false;
            }

            /// <summary>
            /// コンテンツ情報
            /// </summary>
            public Single.ContentInfo ContentInfo { get; protected set; }
            /// <summary>
            /// コンテンツパス
            /// </summary>
            public string ContentPath { get; protected set; }
            /// <summary>
            /// コンテンツ変換オプション
            /// </summary>
            public Single.Convert.Core.ConvertInfo Info { get; protected set; }

            /// <summary>
            /// コンテンツが変換できるかどうか
            /// </summary>
            public bool IsConvertContent { get; set; }


            /// <summary>
            /// オーディオ要素を処理対象とするかどうか
            /// TRUE:処理対象　FALSE:処理対象外
            /// </summary>
            public bool IsAudioOutput { get; set; }

            /// <summary>
            /// 旧コンテンツ形式であるかどうか
            /// </summary>
            public bool IsOldFormat { get; set; }
        }
    }
}
