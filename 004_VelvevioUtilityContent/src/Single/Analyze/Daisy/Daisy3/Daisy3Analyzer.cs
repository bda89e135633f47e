/*
 * Coordinates a navigation analyzer and a sync analyzer for DAISY 3 content, whose links are read
 * from the "smilref" attribute. GetCurrent reports the navigation position when it is at Begin or
 * End, and otherwise reports the sync position, filling in the skippable type and NaviID on first
 * use. SetCurrentBySyncFile moves navigation to a sync file, opens that file at its beginning, and
 * walks its tree until an element with the requested id is found. The skippable list is cached
 * until CloseContentCore clears it. Public entry points take the base class's reader-writer lock.
 */
using System;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy3
{
    public class Daisy3Analyzer : AbstractAnalyzer
    {
        /// <summary>
        /// Filled on the first read while analyzed, then reused until the content is closed.
        /// </summary>
        protected BaseElement[] skippables;

        public Daisy3Analyzer()
            : base()
        {

        }
        #region Getter/Setter

        public override string LINK_ATTRIBUTE
        {
            get { return "smilref"; }
        }

        public override BaseElement[] Skippables
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    if (IsAnalyze)
                    {
                        if (skippables == null)
                        {
                            // Returns null while no content is analyzed. Once filled, the same
                            // array is returned until the content is closed.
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

        #endregion

        protected override void CloseContentCore()
        {
            base.CloseContentCore();
            skippables = null;
        }

        public override BaseElement GetCurrent()
        {
            rwlock.EnterReadLock();
            try
            {
                // At Begin or End the navigation element is returned as it is, and the sync
                // analyzer is not consulted.
                if (naviAnalyzer.Current.Type == ElementType.Begin || naviAnalyzer.Current.Type == ElementType.End)
                {
                    return naviAnalyzer.Current;
                }

                BaseElement current = syncAnalyzer.Current;
                // A skippable par's type is resolved from its Value the first time it is read. The
                // result is stored on the element, so later calls skip the lookup.
                if (current is ParElement && ((ParElement)current).SkippableType == ElementType.None)
                {
                    ParElement par = (ParElement)current;
                    if (par.IsSkippable && par.SkippableType == ElementType.None)
                    {
                        par.SkippableType = GetSkippableType(par.Value);
                    }
                }

                // This writes the navigation element's NaviID into the sync element itself, so the
                // value persists after this call.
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

        public override bool SetCurrentBySyncFile(string path, string id)
        {
            rwlock.EnterWriteLock();
            try
            {
                // The cast requires the navigation analyzer to be a Daisy3NaviAnalyzer, which
                // CreateNaviAnalyzer supplies.
                if (((Daisy3NaviAnalyzer)naviAnalyzer).SetCurrentSyncPath(path))
                {
                    string syncFilePath = naviAnalyzer.CurrentSyncPath;
                    if (!string.IsNullOrEmpty(syncFilePath))
                    {
                        if (!syncAnalyzer.OpenSyncContent(syncFilePath, true))
                        {
                            return false;
                        }

                        // GetNext steps between siblings, and a null from it climbs one level with
                        // GetParent. After each non-matching element, GetFirstChild descends
                        // repeatedly, testing each first child on the way. On a match the method
                        // returns true, leaving the sync analyzer positioned on that element.
                        // Reaching End returns false.
                        while (true)
                        {
                            BaseElement element = syncAnalyzer.GetNext();
                            if (element != null)
                            {
                                if (element.Type == ElementType.End)
                                {
                                    break;
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(element.SyncID) && element.SyncID.Equals(id))
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        BaseElement firstChildElement;
                                        while ((firstChildElement = syncAnalyzer.GetFirstChild()) != null)
                                        {
                                            if (!string.IsNullOrEmpty(firstChildElement.SyncID) && firstChildElement.SyncID.Equals(id))
                                            {
                                                return true;
                                            }
                                        }
                                    }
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
        /// For DAISY 3 the given path itself serves as the package path.
        /// </summary>
        public override string GetOpfPath(string daisyPath)
        {
            return daisyPath;
        }

        protected override INaviAnalyzer CreateNaviAnalyzer()
        {
            return new Daisy3NaviAnalyzer();
        }

        protected override ISyncAnalyzer CreateSyncAnalyzer()
        {
            return new Daisy3SyncAnalyzer();
        }
    }
}
