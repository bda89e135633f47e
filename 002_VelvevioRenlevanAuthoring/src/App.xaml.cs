using System;
using System.Windows;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring
{
    /// <summary>
    /// 編集アプリの起動。機能設定（制限機能・ライセンス・言語・組織名）を読み、メインウィンドウを表示し、
    /// ライセンスが有効化されていなければライセンス認証（試用期間）ダイアログを開く。
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // 機能設定。失敗はメインウィンドウの開始コマンドが知らせて終了する
            try
            {
                FunctionSettings.InitialSettings();
            }
            catch (Exception)
            {
                ApplicationCommands.IsStartupError = true;
                ApplicationCommands.StartupErrorMessage = Velvevio.Renlevan.Authoring.Properties.Resources.SettingGroupNameErrorMessage;
                ApplicationCommands.StartupErrorTitle = Velvevio.Renlevan.Authoring.Properties.Resources.MessageTitleError;
            }

            // The first window created is the application's main window, which WindowStateManager
            // captures once, when it is first touched (by the window's view model). Dialogs take it
            // as their owner, so it is shown before any dialog opens.
            MainWindow window = new MainWindow();
            this.MainWindow = window;
            window.Show();

            // ライセンス未有効化（試用）の間は、起動ごとにライセンス認証（試用期間）ダイアログ
            if (!ApplicationCommands.IsStartupError && CanCommand.IsTrialMode())
            {
                CallWindowCommands.CallLicenceActivationTrialCommand.Execute(null);
            }

            // 起動時にプロジェクト管理を開く（プロジェクト管理ダイアログの「起動時に開く」）
            if (!ApplicationCommands.IsStartupError && Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsProjectManagerOpen)
            {
                ProjectCommands.ManageProjectCommand.ExecuteWithCan(null);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // 終了処理（PDFビューアとプロジェクトを閉じ、レイアウトと設定を保存する）
            ApplicationCommands.ApplicationExitCommand.Execute();
            base.OnExit(e);
        }
    }
}
