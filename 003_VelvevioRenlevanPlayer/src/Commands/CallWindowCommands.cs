/*
 * Gives the player one shared command object per dialog, each created on the first read of its
 * property and returned again on later reads. Each dialog command pairs a window type with the
 * view model type used for that window.
 */
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.ViewModels;
using Velvevio.Renlevan.Player.Views;

namespace Velvevio.Renlevan.Player.Commands
{
    /// <summary>
    /// ダイアログ表示実行のためのコマンドクラスです。
    /// </summary>
    public static class CallWindowCommands
    {
        /// <summary>
        /// Each backing field stays null until its matching property is first read.
        /// </summary>
        private static CommonDialogCommand callCommonDialogCommand;
        private static PlayStopDialogOpenCommand callTtsSettingCommand;
        private static PlayStopDialogOpenCommand callSapiSettingCommand;
        private static PlayStopDialogOpenCommand callBookInfoShowCommand;
        private static PlayStopDialogOpenCommand callVersionCommand;

        /// <summary>
        /// ファイル・フォルダ選択の共通ダイアログ
        /// </summary>
        public static CommonDialogCommand CallCommonDialogCommand
        {
            // Unlike the other commands, the common dialog command is built without a window type
            // or a view model type.
            get { return callCommonDialogCommand ?? (callCommonDialogCommand = new CommonDialogCommand()); }
        }

        /// <summary>
        /// TTS（オリジナル音声）設定ダイアログ
        /// </summary>
        public static PlayStopDialogOpenCommand CallTtsSettingCommand
        {
            get { return callTtsSettingCommand ?? (callTtsSettingCommand = new PlayStopDialogOpenCommand(typeof(TtsSettingDialog), typeof(TtsSettingViewModel))); }
        }

        /// <summary>
        /// SAPI設定ダイアログ
        /// </summary>
        public static PlayStopDialogOpenCommand CallSapiSettingCommand
        {
            get { return callSapiSettingCommand ?? (callSapiSettingCommand = new PlayStopDialogOpenCommand(typeof(SapiSettingDialog), typeof(SapiSettingViewModel))); }
        }

        /// <summary>
        /// 図書情報ダイアログ（本を開いているときのみ）
        /// </summary>
        public static PlayStopDialogOpenCommand CallBookInfoShowCommand
        {
            // The third argument ignores the command parameter and returns
            // DaisyPlayerSingleton.Instance.IsAnalyze. This dialog uses the general
            // DialogViewModelBase rather than a view model of its own.
            get { return callBookInfoShowCommand ?? (callBookInfoShowCommand = new PlayStopDialogOpenCommand(typeof(BookInfoShowDialog), typeof(DialogViewModelBase), p => DaisyPlayerSingleton.Instance.IsAnalyze)); }
        }

        /// <summary>
        /// バージョン情報ダイアログ
        /// </summary>
        public static PlayStopDialogOpenCommand CallVersionCommand
        {
            get { return callVersionCommand ?? (callVersionCommand = new PlayStopDialogOpenCommand(typeof(VersionDialog), typeof(VersionViewModel))); }
        }
    }
}
