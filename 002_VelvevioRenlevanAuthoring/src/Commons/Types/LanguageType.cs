/*
 * Three languages numbered 0 to 2.
 */
namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 入力言語・Windows言語 (Settings.InputLanguage, Settings.WindowsLanguage).
    /// </summary>
    public enum LanguageType
    {
        Japanese = 0,
        English = 1,
        Arabic = 2,
        /// <summary>
        /// The aliases share these values, so ToString may return either name.
        /// </summary>
        LANG_JA = Japanese,
        LANG_US = English,
        LANG_AR = Arabic,
    }
}
