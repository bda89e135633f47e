/*
 * Handles the main header's open-file command. It stops playback and has a common dialog write the
 * chosen path into FilePath. It opens the book only when the path ends in .opf or .epub and the
 * file exists. The command is created on first read and runs OnFileOpenCommand. After a successful
 * analysis, the heading list gets focus if it is visible, and the main window title is rebuilt
 * from the loaded book.
 */
using System.IO;

using Velvevio.Renlevan.Player.Commands;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.Properties;

namespace Velvevio.Renlevan.Player.ViewModels
{
	public class MainHeaderPanelViewModel : ViewModelBase
	{
		#region コマンド
		/// <summary>
		///  ファイルを開くコマンド
		/// </summary>
		protected BaseCommand fileOpenCommand;
		public BaseCommand FileOpenCommand
		{
			get
			{
				if (fileOpenCommand == null)
				{
					fileOpenCommand = new BaseCommand(new SimpleAction(OnFileOpenCommand));
				}
				return fileOpenCommand;
			}
		}
		#endregion

		#region プロパティ
		protected string filePath = string.Empty;
		public string FilePath
		{
			get
			{
				return filePath;
			}
			set
			{
				filePath = value;
				OnPropertyChanged("FilePath");			//	ファイル名を通知
			}
		}
		#endregion

		#region アクション
		public void OnFileOpenCommand()
		{
			PlayerCommands.StopPlayerCommand.Execute(null);
			var param = new CommonDialogCommandParameter();
			param.DialogType = CommonDialogCommandParameter.DialogTypes.File;
			param.DialogTitleOrMessage = Resources.MainMenuOpenFile;
			param.DialogFileFilter = Resources.FileDialogFilterOpen;
			param.BindInitDirectoryName = CommonFunctions.GetAppDataPath();
			// The dialog is bound by property name to this view model, so its result arrives
			// through the FilePath setter.
			param.BindPropertyName = "FilePath";
			param.BindViewModel = this;
			// FilePath is cleared first so that a dialog that sets no value leaves it empty and
			// the check below returns.
			FilePath = string.Empty;
			//ファイルオープンダイアログを使ってファイルを取得
			CallWindowCommands.CallCommonDialogCommand.Execute(param);
			// Returning here leaves the text view and the current book untouched.
			if (string.IsNullOrEmpty(FilePath))
			{
				return;
			}
			//テキスト表示ビューモデルをクリア
			WindowStateManager.TextViewModel.OnInit();
			//ファイルの存在チェック
			if ((FilePath.EndsWith(".opf", System.StringComparison.CurrentCultureIgnoreCase) ||
				FilePath.EndsWith(".epub", System.StringComparison.CurrentCultureIgnoreCase)) &&
				File.Exists(FilePath))
			{	// 指定ファイル有
				// The book path and flag are set before PlayerCommands.Open(), which runs after
				// them.
				CommonFunctions.DaisyBookPath = FilePath;
				CommonFunctions.IsClearBook = false;
				PlayerCommands.Open();
				if (DaisyPlayerSingleton.Instance.IsAnalyze)
				{
					if (WindowStateManager.SectionViewModel.WindowVisibility == System.Windows.Visibility.Visible)
					{
						WindowStateManager.SectionViewModel.ListViewControl.Focus();				//	見出し一覧にフォーカスを設定
					}
					(WindowStateManager.MainWindow.DataContext as MainWindowViewModel).RefleshWindowTitle();	//	文書名をタイトルに設定
				}
			}
			else
			{	// 拡張子がopf,epub以外、またはファイルが無い場合
				// The extension test ignores case, so "Book.EPUB" passes; an unsupported extension
				// and a missing file get the same message.
				Velvevio.Renlevan.Player.Commons.MessageManager.Error(Resources.MessageErrorUnsupportedOpenFileType);
				return;
			}
		}
		#endregion
	}
}
