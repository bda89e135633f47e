/*
 * Wraps the Windows Forms folder, open and save dialogs as static calls that each return the
 * chosen path, or null when the dialog ends with anything other than OK.
 */
using System.Windows.Forms;

namespace Velvevio.Renlevan.Player.Commons
{

	public static class CommonDialogUtils
	{
		/// <summary>
		/// フォルダ選択ダイアログ
		/// </summary>
		/// <param name="message">メッセージ</param>
		/// <returns>選択したフォルダパス</returns>
		public static string OpenFolderDialog(string message)
		{
			FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
			// Lets the user create a folder from inside the dialog.
			dialog.ShowNewFolderButton = true;
			dialog.Description = message;
			DialogResult selectedResult = dialog.ShowDialog();
			if (selectedResult != System.Windows.Forms.DialogResult.OK)
			{
				return null;
			}
			return dialog.SelectedPath;
		}

		/// <summary>
		/// ファイル選択ダイアログ
		/// </summary>
		/// <param name="title">タイトル</param>
		/// <param name="filter">ファイル抽出対象文字列</param>
		/// <param name="initdir">初期化フォルダ</param>
		/// <returns>選択したファイルパス</returns>
		public static string OpenFileDialog(string title, string filter, string initdir = null)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.AddExtension = false;
			// The user can only confirm an existing file in an existing folder, and shortcuts are
			// resolved to their target.
			dialog.CheckFileExists = true;
			dialog.CheckPathExists = true;
			dialog.DereferenceLinks = true;
			dialog.Filter = filter;
			dialog.FilterIndex = 1;
			dialog.Multiselect = false;
			// ReadOnlyChecked has no visible checkbox because ShowReadOnly is false below.
			dialog.ReadOnlyChecked = true;
			// RestoreDirectory puts the process current directory back after the dialog closes.
			dialog.RestoreDirectory = true;
			dialog.ShowReadOnly = false;
			dialog.Title = title;
			dialog.ValidateNames = true;
			// A null initdir leaves the starting folder to the dialog's own default.
			dialog.InitialDirectory = initdir;
			DialogResult selectedResult = dialog.ShowDialog();
			if (selectedResult != System.Windows.Forms.DialogResult.OK)
			{
				return null;
			}
			return dialog.FileName;
		}

		/// <summary>
		/// ファイル保存ダイアログ
		/// </summary>
		/// <param name="title">タイトル</param>
		/// <param name="filter">ファイル抽出対象文字列</param>
		/// <param name="initdir">初期化フォルダ</param>
		/// <param name="overWrite">既存ファイルへの上書きを確認なしで許可する</param>
		/// <returns>選択したファイルパス</returns>
		public static string SaveFileDialog(string title, string filter, string initdir, bool overWrite = true)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.AddExtension = true;
			// Neither the file nor its folder has to exist, so a new name can be entered.
			dialog.CheckFileExists = false;
			dialog.CheckPathExists = false;
			dialog.DereferenceLinks = true;
			dialog.Filter = filter;
			dialog.FilterIndex = 1;
			dialog.RestoreDirectory = true;
			dialog.Title = title;
			dialog.ValidateNames = true;
			dialog.InitialDirectory = initdir;
			// Inverted: the default overWrite true turns the overwrite prompt off, while false
			// makes the dialog ask before replacing an existing file.
			dialog.OverwritePrompt = !overWrite;
			DialogResult selectedResult = dialog.ShowDialog();
			if (selectedResult != System.Windows.Forms.DialogResult.OK)
			{
				return null;
			}
			return dialog.FileName;
		}
	}
}
