/*
 * Provides the application-wide commands as lazily created static command objects: startup and
 * shutdown, importing text, text files, exported archives, DAISY and EPUB content into the open
 * project, exporting sections to an archive, and starting the QA player and PDF viewer. Each
 * import or export fills a ContentConverterArgs on the UI thread, runs ContentConverter steps on a
 * worker behind a ProgressDialog, and maps a failed result to a CommandExecuteException. Converter
 * events call static handlers that fill shared static maps and lists. The UI thread reads them
 * afterwards for undo entries or cleanup, and a run clears them before converting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using Microsoft.VisualBasic;
using Velvevio.Utility.Audio;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Operation;
using Velvevio.Utility.Content.Single;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Utility.Event;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.DialogWindows;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.PDFViewer;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using ContentConverterArgs = Velvevio.Utility.Content.ContentConverter.ContentConverterArgs;

namespace Velvevio.Renlevan.Authoring.Commands
{
	/// <summary>
	/// アプリケーション全体に関わるコマンドです。
	/// </summary>
	public static class ApplicationCommands
	{
		/// <summary>
		/// プレイヤープロセス名
		/// </summary>
		private static string playerName = Properties.Resources.QAPlayerApplicationName;

		/// <summary>
		/// Each command property below creates its command on first read and returns that same
		/// instance afterwards. The null check takes no lock.
		/// </summary>
		private static BaseCommand applicationStartCommand = null;
		public static BaseCommand ApplicationStartCommand
		{
			get
			{
				if (applicationStartCommand == null)
				{
					applicationStartCommand = new BaseCommand(new SimpleAction(OnApplicationStart));
				}
				return applicationStartCommand;
			}
		}

		private static BaseCommand applicationExitCommand = null;
		public static BaseCommand ApplicationExitCommand
		{
			get
			{
				if (applicationExitCommand == null)
				{
					applicationExitCommand = new BaseCommand(new SimpleAction(OnApplicationExit));
				}
				return applicationExitCommand;
			}
		}

		private static BaseCommand applicationCloseCommand = null;
		/// <summary>
		/// PlayStopBaseCommand is given CanApplicationClose as its predicate, so the close command
		/// is refused while a recording is in progress.
		/// </summary>
		public static BaseCommand ApplicationCloseCommand
		{
			get
			{
				if (applicationCloseCommand == null)
				{
					applicationCloseCommand = new PlayStopBaseCommand(
						new SimpleAction(OnApplicationClose),
							new System.Predicate<object>(CanApplicationClose));
				}
				return applicationCloseCommand;
			}
		}

		private static BaseCommand windowDefaultCommand = null;
		public static BaseCommand WindowDefaultCommand
		{
			get
			{
				if (windowDefaultCommand == null)
				{
					// The layout reset command calls WindowStateManager.SetDefaultEDockLayout
					// directly and takes no parameter.
					windowDefaultCommand = new BaseCommand(new SimpleAction(WindowStateManager.SetDefaultEDockLayout));
				}
				return windowDefaultCommand;
			}
		}

		/// <summary>
		/// 起動時エラーが発生しているか
		/// </summary>
		public static bool IsStartupError { get; set; }
		/// <summary>
		/// 起動時エラーメッセージ
		/// </summary>
		public static string StartupErrorMessage { get; set; }
		/// <summary>
		/// 起動時エラータイトル
		/// </summary>
		public static string StartupErrorTitle { get; set; }

		/// <summary>
		/// Runs once at startup. If an earlier step set IsStartupError, it shows the stored message
		/// and title with a stop icon, closes through ApplicationCloseCommand and returns before
		/// any layout or engine is touched. Otherwise it loads window, ribbon and dock layouts,
		/// applies the TTS settings, and then copies saved settings into the sound, undo and editor
		/// objects.
		/// </summary>
		private static void OnApplicationStart()
		{
			if (IsStartupError)
			{
				MessageBox.Show(
					StartupErrorMessage,
					StartupErrorTitle,
					MessageBoxButton.OK,
					MessageBoxImage.Stop
				);
				// Going through the close command means CanApplicationClose and the backup-mode
				// question in OnApplicationClose still apply on this error path.
				ApplicationCloseCommand.Execute();
				return;
			}

			// Window state is loaded before the ribbon and dock layouts. OnApplicationExit saves
			// them in the reverse order.
			WindowStateManager.LoadMainWindowState();

			//  Ribbonの設定を読み込みます。
			WindowStateManager.LoadRibbonSetting();

			//  ドッキングの設定を読み込みます。
			WindowStateManager.LoadDockLayout();

			System.Web.HttpUtility.HtmlDecode(string.Empty);

			// TTS settings are applied only when the engine reports it initialised. Otherwise an
			// initialisation error is shown and startup carries on without TTS settings.
			if (TtsSingleton.Instance.IsInit)
			{
				TtsSettings settings = new TtsSettings();
				try
				{
					// A FileNotFoundException from ApplySettings leads to an OK/Cancel question.
					// OK opens the TTS settings dialog with a fresh view model, and Cancel leaves
					// the settings unapplied. Any other exception only shows the generic TTS
					// settings error.
					settings.ApplySettings();
				}
				catch (FileNotFoundException)
				{
					if (MessageManager.QuestionOKCancel(Properties.Resources.DictionaryFileNotFoundLocationReSet) == MessageBoxResult.OK)
					{
						DialogWindows.ViewModel.TtsSettingViewModel viewModel = new DialogWindows.ViewModel.TtsSettingViewModel();
						CallWindowCommands.CallTtsSettingCommand.Execute(viewModel);
					}
				}
				catch (Exception)
				{
					MessageManager.Error(Properties.Resources.MessageErrorTtsSetting);
				}
			}
			else
			{
				MessageManager.Error(Properties.Resources.MessageErrorTtsInitialize);
			}

			// Values flow in two directions here: the recording mute flag is copied from the
			// recorder into the settings, while auto play, undo stack size and itemization nest
			// depth are copied from the settings into the running objects.
			Properties.Settings.Default.RecordingIsPlayingMute = RecordSoundSingleton.Instance.PlayMute;
			PlaySoundSingleton.Instance.IsAutoPlay = Properties.Settings.Default.IsAutoPlay;
			DaisyAuthoringSingleton.Instance.MaxSize = Properties.Settings.Default.MaxUndoStackSize;
                WindowStateManager.SentenceEditViewModel.BrowserControl.ItemizationNestMax = Velvevio.Renlevan.Authoring.Properties.Settings.Default.ItemizationNestMax;
        }

		/// <summary>
		/// アプリケーションの終了時の処理です。
		/// </summary>
		private static void OnApplicationExit()
		{
			// Shutdown order: close the PDF viewer, close the project with the resume flag set,
			// save dock, ribbon and window state, save the settings, and only then dispose the
			// player, recorder, TTS, OCR and style resources. The project is therefore closed
			// while those engines still exist.
			PDFViewerCommands.CloseViewerDialogCommand.ExecuteWithCan(null);

			// The flag is set before CloseCommand runs, so the close sees it set.
			ProjectCommands.IsSaveResumeLastPhraseID = true;
			ProjectCommands.CloseCommand.Execute(null);

			//  ドッキングの設定を保存します。
			WindowStateManager.SaveDockLayout();

			//  Ribbonの設定を保存します。
			WindowStateManager.SaveRibbonSetting();

			//  ウィンドウの状態を保存します。
			WindowStateManager.SaveMainWindowState();

			Properties.Settings.Default.Save();
			PlaySoundSingleton.Instance.Dispose();
			RecordSoundSingleton.Instance.Dispose();
			TtsSingleton.Instance.Dispose();
			OcrEngineSingleton.Instance.Dispose();
			StyleCommands.Dispose();
		}

		/// <summary>
		/// Closing is allowed only when no recording is running. The parameter is ignored.
		/// </summary>
		private static bool CanApplicationClose(object parameter)
		{
			return !CanCommand.IsRecording();
		}

		/// <summary>
		/// アプリケーションを閉じる時の処理です。
		/// </summary>
		private static void OnApplicationClose()
		{
			//  バックアップ状態でアプリケーションが終了しようとしていたら、確認メッセージを表示する
			if (CanCommand.IsBackupMode())
			{
				// In backup mode the user confirms first. Cancel keeps the application running,
				// and OK rolls the project back before shutdown by passing a one-element array
				// whose element is null.
				if (MessageManager.QuestionOKCancel(Properties.Resources.MessageQuestionBackupCommit) == MessageBoxResult.Cancel)
				{
					return;
				}

				ProjectCommands.RollbackProjectCommand.Execute(new object[1]);
			}

			// Shutdown itself does not call OnApplicationExit. Saving layouts and disposing
			// engines happen only in that method.
			Application.Current.Shutdown();
		}

		/// <summary>
		/// A single shared DialogOKCommand, created on first read like the other command
		/// properties.
		/// </summary>
		public static DialogOKCommand DialogOKCommand
		{
			get
			{
				if (dialogOKCommand == null)
				{
					dialogOKCommand = new DialogOKCommand();
				}
				return dialogOKCommand;
			}

		}
		private static DialogOKCommand dialogOKCommand = null;

		private static BaseCommandGenericArg<object[]> importTextCommand = null;
		/// <summary>
		/// The object array holds [0] source path, [1] the section value stored as the only entry
		/// of Sections, and [2] the sentence separators. Because of the as cast, [2] becomes null
		/// if it is not a List&lt;string&gt;.
		/// </summary>
		public static BaseCommandGenericArg<object[]> ImportTextCommand
		{
			get
			{
				if (importTextCommand == null)
				{
					importTextCommand =
						new BaseCommandGenericArg<object[]>(new System.Action<object[]>(OnImportText));
				}
				return importTextCommand;
			}
		}

		/// <summary>
		/// テキスト取込みの処理です。
		/// </summary>
		private static void OnImportText(object[] parameters)
		{
			// Picks an unused HTML file name in the project workspace from HtmlFileNameTemplate,
			// with 99999 as the limit. It is the intermediate target of the text-to-HTML step and
			// is deleted again if the import fails.
			string workspace = WindowStateManager.ProjectViewModel.SelectedItem.Workspace;
			string fileName = CommonFunctions.GetNewFileName(workspace,
				Properties.Resources.HtmlFileNameTemplate, 99999);

			ContentConverterArgs args = new ContentConverterArgs();
			args.SrcPath = (string)parameters[0];
			args.DestPath = Path.Combine(workspace, fileName);
			args.DatabasePath = DaisyAuthoringSingleton.Instance.GetDataBasePath();
			args.Info.FormatCommonID = Properties.Resources.ImportTextCommonIDFormat;
			args.Info.IsCommonID = true;
			args.Sections = new string[] { (string)parameters[1] };
			// The converter's BaseIndex is taken from the project's MaxTextID as the starting
			// point for numbering the imported text.
			args.BaseIndex = (int)WindowStateManager.ProjectViewModel.SelectedItem.Model.MaxTextID;
			args.SentenceSeparate = parameters[2] as List<string>;

			ProgressDialog dialog = new DialogWindows.ProgressDialog();
			dialog.DoWork += new DoWorkEventHandler(ImportTextSet);
			// ShowDialog runs ImportTextSet on a worker and returns false when the work did not
			// succeed. On failure the element cache is refreshed and the intermediate HTML
			// deleted, then dialog.Result picks the exception. Cancel becomes a cancel error,
			// Ignore a database access error tagged Import, and anything else rethrows the
			// worker's exception held in ResultArgument.
			if (!dialog.ShowDialog(false, Properties.Resources.ProgressDialogImportTitle,
				Properties.Resources.ProgressDialogImportMessage1, 100, args))
			{
				DaisyAuthoringSingleton.Instance.RefreshProjectElements();
				File.Delete(Path.Combine(workspace, fileName));
				switch (dialog.Result)
				{
					case System.Windows.Forms.DialogResult.Cancel:
						throw new CommandExecuteException(ExecuteErrorType.Cancel);
					case System.Windows.Forms.DialogResult.Ignore:
						throw new CommandExecuteException(ExecuteErrorType.DBAccess, "Import");
					default:
						throw dialog.ResultArgument as Exception;
				}
			}
			// The element cache is refreshed before OpenCommand reloads the project, so the reopen
			// reads the state that includes the imported sections.
			DaisyAuthoringSingleton.Instance.RefreshProjectElements();
			ProjectCommands.OpenCommand.Execute(WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID);
		}

		/// <summary>
		/// txt/html→xmlへの変換反映（ワーカスレッド）
		/// </summary>
		private static void ImportTextSet(object sender, DoWorkEventArgs args)
		{
			// Runs on the worker in two stages that share one ContentConverterArgs. The
			// text-to-HTML stage writes DestPath. The args are then rewired so that HTML file
			// becomes the source and the project ID becomes the destination for the
			// HTML-to-database stage.
			ContentConverter converter = new ContentConverter(Properties.Settings.Default.AppDataPath);
			converter.Text2HtmlConverter(sender, args);

			ContentConverterArgs convertArgs = args.Argument as ContentConverterArgs;
			convertArgs.SrcPath = convertArgs.DestPath;
			convertArgs.DestPath = WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID;

			// sender is the BackgroundWorker behind the progress dialog. Reporting 0 percent with
			// a new message marks the start of the second stage.
			BackgroundWorker worker = sender as BackgroundWorker;
			worker.ReportProgress(0, Properties.Resources.ProgressDialogImportMessage2);

			converter.Html2DBConverter(sender, args);
		}

		/// <summary>
		/// テキストファイルの取込みの処理です。
		/// </summary>
		private static BaseCommandGenericArg<object[]> importTextFileCommand = null;
		public static BaseCommandGenericArg<object[]> ImportTextFileCommand
		{
			get
			{
				if (importTextFileCommand == null)
				{
					// Unlike ImportTextCommand, this command is created with IsUndoRedoMode and
					// IsBeforeStatus set, and OnImportTextFile pushes its own two undo entries.
					importTextFileCommand =
						new BaseCommandGenericArg<object[]>(new System.Action<object[]>(OnImportTextFile))
						{
							IsUndoRedoMode = true,
							IsBeforeStatus = true,
						};
				}
				return importTextFileCommand;
			}
		}

		/// <summary>
		/// Reads a string value under HKEY_LOCAL_MACHINE. If the key is missing, OpenSubKey returns
		/// null and the resulting NullReferenceException is swallowed, so the result stays an empty
		/// string. A missing value under an existing key gives null instead.
		/// </summary>
		private static string GetRegValue(string keyName, string getValueName)
		{
			string value = string.Empty;

			try
			{
				Microsoft.Win32.RegistryKey regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
				value = (string)regkey.GetValue(getValueName);
				regkey.Close();
			}
			catch (NullReferenceException)
			{ }

			return value;
		}

		/// <summary>
		/// Copies without overwriting existing files, unless the destination folder has to be
		/// created.
		/// </summary>
		private static void CopyDirectory(string sourcePath, string destPath)
		{
			CopyDirectory(sourcePath, destPath, false);
		}

		/// <summary>
		/// Copies a folder tree recursively. A destination that does not exist is created with the
		/// source folder's attributes, and overwrite is switched on for it and everything below,
		/// because nothing there can be replaced. In an existing destination, existing files are
		/// kept unless overwrite is true, and subfolders inherit the current value. Example: with
		/// overwrite false into an existing folder, a.txt already present is kept and b.txt is
		/// copied, while a subfolder missing there receives all its files.
		/// </summary>
		private static void CopyDirectory(string sourcePath, string destPath, bool overwrite)
		{
			if (!Directory.Exists(destPath))
			{
				Directory.CreateDirectory(destPath);
				File.SetAttributes(destPath, File.GetAttributes(sourcePath));
				overwrite = true;
			}

			if (overwrite)
			{
				foreach (string file in Directory.GetFiles(sourcePath))
				{
					string dest = Path.Combine(destPath, Path.GetFileName(file));
					File.Copy(file, dest, true);
				}
			}
			else
			{
				foreach (string file in Directory.GetFiles(sourcePath))
				{
					string dest = Path.Combine(destPath, Path.GetFileName(file));
					if (!File.Exists(dest))
					{
						File.Copy(file, dest, false);
					}
				}
			}

			foreach (string folder in Directory.GetDirectories(sourcePath))
			{
				string dest = Path.Combine(destPath, Path.GetFileName(folder));
				CopyDirectory(folder, dest, overwrite);
			}
		}

		/// <summary>
		/// テキストファイルの取込みの処理です。
		/// </summary>
		/// <param name="parameters">取込みファイルパス</param>
		private static void OnImportTextFile(object[] parameters)
		{
			// Imports a text file into a new section and records two undo entries. The parameters
			// are [0] file path, [1] code page number, [2] section ID or null, and [3] a
			// List<string> of sentence separators.
			string workspace = WindowStateManager.ProjectViewModel.SelectedItem.Workspace;
			string fileName = CommonFunctions.GetNewFileName(workspace,
				Properties.Resources.HtmlFileNameTemplate, 99999);

			ContentConverterArgs args = new ContentConverterArgs();
			args.SrcPath = (string)parameters[0];
			args.DestPath = Path.Combine(workspace, fileName);
			args.DatabasePath = DaisyAuthoringSingleton.Instance.GetDataBasePath();
			args.Info.FormatCommonID = Properties.Resources.ImportTextCommonIDFormat;
			args.Info.IsCommonID = true;
			// parameters[1] must be a boxed int code page, and Encoding.GetEncoding throws for a
			// code page it does not know.
			args.TextEncoding = Encoding.GetEncoding((int)parameters[1]);
			args.Sections = new string[] { (string)parameters[2] };
			args.BaseIndex = (int)WindowStateManager.ProjectViewModel.SelectedItem.Model.MaxTextID;
			args.Info.IsConvertIndent = Properties.Settings.Default.IsConvertIndent;
			// LimitCount is set to 5000. When the converter then sets args.IsLimit, an Ignore
			// result is reported as LimitError rather than as a database access error.
			args.LimitCount = 5000;
			args.Info.CntInfo = DaisyAuthoringSingleton.Instance.GetContentInfo();
			// Vertical layout is switched on only when the content language equals the name of
			// LanguageTyps.ar. Every other language gets horizontal layout.
			if (args.Info.CntInfo.Language.Equals(LanguageTyps.ar.ToString()))
				args.Info.CntInfo.IsVertical = true;
			else
				args.Info.CntInfo.IsVertical = false;
			args.SentenceSeparate = parameters[3] as List<string>;


			ProgressDialog dialog = new DialogWindows.ProgressDialog();
			dialog.DoWork += new DoWorkEventHandler(ImportTextFileSet);
			if (!dialog.ShowDialog(false, Properties.Resources.ProgressDialogImportTitle,
				Properties.Resources.ProgressDialogImportMessage12, 100, args))
			{
				DaisyAuthoringSingleton.Instance.RefreshProjectElements();
				File.Delete(Path.Combine(workspace, fileName));
				switch (dialog.Result)
				{
					case System.Windows.Forms.DialogResult.Cancel:
						throw new CommandExecuteException(ExecuteErrorType.Cancel);
					case System.Windows.Forms.DialogResult.Ignore:
						if (args.IsLimit)
						{
							throw new CommandExecuteException(ExecuteErrorType.LimitError);
						}
						throw new CommandExecuteException(ExecuteErrorType.DBAccess, "ImportTextFile");
					default:
						throw dialog.ResultArgument as Exception;
				}
			}
			DaisyAuthoringSingleton.Instance.RefreshProjectElements();

			// IsPlayLock is held while OpenCommand reloads the project, so playback is locked
			// during the reopen.
			PlaySoundSingleton.Instance.IsPlayLock = true;
			ProjectCommands.OpenCommand.Execute(WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID);
			PlaySoundSingleton.Instance.IsPlayLock = false;

			// Only the first inserted section is loaded. InsertedSections is filled by the
			// converter, and First throws if it is empty.
			SectionCommands.LoadItemsCommand.Execute(args.InsertedSections.First());

			// First undo entry: a Setting operation on the first inserted section listing all its
			// phrase SyncIDs, including skippable phrases.
			OperationItemSection operationItem = new OperationItemSection();
			operationItem.SectionOperation = OperationItemSection.SectionOperationEnum.Setting;
			operationItem.IsIncludeSkippable = true;
			operationItem.SectionId = args.InsertedSections.First();
			operationItem.PhraseIdList.AddRange(Array.ConvertAll<BaseElement, string>(
				DaisyAuthoringSingleton.Instance.GetPhraseElements(args.InsertedSections.First()).ToArray(),
				element => element.SyncID));
			DaisyAuthoringSingleton.Instance.AddUndoStack(operationItem);

			SectionViewModel viewModel = WindowStateManager.SectionViewModel;
			// When no target section was given, the new section is taken to be the last item of
			// the list. Otherwise it is found by its navigation ID.
			if (parameters[2] == null)
			{
				viewModel.SelectedItem = WindowStateManager.SectionViewModel.Items.Last();
			}
			else
			{
				viewModel.SelectedItem = WindowStateManager.SectionViewModel.FindItemByNaviID(args.InsertedSections.First());
			}

			// Second undo entry: an InsertSection file operation with the inserted section IDs,
			// each section's text path and a new backup file name for it. beforeTexts is stored
			// empty. The nested loop walks the section list, so paths come out in list order
			// rather than in InsertedSections order.
			OperationItemFile operationItemFile = new OperationItemFile();

			List<string> textPaths = new List<string>();
			List<string> backupTextPaths = new List<string>();
			List<string> beforeTexts = new List<string>();

			operationItemFile.OperationType = "InsertSection";
			operationItemFile.SetData("sectionIDs", args.InsertedSections.ToList());
			foreach (SectionViewModel.ViewModelItem item in viewModel.Items)
			{
				for (int i = 0; i < args.InsertedSections.Count(); i++)
				{
					if (item.Model.NaviID == args.InsertedSections[i])
					{
						textPaths.Add(item.Model.TextPath);
						backupTextPaths.Add(CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
					}
				}
			}
			operationItemFile.SetData("TextPaths", textPaths);
			operationItemFile.SetData("backupTextPaths", backupTextPaths);
			operationItemFile.SetData("beforeTexts", beforeTexts);
			DaisyAuthoringSingleton.Instance.AddUndoStack(operationItemFile);
		}

		/// <summary>
		/// Same two stages as ImportTextSet, except that the HTML-to-database stage runs only when
		/// the text-file conversion set args.Result to true. Otherwise the false result reaches the
		/// dialog unchanged.
		/// </summary>
		private static void ImportTextFileSet(object sender, DoWorkEventArgs args)
		{
			ContentConverter converter = new ContentConverter(Properties.Settings.Default.AppDataPath);
			converter.TextFile2HtmlConverter(sender, args);
			bool result = (bool)args.Result;
			if (result)
			{
				ContentConverterArgs convertArgs = args.Argument as ContentConverterArgs;
				convertArgs.SrcPath = convertArgs.DestPath;
				convertArgs.DestPath = WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID;

				BackgroundWorker worker = sender as BackgroundWorker;
				worker.ReportProgress(0, Properties.Resources.ProgressDialogImportMessage22);

				converter.Html2DBConverter(sender, args);
			}
		}

		/// <summary>
		/// zipファイルの取込みの処理です。
		/// </summary>
		private static BaseCommandGenericArg<object[]> importZipFileCommand = null;
		public static BaseCommandGenericArg<object[]> ImportZipFileCommand
		{
			get
			{
				if (importZipFileCommand == null)
				{
					importZipFileCommand = new BaseCommandGenericArg<object[]>(
						new System.Action<object[]>(OnImportZipFile))
						{
							IsUndoRedoMode = true,
							IsBeforeStatus = true,
						};
				}
				return importZipFileCommand;
			}
		}
		
		/// <summary>
		/// zipファイルの取込みの処理です。
		/// </summary>
		/// <param name="parameters">取込みファイルパス</param>
		private static void OnImportZipFile(object[] parameters)
		{
			// Imports an archive made by the export command. IsCommitLock is held for the whole
			// import and released in finally, also when a CommandExecuteException is thrown. The
			// parameters used are [0] archive path, [2] section ID and [3] a BookInfoTypes
			// choosing whether the archive's book information is converted.
			DaisyAuthoringSingleton.Instance.IsCommitLock = true;

			try
			{
				RecordSoundSingleton.Instance.SetStartRecImmediate(true);

				ContentConverterArgs args = new ContentConverterArgs();
				// The archive is unpacked into an import folder under the temp path.
				// ImportZipFileSet deletes and recreates it first and removes it again in its own
				// finally.
				args.SrcPath = Path.Combine(CommonFunctions.GetTempPath(), "import");
				args.DestPath = WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID;
                args.DatabasePath = DaisyAuthoringSingleton.Instance.GetDataBasePath();
				args.Info.FormatCommonID = Properties.Resources.ImportTextCommonIDFormat;
				args.Info.IsCommonID = true;
				args.ArchivePath = (string)parameters[0];
				args.Sections = new string[] { (string)parameters[2] };

				// cancelImgCopy and checkVersion are static and set by the worker, so they are
				// reset here; otherwise they would keep the previous import's values.
				cancelImgCopy = false;
				checkVersion = true;

				args.IsConvertContentInfo = false;
				// The is test guards the cast, so a parameters[3] of another type leaves book
				// information unconverted, the same as any value other than Use.
				if (parameters[3] is BookInfoTypes && (BookInfoTypes)parameters[3] == BookInfoTypes.Use)
				{
					args.IsConvertContentInfo = true;
					args.Info.CntInfo = DaisyAuthoringSingleton.Instance.GetContentInfo();
				}

				ProgressDialog dialog = new DialogWindows.ProgressDialog();
				dialog.DoWork += new DoWorkEventHandler(ImportZipFileSet);

				if (!dialog.ShowDialog(false, Properties.Resources.ProgressDialogImportTitle,
					Properties.Resources.ProgressDialogImportMessage3, 100, args))
				{
					// checkVersion is still true when the version check passed, in which case the
					// converter may already have placed files in the workspace. Each recorded copy
					// that still exists is then deleted. An archive rejected as too new stopped
					// before any copying.
					if (checkVersion)
					{
						copyHtmlFiles.ForEach(path => { if (File.Exists(path)) File.Delete(path); });
						copyImgFiles.ForEach(path => { if (File.Exists(path)) File.Delete(path); });
                        copyAudioFiles.ForEach(path => { if (File.Exists(path)) File.Delete(path); });
                        copyPdfFiles.ForEach(path => { if (File.Exists(path)) File.Delete(path); });
                    }
					DaisyAuthoringSingleton.Instance.RefreshProjectElements();
					switch (dialog.Result)
					{
						case System.Windows.Forms.DialogResult.Cancel:
							throw new CommandExecuteException(ExecuteErrorType.Cancel);
						// An Ignore result is refined by the worker's flags. A cancelled rename
						// dialog becomes a user cancel, an archive with a newer format becomes an
						// execution error, and only the remaining cases become a database access
						// error.
						case System.Windows.Forms.DialogResult.Ignore:
							if (cancelImgCopy) throw new CommandExecuteException(ExecuteErrorType.Cancel);
							if (!checkVersion) throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "ImportZipFile");
							throw new CommandExecuteException(ExecuteErrorType.DBAccess, "ImportZipFile");
						default:
							throw dialog.ResultArgument as Exception;
					}
				}
				DaisyAuthoringSingleton.Instance.RefreshProjectElements();

				PlaySoundSingleton.Instance.IsPlayLock = true;
				ProjectCommands.OpenCommand.Execute(WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID);
				PlaySoundSingleton.Instance.IsPlayLock = false;

                SectionCommands.LoadItemsCommand.Execute(args.InsertedSections.First());

				// This undo entry covers all inserted sections and their phrases, where the
				// text-file import records only the first section.
				int i = 0;
				OperationItemSection operationItem = new OperationItemSection();
				operationItem.SectionOperation = OperationItemSection.SectionOperationEnum.Setting;
				operationItem.IsIncludeSkippable = true;
				operationItem.SectionIdList.AddRange(args.InsertedSections);
				operationItem.PhraseIdList.AddRange(Array.ConvertAll<BaseElement, string>(
					DaisyAuthoringSingleton.Instance.GetPhraseElements(args.InsertedSections).ToArray(),
					element => element.SyncID));
				DaisyAuthoringSingleton.Instance.AddUndoStack(operationItem);

				OperationItemFile operationItemFile = new OperationItemFile();

				SectionViewModel viewModel = WindowStateManager.SectionViewModel;

				List<string> textPaths = new List<string>();
				List<string> backupTextPaths = new List<string>();
				List<string> beforeTexts = new List<string>();

				operationItemFile.OperationType = "InsertSection";
				operationItemFile.SetData("sectionIDs", args.InsertedSections.ToList());
				i = 0;
				foreach (SectionViewModel.ViewModelItem item in viewModel.Items)
				{
					for (i = 0; i < args.InsertedSections.Count(); i++)
					{
						if (item.Model.NaviID == args.InsertedSections[i])
						{
							textPaths.Add(item.Model.TextPath);
							backupTextPaths.Add(CommonFunctions.GetNewBackupFileName(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
						}
					}
				}
				// Copied PDF and companion XML files go into the same path lists as section texts,
				// each with a backup name in the workspace PDF folder, so undo handles them like
				// text files. updateFile adds the [replaced image, backup] pairs as imageUpdate.
				foreach (string imagePath in copyPdfFiles)
				{
					string backupTextPath = CommonFunctions.GetNewBackupFileName(CommonFunctions.GetPdfPath(WindowStateManager.ProjectViewModel.SelectedItem.Workspace));

					textPaths.Add(imagePath);
					backupTextPaths.Add(backupTextPath);
				}
				operationItemFile.SetData("TextPaths", textPaths);
				operationItemFile.SetData("backupTextPaths", backupTextPaths);
				operationItemFile.SetData("beforeTexts", beforeTexts);
				operationItemFile.SetData("imageUpdate", updateFile.ToArray());
				DaisyAuthoringSingleton.Instance.AddUndoStack(operationItemFile);
			}
			finally
			{
				// Released in finally so a failed or cancelled import never leaves commits locked.
				DaisyAuthoringSingleton.Instance.IsCommitLock = false;
			}
		}

		/// <summary>
		/// Worker state for the archive import. oldZipFlg is true for an archive without Head.csv
		/// and selects the MSHTML pre-commit path. cancelImgCopy records that the user closed a
		/// rename dialog. checkVersion is false when the archive's format version is newer than
		/// this program's.
		/// </summary>
		private static bool oldZipFlg = false;
		private static bool cancelImgCopy;
		private static bool checkVersion;


		/// <summary>
		/// zipファイルを展開して取り込みます（ワーカスレッド）
		/// </summary>
		private static void ImportZipFileSet(object sender, DoWorkEventArgs args)
		{
			// Worker body of the archive import. It recreates the temp folder, extracts the
			// archive with shift_jis entry names and reads Head.csv to tell old from new format
			// and reject newer versions. It then unpacks an encrypted .ppa when licensed, queues
			// every extracted file except .csv and .ppa for copying, hooks the converter events,
			// clears the shared collections and runs Csv2DBConverter. The temp folder is deleted
			// in finally whatever the outcome.
			ContentConverterArgs convertArgs = (ContentConverterArgs)args.Argument;
			string argPath = convertArgs.SrcPath;
			if (Directory.Exists(argPath))
			{
				CommonFunctions.DeleteDirectory(new DirectoryInfo(argPath));
			}
			Directory.CreateDirectory(argPath);

			string archivePath = convertArgs.ArchivePath;
			using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(archivePath, new Ionic.Zip.ReadOptions { Encoding = Encoding.GetEncoding("shift_jis") }))
			{
				zip.ExtractExistingFile = Ionic.Zip.ExtractExistingFileAction.OverwriteSilently;
				ExtractZipTo(zip, argPath);
			}

			// 保存されているデータ変換ヘッダー情報からバージョンを取り出して判定する
			string headFilePath = argPath + @"\Head.csv";
			// A missing Head.csv marks an old-format archive. CheckZipVersion then returns empty
			// for the same file, so the version check is skipped.
			oldZipFlg = CheckOldZip(headFilePath);

			string zipVersion = CheckZipVersion(headFilePath);
			if (!string.IsNullOrEmpty(zipVersion))
			{
				// The versions are compared as strings with CompareTo, not as numbers. When this
				// program's FormatVersion text sorts before the archive's, Result and checkVersion
				// are set false and the worker returns before the database is touched.
				int intVersion = Properties.Settings.Default.FormatVersion;
				string stringVersion = intVersion.ToString();
				if (stringVersion.CompareTo(zipVersion) < 0)
				{
					args.Result = false;
					checkVersion = false;
					return;
				}
			}

			string[] extractedFiles = Directory.GetFiles(argPath, "*", SearchOption.AllDirectories);
			// An encrypted .ppa entry is handled only when the option licence is active in the
			// registry. It is decrypted with AES to a .zip beside it, extracted into the path with
			// .ppa removed, and both files are deleted. Only the first .ppa found is processed,
			// and a failed decrypt stops the loop and leaves the file in place.
			if (NRActivation.IsOptionLicenceActivationFromRegistry())
			{
				foreach (string path in extractedFiles)
				{
					if (Path.GetExtension(path).Equals(".ppa", StringComparison.OrdinalIgnoreCase))
					{
						Cryption cryption = new Cryption();
						Cryption.CryptionArgs cryptionArgs = new Cryption.CryptionArgs();
						cryptionArgs.Algorithm = Cryption.CryptionAlgorithm.AES;
						cryptionArgs.Key = cryption.CreateIv(convertArgs.SrcPath);
						cryptionArgs.Iv = cryption.CreateKey(convertArgs.SrcPath);
						cryptionArgs.InputFilePath = path;
						cryptionArgs.OutputFilePaht = Path.ChangeExtension(path, ".zip");
						if (!cryption.Decrypt(cryptionArgs))
						{
							break;
						}
						using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(cryptionArgs.OutputFilePaht, new Ionic.Zip.ReadOptions { Encoding = Encoding.GetEncoding("shift_jis") }))
						{
							zip.ExtractExistingFile = Ionic.Zip.ExtractExistingFileAction.OverwriteSilently;
							ExtractZipTo(zip, path.Replace(".ppa", string.Empty));
						}
						File.Delete(path);
						File.Delete(cryptionArgs.OutputFilePaht);
						break;

					}
				}
			}

			// The folder is listed again because the .ppa step may have added files.
			extractedFiles = Directory.GetFiles(argPath, "*", SearchOption.AllDirectories);
			foreach (string path in extractedFiles)
			{
                // Every extracted file except .csv and .ppa goes into CopyFiles. The converter
                // raises ConvertCopyFile for each of them, and Converter_Csv2DBChangeCopyFile
                // chooses its workspace path.
                if (!(Path.GetExtension(path).Equals(".csv", StringComparison.OrdinalIgnoreCase) || Path.GetExtension(path).Equals(".ppa", StringComparison.OrdinalIgnoreCase)))
                    convertArgs.Info.CopyFiles.Add(path);
			}

			ContentConverter converter = new ContentConverter(Properties.Settings.Default.AppDataPath);
			// These handlers run on this worker during Csv2DBConverter and fill convertFileDic,
			// convertTextDic and the copy lists. The pre-commit hook depends on the format: old
			// archives use the MSHTML version, new ones the LINQ to XML version.
			converter.Csv2DBChangeTextName += new ReturnObjectEventHandler<SimpleEventArgs<string>>(Converter_Csv2DBChangeTextName);
			converter.Csv2DBChangeAudioName += new ReturnObjectEventHandler<SimpleEventArgs<string>>(Converter_Csv2DBChangeAudioName);
			converter.Csv2DBChangedTextID += new EventHandler<SimpleEventArgs<string[]>>(Converter_Csv2DBChangedTextID);
			if (oldZipFlg)
			{
				converter.Csv2DBPreCommit += new ReturnObjectEventHandler<DoWorkEventArgs>(Converter_Csv2DBPreCommit);
			}
			else
			{
				converter.Csv2DBPreCommit += new ReturnObjectEventHandler<DoWorkEventArgs>(Converter_Csv2DBPreCommitXhtml);
			}
			converter.ConvertCopyFile += new ReturnObjectEventHandler<SimpleEventArgs<string[]>>(Converter_Csv2DBChangeCopyFile);

			// The shared collections are static and still hold the previous import's entries, so
			// they are cleared before the converter runs. updateFile is read afterwards by
			// OnImportZipFile for its undo entry.
			convertFileDic.Clear();
			updateFile.Clear();
			convertTextDic.Clear();

			copyHtmlFiles.Clear();
			copyImgFiles.Clear();
			copyAudioFiles.Clear();
            copyPdfFiles.Clear();
            try
			{
				string csvDirPath = argPath + "\\";
				converter.Csv2DBConverter(sender, args, csvDirPath, oldZipFlg);
			}
			finally
			{
				CommonFunctions.DeleteDirectory(new DirectoryInfo(argPath));
			}
		}

		/// <summary>
		/// zipの各エントリを展開先フォルダ内に展開します。
		/// </summary>
		private static void ExtractZipTo(Ionic.Zip.ZipFile zip, string destDir)
		{
			// Builds the full root path with exactly one trailing separator, so a sibling folder
			// whose name begins with the same text cannot pass the prefix test. Each entry path is
			// normalised with GetFullPath, which resolves .. segments. An entry that would land
			// outside root throws IOException before it is written. Example: root C:\tmp\import\
			// and entry ..\x.txt give C:\tmp\x.txt, which fails StartsWith.
			string root = Path.GetFullPath(destDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			foreach (Ionic.Zip.ZipEntry entry in zip)
			{
				string target = Path.GetFullPath(Path.Combine(root, entry.FileName));
				if (!target.StartsWith(root, StringComparison.OrdinalIgnoreCase))
				{
					throw new IOException("Archive entry is outside the extraction folder: " + entry.FileName);
				}
				// Extract writes under root using the entry's own name, which the check above has
				// already confirmed stays inside root.
				entry.Extract(root, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
			}
		}

		/// <summary>
		/// Called from the pre-commit hooks. It first re-encodes each audio file in copyAudioFiles
		/// to the project's format, through a temp file that then replaces the original. For
		/// old-format archives it then converts each copied HTML file in place from HTML4 to HTML5.
		/// It returns at the first failed file or pending cancel, leaving Result as last set, and
		/// any exception sets Result false.
		/// </summary>
		private static void ConvertFiles(object sender, DoWorkEventArgs args)
		{
			int i = 0;
			try
			{
				BackgroundWorker worker = null;
				if (sender is BackgroundWorker)
				{
					worker = ((BackgroundWorker)sender);
				}

				if (copyAudioFiles.Count() != 0)
				{
					if (worker != null)
					{
						worker.ReportProgress(0, Properties.Resources.ProgressDialogImportMessage41);
					}
					ContentConverterArgs args1 = args.Argument as ContentConverterArgs;
					foreach (string srcPath in copyAudioFiles)
					{
						// The temp WAV name is chosen in args1.SrcPath, which is the extraction
						// folder during the archive import. After a successful conversion the
						// source is deleted and the temp file moved onto its name.
						string outputPath = args1.SrcPath;
						string destPath = Path.Combine(outputPath, CommonFunctions.GetNewFileName(outputPath,
							Properties.Resources.AudioFileNameTemplate, 99999));
						// Progress is the share of audio files done: with 4 files the reports are
						// 25, 50, 75 and 100.
						worker.ReportProgress(100 * ++i / copyAudioFiles.Count());
						args.Result = WAVConverter(srcPath, destPath);
						if ((bool)args.Result)
						{
							File.Delete(srcPath);
							File.Move(destPath, srcPath);
						}
						if (!(bool)args.Result || ((BackgroundWorker)sender).CancellationPending)
							return;
					}
				}

				if (oldZipFlg)
				{
					ContentConverter converter = new ContentConverter(Properties.Settings.Default.AppDataPath);
					ContentConverterArgs args1 = args.Argument as ContentConverterArgs;
					// For the HTML4-to-HTML5 pass, CopyFiles is cleared and each file is both
					// source and destination. BasePercentProgress and Denominator give the
					// converter this file's slice of the bar: with 4 files the slices start at 0,
					// 25, 50 and 75 percent.
					args1.Info.CopyFiles.Clear();
					args1.Info.FormatTextName = Properties.Resources.ExportHtmlNameFormat;
					i = 0;

					if (worker != null)
					{
						worker.ReportProgress(0, Properties.Resources.ProgressDialogImportMessage31);
					}

					foreach (string htmlPath in copyHtmlFiles)
					{
						args1.SrcPath = htmlPath;
						args1.DestPath = htmlPath;

						converter.BasePercentProgress = 100 * i++ / copyHtmlFiles.Count();
						converter.Denominator = copyHtmlFiles.Count();

						converter.HTML42HTML5Converter(sender, args);
						if (!(bool)args.Result || ((BackgroundWorker)sender).CancellationPending)
							return;
					}
					// Reset to a base of 0 and a denominator of 1, so later converter calls report
					// over the full range.
					converter.BasePercentProgress = 0;
					converter.Denominator = 1;
				}

				args.Result = true;
			}
			catch
			{
				args.Result = false;
			}
		}

		/// <summary>
		/// ヘッダーファイルが無ければ旧形式のzipとみなします。
		/// </summary>
		private static bool CheckOldZip(string strFilePath)
		{
			// Whether Head.csv exists decides the format: absent means an old archive.
			return !File.Exists(strFilePath);
		}

		/// <summary>
		/// ヘッダーファイルからデータ形式のバージョンを取得します。
		/// </summary>
		private static string CheckZipVersion(string strFilePath)
		{
			// Reads only the first line of Head.csv and splits it on commas. The version is the
			// third field when there are exactly four, so a,b,5,c gives 5. Any other field count
			// or a missing file gives an empty string, and the caller then skips the version
			// check.
			if (File.Exists(strFilePath))
			{
				using (StreamReader reader = new StreamReader(strFilePath))
				{
					string[] columns = reader.ReadLine().Split(',');
					if (columns.Length == 4)
					{
						return columns[2];
					}
				}
			}
			return string.Empty;
		}

		
		/// <summary>
		/// Pre-commit hook for old-format archives, called on the worker by the converter. After
		/// ConvertFiles, it parses each copied HTML file with MSHTML, replaces every non-empty id
		/// on SPAN, IMG and FIGCAPTION through convertTextDic, rewrites IMG src file names through
		/// convertFileDic and saves as XHTML. It returns true to continue, also on cancel with
		/// args.Cancel set, and false on any failure.
		/// </summary>
		private static object Converter_Csv2DBPreCommit(object sender, DoWorkEventArgs args)
		{
			try
			{
				BackgroundWorker worker = null;
				if (sender is BackgroundWorker)
				{
					worker = ((BackgroundWorker)sender);
				}

				ConvertFiles(sender, args);
				if (!(bool)args.Result)
				{
					return false;
				}

				if (worker != null &&
					worker.WorkerSupportsCancellation && worker.CancellationPending)
				{
					args.Cancel = true;
					return true;
				}

				if (worker != null)
				{
					worker.ReportProgress(0, Properties.Resources.ProgressDialogImportMessage31);
				}

				int allCount = convertTextDic.Count();
				int nowCount = 0;
				int percent = 0;

				foreach (string htmlPath in copyHtmlFiles)
				{
					using (HtmlParser parser = new HtmlParser())
					{
						parser.Parse(htmlPath);

						string[] tagList = new string[] { "SPAN", "IMG", "FIGCAPTION" };

						foreach (string tagName in tagList)
						{
							mshtml.IHTMLElementCollection collection = parser.Document.getElementsByTagName(tagName);
							foreach (mshtml.IHTMLElement element in collection)
							{
								if (worker != null &&
									worker.WorkerSupportsCancellation && worker.CancellationPending)
								{
									args.Cancel = true;
									return true;
								}

								if (!string.IsNullOrEmpty(element.id))
								{
									// An id the converter never renamed is missing from
									// convertTextDic, and the indexer throws KeyNotFoundException.
									// The catch below turns that into a false result.
									string convTextID = convertTextDic[element.id];
									element.id = convTextID;
								}

								// Progress is reported only when the whole-number percent rises,
								// measured against the number of renamed IDs. Example: with 200
								// IDs, every second element raises it by one.
								if (worker != null && percent < nowCount * 100 / allCount)
								{
									percent = nowCount * 100 / allCount;
									worker.ReportProgress(percent);
								}
								nowCount++;
							}
						}

						foreach (object objImage in parser.Document.images)
						{
							mshtml.IHTMLElement image = objImage as mshtml.IHTMLElement;
							if (image != null && image.tagName.Equals("IMG"))
							{
								string srcAttribute = image.getAttribute("src", 0) as string;
								string imageSrcOriginal = Path.GetFileName(srcAttribute);
								if (convertFileDic.ContainsKey(imageSrcOriginal))
								{
									string imageSrcConvert = convertFileDic[imageSrcOriginal];
									// Only the file-name part of src is replaced, so its folder
									// part is kept: images/a.png with a.png mapped to b.png
									// becomes images/b.png.
									srcAttribute = srcAttribute.Replace(imageSrcOriginal, imageSrcConvert);
									image.setAttribute("src", srcAttribute, 1);
								}
							}
						}

						parser.SaveXHTMLDocument(htmlPath);
					}
				}

				if (worker != null)
				{
					worker.ReportProgress(100);
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		
		/// <summary>
		/// Same steps as Converter_Csv2DBPreCommit for new-format archives, using XhtmlParser and
		/// LINQ to XML instead of MSHTML. Elements are matched by lower-cased local name, so
		/// namespaced XHTML span, img and figcaption elements are found.
		/// </summary>
		private static object Converter_Csv2DBPreCommitXhtml(object sender, DoWorkEventArgs args)
		{
			try
			{
				BackgroundWorker worker = null;
				if (sender is BackgroundWorker)
				{
					worker = ((BackgroundWorker)sender);
				}

				ConvertFiles(sender, args);
				if (!(bool)args.Result)
				{
					return false;
				}

				if (worker != null &&
					worker.WorkerSupportsCancellation && worker.CancellationPending)
				{
					args.Cancel = true;
					return true;
				}

				if (worker != null)
				{
					worker.ReportProgress(0, Properties.Resources.ProgressDialogImportMessage31);
				}

				int allCount = convertTextDic.Count();
				int nowCount = 0;
				int percent = 0;

				foreach (string htmlPath in copyHtmlFiles)
				{
					using (XhtmlParser parser = new XhtmlParser())
					{
						parser.Parse(htmlPath);

						var targetElements = from el in parser.Document.Descendants()
											 where (el.Name.LocalName.ToLower().Equals("span") || el.Name.LocalName.ToLower().Equals("img") || el.Name.LocalName.ToLower().Equals("figcaption"))
											 select el;

						foreach (var element in targetElements)
						{
							if (worker != null &&
								worker.WorkerSupportsCancellation && worker.CancellationPending)
							{
								args.Cancel = true;
								return true;
							}

							XAttribute attr = element.Attribute("id");

							if (attr != null && !string.IsNullOrEmpty(attr.Value))
							{
								string convTextID = convertTextDic[attr.Value];
								element.SetAttributeValue("id", convTextID);
							}

							if (worker != null && percent < nowCount * 100 / allCount)
							{
								percent = nowCount * 100 / allCount;
								worker.ReportProgress(percent);
							}
						}

						// imgElements filters the same lazy query again, so the document is walked
						// a second time after the id renames.
						var imgElements = from el in targetElements
										  where (el.Name.LocalName.ToLower().Equals("img"))
										  select el;
						foreach (var element in imgElements)
						{
							// Every img found must carry a src attribute; a missing one throws,
							// and the handler returns false.
							string srcAttribute = element.Attribute("src").Value;
							string imageSrcOriginal = Path.GetFileName(srcAttribute);
							if (convertFileDic.ContainsKey(imageSrcOriginal))
							{
								string imageSrcConvert = convertFileDic[imageSrcOriginal];
								srcAttribute = srcAttribute.Replace(imageSrcOriginal, imageSrcConvert);
								element.SetAttributeValue("src", srcAttribute);
							}
						}

						parser.SaveXHTMLDocument(htmlPath);
					}
				}

				if (worker != null)
				{
					worker.ReportProgress(100);
				}
				return true;
			}
			catch
			{
				return false;
			}

		}

		/// <summary>
		/// Records each text ID rename as old to new. The first mapping for an old ID wins and
		/// later ones are ignored.
		/// </summary>
		private static void Converter_Csv2DBChangedTextID(object sender, SimpleEventArgs<string[]> e)
		{
			if (!convertTextDic.ContainsKey(e.Value[0]))
			{
				convertTextDic.Add(e.Value[0], e.Value[1]);
			}
		}

		/// <summary>
		/// Called when the converter places an HTML file. It looks up the workspace name chosen
		/// earlier by Converter_Csv2DBChangeCopyFile, records the workspace path for the pre-commit
		/// rewrite and rollback, and returns the new name, or the original if the mapped name is
		/// empty. A name the copy handler never mapped throws KeyNotFoundException.
		/// </summary>
		private static string Converter_Csv2DBChangeTextName(object sender, SimpleEventArgs<string> e)
		{
			string src = e.Value;
			string dest = convertFileDic[src];

			copyHtmlFiles.Add(Path.Combine(WindowStateManager.ProjectViewModel.SelectedItem.Workspace, dest));

			if (!string.IsNullOrEmpty(dest))
			{
				return dest;
			}
			return src;
		}

		/// <summary>
		/// Same lookup for audio files. Each workspace path is added to copyAudioFiles only once,
		/// so ConvertFiles re-encodes it once.
		/// </summary>
		private static string Converter_Csv2DBChangeAudioName(object sender, SimpleEventArgs<string> e)
		{
			string src = e.Value;
			string dest = convertFileDic[src];

			string destPath =
				Path.Combine(WindowStateManager.ProjectViewModel.SelectedItem.Workspace, dest);

			if (!copyAudioFiles.Contains(destPath))
			{
				copyAudioFiles.Add(destPath);
			}

			if (!string.IsNullOrEmpty(dest))
			{
				return dest;
			}
			return src;
		}

        /// <summary>
        /// Chooses the workspace destination for each extracted file, with e.Value[1] as its path.
        /// HTML and WAV files get new template names. Dictionary and config files get an empty
        /// path. Files from a folder ending in PDF go to the workspace PDF folder, and anything
        /// else is placed in the image folder. A PDF or image whose name is taken triggers a save
        /// dialog for another name, and closing it sets cancelImgCopy and throws.
        /// </summary>
        private static string Converter_Csv2DBChangeCopyFile(object sender, SimpleEventArgs<string[]> e)
        {
            string workspace = WindowStateManager.ProjectViewModel.SelectedItem.Workspace;
            string destPath = Path.Combine(workspace, Path.GetFileName(e.Value[1]));

            if (!string.IsNullOrEmpty(destPath))
            {
                if (Path.GetExtension(destPath).Equals(".html", StringComparison.OrdinalIgnoreCase))
                {
                    // The original file name maps to the new template name, and the text and audio
                    // rename handlers later look it up by that original name.
                    string fileName = CommonFunctions.GetNewFileName(workspace,
                        Properties.Resources.HtmlFileNameTemplate, 99999);
                    string src = Path.GetFileName(destPath);
                    convertFileDic.Add(src, fileName);
                    return destPath.Replace(src, fileName);
                }
                else if (Path.GetExtension(destPath).Equals(".wav", StringComparison.OrdinalIgnoreCase))
                {
                    string fileName = CommonFunctions.GetNewFileName(workspace,
                        Properties.Resources.AudioFileNameTemplate, 99999);
                    string src = Path.GetFileName(destPath);
                    convertFileDic.Add(src, fileName);
                    return destPath.Replace(src, fileName);
                }
                else if (Path.GetExtension(destPath).Equals(".dic", StringComparison.OrdinalIgnoreCase))
                {
                    // Dictionary and config files get an empty destination path.
                    return string.Empty;
                }
                else if (Path.GetExtension(destPath).Equals(".config", StringComparison.OrdinalIgnoreCase))
                {
                    return string.Empty;
                }
                else if (Path.GetDirectoryName(e.Value[1]).EndsWith("PDF", StringComparison.OrdinalIgnoreCase))
                {
                    if (!Directory.Exists(CommonFunctions.GetPdfPath(workspace)))
                        Directory.CreateDirectory(CommonFunctions.GetPdfPath(workspace));

                    destPath = Path.Combine(CommonFunctions.GetPdfPath(workspace), Path.GetFileName(destPath));

                    // A file name already mapped returns its earlier destination in the PDF folder
                    // without asking again.
                    if (convertFileDic.ContainsKey(Path.GetFileName(destPath)))
                    {
                        return Path.Combine(CommonFunctions.GetPdfPath(workspace), convertFileDic.FirstOrDefault(x => x.Key == Path.GetFileName(destPath)).Value);
                    }

                    string pdfPath = string.Empty;
                    string xmlPath = string.Empty;
                    string extension = Path.GetExtension(destPath);

                    // SVG files inside the PDF folder get an empty destination path.
                    if (extension.Equals(".svg", StringComparison.OrdinalIgnoreCase))
                    {
                        return string.Empty;
                    }

                    // A .pdf comes with a companion .xml of the same base name, and both
                    // destination paths are built so they can be recorded together. Any other file
                    // in the PDF folder keeps its own name.
                    if (extension.Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        pdfPath = Path.Combine(CommonFunctions.GetPdfPath(workspace), Path.GetFileNameWithoutExtension(destPath) + ".pdf");
                        xmlPath = Path.Combine(CommonFunctions.GetPdfPath(workspace), Path.GetFileNameWithoutExtension(destPath) + ".xml");
                    }
                    else
                    {
                        pdfPath = Path.Combine(CommonFunctions.GetPdfPath(workspace), Path.GetFileName(destPath));
                    }

                    // A free name records the PDF, plus its XML for a .pdf, in copyPdfFiles for
                    // rollback and undo. A taken name leads to the rename dialog.
                    if (!File.Exists(pdfPath))
                    {
                        copyPdfFiles.Add(pdfPath);

                        if (extension.Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                        {
                            copyPdfFiles.Add(xmlPath);
                        }
                    }
                    else
                    {
                        string fileName = string.Empty;
                        // The dialog has to run on the UI thread, so the loop is sent to the top
                        // window's Dispatcher with Invoke, which blocks this worker until it
                        // returns. The loop repeats until the user picks a name with the same
                        // extension and confirms replacing an existing file. Cancel leaves
                        // fileName empty.
                        CommonFunctions.GetTopWindow().Dispatcher.Invoke(new ThreadStart(() =>
                        {
                            while (true)
                            {
                                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                                saveFileDialog.AddExtension = true;
                                saveFileDialog.CheckFileExists = false;
                                saveFileDialog.CheckPathExists = false;
                                saveFileDialog.DereferenceLinks = true;
                                saveFileDialog.Filter = Velvevio.Renlevan.Authoring.Properties.Resources.FileDialogFilterPdfFile;
                                saveFileDialog.FilterIndex = 1;
                                saveFileDialog.RestoreDirectory = true;
                                saveFileDialog.Title = Velvevio.Renlevan.Authoring.Properties.Resources.ImportZipPdfFileSaveMessage;
                                saveFileDialog.ValidateNames = true;
                                saveFileDialog.InitialDirectory = CommonFunctions.GetPdfPath(workspace);
                                saveFileDialog.OverwritePrompt = false;
                                saveFileDialog.FileName = Path.GetFileName(pdfPath);
                                saveFileDialog.DefaultExt = Path.GetExtension(pdfPath);
                                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                                {
                                    break;
                                }
                                string path = saveFileDialog.FileName;
                                if (!Path.GetExtension(destPath).Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase))
                                {
                                    MessageManager.Warning(Velvevio.Renlevan.Authoring.Properties.Resources.InsertImageDialogImageExtWarningMessage);
                                    continue;
                                }
                                if (File.Exists(path))
                                {
                                    if (MessageManager.QuestionOKCancel(string.Format(Velvevio.Renlevan.Authoring.Properties.Resources.InsertImageDialogImageFileUpdateMessage, Path.GetFileName(path))) != MessageBoxResult.OK)
                                    {
                                        continue;
                                    }
                                    fileName = path;
                                    break;
                                }
                                fileName = path;
                                if (extension.Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                                {
                                    pdfPath = Path.Combine(CommonFunctions.GetPdfPath(workspace), Path.GetFileNameWithoutExtension(fileName) + ".pdf");
                                    xmlPath = Path.Combine(CommonFunctions.GetPdfPath(workspace), Path.GetFileNameWithoutExtension(fileName) + ".xml");
                                    copyPdfFiles.Add(pdfPath);
                                    copyPdfFiles.Add(xmlPath);
                                }
                                else
                                {
                                    pdfPath = Path.Combine(CommonFunctions.GetPdfPath(workspace), Path.GetFileName(fileName));
                                    copyPdfFiles.Add(pdfPath);
                                }
                                break;
                            }
                        }), new object[] { });
                        // An empty fileName means the dialog was cancelled. cancelImgCopy makes
                        // OnImportZipFile report a user cancel, and the plain exception aborts the
                        // conversion.
                        if (string.IsNullOrEmpty(fileName))
                        {
                            cancelImgCopy = true;
                            throw new Exception();
                        }
                    }

                    // Maps the original base name with the destination's extension to the chosen
                    // file name, plus the XML twin for a PDF. Example: a.pdf saved as b.pdf maps
                    // a.pdf to b.pdf and a.xml to b.xml.
                    convertFileDic.Add(Path.GetFileNameWithoutExtension(destPath) + Path.GetExtension(pdfPath), Path.GetFileName(pdfPath));

                    if (extension.Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        convertFileDic.Add(Path.GetFileNameWithoutExtension(destPath) + Path.GetExtension(xmlPath), Path.GetFileName(xmlPath));
                    }

                    return pdfPath;
                }
                else
                {

                    // Any other extension is treated as an image for the workspace image folder,
                    // and a free name is used unchanged.
                    if (!Directory.Exists(CommonFunctions.GetImagePath(workspace)))
                        Directory.CreateDirectory(CommonFunctions.GetImagePath(workspace));

                    destPath = Path.Combine(CommonFunctions.GetImagePath(workspace), Path.GetFileName(destPath));

                    if (!File.Exists(destPath))
                    {
                        copyImgFiles.Add(destPath);
                        return destPath;
                    }

                    string fileName = string.Empty;
                    CommonFunctions.GetTopWindow().Dispatcher.Invoke(new ThreadStart(() =>
                    {
                        while (true)
                        {
                            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                            saveFileDialog.AddExtension = true;
                            saveFileDialog.CheckFileExists = false;
                            saveFileDialog.CheckPathExists = false;
                            saveFileDialog.DereferenceLinks = true;
                            saveFileDialog.Filter = Velvevio.Renlevan.Authoring.Properties.Resources.FileDialogFilterImageFile;
                            saveFileDialog.FilterIndex = 1;
                            saveFileDialog.RestoreDirectory = true;
                            saveFileDialog.Title = Velvevio.Renlevan.Authoring.Properties.Resources.ImportZipImageFileSaveMessage;
                            saveFileDialog.ValidateNames = true;
                            saveFileDialog.InitialDirectory = CommonFunctions.GetImagePath(workspace);
                            saveFileDialog.OverwritePrompt = false;
                            saveFileDialog.FileName = Path.GetFileName(destPath);
                            saveFileDialog.DefaultExt = Path.GetExtension(destPath);
                            if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                            {
                                break;
                            }
                            string path = saveFileDialog.FileName;
                            if (!Path.GetExtension(destPath).Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase))
                            {
                                MessageManager.Warning(Velvevio.Renlevan.Authoring.Properties.Resources.InsertImageDialogImageExtWarningMessage);
                                continue;
                            }
                            // A new image name must be ASCII letters, digits, underscore or hyphen
                            // before the extension: fig_1 passes, fig 1 does not.
                            if (!Regex.Match(Path.GetFileNameWithoutExtension(path), @"^[a-zA-Z0-9_-]+$").Success)
                            {
                                MessageManager.Warning(Velvevio.Renlevan.Authoring.Properties.Resources.InsertImageDialogImageFileNameAsciiWarningMessage);
                                continue;
                            }
                            if (File.Exists(path))
                            {
                                if (MessageManager.QuestionOKCancel(string.Format(Velvevio.Renlevan.Authoring.Properties.Resources.InsertImageDialogImageFileUpdateMessage, Path.GetFileName(path))) != MessageBoxResult.OK)
                                {
                                    continue;
                                }
                                // Replacing an existing image first moves it to a new backup name
                                // and records the pair in updateFile, so the import's undo entry
                                // can restore it.
                                string backupPath =
                                        CommonFunctions.GetNewBackupFileName(
                                            CommonFunctions.GetImagePath(
                                                WindowStateManager.ProjectViewModel.SelectedItem.Workspace));
                                fileName = path;
                                updateFile.Add(new string[] { path, backupPath });
                                File.Move(path, backupPath);
                            }
                            else
                            {
                                fileName = path;
                            }
                            break;
                        }
                    }), new object[] { });
                    if (string.IsNullOrEmpty(fileName))
                    {
                        cancelImgCopy = true;
                        throw new Exception();
                    }
                    // Maps the original image name to the chosen name and swaps it into destPath.
                    // Only the chosen file name is used, and the destination folder stays the
                    // workspace image folder.
                    string src = Path.GetFileName(fileName);
                    string srcExt = Path.GetFileName(destPath);
                    convertFileDic.Add(srcExt, src);
                    destPath = destPath.Replace(srcExt, src);
                }
                copyImgFiles.Add(destPath);

                return destPath;
            }
            
            return destPath;
        }

        /// <summary>
        /// Shared state for the archive import, filled by converter callbacks on the worker and
        /// read on the UI thread after the dialog closes. convertFileDic maps original file names
        /// to workspace names, updateFile holds [replaced image, backup] pairs, and convertTextDic
        /// maps old text IDs to new ones. The copy lists hold workspace paths this import created,
        /// used for rollback, audio re-encoding and undo.
        /// </summary>
        private static Dictionary<string, string> convertFileDic = new Dictionary<string, string>();
        private static List<string[]> updateFile = new List<string[]>();
        private static Dictionary<string, string> convertTextDic = new Dictionary<string, string>();
		private static List<string> copyHtmlFiles = new List<string>();
		private static List<string> copyImgFiles = new List<string>();
        private static List<string> copyPdfFiles = new List<string>();
        private static List<string> copyAudioFiles = new List<string>();

		/// <summary>
		/// daisyファイルの取込みの処理です。
		/// </summary>
		private static BaseCommandGenericArg<object[]> importDaisyFileCommand = null;
		public static BaseCommandGenericArg<object[]> ImportDaisyFileCommand
		{
			get
			{
				if (importDaisyFileCommand == null)
				{
					// Created without undo mode. The DAISY and EPUB imports record no undo entries
					// of their own.
					importDaisyFileCommand = new BaseCommandGenericArg<object[]>(
						new System.Action<object[]>(OnImportDaisyFile));
				}
				return importDaisyFileCommand;
			}
		}

		/// <summary>
		/// daisyファイルの取込みの処理です。
		/// </summary>
		/// <param name="parameters">取込みファイルパス</param>
		private static void OnImportDaisyFile(object[] parameters)
		{
			// The parameters are [0] source file path, [3] import kind, where 2 selects the
			// text-only worker, [4] a ConvertInfo.DaisyVersion and [5] the image rate. Only Daisy2
			// and Daisy3 attach a worker. Failures map to exceptions as in the other imports,
			// tagged ImportOpfFile.
			RecordSoundSingleton.Instance.SetStartRecImmediate(true);

			ContentConverterArgs args = new ContentConverterArgs();
			args.SrcPath = (string)parameters[0];
			args.DestPath = WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID;
            args.DatabasePath = DaisyAuthoringSingleton.Instance.GetDataBasePath();
			args.Info.FormatTextName = Properties.Resources.ExportHtmlNameFormat;
			// These casts unbox, so parameters[4] and parameters[5] must hold exactly a
			// DaisyVersion and an int.
			args.Info.ConvertDaisy = (ConvertInfo.DaisyVersion)parameters[4];
			args.Info.ImageRate = (int)parameters[5];

			ProgressDialog dialog = new DialogWindows.ProgressDialog();

			if (args.Info.ConvertDaisy.Equals(ConvertInfo.DaisyVersion.Daisy3))
			{
				int importKind = (int)parameters[3];
				if (importKind == 2)
					dialog.DoWork += new DoWorkEventHandler(ImportDaisy3TextSet);
				else
					dialog.DoWork += new DoWorkEventHandler(ImportDaisy3FileSet);
			}
			else if (args.Info.ConvertDaisy.Equals(ConvertInfo.DaisyVersion.Daisy2))
			{
				int importKind = (int)parameters[3];
				if (importKind == 2)
					dialog.DoWork += new DoWorkEventHandler(ImportDaisy2TextSet);
				else
					dialog.DoWork += new DoWorkEventHandler(ImportDaisy2FileSet);
			}

			if (!dialog.ShowDialog(false, Properties.Resources.ProgressDialogImportTitle,
				Properties.Resources.ProgressDialogImportMessage13, 100, args))
			{
				DaisyAuthoringSingleton.Instance.RefreshProjectElements();
				switch (dialog.Result)
				{
					case System.Windows.Forms.DialogResult.Cancel:
						throw new CommandExecuteException(ExecuteErrorType.Cancel);
					case System.Windows.Forms.DialogResult.Ignore:
						throw new CommandExecuteException(ExecuteErrorType.DBAccess, "ImportOpfFile");
					default:
						throw dialog.ResultArgument as Exception;
				}
			}
			DaisyAuthoringSingleton.Instance.RefreshProjectElements();
			ProjectCommands.OpenCommand.Execute(WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID);
		}

		/// <summary>
		/// The four worker entry points differ only in isTextOnly. DAISY 2 and 3 both run
		/// ImportDaisy, which branches on args.Info.ConvertDaisy.
		/// </summary>
		private static void ImportDaisy3FileSet(object sender, DoWorkEventArgs args)
		{
			ImportDaisy(sender, args, false);
		}

		private static void ImportDaisy3TextSet(object sender, DoWorkEventArgs args)
		{
			ImportDaisy(sender, args, true);
		}

		private static void ImportDaisy2FileSet(object sender, DoWorkEventArgs args)
		{
			ImportDaisy(sender, args, false);
		}

		private static void ImportDaisy2TextSet(object sender, DoWorkEventArgs args)
		{
			ImportDaisy(sender, args, true);
		}

		/// <summary>
		/// Runs on the worker in two phases. Daisy2DBConverter writes the content to the database
		/// while Xml2HtmlHtmlNameInfo and Xml2HtmlSortedTextID fill html2XmlConverMap with each
		/// source file's HTML destination and ID renames, and Converter_CheckConvertContent decides
		/// whether the source is accepted. If that succeeds, each content file is converted to
		/// project HTML: *.html except ncc.html for DAISY 2, *.xml for DAISY 3. Audio is then
		/// converted to WAV unless the import is text only.
		/// </summary>
		private static void ImportDaisy(object sender, DoWorkEventArgs args, bool isTextOnly)
		{
			ContentConverter converter = new ContentConverter(Properties.Settings.Default.AppDataPath);
			converter.CheckConvertContent += new EventHandler<SimpleEventArgs<ContentConverter.CheckConvertContentArgs>>(Converter_CheckConvertContent);
			converter.Xml2HtmlHtmlNameInfo += new EventHandler<SimpleEventArgs<Dictionary<string, string>>>(Converter_HtmlNameInfo);
			converter.Xml2HtmlSortedTextID += new EventHandler<SimpleEventArgs<Dictionary<string, string>>>(Converter_SortedTextID);
			// The map is static and may still hold the previous import's entries, so it is cleared
			// before the converter fills it again.
			if (html2XmlConverMap != null)
			{
				html2XmlConverMap.Clear();
			}

			ContentConverterArgs args1 = args.Argument as ContentConverterArgs;
			args1.Info.FormatTextID = Properties.Resources.ImportTextCommonIDFormat;
			converter.Daisy2DBConverter(sender, args, isTextOnly);
			if ((bool)args.Result)
			{
				// CheckConvertContent is unhooked for the second phase, and the copy and ID lookup
				// handlers are hooked in its place.
				converter.CheckConvertContent -= new EventHandler<SimpleEventArgs<ContentConverter.CheckConvertContentArgs>>(Converter_CheckConvertContent);
				converter.ConvertCopyFile += new ReturnObjectEventHandler<SimpleEventArgs<string[]>>(Converter_ConvertCopyFile);
				converter.Xml2HtmlGetXmlConvertInfo += new ReturnObjectEventHandler<SimpleEventArgs<string[]>>(Converter_Xml2HtmlGetXmlConvertInfo);
				// Files in the source's image folder are queued for copying.
				// Converter_ConvertCopyFile maps each of them into the project's image folder.
				string imageDir = CommonFunctions.GetImagePath(Path.GetDirectoryName(args1.SrcPath));
				if (Directory.Exists(imageDir))
				{
					string[] files = Directory.GetFiles(imageDir);
					foreach (string file in files)
					{
						args1.Info.CopyFiles.Add(file);
					}
				}

				args1.Info.IsCommonID = true;

				(sender as BackgroundWorker).ReportProgress(0, Properties.Resources.ProgressDialogImportMessage14);

				int i = 0;
				DirectoryInfo info = new DirectoryInfo(Path.GetDirectoryName(args1.SrcPath));
				FileInfo[] files1;
				if (args1.Info.ConvertDaisy.Equals(ConvertInfo.DaisyVersion.Daisy2))
				{
					files1 = info.GetFiles("*.html");
				}
				else
				{
					files1 = info.GetFiles("*.xml");
				}
				foreach (FileInfo file in files1)
				{
                    if (!file.Name.Equals("ncc.html"))
                    {
                        args1.SrcPath = file.FullName;
                        // Every content file must have been registered in the first phase; a file
                        // unknown to html2XmlConverMap throws KeyNotFoundException.
                        args1.DestPath = html2XmlConverMap[file.FullName].HtmlPath;

                        // Each file gets a slice of the progress bar, as in ConvertFiles: with 5
                        // files the slices start at 0, 20, 40, 60 and 80 percent.
                        converter.BasePercentProgress = 100 * i++ / files1.Count();
                        converter.Denominator = files1.Count();

                        if (args1.Info.ConvertDaisy.Equals(ConvertInfo.DaisyVersion.Daisy2))
                        {
                            converter.DAISY202XHTML2HTMLConverter(sender, args);
                        }
                        else
                        {
                            converter.XML2HTMLConverter(sender, args);
                        }

                        if (!(bool)args.Result || ((BackgroundWorker)sender).CancellationPending)
                            break;
                    }
				}

				// Audio is converted only for full imports accepted with IsAudioOutput, after
				// every text file succeeded and no cancel is pending. The destination is the
				// folder of the last HTML file converted.
				if (!isTextOnly && args1.Info.IsAudioOutput
					&& (bool)args.Result
					&& !((BackgroundWorker)sender).CancellationPending)
				{
					args.Result = ExchangeAudioFormat(info, Path.GetDirectoryName(args1.DestPath));
				}
				converter.BasePercentProgress = 0;
				converter.Denominator = 1;
			}
		}

		/// <summary>
		/// Keyed by the full source file path. Each entry holds the project HTML path it converts
		/// to and, per old ID, a two-slot array of [new ID, custom text]. It is filled in the first
		/// phase and read in the second through Converter_Xml2HtmlGetXmlConvertInfo and
		/// Analyzer_GetDistPath.
		/// </summary>
		private static Dictionary<string, Html2XmlconvertInfo> html2XmlConverMap = null;

		private class Html2XmlconvertInfo
		{
			public string HtmlPath { get; set; }
			public Dictionary<string, string[]> ConvertID { get; set; }
		}

		/// <summary>
		/// Converts every MP3 and then every WAV in the source folder to a WAV of the project's
		/// format with the same base name in destPath. It stops at the first failed file and
		/// returns false, and a folder with neither type returns true.
		/// </summary>
		private static bool ExchangeAudioFormat(DirectoryInfo di, string destPath)
		{
			FileInfo[] files = di.GetFiles("*.mp3");
			bool isConvert = true;
			foreach (var file in files)
			{
				if (!WAVConverter(file.FullName, Path.Combine(destPath, Path.GetFileNameWithoutExtension(file.FullName) + ".wav")))
				{
					isConvert = false;
					break;
				}
			}

			files = di.GetFiles("*.wav");
			foreach (var file in files)
			{
				if (!WAVConverter(file.FullName, Path.Combine(destPath, Path.GetFileNameWithoutExtension(file.FullName) + ".wav")))
				{
					isConvert = false;
					break;
				}
			}
			return isConvert;
		}

		/// <summary>
		/// Handles each ID rename event from the first phase. e.Value carries xmlPath and oldID,
		/// and optionally newID and customTest. The entry for xmlPath and the slot array for oldID
		/// are created on first sight, and later events overwrite only the slots whose keys they
		/// carry. Example: one event with newID T1 and a later one with only customTest leave [T1,
		/// text].
		/// </summary>
		private static void Converter_SortedTextID(object sender, SimpleEventArgs<Dictionary<string, string>> e)
		{
			if (html2XmlConverMap == null)
			{
				html2XmlConverMap = new Dictionary<string, Html2XmlconvertInfo>();
			}
			Html2XmlconvertInfo info = null;
			if (!html2XmlConverMap.ContainsKey(e.Value["xmlPath"]))
			{
				info = new Html2XmlconvertInfo();
				html2XmlConverMap.Add(e.Value["xmlPath"], info);
			}
			else
			{
				info = html2XmlConverMap[e.Value["xmlPath"]];
			}

			if (info.ConvertID == null)
			{
				info.ConvertID = new Dictionary<string, string[]>();
			}
			string[] convInfo = null;
			if (!info.ConvertID.ContainsKey(e.Value["oldID"]))
			{
				convInfo = new string[2];
				info.ConvertID.Add(e.Value["oldID"], convInfo);
			}
			else
			{
				convInfo = info.ConvertID[e.Value["oldID"]];
			}

			if (e.Value.ContainsKey("newID"))
				convInfo[0] = e.Value["newID"];
			if (e.Value.ContainsKey("customTest"))
				convInfo[1] = e.Value["customTest"];
		}

		/// <summary>
		/// Records the HTML destination of each source file; only the first htmlPath reported for
		/// an xmlPath is kept.
		/// </summary>
		private static void Converter_HtmlNameInfo(object sender, SimpleEventArgs<Dictionary<string, string>> e)
		{
			if (html2XmlConverMap == null)
			{
				html2XmlConverMap = new Dictionary<string, Html2XmlconvertInfo>();
			}
			Html2XmlconvertInfo info = null;
			if (!html2XmlConverMap.ContainsKey(e.Value["xmlPath"]))
			{
				info = new Html2XmlconvertInfo();
				html2XmlConverMap.Add(e.Value["xmlPath"], info);
			}
			else
			{
				info = html2XmlConverMap[e.Value["xmlPath"]];
			}
			if (string.IsNullOrEmpty(info.HtmlPath))
			{
				info.HtmlPath = e.Value["htmlPath"];
			}
		}

		/// <summary>
		/// Second-phase lookup. It returns the [new ID, custom text] array for an ID in a source
		/// file, or null when the file or ID is unknown. It relies on the map created in the first
		/// phase and throws NullReferenceException if no event created it.
		/// </summary>
		private static object Converter_Xml2HtmlGetXmlConvertInfo(object sender, SimpleEventArgs<string[]> args)
		{
			string xmlPath = args.Value[0];
			string xmlID = args.Value[1];

			if (html2XmlConverMap.ContainsKey(xmlPath))
			{
				Html2XmlconvertInfo info = html2XmlConverMap[xmlPath];
				if (info.ConvertID != null && info.ConvertID.ContainsKey(xmlID))
				{
					return info.ConvertID[xmlID];
				}
			}
			return null;
		}

		/// <summary>
		/// Decides whether a DAISY or EPUB source is accepted and rewrites its content IDs.
		/// Acceptance starts false and is considered only for an .opf or ncc.html path whose
		/// multimedia type is audioFullText. The generator then decides: this product (with a
		/// warning if a newer version made it), ProducerName2 with audio, ProducerName as old
		/// format without audio, or any EPUB3 source without audio. IDs are rewritten in every case
		/// except when the user declines the warning.
		/// </summary>
		private static void Converter_CheckConvertContent(object sender, SimpleEventArgs<ContentConverter.CheckConvertContentArgs> e)
		{
            if (e != null)
			{
				e.Value.IsConvertContent = false;
				if (!string.IsNullOrEmpty(e.Value.ContentPath))
				{
					string fileName = Path.GetFileName(e.Value.ContentPath);
					if (Path.GetExtension(e.Value.ContentPath).ToLower().Equals(".opf") ||
						 fileName.Equals("ncc.html"))
					{
						MultimediaType type = e.Value.ContentInfo.MultimediaType;
						switch (type)
						{
							case MultimediaType.audioFullText:
								if (e.Value.ContentInfo.Generator.StartsWith(Properties.Resources.ProductName))
								{
									Version dtbookVersion = Assembly.GetExecutingAssembly().GetName().Version;
									Regex r = new Regex(@"\d+.\d+.\d+.\d+");
									Match m = r.Match(e.Value.ContentInfo.Generator);
									if (m.Success)
									{
										Version importedVersion = new Version(m.Value);
										if (dtbookVersion.CompareTo(importedVersion) < 0)
										{
											if (MessageBox.Show(Properties.Resources.MessageWarningImportDaisyNewProducerVersion,
												 Properties.Resources.MessageTitleQuestion, MessageBoxButton.OKCancel,
												 MessageBoxImage.Warning) != MessageBoxResult.OK)
											{
												return;
											}
										}
									}
									e.Value.IsConvertContent = true;
									e.Value.IsAudioOutput = true;
								}
								else if (e.Value.ContentInfo.Generator.StartsWith(Properties.Resources.ProducerName2))
								{
									e.Value.IsConvertContent = true;
									e.Value.IsAudioOutput = true;
								}
								else if (e.Value.ContentInfo.Generator.StartsWith(Properties.Resources.ProducerName))
								{
									e.Value.IsConvertContent = true;
									e.Value.IsAudioOutput = false;
									e.Value.IsOldFormat = true;
								}
								else if (e.Value.Info != null && e.Value.Info.ConvertDaisy == ConvertInfo.DaisyVersion.EPUB3)
								{
									e.Value.IsConvertContent = true;
									e.Value.IsAudioOutput = false;
								}
								break;
							default:
								break;
						}
					}

					// The base ID is the source ContentID with its trailing suffix removed by
					// SuffixIdentifierRegix. When ContentID is empty, it is the project creation
					// date with every non-digit removed, so its digits follow the current
					// culture's date format. Three IDs are then formed with the no-ruby,
					// original-ruby and all-ruby suffixes.
					String tempContentID = e.Value.ContentInfo.ContentID;

					if (String.IsNullOrEmpty(tempContentID))
					{
						// ContentIDが空の場合は作成日時から作成する
						Regex nonDigitRegex = new Regex("[^0-9]");
						tempContentID = nonDigitRegex.Replace(WindowStateManager.ProjectViewModel.SelectedItem.Model.CreationDate.ToString(), "");
					}
					else
					{
						// ContentIDから「_001」のような末尾のIDを削除する
						Regex contentIDMatchRegex = new Regex(Properties.Resources.SuffixIdentifierRegix);
						tempContentID = contentIDMatchRegex.Replace(tempContentID, "");
					}

					e.Value.ContentInfo.ContentID = tempContentID + Properties.Resources.SuffixNoRuby;
					e.Value.ContentInfo.ContentIDTextuallyRuby = tempContentID + Properties.Resources.SuffixOriginalRuby;
					e.Value.ContentInfo.ContentIDAllRuby = tempContentID + Properties.Resources.SuffixAllRuby;

				}
			}
		}

		/// <summary>
		/// epubファイルの取込みの処理です。
		/// </summary>
		private static BaseCommandGenericArg<object[]> importEpubFileCommand = null;
		public static BaseCommandGenericArg<object[]> ImportEpubFileCommand
		{
			get
			{
				if (importEpubFileCommand == null)
				{
					importEpubFileCommand = new BaseCommandGenericArg<object[]>(
						new System.Action<object[]>(OnImportEpubFile));
				}
				return importEpubFileCommand;
			}
		}

		/// <summary>
		/// epubファイルの取込みの処理です。
		/// </summary>
		/// <param name="parameters">取込みファイルパス</param>
		private static void OnImportEpubFile(object[] parameters)
		{
			// Takes the same parameters as the DAISY import. The source's generator is read first.
			// The full import of text, images and audio runs only for sources made by this product
			// when the kind is not 2, and everything else goes through the text-only worker. An
			// Ignore result caused by a missing file or folder in the worker becomes a general
			// exception instead of a database error.
			RecordSoundSingleton.Instance.SetStartRecImmediate(true);

			ContentConverterArgs args = new ContentConverterArgs();
			args.SrcPath = (string)parameters[0];
			args.DestPath = WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID;
            args.DatabasePath = DaisyAuthoringSingleton.Instance.GetDataBasePath();
			args.Info.FormatTextName = Properties.Resources.ExportHtmlNameFormat;
			args.Info.ConvertDaisy = (ConvertInfo.DaisyVersion)parameters[4];
			args.Info.ImageRate = (int)parameters[5];

			ProgressDialog dialog = new DialogWindows.ProgressDialog();

			ContentConverter content = new ContentConverter(Properties.Settings.Default.AppDataPath);
			String generator = content.GetContentGenerator(args.SrcPath);
			
			Boolean isCreateInProducer = false;
			if (!string.IsNullOrEmpty(generator) && generator.StartsWith(Properties.Resources.ProductName))
			{
				isCreateInProducer = true;
			}
			args.ContentsIsMadeInProducer = isCreateInProducer;

			// Kind 2, or any source not made by this product, selects ImportEpubTextSet.
			// ContentsIsMadeInProducer, set just above, tells that worker which case it is in.
			if ((int)parameters[3] == 2 || !isCreateInProducer)
			{
				dialog.DoWork += new DoWorkEventHandler(ImportEpubTextSet);
			}
			else
			{
				dialog.DoWork += new DoWorkEventHandler(ImportEpubFileSet);
			}

			if (!dialog.ShowDialog(false, Properties.Resources.ProgressDialogImportTitle,
				 Properties.Resources.ProgressDialogImportMessage13, 100, args))
			{
				DaisyAuthoringSingleton.Instance.RefreshProjectElements();
				switch (dialog.Result)
				{
					case System.Windows.Forms.DialogResult.Cancel:
						throw new CommandExecuteException(ExecuteErrorType.Cancel);
					case System.Windows.Forms.DialogResult.Ignore:
						if (workerIoError) throw new CommandExecuteException(ExecuteErrorType.Exception);
						throw new CommandExecuteException(ExecuteErrorType.DBAccess, "ImportOpfFile");
					default:
						throw dialog.ResultArgument as Exception;
				}
			}
			DaisyAuthoringSingleton.Instance.RefreshProjectElements();
			ProjectCommands.OpenCommand.Execute(WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID);
		}

		/// <summary>
		/// Set by the EPUB workers when they catch DirectoryNotFoundException or
		/// FileNotFoundException, and read on the UI thread after the dialog closes. Each worker
		/// clears it first.
		/// </summary>
		private static bool workerIoError = false;
		/// <summary>
		/// The worker swallows a missing directory or file and flags it for the caller; any other
		/// exception is passed on.
		/// </summary>
		private static void ImportEpubFileSet(object sender, DoWorkEventArgs args)
		{
			// Same two phases as ImportDaisy, using Epub32DBConverter. Images come from the images
			// folder beside the package file, and content comes from the .xhtml files in its text
			// subfolder, skipping navigation.xhtml. Audio in the text folder is converted whenever
			// all text succeeded and no cancel is pending.
			workerIoError = false;
			try
			{
				ContentConverter converter = new ContentConverter(Properties.Settings.Default.AppDataPath);
				converter.CheckConvertContent += new EventHandler<SimpleEventArgs<ContentConverter.CheckConvertContentArgs>>(Converter_CheckConvertContent);
				converter.Xml2HtmlHtmlNameInfo += new EventHandler<SimpleEventArgs<Dictionary<string, string>>>(Converter_HtmlNameInfo);
				converter.Xml2HtmlSortedTextID += new EventHandler<SimpleEventArgs<Dictionary<string, string>>>(Converter_SortedTextID);
				if (html2XmlConverMap != null)
				{
					html2XmlConverMap.Clear();
				}

				ContentConverterArgs args1 = args.Argument as ContentConverterArgs;
				args1.Info.FormatTextID = Properties.Resources.ImportTextCommonIDFormat;
				converter.Epub32DBConverter(sender, args);
				if ((bool)args.Result)
				{
					converter.CheckConvertContent -= new EventHandler<SimpleEventArgs<ContentConverter.CheckConvertContentArgs>>(Converter_CheckConvertContent);
					converter.ConvertCopyFile += new ReturnObjectEventHandler<SimpleEventArgs<string[]>>(Converter_ConvertCopyFile);
					converter.Xml2HtmlGetXmlConvertInfo += new ReturnObjectEventHandler<SimpleEventArgs<string[]>>(Converter_Xml2HtmlGetXmlConvertInfo);
					string imageDir = CommonFunctions.GetImagePath(Path.GetDirectoryName(args1.SrcPath)) + "s"; // epubの画像格納フォルダは"images"
					if (Directory.Exists(imageDir))
					{
						string[] files = Directory.GetFiles(imageDir);
						foreach (string file in files)
						{
							args1.Info.CopyFiles.Add(file);
						}
					}

					args1.Info.IsCommonID = true;

					(sender as BackgroundWorker).ReportProgress(0, Properties.Resources.ProgressDialogImportMessage14);
					int i = 0;
					DirectoryInfo info = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(args1.SrcPath), "text"));
					FileInfo[] files1 = info.GetFiles("*.xhtml");
					foreach (FileInfo file in files1)
					{
						if (!file.ToString().Equals("navigation.xhtml")) // epub3 navigationファイルを除外
						{
							args1.SrcPath = file.FullName;
							args1.DestPath = html2XmlConverMap[file.FullName].HtmlPath;

							converter.BasePercentProgress = 100 * i++ / files1.Count();
							converter.Denominator = files1.Count();

							converter.XHTML2HTMLConverter(sender, args);
							if (!(bool)args.Result || ((BackgroundWorker)sender).CancellationPending)
								break;
						}
					}
					if ((bool)args.Result && !((BackgroundWorker)sender).CancellationPending)
					{
						args.Result = ExchangeAudioFormat(info, Path.GetDirectoryName(args1.DestPath));
					}
					converter.BasePercentProgress = 0;
					converter.Denominator = 1;
				}
			}
			catch (DirectoryNotFoundException)
			{
				workerIoError = true;
			}
			catch (FileNotFoundException)
			{
				workerIoError = true;
			}
        }

        /// <summary>
        /// Text-oriented EPUB import, also used for sources not made by this product. For those
        /// sources, phase two writes to paths supplied by Analyzer_GetDistPath and walks every
        /// .xhtml file under the package folder. For this product's sources it copies images and
        /// reads only the text subfolder. Either way, the navigation file named in the package is
        /// skipped.
        /// </summary>
        private static void ImportEpubTextSet(object sender, DoWorkEventArgs args)
        {
            workerIoError = false;

            try
            {
                ContentConverter converter = new ContentConverter(Properties.Settings.Default.AppDataPath);
                converter.CheckConvertContent += new EventHandler<SimpleEventArgs<ContentConverter.CheckConvertContentArgs>>(Converter_CheckConvertContent);
                converter.Xml2HtmlHtmlNameInfo += new EventHandler<SimpleEventArgs<Dictionary<string, string>>>(Converter_HtmlNameInfo);
                converter.Xml2HtmlSortedTextID += new EventHandler<SimpleEventArgs<Dictionary<string, string>>>(Converter_SortedTextID);
                if (html2XmlConverMap != null)
                {
                    html2XmlConverMap.Clear();
                }

                ContentConverterArgs args1 = args.Argument as ContentConverterArgs;
                args1.Info.FormatTextID = Properties.Resources.ImportTextCommonIDFormat;

                // For sources not made by this product, SentenceSeparate is cleared and rebuilt
                // from the saved settings. Each chosen punctuation adds both its full-width and
                // half-width forms, followed by spaces, CRLF, tab and free characters.
                if (!args1.ContentsIsMadeInProducer)
                {
                    ((ContentConverterArgs)args.Argument).SentenceSeparate.Clear();
                    if (Properties.Settings.Default.SeparateCharIsAfterWord)
                    {
                        ((ContentConverterArgs)args.Argument).SentenceSeparate.Add("、");
                        ((ContentConverterArgs)args.Argument).SentenceSeparate.Add("､");
                    }
                    if (Properties.Settings.Default.SeparateCharIsFullStop)
                    {
                        ((ContentConverterArgs)args.Argument).SentenceSeparate.Add("。");
                        ((ContentConverterArgs)args.Argument).SentenceSeparate.Add("｡");
                    }
                    if (Properties.Settings.Default.SeparateCharIsComma)
                    {
                        ((ContentConverterArgs)args.Argument).SentenceSeparate.Add("，");
                        ((ContentConverterArgs)args.Argument).SentenceSeparate.Add(",");
                    }
                    if (Properties.Settings.Default.SeparateCharIsPeriod)
                    {
                        ((ContentConverterArgs)args.Argument).SentenceSeparate.Add("．");
                        ((ContentConverterArgs)args.Argument).SentenceSeparate.Add(".");
                    }
                    if (Properties.Settings.Default.SeparateCharIsFullSpace)
                    {
                        ((ContentConverterArgs)args.Argument).SentenceSeparate.Add("　");
                    }
                    if (Properties.Settings.Default.SeparateCharIsSpace)
                    {
                        ((ContentConverterArgs)args.Argument).SentenceSeparate.Add(" ");
                    }
                    if (Properties.Settings.Default.SeparateCharIsCarriageReturn)
                    {
                        ((ContentConverterArgs)args.Argument).SentenceSeparate.Add("\r\n");
                    }
                    if (Properties.Settings.Default.SeparateCharIsTab)
                    {
                        ((ContentConverterArgs)args.Argument).SentenceSeparate.Add("\t");
                    }
                    if (Properties.Settings.Default.SeparateCharIsFreeWord)
                    {
                        // Each character of SeparateFreeChar becomes its own separator: !? adds !
                        // and ?.
                        char[] freeChars = Properties.Settings.Default.SeparateFreeChar.ToArray();
                        foreach (char c in freeChars)
                        {
                            ((ContentConverterArgs)args.Argument).SentenceSeparate.Add(c.ToString());
                        }
                    }
                }

                converter.Epub3Text2DBConverter(sender, args);
                if ((bool)args.Result)
                {
                    converter.CheckConvertContent -= new EventHandler<SimpleEventArgs<ContentConverter.CheckConvertContentArgs>>(Converter_CheckConvertContent);
                    converter.Xml2HtmlGetXmlConvertInfo += new ReturnObjectEventHandler<SimpleEventArgs<string[]>>(Converter_Xml2HtmlGetXmlConvertInfo);

                    if (args1.ContentsIsMadeInProducer)
                    {
                        converter.ConvertCopyFile += new ReturnObjectEventHandler<SimpleEventArgs<string[]>>(Converter_ConvertCopyFile);
                        string imageDir = CommonFunctions.GetImagePath(Path.GetDirectoryName(args1.SrcPath)) + "s"; // epubの画像格納フォルダは"images"
                        if (Directory.Exists(imageDir))
                        {
                            string[] files = Directory.GetFiles(imageDir);
                            foreach (string file in files)
                            {
                                args1.Info.CopyFiles.Add(file);
                            }
                        }
                    }
                    else
                    {
                        converter.GetDistPath += new ReturnObjectEventHandler<SimpleEventArgs<string>>(Analyzer_GetDistPath);
                    }

                    args1.Info.IsCommonID = true;
                    
                    (sender as BackgroundWorker).ReportProgress(0, Properties.Resources.ProgressDialogImportMessage14);

                    
                    int i = 0;

                    DirectoryInfo info; FileInfo[] files1;

                    if (args1.ContentsIsMadeInProducer)
                    {
                        info = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(args1.SrcPath), "text"));
                        files1 = info.GetFiles("*.xhtml");
                    }
                    else
                    {
                        info = new DirectoryInfo(Path.GetDirectoryName(args1.SrcPath));
                        files1 = info.GetFiles("*.xhtml", SearchOption.AllDirectories);
                    }

                    // The navigation file name is read from the package instead of being fixed,
                    // and that file is excluded from conversion.
                    string naviFile = converter.GetNavigationFilename(args1.SrcPath);

                    foreach (FileInfo file in files1)
                    {
                        if (!file.ToString().Equals(naviFile)) // epub3 navigationファイルを除外
                        {
                            args1.SrcPath = file.FullName;
                            args1.DestPath = html2XmlConverMap[file.FullName].HtmlPath;

                            converter.BasePercentProgress = 100 * i++ / files1.Count();
                            converter.Denominator = files1.Count();

                            converter.XHTML2HTMLConverter(sender, args);
                            if (!(bool)args.Result || ((BackgroundWorker)sender).CancellationPending)
                                break;
                        }
                    }

                    converter.BasePercentProgress = 0;
                    converter.Denominator = 1;
                }
            }
            catch (DirectoryNotFoundException)
            {
                workerIoError = true;
            }
            catch (FileNotFoundException)
            {
                workerIoError = true;
            }
        }

		/// <summary>
		/// WAVファイルコンバート（テンポ―ラリファイルを経由して、WAVファイルを保存。
		/// </summary>
		private static bool WAVConverter(string srcPath, string destPath)
		{
			// Re-encodes one audio file to a WAV matching the project's sampling rate and channel
			// count at 16 bits, driving the recorder singleton as a feed. It opens destPath,
			// decodes the source in chunks of at most 1152 bytes, feeds each PCM chunk and ends
			// the decode. Feeding null with length 0 closes the output. Returns false when the
			// output cannot be opened, GetPlayTime is below 1, decoding cannot start or a feed
			// fails.
			ProjectElement projectInfo = DaisyAuthoringSingleton.Instance.GetProjectElement();
			SoundInfo wavInfo = new SoundInfo();
			SoundInfo srcInfo = new SoundInfo();

			//  出力するファイルのオーディオ情報を設定します
			//	Samplingレートとチャンネル数はプロジェクトのものに合わせます
			srcInfo.Frequency = projectInfo.SamplingRate;
			srcInfo.Channels = projectInfo.Channel;
			srcInfo.EncType = 0;
			srcInfo.EncBitrate = 0;
			// 16 / 8 is 2 bytes per sample, that is 16-bit PCM.
			srcInfo.QuantumBytes = 16 / 8;

			RecordSoundSingleton.Instance.IsCallBackFunc = false;
			if (RecordSoundSingleton.Instance.InitFeedData(destPath,
				srcInfo, 8192, false) != 1)
			{
				RecordSoundSingleton.Instance.FeedRecordData(null, 0);
				return false;
			}

			int ret = 0;
			string encFileName = string.Empty;

			const int samplesLength = 1152;
			byte[] samples = new byte[samplesLength];

			encFileName = srcPath;
			if (RecordSoundSingleton.Instance.GetPlayTime(encFileName, 0, 0) < 1)
			{
				RecordSoundSingleton.Instance.CloseAudioFile();
				return false;
			}

			if (RecordSoundSingleton.Instance.InitAudioDecode(encFileName, 0, 0, wavInfo, srcInfo) == -1)
			{
				RecordSoundSingleton.Instance.FeedRecordData(null, 0);
				return false;
			}

			while ((ret = RecordSoundSingleton.Instance.GetNextPcm(samples, samplesLength)) > 0)
			{
				if (!RecordSoundSingleton.Instance.FeedRecordData(samples, ret))
				{
					RecordSoundSingleton.Instance.FeedRecordData(null, 0);
					return false;
				}
			}
			RecordSoundSingleton.Instance.EndDecode();
			RecordSoundSingleton.Instance.FeedRecordData(null, 0);

			return true;
		}

		/// <summary>
		/// Set by CheckID on the export worker when a section's HTML and its database records
		/// disagree. They hold the section's NaviID and either the HTML text ID without a record or
		/// the SyncID of a record without HTML. Reset at the start of each export and reported
		/// through CommandExecuteException.ErrorData.
		/// </summary>
		private static string naviID = string.Empty;
		private static string syncID = string.Empty;
		private static string textID = string.Empty;

		/// <summary>
		/// csvファイルの書き出しです。
		/// textファイルもzipファイルの書き出しで兼用可能
		/// </summary>
		private static BaseCommandGenericArg<object[]> exportFileCommand = null;
		public static BaseCommandGenericArg<object[]> ExportFileCommand
		{
			get
			{
				if (exportFileCommand == null)
				{
					exportFileCommand = new BaseCommandGenericArg<object[]>(
						new System.Action<object[]>(OnExport));
				}
				return exportFileCommand;
			}
		}


		/// <summary>
		/// csvファイルの書き出しです。
		/// textファイルもzipファイルの書き出しで兼用可能
		/// </summary>
		/// <param name="parameters">書き出しファイルのパスと書き出しモード</param>
		private static void OnExport(object[] parameters)
		{
			// The parameters are [0] archive path; [1] scope, where 2 is the selected sections, 1
			// every listed section and anything else every section of the base project; [2]
			// whether to show a progress dialog; and [3] whether to include the project's PDF
			// folder. Each chosen section adds its HTML, referenced images, audio and dictionary
			// files to CopyFiles. ExportFileSet then does the work in a temp export folder.
			naviID = string.Empty;
			syncID = string.Empty;
			textID = string.Empty;
			FileInfo fileInfo = new FileInfo((string)parameters[0]);
			// An existing archive is replaced only after the user agrees. Declining throws a
			// cancel error before anything is written.
			if (fileInfo.Exists)
			{
				if (MessageManager.QuestionOKCancel(
					string.Format(Properties.Resources.MessageQuestionFileOverwrite, (string)parameters[0])) != MessageBoxResult.OK)
				{
					throw new CommandExecuteException(ExecuteErrorType.Cancel);
				}
			}
			if (!Directory.Exists(fileInfo.DirectoryName))
			{
				Directory.CreateDirectory(fileInfo.DirectoryName);
			}
			ContentConverterArgs args = new ContentConverterArgs();

			string sourcePath = WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID;
			SectionViewModel viewModel = WindowStateManager.SectionViewModel;

			string[] sectionIDs = null;
			// For selected sections the IDs also go into Sections, and slots for items without a
			// model stay null. For the other scopes Sections stays null, and ExportFileSet then
			// checks every listed section.
			if ((int)parameters[1] == 2)
			{
				sectionIDs = new string[viewModel.ListViewControl.SelectedItems.Count];
				for (int i = 0; i < viewModel.ListViewControl.SelectedItems.Count; i++)
				{
					SectionViewModel.ViewModelItem item = (SectionViewModel.ViewModelItem)viewModel.ListViewControl.SelectedItems[i];
					if (item.Model != null)
					{
						sectionIDs[i] = item.Model.NaviID;
						SetConvertInfoForZipExp(args, item.Model.TextPath, item.Model.NaviID);
					}
				}
			}
			else if ((int)parameters[1] == 1)
			{
				foreach (SectionViewModel.ViewModelItem item in viewModel.ListViewControl.Items)
				{
					if (item.Model != null)
					{
						SetConvertInfoForZipExp(args, item.Model.TextPath, item.Model.NaviID);
					}
				}
			}
			else
			{
				// Export time, baseProjectID is formal.
				sourcePath = WindowStateManager.ProjectViewModel.SelectedItem.Model.BaseProjectID;

				// The full export reads sections from BaseProjectID, set into sourcePath just
				// above. ExportFileSet runs its ID check only when SrcPath equals the current
				// ProjectID, so this scope skips it.
				IEnumerable<SectionElement> elements = DaisyAuthoringSingleton.Instance.GetSectionElements(sourcePath);
				foreach (SectionElement element in elements)
				{
					SetConvertInfoForZipExp(args, element.TextPath, element.NaviID);
				}
			}

			//PDFをコピー対象に追加する
			if ((bool)parameters[3])
			{
				// The PDF folder is queued under the name PDF.ppa. ExportFileSet zips and encrypts
				// the folder into that file and deletes it after packing.
				ProjectElement projectElement = DaisyAuthoringSingleton.Instance.GetProjectElement();
				string projectPath = projectElement.ProjectPath + @"\PDF";
				if (Directory.Exists(projectPath))
				{
					string pdfProject = projectElement.ProjectPath + @"\PDF.ppa";
					args.Info.CopyFiles.Add(pdfProject);
				}

			}

			args.SrcPath = sourcePath;
			args.DestPath = Path.Combine(CommonFunctions.GetTempPath(), "export");

			ContentInfo info = DaisyAuthoringSingleton.Instance.GetContentInfo();
			// The first section's vertical-writing flag is applied to the whole content.
			if(WindowStateManager.SectionViewModel.Items[0] != null)
			    info.IsVertical = WindowStateManager.SectionViewModel.Items[0].VerticalWrite;

			args.Info.CntInfo = info;
			args.Sections = sectionIDs;
			args.ArchivePath = (string)parameters[0];

			args.DatabasePath = DaisyAuthoringSingleton.Instance.GetDataBasePath();
			// Generator and FormatVersion are passed to the converter. On import, a format version
			// read from Head.csv is compared with FormatVersion.
			args.Info.Generator = Properties.Settings.Default.ProductVersion;
			args.Info.FormatVersion = Properties.Settings.Default.FormatVersion;

			// Without a dialog, the worker is started directly and this thread pumps WinForms
			// messages with DoEvents until it finishes. An exception from the worker is captured
			// in RunWorkerCompleted and rethrown here.
			if (3 <= parameters.Length && !(bool)parameters[2])
			{
				Exception exception = null;
				BackgroundWorker bw = new BackgroundWorker();
				bw.DoWork += new DoWorkEventHandler(ExportFileSet);
				bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((s, e) =>
				{
					exception = e.Error;
				});
				bw.RunWorkerAsync(args);
				while (bw.IsBusy)
				{
					System.Windows.Forms.Application.DoEvents();
				}
				System.Windows.Forms.Application.DoEvents();
				if (exception != null)
				{
					throw exception;
				}
			}
			else
			{
				ProgressDialog dialog = new DialogWindows.ProgressDialog();
				dialog.DoWork += new DoWorkEventHandler(ExportFileSet);
				if (!dialog.ShowDialog(false, Properties.Resources.ProgressDialogExportTitle,
					Properties.Resources.ProgressDialogExportMessage, 100, args))
				{
					switch (dialog.Result)
					{
						case System.Windows.Forms.DialogResult.Cancel:
							throw new CommandExecuteException(ExecuteErrorType.Cancel);
						case System.Windows.Forms.DialogResult.Ignore:
							throw new CommandExecuteException(ExecuteErrorType.DBAccess, "ExportCsvFile");
						default:
							// When CheckID recorded a mismatch, the failure is reported as a
							// parameter error carrying [naviID, syncID, textID] instead of the raw
							// exception.
							if (!string.IsNullOrEmpty(naviID) || !string.IsNullOrEmpty(syncID) || !string.IsNullOrEmpty(textID))
							{
								CommandExecuteException cex = new CommandExecuteException(ExecuteErrorType.ParameterError, "ExportCsvFile");
								cex.ErrorData = new string[] { naviID, syncID, textID };
								throw cex;
							}
							throw dialog.ResultArgument as Exception;
					}
				}
			}
		}

		/// <summary>
		/// Queues one section's files for export: its HTML, every image path the parser finds in
		/// it, the distinct audio paths of its audio elements, and, when configured and present,
		/// the dictionary file with a .csv of the same name. The dictionary is added again for
		/// every section, so CopyFiles can hold it several times.
		/// </summary>
		private static void SetConvertInfoForZipExp(ContentConverterArgs convertArgs, string textPath, string sectionID)
		{
			convertArgs.Info.CopyFiles.Add(textPath);

			using (HtmlParser parser = new HtmlParser())
			{
				parser.Parse(textPath);
				string[] imagePathInHtml = parser.GetImagePathInHtml();
				if (imagePathInHtml != null)
				{
					convertArgs.Info.CopyFiles.AddRange(imagePathInHtml);
				}
			}

			string[] audioPath = GetAudioPathInSection(sectionID);
			if (audioPath != null)
			{
				convertArgs.Info.CopyFiles.AddRange(audioPath);
			}

			string destPath = Properties.Settings.Default.DicPath;
			if (!string.IsNullOrEmpty(destPath) && File.Exists(destPath))
			{
				convertArgs.Info.CopyFiles.Add(destPath);
				string file = Path.ChangeExtension(destPath, ".csv");
				if (File.Exists(file))
				{
					convertArgs.Info.CopyFiles.Add(file);
				}
			}
		}

		/// <summary>
		/// Returns the distinct non-empty audio paths of a section, or null when there are none.
		/// Every element from GetAudioElements is cast to AudioElement.
		/// </summary>
		private static string[] GetAudioPathInSection(string id)
		{
			List<BaseElement> elements = DaisyAuthoringSingleton.Instance.GetAudioElements(id);
			if (elements.Count != 0)
			{
				List<string> paths = new List<string>();
				foreach (BaseElement element in elements)
				{
					if (!string.IsNullOrEmpty(((AudioElement)element).AudioPath))
					{
						paths.Add(((AudioElement)element).AudioPath);
					}
				}
				if (paths.Count != 0)
				{
					return paths.Distinct().ToArray();
				}
			}
			return null;
		}

		/// <summary>
		/// Worker body of the export. When exporting from the current project, it first checks
		/// every section's HTML IDs against the database and throws on the first mismatch. It then
		/// recreates the temp folder and packs and encrypts a queued PDF folder. DB2CsvConverter
		/// writes CSV and copies files there through Converter_ConvertCopyFile. On success the
		/// result is zipped into ArchivePath with shift_jis names.
		/// </summary>
		private static void ExportFileSet(object sender, DoWorkEventArgs args)
		{
			BackgroundWorker worker = null;
			if (sender is BackgroundWorker)
			{
				worker = ((BackgroundWorker)sender);
			}

			ContentConverter converter = new ContentConverter(Properties.Settings.Default.AppDataPath);
			converter.ConvertCopyFile += new ReturnObjectEventHandler<SimpleEventArgs<string[]>>(Converter_ConvertCopyFile);

			ContentConverterArgs convertArgs = (ContentConverterArgs)args.Argument;

			if (convertArgs.SrcPath.Equals(WindowStateManager.ProjectViewModel.SelectedItem.Model.ProjectID))
			{
				Stopwatch timer = new Stopwatch();
				timer.Start();
				try
				{
					string[] sectionIDs = convertArgs.Sections;
					if (sectionIDs == null)
					{
						sectionIDs = WindowStateManager.SectionViewModel.Items.ToArray().Select(section => section.Model.NaviID).ToArray();
					}
					foreach (string sectionID in sectionIDs)
					{
						// The ref arguments are the static fields, so a mismatch is left in
						// naviID, syncID and textID for OnExport to report once the plain
						// exception ends the worker.
						if (!CheckID(worker, sectionID, ref naviID, ref syncID, ref textID))
						{
							throw new Exception();
						}
					}
				}
				finally
				{
					timer.Stop();
				}
			}

			if (worker != null &&
				worker.WorkerSupportsCancellation && worker.CancellationPending)
			{
				args.Cancel = true;
				return;
			}

			string tempDir = convertArgs.DestPath;
			//  一時作業フォルダを作り直す
			if (Directory.Exists(tempDir))
			{
				Directory.Delete(tempDir, true);
			}
			Directory.CreateDirectory(convertArgs.DestPath);

			//  音声ファイル等は上で取得してある
			//  テキストファイルはまだ置き換え前なのでここでの取得はしない

			//export, zip file include audio or other encrypted folder

			string extractPath = string.Empty;
			// Only the first .ppa entry is processed. The folder at its path without .ppa is
			// zipped, encrypted with AES into the .ppa path, and the plain zip is deleted.
			// extractPath keeps that path so the file is removed after packing.
			foreach (string file in convertArgs.Info.CopyFiles)
			{
				string zipPath = Path.ChangeExtension(file, ".zip");
				if (Path.GetExtension(file).Equals(".ppa", StringComparison.OrdinalIgnoreCase))
				{
					using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(Encoding.GetEncoding("shift_jis")))
					{
						zip.AddDirectory(file.Replace(".ppa", string.Empty));
						zip.Save(zipPath);
					}

					Cryption cryption = new Cryption();
					Cryption.CryptionArgs cryptionArgs = new Cryption.CryptionArgs();
					cryptionArgs.Algorithm = Cryption.CryptionAlgorithm.AES;
					cryptionArgs.Key = cryption.CreateIv(convertArgs.DestPath);
					cryptionArgs.Iv = cryption.CreateKey(convertArgs.DestPath);
					cryptionArgs.InputFilePath = zipPath;
					cryptionArgs.OutputFilePaht = file;
					if (!cryption.Crypt(cryptionArgs))
					{
						break;
					}
					File.Delete(zipPath);
					extractPath = file;
					break;
				}
			}

			converter.DB2CsvConverter(sender, args);

			if ((bool)args.Result)
			{
				//  wav と html をZipファイル化
				using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(Encoding.GetEncoding("shift_jis")))
				{
					// The archive holds the temp folder's top-level files at its root and each
					// direct subfolder's files under that subfolder's name. Deeper folders are not
					// added. Zip64 is used only when the size requires it.
					string[] files = Directory.GetFiles(tempDir);
					if (files.Length != 0)
					{
						zip.AddFiles(files, string.Empty);
					}
					foreach (string dir in Directory.GetDirectories(tempDir))
					{
						files = Directory.GetFiles(dir);
						if (files.Length != 0)
						{
							zip.AddFiles(files, Path.GetFileName(dir));
						}
					}
					zip.UseZip64WhenSaving = Ionic.Zip.Zip64Option.AsNecessary;
					zip.Save(convertArgs.ArchivePath);
				}
			}

			// The temp folder is deleted whether or not the conversion succeeded, as long as no
			// exception escaped before this point.
			Directory.Delete(tempDir, true);
            // 暗号化したPDFファイルを削除
            if (extractPath.Length > 0)
            {
                File.Delete(extractPath);
            }
			
		}

		/// <summary>
		/// SectionIDに存在するフレーズが
		/// NaviIDにあるかとSyncIDによりDB整合性を確認する
		/// </summary>
		private static bool CheckID(BackgroundWorker worker, string sectionid, ref string naviid, ref string syncid, ref string textid)
		{
			// Checks one section's HTML against its phrase records. Each non-empty id on SPAN, IMG
			// or FIGCAPTION must match the TextID of a remaining phrase, which is removed from the
			// list; an unmatched id sets naviid and textid and returns false. Records left at the
			// end set naviid and syncid and return false. A missing section returns false with
			// nothing recorded, and a pending cancel returns true. Example: ids t1, t2 against t1,
			// t2, t3 leave t3.
			SectionElement sectionElement = DaisyAuthoringSingleton.Instance.GetSectionElement(sectionid);
			if (sectionElement != null)
			{
				List<BaseElement> elements = DaisyAuthoringSingleton.Instance.GetPhraseElements(sectionid);
				using (HtmlParser parser = new Velvevio.Renlevan.Authoring.Utility.HtmlParser())
				{
					string[] tagList = new string[] { "SPAN", "IMG", "FIGCAPTION" };
					foreach (string tagName in tagList)
					{
						parser.Parse(sectionElement.TextPath);

						mshtml.IHTMLElementCollection collection = parser.Document.getElementsByTagName(tagName);
						foreach (mshtml.IHTMLElement element in collection)
						{
							if (!string.IsNullOrEmpty(element.id))
							{
								bool isFound = false;
								for (int i = 0; i < elements.Count; i++)
								{
									if (worker != null &&
										worker.WorkerSupportsCancellation && worker.CancellationPending)
									{
										return true;
									}
									TextElement t = (TextElement)elements[i];
									if (t.TextID.Equals(element.id))
									{
										isFound = true;
										elements.RemoveAt(i);
										break;
									}
								}
								if (!isFound)
								{
									naviid = sectionid;
									textid = element.id;
									return false;
								}
							}
						}
					}
					if (0 < elements.Count())
					{
						naviid = sectionid;
						syncid = elements[0].SyncID;
					}
					return 0 < elements.Count ? false : true;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Maps a file being copied to its destination. Value[0] is the workspace, a folder or a
		/// file path, and Value[1] is the source. Names containing .html, .csv, .dic, .wav or .ppa
		/// anywhere go straight into the workspace folder. Files from a folder ending in PDF go to
		/// its PDF folder, and anything else to its image folder, which is created if needed.
		/// </summary>
		private static object Converter_ConvertCopyFile(object sender, SimpleEventArgs<string[]> args)
		{
			string workspace = args.Value[0];
			string src = args.Value[1];
			string dest = string.Empty;

			if (src.IndexOf(".html", StringComparison.OrdinalIgnoreCase) >= 0 ||
				src.IndexOf(".csv", StringComparison.OrdinalIgnoreCase) >= 0 ||
				src.IndexOf(".dic", StringComparison.OrdinalIgnoreCase) >= 0 ||
				src.IndexOf(".wav", StringComparison.OrdinalIgnoreCase) >= 0 ||
				src.IndexOf(".ppa", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				// Appending a separator before GetDirectoryName yields the workspace folder
				// itself: C:\p\w and C:\p\w\ both give C:\p\w.
				dest = Path.Combine(Path.GetDirectoryName(workspace + Path.DirectorySeparatorChar),
					Path.GetFileName(src));
			}
			else
			{
                // A workspace with an extension is taken to be a file path and replaced by its
                // folder.
                if (!string.IsNullOrEmpty(Path.GetExtension(workspace)))
                    workspace = Path.GetDirectoryName(workspace);
                string pdfPath = CommonFunctions.GetPdfPath(workspace);
                if (Path.GetDirectoryName(src).EndsWith("PDF", StringComparison.OrdinalIgnoreCase))
                {
                    dest = Path.Combine(pdfPath, Path.GetFileName(src));
                }
				else
				{
					string imagePath = CommonFunctions.GetImagePath(workspace);
					dest = Path.Combine(new string[] { Path.Combine(imagePath, Path.GetFileName(src)) });
				}
				if (!Directory.Exists(Path.GetDirectoryName(dest)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(dest));
				}
			}
			return dest;
		}

		/// <summary>
		/// Used by the text import of EPUBs not made by this product. It returns the project HTML
		/// path registered for a source file, and an unregistered file throws KeyNotFoundException.
		/// </summary>
		private static object Analyzer_GetDistPath(object sender, SimpleEventArgs<string> args)
		{
			string src = args.Value;
			return html2XmlConverMap[src].HtmlPath;
		}

		/// <summary>
		/// QAプレイヤー起動の処理が実行できるかを判定します。
		/// </summary>
		/// <param name="parameter">不使用</param>
		/// <returns>実行できるかできないかの状態</returns>
		private static bool CanStartQAPlayer(object parameter)
		{
			// The QA player may start only in edit mode and text edit mode, with no PDF viewer
			// open and no process of the player's name running. The process list is checked on
			// every query, so a player started or closed outside the application is seen.
			if (!CanCommand.IsEditMode())
			{
				return false;
			}
			if (Process.GetProcessesByName(playerName).Length != 0)
			{
				return false;
			}
			if (!CanCommand.IsTextEditMode())
			{
				return false;
			}
			if (CanCommand.IsPDFViewerOpen())
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// QAプレイヤー起動の処理です。
		/// </summary>
		private static BaseCommand startQAPlayerCommand = null;
		public static BaseCommand StartQAPlayerCommand
		{
			get
			{
				if (startQAPlayerCommand == null)
				{
					startQAPlayerCommand = new PlayStopBaseCommand(
						new SimpleAction(OnStartQAPlayer),
							new System.Predicate<object>(CanStartQAPlayer));
				}
				return startQAPlayerCommand;
			}
		}

		/// <summary>
		/// QAプレイヤー起動の処理です。
		/// </summary>
		private static void OnStartQAPlayer()
		{
			// Deletes the player's temp folder and opens the book build dialog targeting it, with
			// validation and the end message off and IsClearExistFile set to 2. Any exception,
			// including one from the delete, is swallowed.
			string destDir = Path.Combine(CommonFunctions.GetTempPath(), playerName);
			try
			{
				//  フォルダーが存在していたら削除
				if (Directory.Exists(destDir))
				{
					Directory.Delete(destDir, true);
				}

				BuildBookViewModel viewModel = new BuildBookViewModel(destDir);
				viewModel.IsValidator = false;
				viewModel.IsEndMessage = false;
				viewModel.IsClearExistFile = 2;

				BuildBookDialog dialog = new BuildBookDialog();
				dialog.DataContext = viewModel;
				viewModel.TargetWindow = dialog;
				dialog.ShowDialog();
			}
			catch
			{ }
		}

		/// <summary>
		/// QAプレイヤー起動の処理です。(図書作成画面から呼び出し)
		/// </summary>
		public static BaseCommandGenericArg<object[]> StartQAPlayerForBuildbookCommand
		{
			get
			{
				if (startQAPlayerForBuildbookCommand == null)
				{
					startQAPlayerForBuildbookCommand =
						new BaseCommandGenericArg<object[]>(
							new System.Action<object[]>(OnStartQAPlayerForBuildbook));
				}
				return startQAPlayerForBuildbookCommand;
			}
		}
		private static BaseCommandGenericArg<object[]> startQAPlayerForBuildbookCommand = null;


		/// <summary>
		/// QAプレイヤー起動の処理です。
		/// </summary>
		private static void OnStartQAPlayerForBuildbook(object[] parameters)
		{
			// The parameters are [0] a DaisyTypes value and [1] the path of the built book. An
			// EPUB 3 book outside the player's temp folder is copied there under the player's name
			// with an .epub extension, together with the rest of its folder. The player is then
			// started with the path and the XHTML flag, each in quotes. Start failures are logged
			// and shown, not thrown.
			DaisyTypes daisyType = (DaisyTypes)parameters[0];
			string path = (string)parameters[1];
			bool isXhtml = false;
			string processArgs = path;

			if (daisyType == DaisyTypes.EPUB3 || daisyType == DaisyTypes.EPUB3_MediaOverlays)
			{
				string destDir = Path.Combine(CommonFunctions.GetTempPath(), playerName);
				if (!path.Contains(destDir))
				{
					processArgs = Path.Combine(destDir, playerName + ".epub");

					// Passing 2 never shows the confirmation, so any existing contents of the temp
					// folder are removed without asking.
					CheckFileDelete(destDir, 2);
					File.Copy(path, processArgs);
					CopyDirectory(Path.GetDirectoryName(path), Path.GetDirectoryName(processArgs));
				}
				isXhtml = true;
			}
			try
			{
				Process QAProcess = new Process();
		     	QAProcess.StartInfo.FileName = playerName + ".exe";
				// bool.ToString gives True or False, so the command line has the form "<path>"
				// "True".
				QAProcess.StartInfo.Arguments = "\"" + processArgs + "\" " + "\"" + isXhtml.ToString() + "\"";
				QAProcess.StartInfo.CreateNoWindow = true;
				QAProcess.StartInfo.UseShellExecute = false;
				QAProcess.Start();
			}
			catch (Exception ex)
			{
				CommonFunctions.WriteLog(ex);
				MessageManager.Error(Properties.Resources.MessageErrorStartQAPlayer);
			}
		}

		private static BaseCommandGenericArg<object[]> startPdfViewerCommand = null;
		public static BaseCommandGenericArg<object[]> StartPdfViewerCommand
		{
			get
			{
				if (startPdfViewerCommand == null)
				{
					startPdfViewerCommand =
						new BaseCommandGenericArg<object[]>(
							new System.Action<object[]>(OnStartPdfViewer));
				}
				return startPdfViewerCommand;
			}
		}

		/// <summary>
		/// Opens a file in the PDF viewer. For extensions in PDFViewerOtherAppExtensions, split on
		/// semicolons, it only makes sure a viewer model exists. Any other extension opens the
		/// viewer dialog if needed and closes the windows it owns. Both paths then create fresh
		/// open and manage view models with the file path and run OpenNewPdfCommand.
		/// </summary>
		private static void OnStartPdfViewer(object[] parameters)
		{
			// 拡張子がPDFでは無いファイルは外部で開く
			string[] LimitExtensions = Properties.Resources.PDFViewerOtherAppExtensions.Split(System.Convert.ToChar(";"));
			// The extension is lower-cased with VB StrConv using the ja-JP locale ID before the
			// lookup in the list.
			int lcid = new System.Globalization.CultureInfo("ja-JP", true).LCID;
			if (Array.IndexOf(LimitExtensions, Strings.StrConv(Path.GetExtension(Path.GetExtension((string)parameters[0])), VbStrConv.Lowercase, lcid)) == -1)
			{
				if (WindowStateManager.PdfViewerDialog == null || WindowStateManager.PdfViewerDialog.IsLoaded == false)
				{
					PdfViewerViewModel viewModel = new PdfViewerViewModel { IsOpenManageDialog = false };
					PDFViewerCommands.StartPdfViewerCommand.ExecuteWithCan(null);
				}

				foreach (var window in WindowStateManager.PdfViewerDialog.OwnedWindows)
				{
					((Window)window).Close();
				}
			}
			else
			{
				if (WindowStateManager.PdfViewerDialog == null || WindowStateManager.PdfViewerDialog.IsLoaded == false)
				{
					WindowStateManager.PdfViewerViewModel = new PdfViewerViewModel();
				}
			}

			WindowStateManager.OpenNewPDFDialogViewModel = new Velvevio.Renlevan.Authoring.PDFViewer.OpenNewPDFDialogViewModel();
			WindowStateManager.OpenNewPDFDialogViewModel.FilePath = (string)parameters[0];
			WindowStateManager.PdfManageDialogViewModel = new Velvevio.Renlevan.Authoring.PDFViewer.PdfManageDialogViewModel();

			PDFViewerCommands.OpenNewPdfCommand.ExecuteWithCan(null);

		}

		/// <summary>
		/// ファイル削除を行います。
		/// </summary>
		/// <param name="path">対象パス</param>
		/// <param name="isDisplayDialog">確認メッセージの表示指定</param>
		/// <returns>削除または作成できたか</returns>
		private static bool CheckFileDelete(string path, int isDisplayDialog)
		{
			// Ensures the folder at path exists and is empty. A missing folder is created and
			// polled until it appears. An empty one passes as it is. A non-empty one is recreated,
			// with a question asked first only when isDisplayDialog is 1. Returns false only when
			// the user declines.
			bool ret = false;

			DirectoryInfo dir = new DirectoryInfo(path);

			int count = 0;
			if (!dir.Exists)
			{
				dir.Create();
				count = Environment.TickCount;
				while (!Directory.Exists(dir.FullName))
				{
					// Environment.TickCount counts milliseconds, so count + 1000 is a one-second
					// deadline. DoEvents keeps the UI pumping while polling, and IOException is
					// thrown if the folder has not appeared in time.
					if (count + 1000 <= Environment.TickCount)
					{
						throw new IOException("Export folder is not exists.");
					}
					System.Windows.Forms.Application.DoEvents();
				}
				ret = true;
			}
			else
			{
				if (dir.GetFiles().Length < 1 && dir.GetDirectories().Length < 1)
				{
					ret = true;
				}
				else if (isDisplayDialog != 1 ||
					MessageManager.Show(Properties.Resources.MessageQuestionBuildBookContinueFileDel,
						MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
				{
					RemakeDirectory(dir);
					ret = true;
				}
			}

			return ret;
		}

		/// <summary>
		/// ディレクトリの再作成を行います。
		/// </summary>
		/// <param name="dir">フォルダ情報</param>
		private static void RemakeDirectory(DirectoryInfo dir)
		{
			// Deletes the folder tree if it exists and polls up to one second for it to disappear,
			// then creates it and polls up to one second for it to appear. Each wait pumps
			// messages with DoEvents and throws IOException on timeout.
			int count = 0;
			if (dir.Exists)
			{
				dir.Delete(true);
				count = Environment.TickCount;
				while (Directory.Exists(dir.FullName))
				{
					if (count + 1000 <= Environment.TickCount)
					{
						throw new IOException("Export folder is not deleted.");
					}
					System.Windows.Forms.Application.DoEvents();
				}
			}

			dir.Create();
			count = Environment.TickCount;
			while (!Directory.Exists(dir.FullName))
			{
				if (count + 1000 <= Environment.TickCount)
				{
					throw new IOException("Export folder is not exists.");
				}
				System.Windows.Forms.Application.DoEvents();
			}
		}
	}
}
