/*
 * Builds, on demand, the commands that open the application's dialogs and windows, most of them
 * pairing a dialog type with its view model type and a can-execute predicate defined further down.
 * The predicates read shared state from CanCommand, WindowStateManager, the settings and several
 * singletons. They also read three static flags: whether the native library was found at startup,
 * and whether the search and play-order dialogs are open. The two open flags change only through
 * OnSearchOpen and OnPlayOrderOpen. Those are wired as the actions of SearchDialogOpenCommand and
 * PlayOderDialogStatusCommand, so the mutual gating holds only if those commands are run as the
 * dialogs open and close.
 */
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using System;
using System.IO;
using System.Windows;

using PdfViewer = Velvevio.Renlevan.Authoring.PDFViewer;

namespace Velvevio.Renlevan.Authoring.Commands
{
	/// <summary>
	/// ダイアログ表示実行のためのコマンドクラスです。
	/// </summary>
	public static class CallWindowCommands
	{
		#region メンバー変数宣言
		/// <summary>
		/// ネイティブライブラリ存在確認を保持します。
		/// </summary>
		private static bool findNativeLibrary;

		/// <summary>
		/// 検索ダイアログオープン状態を保持します。
		/// </summary>
		private static bool isOpenSearchDialog;

		/// <summary>
		/// 再生順序ダイアログオープン状態を保持します。
		/// </summary>
		private static bool isOpenPlayOderDialog;

		/// <summary>
		/// 汎用ダイアログ表示を保持します。
		/// </summary>
		private static CommonDialogCommand callCommonDialogCommand;

		/// <summary>
		/// プロジェクトマネージャーを保持します。
		/// </summary>
		private static DialogOpenCommand callProjectManager;

		/// <summary>
		/// プロジェクト新規作成ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callProjectNew;

		/// <summary>
		/// プロジェクト削除ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callProjectDelete;

		/// <summary>
		/// プロジェクト名の変更ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callProjectRename;

		/// <summary>
		/// プロジェクト削除ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callProjectRemove;

		/// <summary>
		/// 検索ダイアログを保持します。
		/// </summary>
		private static BaseCommandGenericArg<bool> searchDialogOpenCommand;

		/// <summary>
		/// 検索ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callSearchCommand;

		/// <summary>
		/// 再生順序ダイアログを保持します。
		/// </summary>
		private static BaseCommandGenericArg<bool> playOderDialogStatusCommand;

		/// <summary>
		/// 再生順序ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callChangePlayOderCommand;

		/// <summary>
		/// 書籍情報設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callBookInfoSettingCommand;

		/// <summary>
		/// 不要データ削除ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callCleanupCommand;

		/// <summary>
		/// ワークスペース設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callWorkspaceSettingCommand;

		/// <summary>
		/// テキストインポートダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callTextImport;

		/// <summary>
		/// MP3インポートダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callImportFile;

		/// <summary>
		/// ZIPインポートダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callImportZip;

		/// <summary>
		/// フレーズ区切り設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callSeparateSettingCommand;

		/// <summary>
		/// マークアップ設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callMarkupSettingCommand;

		/// <summary>
		/// 音声以外のフォーマットでのビルド
		/// デイジーのビルドダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callBuildBookCommand;

		/// <summary>
		/// バックアップかリカバリダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callBackupRecoveryCommand;

		/// <summary>
		/// 書き出しダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callExportCommand;

		/// <summary>
		/// CD書き込みダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callWritingDataCommand;

		/// <summary>
		/// バックアップで取る内容選択ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callBackupCommentCommand;

		/// <summary>
		/// バックアップの版のコメント修正ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callBackupRecoveryCommitCommand;

		/// <summary>
		/// TTS設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callTtsSettingCommand;

		/// <summary>
		/// 録音設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callRecordSettingCommand;

		/// <summary>
		/// ルビ設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callSetRubyCommand;

		/// <summary>
		/// 表挿入ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callInsertTableCommand;

		/// <summary>
		/// 表属性設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callSetTableCommand;

		/// <summary>
		/// 表削除ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callRemoveTableCommand;

		/// <summary>
		/// 列結合ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callJoinColumCommand;

		/// <summary>
		/// 図挿入ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callInsertImageCommand;

		/// <summary>
		/// 図属性設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callSetImageCommand;

		/// <summary>
		/// 囲み文挿入ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callSetFrameCommand;

		/// <summary>
		/// 囲み文削除ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callRemoveFrameCommand;

		/// <summary>
		/// 区切り挿入ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callSetSeparatorCommand;

		/// <summary>
		/// 録音ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callPunchInRecordCommand;

		/// <summary>
		/// 音声インポートダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callImportAudioCommand;

		/// <summary>
		/// 発話語書き換えダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callSetSpeechCommand;

		/// <summary>
		/// バージョンダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callVersionCommand;

		/// <summary>
		/// ヘルプ表示を保持します。
		/// </summary>
		private static BaseCommand callHelpCommand;

		/// <summary>
		/// ライセンスファイル取得ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callLicenceActivationTrialCommand;

		/// <summary>
		/// ライセンスファイル管理ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callLicenseManageCommand;

		/// <summary>
		/// コピー＆ペースト設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callPasteSettingCommand;

		/// <summary>
		/// コピー＆ペースト区切り設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callPasteSeparationSettingCommand;

		/// <summary>
		/// フレーズ区切り設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callSeparationSettingCommand;

