/*
 * Adds an undo/redo history to the authoring base through one DBAuthoringUndoRedo object, which
 * CretateAuthoring builds from the content path and returns as the authoring backend. Callers
 * record edits with SetBeforeIds, AddUndoStack and Commit. Undo and Redo then replay the top
 * operation, and ConfirmUpdates turns the change flags left on the history into file, section,
 * HTML, phrase, skippable and text events. Around each replay the host is told which section,
 * phrase and skippable IDs to select before and after, so the view follows the restored state.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Timers;



using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Single.Authoring.Core;
using Velvevio.Utility.Content.Single.Authoring.DB;
using Velvevio.Utility.Event;
using Velvevio.Utility.Content.Operation;


namespace Velvevio.Utility.Content
{
    public class DaisyAuthoringUndoRedo : DaisyAuthoring
    {
        public event EventHandler SectionChangedEvent;
        public event EventHandler PhraseChangedEvent;
		public event EventHandler SkippableChangedEvent;

		/// <summary>
		/// Subscriptions go straight to the history object, so they attach to whatever instance
		/// undoRedo holds at the time of add or remove.
		/// </summary>
		public event EventHandler<SimpleEventArgs<string[]>> SelectedIdEvent
		{
			add { UndoRedo.SelectedIdEvent += value; }
			remove { UndoRedo.SelectedIdEvent -= value; }
		}
		/// <summary>
		/// Carries three IDs in a fixed order: section, phrase, skippable.
		/// </summary>
		public event EventHandler<SimpleEventArgs<string[]>> RestoreSelectionIdEvent;
		public event EventHandler RestoreSelectionTextEvent;


		public event EventHandler<SimpleEventArgs<OperationItemText>> UndoTextChangedEvent;
		public event EventHandler<SimpleEventArgs<OperationItemText>> RedoTextChangedEvent;
		public event EventHandler<SimpleEventArgs<OperationItemHtml>> UndoHtmlChangedEvent;
		public event EventHandler<SimpleEventArgs<OperationItemHtml>> RedoHtmlChangedEvent;
		public event EventHandler<SimpleEventArgs<OperationItemFile>> UndoFileChangedEvent;
		public event EventHandler<SimpleEventArgs<OperationItemFile>> RedoFileChangedEvent;

		protected IUndoRedo UndoRedo => undoRedo;

		public virtual int MaxSize 
		{
			get { return UndoRedo.MaxSize; }
			set { UndoRedo.MaxSize = value; }
		}

		public virtual bool CanUndo => UndoRedo.CanUndo;

		public virtual bool CanRedo => UndoRedo.CanRedo;

		/// <summary>
		/// While true, Commit returns without committing anything to the history.
		/// </summary>
		public virtual bool IsCommitLock { get; set; } = false;

		/// <summary>
		/// Set only by CretateAuthoring; the UndoRedo property and the stack peeks in Undo and Redo
		/// both read it.
		/// </summary>
		protected DBAuthoringUndoRedo undoRedo;

		public DaisyAuthoringUndoRedo(string path) : base(path) {  }
        
        public virtual void Clear()
        {
            UndoRedo.Clear(); 
        }
		public virtual void Commit()
		{
			if (!IsCommitLock)
				UndoRedo.Commit();
		}
		////////////////////////////////////////////////////////////////////////////////
		public virtual bool Redo()
		{
			// The redo stack is peeked before the redo runs, so the selection IDs stored with that
			// operation can still be read after it has been applied.
			OperationItems operation = undoRedo.PeakRedoStack;

			// 選択状態の立ち返り前処理
			if (RestoreSelectionIdEvent != null)
			{
				// Before redoing, the host is moved to the selection the operation started from,
				// so the change replays in its original context.
				RestoreSelectionIdEvent(this, new SimpleEventArgs<string[]>(new string[] { operation.BeforeSelectedSectionID, operation.BeforeSelectedPhraseID, operation.BeforeSelectedSkippableID }));
			}

			// Redo  開始
			if (UndoRedo.Redo())
			{
				// false sends the file, HTML and text notifications to the Redo* events.
				ConfirmUpdates(false);

				// 選択状態の立ち返り後処理
				if (RestoreSelectionIdEvent != null)
				{
					RestoreSelectionIdEvent(this, new SimpleEventArgs<string[]>(new string[] { operation.AfterSelectedSectionID, operation.AfterSelectedPhraseID, operation.AfterSelectedSkippableID }));
				}
				// Text selection is restored only when the phrase ID is the same before and after
				// the operation, for example an edit inside one phrase. If the operation moved
				// between phrases, no text selection event is raised.
				if (RestoreSelectionTextEvent != null)
				{
					// Redo直前後のPhraseIDが同じならば、Redo反映処理後にText(テキストボックス)の選択状態を立ち返す
					if (operation.AfterSelectedPhraseID.Equals(operation.BeforeSelectedPhraseID))
						RestoreSelectionTextEvent(this, EventArgs.Empty);
				}

				return true;
			}

			return false;
		}
		////////////////////////////////////////////////////////////////////////////////
		public virtual bool Undo() 
        {
			// This mirrors Redo in reverse. The host first selects the operation's after-state,
			// which is what the view showed once the operation had been applied.
			OperationItems operation = undoRedo.PeakUndoStack;
			// 選択状態の立ち返り前処理
			if (RestoreSelectionIdEvent != null)
			{
				RestoreSelectionIdEvent(this, new SimpleEventArgs<string[]>(new string[] { operation.AfterSelectedSectionID, operation.AfterSelectedPhraseID, operation.AfterSelectedSkippableID }));
			}

			// Undo 開始
			if (UndoRedo.Undo())
			{
				// true sends the file, HTML and text notifications to the Undo* events.
				ConfirmUpdates(true);

				// 選択状態の立ち返り後処理
				if (RestoreSelectionIdEvent != null)
				{
					// After an undo the editor returns to the selection from before the operation.
					RestoreSelectionIdEvent(this, new SimpleEventArgs<string[]>(new string[] { operation.BeforeSelectedSectionID, operation.BeforeSelectedPhraseID, operation.BeforeSelectedSkippableID }));
				}
				if (RestoreSelectionTextEvent != null)
				{
					// Unlike Redo, the text selection is restored after every successful undo,
					// whatever the phrase IDs are.
					RestoreSelectionTextEvent(this, EventArgs.Empty);
				}
				return true;
			}
			return false;
        }
		////////////////////////////////////////////////////////////////////////////////
		public virtual bool RemoveUndoStack()
		{
			return UndoRedo.RemoveUndoStack();
		}
		////////////////////////////////////////////////////////////////////////////////
		public virtual bool AddUndoStack(Velvevio.Utility.Content.Operation.OperationItem item)
		{
			// The return value is always true, whatever the history does with the item.
			UndoRedo.AddUndoStack(item);

			return true;
		}
		////////////////////////////////////////////////////////////////////////////////
		public virtual void SetBeforeIds()
		{
			UndoRedo.SetBeforeIds();
		}
		////////////////////////////////////////////////////////////////////////////////
		// UndoRedo適用後に変更内容を通知する
		protected void ConfirmUpdates(bool isUndo)
		{
			// SMIL,Audio
			if (UndoRedo.IsFileChanged)
			{
				// Reads the flags and data the history set during the last Undo or Redo, so this
				// must run right after one of them succeeds. Events fire in a fixed order: files,
				// section, HTML, phrase, skippable, text. One file event is raised per changed
				// file.
				foreach (OperationItemFile itemFile in UndoRedo.ChangeFiles)
				{
					SimpleEventArgs<OperationItemFile> eventFile = new SimpleEventArgs<OperationItemFile>(itemFile);

					if (isUndo && UndoFileChangedEvent != null)
						UndoFileChangedEvent(this, eventFile);
					if (!isUndo && RedoFileChangedEvent != null)
						RedoFileChangedEvent(this, eventFile);
				}
			}

			if (UndoRedo.IsSectionChanged && SectionChangedEvent != null)
				SectionChangedEvent(this, EventArgs.Empty);

			// Html
			if (UndoRedo.IsHtmlChanged)
			{
				SimpleEventArgs<OperationItemHtml> eventHtml = new SimpleEventArgs<OperationItemHtml>(UndoRedo.ChangeHtml);

				if (isUndo && UndoHtmlChangedEvent != null)
					UndoHtmlChangedEvent(this, eventHtml);
				if (!isUndo && RedoHtmlChangedEvent != null)
					RedoHtmlChangedEvent(this, eventHtml);
			}

			if (UndoRedo.IsPhraseChanged && PhraseChangedEvent != null)
				PhraseChangedEvent(this, EventArgs.Empty);

            if (UndoRedo.IsSkippableChanged)
            {
                // The auto page data is rebuilt before listeners hear of the skippable change, so
                // handlers see the renewed state.
                authoring.RenewAutoPage();

                if (SkippableChangedEvent != null)
                    SkippableChangedEvent(this, EventArgs.Empty);
            }

            // Text
            if (UndoRedo.IsDocumentChanged)
			{
                SimpleEventArgs<OperationItemText> eventText = new SimpleEventArgs<OperationItemText>(UndoRedo.ChangeInfo);

				if (isUndo && UndoTextChangedEvent != null)
					UndoTextChangedEvent(this, eventText);
				if (!isUndo && RedoTextChangedEvent != null)
					RedoTextChangedEvent(this, eventText);
            }
		}

		////////////////////////////////////////////////////////////////////////////////
		protected override IAuthoring CretateAuthoring()
		{
			// The same object serves both as the authoring backend returned to the base class and
			// as the undo history kept in undoRedo.
			undoRedo = new DBAuthoringUndoRedo(this.Path);
			return undoRedo;
		}
	}
}
