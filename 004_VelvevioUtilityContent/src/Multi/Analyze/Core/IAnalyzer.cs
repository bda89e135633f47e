namespace Velvevio.Utility.Content.Multi.Analyze.Core
{
    /// <summary>
    /// 複数巻コンテンツの解析。Multi の AbstractAnalyzer が実装する。
    /// </summary>
    public interface IAnalyzer
    {
    }
}
