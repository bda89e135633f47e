using Velvevio.Utility.Content.Element;

namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// フレーズ一覧の区分. A phrase's ElementType is cast to this type, so the values are those of
    /// ElementType: a group phrase has the type Block.
    /// </summary>
    public enum PhraseTypes
    {
        None = (int)ElementType.None,
        Text = (int)ElementType.Text,
        Audio = (int)ElementType.Audio,
        Section = (int)ElementType.Section,
        Skippable = (int)ElementType.Skippable,
        Group = (int)ElementType.Block,
    }
}
