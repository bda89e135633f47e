/*
 * Combines a navigation analyzer and a sync analyzer, both created by subclasses, into one reader
 * that walks content element by element. OpenContent closes any previous content and opens the
 * navigation analyzer on the given path. It then opens the first sync file that analyzer yields
 * and subscribes the navigation analyzer to the sync analyzer's ID events. GetNext and GetPrev
 * step through the current sync file; at its end or start they ask the navigation side for the
 * adjacent sync path and reopen the sync analyzer there. A ReaderWriterLockSlim guards the
 * analyzers: opening, closing, repositioning and GetChildren take the write lock, while traversal
 * and most element properties take the read lock. Returned elements are stamped with the current
 * navigation ID, and skippable ones get their kind from the content's skippable table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Event;
using Velvevio.Utility.Factory;

namespace Velvevio.Utility.Content.Single.Analyze.Core
{
    /// <summary>
    /// コンテンツを解析する機能を提供するクラスです。
    /// </summary>
    public abstract class AbstractAnalyzer : IAnalyzer, IFactoryObject
    {
        #region フィールド
        /// <summary>
        /// 読み書きの排他制御を行うオブジェクト。
        /// </summary>
        protected ReaderWriterLockSlim rwlock = new ReaderWriterLockSlim();
        /// <summary>
        /// ナビゲーション情報解析処理。
        /// </summary>
        protected INaviAnalyzer naviAnalyzer;

        /// <summary>
        /// 同期情報解析処理。
        /// </summary>
        protected ISyncAnalyzer syncAnalyzer;

        /// <summary>
        /// 処理が中断されたかどうかを表すオブジェクト。
        /// </summary>
        protected bool isCancel;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// AbstractAnalyzerクラスの新しいインスタンスを初期化します。
        /// </summary>
        public AbstractAnalyzer()
        {
            // Both flags already default to false; they stay false until OpenContent runs. Note
            // that the typeName constructor below does not chain to this one.
            this.IsAnalyze = false;
            this.isCancel = false;
        }

        /// <summary>
        /// AbstractAnalyzerクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="typeName">SAMIコンテンツのタイプ名。</param>
        public AbstractAnalyzer(string typeName)
        {
            // TypeName is only assigned here. Instances built with the parameterless constructor
            // leave it null.
            this.TypeName = typeName;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// フレーズの「リンク先」属性の名称を取得します。
        /// </summary>
        public virtual string LINK_ATTRIBUTE
        {
            // The base returns an empty name, so subclasses that support link attributes must
            // override this.
            get { return string.Empty; }
        }

        /// <summary>
        /// 解析を行っているかどうかを示す値を取得します。
        /// </summary>
        public virtual bool IsAnalyze
        {
            // Set to true at the start of OpenContent and back to false only by CloseContentCore.
            // The element properties below return null while it is false.
            get;
            protected set;
        }

        /// <summary>
        /// 開いているファイルの情報を取得します。
        /// </summary>
        public virtual FileInfo FileInfo
        {
            get;
            protected set;
        }

        /// <summary>
        /// コンテンツ構造の情報を格納したnavファイルの情報を取得します。
        /// </summary>
        public virtual ContentInfo ContentInfo
        {
            // Unlike Section or Pages, this takes no lock and has no IsAnalyze check. It reads
            // naviAnalyzer directly, which is null before the first OpenContent and after
            // CloseContentCore.
            get { return this.naviAnalyzer.ContentInfo; }
        }

        /// <summary>
        /// コンテンツファイル情報を取得します。
        /// </summary>
        public virtual List<string> ContentFiles
        {
            get { return this.naviAnalyzer.ContentFiles; }
        }

        /// <summary>
        /// セクションの情報を取得します。
        /// </summary>
        public virtual BaseElement Section
        {
            get
            {
                // A read lock is enough here because the getter only reads navigation state.
                // OpenContent and CloseContentCore replace that state under the write lock.
                rwlock.EnterReadLock();
                try
                {
                    if (this.IsAnalyze)
                        return this.naviAnalyzer.Section;
                    return null;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// 全セクションの情報を取得します。
        /// </summary>
        public virtual BaseElement[] Sections
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    // Returns null rather than an empty array when nothing is open, so callers
                    // must check for null.
                    if (this.IsAnalyze)
                        return this.naviAnalyzer.GetElements(ElementType.Section);
                    return null;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// ページの情報を取得します。
        /// </summary>
        public virtual BaseElement Page
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    if (this.IsAnalyze)
                        return this.naviAnalyzer.Page;
                    return null;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// 全ページの情報を取得します。
        /// </summary>
        public virtual BaseElement[] Pages
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    if (this.IsAnalyze)
                        return this.naviAnalyzer.GetElements(ElementType.Page);
                    return null;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// スキッパブルの情報を取得します。
        /// </summary>
        public virtual BaseElement[] Skippables
        {
            // The base has no skippable list and always returns null; derived readers override it.
            get { return null; ; }
        }

        /// <summary>
        /// ブロックの情報を取得します。
        /// </summary>
        public virtual BaseElement Block
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    if (this.IsAnalyze)
                        return this.naviAnalyzer.Block;
                    return null;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// 全ブロックの情報を取得します。
        /// </summary>
        public virtual BaseElement[] Blocks
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    // Section and Block flags are combined, so GetElements receives a mask
                    // covering both kinds instead of a single element type.
                    if (this.IsAnalyze)
                        return this.naviAnalyzer.GetElements(ElementType.Section | ElementType.Block);
                    return null;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// 閲覧処理が始まってから現在時刻までに要した経過時間を取得または設定します。
        /// </summary>
        public virtual long ElapsedTime
        {
            get;
            protected set;
        }

        /// <summary>
        /// 目次ファイルの数を取得します。
        /// </summary>
        public virtual int TocItems
        {
            // Like TocItems and CurTocIndex, this reads naviAnalyzer without the lock and needs
            // content to be open.
            get { return this.naviAnalyzer.TocItems; }
        }

        /// <summary>
        /// 開いている目次ファイルのインデックスを取得します。
        /// </summary>
        public virtual int CurTocIndex
        {
            get { return this.naviAnalyzer.CurTocIndex; }
        }

        /// <summary>
        /// 開いているナビゲーション情報ファイルのファイル名を取得します。
        /// </summary>
        public virtual string NaviFilePath
        {
            get;
            protected set;
        }

        /// <summary>
        /// 開いている同期情報ファイルのファイル名を取得します。
        /// </summary>
        public virtual string SyncFilePath
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    // The sync path is taken from the navigation analyzer, because that side
                    // decides which sync file belongs to the current position.
                    return this.naviAnalyzer.CurrentSyncPath;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// OPFを含めたコンテンツのベースとなるファイルのパス。
        /// </summary>
        protected Uri BaseUri
        {
            // Set by OpenContent to the directory of an existing content path, with a trailing
            // backslash so the Uri names a directory. It is null when the path is not an existing
            // file.
            get;
            set;
        }
        /// <summary>
        /// AccessServiceCreatorから生成する場合の、SAMIタイプ名を取得する。
        /// </summary>
        protected string TypeName
        {
            // Only the typeName constructor assigns it.
            get;
            set;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 実行処理を中断します。
        /// </summary>
        public virtual void Cancel()
        {
            // No lock is taken here, so Cancel can run while OpenContent holds the write lock. The
            // flag is checked between the init steps. OpenContent clears isCancel when it starts,
            // so later OpenContent calls are not affected.
            this.isCancel = true;

            // The analyzers may be null before the first open or after a close, so each is checked
            // before its own cancel flag is set.
            if (this.naviAnalyzer != null)
                this.naviAnalyzer.IsCancel = true;
            if (this.syncAnalyzer != null)
                this.syncAnalyzer.IsCancel = true;
        }

        /// <summary>
        /// DAISYコンテンツを開きます。
        /// </summary>
        /// <param name="contentPath">ナビゲーション情報ファイル、
        /// または目次ファイルの物理パス。</param>
        /// <returns>正常に処理された場合はtrue、
        /// 開いているコンテンツがなかった場合はfalse。</returns>
        /// <exception cref="IOException">ナビゲーション情報ファイルや同期情報ファイル、
        /// またそれらが記述されているファイルを開けなかった場合に発生します。</exception>
        public virtual bool OpenContent(string contentPath)
        {
            // The write lock keeps readers from seeing the analyzers while they are being replaced
            // and reinitialised.
            rwlock.EnterWriteLock();
            try
            {
                // The flag is cleared under the lock, so a Cancel call made before this point has
                // no effect on this open.
                this.isCancel = false;

                //DAISYコンテンツを閉じます
                this.CloseContentCore();

                // IsAnalyze is set before the analyzers exist. This lets the catch block call
                // CloseContentCore, which returns early unless IsAnalyze is true.
                this.IsAnalyze = true;

                //DAISYコンテンツのあるディレクトリを取得
                if (File.Exists(contentPath))
                    BaseUri = new Uri(Path.GetDirectoryName(contentPath) + @"\");
                else
                    BaseUri = null;

                //navファイルの初期化を行います
                if (!this.isCancel)
                    this.InitNaviAnalyze(contentPath);

                //syncファイルの初期化を行います
                if (!this.isCancel)
                    this.InitSyncAnalyze(contentPath);

                //コンテンツ閲覧の補助機能を設定
                this.ElapsedTime = 0;
                // The path is recorded even when the init steps were skipped by a cancel. The
                // subscriptions below use the analyzers created by the init steps, so they must
                // come after both of them.
                this.NaviFilePath = contentPath;

                //再読み込み完了時に発生するイベントハンドラにメソッドを追加する
                this.syncAnalyzer.ReachedNextIDEvent += this.naviAnalyzer.OnReachedNextID;
                this.syncAnalyzer.ReachedPrevIDEvent += this.naviAnalyzer.OnReachedPrevID;

                // A cancel that arrived during opening makes the call return false. Whatever was
                // opened up to this point is left as it is here.
                if (this.isCancel)
                    return false;

                //解析状態を返します
                return this.IsAnalyze;
            }
            catch (Exception e)
            {
                // Any exception from the init steps is handled here instead of propagating.
                // CloseContentCore releases the analyzers and resets IsAnalyze, so the method then
                // returns false.
                this.CloseContentCore();
                return this.IsAnalyze;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 開いているコンテンツを閉じます。
        /// </summary>
        public virtual void CloseContent()
        {
            rwlock.EnterWriteLock();
            try
            {
                this.CloseContentCore();
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 次の要素を取得します。
        /// </summary>
        /// <returns>取得した要素。
        /// 現在の要素が最終要素の場合は、 <see cref="BaseElement.End"/> を取得。
        /// </returns>
        /// <exception cref="FileNotFoundException">コンテンツを開いていない場合に発生します。</exception>
        /// <exception cref="IOException">ファイルを開く、または読み込むのに失敗した場合に発生します。</exception>
        public virtual BaseElement GetNext()
        {
            // Only a read lock is taken even though the analyzers' positions move. Navigation
            // calls can therefore overlap one another but never OpenContent, CloseContent or
            // SetCurrent.
            rwlock.EnterReadLock();
            try
            {
                // The loop repeats after opening the next sync file or after skipping an End
                // marker, until a real element or the overall End is produced.
                while (true)
                {
                    // A new sync file is needed when none is open or the current one is exhausted,
                    // that is, when its current element is End.
                    if (!this.syncAnalyzer.IsAnalyze || this.syncAnalyzer.Current.Type == ElementType.End)
                    {
                        // This also advances the navigation position, so the navigation ID stamped
                        // on the next element belongs to the newly opened file.
                        string syncPath = this.naviAnalyzer.GetNextSyncPath();
                        // An empty path means the navigation side has no more sync files, which is
                        // the end of the whole content.
                        if (!string.IsNullOrEmpty(syncPath))
                        {
                            // The file is opened positioned at its start because the reader is
                            // moving forward.
                            if (this.syncAnalyzer.OpenSyncContent(syncPath, true))
                            {
                                continue;
                            }
                            else
                            {
                                // The exception carries an empty message and the sync path in
                                // FileName.
                                throw new FileNotFoundException(string.Empty, syncPath);
                            }
                        }
                        else
                        {
                            // SetElapsedTime is empty in this class, so elapsed-time tracking
                            // exists only in subclasses that override it.
                            SetElapsedTime(BaseElement.End, true);
                            return BaseElement.End;
                        }
                    }
                    else if (this.syncAnalyzer.Current.Type == ElementType.Begin && string.IsNullOrEmpty(this.naviAnalyzer.CurrentSyncPath))
                    {
                        // When the sync file sits at Begin but no navigation sync path is current,
                        // the navigation side is advanced first, so the stamped NaviID matches the
                        // file being read.
                        this.naviAnalyzer.GetNextSyncPath();
                    }

                    // An End from the sync analyzer marks the end of this file, not of the
                    // content. The loop goes round so the first branch can load the next file.
                    BaseElement element = this.syncAnalyzer.GetNext();
                    if (element != null && element.Type == ElementType.End)
                    {
                        continue;
                    }

                    if (element != null)
                    {
                        // The sync element is tagged with the navigation analyzer's current ID,
                        // which links the returned element to its place in the navigation
                        // structure.
                        element.NaviID = this.naviAnalyzer.Current.NaviID;
                        if (element as ParElement != null)
                        {
                            ParElement parElement = (ParElement)element;
                            // The skippable kind is worked out only once, while it is still None,
                            // and is then kept on the element. For example, a Value that equals an
                            // entry in SkippableDataList gets that entry's SkippableType.
                            if (parElement.IsSkippable && parElement.SkippableType == ElementType.None)
                            {
                                parElement.SkippableType = GetSkippableType(parElement.Value);
                            }
                        }
                    }

                    // A null element from the sync analyzer is passed through and returned as it
                    // is.
                    SetElapsedTime(element, true);
                    return element;
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 前の要素を取得します。
        /// </summary>
        /// <returns>取得した要素。
        /// 現在の要素が最初の要素の場合は、 <see cref="BaseElement.Begin"/> を取得。
        /// </returns>
        /// <exception cref="FileNotFoundException">コンテンツを開いていない場合に発生します。</exception>
        /// <exception cref="IOException">ファイルを開く、または読み込むのに失敗した場合に発生。</exception>
        public virtual BaseElement GetPrev()
        {
            rwlock.EnterReadLock();
            try
            {
                while (true)
                {
                    // This mirrors GetNext: reaching Begin of the current sync file means loading
                    // the previous file, opened at its end.
                    if (!this.syncAnalyzer.IsAnalyze || this.syncAnalyzer.Current.Type == ElementType.Begin)
                    {
                        string syncPath = this.naviAnalyzer.GetPrevSyncPath();
                        if (!string.IsNullOrEmpty(syncPath))
                        {
                            if (this.syncAnalyzer.OpenSyncContent(syncPath, false))
                            {
                                continue;
                            }
                            else
                            {
                                throw new FileNotFoundException(string.Empty, syncPath);
                            }
                        }
                        else
                        {
                            SetElapsedTime(BaseElement.Begin, false);
                            return BaseElement.Begin;
                        }
                    }
                    else if (this.syncAnalyzer.Current.Type == ElementType.End && string.IsNullOrEmpty(this.naviAnalyzer.CurrentSyncPath))
                    {
                        // This mirrors the forward case: an End position with no current sync path
                        // moves the navigation side back first.
                        this.naviAnalyzer.GetPrevSyncPath();
                    }

                    // A Begin returned here marks the start of this file only. The loop then loads
                    // the previous file, or returns the overall Begin when none is left.
                    BaseElement element = this.syncAnalyzer.GetPrev();
                    if (element != null && element.Type == ElementType.Begin)
                    {
                        continue;
                    }

                    if (element != null)
                    {
                        element.NaviID = this.naviAnalyzer.Current.NaviID;
                        if (element as ParElement != null)
                        {
                            ParElement parElement = (ParElement)element;
                            if (parElement.IsSkippable && parElement.SkippableType == ElementType.None)
                            {
                                parElement.SkippableType = GetSkippableType(parElement.Value);
                            }
                        }
                    }

                    SetElapsedTime(element, false);
                    return element;
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 現在の要素を取得します。
        /// </summary>
        /// <returns>現在の要素。</returns>
        /// <exception cref="FileNotFoundException">コンテンツを開いていない場合に発生します。</exception>
        public virtual BaseElement GetCurrent()
        {
            rwlock.EnterReadLock();
            try
            {
                // At the overall Begin or End there is no sync element to report, so the
                // navigation marker itself is returned.
                if (naviAnalyzer.Current.Type == ElementType.Begin || naviAnalyzer.Current.Type == ElementType.End)
                {
                    return naviAnalyzer.Current;
                }

                // Unlike GetNext, this element is not re-stamped with a NaviID. Only its skippable
                // kind is filled in if it is still unresolved.
                BaseElement element = this.syncAnalyzer.Current;
                if (element as ParElement != null && 
                    ((ParElement)element).SkippableType == ElementType.None)
                {
                    ParElement parElement = (ParElement)element;
                    if (parElement.IsSkippable && parElement.SkippableType == ElementType.None)
                    {
                        parElement.SkippableType = GetSkippableType(parElement.Value);
                    }
                }
                return element;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 現在の要素の最初の子要素を取得します。
        /// </summary>
        /// <returns>現在の要素の最初の子要素。
        /// 現在の要素に子要素がない場合は、<see cref="BaseElement.None"/> を取得。
        /// </returns>
        /// <exception cref="FileNotFoundException">コンテンツを開いていない場合に発生します。</exception>
        public virtual BaseElement GetFirstChild()
        {
            rwlock.EnterReadLock();
            try
            {
                // Child access is passed to the sync analyzer. Only the stamping and skippable
                // lookup are added here.
                BaseElement element = this.syncAnalyzer.GetFirstChild();
                if (element != null)
                {
                    element.NaviID = this.naviAnalyzer.Current.NaviID;
                    if (element as ParElement != null)
                    {
                        ParElement parElement = (ParElement)element;
                        if (parElement.IsSkippable && parElement.SkippableType == ElementType.None)
                        {
                            parElement.SkippableType = GetSkippableType(parElement.Value);
                        }
                    }
                }

                // First and last child report elapsed time as forward and backward moves
                // respectively, matching the isNext flag used by GetNext and GetPrev.
                SetElapsedTime(element, true);
                return element;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 現在の要素の最後の子要素を取得します。
        /// </summary>
        /// <returns>現在の要素の最後の子要素。
        /// 現在の要素に子要素がない場合は、<see cref="BaseElement.None"/> を取得。
        /// </returns>
        /// <exception cref="FileNotFoundException">コンテンツを開いていない場合に発生します。</exception>
        public virtual BaseElement GetLastChild()
        {
            rwlock.EnterReadLock();
            try
            {
                BaseElement element = this.syncAnalyzer.GetLastChild();
                if (element != null)
                {
                    element.NaviID = this.naviAnalyzer.Current.NaviID;
                    if (element as ParElement != null)
                    {
                        ParElement parElement = (ParElement)element;
                        // Unlike GetNext and GetFirstChild, the kind is recomputed for every
                        // skippable element, including ones already resolved.
                        if (parElement.IsSkippable)
                        {
                            parElement.SkippableType = GetSkippableType(parElement.Value);
                        }
                    }
                }

                SetElapsedTime(element, false);
                return element;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 現在の要素の親要素を取得します。
        /// </summary>
        /// <returns>現在の要素の親要素。
        /// 現在の要素に親要素がない場合は、<see cref="BaseElement.None"/> を取得。
        /// </returns>
        /// <exception cref="FileNotFoundException">コンテンツを開いていない場合に発生します。</exception>
        public virtual BaseElement GetParent()
        {
            rwlock.EnterReadLock();
            try
            {
                BaseElement element = this.syncAnalyzer.GetParent();
                if (element != null)
                {
                    element.NaviID = this.naviAnalyzer.Current.NaviID;

                    if (element as ParElement != null)
                    {
                        ParElement parElement = (ParElement)element;
                        // As in GetLastChild, the skippable kind is recomputed each time, without
                        // checking for None first.
                        if (parElement.IsSkippable)
                        {
                            parElement.SkippableType = GetSkippableType(parElement.Value);
                        }
                    }
                }

                // Parent lookup does not call SetElapsedTime, unlike the child and sibling moves.
                return element;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 現在の要素の子要素テーブルを取得します。
        /// </summary>
        /// <returns>現在の要素の子要素テーブル。</returns>
        /// <exception cref="FileNotFoundException">コンテンツを開いていない場合に発生します。</exception>
        public virtual BaseElement[] GetChildren()
        {
            rwlock.EnterWriteLock();
            try
            {
                // This takes the write lock, so it waits for every in-progress read such as
                // GetNext before returning the sync analyzer's child table.
                return this.syncAnalyzer.GetChildren();
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 任意の要素を現在の要素とします。
        /// </summary>
        /// <param name="naviID">ナビゲーションID。</param>
        /// <param name="syncID">同期情報のID。</param>
        /// <returns>現在の要素。</returns>
        /// <exception cref="InvalidOperationException">元の状態に戻す処理に失敗。</exception>
        public virtual bool SetCurrent(string naviID, string syncID)
        {
            rwlock.EnterWriteLock();
            try
            {
                // The current navigation element, sync element and sync path are saved first so
                // the old position can be restored if the move fails.
                BaseElement navi = this.naviAnalyzer.Current;
                BaseElement sync = this.syncAnalyzer.Current;
                string syncPath = this.naviAnalyzer.CurrentSyncPath;
                // The three steps short-circuit. If the navigation ID is unknown, the sync file is
                // not reopened; if the sync ID is missing, the new file stays open until the
                // restore below.
                if (this.naviAnalyzer.SetCurrent(naviID) &&
                    this.syncAnalyzer.OpenSyncContent(this.naviAnalyzer.CurrentSyncPath, true) &&
                    this.syncAnalyzer.SetCurrent(syncID))
                {
                    return true;
                }
                else if (
                    this.naviAnalyzer.SetCurrent(navi) &&
                    this.syncAnalyzer.OpenSyncContent(syncPath, true) &&
                    this.syncAnalyzer.SetCurrent(sync))
                {
                    // A false result means the target could not be reached and the previous
                    // position was restored.
                    return false;
                }

                // Reached only when the restore itself failed, which leaves the position
                // undefined, so the caller gets an exception instead of a result.
                throw new InvalidOperationException();
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 任意の要素を現在の要素とします。
        /// </summary>
        /// <param name="element">現在の要素。</param>
        /// <returns>現在の要素。</returns>
        /// <exception cref="InvalidOperationException">元の状態に戻す処理に失敗。</exception>
        public virtual bool SetCurrent(BaseElement element)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Only the navigation ID is kept for restoring. The sync ID and path exist only
                // away from Begin and End and otherwise stay empty.
                string naviID = this.naviAnalyzer.Current.NaviID;
                string syncID = string.Empty;
                string syncPath = string.Empty;
                // At Begin or End the sync analyzer may have no meaningful current element, so its
                // ID is not read there.
                if (this.naviAnalyzer.Current.Type != ElementType.Begin &&
                    this.naviAnalyzer.Current.Type != ElementType.End)
                {
                    syncID = this.syncAnalyzer.Current.SyncID;
                    syncPath = this.naviAnalyzer.CurrentSyncPath;
                }

                // Moving to Begin or End when already there needs no work and counts as success.
                if (element.Type == ElementType.Begin && this.naviAnalyzer.Current.Type == ElementType.Begin)
                {
                    return true;
                }
                else if (element.Type == ElementType.End && this.naviAnalyzer.Current.Type == ElementType.End)
                {
                    return true;
                }
                else
                {
                    // After the navigation move, the switch sees the resulting position, which may
                    // be Begin or End rather than an element inside a sync file.
                    if (this.naviAnalyzer.SetCurrent(element))
                    {
                        switch (this.naviAnalyzer.Current.Type)
                        {
                            // A navigation Begin or End has no sync file, so the sync analyzer is
                            // closed rather than reopened.
                            case ElementType.Begin:
                            case ElementType.End:
                                this.syncAnalyzer.CloseSyncContent();
                                return true;
                            default:
                                // For a normal position, the sync file for the new navigation
                                // entry is opened and then moved to the element's SyncID. If
                                // either step fails, control falls through to the restore below.
                                if (
                                    this.syncAnalyzer.OpenSyncContent(this.naviAnalyzer.CurrentSyncPath, true) &&
                                    this.syncAnalyzer.SetCurrent(element.SyncID))
                                {
                                    return true;
                                }
                                break;
                        }
                    }
                    // Restoring uses the saved navigation ID. When the old position was Begin or
                    // End, this branch closes the sync content and returns true rather than false.
                    if (this.naviAnalyzer.SetCurrent(naviID))
                    {
                        switch (this.naviAnalyzer.Current.Type)
                        {
                            case ElementType.Begin:
                            case ElementType.End:
                                // Here syncPath and syncID would be empty, because they were only
                                // captured for positions inside a sync file.
                                this.syncAnalyzer.CloseSyncContent();
                                return true;
                            default:
                                if (this.syncAnalyzer.OpenSyncContent(syncPath, true) &&
                                    this.syncAnalyzer.SetCurrent(syncID))
                                {
                                    return false;
                                }
                                break;
                        }
                    }

                    // Both the move and the restore failed, so the reader's position cannot be
                    // vouched for.
                    throw new InvalidOperationException();
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// OPFファイルへのパスを取得する。ない場合は空文字を返す
        /// </summary>
        /// <param name="daisyPath">DAISY2.02フラグメント。</param>
        /// <returns>OPFファイルへのパス。</returns>
        /// <exception cref="InvalidOperationException">コンテンツを開いていない場合に発生します。</exception>
        /// <exception cref="FileNotFoundException">クラスの初期化前に発生。</exception>
        public virtual string GetOpfPath(string daisyPath)
        {
            // The base has no OPF lookup and returns an empty string. Overrides may throw the
            // exceptions listed above.
            return string.Empty;
        }

        /// <summary>
        /// Navを指定したSync位置pに移動します。
        /// </summary>
        /// <param name="path">パス。</param>
        /// <param name="id">ID。</param>
        /// <returns>SetCurrentの実行結果。成功ならtrue。</returns>
        /// <exception cref="InvalidOperationException">コンテンツを開いていない場合に発生します。</exception>
        /// <exception cref="FileNotFoundException">NavおよびSyncの初期化前に発生。</exception>
        public virtual bool SetCurrentBySyncFile(string path, string id)
        {
            // In the base this does nothing and reports success. Subclasses supply the actual
            // repositioning.
            return true;
        }

        /// <summary>
        /// Syncを指定したHtml位置pに移動します。
        /// </summary>
        /// <param name="path">パス。</param>
        /// <param name="id">ID。</param>
        /// <returns>SetCurrentの実行結果。成功ならtrue。</returns>
        /// <exception cref="InvalidOperationException">コンテンツを開いていない場合に発生します。</exception>
        /// <exception cref="FileNotFoundException">NavおよびSyncの初期化前に発生。</exception>
        public virtual bool SetCurrentByTextFile(string path, string id)
        {
            // Like SetCurrentBySyncFile, the base version is a no-op that always returns true.
            return true;
        }
        #endregion

        #region 内部関数
        /// <summary>
        /// 開いているDAISYコンテンツを閉じます。
        /// </summary>
        protected virtual void CloseContentCore()
        {
            // Returning early when nothing is open makes repeated calls do nothing; OpenContent
            // relies on this when it closes before reopening.
            if (!this.IsAnalyze)
                return;

            this.IsAnalyze = false;

            // Both analyzers are closed and dropped. Properties that read naviAnalyzer directly
            // therefore need a new OpenContent before use.
            if (this.naviAnalyzer != null)
            {
                this.naviAnalyzer.CloseNaviContent();
                this.naviAnalyzer = null;
            }
            if (this.syncAnalyzer != null)
            {
                this.syncAnalyzer.CloseSyncContent();
                this.syncAnalyzer = null;
            }

            //イベントハンドラの追加を解除する
            if (this.syncAnalyzer != null)
                this.syncAnalyzer.ReachedNextIDEvent -= this.naviAnalyzer.OnReachedNextID;
            if (this.syncAnalyzer != null)
                this.syncAnalyzer.ReachedPrevIDEvent -= this.naviAnalyzer.OnReachedPrevID;
        }

        /// <summary>
        /// コンテンツのスキッパブル情報から、特定のスキッパブル要素かを取得します。
        /// </summary>
        /// <param name="value">スキッパブル情報から取得した値。</param>
        /// <returns>該当する要素。</returns>
        protected virtual ElementType GetSkippableType(string value)
        {
            // Returns None when the value is empty, when no ContentInfo is available, or when its
            // skippable list has no entries.
            if (!string.IsNullOrEmpty(value) && this.ContentInfo != null &&
                0 < ContentInfo.SkippableDataList.Count())
            {
                foreach (ContentInfo.SkippableData skippable in this.ContentInfo.SkippableDataList)
                {
                    // string.Equals compares ordinally and case-sensitively. The first matching
                    // entry wins, so duplicate values later in the list are never used.
                    if (value.Equals(skippable.Value))
                        return skippable.SkippableType;
                }
            }
            // None here also means "not yet resolved" to the callers. An unmatched value is
            // therefore looked up again the next time the element is returned by GetNext, GetPrev
            // or GetFirstChild.
            return Element.ElementType.None;
        }

        /// <summary>
        /// 経過時間を設定します。
        /// </summary>
        /// <param name="element">現在の要素。</param>
        /// <param name="isNext">次に移動したならtrue。</param>
        protected virtual void SetElapsedTime(BaseElement element, bool isNext)
        {
        }

        /// <summary>
        /// ナビAnalyzerを初期化します。
        /// </summary>
        /// <param name="contentPath">コンテンツファイルへのパス。</param>
        protected virtual void InitNaviAnalyze(string contentPath)
        {
            // The subclass factory supplies the concrete analyzer. A null result is treated the
            // same as a missing file.
            this.naviAnalyzer = this.CreateNaviAnalyzer();
            if (this.naviAnalyzer == null)
            {
                throw new FileNotFoundException(contentPath);
            }
            // A false result from OpenNaviContent is turned into FileNotFoundException for the
            // content path. OpenContent catches it and returns false.
            if (!this.naviAnalyzer.OpenNaviContent(contentPath))
            {
                //ファイルが移動または削除されている可能性あり
                throw new FileNotFoundException(contentPath);
            }
        }
        
        /// <summary>
        /// シンクAnalyzerを初期化します
        /// </summary>
        /// <param name="contentPath">コンテンツファイルへのパス。</param>
        protected virtual void InitSyncAnalyze(string contentPath)
        {
            // The sync side is set up only when a navigation analyzer exists, since it provides
            // the first sync file path.
            if (this.naviAnalyzer != null)
            {
                // This advances the navigation position to its first sync file. GetNext relies on
                // that position when it later asks for the following path.
                string path = this.naviAnalyzer.GetNextSyncPath();
                this.syncAnalyzer = this.CreateSyncAnalyzer();
                if (this.syncAnalyzer == null)
                {
                    throw new FileNotFoundException(path);
                }
                // The first sync file is opened at its start. A null factory result or a failed
                // open both raise FileNotFoundException carrying that path.
                if (!this.syncAnalyzer.OpenSyncContent(path, true))
                {
                    //ファイルが移動または削除されている可能性あり
                    throw new FileNotFoundException(path);
                }
            }
        }

        /// <summary>
        /// ナビゲーションAnalyzerを作成します。
        /// </summary>
        /// <returns>作成したオブジェクト。</returns>
        protected abstract INaviAnalyzer CreateNaviAnalyzer();

        /// <summary>
        /// 同期Analyzerを作成します。
        /// </summary>
        /// <returns>作成したオブジェクト。</returns>
        protected abstract ISyncAnalyzer CreateSyncAnalyzer();
        #endregion
    }
}
