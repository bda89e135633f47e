/*
 * Swaps in an Epub3TextNaviAnalyzer2 that carries SentenceSeparate, and uses
 * Epub3TextXhtmlAnalyzer for sync analysis fed with the navigation analyzer's SkipDictionary. The
 * list reference is handed over when the navigation analyzer is created, so SentenceSeparate must
 * be set beforehand.
 */
using System.Collections.Generic;
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Epub3
{
    public class Epub3TextAnalyzer2 : Epub3TextAnalyzer
    {
        public List<string> SentenceSeparate;
        public string GetContentGenerator(string path)
        {
            // Each call builds a new navigation analyzer instead of using naviAnalyzer; the path
            // is first mapped through GetOpfPath, whereas GetNcxPath passes it unchanged.
            return ((Epub3TextNaviAnalyzer2)CreateNaviAnalyzer()).GetContentGenerator(GetOpfPath(path));
        }

        public string GetNcxPath(string path)
        {
            return ((Epub3TextNaviAnalyzer2)CreateNaviAnalyzer()).GetNcxPath(path);
        }
       
        /// <summary>
        /// <see cref="AbstractNaviAnalyzer"/>クラスの新しいインスタンスを生成します。
        /// </summary>
        /// <returns>インスタンス</returns>
        protected override INaviAnalyzer CreateNaviAnalyzer()
        {
            return new Epub3TextNaviAnalyzer2() { SentenceSeparate = SentenceSeparate};
        }

        /// <summary>
        /// <see cref="AbstractSyncAnalyzer"/>クラスの新しいインスタンスを生成します。
        /// </summary>
        /// <returns>インスタンス</returns>
        protected override ISyncAnalyzer CreateSyncAnalyzer()
        {
            var skipDictionary = ((Epub3TextNaviAnalyzer)naviAnalyzer).SkipDictionary;
            return new Epub3TextXhtmlAnalyzer(skipDictionary);
        }
    }
}
