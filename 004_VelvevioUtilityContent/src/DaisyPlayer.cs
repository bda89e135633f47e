/*
 * Plays DAISY-style talking-book content by walking the element tree of an analyzer that
 * SimpleFactory picks for the content path, and raises events for text, audio, section and page
 * changes and the start or end of the content. Public navigation calls only queue a Request under
 * the reader/writer lock and signal manualEvent; a BackgroundWorker started in the constructor
 * dequeues each request in RequestWork, runs the matching Impl method, then compares section,
 * block and page in SendChangeNaviEvent. Open and Close do their work directly on the caller's
 * thread under the write lock, and Open plays the first phrase there too. Each text phrase is
 * first reported through ReportProgress (UpdateText) while the reporting thread spins until the
 * handler has run, so the thread receiving progress reports must keep pumping messages, as
 * WaitWhileBusy and WaitForStoppedWorker do. Bookmarks are loaded on Open and saved on Close
 * through BookmarkCreator unless the book was opened with isClearBook.
 */
using System;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velvevio.Utility.Content.Single;
using Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy2;
using Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy3;
using Velvevio.Utility.Content.Single.Analyze.Epub3;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Factory;
using Velvevio.Utility.Event;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.Xml;

namespace Velvevio.Utility.Content
{
    /// <summary>
    /// DAISYデータの再生処理を行うクラスです。
    /// </summary>
    /// <remarks>
    /// <note type="caution">
    /// <para>DAISY再生クラスはマルチスレッド対応ではありません。
    /// コンストラクタからの一連の処理は必ず同一のスレッドで行ってください。</para>
    /// </note>
    /// </remarks>
    public class DaisyPlayer : IDisposable
    {
        #region Fields
        /// <summary>
        /// DAISY/XMLアナライザ
        /// </summary>
        /// <remarks>DAISY/XMLアナライザのインスタンスは、必ずSimpleFactoryおよび<see cref="IAnalyzer"/>
        /// インターフェースを介して取得し呼び出してください。</remarks>
        protected Daisy2Analyzer daisy2Analyzer;
        /// <summary>
        /// DAISY/XMLアナライザ
        /// </summary>
        /// <remarks>DAISY/XMLアナライザのインスタンスは、必ずSimpleFactoryおよび<see cref="IAnalyzer"/>
        /// インターフェースを介して取得し呼び出してください。</remarks>
        protected Daisy3Analyzer daisy3Analyzer;
        /// <summary>
        /// DAISY/XMLアナライザ
        /// </summary>
        /// <remarks>DAISY/XMLアナライザのインスタンスは、必ずSimpleFactoryおよび<see cref="IAnalyzer"/>
        /// インターフェースを介して取得し呼び出してください。</remarks>
        protected Epub3Analyzer epub3Analyzer;
        /// <summary>
        /// DAISY/XMLアナライザの共通インターフェース
        /// </summary>
        /// <remarks>生成する具象ファクトリをインターフェースを介して実装させることができる。</remarks>
        protected IAnalyzer analyzer;
        /// <summary>
        /// Picks the analyzer for a content path in OpenImpl; a null result makes Open fail.
        /// </summary>
        protected SimpleFactory simpleFactory;
        /// <summary>
        /// Guards requestQueue and the player state between callers and the worker; recursion is
        /// allowed so a thread already holding it can enter it again. Callers release it before
        /// waiting, because the worker needs the write lock to dequeue.
        /// </summary>
        protected ReaderWriterLockSlim rwlock;
        /// <summary>
        /// Runs RequestWork for the player's whole life; CloseImpl cancels it and OpenImpl restarts
        /// it once it has stopped.
        /// </summary>
        protected BackgroundWorker worker;
        /// <summary>
        /// Manual-reset signal for pending work: each enqueue sets it, and only the worker resets
        /// it, under the write lock, after finding the queue empty, so it stays set while a request
        /// is still being processed and IsBusy can read that.
        /// </summary>
        protected ManualResetEvent manualEvent;
        /// <summary>
        /// Shared by all instances. The test is queueMaxSize &lt; Count, so relative moves are
        /// refused only once more than 100 requests wait: at 100 queued one more is accepted,
        /// giving at most 101. Jump requests clear the queue and ignore the limit.
        /// </summary>
        protected static int queueMaxSize = 100;
        protected IVelvevioAccess velvevioAccess;
        /// <summary>
        /// Pending requests in arrival order; read and changed under rwlock.
        /// </summary>
        protected Queue<Request> requestQueue;
        /// <summary>
        /// Last section, page and block SendChangeNaviEvent saw; they are compared with the
        /// analyzer's values to decide whether a change event is due, and the Next/Prev section,
        /// page and block moves search from them.
        /// </summary>
        protected BaseElement currentSection = null;
        protected BaseElement currentPage = null;
        protected BaseElement currentBlock = null;
        /// <summary>
        /// Navigation lists copied from the analyzer in OpenImpl and cleared in CloseImpl; the
        /// Next/Prev moves look up the cached position in them by NaviID.
        /// </summary>
        protected BaseElement[] sections = null;
        protected BaseElement[] pages = null;
        protected BaseElement[] skippables = null;
        protected BaseElement[] blocks = null;
        /// <summary>
        /// Handshake flag for SendPlayTextEvent: set before ReportProgress, cleared by
        /// Worker_ProgressChanged, and spun on in between.
        /// </summary>
        protected bool isReportBusy;
        /// <summary>
        /// Character count of the last text fetched and, below, millisecond length of the last
        /// audio clip; SetElapsedTime scales an elapsed time into a character offset with them.
        /// </summary>
        protected int playTextLength;
        protected int playAudioLength;
        /// <summary>
        /// しおりの最大数
        /// </summary>
        uint bookmarkFileMaxNum = 50;
        #endregion

        /// <summary>
        /// Passing null, or using this overload, falls back to XmlAccessByLinq for reading text.
        /// </summary>
        public DaisyPlayer() : this(null) { }
        public DaisyPlayer(IVelvevioAccess access)
        {
            velvevioAccess = (access == null) ? new XmlAccessByLinq() : access;
            this.rwlock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            this.SkippableData = new List<ContentInfo.SkippableData>();
            this.requestQueue = new Queue<Request>();
            this.manualEvent = new ManualResetEvent(false);
            this.worker = new BackgroundWorker();
            this.worker.WorkerSupportsCancellation = true;
            this.worker.WorkerReportsProgress = true;
            this.worker.DoWork += new DoWorkEventHandler(this.RequestWork);
            this.worker.ProgressChanged += new ProgressChangedEventHandler(this.Worker_ProgressChanged);
            this.simpleFactory = new SimpleFactory();
            AppPath = string.Empty;
            IsClearBook = false;
            // The worker starts at once, before any content is open, and waits on manualEvent
            // until a request arrives; its progress reports go to the synchronization context
            // current at this call.
            this.worker.RunWorkerAsync();
        }
        /// <summary>
        /// Finalization also runs CloseImpl, which saves the bookmark if content is still open,
        /// without taking the lock.
        /// </summary>
        ~DaisyPlayer()
        {
            this.CloseImpl();
        }
        #region EventHandlers

