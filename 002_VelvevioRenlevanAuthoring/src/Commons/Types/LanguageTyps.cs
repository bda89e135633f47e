namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 書誌情報の言語。The names are the language codes of ContentInfo.Language. None (0) is the
    /// empty choice that only the default book info lists; BookInfoSettingViewModel drops the
    /// other languages' entries by position.
    /// </summary>
    public enum LanguageTyps
    {
        None = 0,
        ja,
        ar,
        en,
    }
}
