/*
 * Analyzes a DAISY 2.02 book by pairing a navigation analyzer, which holds the heading and page
 * list, with a sync analyzer that walks one SMIL file at a time. OpenContent clears the cached
 * skippable list, lets the base class open the content, then passes the page and skippable lists
 * to the Daisy2SyncAnalyzer. InitSyncAnalyze opens the first SMIL file that the navigator names.
 * GetCurrent returns the navigator's element for the Begin and End markers and the sync element
 * otherwise, filling in a missing skippable type or NaviID on the way. SetCurrentBySyncFile and
 * SetCurrentByTextFile reposition by scanning a SMIL file for a text element with a given id,
 * holding rwlock for writing while they move both positions.
 */
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;
using System;

namespace Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy2
{
    /// <summary>
    /// DAISY202解析機。
    /// </summary>
    public class Daisy2Analyzer : AbstractAnalyzer
    {
        /// <summary>
        /// Filled on the first read of Skippables after analysis, then reused until another content is opened.
        /// </summary>
        protected BaseElement[] skippables;

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Daisy2Analyzer()
            : base()
        { }
        #endregion

        /// <summary>
        /// Names the attribute that holds link targets in this format; the navigation analyzer's
        /// SetAnchorInfo reads the same attribute from heading and page anchors.
        /// </summary>
        public override string LINK_ATTRIBUTE
        {
            get { return "href"; }
        }

        public override BaseElement[] Skippables
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    // Before analysis finishes the property returns null and caches nothing, so a
                    // read after analysis still fetches the list.
                    if (IsAnalyze)
                    {
                        if (null == skippables)
                        {
                            // Only SubSkippables elements are requested. A null result is not
                            // kept, so the next read asks the navigator again.
                            skippables = naviAnalyzer.GetElements(ElementType.SubSkippables);
                        }

                        return skippables;
                    }

                    return null;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// コンテンツを開き解析準備を行います。
        /// </summary>
        /// <param name="contentPath">コンテンツパス</param>
        /// <returns>成否</returns>
        public override bool OpenContent(string contentPath)
        {
            // Cleared before the base opens the new content; otherwise the first Skippables read
            // would hand back the previous content's list.
            skippables = null;
            bool result = base.OpenContent(contentPath);
            // On success the sync analyzer receives the page and skippable lists. The cast needs
            // CreateSyncAnalyzer to return a Daisy2SyncAnalyzer or a subclass, and reading
            // Skippables here is what fills the cache for this content.
            if (result)
            {
                ((Daisy2SyncAnalyzer)syncAnalyzer).Pages = Pages;
                ((Daisy2SyncAnalyzer)syncAnalyzer).Skippables = Skippables;
            }

            return result;
        }

