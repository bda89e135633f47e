/*
 * Runs the DAISY 3 analysis with a Daisy3TextSyncAnalyzer, which turns SMIL audio nodes into plain
 * base elements.
 */
using System;

namespace Velvevio.Utility.Content.Single.Analyze.Daisy.Daisy3
{
    public class Daisy3TextAnalyzer : Daisy3Analyzer
    {
        protected override Velvevio.Utility.Content.Single.Analyze.Core.ISyncAnalyzer CreateSyncAnalyzer()
        {
            return new Daisy3TextSyncAnalyzer();
        }
    }
}
