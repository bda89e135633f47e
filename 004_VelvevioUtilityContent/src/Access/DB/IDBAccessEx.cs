/*
 * Declares project-database operations grouped by kind: sections, skippables, blocks, marks, text
 * and audio phrases, projects with their backups, and metadata. Element getters return untyped
 * object or object[] values, so callers must cast them before use. Attributes are passed as
 * List<string[]>, and batch variants nest them as List<List<string[]>>.
 */
using System;
using System.Collections.Generic;

namespace Velvevio.Utility.Content.Access.DB
{
    /// <summary>
    /// プロジェクトデータベースへのアクセス。DBAccessEX が実装する。
    /// </summary>
    public interface IDBAccessEx : IVelvevioAccess
    {
        /// <summary>
        /// Batch form of the single-id SetSectionElement at the end of the interface. Here ids and
        /// attrList are separate lists.
        /// </summary>
        bool SetSectionElement(List<String> ids, List<List<string[]>> attrList);
        object InsertSectionElement(String baseID, Boolean next, List<String[]> attrs);
        object AddSectionElement(List<String[]> attrs);
        Boolean JoinSectionElement(String[] ids);
        Boolean DivideSectionElement(String secid, String phrid, String caption);
        /// <summary>
        /// Of the two overloads, this one has no count, so the step size is left to the
        /// implementation.
        /// </summary>
        Boolean MoveSectionElement(String id, Boolean up);
        Boolean MoveSectionElement(String id, Boolean up, Int32 count);
        Boolean RemoveSectionElements(String[] ids);
        Boolean RemoveSectionElement(String id);
        Boolean JoinFiles(String[] ids, String[] files, Boolean[] isVerticalWrites);
        /// <summary>
        /// Results are untyped, so a caller casts each item to the element type it expects.
        /// </summary>
        Object[] GetSkippableElements();
        Object GetSkippableElement(String id);
        Boolean SetSkippableElement(String id, List<String[]> attrs);
        /// <summary>
        /// Unlike the other batch setters, this takes one List&lt;object[]&gt; with no separate id
        /// list.
        /// </summary>
        Boolean SetSkippableElements(List<object[]> skipList);
        Object AddSkippableElement(List<String[]> attrs);
        Boolean RemoveSkippableElement(String id);
        int RenewAutoPage();
        bool SetBlockElement(string id);
        bool SetBlockElements(List<string> ids);
        object AddBlockElement(List<string[]> attrs);
        bool RemoveBlockElement(string id);
        object GetPrevMarkElement(string id);
        object GetNextMarkElement(string id);
        bool ExistsMark();
        /// <summary>
        /// Phrase lookups come in three shapes: by phrase ids, by an id array, or by a single id.
        /// How the ids are matched is up to the implementation.
        /// </summary>
        object[] GetPhraseElementsByPhraseId(string[] ids);
        object[] GetPhraseElements(string[] ids);
        object[] GetPhraseElements(string id);
        object GetPhraseElement(string id);
        object GetTextPhraseElement(string name, string id);
        object[] GetTextPhraseElements(string name, string[] ids);
        /// <summary>
        /// Takes the same id list and nested attribute lists as SetTextPhraseElements below.
        /// </summary>
        bool UndoSetTextPhraseElements(List<string> ids, List<List<string[]>> attrslist);
        bool SetTextPhraseElements(List<string> ids, List<List<string[]>> attrslist);
        bool SetTextPhraseElement(string id, List<string[]> attrs);
        bool DivideAudioPhraseElement(string id , long length);
        bool RemoveAudioPhraseElement(string id);
        bool RemoveAudioPhraseElements(string[] ids);
        object[] InsertTextPhraseElements(string baseID, bool next, List<List<string[]>> attrslist);
        object InsertTextPhraseElement(string baseID, bool next, List<string[]> attrs);
        object AddTextPhraseElement(string baseID, List<string[]> attrs);
        object[] AddTextPhraseElements(string sectionID, List<List<string[]>> attrslist);
        object AddTextPhraseElement(List<string[]> attrs);
        bool MoveTextPhraseElement(string id, bool up);
        bool MoveTextPhraseElement(string id, bool up, int count);
        /// <summary>
        /// removeChildren must be given on every call, because neither remove overload has a
        /// default for it.
        /// </summary>
        bool RemoveTextPhraseElements(string[] ids, bool removeChildren);
        bool RemoveTextPhraseElement(string id, bool removeChildren);
        object[] GetAudioPhraseElements(string id);
        object[] GetAudioPhraseElementsByTextId(string[] ids);
        object[] GetAudioPhraseElements(string[] ids);
        object GetAudioPhraseElement(string id);
        string[] GetEnableAudioFileName();
        bool SetAudioPhraseElement(string id, List<string[]> attrs);
        bool SetAudioPhraseElements(List<string> ids, List<List<string[]>> attrslist);
        object InsertAudioPhraseElement(string id, bool next, List<string[]> attrs);
        object AddAudioPhraseElement(List<string[]> attrs);
        bool JoinAudioPhraseElement(string id1, string[] ids);
        /// <summary>
        /// Takes nothing and returns nothing, so callers get no status back from a refresh.
        /// </summary>
        void Refresh();
        object[] GetProjectElements();
        object GetProjectElement(string id);
        object[] GetBackupProjectElements();
        int GetBackupProjectCount();
        bool SetProjectElement(string id, List<string[]> attrs);
        /// <summary>
        /// This overload has no id, so the implementation decides which project it writes.
        /// </summary>
        bool SetProjectElement(List<string[]> attrs);
        /// <summary>
        /// The parameterless overload sits beside id-based ones that also take
        /// isRemoveBackupProject.
        /// </summary>
        bool RemoveProjectElements();
        bool RemoveProjectElement(string id, bool isRemoveBackupProject);
        bool RemoveProjectElements(string[] ids, bool isRemoveBackupProject);
        bool BackupProjectElement(string path, string comment);
        bool RecoveryProjectElement(bool isRemoveBaseProject, string baseProjectBackupPath, string comment);
        bool CleanupProject(string id, bool mark, bool comment, string[] sectionIDs);
        bool ClearComment();
        bool ClearMark();
        bool IsForcedCleanup(string id);
        bool SetMetaElements(List<string[]> attrs);
        object[] GetSectionElements(string id);
        object[] GetSectionElements();
        object GetSectionElement(string id);
        /// <summary>
        /// Both arguments are object, the same untyped form the getters return.
        /// </summary>
        object GetSectionElement(object secobjs, object skpobj);
        object GetSectionElementConteinPhrase(string id);
        /// <summary>
        /// Single-id overload of the batch SetSectionElement at the top of the interface.
        /// </summary>
        bool SetSectionElement(string id, List<string[]> attrs);
    }
}