        /// <summary>
        /// 目次を返却する要求の際に発生するイベントです。
        /// </summary>
        public event EventHandler<SimpleEventArgs<BaseElement>> ChangeSection;
        /// <summary>
        /// ページを返却する要求の際に発生するイベントです。
        /// <para>
        /// <see cref="DaisyPlayer"/>のクラスオブジェクト生成後に
        /// 設定する事を推奨します。
        /// </para>
        /// </summary>
        public event EventHandler<SimpleEventArgs<BaseElement>> ChangePage;
        /// <summary>
        /// テキストの再生時に発生するイベントです。
        /// </summary>
        public event EventHandler<SimpleEventArgs<PlayTextArgs>> PlayText;
        /// <summary>
        /// Raised through the worker's ReportProgress for every text phrase fetched, before
        /// PlayText and whatever the play mode, on the thread that receives the progress reports.
        /// </summary>
        public event EventHandler<SimpleEventArgs<PlayTextArgs>> UpdateText;
        /// <summary>
        /// オーディオの再生時に発生するイベントです。
        /// </summary>
        public event EventHandler<SimpleEventArgs<PlayAudioArgs>> PlayAudio;
        /// <summary>
        /// 再生の開始時に発生する通知
        /// </summary>
        public event EventHandler BeginContent;
        /// <summary>
        /// 再生の終了時に発生する通知
        /// </summary>
        public event EventHandler EndContent;
        /// <summary>
        /// Exphoneの不定例外
        /// </summary>
        public event EventHandler<SimpleEventArgs<Exception>> SendException;
        #endregion
        #region Properties
        /// <summary>
        /// アナライザのリンク属性
        /// </summary>
        public string LINK_ATTRIBUTE
        {
            get
            {
                // Empty until an analyzer has been created.
                if (this.analyzer == null)
                {
                    return string.Empty;
                }
                return this.analyzer.LINK_ATTRIBUTE;
            }
        }

        /// <summary>
        /// アプリケーションパス
        /// </summary>
        public string AppPath { get; protected set; }

        /// <summary>
        /// ブックの初期化フラグ
        /// </summary>
        public bool IsClearBook { get; protected set; }

        /// <summary>
        /// コンテンツ情報
        /// </summary>
        public ContentInfo ContentInfo { get; protected set; }

        /// <summary>
        /// しおり情報
        /// </summary>
        public BookmarkInfo BookmarkInfo { get; protected set; }

        /// <summary>
        /// スキップ情報
        /// </summary>
        public List<ContentInfo.SkippableData> SkippableData { get; protected set; }

        /// <summary>
        /// Element last reported through a play event, or the Begin/End sentinel; null when nothing
        /// is open, which makes every Prev/Next request return false.
        /// </summary>
        public BaseElement CurrentElement { get; protected set; }
        /// <summary>
        /// ブロック要素が含まれているか
        /// </summary>
        public bool ExistBlock
        {
            get
            {
                // True only when a block list exists and its length differs from the section
                // list's.
                return (this.blocks != null && this.blocks.Length != this.sections.Length);
            }
        }
        /// <summary>
        /// Busy while requests wait or manualEvent is still set, which also covers the request the
        /// worker is processing, since it resets the event only after the queue runs dry.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                if (0 < this.requestQueue.Count)
                {
                    return true;
                }
                // A zero timeout only tests the manual-reset event; it does not change it.
                if (this.manualEvent.WaitOne(0, false))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Polls every millisecond, pumping the calling thread's messages, until the queue is empty
        /// and the worker is idle.
        /// </summary>
        protected void WaitWhileBusy()
        {
            while (this.IsBusy)
            {
                // Pumping messages lets the worker's progress callback run when this is the thread
                // that receives it; without it SendPlayTextEvent would keep spinning and the queue
                // would never drain.
                Application.DoEvents();
                Thread.Sleep(1);
            }
        }
        /// <summary>
        /// A worker stopped by Close may still be finishing; lets it complete so it can be started
        /// again.
        /// </summary>
        protected void WaitForStoppedWorker()
        {
            // BackgroundWorker clears IsBusy and CancellationPending in its completion callback,
            // which is posted to the creating context, so messages must be pumped for this loop to
            // end.
            while (this.worker.IsBusy && this.worker.CancellationPending)
            {
                Application.DoEvents();
            }
        }
        public bool IsAnalyze
        {
            get
            {
                if (this.analyzer == null)
                {
                    return false;
                }
                // True while the analyzer has content open; CloseImpl saves the bookmark only in
                // that case.
                return this.analyzer.IsAnalyze;
            }
        }
        /// <summary>
        /// テキスト再生モード
        /// </summary>
        public PLAY_MODE PlayMode { get; set; }
        /// <summary>
        /// しおりの作成最大数を弄る
        /// </summary>
        public uint BookmarkFileMaxNum
        {
            get { return this.bookmarkFileMaxNum; }
            set { this.bookmarkFileMaxNum = value; }
        }
        protected bool IsClose
        {
            get
            {
                // Cancellation requested by CloseImpl doubles as the stop flag for the worker loop
                // and both phrase walks.
                return this.worker.CancellationPending;
            }
        }
        #endregion

