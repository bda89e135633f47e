/*
 * Builds EPUB3 text analysis from an Epub3TextNaviAnalyzer paired with an Epub3TextSyncAnalyzer.
 * The sync analyzer receives the navigation analyzer's SkipDictionary, so naviAnalyzer must
 * already hold an Epub3TextNaviAnalyzer when CreateSyncAnalyzer runs; the casts throw
 * InvalidCastException otherwise.
 */
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Analyze.Epub3
{
    public class Epub3TextAnalyzer : Epub3Analyzer
    {
        public Epub3TextAnalyzer()
        {

        }

        /// <summary>
        /// <see cref="AbstractNaviAnalyzer"/>クラスの新しいインスタンスを生成します。
        /// </summary>
        /// <returns>インスタンス</returns>
        protected override INaviAnalyzer CreateNaviAnalyzer()
        {
            return new Epub3TextNaviAnalyzer();
        }

        /// <summary>
        /// <see cref="AbstractSyncAnalyzer"/>クラスの新しいインスタンスを生成します。
        /// </summary>
        /// <returns>インスタンス</returns>
        protected override ISyncAnalyzer CreateSyncAnalyzer()
        {
            return new Epub3TextSyncAnalyzer(((Epub3TextNaviAnalyzer)naviAnalyzer).SkipDictionary);
        }

        /// <summary>
        /// ナビ解析器に自分のシンクファイルを設定
        /// </summary>
        /// <param name="path">シンク文書のパス</param>
        /// <returns>設定の成否</returns>
        protected override bool SetSyncPath2NavAnalyzer(string path)
        {
            // Sync document paths are forwarded to the navigation analyzer, whose result is
            // returned as is.
            return ((Epub3TextNaviAnalyzer)naviAnalyzer).SetCurrentSyncPath(path);
        }
    }
}
