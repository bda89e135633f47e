using System;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Access.Csv2;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Single.Analyze.Csv;
namespace Velvevio.Utility.Content.Single.Analyze.Csv2
{
    /// <summary>
    /// Analyzer for csv data.
    /// </summary>
    public class CsvAnalyzer2 : CsvAnalyzer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CsvAnalyzer2"/> class.
        /// </summary>
        public CsvAnalyzer2()
            : base()
        {
            // The base constructor has already called this override. This line replaces that
            // instance with a new CsvAccess2.
            this.access = this.CreateVelvevioAccess();
        }

        /// <summary>
        /// Sets the work path.
        /// </summary>
        public void SetWorkPath(string strVal)
        {
            ((CsvAccess2)this.access).SetPath(strVal);
        }


        /// <summary>
        /// Creates the instance of access.
        /// </summary>
        /// <returns>Instance of access.</returns>
        protected override IVelvevioAccess CreateVelvevioAccess()
        {
            // SetWorkPath casts access to CsvAccess2, so this must return that type.
            return new CsvAccess2();
        }

        #region - AbstractVelvevioAnalyzer Members -
        /// <summary>
        /// Creates the instance of IVelvevioAnalyzer.
        /// </summary>
        /// <returns>Instance of IVelvevioAnalyzer.</returns>
        protected override INaviAnalyzer CreateNaviAnalyzer()
        {
            // Receives the same CsvAccess2 instance as the sync analyzer.
            return new CsvNaviAnalyzer2(this.access);
        }

        /// <summary>
        /// Creates the instance of IVelvevioSync.
        /// </summary>
        /// <returns>IVelvevioSync.</returns>
        protected override ISyncAnalyzer CreateSyncAnalyzer()
        {
            return new CsvSyncAnalyzer2(this.access);
        }
        #endregion
    }
}
