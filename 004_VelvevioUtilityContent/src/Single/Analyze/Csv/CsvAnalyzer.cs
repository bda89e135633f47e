using System;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.Csv;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Csv
{
    /// <summary>
    /// Analyzer for csv data.
    /// </summary>
    public class CsvAnalyzer : AbstractAnalyzer
    {
        #region - Field -
        /// <summary>
        /// The data access.
        /// </summary>
        protected IVelvevioAccess access;

        /// <summary>
        /// The cached skippable elements.
        /// </summary>
        protected BaseElement[] skippables;
        #endregion


        #region - Constructors -
        /// <summary>
        /// Initializes a new instance of the <see cref="CsvAnalyzer"/> class.
        /// </summary>
        public CsvAnalyzer()
            : base()
        {
            // One access object is created here. It is passed to both the navigation and sync
            // analyzers, so they read the same loaded data.
            this.access = this.CreateVelvevioAccess();
        }
        #endregion


        #region - IContentAnalyzer Members -
        /// <summary>
        /// Gets the skippable elements.
        /// </summary>
        public override BaseElement[] Skippables
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // Computed on the first read after analysis and reused afterwards. Null is
                    // returned while nothing is analyzed.
                    if(this.IsAnalyze)
                    {
                        BaseElement[] result = this.skippables;
                        if(result == null)
                        {
                            result = this.naviAnalyzer.GetElements(ElementType.SubSkippables);
                            this.skippables = result;
                        }
                        return result;
                    }
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }

                return null;
            }
        }

        #endregion

        #region - IContentAnalyzer Member -
        /// <summary>
        /// Open the specified contents.
        /// </summary>
        /// <param name="contentPath">The content path.</param>
        /// <returns>True is success.</returns>
        public override bool OpenContent(string contentPath)
        {
            // The data must load before the base open runs. A load failure returns false and
            // leaves the base untouched.
            if(this.access.Load(contentPath))
            {
                return base.OpenContent(contentPath);
            }
            return false;
        }

        /// <summary>
        /// Close this instance.
        /// </summary>
        public override void CloseContent()
        {
            // The analyzers are closed before the access they share is closed.
            base.CloseContent();
            this.skippables = null;
            this.access.Close(false);
        }
        #endregion

        #region - IContentAnalyzer(Protected) Member -
        /// <summary>
        /// Creates the instance of access.
        /// </summary>
        /// <returns>Instance of access.</returns>
        protected virtual IVelvevioAccess CreateVelvevioAccess()
        {
            return new CsvAccess();
        }

        /// <summary>
        /// Sets the elapsed time.
        /// </summary>
        /// <param name="element">The element data.</param>
        /// <param name="isNext">if set to <c>true</c> [is next].</param>
        protected override void SetElapsedTime(BaseElement element, bool isNext)
        {
            if(element != null && !string.IsNullOrEmpty(element.SyncID))
            {
                // The phrase ID itself becomes the elapsed value, in line with TotalTime being the
                // phrase count. long.Parse throws on a non-numeric ID. A null or empty ID leaves
                // ElapsedTime unchanged.
                ElapsedTime = long.Parse(element.SyncID);
            }
        }
        #endregion


        #region - AbstractVelvevioAnalyzer<string, long> Members -
        /// <summary>
        /// Creates the instance of IVelvevioAnalyzer.
        /// </summary>
        /// <returns>Instance of IVelvevioAnalyzer.</returns>
        protected override INaviAnalyzer CreateNaviAnalyzer()
        {
            return new CsvNaviAnalyzer(this.access);
        }

        /// <summary>
        /// Creates the instance of IVelvevioSync.
        /// </summary>
        /// <returns>IVelvevioSync.</returns>
        protected override ISyncAnalyzer CreateSyncAnalyzer()
        {
            return new CsvSyncAnalyzer(this.access);
        }
        #endregion
    }
}
