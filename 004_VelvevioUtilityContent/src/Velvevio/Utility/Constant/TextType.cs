/*
 * Joins the Text, Paragraph, Section, Block and Skippable element types into one value with
 * bitwise OR.
 */
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Constant
{
    /// <summary>
    /// 文章種別
    /// </summary>
    public static class TextType
    {
        public const ElementType ContainsAll = ElementType.Text | ElementType.Paragraph | ElementType.Section | ElementType.Block | ElementType.Skippable;
    }
}