        /// <summary>
        /// 現在の要素を獲得します。
        /// </summary>
        /// <returns>要素</returns>
        public override BaseElement GetCurrent()
        {
            rwlock.EnterReadLock();
            try
            {
                // Begin and End markers exist only in the navigation list, so the navigator's
                // element is returned and the sync side is not consulted.
                if (naviAnalyzer.Current.Type == ElementType.Begin ||
                    naviAnalyzer.Current.Type == ElementType.End)
                {
                    return naviAnalyzer.Current;
                }

                BaseElement current = syncAnalyzer.Current;

                // A skippable par whose type is still None is classified once from its Value; the
                // type is written back onto the element, so later reads skip this step.
                if ((current is ParElement) &&
                    (((ParElement)current).SkippableType == ElementType.None))
                {
                    var par = (ParElement)current;
                    if (par.IsSkippable && par.SkippableType == ElementType.None)
                    {
                        par.SkippableType = this.GetSkippableType(par.Value);
                    }
                }

                // The sync element is changed in place: when it has no NaviID it takes the
                // navigator's current one, which ties the playback position back to a navigation
                // entry.
                if (string.IsNullOrEmpty(current.NaviID))
                {
                    current.NaviID = naviAnalyzer.Current.NaviID;
                }

                return current;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// Selects the first sync file whose path contains path, then walks that SMIL file until a
        /// Text element whose SyncID equals id is current. Returns false when no file matches, the
        /// file can't be opened, or the walk reaches End.
        /// </summary>
        public override bool SetCurrentBySyncFile(string path, string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                if (((Daisy2NaviAnalyzer)naviAnalyzer).SetCurrentSyncPath(path))
                {
                    // Read back after SetCurrentSyncPath has moved the navigator, so this is the
                    // file that was just selected.
                    var syncPath = naviAnalyzer.CurrentSyncPath;

                    if (!string.IsNullOrEmpty(syncPath))
                    {
                        if (!syncAnalyzer.OpenSyncContent(syncPath, true))
                        {
                            return false;
                        }

                        // GetNext advances the walk, and a null from GetNext calls GetParent
                        // before the loop retries. Each element GetNext yields is tested first,
                        // then the inner loop calls GetFirstChild repeatedly until a matching Text
                        // element or null turns up. Example: GetNext yields a par and
                        // GetFirstChild returns text#t2, so id t2 returns true.
                        while (true)
                        {
                            var element = syncAnalyzer.GetNext();
                            if (element != null)
                            {
                                if (element.Type == ElementType.End)
                                {
                                    break;
                                }

                                if ((element.Type == ElementType.Text) && !string.IsNullOrEmpty(element.SyncID) && element.SyncID.Equals(id))
                                {
                                    return true;
                                }

                                BaseElement first = null;
                                do
                                {
                                    first = syncAnalyzer.GetFirstChild();
                                    if (first == null)
                                    {
                                        break;
                                    }
                                } while (first.Type != ElementType.Text || string.IsNullOrEmpty(first.SyncID) || !first.SyncID.Equals(id));

                                // first is non-null only when the do-while stopped on a match; a
                                // null means the descent ran out and the walk resumes with
                                // GetNext.
                                if (first != null)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                syncAnalyzer.GetParent();
                            }
                        }
                    }
                }

                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Runs the same walk as SetCurrentBySyncFile, but it stays in the navigator's current sync
        /// file. It matches TextID, the src fragment that points into the text document, instead of
        /// the SMIL element's id.
        /// </summary>
        public override bool SetCurrentByTextFile(string path, string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                var syncPath = naviAnalyzer.CurrentSyncPath;

                if (!string.IsNullOrEmpty(syncPath))
                {
                    if (!syncAnalyzer.OpenSyncContent(syncPath, true))
                    {
                        return false;
                    }

                    while (true)
                    {
                        var element = syncAnalyzer.GetNext();
                        if (element != null)
                        {
                            if (element.Type == ElementType.End)
                            {
                                break;
                            }

                            // Text-typed elements are cast to TextElement to read TextID; the
                            // DAISY 3 sync analyzers fill it from the src fragment, so src
                            // "book.xml#p12" gives TextID "p12".
                            if ((element.Type == ElementType.Text) && !string.IsNullOrEmpty(((TextElement)element).TextID) && ((TextElement)element).TextID.Equals(id))
                            {
                                return true;
                            }

                            BaseElement first = null;
                            do
                            {
                                first = syncAnalyzer.GetFirstChild();
                                if (first == null)
                                {
                                    break;
                                }
                            } while (first.Type != ElementType.Text || string.IsNullOrEmpty(((TextElement)first).TextID) || !((TextElement)first).TextID.Equals(id));

                            if (first != null)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            syncAnalyzer.GetParent();
                        }
                    }
                }

                return false;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns the given path unchanged.
        /// </summary>
        public override string GetOpfPath(string daisyPath)
        {
            return daisyPath;
        }

        /// <summary>
        /// シンク解析の初期化を行います。（一個目のファイルを探して見つかったら突っ込むだけ）
        /// </summary>
        /// <param name="contentPath">コンテンツパス</param>
        protected override void InitSyncAnalyze(string contentPath)
        {
            // Without a navigator nothing is opened. When SyncIndex is negative, GetNextSyncPath
            // returns syncFiles[1], the first file after the empty Begin entry.
            if (null != naviAnalyzer)
            {
                var syncPath = naviAnalyzer.GetNextSyncPath();
                syncAnalyzer = CreateSyncAnalyzer();

                // A failed creation or open is reported as FileNotFoundException, with the sync
                // path as its message.
                if (null == syncAnalyzer)
                {
                    throw new System.IO.FileNotFoundException(syncPath);
                }

                if (!syncAnalyzer.OpenSyncContent(syncPath, true))
                {
                    throw new System.IO.FileNotFoundException(syncPath);
                }
            }
        }

        /// <summary>
        /// ナビ解析機を作成します。
        /// </summary>
        /// <returns>ナビ解析機</returns>
        protected override INaviAnalyzer CreateNaviAnalyzer()
        {
            return new Daisy2NaviAnalyzer(this.TypeName);
        }

        /// <summary>
        /// シンク解析機を作成します。
        /// </summary>
        /// <returns>シンク解析機</returns>
        protected override ISyncAnalyzer CreateSyncAnalyzer()
        {
            // Both factories pass this analyzer's TypeName. Subclasses override this one, and
            // OpenContent's cast requires the result to remain a Daisy2SyncAnalyzer.
            return new Daisy2SyncAnalyzer(this.TypeName);
        }

    }
}
