/*
 * Two dialog view models for restoring backed-up projects. The first fills Items from the
 * singleton's backup project elements and selects the first entry when nothing is selected yet. It
 * can open the selected backup through ProjectCommands.OpenCommand, setting the resume flag only
 * for that call. It can also delete every row selected in the bound ListView and then reload the
 * list. Select and delete are enabled only while a project is selected and the model is not busy.
 * The second runs the backup recovery command and, if it succeeds, clears the singleton and closes
 * with a true result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// リカバリー機能のView Model
    /// </summary>
    /// <remarks>
    /// 最後に編集したプロジェクトをリカバリーする機能。
    /// </remarks>
    public class BackupRecoveryViewModel : DialogViewModelBase
    {
        /// <summary> プロジェクトコレクション </summary>
        protected ObservableCollection<ProjectItemViewModel> projectCollection  = new ObservableCollection<ProjectItemViewModel>();

        /// <summary> リストビュー コントロール</summary>
        protected ListView listViewControl = null;

        /// <summary> 選択されたプロジェクト </summary>
        protected ProjectItemViewModel selectedProject = null;

        /// <summary> 再検索コマンド </summary>
        protected BaseCommand refleshCommand = null;

        /// <summary> プロジェクト選択情報 </summary>
        protected BaseCommand selectCommand  = null;

        /// <summary> 削除コマンド </summary>
        protected BaseCommand deleteCommand  = null;

        /// <summary> ビジー状況 </summary>
        protected bool isNotBusy = true;

        #region 初期化処理
        /// <summary>
        /// 初期化
        /// </summary>
        public BackupRecoveryViewModel()
        {
            // プロジェクトの読込
            this.RefleshListCommand.Execute( null );
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// リストビューコントロール
        /// </summary>
        public ListView ListViewControl
        {
            // Assigned by the view. It must be set before the delete command runs, because
            // deletion reads the multi-selection from this control rather than from
            // SelectedProject.
            get { return this.listViewControl; }
            set { this.listViewControl = value; }
        }

        /// <summary>
        /// プロジェクトコレクション
        /// </summary>
        public ObservableCollection<ProjectItemViewModel> Items
        {
            get { return this.projectCollection; }
        }

        /// <summary>
        /// 選択されたプロジェクト
        /// </summary>
        public ProjectItemViewModel SelectedProject
        {
            get { return this.selectedProject; }
            // Raises change notification so the view's selection bindings see the new project.
            set { this.selectedProject = value; OnPropertyChanged( "SelectedProject" ); }
        }

        /// <summary>
        /// ビジーでない
        /// </summary>
        public bool IsNotBusy
        {
            get { return this.isNotBusy; }
            // Set to false while a project is opening, so CanSelectProject returns false for both
            // select and delete.
            set { this.isNotBusy = value; OnPropertyChanged( "IsNotBusy" ); }
        }

        #endregion

        #region リストの再読込
        /// <summary>
        /// リスト再読込コマンド
        /// </summary>
        public BaseCommand RefleshListCommand
        {
            get
            {
                if( this.refleshCommand == null )
                {
                    // Created on first access and cached; the constructor's call is that first
                    // access, so the list loads as the dialog is built.
                    this.refleshCommand = new BaseCommand( this.OnRefleshList );
                }

                return this.refleshCommand;
            }
        }

        /// <summary>
        /// リスト再読込
        /// </summary>
        protected virtual void OnRefleshList()
        {
            // Cleared first so that reloading after a delete does not duplicate entries.
            this.Items.Clear();

            // バックアップの読み込み
            foreach( ProjectElement projectElement in DaisyAuthoringSingleton.Instance.GetBackupProjectElements() )
            {
                // プロジェクトが見つかった
                this.Items.Add( new ProjectItemViewModel( projectElement ) );
            }

            // 最初の選択
            if( this.selectedProject == null && this.Items.Count > 0 )
            {
                // Picks the first item only when no project is selected yet. With no backups,
                // SelectedProject stays null and both commands remain disabled.
                this.SelectedProject = this.Items[0];
            }
        }

        #endregion

        #region アイテムの追加
        /// <summary>
        /// プロジェクトを選択
        /// </summary>
        public BaseCommand SelectCommand
        {
            get
            {
                if( this.selectCommand == null )
                {
                    // Uses the same enable rule as DeleteCommand.
                    this.selectCommand = new BaseCommand( this.OnSelectProject, this.CanSelectProject );
                }

                return this.selectCommand;
            }
        }

        /// <summary>
        /// プロジェクト選択
        /// </summary>
        protected virtual void OnSelectProject()
        {
            // Busy is set before the open starts, and the finally block restores it on every path.
            this.IsNotBusy = false;

            try
            {

                // 開いていたプロジェクトを保存
                WindowStateManager.ProjectViewModel.OriginalProject = WindowStateManager.ProjectViewModel.SelectedItem;

                // 途中再生フレーズを優先してプロジェクトを開く
                ProjectCommands.IsSaveResumeLastPhraseID = true;
                // Opens by the selected backup's project ID. When run through the command,
                // CanSelectProject has already required a non-null selection.
                ProjectCommands.OpenCommand.Execute( this.SelectedProject.Model.ProjectID );
                // Reached only if opening did not throw, so the dialog reports success only for a
                // completed open.
                this.DialogResult = true;

            }
            catch( Exception ex )
            {
                // ログ出力
                CommonFunctions.WriteLog( ex );
                MessageManager.Error( Resources.MessageErrorBackupOpenProject );
                // Returning here skips DialogResult, but the finally block still runs.
                return;
            }
            finally
            {
                // Resets the resume flag on success and failure alike, so it affects only this one
                // open call.
                ProjectCommands.IsSaveResumeLastPhraseID = false;
                this.IsNotBusy = true;
            }
        }
        #endregion

        #region アイテムの削除
        /// <summary>
        /// 削除
        /// </summary>
        public BaseCommand DeleteCommand
        {
            get
            {
                if( this.deleteCommand == null )
                {
                    // Enabled under the same condition as select: a project is selected and the
                    // model is not busy.
                    this.deleteCommand = new BaseCommand( this.OnDeleteBackup, this.CanSelectProject );
                }

                return this.deleteCommand;
            }
        }

        /// <summary>
        /// バックアップを削除
        /// </summary>
        protected virtual void OnDeleteBackup()
        {
            // 確認メッセージ
            if( MessageManager.QuestionOKCancel( Resources.MessageQuestionBackupDelete ) == MessageBoxResult.Cancel )
            {
                // On cancel, neither the backups nor the list change.
                return;
            }

            try
            {
                // 複数選択のためここで取得
                List< ProjectElement > selectItems = new List<ProjectElement>();
                // Walks every selected row, so several backups can be deleted at once. For
                // example, with three rows selected, selectItems holds three elements.
                foreach( ProjectItemViewModel projectItem in this.listViewControl.SelectedItems )
                {
                    selectItems.Add( projectItem.Model );
                }

                // ① DataからBackupを削除(DeleteCommand)
                ProjectCommands.DeleteCommand.Execute( new object[] { selectItems, true } );
            }
            catch( Exception ex )
            {
                // ログ出力
                CommonFunctions.WriteLog( ex );
                MessageManager.Error( Resources.MessageErrorBackupDelete );
                // After a failed delete the list is not reloaded.
                return;
            }

            // Reloads so the list shows the backups that remain. An existing selection is kept,
            // because OnRefleshList only fills an empty selection.
            this.RefleshListCommand.Execute();
        }


        #endregion

        #region コマンドの有効判定

        /// <summary>
        /// 選択の有効判定
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected virtual bool CanSelectProject( object parameter )
        {
            if( this.SelectedProject == null )
            {
                // No selection disables the command whatever the busy state is.
                return false;
            }

            // With a selection, the command is enabled exactly while the model is not busy.
            return this.IsNotBusy;
        }
        #endregion
    }

    /// <summary>
    /// リカバリー確認画面の View Model
    /// </summary>
    public class BackupRecoveryCommitViewModel : DialogViewModelBase
    {
        #region コマンド
        /// <summary> リカバリーコマンド </summary>
        protected BaseCommand recoveryCommand = null;

        /// <summary> 現在編集中のプロジェクトをリカバリ </summary>
        public bool IsCurrentProjectBackup { get; set; }

        /// <summary>
        /// リカバリーコマンド
        /// </summary>
        public BaseCommand RecoveryCommand
        {
            get
            {
                if( this.recoveryCommand == null )
                {
                    this.recoveryCommand = new BaseCommand( this.OnRecoveryProject );
                }

                return this.recoveryCommand;
            }
        }
        #endregion

        #region リカバリー
        /// <summary>
        /// リカバリー
        /// </summary>
        protected virtual void OnRecoveryProject()
        {
            try
            {
                // Passes the current-project flag to the recovery command as its parameter.
                ProjectCommands.BackupRecoveryCommand.Execute( this.IsCurrentProjectBackup ); 
            }
            catch( CommandExecuteException )
            {
                // Only CommandExecuteException is caught here; any other exception propagates to
                // the caller.
                MessageManager.Error( Resources.MessageErrorRecoveryProject );
                return;
            }

            // Runs only after the recovery succeeds and clears singleton state before the dialog
            // closes with success.
            DaisyAuthoringSingleton.Instance.Clear();
            this.DialogResult = true;
        }
         
         #endregion
    }
}