        #region PublicMethod
        /// <summary>
        /// Same as Close but without taking the write lock.
        /// </summary>
        public void Dispose()
        {
            CloseImpl();
        }
        public virtual bool Open(string daisyPath, string appPath, bool isClearBook)
        {
            // A previous Close may have left the worker winding down; OpenImpl can restart it only
            // after it has stopped.
            this.WaitForStoppedWorker();
            this.rwlock.EnterWriteLock();
            try
            {
                bool result = OpenImpl(daisyPath, appPath, isClearBook);
                if (result)
                {
                    // The first phrase is played here on the caller's thread, with the write lock
                    // held, not through the queue.
                    this.NextPhraseImpl(false);
                    // Raises ChangeSection or ChangePage if the first phrase moved off the
                    // position OpenImpl cached.
                    this.SendChangeNaviEvent();
                }
                return result;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }
        public virtual void Close()
        {
            // Saves the bookmark and clears the state; the worker is only asked to stop and may
            // still be finishing when this returns.
            this.rwlock.EnterWriteLock();
            try
            {
                this.CloseImpl();
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }
        /// <summary>
        /// Returns the array itself; the lock covers only reading the field.
        /// </summary>
        public virtual BaseElement[] GetSections()
        {
            this.rwlock.EnterReadLock();
            try
            {
                return this.sections;
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
        }
        public virtual BaseElement[] GetPages()
        {
            this.rwlock.EnterReadLock();
            try
            {
                return this.pages;
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
        }
        public virtual BaseElement[] GetSkippables()
        {
            this.rwlock.EnterReadLock();
            try
            {
                return this.skippables;
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
        }
        public virtual void SetElapsedTime(int time)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // Only Audio mode records a position; other modes ignore the time.
                if (this.PlayMode == PLAY_MODE.Audio)
                {
                    this.BookmarkInfo.TimeOffset = time;
                    if (this.playAudioLength != 0)
                    {
                        // Maps time to a character by the same fraction: 1500 ms elapsed of a 3000
                        // ms clip with a 40-character text gives CharOffset 20. The length check
                        // skips this before any audio has been played. The worker resets both
                        // offsets to 0 before each request.
                        this.BookmarkInfo.CharOffset = (int)((((double)time) / playAudioLength) * playTextLength);
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }
        public virtual bool PrevPhrase(bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (queueMaxSize < this.requestQueue.Count)
                {
                    return false;
                }
                // Relative moves share one pattern: refuse when the queue is over the limit,
                // refuse when nothing is open or the player sits at the sentinel for that
                // direction, otherwise enqueue and wake the worker. True means only that the
                // request was queued.
                if (this.CurrentElement != null && this.CurrentElement.Type != ElementType.Begin)
                {
                    this.requestQueue.Enqueue(new Request(Request.RequestType.PrevPhrase, null));
                    this.manualEvent.Set();
                    return true;
                }
                return false;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                // The wait runs after the lock is released, since the worker needs the write lock
                // to dequeue, and also when the request was refused; it returns only when all
                // queued work is done, not just this request.
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }
        /// <summary>
        /// 次のフレーズを要求する。
        /// </summary>
        public virtual bool NextPhrase(bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (queueMaxSize < this.requestQueue.Count)
                {
                    return false;
                }
                // A forward move is refused once the player reports End; backward moves are
                // refused only at Begin.
                if (this.CurrentElement != null && this.CurrentElement.Type != ElementType.End)
                {
                    this.requestQueue.Enqueue(new Request(Request.RequestType.NextPhrase, null));
                    this.manualEvent.Set();
                    return true;
                }
                return false;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }
        public virtual bool PrevSection(bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (queueMaxSize < this.requestQueue.Count)
                {
                    return false;
                }
                if (this.CurrentElement != null && this.CurrentElement.Type != ElementType.Begin)
                {
                    this.requestQueue.Enqueue(new Request(Request.RequestType.PrevSection, null));
                    this.manualEvent.Set();
                    return true;
                }
                return false;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }

        public virtual bool NextSection(bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (queueMaxSize < this.requestQueue.Count)
                {
                    return false;
                }
                if (this.CurrentElement != null && this.CurrentElement.Type != ElementType.End)
                {
                    this.requestQueue.Enqueue(new Request(Request.RequestType.NextSection, null));
                    this.manualEvent.Set();
                    return true;
                }
                return false;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }
        /// <summary>
        /// Block moves use the same gate as phrases, based on CurrentElement rather than on the
        /// cached block.
        /// </summary>
        public virtual bool PrevBlock(bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (queueMaxSize < this.requestQueue.Count)
                {
                    return false;
                }
                if (this.CurrentElement != null && this.CurrentElement.Type != ElementType.Begin)
                {
                    this.requestQueue.Enqueue(new Request(Request.RequestType.PrevBlock, null));
                    this.manualEvent.Set();
                    return true;
                }
                return false;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }

        public virtual bool NextBlock(bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (queueMaxSize < this.requestQueue.Count)
                {
                    return false;
                }
                if (this.CurrentElement != null && this.CurrentElement.Type != ElementType.End)
                {
                    this.requestQueue.Enqueue(new Request(Request.RequestType.NextBlock, null));
                    this.manualEvent.Set();
                    return true;
                }
                return false;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }
        public virtual bool PrevPage(bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (queueMaxSize < this.requestQueue.Count)
                {
                    return false;
                }
                if (this.CurrentElement != null && this.CurrentElement.Type != ElementType.Begin)
                {
                    this.requestQueue.Enqueue(new Request(Request.RequestType.PrevPage, null));
                    this.manualEvent.Set();
                    return true;
                }
                return false;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }

        public virtual bool NextPage(bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (queueMaxSize < this.requestQueue.Count)
                {
                    return false;
                }
                if (this.CurrentElement != null && this.CurrentElement.Type != ElementType.End)
                {
                    this.requestQueue.Enqueue(new Request(Request.RequestType.NextPage, null));
                    this.manualEvent.Set();
                    return true;
                }
                return false;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }
        /// <summary>
        /// Absolute jumps discard every pending relative move and are never refused by the queue
        /// limit; the worker hands the section to JumpElementImpl.
        /// </summary>
        public virtual bool JumpSection(SectionElement section, bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                this.requestQueue.Clear();
                this.requestQueue.Enqueue(new Request(Request.RequestType.JumpSection, section));
                this.manualEvent.Set();
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }
        /// <summary>
        /// Handled by JumpElementImpl in the same way as a section jump.
        /// </summary>
        public virtual bool JumpPage(SkippableElement page, bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                this.requestQueue.Clear();
                this.requestQueue.Enqueue(new Request(Request.RequestType.JumpPage, page));
                this.manualEvent.Set();
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }
        /// <summary>
        /// Path and id travel as a two-element string array that RequestWork unpacks in that order.
        /// </summary>
        public virtual bool JumpSync(string path, string id, bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                this.requestQueue.Clear();
                this.requestQueue.Enqueue(new Request(Request.RequestType.JumpSync, new string[] { path, id }));
                this.manualEvent.Set();
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }

        /// <summary>
        /// Same as JumpSync, but the analyzer locates the target through the text file instead of
        /// the sync file.
        /// </summary>
        public virtual bool JumpText(string path, string id, bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                this.requestQueue.Clear();
                this.requestQueue.Enqueue(new Request(Request.RequestType.JumpText, new string[] { path, id }));
                this.manualEvent.Set();
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }
        /// <summary>
        /// Queues the Begin sentinel itself as the jump target; JumpEnd below does the same with
        /// End.
        /// </summary>
        public virtual bool JumpBegin(bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                this.requestQueue.Clear();
                this.requestQueue.Enqueue(new Request(Request.RequestType.JumpBegin, BaseElement.Begin));
                this.manualEvent.Set();
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }
        public virtual bool JumpEnd(bool isImmed)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                this.requestQueue.Clear();
                this.requestQueue.Enqueue(new Request(Request.RequestType.JumpEnd, BaseElement.End));
                this.manualEvent.Set();
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
                if (!isImmed)
                {
                    this.WaitWhileBusy();
                }
            }
        }
        #endregion

        #region ProtectedMethod
        protected bool OpenImpl(string daisyPath, string appPath, bool isClearBook)
        {
            string opfPath = string.Empty;
            // The factory chooses the analyzer type from the content path; null means no analyzer
            // was made for it.
            this.analyzer = (IAnalyzer)this.simpleFactory.CreateAnalyzer(daisyPath);
            if (this.analyzer == null)
            {
                return false;
            }

            // A new BookmarkInfo is made before the OPF path check, so an open that fails there
            // still replaces the previous one.
            this.BookmarkInfo = new BookmarkInfo();
            opfPath = this.analyzer.GetOpfPath(daisyPath);
            if (string.IsNullOrEmpty(opfPath))
            {
                return false;
            }

            if (analyzer.OpenContent(opfPath))
            {
                // Restarts the worker a previous Close stopped; while the constructor's run is
                // still alive this does nothing.
                if (this.worker.IsBusy == false)
                {
                    this.worker.RunWorkerAsync();
                }
                AppPath = appPath;
                IsClearBook = isClearBook;
                // Caching the analyzer's starting section, page, block and element gives
                // SendChangeNaviEvent and the Prev/Next gates their first values.
                currentSection = this.analyzer.Section;
                currentPage = this.analyzer.Page;
                currentBlock = this.analyzer.Block;
                CurrentElement = this.analyzer.GetCurrent();

                this.sections = this.analyzer.Sections;
                this.pages = this.analyzer.Pages;
                this.skippables = this.analyzer.Skippables;
                this.blocks = this.analyzer.Blocks;
                this.ContentInfo = this.analyzer.ContentInfo;
                // SkippableData holds clones, so changes to it steer IsSkippable without touching
                // ContentInfo's own list.
                this.SkippableData.Clear();
                foreach (ContentInfo.SkippableData data in this.ContentInfo.SkippableDataList)
                {
                    this.SkippableData.Add((ContentInfo.SkippableData)data.Clone());
                }
                // Multimedia types not listed leave PlayMode as it was.
                switch (this.ContentInfo.MultimediaType)
                {
                    case MultimediaType.audioOnly:
                    case MultimediaType.audioNCX:
                    case MultimediaType.audioNcc:
                    case MultimediaType.audioFullText:
                        PlayMode = PLAY_MODE.Audio;
                        break;
                    case MultimediaType.textNCX:
                        PlayMode = PLAY_MODE.Text;
                        break;
                    case MultimediaType.textPartAudio:
                        PlayMode = PLAY_MODE.TextAndAudio;
                        break;
                }
                BookmarkInfo.Title = this.ContentInfo.Title;
                BookmarkInfo.ContentID = this.ContentInfo.ContentID;
                // OpfByteSize is the size of the file at daisyPath, not at opfPath.
                var opfFileInfo = new FileInfo(daisyPath);
                BookmarkInfo.OpfByteSize = opfFileInfo.Length;

                if (analyzer is Daisy3Analyzer)
                {
                    // When several .ncx files are listed, the last one wins.
                    foreach (string file in this.analyzer.ContentFiles)
                    {
                        if (!string.IsNullOrEmpty(file) && file.EndsWith(".ncx", StringComparison.OrdinalIgnoreCase))
                        {
                            BookmarkInfo.NcxFileName = Path.GetFileName(file);
                        }
                    }
                }
                else if (analyzer is Epub3Analyzer)
                {
                    BookmarkInfo.NcxFileName = "navigation.xhtml";
                }
                // Skipped when isClearBook; AppPath and IsClearBook set above are reused by
                // CloseImpl when it saves.
                this.Load(appPath, isClearBook);
                return true;
            }
            return false;
        }
        protected void CloseImpl()
        {
            if (this.worker != null && this.worker.IsBusy)
            {
                // Setting the event wakes the worker from WaitOne so it sees the cancellation and
                // leaves its loop.
                this.worker.CancelAsync();
                this.manualEvent.Set();
            }
            if (this.analyzer != null && this.analyzer.IsAnalyze)
            {
                // Saving must come before AppPath and IsClearBook are reset below, because it
                // reads them.
                this.SaveBookmark(AppPath, IsClearBook);
                this.analyzer.CloseContent();
                this.analyzer = null;
            }
            AppPath = string.Empty;
            IsClearBook = false;
            currentSection = null;
            currentPage = null;
            currentBlock = null;
            CurrentElement = null;

            this.sections = null;
            this.pages = null;
            this.skippables = null;
            this.blocks = null;
            this.ContentInfo = null;
            // Cleared rather than nulled; the list object lives as long as the player.
            this.SkippableData.Clear();
        }
        protected void RequestWork(object sender, DoWorkEventArgs e)
        {
            while (!this.IsClose)
            {
                // Checked once without the lock, then again under it, so a request enqueued in
                // between cannot have its signal cleared by the Reset.
                if (this.requestQueue.Count() <= 0)
                {
                    this.rwlock.EnterWriteLock();
                    try
                    {
                        if (this.requestQueue.Count() <= 0 && !this.IsClose)
                        {
                            this.manualEvent.Reset();
                        }
                    }
                    finally
                    {
                        this.rwlock.ExitWriteLock();
                    }
                    // Blocks until a caller enqueues or CloseImpl sets the event.
                    this.manualEvent.WaitOne();
                    continue;
                }
                try
                {
                    Request request = null;
                    this.rwlock.EnterWriteLock();
                    try
                    {
                        request = this.requestQueue.Dequeue();
                    }
                    finally
                    {
                        this.rwlock.ExitWriteLock();
                    }

                    if (request != null)
                    {
                        // An elapsed-time offset from SetElapsedTime or a loaded bookmark
                        // therefore applies only until the next request.
                        this.BookmarkInfo.TimeOffset = 0;
                        this.BookmarkInfo.CharOffset = 0;
                        string[] args = null;
                        switch (request.Type)
                        {
                            case Request.RequestType.NextPhrase:
                                NextPhraseImpl(false);
                                break;
                            case Request.RequestType.PrevPhrase:
                                this.PrevPhraseImpl(false);
                                break;
                            case Request.RequestType.NextSection:
                                this.NextSectionImpl();
                                break;
                            case Request.RequestType.PrevSection:
                                this.PrevSectionImpl();
                                break;
                            case Request.RequestType.NextBlock:
                                this.NextBlockImpl();
                                break;
                            case Request.RequestType.PrevBlock:
                                this.PrevBlockImpl();
                                break;
                            case Request.RequestType.NextPage:
                                this.NextPageImpl();
                                break;
                            case Request.RequestType.PrevPage:
                                this.PrevPageImpl();
                                break;
                            case Request.RequestType.JumpSection:
                                this.JumpElementImpl((BaseElement)request.Args);
                                break;
                            case Request.RequestType.JumpPage:
                                this.JumpElementImpl((BaseElement)request.Args);
                                break;
                            case Request.RequestType.JumpSync:
                                args = (string[])request.Args;
                                this.JumpSyncImpl(args[0], args[1]);
                                break;
                            case Request.RequestType.JumpText:
                                args = (string[])request.Args;
                                this.JumpTextImpl(args[0], args[1]);
                                break;
                            case Request.RequestType.JumpBegin:
                                this.JumpElementImpl((BaseElement)request.Args);
                                break;
                            case Request.RequestType.JumpEnd:
                                this.JumpElementImpl((BaseElement)request.Args);
                                break;
                        }
                        // Runs after every request, even one whose Impl changed nothing.
                        this.SendChangeNaviEvent();
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from navigation go to SendException on the worker thread;
                    // anything thrown by its handlers is dropped so the loop keeps running.
                    if (this.SendException != null)
                    {
                        try { this.SendException(this, new SimpleEventArgs<Exception>(ex)); }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Walks forward depth-first from the analyzer's position until an element plays, End is
        /// reached or the player is closing; isCurrent true examines the current element itself
        /// instead of moving past it first. Requires CurrentElement to be set.
        /// </summary>
        protected void NextPhraseImpl(bool isCurrent)
        {
            if (this.CurrentElement.Type != ElementType.End)
            {
                bool isSkip = false;
                bool isPlay = false;
                while (!this.IsClose)
                {
                    BaseElement element = isCurrent ? analyzer.GetCurrent() : analyzer.GetNext();
                    isCurrent = false;

                    if (element != null)
                    {
                        // Reaching End raises EndContent and stops the walk.
                        if (element.Type == ElementType.End)
                        {
                            this.SendEndEvent();
                            break;
                        }

                        DecideElementProcess(element, ref isSkip, ref isPlay);

                        if (isPlay)
                        {
                            break;
                        }
                        // A container that is not skipped is entered by repeatedly taking first
                        // children; a skippable child breaks out so the outer GetNext steps over
                        // it, and a childless element breaks out so the walk continues with its
                        // next sibling.
                        if (!isSkip)
                        {
                            while (!this.IsClose)
                            {
                                BaseElement child = analyzer.GetFirstChild();
                                if (child == null)
                                {
                                    break;
                                }
                                DecideElementProcess(child, ref isSkip, ref isPlay);
                                if (isPlay)
                                {
                                    return;
                                }
                                if (isSkip)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // No next element means the current container is finished: climb out so
                        // the next GetNext moves past the parent.
                        analyzer.GetParent();
                    }
                }
            }
        }
        /// <summary>
        /// Walks backward to the previous playable phrase, keeping in parents the chain of
        /// containers the analyzer is inside, innermost last.
        /// </summary>
        protected void PrevPhraseImpl(bool isCurrent)
        {
            if (this.CurrentElement.Type != ElementType.Begin)
            {
                List<BaseElement> parents = new List<BaseElement>();
                BaseElement playElement = null;
                if (this.CurrentElement.Type != ElementType.End)
                {
                    // Climbs to the top to record every ancestor, outermost first, then re-anchors
                    // on the current element or, if it has no SyncID, on the nearest ancestor that
                    // has one, which is then dropped from the list. At End this step is skipped
                    // and the walk starts from the analyzer's position.
                    BaseElement current = analyzer.GetCurrent();
                    while (true)
                    {
                        BaseElement parent = analyzer.GetParent();
                        if (parent == null)
                        {
                            break;
                        }
                        parents.Insert(0, parent);
                    }
                    if (!string.IsNullOrEmpty(current.SyncID))
                    {
                        analyzer.SetCurrent(current);
                    }
                    else
                    {
                        while (0 < parents.Count)
                        {
                            if (!string.IsNullOrEmpty(parents.Last().SyncID))
                            {
                                analyzer.SetCurrent(parents.Last());
                                parents.RemoveAt(parents.Count - 1);
                                break;
                            }
                            parents.RemoveAt(parents.Count - 1);
                        }
                    }
                }

                playElement = null;
                while (!this.IsClose)
                {
                    BaseElement element = null;
                    if (isCurrent)
                    {
                        element = analyzer.GetCurrent();
                        isCurrent = false;
                    }
                    else
                    {
                        // Before stepping back, leave a par the walk is inside, so the next
                        // GetPrev moves before the whole par instead of within it.
                        if (0 < parents.Count && parents.Last().Type == ElementType.Par)
                        {
                            analyzer.GetParent();
                            parents.RemoveAt(parents.Count - 1);
                        }
                        element = analyzer.GetPrev();
                    }
                    if (element != null)
                    {
                        if (element.Type == ElementType.Begin)
                        {
                            this.SendBeginEvent();
                            break;
                        }
                        // A seq is entered from its end; isCurrent makes the next pass examine its
                        // last child without another GetPrev.
                        if (element.Type == ElementType.Seq)
                        {
                            parents.Add(element);
                            analyzer.GetLastChild();
                            isCurrent = true;
                            continue;
                        }
                        if (element.Type == ElementType.Par)
                        {
                            // Skippable pars are passed over by the next GetPrev.
                            if (IsSkippable(element))
                            {
                                continue;
                            }
                            parents.Add(element);
                            BaseElement lastSeq = null;
                            // The par's children are scanned forward; IsPlayElement raises the
                            // play event for each playable child it tests, and the last playable
                            // one sets playElement, or the nearest ancestor with a SyncID when
                            // that child has none.
                            BaseElement child = analyzer.GetFirstChild();
                            while (child != null && !this.IsClose)
                            {
                                if (IsPlayElement(child))
                                {
                                    if (!string.IsNullOrEmpty(child.SyncID))
                                    {
                                        playElement = child;
                                    }
                                    else
                                    {
                                        for (int i = (parents.Count - 1); 0 <= i; i--)
                                        {
                                            if (!string.IsNullOrEmpty(parents[i].SyncID))
                                            {
                                                playElement = parents[i];
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (child.Type == ElementType.Seq)
                                {
                                    lastSeq = child;
                                }
                                child = analyzer.GetNext();
                            }
                            if (playElement != null)
                            {
                                break;
                            }
                            // A par with no playable child but a nested seq is re-entered from its
                            // last child.
                            if (lastSeq != null)
                            {
                                parents.Add(lastSeq);
                                analyzer.SetCurrent(lastSeq);
                                analyzer.GetParent();
                                analyzer.GetLastChild();
                                isCurrent = true;
                                continue;
                            }
                            // Nothing to play in this par: step out and keep going backward.
                            analyzer.GetParent();
                            parents.RemoveAt(parents.Count - 1);
                            continue;
                        }
                        // Leaf elements that do not play are passed over.
                        if (!IsPlayElement(element))
                        {
                            continue;
                        }
                        playElement = element;
                        break;
                    }
                    else
                    {
                        // Start of a container reached: climb out and continue before it.
                        analyzer.GetParent();
                        parents.RemoveAt(parents.Count - 1);
                    }
                }
                // Leaves the analyzer on the element found so the next walk, forward or backward,
                // starts there.
                if (playElement != null)
                {
                    analyzer.SetCurrent(playElement);
                }
            }
        }
        /// <summary>
        /// Finds the cached section by NaviID and jumps to the one after it, or to End after the
        /// last; from Begin it jumps to the first section; at End, or when the cached section is
        /// not in the list, nothing happens. With sections A, B, C and B cached, index 1 leads to
        /// C; with C cached, 2 + 1 = 3 is out of range, so End.
        /// </summary>
        protected void NextSectionImpl()
        {
            if (this.currentSection.Type != ElementType.End)
            {
                if (this.currentSection.Type == ElementType.Begin)
                {
                    JumpElementImpl(this.sections[0]);
                    return;
                }
                for (int index = 0; index < this.sections.Count(); index++)
                {
                    var section = this.sections[index];
                    // Only entries typed Section can match.
                    if (section.Type == ElementType.Section &&
                        section.NaviID.Equals(this.currentSection.NaviID))
                    {
                        if ((index + 1) < this.sections.Count())
                        {
                            JumpElementImpl(this.sections[index + 1]);
                            return;
                        }
                        JumpElementImpl(BaseElement.End);
                        return;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Mirror of NextSectionImpl: from End it jumps to the last section, and from the first
        /// section to Begin.
        /// </summary>
        protected void PrevSectionImpl()
        {
            if (this.currentSection.Type != ElementType.Begin)
            {
                if (this.currentSection.Type == ElementType.End)
                {
                    JumpElementImpl(this.sections[this.sections.Count() - 1]);
                    return;
                }
                for (int index = 0; index < this.sections.Count(); index++)
                {
                    var section = this.sections[index];
                    if (section.Type == ElementType.Section &&
                        section.NaviID.Equals(this.currentSection.NaviID))
                    {
                        if (0 <= (index - 1))
                        {
                            JumpElementImpl(this.sections[index - 1]);
                            return;
                        }
                        JumpElementImpl(BaseElement.Begin);
                        return;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Works like NextSectionImpl over blocks and the cached block.
        /// </summary>
        protected void NextBlockImpl()
        {
            if (this.currentBlock.Type != ElementType.End)
            {
                if (this.currentBlock.Type == ElementType.Begin)
                {
                    JumpElementImpl(this.blocks[0]);
                    return;
                }
                for (int index = 0; index < this.blocks.Count(); index++)
                {
                    var block = this.blocks[index];
                    // ElementType is tested as bit flags, so any entry carrying Sidebar or Note
                    // can match.
                    if ((block.Type & (ElementType.Sidebar | ElementType.Note)) != 0 &&
                        block.NaviID.Equals(this.currentBlock.NaviID))
                    {
                        if ((index + 1) < this.blocks.Count())
                        {
                            JumpElementImpl(this.blocks[index + 1]);
                            return;
                        }
                        JumpElementImpl(BaseElement.End);
                        return;
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Mirror of NextBlockImpl: from End it jumps to the last block, and from the first block
        /// to Begin.
        /// </summary>
        protected void PrevBlockImpl()
        {
            if (this.currentBlock.Type != ElementType.Begin)
            {
                if (this.currentBlock.Type == ElementType.End)
                {
                    JumpElementImpl(this.blocks[this.blocks.Count() - 1]);
                    return;
                }
                for (int index = 0; index < this.blocks.Count(); index++)
                {
                    var block = this.blocks[index];
                    if ((block.Type & (ElementType.Sidebar | ElementType.Note)) != 0 &&
                        block.NaviID.Equals(this.currentBlock.NaviID))
                    {
                        if (0 <= (index - 1))
                        {
                            JumpElementImpl(this.blocks[index - 1]);
                            return;
                        }
                        JumpElementImpl(BaseElement.Begin);
                        return;
                    }
                }
            }
            return;
        }
        protected void NextPageImpl()
        {
            if (this.currentPage.Type != ElementType.End)
            {
                if (this.currentPage.Type == ElementType.Begin)
                {
                    // An empty page list is handled here: from Begin the jump goes straight to
                    // End.
                    if (0 < this.pages.Length)
                    {
                        JumpElementImpl(this.pages[0]);
                    }
                    else
                    {
                        JumpElementImpl(BaseElement.End);
                    }
                    return;
                }
                for (int index = 0; index < this.pages.Count(); index++)
                {
                    var page = this.pages[index];
                    // Normal, Special and Front pages all count.
                    if ((page.Type & (ElementType.Normal | ElementType.Special | ElementType.Front)) != 0 &&
                        page.NaviID.Equals(this.currentPage.NaviID))
                    {
                        if ((index + 1) < this.pages.Count())
                        {
                            JumpElementImpl(this.pages[index + 1]);
                            return;
                        }
                        JumpElementImpl(BaseElement.End);
                        return;
                    }
                }
            }
            return;
        }
        protected void PrevPageImpl()
        {
            if (this.currentPage.Type != ElementType.Begin)
            {
                if (this.currentPage.Type == ElementType.End)
                {
                    // With no pages, stepping back from End lands on Begin.
                    if (0 < this.pages.Length)
                    {
                        JumpElementImpl(this.pages[this.pages.Count() - 1]);
                    }
                    else
                    {
                        JumpElementImpl(BaseElement.Begin);
                    }
                    return;
                }
                for (int index = 0; index < this.pages.Count(); index++)
                {
                    var page = this.pages[index];
                    if ((page.Type & (ElementType.Normal | ElementType.Special | ElementType.Front)) != 0 &&
                        page.NaviID.Equals(this.currentPage.NaviID))
                    {
                        if (0 <= (index - 1))
                        {
                            JumpElementImpl(this.pages[index - 1]);
                            return;
                        }
                        JumpElementImpl(BaseElement.Begin);
                        return;
                    }
                }
            }
            else
            {
                // At Begin the jump to Begin is repeated, raising BeginContent again, whereas the
                // other Prev moves do nothing there.
                JumpElementImpl(BaseElement.Begin);
            }
            return;
        }
        /// <summary>
        /// Does nothing when the analyzer rejects the target. CurrentElement is updated first
        /// because NextPhraseImpl returns at once while it is End; Begin and End targets only raise
        /// their event, and any other target starts the forward walk at the target itself.
        /// </summary>
        protected void JumpElementImpl(BaseElement element)
        {
            if (analyzer.SetCurrent(element))
            {
                this.CurrentElement = analyzer.GetCurrent();
                switch (this.CurrentElement.Type)
                {
                    case ElementType.Begin:
                        this.SendBeginEvent();
                        break;
                    case ElementType.End:
                        this.SendEndEvent();
                        break;
                    case ElementType.Text:
                        {
                            bool isPlayed = false;
                            // A text target is reported through SendPlayTextEvent before the walk
                            // begins at it.
                            SendPlayTextEvent((TextElement)CurrentElement, ref isPlayed);
                            NextPhraseImpl(true);
                        }
                        break;
                    default:
                        NextPhraseImpl(true);
                        break;
                }
            }
        }
        /// <summary>
        /// Same dispatch as JumpElementImpl, with the target found from a sync file path and id.
        /// </summary>
        protected void JumpSyncImpl(string path, string id)
        {
            if (analyzer.SetCurrentBySyncFile(path, id))
            {
                this.CurrentElement = analyzer.GetCurrent();
                switch (this.CurrentElement.Type)
                {
                    case ElementType.Begin:
                        this.SendBeginEvent();
                        break;
                    case ElementType.End:
                        this.SendEndEvent();
                        break;
                    case ElementType.Text:
                        bool isPlayed = false;
                        SendPlayTextEvent((TextElement)CurrentElement, ref isPlayed);
                        NextPhraseImpl(true);
                        break;
                    default:
                        NextPhraseImpl(true);
                        break;
                }
            }
        }

        /// <summary>
        /// Same dispatch as JumpElementImpl, with the target found from a text file path and id.
        /// </summary>
        protected void JumpTextImpl(string path, string id)
        {
            if (analyzer.SetCurrentByTextFile(path, id))
            {
                this.CurrentElement = analyzer.GetCurrent();
                switch (this.CurrentElement.Type)
                {
                    case ElementType.Begin:
                        this.SendBeginEvent();
                        break;
                    case ElementType.End:
                        this.SendEndEvent();
                        break;
                    case ElementType.Text:
                        bool isPlayed = false;
                        SendPlayTextEvent((TextElement)CurrentElement, ref isPlayed);
                        NextPhraseImpl(true);
                        break;
                    default:
                        this.NextPhraseImpl(true);
                        break;
                }
            }
        }

        /// <summary>
        /// Resets both flags, then seq and par set isSkip from IsSkippable, text and audio set
        /// isPlay from IsPlayElement, which raises the play event, and any other type leaves both
        /// false so NextPhraseImpl descends into it.
        /// </summary>
        protected void DecideElementProcess(BaseElement element, ref bool isSkip, ref bool isPlay)
        {
            isSkip = false;
            isPlay = false;
            switch (element.Type)
            {
                case ElementType.Seq:
                case ElementType.Par:
                    isSkip = IsSkippable(element);
                    if (element.Type.Equals(ElementType.Par))
                    {
                        // Every par passed, skipped or not, becomes the bookmark position: sync
                        // file name, phrase id and navigation id.
                        this.BookmarkInfo.SmilFileName = Path.GetFileName(this.analyzer.SyncFilePath);
                        this.BookmarkInfo.PhraseID = ((ParElement)element).SyncID;
                        this.BookmarkInfo.NaviPointID = ((ParElement)element).NaviID;
                        break;
                    }
                    break;
                case ElementType.Text:
                case ElementType.Audio:
                    isPlay = IsPlayElement(element);
                    break;
            }
        }
        /// <summary>
        /// Audio always counts as played, even when SendPlayAudioEvent raises nothing because no
        /// handler is attached or the mode is Text; text counts only when SendPlayTextEvent raised
        /// PlayText.
        /// </summary>
        protected bool IsPlayElement(BaseElement element)
        {
            switch (element.Type)
            {
                case ElementType.Audio:
                    {
                        AudioElement audio = (AudioElement)element;
                        SendPlayAudioEvent(audio);
                        return true;
                    }
                case ElementType.Text:
                    {
                        TextElement text = (TextElement)element;
                        bool isPlayed = false;
                        SendPlayTextEvent(text, ref isPlayed);
                        return isPlayed;
                    }
            }
            return false;
        }
        /// <summary>
        /// A skippable unit with IsOverride takes its decision from the first SkippableData entry
        /// whose non-empty Value equals the unit's Value; with no match, or without override, its
        /// own IsSkip decides. Units not marked skippable, and all other element types, are never
        /// skipped.
        /// </summary>
        protected bool IsSkippable(BaseElement element)
        {
            if (element is SeqElement || element is ParElement)
            {
                var naviUnit = (ParElement)element;
                if (naviUnit.IsSkippable)
                {
                    if (naviUnit.IsOverride)
                    {
                        if (this.SkippableData != null)
                        {
                            foreach (var skippableData in this.SkippableData)
                            {
                                if (!string.IsNullOrEmpty(skippableData.Value) &&
                                    skippableData.Value.Equals(naviUnit.Value))
                                {
                                    return skippableData.IsSkip;
                                }
                            }
                        }
                    }
                    return naviUnit.IsSkip;
                }
            }
            return false;
        }

        protected virtual void SendBeginEvent()
        {
            // CurrentElement becomes the sentinel before the handler runs, so the handler already
            // sees the new position; SendEndEvent does the same with End.
            this.CurrentElement = BaseElement.Begin;
            if (this.BeginContent != null)
            {
                this.BeginContent(this, EventArgs.Empty);
            }
        }
        protected virtual void SendEndEvent()
        {
            this.CurrentElement = BaseElement.End;
            if (this.EndContent != null)
            {
                this.EndContent(this, EventArgs.Empty);
            }
        }
        protected virtual void SendPlayTextEvent(TextElement text, ref bool isPlayed)
        {
            // Without a PlayText handler nothing is reported and isPlayed stays false, so text
            // never stops a walk.
            if (this.PlayText != null)
            {
                this.CurrentElement = text;
                var playText = this.GetPlayText(text);
                var args = new SimpleEventArgs<PlayTextArgs>(new PlayTextArgs(text, playText));
                // Kept for SetElapsedTime's character offset; text that could not be loaded gives
                // 0.
                this.playTextLength = playText.Length;
                this.isReportBusy = true;
                // UpdateText is raised through ReportProgress, and this thread spins until
                // Worker_ProgressChanged clears the flag, so the update is delivered before
                // PlayText.
                this.worker.ReportProgress(0, args);
                while (this.isReportBusy)
                {
                    Application.DoEvents();
                }
                // In Audio mode nothing is raised after the update and isPlayed stays false, so
                // the walk goes on to the audio.
                if (this.PlayMode == PLAY_MODE.Text)
                {
                    this.PlayText(this, args);
                    isPlayed = true;
                }
                else if (this.PlayMode == PLAY_MODE.TextAndAudio)
                {
                    bool playAudio = false;
                    // With text and audio, PlayText is raised only when the element at the
                    // analyzer's position has no audio or seq child; otherwise the walk continues
                    // into that child and plays the audio instead.
                    BaseElement[] children = analyzer.GetChildren();
                    if (children != null && 0 < children.Length)
                    {
                        foreach (BaseElement child in children)
                        {
                            if (child is AudioElement || child is SeqElement)
                            {
                                playAudio = true;
                            }
                        }
                    }
                    if (!playAudio)
                    {
                        this.PlayText(this, args);
                        isPlayed = true;
                    }
                }
            }
        }
        /// <summary>
        /// Runs on the thread that receives the worker's progress reports; the flag is cleared even
        /// without an UpdateText handler, since SendPlayTextEvent waits on it.
        /// </summary>
        protected void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.UpdateText != null)
            {
                this.UpdateText(this, (SimpleEventArgs<PlayTextArgs>)e.UserState);
            }
            this.isReportBusy = false;
        }
        protected virtual void SendPlayAudioEvent(AudioElement audio)
        {
            if (this.PlayAudio != null)
            {
                if (this.PlayMode == PLAY_MODE.Audio ||     //オーディオのみはread-onlyを渡さない
                    this.PlayMode == PLAY_MODE.TextAndAudio)
                {
                    // The clip length is taken before any offset is applied.
                    this.playAudioLength = (int)(audio.MillsEnd - audio.MillsBegin);
                    // An offset shifts the clip start only if it stays inside the clip: begin
                    // 2000, end 5000, offset 1200 gives a start of 3200; offset 3500 would reach
                    // 5500, so the start stays 2000. The element itself is modified.
                    if ((this.BookmarkInfo.TimeOffset + audio.MillsBegin) < audio.MillsEnd)
                    {
                        audio.MillsBegin += this.BookmarkInfo.TimeOffset;
                    }
                    CurrentElement = audio;
                    this.PlayAudio(this, new SimpleEventArgs<PlayAudioArgs>(new PlayAudioArgs(audio)));
                }
            }
        }
        /// <summary>
        /// For section, block and page in turn, a change is a different type or NaviID from the
        /// cached value; only then is the cache updated and ChangeSection or ChangePage raised.
        /// Block changes raise no event and only feed NextBlockImpl and PrevBlockImpl.
        /// </summary>
        protected virtual void SendChangeNaviEvent()
        {
            #region Section
            bool isChange = false;
            BaseElement naviElement = analyzer.Section;
            if (this.currentSection.Type != naviElement.Type)
            {
                isChange = true;
            }
            else if (!this.currentSection.NaviID.Equals(naviElement.NaviID))
            {
                isChange = true;
            }
            if (isChange)
            {
                this.currentSection = naviElement;
                if (this.ChangeSection != null)
                {
                    this.ChangeSection(this, new SimpleEventArgs<BaseElement>(this.currentSection));
                }
            }
            #endregion

            #region Block
            bool isBlockChanged = false;
            BaseElement blockElement = analyzer.Block;
            if (this.currentBlock.Type != blockElement.Type)
            {
                isBlockChanged = true;
            }
            else if (!this.currentBlock.NaviID.Equals(blockElement.NaviID))
            {
                isBlockChanged = true;
            }
            if (isBlockChanged)
            {
                this.currentBlock = blockElement;
            }
            #endregion

            #region Page
            bool isPageChanged = false;
            BaseElement pageElement = analyzer.Page;
            if (this.currentPage.Type != pageElement.Type)
            {
                isPageChanged = true;
            }
            else if (!this.currentPage.NaviID.Equals(pageElement.NaviID))
            {
                isPageChanged = true;
            }
            if (isPageChanged)
            {
                this.currentPage = pageElement;
                if (this.ChangePage != null)
                {
                    this.ChangePage(this, new SimpleEventArgs<BaseElement>(this.currentPage));
                }
            }
            #endregion
        }
        /// <summary>
        /// Loads the document at the element's Url, finds the node with its TextID and returns that
        /// node's value; a failed load yields an empty string.
        /// </summary>
        protected virtual string GetPlayText(TextElement text)
        {
            if (this.velvevioAccess.Load(text.Url))
            {
                object element = this.velvevioAccess.GetElement(text.TextID);
                return this.velvevioAccess.GetValue(element);
            }
            return string.Empty;
        }
        /// <summary>
        /// しおりを取得
        /// </summary>
        protected virtual void Load(string appPath, bool isClearBook)
        {
            // With isClearBook the saved bookmark is ignored and BookmarkInfo keeps the values
            // OpenImpl set.
            if (!isClearBook)
            {
                BookmarkCreator creator = new BookmarkCreator(this.BookmarkInfo);
                creator.Load(appPath);
            }
        }

        /// <summary>
        /// 独自形式でしおりを作成登録しておく
        /// </summary>
        protected virtual void SaveBookmark(string appPath, bool isClearBook)
        {
            if (!isClearBook)
            {
                var saveByCreator = new BookmarkCreator(this.BookmarkInfo);
                // The creator gets the limit from BookmarkFileMaxNum, 50 unless changed.
                saveByCreator.BookmarkFileMaxNum = this.BookmarkFileMaxNum;
                saveByCreator.Save(appPath);
            }
        }
        #endregion

        #region InnerClass
        /// <summary>
        /// リクエストを表すクラスです。
        /// </summary>
        protected class Request
        {
            /// <summary>
            /// Relative moves carry null Args; JumpSection, JumpPage, JumpBegin and JumpEnd carry
            /// the target element; JumpSync and JumpText carry a path and id string array.
            /// </summary>
            public enum RequestType
            {
                NextPhrase = 0,
                PrevPhrase,
                NextSection,
                PrevSection,
                NextBlock,
                PrevBlock,
                NextPage,
                PrevPage,
                JumpSection,
                JumpPage,
                JumpSync,
                JumpText,
                JumpBegin,
                JumpEnd,
            }

            public Request() { }

            /// <summary>
            /// 指定したタイプと引数でインスタンスを初期化します。
            /// </summary>
            /// <param name="type">タイプ</param>
            /// <param name="args">引数</param>
            public Request(RequestType type, object args)
            {
                this.Type = type;
                this.Args = args;
            }
            /// <summary>
            /// Typeプロパティを取得または設定します。
            /// </summary>
            public RequestType Type { get; set; }
            /// <summary>
            /// Argsプロパティを取得または設定します。
            /// </summary>
            public object Args { get; set; }
        }
        /// <summary>
        /// Chosen in OpenImpl from the content's multimedia type; it decides which play events
        /// SendPlayTextEvent and SendPlayAudioEvent raise.
        /// </summary>
        public enum PLAY_MODE
        {
            /// <summary>
            /// 音声のみ
            /// </summary>
            Audio = 0,
            /// <summary>
            /// テキスト読み上げ
            /// </summary>
            Text,
            /// <summary>
            /// テキスト＋オーディオ
            /// </summary>
            TextAndAudio,
        }

        /// <summary>
        /// オーディオ再生の通知情報
        /// </summary>
        public class PlayAudioArgs
        {
            public PlayAudioArgs() { }
            /// <summary>
            /// The element's MillsBegin may already include the resume offset added by
            /// SendPlayAudioEvent.
            /// </summary>
            public PlayAudioArgs(AudioElement element)
            {
                this.AudioElement = element;
            }
            /// <summary>
            /// オーディオ
            /// </summary>
            public AudioElement AudioElement { get; set; }
        }
        /// <summary>
        /// テキスト再生の通知情報
        /// </summary>
        public class PlayTextArgs
        {
            public PlayTextArgs() { }
            public PlayTextArgs(TextElement element, string value)
            {
                this.TextElement = element;
                this.TextValue = value;
            }
            /// <summary>
            /// テキスト
            /// </summary>
            public string TextValue { get; set; }
            /// <summary>
            /// Element whose text GetPlayText read into TextValue.
            /// </summary>
            public TextElement TextElement { get; set; }
        }
        #endregion
    }
}