		/// <summary>
		/// ルビ・読み変更ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callReplaceRubyCommand;

		/// <summary>
		/// 汎用メッセージ表示ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callMessageBoxCustomCommand;

		/// <summary>
		/// PDF表示ウィンドウを保持します。
		/// </summary>
		private static DialogOpenCommand callPdfViewerCommand;

		/// <summary>
		/// PDF管理ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callPdfManageDialogCommand;

		/// <summary>
		/// 新規PDF追加ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callNewPdfOpenCommand;

		/// <summary>
		/// PDF読み上げ順設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callOrderSettingDialogCommand;

		/// <summary>
		/// PDF取り込みダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callImportManageDialogCommand;

		/// <summary>
		/// PDF取り込み時の区切り設定ダイアログを保持します。
		/// </summary>
		private static DialogOpenCommand callPdfImportSeparateDialogCommand;

		/// <summary>
		/// テキスト認識ウィンドウを保持します。
		/// </summary>
		private static DialogOpenCommand callOcrRecognizeTextDialogCommand;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// スタティックコンストラクタです。
		/// </summary>
		static CallWindowCommands()
		{
			// Runs once, in the static constructor, so the result is fixed for the whole session.
			// A library installed or removed while the application runs changes nothing until
			// restart. The path is resolved against the application's base directory, not the
			// process's current directory. Every gate that reads
			// findNativeLibrary inherits this.
			findNativeLibrary = File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VelvevioNativeLibrary.dll"));
		}
		#endregion

		#region プロパティーメソッド宣言

		/// <summary>
		/// 汎用ダイアログ表示設定用のCommandプロパティです。
		/// </summary>
		/// <value>CommonDialogCommand</value>
		public static CommonDialogCommand CallCommonDialogCommand
		{
			// CommonDialogCommand is built with no constructor arguments, so no dialog type and no
			// predicate from this class configure or gate it.
			get
			{
				// The ?? assignment creates the command on the first read and stores it in the
				// field, so every later read returns that same instance. Every command property
				// below uses this pattern, so bindings to a property share one object for the
				// whole session.
				return callCommonDialogCommand ?? (callCommonDialogCommand = new CommonDialogCommand());
			}
		}

		/// <summary>
		/// プロジェクトマネージャー用のCommandプロパティです。
		/// </summary>
		/// <value>DialogOpenCommand</value>
		public static DialogOpenCommand CallProjectManagerCommand
		{
			get
			{
				// Gated by CanCallProjectManage, which applies no edit-mode check: it needs only a
				// current project that is not a backup.
				return callProjectManager ?? (callProjectManager =
					new PlayStopDialogOpenCommand(typeof(ProjectManageDialog), typeof(ProjectManageViewModel), CanCallProjectManage));
			}
		}

		/// <summary>
		/// プロジェクト新規作成ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallProjectNewCommand
		{
			get
			{
				// No predicate is supplied, so nothing in this class limits when the new-project
				// dialog is offered.
				return callProjectNew ?? (callProjectNew =
					new DialogOpenCommand(typeof(ProjectNewDialog), typeof(ProjectItemViewModel)));
			}
		}

		/// <summary>
		/// プロジェクト削除ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallProjectDeleteCommand
		{
			get
			{
				// Like the project-new command, this one has no predicate from this class.
				return callProjectDelete ?? (callProjectDelete =
					new DialogOpenCommand(typeof(ProjectDeleteDialog), typeof(ProjectDeleteViewModel)));
			}
		}

		/// <summary>
		/// プロジェクト名の変更ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallProjectRenameCommand
		{
			get
			{
				// Also built without a predicate.
				return callProjectRename ?? (callProjectRename =
					new DialogOpenCommand(typeof(ProjectRenameDialog), typeof(ProjectRenameViewModel)));
			}
		}

		/// <summary>
		/// プロジェクト削除ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallProjectRemoveCommand
		{
			get
			{
				// This property uses the shared RemoveConfirmationDialog and
				// RemoveConfirmationViewModel types rather than a project-specific pair.
				return callProjectRemove ?? (callProjectRemove =
					new DialogOpenCommand(typeof(RemoveConfirmationDialog), typeof(RemoveConfirmationViewModel)));
			}
		}

		/// <summary>
		/// 検索ダイアログ表示用のCommandプロパティです。
		/// </summary>
		/// <value> DialogOpenCommand</value>
		public static DialogOpenCommand CallSearchCommand
		{
			get
			{
				// CanSearchMenu returns false while isOpenSearchDialog is true. Once the flag is
				// set, this command cannot open a second search dialog until OnSearchOpen receives
				// false.
				return callSearchCommand ?? (callSearchCommand =
					  new PlayStopDialogOpenCommand(typeof(SearchDialog), typeof(SearchViewModel), CanSearchMenu, true));
			}
		}

		/// <summary>
		/// 検索ダイアログExuecute用のCommandプロパティです。
		/// </summary>
		/// <value> BaseCommandGenericArg<bool></value>
		public static BaseCommandGenericArg<bool> SearchDialogOpenCommand
		{
			get
			{
				// OnSearchOpen copies the bool argument into isOpenSearchDialog, and the second
				// argument is null, so no predicate is given. Running it with true blocks
				// CanSearchMenu, CanCallReplaceRuby and CanChangePlayOderDialog. Running it with
				// false lifts that block.
				return searchDialogOpenCommand ?? (searchDialogOpenCommand =
								new BaseCommandGenericArg<bool>(OnSearchOpen, null));
			}
		}

