/*
 * Three enums re-expose ElementType values as separate types, each member keeping ElementType's
 * underlying number.
 */
namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// マルチメディア要素のセクション種別
    /// </summary>
    public enum MultimediaSectionType
    {
        SingleMultimediaElement = ElementType.Section,
    }

    /// <summary>
    /// マルチメディア要素のブロック種別
    /// </summary>
    public enum MultimediaBlockType
    {
        SingleMultimediaElement = ElementType.Block,
    }

    /// <summary>
    /// マルチメディア要素のページ種別
    /// </summary>
    public enum MultimediaPageType
    {
        SingleMultimediaElement = ElementType.Page,
        /// <summary>
        /// (1&lt;&lt;10)|(1&lt;&lt;11)|(1&lt;&lt;12) = 7168. It has no Page bit, unlike
        /// ElementType.PageNormal.
        /// </summary>
        PageNumber = ElementType.Normal | ElementType.Front | ElementType.Special,
    }
}
