/*
 * Exposes the application-menu commands for binding. Each property returns a static command from
 * ProjectCommands, CallWindowCommands, PDFViewerCommands or ApplicationCommands and creates
 * nothing itself. Several entries open a window through a CallWindowCommands command rather than
 * acting directly, while project operations such as new, close, backup and rollback go straight to
 * ProjectCommands. Because every getter reads a shared static, all instances of this view model
 * hand out the same command objects.
 */
using System.Windows.Input;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring
{
    /// <summary>
    /// アプリケーションメニューのビューモデル。各項目のコマンドを返す。
    /// </summary>
    public class MainHeaderPanelViewModel : ViewModelBase
    {
        /// <summary>プロジェクトの新規作成</summary>
        public ICommand NewProjectCommand
        {
            get { return ProjectCommands.NewProjectCommand; }
        }

        /// <summary>プロジェクトを開く（プロジェクト管理）</summary>
        public ICommand OpenProjectCommand
        {
            // The open entry maps to the project management command, not to a plain open command.
            get { return ProjectCommands.ManageProjectCommand; }
        }

        /// <summary>プロジェクトを閉じる</summary>
        public ICommand CloseProjectCommand
        {
            get { return ProjectCommands.CloseCommand; }
        }

        /// <summary>ファイルの取込み</summary>
        public ICommand FileImportCommand
        {
            get { return CallWindowCommands.CallImportFileCommand; }
        }

        /// <summary>テキストの取込み</summary>
        public ICommand TextImportCommand
        {
            get { return CallWindowCommands.CallImportTextCommand; }
        }

        /// <summary>PDFビューアの起動</summary>
        public ICommand PdfViewerCommand
        {
            // The PDF viewer is started directly by its own command set rather than through
            // CallWindowCommands.
            get { return PDFViewerCommands.StartPdfViewerCommand; }
        }

        /// <summary>エクスポート</summary>
        public ICommand ExportCommand
        {
            get { return CallWindowCommands.CallExportCommand; }
        }

        /// <summary>CD-Rへの書き出し</summary>
        public ICommand CDWriteCommand
        {
            get { return CallWindowCommands.CallWritingDataCommand; }
        }

        /// <summary>バックアップ</summary>
        public ICommand BackupCommand
        {
            get { return ProjectCommands.BackupCommand; }
        }

        /// <summary>バックアップの選択</summary>
        public ICommand BackupSelectCommand
        {
            // Choosing a backup and committing its recovery are two separate window commands.
            get { return CallWindowCommands.CallBackupRecoveryCommand; }
        }

        /// <summary>バックアップからの復元（確定）</summary>
        public ICommand BackupRecoveryCommand
        {
            get { return CallWindowCommands.CallBackupRecoveryCommitCommand; }
        }

        /// <summary>バックアップの取消し</summary>
        public ICommand BackupCancelCommand
        {
            // Cancelling a backup maps to the project rollback command.
            get { return ProjectCommands.RollbackProjectCommand; }
        }

        /// <summary>図書の作成</summary>
        public ICommand BuildBookCommand
        {
            get { return CallWindowCommands.CallBuildBookCommand; }
        }

        /// <summary>書誌情報</summary>
        public ICommand BookInfoCommand
        {
            get { return CallWindowCommands.CallBookInfoSettingCommand; }
        }

        /// <summary>アプリケーションの終了</summary>
        public ICommand ExitCommand
        {
            // This is the same close command that MainWindow's Closing handler runs.
            get { return Commands.ApplicationCommands.ApplicationCloseCommand; }
        }
    }
}
