namespace Velvevio.Utility.Content.Access.Text
{
    /// <summary>
    /// IncompatibleCode が取り除く文字。名前は正規表現のエスケープ（[\名前]）として使われる。
    /// U+FFFE and U+FFFF are not characters, and XML does not accept them.
    /// </summary>
    public enum IncompatibleCodeType
    {
        uFFFE,
        uFFFF,
    }
}