		/// <summary>
		/// 再生順序ダイアログExuecute用のCommandプロパティです。
		/// </summary>
		/// <value> BaseCommandGenericArg<bool></value>
		public static BaseCommandGenericArg<bool> PlayOderDialogStatusCommand
		{
			get
			{
				// Running this with true blocks CanSearchMenu and CanCallReplaceRuby.
				// CanChangePlayOderDialog never reads isOpenPlayOderDialog, so the play-order
				// command itself stays available while this flag is set.
				return playOderDialogStatusCommand ?? (playOderDialogStatusCommand =
								new BaseCommandGenericArg<bool>(OnPlayOrderOpen, null));
			}
		}

		/// <summary>
		/// 書籍情報設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallBookInfoSettingCommand
		{
			get
			{
				// CanCallBookInfo refuses while the PDF viewer is open and otherwise follows edit
				// mode.
				return callBookInfoSettingCommand ?? (callBookInfoSettingCommand =
					  new PlayStopDialogOpenCommand(typeof(BookInfoSettingDialog), typeof(BookInfoSettingViewModel), CanCallBookInfo));
			}
		}

		/// <summary>
		/// 不要データ削除ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallCleanupCommand
		{
			get
			{
				// CanCleanupMenu also depends on the current section selection and the header's
				// clean-up-all switch, not only on the mode.
				return callCleanupCommand ?? (callCleanupCommand =
					  new PlayStopDialogOpenCommand(typeof(CleanupDialog), typeof(CleanupViewModel), CanCleanupMenu));
			}
		}

		/// <summary>
		/// PDF表示ウィンドウ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallPdfViewerCommand
		{
			get
			{
				// The PDF viewer window is gated only by CanCallWindow, which means edit mode
				// alone. Many other predicates here refuse while CanCommand.IsPDFViewerOpen is
				// true.
				return callPdfViewerCommand ?? (callPdfViewerCommand =
					new DialogOpenCommand(typeof(PdfViewer.PdfViewerDialog), typeof(PdfViewer.PdfViewerViewModel), CanCallWindow, true));
			}
		}

		/// <summary>
		/// PDF取り込みダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallImportManageDialogCommand
		{
			get
			{
				// Both an explicit null predicate and false are passed, so this class adds no gate
				// for the PDF import dialog.
				return callImportManageDialogCommand ?? (callImportManageDialogCommand =
					new DialogOpenCommand(typeof(PdfViewer.ImportManageDialog), typeof(PdfViewer.ImportManageDialogViewModel), null, false));
			}
		}

		/// <summary>
		/// PDF取り込み時に区切り条件設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallPdfImportSeparateDialogCommand
		{
			get
			{
				// Only the startup native-library result gates this dialog. Unlike the other
				// native-library predicates, recording state is not consulted.
				return callPdfImportSeparateDialogCommand ?? (callPdfImportSeparateDialogCommand =
					new DialogOpenCommand(typeof(PdfViewer.PdfImportSeparateDialog), typeof(PdfViewer.PdfImportSeparateDialogViewModel), CanPdfImoprtSeparateDialog));
			}
		}

		/// <summary>
		/// テキスト認識ウィンドウ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallOcrRecognizeTextDialogCommand
		{
			get
			{
				// No predicate from this class applies to the text recognition window.
				return callOcrRecognizeTextDialogCommand ?? (callOcrRecognizeTextDialogCommand =
					new DialogOpenCommand(typeof(RecognizeTextDialog), typeof(RecognizeTextDialogViewModel), null, true));
			}
		}

		/// <summary>
		/// PDF管理ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallPdfManageDialogCommand
		{
			get
			{
				// Opened with no predicate from this class.
				return callPdfManageDialogCommand ?? (callPdfManageDialogCommand =
					new DialogOpenCommand(typeof(PdfViewer.PdfManageDialog), typeof(PdfViewer.PdfManageDialogViewModel), null));
			}
		}

		/// <summary>
		/// 新規PDF追加ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallNewPdfOpenCommand
		{
			get
			{
				// Opened with no predicate from this class.
				return callNewPdfOpenCommand ?? (callNewPdfOpenCommand =
					new DialogOpenCommand(typeof(PdfViewer.OpenNewPDFDialog), typeof(PdfViewer.OpenNewPDFDialogViewModel), null));
			}
		}

		/// <summary>
		/// PDF読み上げ順設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallOrderSettingDialogCommand
		{
			get
			{
				// Like the OCR command, this one passes a null predicate followed by true.
				return callOrderSettingDialogCommand ?? (callOrderSettingDialogCommand =
					new DialogOpenCommand(typeof(PdfViewer.OrderSettingDialog), typeof(PdfViewer.OrderSettingDialogViewModel), null, true));
			}
		}

		/// <summary>
		/// 再生順序ダイアログのオープン状態を取得します。
		/// </summary>
		public static bool IsOpenPlayOderDialog
		{
			get
			{
				// Returns the flag that only OnPlayOrderOpen writes. As a static bool it starts
				// false, and afterwards it holds whatever was last passed through
				// PlayOderDialogStatusCommand.
				return isOpenPlayOderDialog;
			}
		}

		/// <summary>
		/// テキストインポートダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallImportTextCommand
		{
			get
			{
				// Shares CanImportMenu with CallImportFileCommand, but it is built as a plain
				// DialogOpenCommand rather than a PlayStopDialogOpenCommand.
				return callTextImport ?? (callTextImport =
					  new DialogOpenCommand(typeof(ImportTextDialog), typeof(ImportTextViewModel), CanImportMenu));
			}
		}

