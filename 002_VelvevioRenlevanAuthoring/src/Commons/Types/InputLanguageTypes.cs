/*
 * Values 0 to 2 match LanguageType's Japanese, English and Arabic.
 */
namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 入力言語 (Settings.InputLanguage).
    /// </summary>
    public enum InputLanguageTypes
    {
        ja = 0,
        En = 1,
        ar = 2,
    }
}
