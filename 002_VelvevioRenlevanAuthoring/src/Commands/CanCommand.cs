/*
 * Static checks that commands use to decide whether they can run. Each one reads live state and
 * stores none: the view models registered in WindowStateManager, the recording singleton, the play
 * order dialog flag and the licence flag in the registry. A view model or dialog that has not been
 * registered yet reads as null, which makes its check false. IsEditMode and IsTextEditMode are
 * built from the simpler checks, so changing one of those changes every command that uses the
 * combined checks.
 */
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring.Commands
{
    /// <summary>
    /// コマンドの実行可否に共通の状態判定
    /// </summary>
    public static class CanCommand
    {
        /// <summary>
        /// プロジェクトを開いているか
        /// </summary>
        public static bool IsProjectOpened()
        {
            var project = WindowStateManager.ProjectViewModel;
            return project != null && project.SelectedItem != null;
        }

        /// <summary>
        /// 録音中か（録音テスト、一時停止、再同期を含む）
        /// </summary>
        public static bool IsRecording()
        {
            // Any status other than RecordStop counts as recording, so a newly added status is
            // treated as recording unless it is RecordStop.
            return RecordSoundSingleton.Instance.RecordStatus != RecordSoundSingleton.REC_STATUS.RecordStop;
        }

        /// <summary>
        /// バックアップを開いているか
        /// </summary>
        public static bool IsBackupMode()
        {
            var project = WindowStateManager.ProjectViewModel;
            return project != null && project.IsBackup;
        }

        /// <summary>
        /// 編集できるか（プロジェクトを開いていて、バックアップでも録音中でもない）
        /// </summary>
        public static bool IsEditMode()
        {
            return IsProjectOpened() && !IsBackupMode() && !IsRecording();
        }

        /// <summary>
        /// 本文を編集できるか（編集できて、センテンス編集ウィンドウが編集可能）
        /// </summary>
        public static bool IsTextEditMode()
        {
            var sentenceEdit = WindowStateManager.SentenceEditViewModel;
            return IsEditMode() && sentenceEdit != null && sentenceEdit.IsEditEnabled;
        }

        /// <summary>
        /// PDFビューアを表示しているか
        /// </summary>
        public static bool IsPDFViewerMode()
        {
            var viewer = WindowStateManager.PdfViewerDialog;
            // A registered dialog that is not loaded, for example before it has been shown, reads
            // as not displayed.
            return viewer != null && viewer.IsLoaded;
        }

        /// <summary>
        /// PDFビューアを開いているか
        /// </summary>
        public static bool IsPDFViewerOpen()
        {
            var viewer = WindowStateManager.PdfViewerViewModel;
            return viewer != null && viewer.IsOpenPDFViewerWindow;
        }

        /// <summary>
        /// 再生順序ダイアログを開いているか
        /// </summary>
        public static bool IsOpenPlayOderDialog()
        {
            return CallWindowCommands.IsOpenPlayOderDialog;
        }

        /// <summary>
        /// フレーズを選択しているか
        /// </summary>
        public static bool IsPhraseSelect()
        {
            var phrase = WindowStateManager.PhraseViewModel;
            return phrase != null && phrase.SelectedItem != null;
        }

        /// <summary>
        /// 試用中か（メインライセンスの有効化フラグがない）
        /// </summary>
        public static bool IsTrialMode()
        {
            // True when the registry holds no activation; App.OnStartup opens the trial dialog on
            // this result.
            return !NRActivation.IsLicenceActivationFromRegistry();
        }
    }
}
