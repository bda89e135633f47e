/*
 * Opens a content database for playback by pairing a navigation analyzer with a sync analyzer,
 * both built on the one DBAccess created from the database path. OpenContent closes whatever was
 * open, initializes both analyzers for the new content and forwards the sync analyzer's
 * reached-next and reached-previous events to the navigation analyzer, so the navigation position
 * follows playback. Skippables is filled lazily from the navigation analyzer and cached until the
 * next open. Elapsed time is counted in text elements rather than clock time. OpenContent and
 * Skippables both take the inherited reader/writer lock.
 */
using System;
using System.Collections.Generic;
using System.Media;

using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.DB.Express;
using Velvevio.Utility.Content.Event;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;


namespace Velvevio.Utility.Content.Single.Analyze.DB
{
    /// <summary>
    /// DBのAnalyzer
    /// </summary>
    public class DBAnalyzer : AbstractAnalyzer
    {
        #region メンバ変数

        /// <summary>
        /// スキップ可能な要素を格納するプロパティです。
        /// </summary>
        protected BaseElement[] skippables;

        /// <summary>
        /// DBAccessのインスタンスです。
        /// </summary>
        protected IVelvevioAccess access;

        /// <summary>
        /// DAISY３ Table対策用フィールド
        /// </summary>
        protected List<string> sectionLastPhrase;

        #endregion

        #region Constracter

        /// <summary>
        /// DBAnalyzer のインスタンスを初期化します。
        /// </summary>
        public DBAnalyzer(string databasePath)
        {
            // One access object serves the whole analyzer. CreateNaviAnalyzer and
            // CreateSyncAnalyzer both wrap this same instance, so the two analyzers read the same
            // database.
            this.access = new DBAccess(databasePath);
            this.sectionLastPhrase = new List<string>();
        }

        #endregion

        #region 上位からアクセスされるプロパティ

        /// <summary>
        /// DAISY3の検索可能な見出しを要素として取得します。
        /// </summary>
        /// <value>DAISY3の検索可能な見出しを要素として取得します。</value>
        public override BaseElement[] Skippables
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // While IsAnalyze is false this returns null, not an empty array.
                    if (this.IsAnalyze)
                    {
                        if (this.skippables == null)
                        {
                            // The list is fetched on the first read after OpenContent and reused
                            // afterwards. OpenContent clears the field, so newly opened content
                            // gets its own list.
                            this.skippables = this.naviAnalyzer.GetElements(ElementType.SubSkippables);
                        }
                        return this.skippables;
                    }
                    return null;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
        }

        #region テーブロ関連変数群
        /// <summary>
        /// テーブロ本文格納Dictionary
        /// key：Table_phrase、View_phraseお規模foginImageファイル名
        /// Value：表示リスト文を格納したList
        /// </summary>
        public Dictionary<string, List<string[]>> TableDictionary { get; set; }

        /// <summary>
        /// テーブロの最終fhraseを格納するList
        /// </summary>
        public virtual List<string> SectionLastPhrase
        {
            get
            {
                return this.sectionLastPhrase;
            }
            set
            {
                this.sectionLastPhrase = value;
            }
        }
        #endregion

        #endregion


        #region 上位からアクセスされるメソッド

        /// <summary>
        /// 音声が収録されていないファイルを読み込んで再生準備を行います。
        /// </summary>
        /// <param name="contentPath">音声テキスト同期教材のフルパスです。</param>
        /// <returns>解析が正常に行われたら true、異常終了した場合は false です。</returns>
        public override bool OpenContent(string contentPath)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // Closing first and dropping the cached skippables keeps anything from the
                // previous content out of the new one.
                this.CloseContentCore();
                this.skippables = null;

                // IsAnalyze is set before initialization and returned afterwards, so the result
                // reflects whatever state the two Init calls leave it in.
                this.IsAnalyze = true;
                this.BaseUri = null;
                this.InitNaviAnalyze(contentPath);
                this.InitSyncAnalyze(contentPath);
                this.ElapsedTime = 0L;
                this.NaviFilePath = contentPath;
                // Subscribing after both analyzers are initialized routes sync position changes to
                // the navigation analyzer's handlers. For the next direction, the handler moves
                // its NaviIndex to the matching element.
                this.syncAnalyzer.ReachedNextIDEvent += this.naviAnalyzer.OnReachedNextID;
                this.syncAnalyzer.ReachedPrevIDEvent += this.naviAnalyzer.OnReachedPrevID;

                return this.IsAnalyze;
            }
            catch (Exception)
            {
                // Any exception during setup closes the partly opened content and reports the
                // resulting IsAnalyze instead of rethrowing.
                this.CloseContentCore();
                return this.IsAnalyze;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        #endregion

        #region Override メソッド・プロパティ


        /// <summary>
        /// NaviAnalyzerを生成します。
        /// </summary>
        /// <returns>E-SEG用のAnalyzerを返します。</returns>
        protected override INaviAnalyzer CreateNaviAnalyzer()
        {
            return new DBNaviAnalyzerEx(this.access);
        }

        /// <summary>
        /// SyncAnalyzerを生成します。
        /// </summary>
        /// <returns>E-SEG用のAnalyzerを返します。</returns>
        protected override ISyncAnalyzer CreateSyncAnalyzer()
        {
            // The sync analyzer receives TableDictionary as it is at creation time, plus a
            // reference back to this analyzer.
            return new DBSyncAnalyzerEx(this.access) { TableDictionary = TableDictionary, DBAnalyzer = this };
        }

        /// <summary>
        /// SMIL 単位の経過時間を格納するプロパティを更新します。
        /// </summary>
        /// <param name="element">要素です。</param>
        /// <param name="isNext">true の場合は次へ移動する操作、false の場合は前へ移動する操作です。</param>
        protected override void SetElapsedTime(BaseElement element, bool isNext)
        {
            if (element != null)
            {
                if (element is TextElement)
                {
                    // Each TextElement crossed counts as one unit, added when moving forward and
                    // subtracted when moving back. Other element types and null leave the count
                    // unchanged. For example, three text steps forward and then one back, starting
                    // from 0, give 2, the same phrase unit the navigation analyzer uses for
                    // TotalTime.
                    this.ElapsedTime += isNext ? 1 : -1;
                }
            }
        }

        #endregion
    }

}