		/// <summary>
		/// MP3インポート設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallImportFileCommand
		{
			get
			{
				// Edit mode, no PDF viewer open, and at most one selected item in the section list
				// are required, as checked in CanImportMenu.
				return callImportFile ?? (callImportFile =
					  new PlayStopDialogOpenCommand(typeof(ImportFileDialog), typeof(ImportFileViewModel), CanImportMenu));
			}
		}

		/// <summary>
		/// ZIPインポート設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallImportZipCommand
		{
			get
			{
				// CanImportZipMenu checks exactly the same three conditions as CanImportMenu.
				return callImportZip ?? (callImportZip =
					  new PlayStopDialogOpenCommand(typeof(ImportZipDialog), typeof(ImportZipViewModel), CanImportZipMenu));
			}
		}

		/// <summary>
		/// フレーズ区切り設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallSeparateSettingCommand
		{
			get
			{
				// Opens the same dialog and view model as CallSeparationSettingCommand, but with
				// no predicate. The native-library and recording checks of
				// CanCallSeparationSetting therefore do not apply through this property.
				return callSeparateSettingCommand ?? (callSeparateSettingCommand =
					  new DialogOpenCommand(typeof(PhraseSeparateDialog), typeof(PhraseSeparateViewModel)));
			}
		}

		/// <summary>
		/// マークアップ設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallMarkupSettingCommand
		{
			get
			{
				// No predicate is supplied for the markup dialog.
				return callMarkupSettingCommand ?? (callMarkupSettingCommand =
					  new DialogOpenCommand(typeof(MarkupDialog), typeof(MarkupViewModel)));
			}
		}

		/// <summary>
		/// 音声以外のフォーマットでのビルドダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallBuildBookCommand
		{
			get
			{
				// CanBuildBookMenu refuses in trial mode or while the PDF viewer is open, and
				// otherwise requires text edit mode.
				return callBuildBookCommand ?? (callBuildBookCommand =
					  new PlayStopDialogOpenCommand(typeof(BuildBookDialog), typeof(BuildBookViewModel), CanBuildBookMenu));
			}
		}

		/// <summary>
		/// バックアップかリカバリダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallBackupRecoveryCommand
		{
			get
			{
				// Offered only when a backup exists, as counted in CanBackupRecoveryMenu.
				return callBackupRecoveryCommand ?? (callBackupRecoveryCommand =
					  new PlayStopDialogOpenCommand(typeof(BackupRecoveryDialog), typeof(BackupRecoveryViewModel), CanBackupRecoveryMenu));
			}
		}

		/// <summary>
		/// バックアップの版のコメント修正ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallBackupRecoveryCommitCommand
		{
			get
			{
				// Gated by CanBackupMenu, so this dialog is available only in backup mode and only
				// while the PDF viewer is closed.
				return callBackupRecoveryCommitCommand ?? (callBackupRecoveryCommitCommand =
					  new PlayStopDialogOpenCommand(typeof(BackupRecoveryCommitDialog), typeof(BackupRecoveryCommitViewModel), CanBackupMenu));
			}
		}

		/// <summary>
		/// 書き出しダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallExportCommand
		{
			get
			{
				// CanExportMenu checks exactly the same conditions as CanBuildBookMenu.
				return callExportCommand ?? (callExportCommand =
					  new PlayStopDialogOpenCommand(typeof(ExportDialog), typeof(ExportViewModel), CanExportMenu));
			}
		}

		/// <summary>
		/// CD書き込みダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallWritingDataCommand
		{
			get
			{
				// CanWriteMenu checks disc-writing support before any mode check.
				return callWritingDataCommand ?? (callWritingDataCommand =
					  new PlayStopDialogOpenCommand(typeof(WritingDataDialog), typeof(WritingDataViewModel), CanWriteMenu));
			}
		}

		/// <summary>
		/// バックアップコメントダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallBackupCommentCommand
		{
			get
			{
				// No predicate is supplied for the backup comment dialog.
				return callBackupCommentCommand ?? (callBackupCommentCommand =
					  new DialogOpenCommand(typeof(BackupCommentDialog), typeof(BackupCommentViewModel)));
			}
		}

		/// <summary>
		/// フレーズ区切り設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallSeparationSettingCommand
		{
			get
			{
				// Requires the native library and no recording in progress.
				return callSeparationSettingCommand ?? (callSeparationSettingCommand =
					  new PlayStopDialogOpenCommand(typeof(PhraseSeparateDialog), typeof(PhraseSeparateViewModel), CanCallSeparationSetting));
			}
		}

		/// <summary>
		/// コピー＆ペースト設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallPasteSettingCommand
		{
			get
			{
				// Requires the native library and no recording in progress.
				return callPasteSettingCommand ?? (callPasteSettingCommand =
					  new PlayStopDialogOpenCommand(typeof(PasteSettingDialog), typeof(PasteSettingViewModel), CanCallPasteSetting));
			}
		}

		/// <summary>
		/// コピー＆ペースト区切り設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallPasteSeparationSettingCommand
		{
			get
			{
				// Uses the same two conditions as the other paste and separation settings.
				return callPasteSeparationSettingCommand ?? (callPasteSeparationSettingCommand =
					  new PlayStopDialogOpenCommand(typeof(PasteSeparateDialog), typeof(PasteSeparateViewModel), CanCallPasteSeparationSetting));
			}
		}

