/*
 * Declares the writing of a navigation file: create it by path, set its structure and content
 * info, add section, skippable and block entries, and close it with a save flag.
 */
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Convert.Core
{
    /// <summary>
    /// ナビ情報の出力。AbstractNaviConverter と各形式の NaviConverter が実装する。
    /// </summary>
    public interface INaviConverter
    {
        bool CreateNaviFile(string naviPath);
        bool CloseNaviFile(bool save);
        bool SetNaviStructure();
        bool SetNaviInfo(ContentInfo contentInfo);
        /// <summary>
        /// All three Add methods share the trailing phrase, naviID, syncName and syncID parameters.
        /// </summary>
        bool AddSectionElement(SectionElement section, BaseElement phrase, string naviID, string syncName, string syncID);
        bool AddSkippableElement(SkippableElement skippable, BaseElement phrase, string naviID, string syncName, string syncID);
        bool AddBlockElement(BlockElement block, BaseElement phrase, string naviID, string syncName, string syncID);
    }
}
