/*
 * Adds undo and redo to the database-backed authoring editor by recording an operation item for
 * each successful edit. Each edit override reads the old database state before delegating to the
 * base class, or writes directly under the write lock. It then appends a record to the pending
 * operationItems batch, but only when the edit succeeds. Commit moves that batch onto the undo
 * stack, starts a fresh batch and empties the redo stack. Undo and Redo pop a batch, replay its
 * items from last to first, raise the matching change flags and push the batch onto the opposite
 * stack. Undo-time helpers copy the current values into each item's Redo fields so that redo can
 * reapply them later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Velvevio.Utility.Content.Access.DB;
using Velvevio.Utility.Content.Access.DB.Express;
using Velvevio.Utility.Content.DB.SqlServer.Express;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Operation;
using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Single.Authoring.DB
{
	/// <summary>
	/// Subclasses share the protected stacks and the pending batch, and may override the virtual
	/// members; both stacks are lists whose last element is the top.
	/// </summary>
	public class DBAuthoringUndoRedo : DBAuthoring, Core.IUndoRedo
	{
		/// <summary>
		/// Handlers get a new three-slot string array and are expected to fill slot 0 with a
		/// section id and slot 1 with a phrase id; slot 2 is never read here. With no handler
		/// attached, no selection ids are recorded.
		/// </summary>
		public event System.EventHandler<SimpleEventArgs<string[]>> SelectedIdEvent;

		/// <summary>
		/// Holds batches undone by RunUndo; PushRedoStack never trims it, and Commit empties it.
		/// </summary>
		protected List<OperationItems> redoStack = new List<OperationItems>();
		/// <summary>
		/// Oldest batch at index 0, newest at the end; PushUndoStack keeps its count within MaxSize
		/// when MaxSize is positive.
		/// </summary>
		protected List<OperationItems> undoStack = new List<OperationItems>();
		/// <summary>
		/// Starts at -1, which PushUndoStack treats as unlimited.
		/// </summary>
		private int maxUndoStack = -1;
		/// <summary>
		/// Batch that collects the records of every successful edit until Commit pushes it; the
		/// same object is reused until then, so several edits become one undo step.
		/// </summary>
		protected OperationItems operationItems = new OperationItems();
		/// <summary>
		/// Filled by UndoRedoUpdateFile during a single undo or redo run and emptied at the start
		/// of the next run that has something to replay.
		/// </summary>
		private List<OperationItemFile> changeFiles = new List<OperationItemFile>();

		public DBAuthoringUndoRedo(string path)
			: base(path)
		{
		}

		public DBAuthoringUndoRedo(DBAccessEX access)
			: base(access)
		{
		}

		/// <summary>
		/// スタック数。0でUndo/Redo無し、負の値で無制限
		/// </summary>
		public virtual int MaxSize
		{
			get
			{
				return maxUndoStack;
			}

			// Both stacks are emptied, and their items disposed, before the limit changes, so any
			// assignment, even of the same value, discards all history; the pending batch is kept.
			set
			{
				this.ClearRedoStack();
				this.ClearUndoStack();

				maxUndoStack = value;
			}
		}

		/// <summary>
		/// Sectionが変更された
		/// </summary>
		public virtual Boolean IsSectionChanged { get; set; }

		/// <summary>
		/// Phraseが変更された
		/// </summary>
		public virtual Boolean IsPhraseChanged { get; set; }

		/// <summary>
		/// スキッパブルが変更された
		/// </summary>
		public virtual Boolean IsSkippableChanged { get; set; }

		/// <summary>
		/// Audioが変更された
		/// </summary>
		public virtual Boolean IsAudioChanged { get; set; }

		/// <summary>
		/// 文章が変更された
		/// </summary>
		public virtual Boolean IsDocumentChanged { get; set; }

		/// <summary>
		/// HTMLが変更された
		/// </summary>
		public virtual Boolean IsHtmlChanged { get; set; }

		/// <summary>
		/// ファイルが変更されたらTrue
		/// </summary>
		public virtual Boolean IsFileChanged { get; set; }

		/// <summary>
		/// Undo可能な場合はTrue
		/// </summary>
		public virtual Boolean CanUndo
		{
			get
			{
				if (this.undoStack.Count <= 0)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Redo可能な場合はTrue
		/// </summary>
		public virtual Boolean CanRedo
		{
			get
			{
				if (this.redoStack.Count <= 0)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// 直近の文章の変更情報
		/// </summary>
		public virtual OperationItemText ChangeInfo { get; set; }

		/// <summary>
		/// 直近のHtmlの変更情報
		/// </summary>
		public virtual OperationItemHtml ChangeHtml { get; set; }

		/// <summary>
		/// 直近のファイル変更情報
		/// </summary>
		public virtual List<OperationItemFile> ChangeFiles
		{
			get
			{
				return this.changeFiles;
			}
		}

		/// <summary>
		/// UndoStackの一番上の要素
		/// </summary>
		public OperationItems PeakUndoStack
		{
			// Check CanUndo first: Enumerable.Last throws InvalidOperationException on an empty
			// list.
			get
			{
				return this.undoStack.Last<OperationItems>();
			}
		}

		/// <summary>
		/// RedoStackの一番上の要素
		/// </summary>
		public OperationItems PeakRedoStack
		{
			// Check CanRedo first, for the same reason as PeakUndoStack.
			get
			{
				return this.redoStack.Last<OperationItems>();
			}
		}

		#region 操作
		/// <summary>
		/// The old row is read before the base call because the base call overwrites it; without a
		/// row, the edit still runs but leaves no undo record.
		/// </summary>
		public override bool SetSectionElement(SectionElement element)
		{
			SetBeforeIds();

			OperationItemSection itemSection = null;

			t_section backupData = this.access.GetSectionElement(element.NaviID) as t_section;
			if (backupData != null)
			{
				itemSection = new OperationItemSection();
				itemSection.SectionOperation = OperationItemSection.SectionOperationEnum.Setting;
				itemSection.ProjectId = backupData.projectid.ToString();
				itemSection.SectionId = backupData.sectionid.ToString();
				itemSection.Level = backupData.level;
				itemSection.Caption = backupData.caption;
				itemSection.Comment = backupData.comment;
				// Vertical writing is stored on the file, reached through the section's phrase, so
				// the record keeps it together with the section's own columns.
				itemSection.VerticalWrite = backupData.t_phrase.t_file.verticalwrite;
			}

			// The record joins the batch only when the base edit reports success, so a failed edit
			// leaves nothing to undo.
			bool result = base.SetSectionElement(element);
			if (result)
			{
				if (itemSection != null)
				{
					operationItems.OperationItemList.Add(itemSection);
				}
			}
			return result;
		}

		/// <summary>
		/// Batch form of the setting edit: each section found gets its own Setting record, and all
		/// of them are added together only if the single base call succeeds.
		/// </summary>
		public override bool SetSectionElement(List<SectionElement> elements)
		{
			SetBeforeIds();

			List<OperationItemSection> itemSections = new List<OperationItemSection>();
			foreach (SectionElement element in elements)
			{
				OperationItemSection itemSection = null;

				t_section backupData = this.access.GetSectionElement(element.NaviID) as t_section;
				if (backupData != null)
				{
					itemSection = new OperationItemSection();
					itemSection.SectionOperation = OperationItemSection.SectionOperationEnum.Setting;
					itemSection.ProjectId = backupData.projectid.ToString();
					itemSection.SectionId = backupData.sectionid.ToString();
					itemSection.Level = backupData.level;
					itemSection.Caption = backupData.caption;
					itemSection.Comment = backupData.comment;
					itemSection.VerticalWrite = backupData.t_phrase.t_file.verticalwrite;

					itemSections.Add(itemSection);
				}
			}

			bool result = base.SetSectionElement(elements);
			if (result)
			{
				if (0 < itemSections.Count)
				{
					operationItems.OperationItemList.AddRange(itemSections);
				}
			}
			return result;
		}

		/// <summary>
		/// Writes through the access layer itself under the write lock instead of calling the base
		/// method; a backup project refuses the edit before selection ids are captured.
		/// </summary>
		public override bool InsertSectionElement(string baseID, SectionElement element, bool next)
		{
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				SetBeforeIds();

				List<string[]> colValList = new List<string[]>();
				colValList.Add(new string[] { "level", element.Level.ToString() });
				colValList.Add(new string[] { "caption", element.Value });
				colValList.Add(new string[] { "comment", element.Comment });

				// The access layer returns the new row, or null on failure; only the new section
				// id is recorded, because undo removes the section through RedoRemoveSection.
				object t = this.access.InsertSectionElement(baseID, next, colValList);
				if (t != null)
				{
					OperationItemSection itemSection = new OperationItemSection();
					itemSection.SectionOperation = OperationItemSection.SectionOperationEnum.Insert;
					itemSection.SectionId = ((t_section)t).sectionid.ToString();
					itemSection.IsIncludeSkippable = true;
					operationItems.OperationItemList.Add(itemSection);
				}
				return (t == null) ? false : true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Besides recording an Add, this writes the new row's sectionid and phraseid back into the
		/// element's NaviID and SyncID so the caller can see where it landed.
		/// </summary>
		public override bool AddSectionElement(SectionElement element, string textpath, string textid)
		{
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				SetBeforeIds();

				string caption = element.Value;
				// The caption is cut to the first regexCaption match when there is one; with no
				// match the whole value is kept, and in both cases it is trimmed before storage.
				MatchCollection mcaption = this.regexCaption.Matches(caption);
				if (mcaption != null && 0 < mcaption.Count)
				{
					caption = mcaption[0].Value;
				}

				List<string[]> colValList = new List<string[]>();
				colValList.Add(new string[] { "level", element.Level.ToString() });
				colValList.Add(new string[] { "caption", caption.Trim() });
				colValList.Add(new string[] { "comment", element.Comment });
				// Only the file name part of textpath is stored; any directory is dropped.
				colValList.Add(new string[] { "textpath", System.IO.Path.GetFileName(textpath) });
				colValList.Add(new string[] { "textid", textid });

				object t = this.access.AddSectionElement(colValList);
				if (t != null)
				{
					element.NaviID = this.access.GetAttribute(t, "sectionid");
					element.SyncID = this.access.GetAttribute(t, "phraseid");

					OperationItemSection itemSection = new OperationItemSection();
					itemSection.SectionOperation = OperationItemSection.SectionOperationEnum.Add;
					itemSection.SectionId = ((t_section)t).sectionid.ToString();
					operationItems.OperationItemList.Add(itemSection);
				}

				return (t == null) ? false : true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// The ids are recorded in the order given, and undo hands that same list to
		/// UndoJoinSection; with an empty array the base join still runs but nothing is recorded.
		/// </summary>
		public override bool JoinSectionElement(string[] ids)
		{
			SetBeforeIds();

			OperationItemSection itemSection = null;
			if (0 < ids.Length)
			{
				itemSection = new OperationItemSection();
				itemSection.SectionOperation = OperationItemSection.SectionOperationEnum.Join;
				itemSection.IsIncludeSkippable = true;
				foreach (string id in ids)
				{
					OperationItemSection.SectionInfo info = new OperationItemSection.SectionInfo();
					info.SectionId = id;
					itemSection.SectionInfoList.Add(info);
				}
			}

			bool result = base.JoinSectionElement(ids);
			if (result)
			{
				if (itemSection != null)
				{
					operationItems.OperationItemList.Add(itemSection);
				}
			}
			return result;
		}

		/// <summary>
		/// The record is built only after a successful divide, because the new section exists only
		/// then; it holds the original section id and the id of the phrase where the split
		/// happened.
		/// </summary>
		public override bool DivideSectionElement(string secid, string phrid, string caption)
		{
			SetBeforeIds();

			bool result = base.DivideSectionElement(secid, phrid, caption);
			if (result)
			{
				OperationItemSection itemSection = new OperationItemSection();
				itemSection.SectionOperation = OperationItemSection.SectionOperationEnum.Divid;
				itemSection.IsIncludeSkippable = true;

				OperationItemSection.SectionInfo itemSectionInfo = new OperationItemSection.SectionInfo();
				itemSectionInfo.SectionId = secid;
				itemSection.SectionInfoList.Add(itemSectionInfo);

				OperationItemSection.SectionInfo newSectionInfo = new OperationItemSection.SectionInfo();
				// If the phrase cannot be read back, the divide stays done but no record is added;
				// otherwise the phrase id is stored as the second SectionId, and undo passes both
				// ids to the join.
				t_phrase phrase = this.access.GetPhraseElement(phrid) as t_phrase;
				if (phrase != null)
				{
					newSectionInfo.SectionId = phrase.phraseid.ToString();
					itemSection.SectionInfoList.Add(newSectionInfo);
					operationItems.OperationItemList.Add(itemSection);
				}
			}
			return result;
		}

		/// <summary>
		/// Undo replays the base move with the direction flipped and the same count, so a record of
		/// up by 1 is undone by moving down by 1.
		/// </summary>
		public override bool MoveSectionElement(string id, bool up)
		{
			SetBeforeIds();

			bool result = base.MoveSectionElement(id, up);
			if (result)
			{
				OperationItemSection itemSection = new OperationItemSection();
				itemSection.SectionOperation = OperationItemSection.SectionOperationEnum.Move;
				itemSection.SectionId = id;
				itemSection.SectionMoveDirection = up;
				itemSection.MoveCount = 1;
				itemSection.IsIncludeSkippable = true;
				operationItems.OperationItemList.Add(itemSection);
			}
			return result;
		}

		/// <summary>
		/// Same as the single-step move, but with the count kept: a move up by 3 is undone by
		/// base.MoveSectionElement(id, false, 3).
		/// </summary>
		public override bool MoveSectionElement(string id, bool up, int count)
		{
			SetBeforeIds();

			bool result = base.MoveSectionElement(id, up, count);
			if (result)
			{
				OperationItemSection itemSection = new OperationItemSection();
				itemSection.SectionOperation = OperationItemSection.SectionOperationEnum.Move;
				itemSection.SectionId = id;
				itemSection.SectionMoveDirection = up;
				itemSection.MoveCount = count;
				itemSection.IsIncludeSkippable = true;
				operationItems.OperationItemList.Add(itemSection);
			}
			return result;
		}

		/// <summary>
		/// The phrases are collected before the removal, while they can still be read; their
		/// SyncIDs go into the record so UndoRemoveSectionElements can restore sections and phrases
		/// together. With no phrases found, the method returns false without calling the base.
		/// </summary>
		public override bool RemoveSectionElements(string[] ids)
		{
			SetBeforeIds();

			List<BaseElement> list = this.GetPhraseElements(ids);
			if (list == null || list.Count <= 0)
			{
				return false;
			}

			bool result = base.RemoveSectionElements(ids);
			if (result)
			{
				OperationItemSection itemSection = new OperationItemSection();
				itemSection.SectionOperation = OperationItemSection.SectionOperationEnum.Remove;
				itemSection.SectionIdList.AddRange(ids);
				itemSection.IsIncludeSkippable = true;

				// Converts each collected element to its SyncID, keeping the order of the list
				// returned by GetPhraseElements.
				itemSection.PhraseIdList.AddRange(Array.ConvertAll<BaseElement, string>(
					list.ToArray(),
					delegate(BaseElement element)
					{
						return element.SyncID;
					}));

				operationItems.OperationItemList.Add(itemSection);
			}
			return result;
		}

		/// <summary>
		/// Single-id form: the id goes into SectionId instead of SectionIdList, and
		/// UndoRemoveSection and RedoRemoveSection both prefer that field when it is set.
		/// </summary>
		public override bool RemoveSectionElement(string id)
		{
			SetBeforeIds();

			List<BaseElement> list = this.GetPhraseElements(id);
			if (list == null || list.Count <= 0)
			{
				return false;
			}

			bool result = base.RemoveSectionElement(id);
			if (result)
			{
				OperationItemSection itemSection = new OperationItemSection();
				itemSection.SectionOperation = OperationItemSection.SectionOperationEnum.Remove;
				itemSection.SectionId = id;
				itemSection.IsIncludeSkippable = true;

				itemSection.PhraseIdList.AddRange(Array.ConvertAll<BaseElement, string>(
					list.ToArray(),
					delegate(BaseElement element)
					{
						return element.SyncID;
					}));

				operationItems.OperationItemList.Add(itemSection);
			}
			return result;
		}

		/// <summary>
		/// The three arguments are kept under string keys so UndoRedoDBJoinSplitFiles can cast them
		/// back; the Update operation is what routes this record to split on undo and join on redo.
		/// No selection ids are captured here.
		/// </summary>
		public override bool JoinFiles(string[] ids, string[] files, bool[] isVerticalWrites)
		{
			OperationItemFile itemFile = null;
			itemFile = new OperationItemFile();
			itemFile.OperationType = "DBJoinFiles";
			itemFile.Operation = OperationItem.OperationEnum.Update;
			itemFile.SetData("ids", ids);
			itemFile.SetData("files", files);
			itemFile.SetData("isVerticalWrites", isVerticalWrites);

			bool result = base.JoinFiles(ids, files, isVerticalWrites);
			if (result)
			{
				if( itemFile != null)
				{
					operationItems.OperationItemList.Add(itemFile);
				}
			}
			return result;
		}

		/// <summary>
		/// An existing enabled row is saved as an Update with its old type, value and auto flag;
		/// otherwise an Insert keyed by the element's NaviID is recorded, which undo reverses by
		/// removing the skippable.
		/// </summary>
		public override bool SetSkippableElement(SkippableElement element)
		{
			SetBeforeIds();

			OperationItemSkippable itemSkippable = new OperationItemSkippable();
			t_skippable backupData = this.access.GetSkippableElement(element.NaviID) as t_skippable;
			if (backupData != null && backupData.enable)
			{
				itemSkippable.Operation = OperationItem.OperationEnum.Update;
				itemSkippable.ProjectId = backupData.projectid.ToString();
				itemSkippable.PhraseId = backupData.skippableid.ToString();
				itemSkippable.Type = backupData.type;
				itemSkippable.Value = backupData.value;
				itemSkippable.Auto = backupData.auto;
			}
			else
			{
				itemSkippable.Operation = OperationItem.OperationEnum.Insert;
				itemSkippable.PhraseId = element.NaviID;
			}

			bool result = base.SetSkippableElement(element);
			if (result)
			{
				operationItems.OperationItemList.Add(itemSkippable);
			}
			return result;
		}

		/// <summary>
		/// Unlike SetSkippableElement, the enabled flag is not checked and there is no Insert
		/// fallback; if the row is not found, the type change succeeds without a record.
		/// </summary>
		public override bool ChangeSkippableType(string id, ElementType type)
		{
			SetBeforeIds();

			OperationItemSkippable itemSkippable = null;
			t_skippable backupData = this.access.GetSkippableElement(id) as t_skippable;
			if (backupData != null)
			{
				itemSkippable = new OperationItemSkippable();
				itemSkippable.Operation = OperationItem.OperationEnum.Update;
				itemSkippable.ProjectId = backupData.projectid.ToString();
				itemSkippable.PhraseId = backupData.skippableid.ToString();
				itemSkippable.Type = backupData.type;
				itemSkippable.Value = backupData.value;
				itemSkippable.Auto = backupData.auto;
			}

			bool result = base.ChangeSkippableType(id, type);
			if (result)
			{
				if (itemSkippable != null)
				{
					operationItems.OperationItemList.Add(itemSkippable);
				}
			}
			return result;
		}

		/// <summary>
		/// Only the id is recorded; undo passes it to DBAccessEX.UndoRemoveSkippableElement, and no
		/// column values are captured here.
		/// </summary>
		public override bool RemoveSkippableElement(string id)
		{
			SetBeforeIds();

			OperationItemSkippable itemSkippable = new OperationItemSkippable();
			{
				itemSkippable.Operation = OperationItem.OperationEnum.Delete;
				itemSkippable.PhraseId = id;
			}

			bool result = base.RemoveSkippableElement(id);
			if (result)
			{
				operationItems.OperationItemList.Add(itemSkippable);
			}
			return result;
		}

		/// <summary>
		/// Writes directly under the write lock; the element type is mapped to the string stored in
		/// the type column.
		/// </summary>
		public override bool AddSkippableElement(SkippableElement element, string textpath, string textid)
		{
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				SetBeforeIds();

				List<string[]> colValList = new List<string[]>();

				string eType = string.Empty;
				switch (element.Type)
				{
					case ElementType.Annotation: { eType = "annotation"; break; }
					case ElementType.LineNumber: { eType = "linenumber"; break; }
					case ElementType.Note: { eType = "note"; break; }
					case ElementType.Noteref: { eType = "noteref"; break; }
					case ElementType.PageFront: { eType = "page-front"; break; }
					case ElementType.PageNormal: { eType = "page-normal"; break; }
					case ElementType.PageSpecial: { eType = "page-special"; break; }
					case ElementType.Prodnote: { eType = "prodnote"; break; }
					case ElementType.Sidebar: { eType = "sidebar"; break; }
				}
				// Any element type outside the nine mapped above leaves eType empty, so nothing is
				// written and false is returned.
				if (!string.IsNullOrEmpty(eType))
				{
					colValList.Add(new string[] {"type", eType});
					colValList.Add(new string[] {"value", element.Value});
					colValList.Add(new string[] {"comment", string.Empty});
					colValList.Add(new string[] {"textpath", System.IO.Path.GetFileName(textpath)});
					colValList.Add(new string[] { "textid", textid} );

					object t = this.access.AddSkippableElement(colValList);
					if (t != null)
					{
						OperationItemSkippable itemSkippable = new OperationItemSkippable();
						itemSkippable.Operation = OperationItem.OperationEnum.Add;
						// Undo removes this id through base.RemoveTextElement with children, so
						// the skippable is handled as a text element at that point.
						itemSkippable.PhraseId = ((t_skippable)t).skippableid.ToString();
						operationItems.OperationItemList.Add(itemSkippable);
					}

					return (t == null) ? false : true;
				}
				else
				{
					return false;
				}
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// The phrase is looked up before SetBeforeIds, so a missing phrase returns false without
		/// capturing selection; undo of this Add calls base.RemoveBlockElement.
		/// </summary>
		public override bool SetBlockElement(string id)
		{
			OperationItemBlock itemBlock = null;
			t_phrase phrase = this.access.GetPhraseElement(id) as t_phrase;
			if (phrase == null)
			{
				return false;
			}

			this.SetBeforeIds();

			itemBlock = new OperationItemBlock();
			itemBlock.Operation = OperationItem.OperationEnum.Add;
			itemBlock.ProjectId = phrase.projectid.ToString();
			itemBlock.PhraseId = phrase.phraseid.ToString();

			bool result = base.SetBlockElement(id);
			if (result)
			{
				operationItems.OperationItemList.Add(itemBlock);
			}
			return result;
		}

		/// <summary>
		/// Ids with no phrase are left out of the records but still passed to the base call; the
		/// records are added only if that call succeeds.
		/// </summary>
		public override bool SetBlockElements(List<string> ids)
		{
			List<OperationItemBlock> itemBlocks = new List<OperationItemBlock>();
			foreach (string id in ids)
			{
				OperationItemBlock itemBlock = null;
				t_phrase phrase = this.access.GetPhraseElement(id) as t_phrase;
				if (phrase != null)
				{
					itemBlock = new OperationItemBlock();
					itemBlock.Operation = OperationItem.OperationEnum.Add;
					itemBlock.ProjectId = phrase.projectid.ToString();
					itemBlock.PhraseId = phrase.phraseid.ToString();

					itemBlocks.Add(itemBlock);
				}
			}

			this.SetBeforeIds();

			bool result = base.SetBlockElements(ids);
			if (result)
			{
				if (0 < itemBlocks.Count)
				{
					operationItems.OperationItemList.AddRange(itemBlocks);
				}
			}
			return result;
		}

		/// <summary>
		/// Mirror of SetBlockElement: a Delete record, which undo reverses with
		/// base.SetBlockElement.
		/// </summary>
		public override bool RemoveBlockElement(string id)
		{
			OperationItemBlock itemBlock = null;
			t_phrase phrase = this.access.GetPhraseElement(id) as t_phrase;
			if (phrase == null)
			{
				return false;
			}

			this.SetBeforeIds();

			itemBlock = new OperationItemBlock();
			itemBlock.Operation = OperationItem.OperationEnum.Delete;
			itemBlock.ProjectId = phrase.projectid.ToString();
			itemBlock.PhraseId = phrase.phraseid.ToString();

			bool result = base.RemoveBlockElement(id);
			if (result)
			{
				operationItems.OperationItemList.Add(itemBlock);
			}
			return result;
		}

		/// <summary>
		/// The phrase's current values are saved through SetOperationItemPhrase, which splits the
		/// comment from its voice part. Undo writes them back through UndoUpdateTextPhrase, which
		/// first copies the values then current into the Redo fields.
		/// </summary>
		public override bool SetTextElement(TextElement element)
		{
			t_phrase phrase = this.access.GetPhraseElement(element.SyncID) as t_phrase;
			if (phrase == null)
			{
				return false;
			}

			this.SetBeforeIds();

			OperationItemPhrase itemPhrase = this.SetOperationItemPhrase(phrase, OperationItem.OperationEnum.Update);
			bool result = base.SetTextElement(element);
			if (result)
			{
				operationItems.OperationItemList.Add(itemPhrase);
			}
			return result;
		}

		/// <summary>
		/// Builds one parent Update record with an empty PhraseId and one child per phrase found.
		/// UndoUpdateTextPhrase and RedoUpdateTextPhrase take their batch branch on exactly that
		/// shape. The parent is added on success even if no phrase was found.
		/// </summary>
		public override bool SetTextElements(List<TextElement> elements)
		{
			this.SetBeforeIds();

			OperationItemPhrase itemPhrase = new OperationItemPhrase();
			itemPhrase.Operation = OperationItem.OperationEnum.Update;
			foreach( TextElement element in elements)
			{
				t_phrase phrase = this.access.GetPhraseElement(element.SyncID) as t_phrase;
				if (phrase != null)
				{
					itemPhrase.PhraseList.Add(this.SetOperationItemPhrase(phrase, OperationItem.OperationEnum.Update));
				}

			}
			bool result = base.SetTextElements(elements);
			if (result)
			{
				operationItems.OperationItemList.Add(itemPhrase);
			}
			return result;
		}

		/// <summary>
		/// Writes directly under the write lock and records an Insert with the new phrase id; undo
		/// removes it through RedoRemoveTextPhrase.
		/// </summary>
		public override bool InsertTextElement(string baseID, TextElement element, bool next)
		{
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				this.SetBeforeIds();

				List<string[]> colValList = new List<string[]>();
				colValList.Add(new string[] { "comment", element.Comment });
				colValList.Add(new string[] { "mark", element.Mark.ToString() });
				colValList.Add(new string[] { "textpath", System.IO.Path.GetFileName(element.Url) });
				colValList.Add(new string[] { "textid", element.TextID });
				colValList.Add(new string[] { "ttstype", element.TtsType.ToString() });
				colValList.Add(new string[] { "sapivoice", element.SapiVoice });

				object t = this.access.InsertTextPhraseElement(baseID, next, colValList);
				if (t != null)
				{
					OperationItemPhrase itemPhrase = new OperationItemPhrase();
					itemPhrase.Operation = OperationItem.OperationEnum.Insert;
					itemPhrase.PhraseId = ((t_phrase)t).phraseid.ToString();
					operationItems.OperationItemList.Add(itemPhrase);
				}

				// NaviIDは呼び出し元で設定されるが、SyncIDは設定されないので、ここで設定する
				if (string.IsNullOrEmpty(element.NaviID))
				{
					// Runs only when the caller left NaviID empty: the new phrase id becomes
					// SyncID, and the section containing that phrase supplies NaviID when one is
					// found.
					element.SyncID = this.access.GetAttribute(t, "phraseid");

					object sectionPhrase = this.access.GetSectionElementConteinPhrase(element.SyncID);
					if (sectionPhrase != null)
					{
						element.NaviID = this.access.GetAttribute(sectionPhrase, "sectionid");
					}
				}

				return (t == null) ? false : true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Inserts all elements in one access call and records a single Insert holding every new
		/// phrase id in PhraseIdList, so undo removes them all through the list branch of
		/// RedoRemoveTextPhrase.
		/// </summary>
		public override bool InsertTextElements(string baseID, TextElement[] elements, bool next)
		{
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				this.SetBeforeIds();

				List<List<string[]>> colValLists = new List<List<string[]>>();
				foreach (TextElement element in elements)
				{
					List<string[]> colValList = new List<string[]>();
					colValList.Add(new string[] { "comment", element.Comment });
					colValList.Add(new string[] { "mark", element.Mark.ToString() });
					colValList.Add(new string[] { "textpath", System.IO.Path.GetFileName(element.Url) });
					colValList.Add(new string[] { "textid", element.TextID });
					colValList.Add(new string[] { "ttstype", element.TtsType.ToString() });
					colValList.Add(new string[] { "sapivoice", element.SapiVoice });

					colValLists.Add(colValList);
				}

				object[] values = this.access.InsertTextPhraseElements(baseID, next, colValLists);
				if (values != null)
				{
					OperationItemPhrase itemPhrase = new OperationItemPhrase();
					itemPhrase.Operation = OperationItem.OperationEnum.Insert;
					foreach (object value in values)
					{
						itemPhrase.PhraseIdList.Add(((t_phrase)value).phraseid.ToString());
					}
					operationItems.OperationItemList.Add(itemPhrase);
				}

				// NaviIDは呼び出し元で設定されるが、SyncIDは設定されないので、ここで設定する
				SectionElement sectionElement = null;
				// Walks the returned rows and the elements in step, up to the shorter length. The
				// containing section is looked up only for the first row and again whenever a row
				// converts to a Section element. With rows [text A, text B], the lookup happens
				// once, at A, and B reuses that section.
				for (int i = 0; values != null && i < values.Length && i < elements.Length; ++i)
				{
					BaseElement baseElement = this.ConvertPhraseElement(values[i]);
					if (sectionElement == null || baseElement.Type == ElementType.Section)
					{
						object sectionPhrase = this.access.GetSectionElementConteinPhrase(baseElement.SyncID);
						sectionElement = this.ConvertSectionElement(sectionPhrase);
					}
					if( sectionElement != null)
					{
						elements[i].SyncID = baseElement.SyncID;
						elements[i].NaviID = sectionElement.NaviID;
					}
				}

				// True only when one row came back per element; a shorter result returns false
				// even though the rows that were inserted are already recorded in the batch.
				return (values != null && values.Length == elements.Length) ? true : false;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// IsIncludeSkippable is asked before the deletion, while the rows still exist; the flag
		/// later makes undo and redo raise IsSkippableChanged.
		/// </summary>
		public override bool RemoveTextElements(string[] ids, bool removeChildren)
		{
			this.SetBeforeIds();

			OperationItemPhrase itemPhrase = new OperationItemPhrase();
			itemPhrase.Operation = OperationItem.OperationEnum.Delete;
			itemPhrase.PhraseIdList.AddRange(ids);
			itemPhrase.IsIncludeSkippable = ((DBAccessEX)this.access).IsIncludeSkippable(ids);

			bool result = base.RemoveTextElements(ids, removeChildren);
			if (result)
			{
				operationItems.OperationItemList.Add(itemPhrase);
			}
			return result;
		}

		/// <summary>
		/// Single-id form of RemoveTextElements: the id goes into PhraseId, which
		/// UndoRemoveTextPhrase prefers over the list.
		/// </summary>
		public override bool RemoveTextElement(string id, bool removeChildren)
		{
			this.SetBeforeIds();

			OperationItemPhrase itemPhrase = new OperationItemPhrase();
			itemPhrase.Operation = OperationItem.OperationEnum.Delete;
			itemPhrase.PhraseId = id;
			itemPhrase.IsIncludeSkippable = ((DBAccessEX)this.access).IsIncludeSkippable( new string[] { id } );

			bool result = base.RemoveTextElement(id, removeChildren);
			if (result)
			{
				operationItems.OperationItemList.Add(itemPhrase);
			}
			return result;
		}

		/// <summary>
		/// NaviID is set to baseID and SyncID is read from the returned row before the null check,
		/// so the element is updated even when the insert fails.
		/// </summary>
		public override bool AddTextElement(string baseID, TextElement element)
		{
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				this.SetBeforeIds();

				List<string[]> colValList = new List<string[]>();
				colValList.Add(new string[] { "comment", element.Comment });
				colValList.Add(new string[] { "mark", element.Mark.ToString() });
				colValList.Add(new string[] { "textid", element.TextID });
				colValList.Add(new string[] { "textpath", System.IO.Path.GetFileName(element.Url) });
				colValList.Add(new string[] { "ttstype", element.TtsType.ToString() });
				colValList.Add(new string[] { "sapivoice", element.SapiVoice });

				object t = this.access.AddTextPhraseElement(baseID, colValList);

				element.NaviID = baseID;
				element.SyncID = this.access.GetAttribute(t, "phraseid");

				if (t != null)
				{
					OperationItemPhrase itemPhrase = new OperationItemPhrase();
					itemPhrase.Operation = OperationItem.OperationEnum.Add;
					itemPhrase.PhraseId = ((t_phrase)t).phraseid.ToString();
					operationItems.OperationItemList.Add(itemPhrase);
				}

				return (t == null) ? false : true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Same as the form that takes a base id, except that the element's ids are not written
		/// back.
		/// </summary>
		public override bool AddTextElement(TextElement element)
		{
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				this.SetBeforeIds();

				List<string[]> colValList = new List<string[]>();
				colValList.Add(new string[] { "comment", element.Comment });
				colValList.Add(new string[] { "mark", element.Mark.ToString() });
				colValList.Add(new string[] { "textid", element.TextID });
				colValList.Add(new string[] { "textpath", System.IO.Path.GetFileName(element.Url) });
				colValList.Add(new string[] { "ttstype", element.TtsType.ToString() });
				colValList.Add(new string[] { "sapivoice", element.SapiVoice });

				object t = this.access.AddTextPhraseElement( colValList);
				if (t != null)
				{
					OperationItemPhrase itemPhrase = new OperationItemPhrase();
					itemPhrase.Operation = OperationItem.OperationEnum.Add;
					itemPhrase.PhraseId = ((t_phrase)t).phraseid.ToString();
					operationItems.OperationItemList.Add(itemPhrase);
				}

				return (t == null) ? false : true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Undo replays base.MoveTextElement with the direction flipped and MoveCount 1;
		/// IsIncludeSkippable is read before the move.
		/// </summary>
		public override bool MoveTextElement(string id, bool up)
		{
			this.SetBeforeIds();

			OperationItemPhrase itemPhrase = new OperationItemPhrase();
			itemPhrase.Operation = OperationItem.OperationEnum.Move;
			itemPhrase.PhraseId = id;
			itemPhrase.PhraseMoveDirection = up;
			itemPhrase.MoveCount = 1;
			itemPhrase.IsIncludeSkippable = ((DBAccessEX)this.access).IsIncludeSkippable(new string[] { id });

			bool result = base.MoveTextElement(id, up);
			if (result)
			{
				operationItems.OperationItemList.Add(itemPhrase);
			}
			return result;
		}

		/// <summary>
		/// Undo of a move up by 2 calls base.MoveTextElement(id, false, 2); redo repeats the
		/// original direction and count.
		/// </summary>
		public override bool MoveTextElement(string id, bool up, int count)
		{
			this.SetBeforeIds();

			OperationItemPhrase itemPhrase = new OperationItemPhrase();
			itemPhrase.Operation = OperationItem.OperationEnum.Move;
			itemPhrase.PhraseId = id;
			itemPhrase.PhraseMoveDirection = up;
			itemPhrase.MoveCount = count;
			itemPhrase.IsIncludeSkippable = ((DBAccessEX)this.access).IsIncludeSkippable(new string[] { id });

			bool result = base.MoveTextElement(id, up, count);
			if (result)
			{
				operationItems.OperationItemList.Add(itemPhrase);
			}
			return result;
		}

		/// <summary>
		/// An enabled audio row is saved as an Update with its path, offset, length and sync type;
		/// otherwise an Insert keyed by the element's SyncID is recorded, which undo reverses by
		/// removing the audio.
		/// </summary>
		public override bool SetAudioElement(AudioElement element)
		{
			this.SetBeforeIds();

			OperationItemAudio itemAudio = new OperationItemAudio();

			OperationItemAudio.AudioList itemAudioList = new OperationItemAudio.AudioList();
			t_audio backupData = this.access.GetAudioPhraseElement(element.SyncID) as t_audio;
			if (backupData != null && backupData.enable)
			{
				itemAudio.Operation = OperationItem.OperationEnum.Update;
				itemAudioList.AudioPath = backupData.name;
				itemAudioList.PhraseId = backupData.audioid.ToString();
				itemAudioList.TimeOffset = backupData.offset;
				itemAudioList.Length = backupData.length;
				itemAudioList.SyncType = backupData.synctype;
			}
			else
			{
				itemAudio.Operation = OperationItem.OperationEnum.Insert;
				itemAudioList.PhraseId = element.SyncID;
			}
			itemAudio.List.Add(itemAudioList);

			bool result = base.SetAudioElement(element);
			if (result)
			{
				operationItems.OperationItemList.Add(itemAudio);
			}
			return result;
		}

		/// <summary>
		/// An empty or null array returns false before selection is captured. Old rows are fetched
		/// in one call and matched to each element by comparing audioid as a string with SyncID.
		/// </summary>
		public override bool SetAudioElements(AudioElement[] elements)
		{
			if (elements == null || elements.Length == 0)
			{
				return false;
			}

			this.SetBeforeIds();

			OperationItemAudio updateItemAudio = new OperationItemAudio();
			updateItemAudio.Operation = OperationItem.OperationEnum.Update;
			OperationItemAudio insertItemAudio = new OperationItemAudio();
			insertItemAudio.Operation = OperationItem.OperationEnum.Insert;

			string[] SyncIDs = Array.ConvertAll<AudioElement, string>(elements, value => value.SyncID);
			t_audio[] backupDatas = this.access.GetAudioPhraseElements(SyncIDs) as t_audio[];

			foreach (AudioElement element in elements)
			{
				OperationItemAudio.AudioList itemAudioList = new OperationItemAudio.AudioList();

				t_audio backupData = Array.Find<t_audio>(backupDatas, value =>value.audioid.ToString().Equals(element.SyncID));
				if (backupData != null && backupData.enable)
				{
					itemAudioList.AudioPath = backupData.name;
					itemAudioList.PhraseId = backupData.audioid.ToString();
					itemAudioList.TimeOffset = backupData.offset;
					itemAudioList.Length = backupData.length;
					itemAudioList.SyncType = backupData.synctype;
					updateItemAudio.List.Add(itemAudioList);
				}
				else
				{
					itemAudioList.PhraseId = element.SyncID;
					insertItemAudio.List.Add(itemAudioList);
				}
			}

			// On success, the Update record is added before the Insert record, so undo, which
			// walks backwards, handles the inserted audio first.
			bool result = base.SetAudioElements(elements);
			if (result)
			{
				if (0 < updateItemAudio.List.Count)
				{
					operationItems.OperationItemList.Add(updateItemAudio);
				}
				if (0 < insertItemAudio.List.Count)
				{
					operationItems.OperationItemList.Add(insertItemAudio);
				}
			}
			return result;
		}

		/// <summary>
		/// Records the audio of every deleted element so it can be restored, plus the joined
		/// element's previous state: an Update if it already had enabled audio, otherwise an
		/// Insert.
		/// </summary>
		public override bool JoinAudioElement(AudioElement joinElem, AudioElement[] deleteElem)
		{
			this.SetBeforeIds();

			OperationItemAudio itemDeleteAudio = new OperationItemAudio();
			itemDeleteAudio.Operation = OperationItem.OperationEnum.Delete;

			OperationItemAudio itemUpdateAudio = new OperationItemAudio();
			itemUpdateAudio.Operation = OperationItem.OperationEnum.Update;

			OperationItemAudio itemInsertAudio = new OperationItemAudio();
			itemInsertAudio.Operation = OperationItem.OperationEnum.Insert;

			foreach (AudioElement elem in deleteElem)
			{
				OperationItemAudio.AudioList itemAudioList = new OperationItemAudio.AudioList();

				t_audio backupData = this.access.GetAudioPhraseElement(elem.SyncID) as t_audio;
				if (backupData != null && backupData.enable)
				{
					itemAudioList.AudioPath = backupData.name;
					itemAudioList.PhraseId = backupData.audioid.ToString();
					itemAudioList.TimeOffset = backupData.offset;
					itemAudioList.Length = backupData.length;
					itemDeleteAudio.List.Add(itemAudioList);
				}
			}

			{
				t_audio backupData = this.access.GetAudioPhraseElement(joinElem.SyncID) as t_audio;
				if (backupData != null && backupData.enable)
				{
					// The joined element is recorded only when at least one deleted element had
					// enabled audio.
					if (0 != itemDeleteAudio.List.Count)
					{
						OperationItemAudio.AudioList itemAudioList = new OperationItemAudio.AudioList();
						itemAudioList.AudioPath = backupData.name;
						itemAudioList.PhraseId = backupData.audioid.ToString();
						itemAudioList.TimeOffset = backupData.offset;
						itemAudioList.Length = backupData.length;
						itemUpdateAudio.List.Add(itemAudioList);
					}
				}
				else
				{
					if (0 != itemDeleteAudio.List.Count)
					{
						OperationItemAudio.AudioList itemAudioList = new OperationItemAudio.AudioList();
						itemAudioList.PhraseId = joinElem.SyncID;
						itemInsertAudio.List.Add(itemAudioList);
					}
				}
			}

			// The Delete, Update and Insert records are added in that order, so undo reverts the
			// joined element first and then restores the deleted audio.
			bool result = base.JoinAudioElement(joinElem, deleteElem);
			if (result)
			{
				if (0 < itemDeleteAudio.List.Count)
				{
					operationItems.OperationItemList.Add(itemDeleteAudio);
				}
				if (0 < itemUpdateAudio.List.Count)
				{
					operationItems.OperationItemList.Add(itemUpdateAudio);
				}
				if (0 < itemInsertAudio.List.Count)
				{
					operationItems.OperationItemList.Add(itemInsertAudio);
				}
			}
			return result;
		}

		/// <summary>
		/// Only enabled audio is recorded; if none exists, the removal can succeed without adding a
		/// record.
		/// </summary>
		public override bool RemoveAudioElement(string id)
		{
			this.SetBeforeIds();

			OperationItemAudio itemDeleteAudio = new OperationItemAudio();
			itemDeleteAudio.Operation = OperationItem.OperationEnum.Delete;

			OperationItemAudio.AudioList itemAudioList = new OperationItemAudio.AudioList();
			t_audio backupData = this.access.GetAudioPhraseElement(id) as t_audio;
			if (backupData != null && backupData.enable)
			{
				itemAudioList.AudioPath = backupData.name;
				itemAudioList.PhraseId = backupData.audioid.ToString();
				itemAudioList.TimeOffset = backupData.offset;
				itemAudioList.Length = backupData.length;
				itemAudioList.SyncType = backupData.synctype;
				itemDeleteAudio.List.Add(itemAudioList);
			}

			bool result = base.RemoveAudioElement(id);
			if (result)
			{
				if (0 < itemDeleteAudio.List.Count)
				{
					operationItems.OperationItemList.Add(itemDeleteAudio);
				}
			}
			return result;
		}

		/// <summary>
		/// An empty or null id array returns false; the existing rows are fetched in one call
		/// before the removal, since they cannot be read afterwards.
		/// </summary>
		public override bool RemoveAudioElements(string[] ids)
		{
			if (ids == null || ids.Length == 0)
			{
				return false;
			}

			this.SetBeforeIds();

			OperationItemAudio itemDeleteAudio = new OperationItemAudio();
			itemDeleteAudio.Operation = OperationItem.OperationEnum.Delete;

			t_audio[] backupDatas = this.access.GetAudioPhraseElements(ids) as t_audio[];
			foreach (t_audio backupData in backupDatas)
			{
				OperationItemAudio.AudioList itemAudioList = new OperationItemAudio.AudioList();

				if (backupData != null && backupData.enable)
				{
					itemAudioList.AudioPath = backupData.name;
					itemAudioList.PhraseId = backupData.audioid.ToString();
					itemAudioList.TimeOffset = backupData.offset;
					itemAudioList.Length = backupData.length;
					itemAudioList.SyncType = backupData.synctype;
					itemDeleteAudio.List.Add(itemAudioList);
				}
			}

			bool result = base.RemoveAudioElements(ids);
			if (result)
			{
				if (0 < itemDeleteAudio.List.Count)
				{
					operationItems.OperationItemList.Add(itemDeleteAudio);
				}
			}
			return result;
		}
		#endregion

		#region Undoスタック操作
		/// <summary>
		/// すべてのスタックをクリア
		/// </summary>
		public virtual void Clear()
		{
			// Empties both stacks; the pending batch is left as it is.
			this.ClearRedoStack();
			this.ClearUndoStack();
		}

		/// <summary>
		/// Undoスタックをクリア
		/// </summary>
		public virtual void ClearUndoStack()
		{
			// Items that implement IDisposable are disposed before the stack is emptied.
			foreach (OperationItems itemList in undoStack)
			{
				OperationItemDispose(itemList);
			}
			undoStack.Clear();
		}

		/// <summary>
		/// Redoスタックをクリア
		/// </summary>
		public virtual void ClearRedoStack()
		{
			foreach (OperationItems itemList in redoStack)
			{
				OperationItemDispose(itemList);
			}
			redoStack.Clear();
		}

		/// <summary>
		/// 操作前のIDをセットする
		/// </summary>
		public virtual void SetBeforeIds()
		{
			// Selection is captured only while BeforeSelectedPhraseID is empty, so the before ids
			// reflect the selection ahead of the first edit in the batch. If a handler leaves slot
			// 1 empty, the next edit asks again.
			if (operationItems != null
				&& SelectedIdEvent != null
				&& string.IsNullOrEmpty(operationItems.BeforeSelectedPhraseID))
			{
				string[] ids = new string[3];
				SelectedIdEvent(this, new SimpleEventArgs<string[]>(ids));
				operationItems.BeforeSelectedSectionID = ids[0];
				operationItems.BeforeSelectedPhraseID = ids[1];
			}
		}

		/// <summary>
		/// コミット
		/// </summary>
		public virtual void Commit()
		{
			// An empty batch is ignored, so the redo stack survives a commit with no edits in it.
			if (0 < operationItems.OperationItemList.Count)
			{
				string[] ids = new string[3];
				if (SelectedIdEvent != null)
				{
					// The selection after the edits is stored with the batch; the before ids were
					// captured by SetBeforeIds.
					SelectedIdEvent(this, new SimpleEventArgs<string[]>(ids));
					operationItems.AfterSelectedSectionID = ids[0];
					operationItems.AfterSelectedPhraseID = ids[1];
				}

				PushUndoStack(operationItems);

				// The committed batch now belongs to the undo stack, so later edits start a new
				// object instead of modifying it.
				operationItems = new OperationItems();

				// A new committed edit invalidates the undone history, so the redo stack is
				// emptied and its items disposed.
				ClearRedoStack();
			}
		}

		/// <summary>
		/// Redo
		/// </summary>
		public virtual Boolean Redo()
		{
			return RunRedo();
		}

		/// <summary>
		/// Undo
		/// </summary>
		public virtual Boolean Undo()
		{
			return RunUndo();
		}

		/// <summary>
		/// コミットスタックをクリア
		/// </summary>
		public virtual Boolean RemoveUndoStack()
		{
			// Drops the pending records without disposing them; the batch object and any captured
			// before ids are kept. It always returns true.
			this.operationItems.OperationItemList.Clear();
			return true;
		}

		/// <summary>
		/// Undoスタック追加
		/// </summary>
		/// <param name="item">OperationItem</param>
		public virtual Boolean AddUndoStack(OperationItem item)
		{
			// Lets callers add records that none of the edit overrides here create, such as text,
			// HTML or file items; they are added unconditionally and become part of the next
			// Commit.
			this.operationItems.OperationItemList.Add(item);
			return true;
		}
		#endregion

		#region Undo/Redo処理
		/// <summary>
		/// UndoStackに新しいUndoオブジェクトを追加する
		/// </summary>
		/// <param name="item">Undoオブジェクト</param>
		protected void PushUndoStack(OperationItems item)
		{
			// With MaxSize 0 the batch is dropped and history stays empty.
			if (MaxSize == 0 )
			{
				return;
			}

			// A negative MaxSize means no limit. With MaxSize 3 and three batches stored, the
			// oldest at index 0 is disposed and removed, and the new one is appended, so the count
			// stays at 3.
			if (undoStack.Count < MaxSize
				|| MaxSize < 0)
			{
				undoStack.Add(item);
			}
			else
			{
				OperationItemDispose(undoStack[0]);
				undoStack.RemoveAt(0);
				undoStack.Add(item);
			}
		}

		/// <summary>
		/// UndoStackの一番上のUndoオブジェクトを返す
		/// </summary>
		/// <returns>Undoオブジェクト</returns>
		protected OperationItems PopUndoStack()
		{
			// The top is the last list element, so popping removes from the end.
			if (0 < undoStack.Count)
			{
				int idx = undoStack.Count - 1;
				OperationItems item = undoStack[idx];
				undoStack.RemoveAt(idx);
				return item;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// RedoStackに新規Undoオブジェクトを追加
		/// </summary>
		/// <param name="item">Undoオブジェクト</param>
		protected void PushRedoStack(OperationItems item)
		{
			// Unlike PushUndoStack, there is no size limit here.
			redoStack.Add(item);
		}

		/// <summary>
		/// RedoStackの一番上のUndoオブジェクトを返す
		/// </summary>
		/// <returns>Undoオブジェクト</returns>
		protected OperationItems PopRedoStack()
		{
			if (0 < redoStack.Count)
			{
				int idx = redoStack.Count - 1;
				OperationItems item = redoStack[idx];
				redoStack.RemoveAt(idx);
				return item;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Undo実行
		/// </summary>
		protected Boolean RunUndo()
		{
			// The change flags and ChangeInfo/ChangeHtml are cleared first, so after the call they
			// describe only this undo, and stay false if nothing could be undone.
			this.ResetUpdateFlags();

			if (undoStack.Count <= 0)
			{
				return false;
			}

			// The batch leaves the undo stack before replay; if any item fails, it is pushed onto
			// neither stack.
			OperationItems itemList = this.PopUndoStack();
			if (itemList == null || 1 > itemList.OperationItemList.Count)
			{
				return false;
			}

			bool result = true;
			// ChangeFiles is emptied only here, after the empty-stack checks, so it then holds
			// only the file items of this run.
			this.changeFiles.Clear();

			// Items are undone newest first. For a batch [Insert phrase P, Update P], the update
			// is reverted before P is removed.
			for( int  i = itemList.OperationItemList.Count-1; 0<=i; --i)
			{
				OperationItem item = itemList.OperationItemList[i];

				// Phrase
				if( item is OperationItemPhrase)
				{
					OperationItemPhrase itemPhrase = item as OperationItemPhrase;
					switch (itemPhrase.Operation)
					{
						case OperationItem.OperationEnum.Delete: { result = this.UndoRemoveTextPhrase(itemPhrase); break; }
						case OperationItem.OperationEnum.Insert:
						// An inserted or added phrase is undone by removing it with its children.
						case OperationItem.OperationEnum.Add: { result = this.RedoRemoveTextPhrase(itemPhrase); break; }
						case OperationItem.OperationEnum.Update: { result = this.UndoUpdateTextPhrase(ref itemPhrase); break; }
						// Calls the base move, not this class's override, so undoing the move adds
						// no new record to the pending batch.
						case OperationItem.OperationEnum.Move: { result = base.MoveTextElement(itemPhrase.PhraseId, !itemPhrase.PhraseMoveDirection, itemPhrase.MoveCount); break; }
						default: { result = false; break; }
					}
					if (itemPhrase.IsIncludeSkippable)
					{
						this.IsSkippableChanged = true;
					}
					this.IsPhraseChanged = true;
				}

				// Section
				if (item is OperationItemSection)
				{
					OperationItemSection itemSection = item as OperationItemSection;
					switch (itemSection.SectionOperation)
					{
						// A divide is undone by joining the two recorded ids; a join is undone by
						// the access layer's UndoJoinSectionElement.
						case OperationItemSection.SectionOperationEnum.Divid: { result = this.UndoDividSection(itemSection); break; }
						case OperationItemSection.SectionOperationEnum.Join: { result = this.UndoJoinSection(itemSection); break; }
						case OperationItemSection.SectionOperationEnum.Setting: { result = this.UndoUpdateSection(ref itemSection); break; }
						case OperationItemSection.SectionOperationEnum.Move: { result = base.MoveSectionElement(itemSection.SectionId, !itemSection.SectionMoveDirection, itemSection.MoveCount); break; }
						case OperationItemSection.SectionOperationEnum.Remove: { result = this.UndoRemoveSection(itemSection); break; }
						case OperationItemSection.SectionOperationEnum.Insert:
						// Inserted or added sections are undone by removing them by id.
						case OperationItemSection.SectionOperationEnum.Add: { result = this.RedoRemoveSection(itemSection); break; }
						default: { result = false; break; }
					}
					if (itemSection.IsIncludeSkippable)
					{
						this.IsSkippableChanged = true;
					}
					this.IsSectionChanged = true;
				}

				// Skippable
				if( item is OperationItemSkippable)
				{
					OperationItemSkippable itemSkippable = item as OperationItemSkippable;
					switch (itemSkippable.Operation)
					{
						case OperationItem.OperationEnum.Delete: { result = this.UndoRemoveSkippable(itemSkippable.PhraseId); this.IsPhraseChanged = true; break; }
						// A skippable Insert is undone by removing the skippable; an Add is undone
						// by removing the id as a text element with its children.
						case OperationItem.OperationEnum.Insert: { result = base.RemoveSkippableElement(itemSkippable.PhraseId); this.IsPhraseChanged = true; break; }
						case OperationItem.OperationEnum.Update: { result = this.UndoUpdateSkippable(ref itemSkippable); break; }
						case OperationItem.OperationEnum.Add: { result = base.RemoveTextElement(itemSkippable.PhraseId, true); this.IsPhraseChanged = true; break; }
						default: { result = false; break; }
					}
					this.IsSkippableChanged = true;
				}

				// Block
				if (item is OperationItemBlock)
				{
					OperationItemBlock itemBlock = item as OperationItemBlock;
					switch( itemBlock.Operation)
					{
						// This switch has no default, so an operation other than Delete or Add
						// leaves result unchanged from the previous item.
						case OperationItem.OperationEnum.Delete: { result = base.SetBlockElement(itemBlock.PhraseId); break; }
						case OperationItem.OperationEnum.Add: { result = base.RemoveBlockElement(itemBlock.PhraseId); break; }
					}
					this.IsPhraseChanged = true;
				}

				// Audio
				if( item is OperationItemAudio)
				{
					OperationItemAudio itemAudio = item as OperationItemAudio;
					switch (itemAudio.Operation)
					{
						// Each audio case also raises IsPhraseChanged, because the audio is
						// attached to phrases.
						case OperationItem.OperationEnum.Delete: { result = this.UndoRemoveAudio(itemAudio); this.IsPhraseChanged = true; break; }
						case OperationItem.OperationEnum.Update: { result = this.UndoUpdateAudio(itemAudio); this.IsPhraseChanged = true; break; }
						case OperationItem.OperationEnum.Insert: { result = this.UndoInsertAudio(itemAudio); this.IsPhraseChanged = true; break; }
						default: { result = false; break; }
					}
					this.IsAudioChanged = true;
				}

				// Text
				if (item is OperationItemText)
				{
					// Text and HTML items are only handed to the caller through ChangeInfo and
					// ChangeHtml; when a batch holds several, the last one processed, the lowest
					// index, is the one left there.
					result = this.UndoRedoUpdateText(item as OperationItemText, true);
					this.IsDocumentChanged = true;
				}

				// Html
				if (item is OperationItemHtml)
				{
					result = this.UndoRedoUpdateHtml(item as OperationItemHtml, true);
					this.IsHtmlChanged = true;
				}

				// File
				if (item is OperationItemFile)
				{
					OperationItemFile itemFile = item as OperationItemFile;
					switch (itemFile.Operation)
					{
						// An Update file item is the record made by JoinFiles and is undone by
						// splitting the files; any other file item is collected into ChangeFiles
						// for the caller.
						case OperationItem.OperationEnum.Update:  { result = this.UndoRedoDBJoinSplitFiles(itemFile, false); break; }
						default: { result = this.UndoRedoUpdateFile(itemFile, true); break; }
					}
					this.IsFileChanged = true;
				}

				// Replay stops at the first failure; items already undone in this batch stay
				// undone.
				if (result == false)
				{
					break;
				}
			}

			if (result)
			{
				// A batch of two or more items made only of HTML items, or only of audio items, is
				// reversed before it moves to redo. For such a batch [A, B, C], undo runs C, B, A,
				// the stored order becomes [C, B, A], and redo's backward loop then runs A, B, C,
				// the original order.
				if (1 < itemList.OperationItemList.Count)
				{
					bool isHtml = true;
					foreach (OperationItem item in itemList.OperationItemList)
					{
						if (item is OperationItemHtml == false)
						{
							isHtml = false;
							break;
						}
					}

					if (isHtml == false)
					{
						// 全てのコマンドがオーディオならユーザーの操作コマンド
						int nAudio = 0;
						foreach (OperationItem item in itemList.OperationItemList)
						{
							if (item is OperationItemAudio)
							{
								++nAudio;
							}
						}
						if (nAudio == itemList.OperationItemList.Count)
						{
							isHtml = true;
						}
					}

					if (isHtml)
					{
						itemList.OperationItemList.Reverse();
					}
				}


				// The batch keeps the Redo values filled in during this run, which the redo
				// helpers read.
				this.PushRedoStack(itemList);
			}
			return result;
		}

		/// <summary>
		/// TextPhrase情報の追加処理
		/// </summary>
		protected Boolean UndoRemoveTextPhrase(OperationItem backupData)
		{
			// Takes the base OperationItem type so that redo of a skippable Add can reuse it. A
			// single PhraseId is preferred; otherwise a phrase item's PhraseIdList is restored;
			// anything else returns false.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				if (!string.IsNullOrEmpty(backupData.PhraseId))
				{
					return ((DBAccessEX)this.access).UndoRemoveTextPhraseElement(backupData.PhraseId);
				}
				else if(backupData is OperationItemPhrase)
				{
					OperationItemPhrase item = (OperationItemPhrase)backupData;
					return ((DBAccessEX)this.access).UndoRemoveTextPhraseElements( item.PhraseIdList.ToArray());
				}
				return false;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// TextPhrase情報の更新処理
		/// </summary>
		protected Boolean UndoUpdateTextPhrase(ref OperationItemPhrase backupData)
		{
			// Before writing the saved values back, this copies the phrase's current values into
			// the Redo fields, mutating the recorded item, so RedoUpdateTextPhrase can reapply the
			// edit.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				// The batch branch is chosen by the shape SetTextElements builds: empty parent
				// PhraseId and a non-empty child list.
				if (string.IsNullOrEmpty(backupData.PhraseId) == true
					&& 0 < backupData.PhraseList.Count)
				{
					string[] phraseIds = Array.ConvertAll<OperationItemPhrase, string>(backupData.PhraseList.ToArray(), value => value.PhraseId);
					List<List<string[]>> colValLists = new List<List<string[]>>();

					// All phrases are fetched in one call and matched by id string; a missing one
					// returns false before anything is written.
					t_phrase[] phrases = this.access.GetPhraseElementsByPhraseId(phraseIds) as t_phrase[];
					foreach (OperationItemPhrase backup in backupData.PhraseList)
					{
						t_phrase phrase = Array.Find<t_phrase>(phrases, value => value.phraseid.ToString().Equals(backup.PhraseId));
						if (phrase != null)
						{
							// The stored comment holds both parts, so the comment and voice parts
							// are split apart again with GetComment and GetSapiVoice.
							backup.RedoComment = this.GetComment(phrase.comment);
							backup.RedoMark = phrase.mark;
							backup.RedoTextId = phrase.textid;
							backup.RedoTtsType = phrase.tts.Value;
							backup.RedoSapiVoice = this.GetSapiVoice(phrase.comment);

							List<string[]> colValList = new List<string[]>();
							colValList.Add(new string[] { "comment", backup.Comment });
							colValList.Add(new string[] { "mark", backup.Mark.ToString() });
							colValList.Add(new string[] { "textpath", backup.TextPath });
							colValList.Add(new string[] { "textid", backup.TextId });
							colValList.Add(new string[] { "ttstype", backup.TtsType.ToString() });
							colValList.Add(new string[] { "sapivoice", backup.SapiVoice });

							colValLists.Add(colValList);
						}
						else
						{
							return false;
						}
					}
					// Ids and column lists are built in the same order from PhraseList, so the
					// access layer can pair them by position.
					return this.access.SetTextPhraseElements(phraseIds.ToList<string>(), colValLists);
				}
				else
				{
					t_phrase phrase = this.access.GetPhraseElement(backupData.PhraseId) as t_phrase;

					backupData.RedoComment = this.GetComment(phrase.comment);
					backupData.RedoMark = phrase.mark;
					backupData.RedoTextId = phrase.textid;
					backupData.RedoTtsType = phrase.tts.Value;
					backupData.RedoSapiVoice = this.GetSapiVoice(phrase.comment);

					List<string[]> colValList = new List<string[]>();
					colValList.Add(new string[] { "comment", backupData.Comment });
					colValList.Add(new string[] { "mark", backupData.Mark.ToString() });
					colValList.Add(new string[] { "textpath", backupData.TextPath });
					colValList.Add(new string[] { "textid", backupData.TextId });
					colValList.Add(new string[] { "ttstype", backupData.TtsType.ToString() });
					colValList.Add(new string[] { "sapivoice", backupData.SapiVoice });
					return this.access.SetTextPhraseElement(backupData.PhraseId, colValList);
				}
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Divid時の戻り処理（Joinを呼び出し)
		/// </summary>
		protected Boolean UndoDividSection(OperationItemSection itemSection)
		{
			// Used to undo a divide and to redo a join: it joins the recorded ids through the
			// access layer directly, so no new record is added.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				string[] ids = Array.ConvertAll<OperationItemSection.SectionInfo, string>(
					itemSection.SectionInfoList.ToArray(),
					section => section.SectionId
					);

				return this.access.JoinSectionElement(ids);
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Joinの戻り処理
		/// </summary>
		protected Boolean UndoJoinSection(OperationItemSection itemSection)
		{
			// Used to undo a join and to redo a divide, passing the recorded ids to
			// DBAccessEX.UndoJoinSectionElement.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				string[] ids = Array.ConvertAll<OperationItemSection.SectionInfo, string>(
					itemSection.SectionInfoList.ToArray(),
					section => section.SectionId
					);

				return ((DBAccessEX)this.access).UndoJoinSectionElement( ids);
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Section更新の戻り処理
		/// </summary>
		protected Boolean UndoUpdateSection(ref OperationItemSection backupData)
		{
			// Copies the section's current level, caption, comment and vertical writing into the
			// Redo fields, then writes back the saved values, including verticalwrite through the
			// section's own setter.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				t_section section = (t_section)this.access.GetSectionElement(backupData.SectionId);

				backupData.RedoLevel = section.level;
				backupData.RedoCaption = section.caption;
				backupData.RedoComment = section.comment;
				backupData.RedoVerticalWrite = section.t_phrase.t_file.verticalwrite;

				List<string[]> colValList = new List<string[]>();
				colValList.Add(new string[] { "level", backupData.Level.ToString() });
				colValList.Add(new string[] { "caption", backupData.Caption });
				colValList.Add(new string[] { "comment", backupData.Comment });
				colValList.Add(new string[] { "verticalwrite", backupData.VerticalWrite.ToString() });

				return this.access.SetSectionElement(backupData.SectionId, colValList);
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Section削除の戻り処理
		/// </summary>
		protected Boolean UndoRemoveSection(OperationItemSection itemSection)
		{
			// A single SectionId is preferred over SectionIdList. Phrase ids are passed when
			// removal recorded them. Redo of an Insert or Add also comes here, with no phrase
			// list.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				string[] ids = (!string.IsNullOrEmpty(itemSection.SectionId))
					? new string[] { itemSection.SectionId }
					: itemSection.SectionIdList.ToArray();

				if (0 < itemSection.PhraseIdList.Count)
				{
					return ((DBAccessEX)this.access).UndoRemoveSectionElements(ids, itemSection.PhraseIdList.ToArray());
				}
				else
				{
					return ((DBAccessEX)this.access).UndoRemoveSectionElements(ids);
				}
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Skippable情報の削除処理
		/// </summary>
		protected Boolean UndoRemoveSkippable(string id)
		{
			// Serves both undo of a skippable Delete and redo of a skippable Insert, calling the
			// access layer directly.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				return ((DBAccessEX)this.access).UndoRemoveSkippableElement(id);
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Skippable情報の更新処理
		/// </summary>
		protected Boolean UndoUpdateSkippable(ref OperationItemSkippable backupData)
		{
			// Saves the current type, value and auto flag into the Redo fields before restoring
			// the old ones; the auto flag is written under the autopage column.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				t_skippable backup = this.access.GetSkippableElement(backupData.PhraseId) as t_skippable;
				backupData.RedoType = backup.type;
				backupData.RedoValue = backup.value;
				backupData.RedoAuto = backup.auto;

				List<string[]> colValList = new List<string[]>();
				colValList.Add(new string[] { "type", backupData.Type });
				colValList.Add(new string[] { "value", backupData.Value });
				colValList.Add(new string[] { "autopage", backupData.Auto.ToString() });
				return this.access.SetSkippableElement(backupData.PhraseId, colValList);
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// 文章情報の更新処理
		/// </summary>
		protected Boolean UndoRedoUpdateText(OperationItemText backupData, Boolean isUndo)
		{
			// Performs no database write; it only publishes the item through ChangeInfo for the
			// caller to apply, and refuses on a backup project.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				this.ChangeInfo = backupData;
				return true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// HTML情報の更新処理
		/// </summary>
		protected Boolean UndoRedoUpdateHtml(OperationItemHtml backupData, Boolean isUndo)
		{
			// Like UndoRedoUpdateText, this only publishes the item, here through ChangeHtml.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				this.ChangeHtml = backupData;
				return true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// File情報の更新処理
		/// </summary>
		protected Boolean UndoRedoUpdateFile(OperationItemFile backupData, Boolean isUndo)
		{
			// Appends to ChangeFiles, which RunUndo and RunRedo emptied before their loops, so
			// several file items of one batch accumulate.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				this.changeFiles.Add(backupData);
				return true;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// オーディオ情報の削除処理
		/// </summary>
		protected Boolean UndoRemoveAudio(OperationItemAudio backupData)
		{
			// Restoring takes two steps: the access layer brings the removed audio rows back, then
			// the saved path, offset, length and sync type are written over them; if the first
			// step fails, nothing is written.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				string[] ids = Array.ConvertAll<OperationItemAudio.AudioList, string>(
					backupData.List.ToArray(),
					delegate(OperationItemAudio.AudioList value)
					{
						return value.PhraseId;
					});
				if (((DBAccessEX)this.access).UndoRemoveAudioElements(ids))
				{
					List<List<string[]>> colValLists = new List<List<string[]>>();
					foreach (OperationItemAudio.AudioList list in backupData.List)
					{
						List<string[]> colValList = new List<string[]>();
						colValList.Add(new string[] { "audiopath", list.AudioPath });
						colValList.Add(new string[] { "timeoffset", list.TimeOffset.ToString() });
						colValList.Add(new string[] { "length", list.Length.ToString() });
						colValList.Add(new string[] { "synctype", list.SyncType.ToString() });
						colValLists.Add(colValList);
					}
					// ids and colValLists both follow the order of backupData.List, so each id
					// pairs with its saved values by position.
					return this.access.SetAudioPhraseElements(ids.ToList<string>(), colValLists);
				}
				return false;
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// オーディオ情報のInsert処理
		/// </summary>
		protected Boolean UndoInsertAudio(OperationItemAudio backupData)
		{
			// Undo of recorded inserted audio: the current values are saved into the Redo fields
			// for RedoInsertAudio, then the rows are removed; a missing row returns false before
			// anything is removed.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				string[] ids = Array.ConvertAll<OperationItemAudio.AudioList, string>(
					backupData.List.ToArray(),
					delegate(OperationItemAudio.AudioList value)
					{
						return value.PhraseId;
					});

				t_audio[] results = this.access.GetAudioPhraseElements(ids) as t_audio[];
				foreach (OperationItemAudio.AudioList backup in backupData.List)
				{
					t_audio result = Array.Find<t_audio>(results, value => value.audioid.ToString().Equals(backup.PhraseId));
					if (result != null)
					{
						backup.RedoAudioPath = result.name;
						backup.RedoTimeOffset = result.offset;
						backup.RedoLength = result.length;
						backup.RedoSyncType = result.synctype;
					}
					else
					{
						return false;
					}
				}
				return this.access.RemoveAudioPhraseElements(ids);
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// オーディオ情報の更新処理
		/// </summary>
		protected Boolean UndoUpdateAudio(OperationItemAudio backupData)
		{
			// Saves each row's current values into the Redo fields and writes the recorded old
			// values back in one call; any missing row returns false before the write.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				string[] ids = Array.ConvertAll<OperationItemAudio.AudioList, string>(
					backupData.List.ToArray(),
					delegate(OperationItemAudio.AudioList value)
					{
						return value.PhraseId;
					});

				List<List<string[]>> colValLists = new List<List<string[]>>();
				t_audio[] results = this.access.GetAudioPhraseElements(ids) as t_audio[];
				foreach (OperationItemAudio.AudioList backup in backupData.List)
				{
					t_audio result = Array.Find<t_audio>(results, value => value.audioid.ToString().Equals(backup.PhraseId));
					if (result != null)
					{
						backup.RedoAudioPath = result.name;
						backup.RedoTimeOffset = result.offset;
						backup.RedoLength = result.length;
						backup.RedoSyncType = result.synctype;

						List<string[]> colValList = new List<string[]>();
						colValList.Add(new string[] { "audiopath", backup.AudioPath });
						colValList.Add(new string[] { "timeoffset", backup.TimeOffset.ToString() });
						colValList.Add(new string[] { "length", backup.Length.ToString() });
						colValList.Add(new string[] { "synctype", backup.SyncType.ToString() });
						colValLists.Add(colValList);
					}
					else
					{
						return false;
					}
				}
				return this.access.SetAudioPhraseElements(ids.ToList<string>(), colValLists);
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// isJoin true repeats the recorded join, used by redo; false calls SpilitFiles with the
		/// same arrays, used by undo. The arrays come back from the keys JoinFiles stored.
		/// </summary>
		protected Boolean UndoRedoDBJoinSplitFiles(OperationItemFile itemFile, Boolean isJoin)
		{
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				if (isJoin)
				{
					return ((DBAccessEX)this.access).JoinFiles(
						(string[])itemFile.GetData("ids"),
						(string[])itemFile.GetData("files"),
						(bool[])itemFile.GetData("isVerticalWrites"));
				}
				else
				{
					return ((DBAccessEX)this.access).SpilitFiles(
						(string[])itemFile.GetData("ids"),
						(string[])itemFile.GetData("files"),
						(bool[])itemFile.GetData("isVerticalWrites"));
				}
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Redo実行
		/// </summary>
		protected Boolean RunRedo()
		{
			// Mirrors RunUndo: flags reset, batch popped, items replayed from last to first, and
			// the batch pushed back onto the undo stack only if every item succeeds.
			this.ResetUpdateFlags();

			if (redoStack.Count <= 0)
			{
				return false;
			}

			OperationItems itemList = this.PopRedoStack();
			if (itemList == null || 1 > itemList.OperationItemList.Count)
			{
				return false;
			}

			bool result = true;
			this.changeFiles.Clear();

			// For the HTML-only or audio-only batches reversed by RunUndo, this backward loop runs
			// in the original edit order; other batches are replayed newest first here as well.
			for (int i = itemList.OperationItemList.Count - 1; 0 <= i; --i)
			{
				OperationItem item = itemList.OperationItemList[i];

				// Phrase
				if (item is OperationItemPhrase)
				{
					OperationItemPhrase itemPhrase = item as OperationItemPhrase;
					switch (itemPhrase.Operation)
					{
						// A deletion is redone by removing again; an insert or add is redone by
						// restoring the rows undo removed.
						case OperationItem.OperationEnum.Delete: { result = this.RedoRemoveTextPhrase(itemPhrase); break; }
						case OperationItem.OperationEnum.Insert:
						case OperationItem.OperationEnum.Add: { result = this.UndoRemoveTextPhrase(itemPhrase); break; }
						case OperationItem.OperationEnum.Update: { result = this.RedoUpdateTextPhrase(itemPhrase); break; }
						// Calls the base move with the recorded direction and count, so redoing it
						// adds nothing to the pending batch.
						case OperationItem.OperationEnum.Move: { result = base.MoveTextElement(itemPhrase.PhraseId, itemPhrase.PhraseMoveDirection, itemPhrase.MoveCount); break; }
					}
					if (itemPhrase.IsIncludeSkippable)
					{
						this.IsSkippableChanged = true;
					}
					this.IsPhraseChanged = true;
				}

				// Section
				if (item is OperationItemSection)
				{
					OperationItemSection itemSection = item as OperationItemSection;
					switch (itemSection.SectionOperation)
					{
						// A divide is redone through UndoJoinSection and a join through
						// UndoDividSection, the reverse of the pairing RunUndo uses.
						case OperationItemSection.SectionOperationEnum.Divid: { result = this.UndoJoinSection(itemSection); break; }
						case OperationItemSection.SectionOperationEnum.Join: { result = this.UndoDividSection(itemSection); break; }
						case OperationItemSection.SectionOperationEnum.Setting: { result = this.RedoUpdateSection(itemSection); break; }
						case OperationItemSection.SectionOperationEnum.Move: { result = base.MoveSectionElement(itemSection.SectionId, itemSection.SectionMoveDirection, itemSection.MoveCount); break; }
						case OperationItemSection.SectionOperationEnum.Remove: { result = this.RedoRemoveSection(itemSection); break; }
						case OperationItemSection.SectionOperationEnum.Insert:
						case OperationItemSection.SectionOperationEnum.Add: { result = this.UndoRemoveSection(itemSection); break; }
					}
					if (itemSection.IsIncludeSkippable)
					{
						this.IsSkippableChanged = true;
					}
					this.IsSectionChanged = true;
				}

				// Skippable
				if (item is OperationItemSkippable)
				{
					OperationItemSkippable itemSkippable = item as OperationItemSkippable;
					switch (itemSkippable.Operation)
					{
						case OperationItem.OperationEnum.Delete: { result = base.RemoveSkippableElement(itemSkippable.PhraseId); this.IsPhraseChanged = true; break; }
						case OperationItem.OperationEnum.Insert: { result = this.UndoRemoveSkippable(itemSkippable.PhraseId); this.IsPhraseChanged = true; break; }
						case OperationItem.OperationEnum.Update: { result = this.RedoUpdateSkippable(itemSkippable); break; }
						// Restores the skippable that undo removed as a text element, through the
						// phrase restore.
						case OperationItem.OperationEnum.Add: { result = this.UndoRemoveTextPhrase(itemSkippable); this.IsPhraseChanged = true; break; }
					}
					this.IsSkippableChanged = true;
				}

				// Block
				if (item is OperationItemBlock)
				{
					OperationItemBlock itemBlock = item as OperationItemBlock;
					switch (itemBlock.Operation)
					{
						case OperationItem.OperationEnum.Delete: 
							{
								// Block operations are redone through the access layer's undo
								// counterparts, bypassing the base overrides.
								result = ((DBAccessEX)this.access).UndoRemoveBlockElement(itemBlock.PhraseId); 
								break; 
							}
						case OperationItem.OperationEnum.Add: {
							result = ((DBAccessEX)this.access).UndoSetBlockElement(itemBlock.PhraseId); 
							break; 
							}
					}
					this.IsPhraseChanged = true;
				}

				// Audio
				if (item is OperationItemAudio)
				{
					OperationItemAudio itemAudio = item as OperationItemAudio;
					switch (itemAudio.Operation)
					{
						// These switches have no default, so an unexpected operation leaves result
						// unchanged.
						case OperationItem.OperationEnum.Delete: { result = this.RedoRemoveAudio(itemAudio); this.IsPhraseChanged = true; break; }
						case OperationItem.OperationEnum.Insert: { result = this.RedoInsertAudio(itemAudio); this.IsPhraseChanged = true; break; }
						case OperationItem.OperationEnum.Update: { result = this.RedoUpdateAudio(itemAudio); this.IsPhraseChanged = true; break; }
					}
					this.IsAudioChanged = true;
				}

				// Text
				if (item is OperationItemText)
				{
					result = this.UndoRedoUpdateText(item as OperationItemText, false);
					this.IsDocumentChanged = true;
				}

				// Html
				if (item is OperationItemHtml)
				{
					result = this.UndoRedoUpdateHtml(item as OperationItemHtml, false);
					this.IsHtmlChanged = true;
				}

				// File
				if (item is OperationItemFile)
				{
					OperationItemFile itemFile = item as OperationItemFile;
					switch (itemFile.Operation)
					{
						case OperationItem.OperationEnum.Update:  { result = this.UndoRedoDBJoinSplitFiles(itemFile, true); break; }
						default: { result = this.UndoRedoUpdateFile(itemFile, false); break; }
					}
					this.IsFileChanged = true;
				}

				if (result == false)
				{
					break;
				}
			}

			if (result)
			{
				if (1 < itemList.OperationItemList.Count)
				{
					bool isHtml = true;
					foreach(OperationItem item in itemList.OperationItemList)
					{
						if( item is OperationItemHtml == false)
						{
							isHtml = false;
							break;
						}
					}

					if (isHtml == false)
					{
						// 全てのコマンドがオーディオならユーザーの操作コマンド
						int nAudio = 0;
						foreach (OperationItem item in itemList.OperationItemList)
						{
							if (item is OperationItemAudio)
							{
								++nAudio;
							}
						}
						if (nAudio == itemList.OperationItemList.Count)
						{
							isHtml = true;
						}
					}

					if (isHtml)
					{
						itemList.OperationItemList.Reverse();
					}
				}

				// PushUndoStack applies MaxSize again. The remaining redo batches stay, so redo
				// can be repeated.
				this.PushUndoStack(itemList);
			}
			return result;
		}

		/// <summary>
		/// TextPhrase情報の削除処理
		/// </summary>
		protected Boolean RedoRemoveTextPhrase(OperationItemPhrase backupData)
		{
			// Serves both redo of a phrase Delete and undo of an Insert or Add; removal always
			// includes children.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				if (!string.IsNullOrEmpty(backupData.PhraseId))
				{
					return this.access.RemoveTextPhraseElement(backupData.PhraseId, true);
				}
				else
				{
					return this.access.RemoveTextPhraseElements(backupData.PhraseIdList.ToArray(), true);
				}
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// TextPhrase情報の更新処理
		/// </summary>
		protected Boolean RedoUpdateTextPhrase(OperationItemPhrase backupData)
		{
			// Writes back the values UndoUpdateTextPhrase saved in the Redo fields, choosing the
			// batch branch by the same shape test.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				if (string.IsNullOrEmpty(backupData.PhraseId) == true
					&& 0 < backupData.PhraseList.Count)
				{
					string[] phraseIds = Array.ConvertAll<OperationItemPhrase, string>(backupData.PhraseList.ToArray(), value => value.PhraseId );
					List<List<string[]>> colValLists = new List<List<string[]>>();
					foreach (OperationItemPhrase redo in backupData.PhraseList)
					{
						List<string[]> colValList = new List<string[]>();
						colValList.Add(new string[] { "comment", redo.RedoComment });
						colValList.Add(new string[] { "mark", redo.RedoMark.ToString() });
						colValList.Add(new string[] { "textpath", redo.RedoTextPath });
						colValList.Add(new string[] { "textid", redo.RedoTextId });
						colValList.Add(new string[] { "ttstype", redo.RedoTtsType.ToString() });
						colValList.Add(new string[] { "sapivoice", redo.RedoSapiVoice });

						colValLists.Add(colValList);
					}
					// The batch branch calls UndoSetTextPhraseElements, while the single branch
					// calls SetTextPhraseElement.
					return this.access.UndoSetTextPhraseElements(phraseIds.ToList<string>(), colValLists);
				}
				else
				{
					List<string[]> colValList = new List<string[]>();
					colValList.Add(new string[] { "comment", backupData.RedoComment });
					colValList.Add(new string[] { "mark", backupData.RedoMark.ToString() });
					colValList.Add(new string[] { "textpath", backupData.RedoTextPath });
					colValList.Add(new string[] { "textid", backupData.RedoTextId });
					colValList.Add(new string[] { "ttstype", backupData.RedoTtsType.ToString() });
					colValList.Add(new string[] { "sapivoice", backupData.RedoSapiVoice });
					return this.access.SetTextPhraseElement(backupData.PhraseId, colValList);
				}
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Section削除のRedo処理
		/// </summary>
		protected Boolean RedoRemoveSection(OperationItemSection itemSection)
		{
			// Serves both redo of a removal and undo of an insert or add; SectionId is preferred
			// over SectionIdList.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				if (!string.IsNullOrEmpty(itemSection.SectionId))
				{
					return this.access.RemoveSectionElement(itemSection.SectionId);
				}
				else
				{
					return this.access.RemoveSectionElements(itemSection.SectionIdList.ToArray());
				}
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Section更新のRedo処理
		/// </summary>
		protected Boolean RedoUpdateSection(OperationItemSection backupData)
		{
			// Applies the values UndoUpdateSection saved, so it is meaningful only after an undo
			// of the same item.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				List<string[]> colValList = new List<string[]>();
				colValList.Add( new string[] { "level", backupData.RedoLevel.ToString() } );
				colValList.Add( new string[] { "caption", backupData.RedoCaption } );
				colValList.Add( new string[] { "comment", backupData.RedoComment } );
				colValList.Add(new string[] { "verticalwrite", backupData.RedoVerticalWrite.ToString() });

				return this.access.SetSectionElement(backupData.SectionId, colValList);
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Skippable情報の更新処理
		/// </summary>
		protected Boolean RedoUpdateSkippable(OperationItemSkippable backupData)
		{
			// Applies the type, value and auto flag saved by UndoUpdateSkippable, again under the
			// autopage column.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				List<string[]> colValList = new List<string[]>();
				colValList.Add(new string[] { "type", backupData.RedoType });
				colValList.Add(new string[] { "value", backupData.RedoValue });
				colValList.Add(new string[] { "autopage", backupData.RedoAuto.ToString() });
				return this.access.SetSkippableElement(backupData.PhraseId, colValList);
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// オーディオ情報のInsert処理
		/// </summary>
		protected Boolean RedoInsertAudio(OperationItemAudio backupData)
		{
			// Re-creates inserted audio by writing the Redo values UndoInsertAudio saved just
			// before removing the rows.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				string[] ids = Array.ConvertAll<OperationItemAudio.AudioList, string>(
					backupData.List.ToArray(),
					delegate(OperationItemAudio.AudioList value)
					{
						return value.PhraseId;
					});

				List<List<string[]>> colValLists = new List<List<string[]>>();
				foreach (OperationItemAudio.AudioList redos in backupData.List)
				{
					List<string[]> colValList = new List<string[]>();
					colValList.Add(new string[] { "audiopath", redos.RedoAudioPath });
					colValList.Add(new string[] { "timeoffset", redos.RedoTimeOffset.ToString() });
					colValList.Add(new string[] { "length", redos.RedoLength.ToString() });
					colValList.Add(new string[] { "synctype", redos.RedoSyncType.ToString() });
					colValLists.Add(colValList);
				}

				return this.access.SetAudioPhraseElements(ids.ToList<string>(), colValLists);
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// オーディオ情報の更新処理
		/// </summary>
		protected Boolean RedoUpdateAudio(OperationItemAudio backupData)
		{
			// Writes the Redo values UndoUpdateAudio saved, restoring the state from before the
			// undo.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				string[] ids = Array.ConvertAll<OperationItemAudio.AudioList, string>(
					backupData.List.ToArray(),
					delegate(OperationItemAudio.AudioList value)
					{
						return value.PhraseId;
					});

				List<List<string[]>> colValLists = new List<List<string[]>>();
				foreach (OperationItemAudio.AudioList redos in backupData.List)
				{
					List<string[]> colValList = new List<string[]>();
					colValList.Add(new string[] { "audiopath", redos.RedoAudioPath });
					colValList.Add(new string[] { "timeoffset", redos.RedoTimeOffset.ToString() });
					colValList.Add(new string[] { "length", redos.RedoLength.ToString() });
					colValList.Add(new string[] { "synctype", redos.RedoSyncType.ToString() });
					colValLists.Add(colValList);
				}

				return this.access.SetAudioPhraseElements(ids.ToList<string>(), colValLists);
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// オーディオ情報の削除処理
		/// </summary>
		protected Boolean RedoRemoveAudio(OperationItemAudio backupData)
		{
			// Removes the audio again by the recorded ids; the values needed for a later undo are
			// still in the item.
			this.rwlock.EnterWriteLock();
			try
			{
				if (this.project.IsBackup)
				{
					return false;
				}

				string[] ids = Array.ConvertAll<OperationItemAudio.AudioList, string>(
					backupData.List.ToArray(),
					delegate(OperationItemAudio.AudioList value)
					{
						return value.PhraseId;
					});
				return this.access.RemoveAudioPhraseElements( ids);
			}
			finally
			{
				this.rwlock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Disposes only the items that implement IDisposable; the list itself is left as it is.
		/// </summary>
		protected void OperationItemDispose(OperationItems items)
		{
			foreach (OperationItem item in items.OperationItemList)
			{
				if( item is IDisposable)
				{
					((IDisposable)item).Dispose();
				}
			}
		}

		/// <summary>
		/// アップデートフラグをリセットする
		/// </summary>
		protected void ResetUpdateFlags()
		{
			// ChangeFiles is not emptied here; RunUndo and RunRedo empty it only after their
			// empty-stack checks, so an early return leaves the earlier list in place.
			this.IsSectionChanged = false;
			this.IsPhraseChanged = false;
			this.IsSkippableChanged = false;
			this.IsAudioChanged = false;
			this.IsDocumentChanged = false;
			this.IsHtmlChanged = false;
			this.IsFileChanged = false;
			this.ChangeInfo = null;
			this.ChangeHtml = null;
		}
		#endregion

		#region プライベート処理
		/// <summary>
		/// PhraseElementから、OperationItemPhraseを作成して返す
		/// </summary>
		/// <param name="phrase">phrase</param>
		/// <param name="type">OperationType</param>
		/// <returns>OperationItemPhrase</returns>
		private OperationItemPhrase SetOperationItemPhrase(t_phrase phrase, OperationItem.OperationEnum type)
		{
			// The phrase comment column carries both a comment and a voice name, so it is split
			// into Comment and SapiVoice; TextPath is not set here.
			return new OperationItemPhrase()
			{
				Operation = type,
				ProjectId = phrase.projectid.ToString(),
				PhraseId = phrase.phraseid.ToString(),
				Comment = this.GetComment(phrase.comment),
				Mark = phrase.mark,
				TextId = phrase.textid,
				TtsType = phrase.tts.Value,
				SapiVoice = this.GetSapiVoice(phrase.comment),
			};
		}
		#endregion

		/// <summary>
		/// Returns the text before the first voice marker. For "hello&lt;sapivoice&gt;VoiceA" the
		/// result is "hello", and null or empty input gives an empty string.
		/// </summary>
		private string GetComment(string text)
		{
			if(string.IsNullOrEmpty(text)){
				return string.Empty;
			}

			if( 0 <= text.IndexOf("<sapivoice>"))
			{
				return text.Split(new string[] { "<sapivoice>" }, StringSplitOptions.None)[0];
			}
			else
			{
				return text;
			}
		}

		/// <summary>
		/// Returns the segment after the first marker, up to any second one. For
		/// "hello&lt;sapivoice&gt;VoiceA" the result is "VoiceA", and text without the marker gives
		/// an empty string.
		/// </summary>
		private string GetSapiVoice(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}

			if (0 <= text.IndexOf("<sapivoice>"))
			{
				return text.Split(new string[] { "<sapivoice>" }, StringSplitOptions.None)[1];
			}
			else
			{
				return string.Empty;
			}
		}
	}
}
