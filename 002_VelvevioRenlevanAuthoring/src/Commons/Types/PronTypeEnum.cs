/*
 * Numbered implicitly from Other at 0, so inserting or reordering a member changes the values of
 * all later ones.
 */
namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// 読み記号・文字の種類 (SpeechRichTextBox).
    /// </summary>
    public enum PronTypeEnum
    {
        Other,
        Accent,
        AccentBreak,
        PhraseBreak,
        Museion,
        Dakuon,
        Bidakuon,
        Choon,
        Sokuon,
        KanaSmall,
        KanaBig,
        EndPause,
        EndTermination,
        EndExclamation,
        EndQuestion,
    }
}
