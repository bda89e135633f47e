namespace Velvevio.Utility.Content.Single.Authoring.Html
{
    /// <summary>モノルビの取得</summary>
    /// <param name="rubyText">ルビ文</param>
    /// <param name="baseText">対象文</param>
    /// <returns>対象文の各文字に対するルビ文の配列</returns>
    public delegate string[][] GetMonoRubyDelegate(string rubyText, string baseText);
}
