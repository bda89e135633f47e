/*
 * Backs the rename dialog for an existing project. Setting Item copies the project's name and
 * parent folder into the editable fields and keeps backups of the old values. OnOK writes the new
 * name and folder into the item and asks ProjectCommands to update it. If assigning the new folder
 * or the update fails, the item's name and folder are restored from the backups, a message is
 * shown, and the dialog stays open. Item must be set before OnOK runs.
 */
using System;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using System.IO;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// プロジェクト名変更の名前入力ダイアログに対応するViewModel
    /// </summary>
    public class ProjectRenameViewModel : DialogViewModelBase
    {
        #region フィールド
        protected ProjectItemViewModel item;
        protected string projectName = String.Empty;
        protected string workspace;
        protected BaseCommand okCommand = null;
        #endregion

        #region コマンドプロパティ
        /// <summary>
        /// OKボタンクリックコマンド処理取得
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                if (this.okCommand == null)
                {
                    this.okCommand = new BaseCommand(new SimpleAction(this.OnOK), this.CanOK);
                }
                return this.okCommand;
            }
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// プロジェクト情報を保持したViewModel
        /// </summary>
        public ProjectItemViewModel Item
        {
            get
            {
                return this.item;
            }
            set
            {
                // Workspace holds the project's parent folder: an item at "C:\Work\Old" gives
                // Workspace "C:\Work". The full old path is kept in BackupProjectPath for the
                // update command and for rollback.
                this.item = value;
                this.ProjectName = this.item.ProjectName;
                this.BackupProjectName = this.item.ProjectName;

                this.Workspace = Path.GetDirectoryName(this.item.Workspace);
                this.BackupWorkSpace = Path.GetDirectoryName(this.item.Workspace);

                this.BackupProjectPath = this.item.Model.ProjectPath;
            }
        }

        /// <summary>
        /// プロジェクト名
        /// </summary>
        public string ProjectName
        {
            get { return this.projectName; }
            set
            {
                this.projectName = value;
                this.OnPropertyChanged("ProjectName");
            }
        }

        /// <summary>
        /// ワークスペースのパスを取得・設定します
        /// </summary>
        public string Workspace
        {
            get { return this.workspace; }
            set
            {
                this.workspace = value;
                this.OnPropertyChanged("Workspace");
            }
        }

        /// <summary>
        /// バックアッププロジェクト名
        /// </summary>
        protected string BackupProjectName { get; set; }

        /// <summary>
        /// バックアップワークスペース
        /// </summary>
        protected string BackupWorkSpace { get; set; }

        /// <summary>
        /// Full project folder path before the rename; it is sent to UpdateCommand as the old
        /// location and restored into Item.Workspace on failure.
        /// </summary>
        protected string BackupProjectPath { get; set; }
        #endregion

        #region コマンド処理メソッド
        /// <summary>
        /// OKボタンクリック可否判定
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>入力文字列有無</returns>
        protected virtual bool CanOK(object parameter)
        {
            // Both fields must be non-empty; a value made only of spaces still passes.
            if (string.IsNullOrEmpty(this.ProjectName) || string.IsNullOrEmpty(this.Workspace))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// OKボタンクリック処理
        /// </summary>
        protected virtual void OnOK()
        {
            //変更するprojectのパス
            var projectPath = Path.Combine(this.Workspace, this.ProjectName);
            //パス文字列の長さがMAXを超えないかチェック
            if (Properties.Settings.Default.MAX_PATH < projectPath.Length)
            {
                MessageManager.Error(Resources.MessageErrorWorkSpaceMaxPath);
                return;
            }

            // The name is assigned first, so if the Item.Workspace setter throws on the new path,
            // only the name needs undoing.
            this.Item.ProjectName = this.ProjectName;
            try
            {
                this.Item.Workspace = projectPath;
            }
            catch
            {
                this.Item.ProjectName = this.BackupProjectName;
                MessageManager.Error(Resources.MessageErrorIllegalProjectName);
                return;
            }

            try
            {
                // The command receives the old path together with the model that already carries
                // the new name and folder.
                ProjectCommands.UpdateCommand.Execute(new object[] { this.BackupProjectPath, this.Item.Model });
            }
            catch (CommandExecuteException ex)
            {
                // Both name and folder are rolled back, because both were assigned before the
                // update.
                this.Item.ProjectName = this.BackupProjectName;
                this.Item.Workspace = this.BackupProjectPath;

                CommonFunctions.WriteLog(ex);
                // A database error is checked first; the remaining cases are told apart by
                // DetailInfo.
                if (ex.ErrorType == ExecuteErrorType.DBAccess)
                {
                    MessageManager.Error(Resources.MessageErrorProjectRenameDB);
                }
                else if (ex.DetailInfo.Equals("IsContainsOtherProject"))
                {
                    MessageManager.Error(Resources.MessageErrorContainsProjectFolder);
                }
                else if (ex.DetailInfo.Equals("SameProjectName"))
                {
                    MessageManager.Error(Resources.MessageErrorProjectFolderAlreadyExist);
                }
                else
                {
                    MessageManager.Error(Resources.MessageErrorIllegalProjectName);
                }
                return;
            }
            catch (Exception ex)
            {
                this.Item.ProjectName = this.BackupProjectName;
                this.Item.Workspace = this.BackupProjectPath;

                CommonFunctions.WriteLog(ex);
                // Any other failure gets the same rollback, is logged, and is reported as a folder
                // removal error.
                MessageManager.Error(Resources.MessageErrorRemoveFolder);
                return;
            }

            // Set only when every step succeeded, so an error keeps the dialog open for another
            // try.
            this.DialogResult = true;
        }
        #endregion
    }
}
