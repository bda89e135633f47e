/*
 * Declares a converter that reads an IAnalyzer and writes to a path under ConvertInfo, exposing
 * PercentProgress and a Cancel call.
 */
using Velvevio.Utility.Content.Single.Analyze.Core;

namespace Velvevio.Utility.Content.Single.Convert.Core
{
    /// <summary>
    /// コンテンツの変換。AbstractConverter が実装する。
    /// </summary>
    public interface IConverter
    {
        int PercentProgress { get; }
        bool IsConvertContentInfo { get; set; }
        void Cancel();
        bool ConvertContent(IAnalyzer analyzer, string path, ConvertInfo info);
    }
}