		/// <summary>
		/// TTS設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallTtsSettingCommand
		{
			get
			{
				// Adds one condition to the native-library and recording checks: the TTS singleton
				// must report that it is initialised.
				return callTtsSettingCommand ?? (callTtsSettingCommand =
					  new PlayStopDialogOpenCommand(typeof(TtsSettingDialog), typeof(TtsSettingViewModel), CanCallTtsSetting));
			}
		}

		/// <summary>
		/// 録音設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallRecordSettingCommand
		{
			get
			{
				// CanRecording requires the native library and no recording in progress.
				return callRecordSettingCommand ?? (callRecordSettingCommand =
					  new PlayStopDialogOpenCommand(typeof(RecordSettingDialog), typeof(RecordSettingViewModel), CanRecording));
			}
		}

		/// <summary>
		/// ワークスペース設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallWorkspaceSettingCommand
		{
			get
			{
				// Reuses CanRecording, so the workspace setting dialog follows the same two
				// conditions as the record setting dialog.
				return callWorkspaceSettingCommand ?? (callWorkspaceSettingCommand =
					new PlayStopDialogOpenCommand(typeof(WorkspaceSettingDialog), typeof(WorkspaceSettingViewModel), CanRecording));
			}
		}

		/// <summary>
		/// 表挿入ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallInsertTableCommand
		{
			get
			{
				// This and the following table, column, image, frame and separator commands all
				// use CanCallWindow, so their availability follows edit mode alone.
				return callInsertTableCommand ?? (callInsertTableCommand =
					  new DialogOpenCommand(typeof(InsertTableDialog), typeof(InsertTableViewModel), CanCallWindow));
			}
		}

		/// <summary>
		/// 表属性設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallSetTableCommand
		{
			get
			{
				return callSetTableCommand ?? (callSetTableCommand =
					  new DialogOpenCommand(typeof(SetTableDialog), typeof(SetTableViewModel), CanCallWindow));
			}
		}

		/// <summary>
		/// 表削除ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallRemoveTableCommand
		{
			get
			{
				return callRemoveTableCommand ?? (callRemoveTableCommand =
					  new DialogOpenCommand(typeof(RemoveTableDialog), typeof(RemoveTableViewModel), CanCallWindow));
			}
		}

		/// <summary>
		/// 列結合ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallJoinColumCommand
		{
			get
			{
				return callJoinColumCommand ?? (callJoinColumCommand =
					  new DialogOpenCommand(typeof(JoinColumDialog), typeof(JoinColumViewModel), CanCallWindow));
			}
		}

		/// <summary>
		/// 図挿入ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallInsertImageCommand
		{
			get
			{
				return callInsertImageCommand ?? (callInsertImageCommand =
					  new DialogOpenCommand(typeof(InsertImageDialog), typeof(InsertImageViewModel), CanCallWindow));
			}
		}

		/// <summary>
		/// 図属性設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallSetImageCommand
		{
			get
			{
				return callSetImageCommand ?? (callSetImageCommand =
					  new DialogOpenCommand(typeof(SetImageDialog), typeof(SetImageViewModel), CanCallWindow));
			}
		}

		/// <summary>
		/// 囲み文挿入ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallSetFrameCommand
		{
			get
			{
				return callSetFrameCommand ?? (callSetFrameCommand =
					  new DialogOpenCommand(typeof(SetFrameDialog), typeof(SetFrameViewModel), CanCallWindow));
			}
		}

		/// <summary>
		/// 囲み文削除ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallRemoveFrameCommand
		{
			get
			{
				return callRemoveFrameCommand ?? (callRemoveFrameCommand =
					  new DialogOpenCommand(typeof(RemoveFrameDialog), typeof(RemoveFrameViewModel), CanCallWindow));
			}
		}

		/// <summary>
		/// 区切り挿入ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallSetSeparatorCommand
		{
			get
			{
				return callSetSeparatorCommand ?? (callSetSeparatorCommand =
					  new DialogOpenCommand(typeof(SetSeparatorDialog), typeof(SetSeparatorViewModel), CanCallWindow));
			}
		}

		/// <summary>
		/// 発話語書き換え設定ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallSetSpeechCommand
		{
			get
			{
				// The setting is read only while the field is still null. After the first read,
				// the stored command is returned whichever way RestrictedTtsFunction later reads.
				// True picks SpeechDialog; false picks RubySpeechDialog.
				if (Settings.Default.RestrictedTtsFunction)
				{
					return callSetSpeechCommand ?? (callSetSpeechCommand =
						new DialogOpenCommand(typeof(SpeechDialog), typeof(SpeechViewModel), CanCallWindow));
				}
				else
				{
					return callSetSpeechCommand ?? (callSetSpeechCommand =
						new DialogOpenCommand(typeof(RubySpeechDialog), typeof(RubySpeechViewModel), CanCallWindow));
				}
			}
		}

		/// <summary>
		/// 再生順序ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallChangePlayOderCommand
		{
			get
			{
				// CanChangePlayOderDialog needs text edit mode and a phrase list with exactly one
				// selection and at least two items.
				return callChangePlayOderCommand ?? (callChangePlayOderCommand =
					  new PlayStopDialogOpenCommand(typeof(ChangePlayOderDialog), typeof(ChangePlayOderViewModel), CanChangePlayOderDialog, true));
			}
		}

