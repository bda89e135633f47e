using Velvevio.Utility.Content.Element;

namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// スキップ可能要素の種類。
    /// The values are the element types of the skippable elements (a stored ElementType is cast to
    /// this type), and the names are those of the browser's PhraseTypeEnum members, which
    /// PageSkippableCommands looks up by name. The filter string ends the resource name of the
    /// display text ("SkippableTypes_" + filter string).
    /// </summary>
    public enum SkippableTypes
    {
        [FilterString("page_normal")]
        PageNormal = (int)ElementType.PageNormal,
        [FilterString("page_front")]
        PageFront = (int)ElementType.PageFront,
        [FilterString("page_special")]
        PageSpecial = (int)ElementType.PageSpecial,
        [FilterString("note")]
        Note = (int)ElementType.Note,
        [FilterString("noteref")]
        Noteref = (int)ElementType.Noteref,
        [FilterString("prodnote")]
        Prodnote = (int)ElementType.Prodnote,
        [FilterString("sidebar")]
        Sidebar = (int)ElementType.Sidebar,
        [FilterString("annotation")]
        Annotation = (int)ElementType.Annotation,
        [FilterString("linenum")]
        Linenum = (int)ElementType.LineNumber,
    }
}
