/*
 * Groups ElementType flags into three EPUB3 navigation categories; the first constant ORs Section,
 * Block and Skippable into one value.
 */
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Analyze.Epub
{
    /// <summary>
    /// EPUB3 のナビ要素種別
    /// </summary>
    public static class EType
    {
        public const ElementType 視聴覚ナビ要素 = ElementType.Section | ElementType.Block | ElementType.Skippable;
        public const ElementType スキップ可能要素 = ElementType.Page;
        public const ElementType スキップ不可能要素 = ElementType.SubSkippables;
    }
}
