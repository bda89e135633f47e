/*
 * Exposes the application's lifecycle and file-open actions as static commands, each created on
 * first use, for binding. The start action either reports a flagged startup error and shuts down,
 * or restores the window layout, loads voice settings when speech initialized, initializes the
 * player and opens any book path already set. The file-open action stops playback, collects a path
 * through the common-dialog command into a throwaway view model, checks it and opens it. The exit
 * action disposes audio and speech, saves layout and settings, and may delete the opened book's
 * folder. CommonFunctions.DaisyBookPath and IsClearBook are the state these actions share.
 */
using System;
using System.Windows.Input;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.ViewModels;
using System.Windows;
using Velvevio.Utility.Content;
using System.IO;
using Velvevio.Renlevan.Player.Commons;

namespace Velvevio.Renlevan.Player.Commands
{
    /// <summary>
	/// アプリケーション制御コマンド
	/// </summary>
	public static class ApplicationCommands
	{
		/// <summary>
		/// アプリケーション開始コマンド
		/// </summary>
		private static BaseCommand applicationStartCommand;
        public static BaseCommand ApplicationStartCommand
        {
            get
            {
                // Created on first read and reused afterwards, so every binding to this property
                // shares one command instance; the null predicate leaves CanExecute always true.
                if (applicationStartCommand == null)
                {
                    applicationStartCommand = new BaseCommand(OnApplicationStart, null);
                }

                return applicationStartCommand;
            }
        }

		/// <summary>
		/// アプリケーション終了コマンド
		/// </summary>
		private static PlayStopBaseCommand applicationExitCommand;
        public static PlayStopBaseCommand ApplicationExitCommand
        {
            get
            {
                if (applicationExitCommand == null)
                {
                    applicationExitCommand = new PlayStopBaseCommand(OnApplicationExit, null);
                }

                return applicationExitCommand;
            }
        }

		/// <summary>
		/// アプリケーションクローズコマンド
		/// </summary>
		private static BaseCommand applicationCloseCommand;
        public static BaseCommand ApplicationCloseCommand
        {
            get
            {
                if (applicationCloseCommand == null)
                {
                    applicationCloseCommand = new BaseCommand(OnApplicationClose, null);
                }

                return applicationCloseCommand;
            }
        }

        #region ウィンドウ制御コマンド

        /// <summary>
		/// ウィンドウ デフォルトコマンド
		/// </summary>
		private static BaseCommand windowDefaultCommand;
        public static BaseCommand WindowDefaultCommand
        {
            get
            {
                if (windowDefaultCommand == null)
                {
					// The window-default action is WindowStateManager.SetDefaultEDockLayout
					// itself, with no wrapper method in this class.
					windowDefaultCommand = new BaseCommand(WindowStateManager.SetDefaultEDockLayout, null);
                }

                return windowDefaultCommand;
            }
        }
        #endregion //ウィンドウ制御コマンド

