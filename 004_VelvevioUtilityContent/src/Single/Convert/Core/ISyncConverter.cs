/*
 * Declares the writing of a sync file as a tree. Each Add method takes an untyped parent node, and
 * GetParent and GetCurrent hand nodes back as object so they can be passed in as the next parent.
 */
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Convert.Core
{
    /// <summary>
    /// 同期情報の出力。AbstractSyncConverter と各形式の SyncConverter が実装する。
    /// </summary>
    public interface ISyncConverter
    {
        bool CreateSyncFile(string syncPath);
        bool CloseSyncFile(bool save);
        bool SetSyncStructure();
        bool SetSyncInfo(ContentInfo info);
        bool AddSeqElement(object parent, SeqElement seq, string naviName, string naviID, string syncID);
        bool AddParElement(object parent, ParElement par, string naviName, string naviID, string syncID);
        bool AddTextElement(object parent, TextElement text, string naviName, string naviID, string syncID);
        /// <summary>
        /// Only the seq, par and text additions take navigation names and ids; audio takes just a
        /// syncID, and the other element kinds take only the parent and the element.
        /// </summary>
        bool AddAudioElement(object parent, AudioElement audio, string syncID);
        bool AddImageElement(object parent, ImageElement image);
        bool AddTableElement(object parent, TableElement table);
        bool AddFrameElement(object parent, FrameElement frame);
        bool AddBoundaryElement(object parent, BoundaryElement boundary);
        bool AddListElement(object parent, ListElement list);
        bool AddBrElement(object parent, BrElement br);
        bool AddPElement(object parent, PtagElement p);
        object GetParent(object obj);
        object GetCurrent();
    }
}
