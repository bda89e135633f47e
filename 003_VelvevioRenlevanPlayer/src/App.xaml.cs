/*
 * Starts the player. It refuses a second instance, rebuilds a corrupt user settings file,
 * initializes the startup state, and records the book path from the command line; only then does
 * it create and show the main window. Startup initialization errors are not shown here but stored
 * on ApplicationCommands for the main window to report.
 */
using System;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Windows;
using Velvevio.Renlevan.Player.Commands;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.Commons;
using Velvevio.Renlevan.Player.Properties;

namespace Velvevio.Renlevan.Player
{
    /// <summary>
    /// プレイヤーの起動。二重起動と壊れた設定ファイルを知らせ、起動状態（ライセンス・言語等）を読み、
    /// 引数の本のパスを受け取ってからメインウィンドウを作る。
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 二重起動防止用のミューテックス
        /// </summary>
        private Mutex startupMutex;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Messages here go straight to MessageBox: MessageManager reaches WindowStateManager,
            // which must not be touched before the main window exists.
            bool createdNew;
            // createdNew is false when a mutex with this name already exists, which is how a
            // second running instance is detected.
            this.startupMutex = new Mutex(true, "VelvevioRenlevanPlayer", out createdNew);
            if (!createdNew)
            {
                MessageBox.Show(Player.Properties.Resources.MessageErrorDuplicateStartup, Player.Properties.Resources.MessageTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                this.Shutdown();
                return;
            }

            // 壊れた user.config は知らせてから作り直す
            try
            {
                // Opening the per-user configuration throws ConfigurationErrorsException when
                // user.config cannot be parsed. The broken file named in the exception is then
                // deleted and Settings is reloaded without it.
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            }
            catch (ConfigurationErrorsException ex)
            {
                MessageBox.Show(Player.Properties.Resources.SettingFileErrorMessage, Player.Properties.Resources.MessageTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                File.Delete(ex.Filename);
                Settings.Default.Reload();
            }

            // 起動状態の初期化。失敗はメインウィンドウの開始コマンドが知らせて終了する
            try
            {
                FunctionSettings.InitialSettings();
            }
            catch (Exception)
            {
                // The error is only recorded here; startup goes on and the main window is still
                // created.
                ApplicationCommands.IsStartupError = true;
                ApplicationCommands.StartupErrorMessage = Player.Properties.Resources.SettingGroupNameErrorMessage;
                ApplicationCommands.StartupErrorTitle = Player.Properties.Resources.MessageTitleError;
            }

            // 起動引数の本
            if (e.Args.Length > 0)
            {
                // Only the first argument is read as the book path. With no arguments,
                // DaisyBookPath keeps whatever value it already had.
                CommonFunctions.DaisyBookPath = e.Args[0];
            }
            // 第二引数 "True" はオーサリングツールが一時フォルダへ複製した本。終了時に消す
            CommonFunctions.IsClearBook = e.Args.Length > 1 && e.Args[1] == bool.TrueString;

            MainWindow window = new MainWindow();
            this.MainWindow = window;
            window.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (this.startupMutex != null)
            {
                // The mutex is held until exit, so any second start fails for the whole lifetime
                // of this instance.
                this.startupMutex.Dispose();
            }
            base.OnExit(e);
        }
    }
}
