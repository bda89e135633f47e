/*
 * Declares an Epub3NaviAnalyzer subclass that adds only a parameterless constructor.
 */
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Epub3
{
    public class Epub3TextNaviAnalyzer : Epub3NaviAnalyzer
    {
        public Epub3TextNaviAnalyzer() { }
    }
}
