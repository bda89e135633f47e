/*
 * Daisy 2 disc-info analyzer whose SetContents always returns false without touching Contents, so
 * Parce on it always returns an empty string and never raises the choice event.
 */
using Velvevio.Utility.Content.Multi.Element;
using Velvevio.Utility.Content.Multi.Analyze.Core;

namespace Velvevio.Utility.Content.Multi.Analyze.Daisy.Daisy2
{
    /// <summary>
    /// マルチボリューム用-Daisy2用アナライザdiscInfoアナライザ
    /// </summary>
    public class DiscInfoAnalyzer : AbstractAnalyzer
    {
        #region 公開メソッド

        /// <summary>
        /// コンテンツの解析
        /// </summary>
        /// <param name="path">コンテンツのパス</param>
        /// <returns>true:成功、false:失敗（コンテンツではない）</returns>
        public override bool SetContents(string path)
        {
            return false;
        }

        #endregion // 公開メソッド
    }
}
