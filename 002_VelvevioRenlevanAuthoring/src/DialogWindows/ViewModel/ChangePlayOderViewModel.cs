/*
 * Lets the user move a phrase's reading position by picking a new spot in the shared phrase list
 * while the dialog is open. The constructor records the phrase that is selected when the dialog
 * opens. CanOK compares every later selection in WindowStateManager.PhraseViewModel against that
 * record, and OnOK turns the difference into a relative move. When the recorded phrase is a
 * "noteref" skip, OnOK may first convert the chosen target into a note before moving it. The
 * window closes after OnOK on every path, including warnings, cancellations and errors.
 */
using System;
using System.Windows;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
	/// <summary>
	/// 読み上げ順変更ダイアログ
	/// </summary>
	public class ChangePlayOderViewModel : DialogViewModelBase
	{
		/////////////////////////////////////////////////////////////////////////////////////////
		// インスタンス変数
		protected	BaseCommand					okCommand;
		/// <summary>
		/// Phrase being moved, captured when the dialog opens; OnOK later uses its SkipName and
		/// SyncID, and CanOK uses its NaviID.
		/// </summary>
		private		TextElement					element;
		/// <summary>
		/// List number (No) of the phrase being moved at open time; it stays -1 only until the
		/// constructor runs.
		/// </summary>
		private		int							selectedPhraseIndex = -1;


		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public ChangePlayOderViewModel()
		{
			// 編集前のインデックスを取得しておく
			this.selectedPhraseIndex = WindowStateManager.PhraseViewModel.SelectedItem.No;
			this.element = (TextElement) WindowStateManager.PhraseViewModel.SelectedItem.Model;
		}

		/// <summary>
		/// OK押下Command
		/// </summary>
		public BaseCommand OKCommand
		{
			get
			{
				if (this.okCommand == null)
				{
					this.okCommand = new BaseCommand(this.OnOK, this.CanOK);
				}
				return this.okCommand;
			}
		}


		/////////////////////////////////////////////////////////////////////////////////////////
		// Command

		/// <summary>
		/// OK押下可能かチェックする。
		/// </summary>
		/// <remarks></remarks>
		protected virtual bool CanOK(object parameter)
		{

			// フレーズリストが無い場合は処理しない
			if (WindowStateManager.PhraseViewModel.SelectedItem == null)
			{
				return false;
			}

			// 同じ場合は処理しない
			if (this.selectedPhraseIndex == WindowStateManager.PhraseViewModel.SelectedItem.No)
			{
				// Choosing the phrase itself would be a move of zero.
				return false;
			}

			// 同じ場合は処理しない
			if (this.selectedPhraseIndex + 1 == WindowStateManager.PhraseViewModel.SelectedItem.No)
			{
				// With a recorded No of 5, selecting either 5 or 6 leaves OK disabled.
				return false;
			}

			// 違う場合は処理しない
			if (this.element.NaviID != WindowStateManager.PhraseViewModel.SelectedItem.Model.NaviID)
			{
				// Moves are allowed only within the same NaviID as the recorded phrase.
				return false;
			}

			// PhraseViewModel
			PhraseViewModel phraseViewModel	= WindowStateManager.PhraseViewModel;
			// 現在選択しているのが1フレーズ以外は処理しない
			if (phraseViewModel.ListViewControl.SelectedItems.Count != 1)
			{
				return false;
			}

			// 読み上げ順変更対象のスキップ可能フレーズがページ番号の場合は処理しない
			if ((phraseViewModel.SelectedItem.Model as TextElement).TextType == ElementType.Page)
			{
				return false;
			}

			// フレーズ数が2未満の場合はリターンする
			if (phraseViewModel.Items.Count < 2)
			{
				// A list with a single phrase has nowhere to move it.
				return false;
			}

			return true;
		}

		/// <summary>
		/// OK押下時の処理
		/// </summary>
		/// <remarks></remarks>
		protected virtual void OnOK()
		{
			try
			{
				PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
				// New position number; the recorded No is subtracted from it to get the move
				// distance.
				var index = phraseViewModel.SelectedItem.No;
				if (null != this.element && !string.IsNullOrEmpty(this.element.SkipName) && this.element.SkipName.Equals("noteref"))
				{
					var textElem = (TextElement) phraseViewModel.SelectedItem.Model;
					// Conversion is considered only when the target is not already a "note" skip.
					if (null == textElem || string.IsNullOrEmpty(textElem.SkipName) || !textElem.SkipName.Equals("note"))
					{
						var sentence = WindowStateManager.SentenceEditViewModel;

						//参照skipの変更対象がページの場合、エラーメッセージを表示して返る
						if (phraseViewModel.SelectedItem.Type == PhraseTypes.Group ||
							 sentence.BrowserControl.IsImageCaptionPhrase(phraseViewModel.SelectedItem.TextID) ||
							 sentence.BrowserControl.IsItemization)
						{
							// Group phrases, image captions and itemizations cannot become notes;
							// the warning ends OnOK, and finally still closes the dialog.
							MessageManager.Warning(Resources.MessageErrorCannotPageSetup);
							return;
						}



						if (phraseViewModel.SelectedItem.Type == PhraseTypes.Text || phraseViewModel.SelectedItem.Type == PhraseTypes.Skippable)
						{

							// Cancel returns without moving, and the window still closes.
							if (MessageManager.QuestionOKCancel(Resources.MessageQuestionChangeNotePhrase) == MessageBoxResult.Cancel)
							{
								return;
							}

							try
							{
								// The commit lock is held only while the target is converted to a
								// note, and it is released in finally even if the command throws.
								DaisyAuthoringSingleton.Instance.IsCommitLock = true;
								Commands.PageSkippableCommands.SetSkippableDirectCommand.Execute(new Object[] { ElementType.Note });
							}
							catch
							{
                                // A failed conversion shows an error and skips the move.
                                MessageManager.Error(Resources.MessageErrorNotConvertSkipNote);
                                return;
                            }
							finally
							{
								DaisyAuthoringSingleton.Instance.IsCommitLock = false;
							}

						}
					}
				}

                // The target's SyncID is read by the list view control's selected index.
                var syncId = phraseViewModel.Items[phraseViewModel.ListViewControl.SelectedIndex].Model.SyncID;
                // Passes the target SyncID, the relative distance and the moved phrase's SyncID; a
                // recorded No of 3 with selection 7 gives 4, and 3 to 1 gives -2.
                PhraseCommands.MoveDirectCommand.ExecuteWithCan(new object[] { syncId, index - this.selectedPhraseIndex, this.element.SyncID });
            }
			catch
			{
				// Any exception from the checks or the move is swallowed without a message.
				return;
			}
			finally
			{
				// Runs after every return above, so the dialog closes whether or not the move
				// happened.
				this.TargetWindow.Close();
			}
		}
	}
}
