namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 文字セット。The value is the code page that Encoding.GetEncoding takes.
    /// </summary>
    public enum CharSetTypes
    {
        Shift_JIS = 932,
        UTF_16 = 1200,
        UTF_8 = 65001,
    }
}
