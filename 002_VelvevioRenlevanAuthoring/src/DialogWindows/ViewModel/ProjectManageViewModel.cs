/*
 * Backs the project manager dialog. It lists the projects from GetProjectElements with the most
 * recently accessed first, tracks the single and the multiple selection, and offers refresh,
 * create, open, delete and rename commands. OnRefleshList rebuilds Items and selects the open
 * project, or else the first entry. Delete and rename open their own dialogs with the current
 * selection and then rebuild the list. IsNotBusy is cleared while a project opens, and the derived
 * IsNotBusyAndSelected and IsNotBusyAndMultiSelected flags are announced from the setters named
 * below.
 */
using System;
using System.Collections.Generic;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Utility;
using System.Collections.ObjectModel;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using System.Windows;
namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
	/// <summary>
	/// プロジェクト管理レイヤー
	/// </summary>
	public class ProjectManageViewModel : DialogViewModelBase
	{

		#region フィールド

		/// <summary>選択オブジェクト</summary>
		protected ProjectItemViewModel selectedProject;
		protected BaseCommand refleshCommand;
		protected BaseCommand createCommand;
		protected BaseCommand openCommand;
		protected BaseCommand deleteCommand;
		protected BaseCommand renameCommand;
		protected ObservableCollection<ProjectItemViewModel> projectCollection = new ObservableCollection<ProjectItemViewModel>();
		protected List<ProjectItemViewModel> selectedProjects = new List<ProjectItemViewModel>();
		protected bool isNotBusy = true;
		protected bool isOpenDialog = true;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ProjectManageViewModel()
		{
			// The setter writes this value straight back to the same setting. The list is loaded
			// during construction, so Items and SelectedProject are filled before the dialog
			// appears.
			IsOpenDialog = Properties.Settings.Default.IsProjectManagerOpen;
			RefleshListCommand.Execute(null);
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// Projectエレメントリスト
		/// </summary>
		public ObservableCollection<ProjectItemViewModel> Items
		{
			get
			{
				return this.projectCollection;
			}
		}

		/// <summary>
		/// 選択しているプロジェクト
		/// </summary>
		public ProjectItemViewModel SelectedProject
		{
			get { return this.selectedProject; }
			set
			{
				this.selectedProject = value;
				// Also announces IsNotBusyAndSelected, which depends on this selection;
				// IsNotBusyAndMultiSelected is not announced here.
				OnPropertyChanged("SelectedProject");
				//実行コマンド状態をアップデート
				OnPropertyChanged("IsNotBusyAndSelected");
			}
		}

		/// <summary>
		/// 複数で選択しているプロジェクト
		/// </summary>
		public List<ProjectItemViewModel> SelectedProjects
		{
			get
			{
				return this.selectedProjects;
			}
			set
			{
				// Only IsNotBusyAndMultiSelected is announced. The list is kept by reference and
				// later handed to the delete dialog as it is.
				this.selectedProjects = value;
				//実行コマンド状態をアップデート
				OnPropertyChanged("IsNotBusyAndMultiSelected");
			}
		}

		/// <summary>
		/// ビジーではないかどうか？
		/// </summary>
		public bool IsNotBusy
		{
			get
			{
				return this.isNotBusy;
			}
			set
			{
				// Also announces IsNotBusyAndSelected; IsNotBusyAndMultiSelected reads isNotBusy
				// too but is not announced here.
				this.isNotBusy = value;
				OnPropertyChanged("IsNotBusy");
				//実行コマンド状態をアップデート
				OnPropertyChanged("IsNotBusyAndSelected");
			}
		}

		/// <summary>
		/// ビジーではないかどうか？
		/// およびプロジェクトを選択検査
		/// </summary>
		public bool IsNotBusyAndSelected
		{
			get
			{
				if (this.selectedProject == null)
				{
					return false;
				}
				return this.isNotBusy;
			}
		}

		/// <summary>
		/// ビジーではなく、プロジェクトが一件だけ選択されているかを検査
		/// </summary>
		/// <returns></returns>
		public bool IsNotBusyAndMultiSelected
		{
			get
			{
				if (this.selectedProject == null)
				{
					return false;
				}
				// A count of 0 or 1 passes, so one SelectedProject with an empty multi-selection
				// list still gives true when not busy; two or more selected items give false.
				if (this.selectedProjects.Count > 1)
				{
					return false;
				}
				return this.isNotBusy;
			}
		}

		/// <summary>
		/// プロジェクトマネージャーダイアログを開くか
		/// </summary>
		public bool IsOpenDialog
		{
			get
			{
				return isOpenDialog;
			}
			set
			{
				isOpenDialog = value;
				OnPropertyChanged("IsOpenDialog");
				// The setting is updated on every change, including the assignment made in the
				// constructor.
				Properties.Settings.Default.IsProjectManagerOpen = value;
			}
		}
		#endregion

		#region ビジネスロジック

		/// <summary>
		/// リスト更新コマンド
		/// </summary>
		public BaseCommand RefleshListCommand
		{
			get
			{
				// Each command is created on first read and reused. Refresh and create can always
				// run, while open, delete and rename need a selected project.
				return this.refleshCommand ?? (this.refleshCommand = new BaseCommand(OnRefleshList, null));
			}
		}

		/// <summary>
		/// 作成コマンド
		/// </summary>
		public BaseCommand CreateCommand
		{
			get
			{
				return this.createCommand ?? (this.createCommand = new BaseCommand(OnProjectCreate, null));
			}
		}

		/// <summary>
		/// 開くコマンド
		/// </summary>
		public BaseCommand OpenCommand
		{
			get
			{
				return this.openCommand ?? (this.openCommand = new BaseCommand(OnProjectOpen, CanProjectOpenDelete));
			}
		}

		/// <summary>
		/// 削除コマンド
		/// </summary>
		public BaseCommand DeleteCommand
		{
			get
			{
				return this.deleteCommand ?? (this.deleteCommand = new BaseCommand(OnProjectDelete, CanProjectOpenDelete));
			}
		}

		/// <summary>
		/// リネームコマンド
		/// </summary>
		public BaseCommand RenameCommand
		{
			get
			{
				return this.renameCommand ?? (this.renameCommand = new BaseCommand(OnProjectRename, CanProjectOpenDelete));
			}
		}
		#endregion

		#region メソッド
		#region protected

		/// <summary>
		/// プロジェクトリストをリフレッシュ
		/// </summary>
		protected virtual void OnRefleshList()
		{
			// バインドされたオブジェクトのitemをクリアする
			this.Items.Clear();
			// Cleared together with the list so that no item from the previous list stays
			// selected.
			this.SelectedProject = null;

			List<ProjectElement> projectList = DaisyAuthoringSingleton.Instance.GetProjectElements();
			SortConditionProjectElements sort = new SortConditionProjectElements();
			// ソート処理
			projectList.Sort(sort);
			// 実際にプロジェクトリストをアイテムにセット
			foreach (ProjectElement item in projectList)
			{
				this.Items.Add(new ProjectItemViewModel(item));
			}

			// 現在Open中のプロジェクトを選択状態にしておく
			ProjectElement openProject = DaisyAuthoringSingleton.Instance.GetProjectElement();
			if(openProject != null)
			{
				foreach(ProjectItemViewModel item in this.Items)
				{
					// Matched by ProjectID rather than by reference, because every item is a newly
					// created wrapper.
					if(item.Model.ProjectID.Equals(openProject.ProjectID))
					{
						this.SelectedProject = item;
						break;
					}
				}
			}
			
			// The selection is reset after Clear above. This fallback therefore runs whenever no
			// open project matched.
			if(this.selectedProject == null && this.Items.Count > 0)
			{
				// 選択がないとき、1つ目を選択する
				this.SelectedProject = this.Items[0];
			}
		}

		/// <summary>
		/// プロジェクトを作成
		/// </summary>
		protected virtual void OnProjectCreate()
		{
			ProjectNewViewModel viewModel = new ProjectNewViewModel();
			CallWindowCommands.CallProjectNewCommand.Execute(viewModel);
			// A null result counts as not created. On success this dialog closes and the preview
			// window is closed as well.
			if (viewModel.DialogResult ?? false)
			{
				DialogResult = true;
				PDFViewerCommands.CloseViewerDialogCommand.ExecuteWithCan(null);
			}
		}

		/// <summary>
		/// プロジェクトを開くまたは削除が可能か判定
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		protected virtual bool CanProjectOpenDelete(object parameter)
		{
			// Only the selection is checked; the busy state is not part of this test.
			if (this.SelectedProject == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// プロジェクトを開く
		/// </summary>
		protected virtual void OnProjectOpen()
		{
			// コンボボックス変更を許可しない
			IsNotBusy = false;
			try
			{
				// バックアップモードが設定されていたらコミット要求
				if (CanCommand.IsBackupMode() && MessageManager.QuestionOKCancel(Properties.Resources.MessageQuestionBackupCommit) == MessageBoxResult.Cancel)
				{
					// Returning here still runs the finally block, so the busy flag and
					// IsSaveResumeLastPhraseID are reset.
					return;
				}

				// プロジェクト開く処理の前にSaveResumeLastPhraseIDをtrueに設定して処理内部でPhraseIDを記録する処理を入れる
				ProjectCommands.IsSaveResumeLastPhraseID = true;
				// 読み上げ中に開いたときに停止を制御可能にする
				ProjectCommands.OpenCommand.Execute(this.SelectedProject.Model.ProjectID);
				// シングルトン内キャッシュを完全破棄
				DaisyAuthoringSingleton.Instance.Clear();

				// Reached only if opening the project and clearing the cache did not throw. After
				// an exception the dialog stays open and shows the error message.
				DialogResult = true;

				// プレビューウィンドウ閉じる
				PDFViewerCommands.CloseViewerDialogCommand.ExecuteWithCan(null);
			}
			catch (Exception e)
			{
				CommonFunctions.WriteLog(e);
				MessageManager.Error(Properties.Resources.MessageErrorProjectOpenDB);
			}
			finally
			{
				//ビジー状態を解除する
				IsNotBusy = true;
				//プロジェクト読み込み後にIsSaveResumeLastPhraseIDをfalseに戻して記録をしない状態にしておく
				ProjectCommands.IsSaveResumeLastPhraseID = false;
			}
		}

		/// <summary>
		/// プロジェクトの削除
		/// </summary>
		protected virtual void OnProjectDelete()
		{
			ProjectDeleteViewModel viewModel = new ProjectDeleteViewModel();
			// The delete dialog receives the same list object, not a copy, so the projects it
			// works on are exactly the current multi-selection.
			viewModel.Item = this.SelectedProjects;
			CallWindowCommands.CallProjectDeleteCommand.Execute(viewModel);
			// ProjectDeleteViewModel.OnOK sets DialogResult to true on every path, including
			// cancel and error, so the list is refreshed whenever its OK was run.
			if (viewModel.DialogResult ?? false)
			{
				RefleshListCommand.Execute(null);
			}
		}

		/// <summary>
		/// プロジェクトのリネーム
		/// </summary>
		protected virtual void OnProjectRename()
		{
			// 何らかの理由でプロジェクトが開いている場合はここで終わる
			if (DaisyAuthoringSingleton.Instance.GetProjectElement() != null)
			{
				// Rename is refused while any project is open, and the rename dialog is not shown.
				MessageManager.Error(Properties.Resources.ProjectUpdateErrorMessage);
				return;
			}

			ProjectRenameViewModel viewModel = new ProjectRenameViewModel();
			viewModel.Item = this.SelectedProject;
			CallWindowCommands.CallProjectRenameCommand.Execute(viewModel);
			// dialogの結果に関わらずそのままリストは更新する必要がある（処理自体の結果をUIの履歴が無視してる為）
			RefleshListCommand.Execute(null);
		}
		#endregion

		#endregion

		#region inner-class

		/// <summary>
		/// プロジェクトの最終編集日の降順でソートする
		/// </summary>
		class SortConditionProjectElements : IComparer<ProjectElement>
		{
			/// <summary>
			/// The arguments are swapped to reverse the order: if x was accessed earlier than y,
			/// y.CompareTo(x) is positive and x sorts after y.
			/// </summary>
			public int Compare(ProjectElement x, ProjectElement y)
			{
				//DateTimeのValue(long)の降順ソートで、最終編集日が新しい順に並ぶ
				return y.LastAccessDate.CompareTo(x.LastAccessDate);
			}
		}
		#endregion
	}
}
