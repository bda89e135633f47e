/*
 * Maps the paragraph section kind onto the Section element type.
 */
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Constant
{
    /// <summary>
    /// セクション種別
    /// </summary>
    public static class SectionType
    {
        public const ElementType Paragraph = ElementType.Section;
    }
}
