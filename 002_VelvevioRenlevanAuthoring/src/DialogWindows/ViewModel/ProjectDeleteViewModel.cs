/*
 * Confirms and carries out the deletion of one or more selected projects, optionally together with
 * their workspace folders. A project's workspace counts as default when its full path equals
 * AppDataPath combined with the workspace folder name and the project name.
 * IsWorkspaceDeleteEnabled uses this test to decide whether the option applies. OnOK uses it to
 * choose, per project, whether the workspace is deleted. Every path through OnOK ends with
 * DialogResult true, including cancel and error.
 */
using System;
using System.Collections.Generic;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Utility.Content;
using System.Windows;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
	/// <summary>
	/// プロジェクト削除サブレイヤー
	/// </summary>
	public class ProjectDeleteViewModel : DialogViewModelBase
	{

		#region フィールド

		protected bool isWorkspaceDeleteEnabled;
		protected BaseCommand deleteCommand;
		protected bool isWorkspaceDelete = true;
		#endregion

		public ProjectDeleteViewModel()
		{
			// Starts with an empty list, so IsWorkspaceDeleteEnabled and OnOK can run before a
			// caller assigns Item.
			this.Item = new List<ProjectItemViewModel>();
		}

		/// <summary>
		/// プロジェクトモデル
		/// </summary>
		public List<ProjectItemViewModel> Item
		{
			get;
			set;
		}

		/// <summary>
		/// ワークスペースの「削除オプションが可能か」Bool
		/// </summary>
		public bool IsWorkspaceDeleteEnabled
		{
			get
			{
				// Returns true as soon as one item's workspace differs from its default path.
				// String Equals compares the two full paths ordinally and case-sensitively.
				if (this.Item == null)
				{
					return false;
				}
				// 選択削除中にプロジェクトにユーザ指定オプション有ったら表示だけしておく
				for (int i = 0; i < this.Item.Count; i++)
				{
					string defaultSetProjectPath = System.IO.Path.GetFullPath(
						System.IO.Path.Combine(
						System.IO.Path.Combine(
						Properties.Settings.Default.AppDataPath,
						Properties.Resources.ApplicationDataWorkspaceFolderName),
						this.Item[i].ProjectName));
					string thisProjectWorkspacePath = System.IO.Path.GetFullPath(this.Item[i].Workspace);
					// 一致しない場合は、ここでオプション可能にしておく必要がある
					if (!defaultSetProjectPath.Equals(thisProjectWorkspacePath))
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// ワークスペースも削除するか
		/// </summary>
		public bool IsWorkspaceDelete
		{
			get
			{
				return isWorkspaceDelete;
			}
			set
			{
				isWorkspaceDelete = value;
				OnPropertyChanged("IsWorkspaceDelete");
			}
		}

		/// <summary>
		/// OKコマンド
		/// </summary>
		public BaseCommand OKCommand
		{
			get
			{
				if (this.deleteCommand == null)
					this.deleteCommand = new BaseCommand(OnOK, null);
				return this.deleteCommand;
			}
		}

		/// <summary>
		/// 削除実行
		/// </summary>
		protected virtual void OnOK()
		{
			try
			{
				// 重複確認フラグ
				bool isDupicateProjectWork = false;


				// プレビューウィンドウ閉じる
				PDFViewerCommands.CloseViewerDialogCommand.ExecuteWithCan(null);

				// 複数選択削除でワークスペースを削除しない場合、
				// デフォルトに当たるプロジェクトだったら処理を止める
				if (this.Item.Count > 1 && !IsWorkspaceDelete)
				{
					// With several projects and workspace deletion off, the first project found on
					// its default workspace triggers a single OK/Cancel question. Cancel leaves
					// without deleting anything. OK sets the flag and stops the search.
					foreach (ProjectItemViewModel item in this.Item)
					{
						string defaultSetProjectPath = System.IO.Path.GetFullPath(
																			System.IO.Path.Combine(
																			System.IO.Path.Combine(
																			Properties.Settings.Default.AppDataPath,
																			Properties.Resources.ApplicationDataWorkspaceFolderName),
																			item.ProjectName));
						string thisProjectWorkspacePath = System.IO.Path.GetFullPath(item.Workspace);
						if (defaultSetProjectPath.Equals(thisProjectWorkspacePath))
						{
							if (MessageManager.QuestionOKCancel(Properties.Resources.DeleteProjectUserSettingPathDeleteMessage)
								.Equals(MessageBoxResult.Cancel))
							{
								this.DialogResult = true;
								return;
							}
							isDupicateProjectWork = true;
							break;
						}
					}
				}


				foreach (ProjectItemViewModel item in this.Item)
				{
					// デフォルトワークスペースを設定したプロジェクトがあって、
					// ユーザは削除操作時のプロジェクトにデフォルトを使ってはいけない
					object[] parameters = new object[] { };
					string defaultSetProjectPath = System.IO.Path.GetFullPath(
						System.IO.Path.Combine(
						System.IO.Path.Combine(
						Properties.Settings.Default.AppDataPath,
						Properties.Resources.ApplicationDataWorkspaceFolderName),
						item.ProjectName));
					string thisProjectWorkspacePath = System.IO.Path.GetFullPath(item.Workspace);
					// Once the user has agreed, every project on its default workspace, not only
					// the first one found, is deleted together with its workspace. The other
					// projects follow IsWorkspaceDelete.
					if (isDupicateProjectWork && defaultSetProjectPath.Equals(thisProjectWorkspacePath))
					{
						parameters = new object[] { 
						item.Model, 
						true};
					}
					else
					{
						// 通常削除
						parameters = new object[] { 
						item.Model, 
						this.IsWorkspaceDelete};
					}
					ProjectCommands.DeleteCommand.Execute(parameters);
					// If workspace deletion was requested and the project folder still exists
					// after the command, the loop stops and the remaining projects are not
					// processed.
					if ((bool)parameters[1])
					{
						// ここは一回だけの実行（IO失敗した場合）
						if (System.IO.Directory.Exists(item.Model.ProjectPath))
						{
							// IO失敗時ここに余力を残す
							break;
						}
					}
				}
			}
			catch (Exception e)
			{
				// An exception from any project ends the loop. It is logged, the database error
				// message is shown, and the dialog still closes with true.
				CommonFunctions.WriteLog(e);
				MessageManager.Error(Properties.Resources.MessageErrorProjectDeleteDB);
				this.DialogResult = true;
				return;
			}
			this.DialogResult = true;
		}
	}
}
