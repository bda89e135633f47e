/*
 * Implements IAuthoring as a do-nothing base in which every member is virtual. Each one returns
 * false, null or 0, except RefreshProjectElements, which does nothing. A subclass overrides just
 * the operations it supports, as CsvAuthoring does for opening, closing and appending project
 * data, and every other call keeps these defaults. Failure and lack of support both come back as
 * false or null, so callers cannot tell them apart from the return value alone.
 */
using System;
using System.Collections.Generic;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Authoring.Core
{
	/// <summary>
	/// No state is held here, so a subclass that overrides some members must keep any data those
	/// members share in its own fields.
	/// </summary>
	public class BaseAuthoring : IAuthoring
	{
		public virtual void RefreshProjectElements()
		{ }

		/// <summary>
		/// Getters that return lists or elements give null rather than an empty list, so a caller
		/// that enumerates the result without a null check throws NullReferenceException on any
		/// subclass that does not override them.
		/// </summary>
		public virtual List<ProjectElement> GetProjectElements()
		{ return (null); }

		/// <summary>
		/// Bool members such as this one report false without examining their arguments, so null or
		/// empty IDs and arrays give the same result as valid ones.
		/// </summary>
		public virtual bool RemoveProject(string id)
		{ return (false); }

		public virtual bool RemoveProjects(string[] ids)
		{ return (false); }

		/// <summary>
		/// OpenProject and CloseProject both report false here, so a caller that checks their
		/// result treats a non-overriding subclass as unable to open a project.
		/// </summary>
		public virtual bool OpenProject(string id)
		{ return (false); }

		public virtual bool CloseProject()
		{ return (false); }

		public virtual ProjectElement GetProjectElement()
		{ return (null); }

		public virtual bool SetProjectElement(string id, ProjectElement element)
		{ return (false); }

		public virtual bool SetProjectElement(ProjectElement element)
		{ return (false); }

		public virtual List<ProjectElement> GetBackupProjectElements()
		{ return (null); }

		/// <summary>
		/// Counts default to 0, which a caller cannot distinguish from a real project with no
		/// backups.
		/// </summary>
		public virtual int GetBackupProjectCount()
		{ return (0); }

		public virtual bool BackupProject(string path, string comment)
		{ return (false); }

		public virtual bool RecoveryProject(bool isRemoveBaseProject, string baseProjectBackupPath, string comment)
		{ return (false); }

		/// <summary>
		/// CleanupProject ignores its flags and section IDs and reports false, so passing null for
		/// sectionIDs causes no error at this level.
		/// </summary>
		public virtual bool CleanupProject(bool isRemoveAllMark, bool isRemoveAllComment, string[] sectionIDs)
		{ return (false); }

		public virtual bool IsForcedCleanup()
		{ return (false); }

		public virtual bool ClearMark()
		{ return (false); }

		public virtual bool ClearComment()
		{ return (false); }

		public virtual bool SetExportInfo(ContentInfo info)
		{ return (false); }

		public virtual ContentInfo GetContentInfo()
		{ return (null); }

		public virtual bool SetContentInfo(ContentInfo info)
		{ return (false); }

		public virtual List<SectionElement> GetSectionElements(string id)
		{ return (null); }

		public virtual List<SectionElement> GetSectionElements()
		{ return (null); }

		public virtual SectionElement GetSectionElement(string id)
		{ return (null); }

		public virtual bool SetSectionElement(SectionElement element)
		{ return (false); }

		public virtual bool SetSectionElement(List<SectionElement> elements)
		{ return (false); }

		public virtual bool InsertSectionElement(string baseID, SectionElement element, bool next)
		{ return (false); }

		public virtual bool AddSectionElement(SectionElement element, string textpath, string textid)
		{ return (false); }

		public virtual bool JoinSectionElement(string[] ids)
		{ return (false); }

		public virtual bool DivideSectionElement(string secid, string phrid, string caption)
		{ return (false); }

		public virtual bool MoveSectionElement(string id, bool up)
		{ return (false); }

		public virtual bool MoveSectionElement(string id, bool up, int count)
		{ return (false); }

		public virtual bool RemoveSectionElements(string[] ids)
		{ return (false); }

		public virtual bool RemoveSectionElement(string id)
		{ return (false); }

		/// <summary>
		/// JoinFiles takes three parallel arrays; this default never reads them, so mismatched
		/// lengths are not detected here.
		/// </summary>
		public virtual bool JoinFiles(string[] ids, string[] files, bool[] isVerticalWrites)
		{ return (false); }

		public virtual List<SkippableElement> GetSkippableElements()
		{ return (null); }

		public virtual SkippableElement GetSkippableElement(string id)
		{ return (null); }

		public virtual string GetSectionIDByPhraseID(string id)
		{ return (null); }

		public virtual bool AddSkippableElement(SkippableElement element, string textpath, string textid)
		{ return (false); }

		public virtual bool SetSkippableElement(SkippableElement element)
		{ return (false); }

		public virtual bool SetSkippableElements(List<SkippableElement> elements)
		{ return (false); }

		public virtual bool ChangeSkippableType(string id, ElementType type)
		{ return (false); }

		public virtual bool RemoveSkippableElement(string id)
		{ return (false); }

		public virtual int RenewAutoPage()
		{ return (0); }

		public virtual bool SetBlockElement(string id)
		{ return (false); }

		public virtual bool SetBlockElements(List<string> ids)
		{ return (false); }

		public virtual bool AddBlockElement(BlockElement element, string textpath, string textid)
		{ return (false); }

		public virtual bool RemoveBlockElement(string id)
		{ return (false); }

		public virtual bool AddImageElement(ImageElement element)
		{ return (false); }

		public virtual bool AddTableElement(TableElement element)
		{ return (false); }

		public virtual bool AddFrameElement(FrameElement element)
		{ return (false); }

		public virtual bool AddBoundaryElement(BoundaryElement element)
		{ return (false); }

		public virtual bool AddListElement(ListElement element)
		{ return (false); }

		public virtual bool AddBrElement(BrElement br)
		{ return (false); }

		public virtual bool AddPElement(PtagElement p)
		{ return (false); }

		/// <summary>
		/// The phrase, text and audio getters come in single-ID and multi-ID overloads; both
		/// overloads return null here, so overriding one does not change the other.
		/// </summary>
		public virtual List<BaseElement> GetPhraseElements(string[] ids)
		{ return (null); }

		public virtual List<BaseElement> GetPhraseElements(string id)
		{ return (null); }

		public virtual BaseElement GetPhraseElement(string id)
		{ return (null); }

		public virtual BaseElement GetParentElement(string id)
		{ return (null); }

		public virtual List<BaseElement> GetTextElements(string name, string[] ids)
		{ return (null); }

		public virtual BaseElement GetTextElement(string name, string id)
		{ return (null); }

		public virtual bool SetTextElement(TextElement element)
		{ return (false); }

		public virtual bool SetTextElements(List<TextElement> element)
		{ return (false); }

		public virtual bool InsertTextElement(string baseID, TextElement element, bool next)
		{ return (false); }

		public virtual bool InsertTextElements(string baseID, TextElement[] elements, bool next)
		{ return (false); }

		public virtual bool AddTextElement(string baseID, TextElement element)
		{ return (false); }

		public virtual bool AddTextElements(string sectionID, List<TextElement> elements)
		{ return (false); }

		public virtual bool AddTextElement(TextElement element)
		{ return (false); }

		public virtual bool RemoveTextElements(string[] ids, bool removeChildren)
		{ return (false); }

		public virtual bool RemoveTextElement(string id, bool removeChildren)
		{ return (false); }

		public virtual bool MoveTextElement(string id, bool up)
		{ return (false); }

		public virtual bool MoveTextElement(string id, bool up, int count)
		{ return (false); }

		/// <summary>
		/// The two GetAudioElements overloads differ in element type: the single-ID one returns
		/// List&lt;BaseElement&gt; and the array one List&lt;AudioElement&gt;, so an override must
		/// match the specific overload's signature.
		/// </summary>
		public virtual List<BaseElement> GetAudioElements(string id)
		{ return (null); }

		public virtual List<AudioElement> GetAudioElements(string[] ids)
		{ return (null); }

		public virtual BaseElement GetAudioElement(string id)
		{ return (null); }

		/// <summary>
		/// GetEnableAudioFileName gives a null array, not an empty one, so code that reads its
		/// Length must check for null first.
		/// </summary>
		public virtual string[] GetEnableAudioFileName()
		{ return (null); }

		public virtual bool SetAudioElement(AudioElement element)
		{ return (false); }

		public virtual bool SetAudioElements(AudioElement[] elements)
		{ return (false); }

		public virtual bool InsertAudioElement(string baseID, AudioElement element, bool next)
		{ return (false); }

		public virtual bool AddAudioElement(AudioElement element)
		{ return (false); }

		public virtual bool JoinAudioElement(AudioElement joinElem, AudioElement[] deleteElem)
		{ return (false); }

		public virtual bool DivideAudioElement(string id, long length)
		{ return (false); }

		public virtual bool MoveAudioElement(string id, bool up)
		{ return (false); }

		public virtual bool RemoveAudioElement(string id)
		{ return (false); }

		public virtual bool RemoveAudioElements(string[] ids)
		{ return (false); }

		/// <summary>
		/// Both mark lookups return null for every id, including ids that exist.
		/// </summary>
		public virtual BaseElement GetPrevMarkElement(string id)
		{ return (null); }

		public virtual BaseElement GetNextMarkElement(string id)
		{ return (null); }

        /// <summary>
        /// ExistsMark reports false, so without an override no project is ever seen as holding
        /// marks.
        /// </summary>
        public virtual bool ExistsMark()
        { return (false); }
    }
}