		/// <summary>
		/// ファイルオープンコマンド
		/// </summary>
		private static BaseCommand fileOpenCommand;
        public static BaseCommand FileOpenCommand
        {
            get
            {
                if (fileOpenCommand == null)
                {
                    fileOpenCommand = new BaseCommand(OnFileOpenCommand, null);
                }

                return fileOpenCommand;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether startup error.
        /// </summary>
        public static bool IsStartupError { get; set; }

        /// <summary>
        /// Gets or sets startup error message.
        /// </summary>
        public static string StartupErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets startup error title.
        /// </summary>
        public static string StartupErrorTitle { get; set; }

        /// <summary>
        /// ファイルを開く
        /// </summary>
        public static void OnFileOpenCommand()
        {

            // Playback is stopped before the dialog opens, so it stays stopped even when the user
            // then cancels.
            PlayerCommands.StopPlayerCommand.Execute(null);

            CommonDialogCommandParameter cdArgs = new CommonDialogCommandParameter();
            cdArgs.DialogType = CommonDialogCommandParameter.DialogTypes.File;
            cdArgs.DialogTitleOrMessage = Velvevio.Renlevan.Player.Properties.Resources.MainMenuOpenFile;
            cdArgs.DialogFileFilter = Velvevio.Renlevan.Player.Properties.Resources.FileDialogFilterOpen;
            cdArgs.BindInitDirectoryName = CommonFunctions.GetAppDataPath();
            // The chosen path is read back from FilePath on bindViewModel after the dialog command
            // returns, so this name must match that property.
            cdArgs.BindPropertyName = "FilePath";
            MainHeaderPanelViewModel bindViewModel = new MainHeaderPanelViewModel();
            cdArgs.BindViewModel = bindViewModel;

            // Cleared first so an empty FilePath afterwards means no file was chosen, and the
            // method returns without touching the current book.
            bindViewModel.FilePath = string.Empty;
            CallWindowCommands.CallCommonDialogCommand.Execute(cdArgs);

            if (string.IsNullOrEmpty(bindViewModel.FilePath))
            {
                return;
            }

            // The text view is reset before the path is validated, so an unsupported or missing
            // file still leaves it cleared.
            WindowStateManager.TextViewModel.OnInit();

            // Because && binds tighter than ||, this reads as (no accepted ending) || (file
            // missing). Endings match without case, so 'Book\NCC.HTML' and 'a.EPUB' pass; an
            // existing 'notes.txt' fails the first part and a missing 'x.opf' fails the second.
            if (!bindViewModel.FilePath.EndsWith("ncc.html", StringComparison.OrdinalIgnoreCase) && 
                !bindViewModel.FilePath.EndsWith("ncc.htm", StringComparison.OrdinalIgnoreCase) &&
                !bindViewModel.FilePath.EndsWith(".opf", true, null) &&
                !bindViewModel.FilePath.EndsWith(".epub", true, null) || !System.IO.File.Exists(bindViewModel.FilePath))
            {
                MessageManager.Error(Properties.Resources.MessageErrorUnsupportedOpenFileType);
            }
            else
            {
				// IsClearBook is reset so OnApplicationExit will not delete the folder of a book
				// opened this way.
				CommonFunctions.DaisyBookPath = bindViewModel.FilePath;
				CommonFunctions.IsClearBook = false;
				PlayerCommands.Open();
                // Section focus and the window-title refresh happen only when the player reports
                // IsAnalyze after Open.
                if (DaisyPlayerSingleton.Instance.IsAnalyze)
                {
                    if (WindowStateManager.SectionViewModel.WindowVisibility == System.Windows.Visibility.Visible)
                    {
                        WindowStateManager.SectionViewModel.ListViewControl.Focus();
                    }
                	MainWindowViewModel viewModel = WindowStateManager.MainWindow.DataContext as MainWindowViewModel;
                    viewModel.RefleshWindowTitle();
                }
 
            }


        }

		/// <summary>
		/// アプリケーション開始イベント
		/// </summary>
		private static void OnApplicationStart()
		{

			// The message and title shown are whatever was set before this command runs; shutdown
			// is requested and the return skips all loading.
			if(IsStartupError)
			{
				MessageBox.Show(StartupErrorMessage, StartupErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
				ApplicationCloseCommand.Execute();
				return;
			}
			
			// Main window state, ribbon setting and dock layout are restored in this order before
			// any book is opened.
			WindowStateManager.LoadMainWindowState();
			WindowStateManager.LoadRibbonSetting();
			WindowStateManager.LoadDockLayout();

			// Voice settings load only when speech initialized; otherwise an error is shown and
			// startup carries on without them.
			if (TtsSingleton.Instance.IsOriginalInit)
			{
				//オリジナル音声読み込み
				WindowStateManager.LoadTtsSetting();
				//SAPI音声読み込み
				WindowStateManager.LoadSapiSetting();
			}
			else
			{
				MessageManager.Error(Velvevio.Renlevan.Player.Properties.Resources.MessageErrorTtsInitialize);
			}

			PlayerCommands.Initialize();

			// The bookmark file limit is copied from user settings after Initialize and before any
			// startup book is opened.
			DaisyPlayerSingleton.Instance.BookmarkFileMaxNum = Velvevio.Renlevan.Player.Properties.Settings.Default.BookmarkFileMaxNum;

			// Opens a book whose path was already set at startup; unlike OnFileOpenCommand, this
			// path does not refresh the window title.
			if (!string.IsNullOrEmpty(CommonFunctions.DaisyBookPath))
			{
				PlayerCommands.Open();

				if (DaisyPlayerSingleton.Instance.IsAnalyze)
				{
					if (WindowStateManager.SectionViewModel.WindowVisibility == System.Windows.Visibility.Visible)
					{
						WindowStateManager.SectionViewModel.ListViewControl.Focus();
					}
				}
			}
		}

		/// <summary>
		/// アプリケーション終了イベント
		/// </summary>
		private static void OnApplicationExit()
		{
			// Audio and speech are disposed before layouts and settings are saved.
			AudioPlayerSingleton.Instance.Dispose();
			TtsSingleton.Instance.Dispose();

			WindowStateManager.SaveDockLayout();
			WindowStateManager.SaveRibbonSetting();
			WindowStateManager.SaveMainWindowState();
			WindowStateManager.SavePlaySetting();

			PlayerCommands.Filnalize();
            // User settings are written last, after the Save calls and Filnalize.
            Velvevio.Renlevan.Player.Properties.Settings.Default.Save();

			if (CommonFunctions.IsClearBook)
			{
				// Deletes recursively the whole directory holding the book file: for
				// 'X\Book1\ncc.html' the folder 'X\Book1' and everything in it is removed.
				Directory.Delete(Path.GetDirectoryName(CommonFunctions.DaisyBookPath), true);
			}
		}

		/// <summary>
		/// アプリケーションクローズイベント
		/// </summary>
		private static void OnApplicationClose()
		{
			// Ends the WPF application; the startup-error branch reaches here through
			// ApplicationCloseCommand.
			Application.Current.Shutdown();
		}
	}
}