		/// <summary>
		/// 録音ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallPunchInRecordCommand
		{
			get
			{
				// No predicate is supplied for the punch-in recording dialog.
				return callPunchInRecordCommand ?? (callPunchInRecordCommand =
					  new DialogOpenCommand(typeof(PunchInDialog), typeof(PunchInViewModel)));
			}
		}

		/// <summary>
		/// 音声インポートダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallImportAudioCommand
		{
			get
			{
				// Requires edit mode and a selected phrase.
				return callImportAudioCommand ?? (callImportAudioCommand =
					  new PlayStopDialogOpenCommand(typeof(ImportAudioDialog), typeof(ImportAudioViewModel), CanImportAudioMenu));
			}
		}

		/// <summary>
		/// ルビ打ちダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallSetRubyCommand
		{
			get
			{
				// No predicate is supplied for the ruby dialog.
				return callSetRubyCommand ?? (callSetRubyCommand =
					  new DialogOpenCommand(typeof(RubyDialog), typeof(RubyViewModel)));
			}
		}

		/// <summary>
		/// ルビ・読み変更ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallReplaceRubyCommand
		{
			get
			{
				// CanCallReplaceRuby applies the same checks as CanSearchMenu, so both block while
				// either the search or the play-order dialog is flagged open.
				return callReplaceRubyCommand ?? (callReplaceRubyCommand =
					  new PlayStopDialogOpenCommand(typeof(ReplaceRubyDialog), typeof(ReplaceRubyViewModel), CanCallReplaceRuby));
			}
		}

		/// <summary>
		/// バージョンダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallVersionCommand
		{
			get
			{
				// Only the dialog and view model types are given; no predicate comes from this
				// class.
				return callVersionCommand ?? (callVersionCommand =
					  new PlayStopDialogOpenCommand(typeof(VersionDialog), typeof(VersionViewModel)));
			}
		}

		/// <summary>
		/// ヘルプ表示用のCommandプロパティです。
		/// </summary>
		public static BaseCommand CallHelpCommand
		{
			get
			{
				// The help command is built with no arguments, so this class gives it no
				// predicate.
				return callHelpCommand ?? (callHelpCommand = new PlayStopBaseCommand());
			}
		}

		/// <summary>
		/// ライセンスファイル取得ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallLicenceActivationTrialCommand
		{
			get
			{
				// No predicate from this class applies to the licence activation dialog.
				return callLicenceActivationTrialCommand ?? (callLicenceActivationTrialCommand =
					  new PlayStopDialogOpenCommand(typeof(LicenceActivateTrialDialog), typeof(LicenceActivateTrialViewModel)));
			}
		}

		/// <summary>
		/// ライセンスファイル管理ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallLicenseManageCommand
		{
			get
			{
				// CanLicenceManageDialog first requires the AppManager authentication kind.
				return callLicenseManageCommand ?? (callLicenseManageCommand =
					  new PlayStopDialogOpenCommand(typeof(LicenseManageDialog), typeof(LicenseManageViewModel), CanLicenceManageDialog));
			}
		}

		/// <summary>
		/// 汎用ダイアログ表示ダイアログ表示用のCommandプロパティです。
		/// </summary>
		public static DialogOpenCommand CallMessageBoxCustomCommand
		{
			get
			{
				// No predicate from this class applies to the custom message box.
				return callMessageBoxCustomCommand ?? (callMessageBoxCustomCommand =
					  new PlayStopDialogOpenCommand(typeof(MessageBoxCustomDialog), typeof(MessageBoxCustomViewModel)));
			}
		}
		#endregion

		#region CanCallMethod

		/// <summary>
		/// ウィンドウの呼び出しが可能かどうかを判定し返します。
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanCallWindow(object parameter)
		{
			// The parameter is ignored. The result is exactly CanCommand.IsEditMode(), and this
			// method is the shared gate for the table, image, frame, separator, speech and PDF
			// viewer commands.
			return CanCommand.IsEditMode();
		}

