/*
 * Supplies the XML analyzer base with DAISY2 text content versions of its navigation and sync
 * analyzers, creating each with this analyzer's TypeName.
 */
using System;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;
using System.Data.Linq;

namespace Velvevio.Utility.Content.Single.Analyze.Xml
{
    /// <summary>
    /// XMLデータのDAISY2TextContentを解析するクラスです。
    /// </summary>
    public class DAISY2TextContentAnalyzer : XmlAnalyzer
    {
        /// <summary>
        /// NAVI解析クラスを作成します。
        /// </summary>
        /// <returns></returns>
        protected override INaviAnalyzer CreateNaviAnalyzer()
        {
            // A new analyzer is created on every call, so separate calls never share one instance.
            return (new DAISY2TextContentNaviAnalyzer(TypeName));
        }

        /// <summary>
        /// SYNC解析クラスを作成します。
        /// </summary>
        /// <returns></returns>
        protected override ISyncAnalyzer CreateSyncAnalyzer()
        {
            return (new DAISY2TextContentSyncAnalyzer(TypeName));
        }
    }
}
