/*
 * Declares the editing surface of a project: listing, opening, backing up, recovering and cleaning
 * up projects, then reading and changing its content info and its section, skippable, block, text,
 * audio and mark elements. Most changing members return bool, while RenewAutoPage and
 * GetBackupProjectCount return int. GetProjectElement, GetContentInfo and the parameterless
 * GetSectionElements take no project id, unlike OpenProject and RemoveProject.
 */
using System;
using System.Collections.Generic;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Authoring.Core
{
    /// <summary>
    /// プロジェクトの編集。BaseAuthoring と DBAuthoring が実装する。
    /// </summary>
    public interface IAuthoring
    {
        void RefreshProjectElements();
        List<ProjectElement> GetProjectElements();
        bool RemoveProject(string id);
        bool RemoveProjects(string[] ids);
        bool OpenProject(string id);
        bool CloseProject();
        ProjectElement GetProjectElement();
        /// <summary>
        /// One overload names the target project by id; the other passes only the element.
        /// </summary>
        bool SetProjectElement(string id, ProjectElement element);
        bool SetProjectElement(ProjectElement element);
        List<ProjectElement> GetBackupProjectElements();
        int GetBackupProjectCount();
        bool BackupProject(string path, string comment);
        /// <summary>
        /// Takes a flag about the base project, a backup path for it and a comment, matching the
        /// path and comment that BackupProject takes.
        /// </summary>
        bool RecoveryProject(bool isRemoveBaseProject, string baseProjectBackupPath, string comment);
        /// <summary>
        /// Two removal flags plus the ids of the sections to clean up; IsForcedCleanup below is a
        /// separate parameterless query.
        /// </summary>
        bool CleanupProject(bool isRemoveAllMark, bool isRemoveAllComment, string[] sectionIDs);
        bool IsForcedCleanup();
        bool SetExportInfo(ContentInfo info);
        ContentInfo GetContentInfo();
        bool SetContentInfo(ContentInfo info);
        List<SectionElement> GetSectionElements(string id);
        List<SectionElement> GetSectionElements();
        SectionElement GetSectionElement(string id);
        bool SetSectionElement(SectionElement element);
        bool SetSectionElement(List<SectionElement> elements);
        /// <summary>
        /// The insert methods here and for text and audio share the same pattern: a baseID and a
        /// bool next beside the new element.
        /// </summary>
        bool InsertSectionElement(string baseID, SectionElement element, bool next);
        /// <summary>
        /// Section, skippable and block additions also take a textpath and a textid besides the
        /// element.
        /// </summary>
        bool AddSectionElement(SectionElement element, string textpath, string textid);
        bool JoinSectionElement(string[] ids);
        bool DivideSectionElement(string secid, string phrid, string caption);
        bool MoveSectionElement(string id, bool up);
        /// <summary>
        /// Only sections and text have the count overload; MoveAudioElement has just the
        /// two-argument form.
        /// </summary>
        bool MoveSectionElement(string id, bool up, int count);
        bool RemoveSectionElements(string[] ids);
        bool RemoveSectionElement(string id);
        /// <summary>
        /// ids, files and isVerticalWrites are parallel arrays; nothing in the signature ties their
        /// lengths together.
        /// </summary>
        bool JoinFiles(string[] ids, string[] files, bool[] isVerticalWrites);
        List<SkippableElement> GetSkippableElements();
        SkippableElement GetSkippableElement(string id);
        string GetSectionIDByPhraseID(string id);
        bool AddSkippableElement(SkippableElement element, string textpath, string textid);
        bool SetSkippableElement(SkippableElement element);
        bool SetSkippableElements(List<SkippableElement> elements);
        bool ChangeSkippableType(string id, ElementType type);
        bool RemoveSkippableElement(string id);
        /// <summary>
        /// The only editing member here that returns int instead of bool.
        /// </summary>
        int RenewAutoPage();
        bool SetBlockElement(string id);
        bool SetBlockElements(List<string> ids);
        bool AddBlockElement(BlockElement element, string textpath, string textid);
        bool RemoveBlockElement(string id);
        bool AddImageElement(ImageElement element);
        bool AddTableElement(TableElement element);
        bool AddFrameElement(FrameElement element);
        bool AddBoundaryElement(BoundaryElement element);
        bool AddListElement(ListElement element);
        bool AddBrElement(BrElement br);
        bool AddPElement(PtagElement p);
        List<BaseElement> GetPhraseElements(string[] ids);
        List<BaseElement> GetPhraseElements(string id);
        BaseElement GetPhraseElement(string id);
        BaseElement GetParentElement(string id);
        BaseElement GetTextElement(string name, string id);
        List<BaseElement> GetTextElements(string name, string[] ids);
        bool SetTextElement(TextElement element);
        bool SetTextElements(List<TextElement> elements);
        bool InsertTextElement(string baseID, TextElement element, bool next);
        bool InsertTextElements(string baseID, TextElement[] elements, bool next);
        bool AddTextElement(string baseID, TextElement element);
        bool AddTextElements(string sectionID, List<TextElement> elements);
        bool AddTextElement(TextElement element);
        bool RemoveTextElements(string[] ids, bool removeChildren);
        bool RemoveTextElement(string id, bool removeChildren);
        bool MoveTextElement(string id, bool up);
        bool MoveTextElement(string id, bool up, int count);
        List<BaseElement> GetAudioElements(string id);
        /// <summary>
        /// Unlike the single-id overload above, which returns List&lt;BaseElement&gt;, this array
        /// overload returns List&lt;AudioElement&gt;.
        /// </summary>
        List<AudioElement> GetAudioElements(string[] ids);
        BaseElement GetAudioElement(string id);
        string[] GetEnableAudioFileName();
        bool SetAudioElement(AudioElement element);
        bool SetAudioElements(AudioElement[] elements);
        bool InsertAudioElement(string baseID, AudioElement element, bool next);
        bool AddAudioElement(AudioElement element);
        bool JoinAudioElement(AudioElement joinElem, AudioElement[] deleteElem);
        /// <summary>
        /// The split point is given as a long length.
        /// </summary>
        bool DivideAudioElement(string id, long length);
        bool MoveAudioElement(string id, bool up);
        bool RemoveAudioElement(string id);
        bool RemoveAudioElements(string[] ids);
        BaseElement GetPrevMarkElement(string id);
        BaseElement GetNextMarkElement(string id);
        bool ExistsMark();
    }
}