		/// <summary>
		/// プロジェクトマネージャーが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanCallProjectManage(object parameter)
		{
			// The parameter is ignored. Only the project held by WindowStateManager decides the
			// result.
			ProjectViewModel project = WindowStateManager.ProjectViewModel;
			if (project == null)
			{
				// No current project means there is nothing to manage, so the command is disabled.
				return false;
			}

			// A project flagged as a backup also disables the project manager, even though a
			// project is present.
			if (project.IsBackup)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 検索ダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanSearchMenu(object parameter)
		{
			// Each check returns false on failure, and all must pass. With the search dialog
			// already flagged open, the method stops here before any view model is touched.
			if (isOpenSearchDialog)
			{
				return false;
			}

			// An open play-order dialog also blocks search. The reverse does not hold, because
			// CanChangePlayOderDialog reads only the search flag.
			if (isOpenPlayOderDialog)
			{
				return false;
			}

			if (!CanCommand.IsProjectOpened())
			{
				return false;
			}

			// Each null check must stay before the member access that follows it. Otherwise an
			// unloaded editor view would dereference null.
			var sentenceEdit = WindowStateManager.SentenceEditViewModel;
			if (sentenceEdit == null)
			{
				return false;
			}

			// This check must stay above the IsDocumentCompleated read on the next condition.
			if (sentenceEdit.BrowserControl == null)
			{
				return false;
			}

			// Search stays disabled until the editor's browser control reports that its document
			// is fully loaded.
			if (!sentenceEdit.BrowserControl.IsDocumentCompleated)
			{
				return false;
			}

			// Recording is checked last, after all the structural checks have passed.
			if (CanCommand.IsRecording())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 書籍情報ダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanCallBookInfo(object parameter)
		{
			if (CanCommand.IsPDFViewerOpen())
			{
				return false;
			}

			return CanCommand.IsEditMode();
		}

		/// <summary>
		/// 不要データ削除ダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanCleanupMenu(object parameter)
		{
			// Both view models are fetched first and checked together, because the selection test
			// below reads members of each.
			var header = WindowStateManager.MainHeaderPlayRecordViewModel;
			var sConView = WindowStateManager.SectionViewModel;
			if (sConView == null || header == null)
			{
				return false;
			}

			// フレーズ画面で単一フレーズが選択されていないかつ２つ以上が選択されていない場合
			if (sConView.SelectedItem == null && sConView.ListViewControl.SelectedItems.Count < 2 && !header.IsCleanupAll)
			{
				return false;
			}

			// Even with a valid selection, an open PDF viewer disables clean-up.
			if (CanCommand.IsPDFViewerOpen())
			{
				return false;
			}

			return CanCommand.IsEditMode();
		}

		/// <summary>
		/// 新規デイジー作成ダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanBuildBookMenu(object parameter)
		{
			// Trial mode is checked first, so a trial session is refused before the viewer or mode
			// checks run.
			if (CanCommand.IsTrialMode())
			{
				return false;
			}

			if (CanCommand.IsPDFViewerOpen())
			{
				return false;
			}

			// The final gate is text edit mode, which CanCommand keeps separate from the
			// IsEditMode used by CanCallWindow.
			return CanCommand.IsTextEditMode();
		}

		/// <summary>
		/// バックアップダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanBackupMenu(object parameter)
		{
			if (CanCommand.IsPDFViewerOpen())
			{
				return false;
			}

			// Apart from the PDF viewer check, the result is exactly CanCommand.IsBackupMode().
			return CanCommand.IsBackupMode();
		}

		/// <summary>
		/// バックアップリカバリかダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanBackupRecoveryMenu(object parameter)
		{
			if (CanCommand.IsPDFViewerOpen())
			{
				return false;
			}

			// Example: in edit mode with a backup project count of 0, the method falls through to
			// false. With a count of 2, it returns true.
			if (CanCommand.IsEditMode() && Utility.DaisyAuthoringSingleton.Instance.GetBackupProjectCount() > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// テキストダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanImportMenu(object parameter)
		{
			// Here the parameter is ignored. Only the section view model's selection and the
			// global mode decide the result.
			var sConView = WindowStateManager.SectionViewModel;
			// Count <= 1 allows zero or one selected item. Example: with two items selected, the
			// result is false even in edit mode.
			return CanCommand.IsEditMode() && sConView.ListViewControl.SelectedItems.Count <= 1 && !CanCommand.IsPDFViewerOpen();
		}

		/// <summary>
		/// ZIPダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanImportZipMenu(object parameter)
		{
			var sConView = WindowStateManager.SectionViewModel;
			// Same expression as CanImportMenu, so a change to one leaves the other as it is.
			return CanCommand.IsEditMode() && sConView.ListViewControl.SelectedItems.Count <= 1 && !CanCommand.IsPDFViewerOpen();
		}

		/// <summary>
		/// 音声インポートダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanImportAudioMenu(object parameter)
		{
			// Both conditions come from CanCommand. No selection count is checked here, unlike the
			// text and ZIP imports.
			return CanCommand.IsEditMode() && CanCommand.IsPhraseSelect();
		}

		/// <summary>
		/// エクスポート（音声以外のフォーマットでのビルド）
		/// ダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanExportMenu(object parameter)
		{
			// Trial mode is refused first, as in CanBuildBookMenu.
			if (CanCommand.IsTrialMode())
			{
				return false;
			}

			if (CanCommand.IsPDFViewerOpen())
			{
				return false;
			}

			// Text edit mode is the final requirement, as for book building.
			return CanCommand.IsTextEditMode();
		}

		/// <summary>
		/// CD-R書き出しダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanWriteMenu(object parameter)
		{
			// Without disc-writing support, the command stays disabled regardless of mode. This
			// method does not require edit mode: it only excludes backup mode, recording and an
			// open PDF viewer.
			if (!CDWriteIMAPI2.IsPossibleIMAPI2())
			{
				return false;
			}

			// Backup mode blocks disc writing, while CanBackupMenu requires backup mode, so these
			// two commands are never enabled together.
			if (CanCommand.IsBackupMode())
			{
				return false;
			}

			// An active recording disables disc writing.
			if (CanCommand.IsRecording())
			{
				return false;
			}

			// An open PDF viewer disables disc writing, as it does for most export-type commands.
			if (CanCommand.IsPDFViewerOpen())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// ルビ読み変更ダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanCallReplaceRuby(object parameter)
		{
			// Checks the same conditions in the same order as CanSearchMenu. An edit to one method
			// does not reach the other.
			if (isOpenSearchDialog)
			{
				return false;
			}

			if (isOpenPlayOderDialog)
			{
				return false;
			}

			// Without an open project there is no editor document to work on.
			if (!CanCommand.IsProjectOpened())
			{
				return false;
			}

			// The null checks on the editor view model and its browser control must stay ahead of
			// the IsDocumentCompleated read.
			var sentenceEdit = WindowStateManager.SentenceEditViewModel;
			if (sentenceEdit == null)
			{
				return false;
			}

			if (sentenceEdit.BrowserControl == null)
			{
				return false;
			}

			// The document must be fully loaded in the browser control.
			if (!sentenceEdit.BrowserControl.IsDocumentCompleated)
			{
				return false;
			}

			// Recording is checked after the editor checks, as in CanSearchMenu.
			if (CanCommand.IsRecording())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// フレーズ区切り設定ダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanCallSeparationSetting(object parameter)
		{
			// findNativeLibrary was fixed in the static constructor, so a false value here lasts
			// until the application restarts.
			if (!findNativeLibrary)
			{
				return false;
			}

			// Recording is the only runtime condition checked after the library test.
			if (CanCommand.IsRecording())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// コピー＆ペースト設定ダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanCallPasteSetting(object parameter)
		{
			// Same two checks as CanCallSeparationSetting: library present, then no recording.
			if (!findNativeLibrary)
			{
				return false;
			}

			// Recording blocks the paste setting.
			if (CanCommand.IsRecording())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// コピー＆ペースト区切り設定ダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanCallPasteSeparationSetting(object parameter)
		{
			// Same library check as the other native-library predicates.
			if (!findNativeLibrary)
			{
				return false;
			}

			// Recording blocks this dialog too.
			if (CanCommand.IsRecording())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// TTS設定ダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanCallTtsSetting(object parameter)
		{
			// The library check comes first, ahead of the TTS state.
			if (!findNativeLibrary)
			{
				return false;
			}

			// TTS settings also need TtsSingleton to report that it is initialised. Without this,
			// the dialog stays disabled even when the library exists.
			if (!TtsSingleton.Instance.IsInit)
			{
				return false;
			}

			// Recording is checked last.
			if (CanCommand.IsRecording())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 録音設定・ワークスペース設定ダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanRecording(object parameter)
		{
			// This predicate is shared by the record setting and workspace setting commands.
			if (!findNativeLibrary)
			{
				return false;
			}

			// Recording in progress blocks both of those dialogs.
			if (CanCommand.IsRecording())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// PDFの取り込み時の区切りダイアログが　DLLが見つかれば呼び出し可能とする場合に使用
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanPdfImoprtSeparateDialog(object parameter)
		{
			// This is the only condition for the PDF import separation dialog. Recording and mode
			// are not checked.
			if (!findNativeLibrary)
			{
				return false;
			}

			// Returns true whenever the library was found at startup.
			return true;
		}

		/// <summary>
		/// ライセンスファイル管理ダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanLicenceManageDialog(object parameter)
		{
			// Any authentication kind other than AppManager disables licence management outright.
			if (Settings.Default.Authentication != AuthenticationKind.AppManager)
			{
				return false;
			}

			// Backup mode also blocks licence management.
			if (CanCommand.IsBackupMode())
			{
				return false;
			}

			// This uses CanCommand.IsPDFViewerMode, whereas the other predicates here use
			// IsPDFViewerOpen.
			return !CanCommand.IsPDFViewerMode();
		}

		/// <summary>
		/// 再生順序ダイアログが呼び出し可能かどうかを判定し返します
		/// </summary>
		/// <param name="parameter">Command引数</param>
		/// <returns>真:実行可能、偽:実行不可</returns>
		public static bool CanChangePlayOderDialog(object parameter)
		{
			// Only the search flag is consulted. isOpenPlayOderDialog is not read here.
			if (isOpenSearchDialog)
			{
				return false;
			}

			// Text edit mode is required before the phrase view is examined.
			if (!CanCommand.IsTextEditMode())
			{
				return false;
			}

			// The phrase view model must exist before its list control and items are read.
			var phraseView = WindowStateManager.PhraseViewModel;
			if (phraseView == null)
			{
				return false;
			}

			// Exactly one selected item is required. Example: selecting two phrases returns false.
			if (phraseView.ListViewControl.SelectedItems.Count != 1)
			{
				return false;
			}

			// A list with fewer than two items has nothing to reorder. Example: one phrase in the
			// list returns false even when it is selected.
			if (phraseView.Items.Count < 2)
			{
				return false;
			}

			// SelectedItem must also be non-null, checked separately from the list control's
			// selection count.
			if (phraseView.SelectedItem == null)
			{
				return false;
			}

			// Example: a list of three phrases with exactly one selected, SelectedItem set, text
			// edit mode and no search dialog open returns true.
			return true;
		}
		#endregion

		#region その他、メソッド

		/// <summary>
		/// 検索ダイアログのオープン状態を設定する
		/// </summary>
		/// <param name="isOpen">オープン状態</param>
		private static void OnSearchOpen(bool isOpen)
		{
			// This is the only write to isOpenSearchDialog, which three predicates in this class
			// read.
			isOpenSearchDialog = isOpen;
		}

		/// <summary>
		/// 再生順序ダイアログのオープン状態を設定する
		/// </summary>
		/// <param name="isOpen">オープン状態</param>
		private static void OnPlayOrderOpen(bool isOpen)
		{
			// This is the only write to isOpenPlayOderDialog, which CanSearchMenu,
			// CanCallReplaceRuby and the IsOpenPlayOderDialog property read.
			isOpenPlayOderDialog = isOpen;
		}
		#endregion
	}
}
