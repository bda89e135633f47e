/*
 * Collects three cleanup options from the dialog and runs the project cleanup command with them
 * when OK is pressed. The dialog title and header text are chosen on each read from the
 * IsCleanupAll setting, picking either the whole-project wording or the section wording. OnOK
 * disables the dialog while the command runs. If the command throws, it shows an error and keeps
 * the dialog open. The controls are re-enabled in every case, and DialogResult becomes true only
 * when the command completes.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// クリーンアップダイアログ用ビューモデルクラスです。
    /// </summary>
    public class CleanupViewModel : DialogViewModelBase
    {
        protected bool isDeleteComment;

        protected bool isDeleteMark;

        /// <summary>
        /// Starts checked, unlike the two delete options, which start false.
        /// </summary>
        protected bool unfixAudioAtattchedPhrase = true;

        /// <summary>コマンド実行中かどうか</summary>
        protected bool isDialogEnable = true;

        protected BaseCommand okCommand;

        /// <summary>
        /// コメントの削除ステータスを設定または取得します。
        /// </summary>
        public bool IsDeleteComment
        {
            get { return this.isDeleteComment; }
            set
            {
                this.isDeleteComment = value;
                this.OnPropertyChanged("IsDeleteComment");
            }
        }

        /// <summary>
        /// マークの削除ステータスを設定または取得します。
        /// </summary>
        public bool IsDeleteMark
        {
            get { return this.isDeleteMark; }
            set
            {
                this.isDeleteMark = value;
                this.OnPropertyChanged("IsDeleteMark");
            }
        }

        /// <summary>
        /// 合成音声を伴うフレーズの音声の分割を行うかどうか
        /// </summary>
        public bool UnfixAudioAtattchedPhrase
        {
            get { return this.unfixAudioAtattchedPhrase; }
            set
            {
                this.unfixAudioAtattchedPhrase = value;
                this.OnPropertyChanged("UnfixAudioAtattchedPhrase");
            }
        }

        /// <summary>
        /// ダイアログのタイトルを取得します
        /// </summary>
        public string CleanupTitle
        {
            // Read on every binding request. Changing IsCleanupAll while the dialog is open raises
            // no notification for this property or the header message.
            get { return Settings.Default.IsCleanupAll ? Resources.CleanupDialogTitle : Resources.CleanupSectionDialogTitle; }
        }

        /// <summary>
        /// ダイアログのヘッダーメッセージを取得します
        /// </summary>
        public string CleanupHeaderMessage 
        {
            get { return Settings.Default.IsCleanupAll ? Resources.CleanupDialogHeaderMessage : Resources.CleanupSectionDialogHeaderMessage; }
        }

        /// <summary>
        /// ダイアログのコントロールの使用可否を設定または取得します。
        /// </summary>
        public bool IsDialogEnable
        {
            get { return this.isDialogEnable; }
            set
            {
                this.isDialogEnable = value;
                this.OnPropertyChanged("IsDialogEnable");
            }
        }

        /// <summary>
        /// OKコマンドを取得します。
        /// </summary>
        public BaseCommand OKCommand
        {
            get { return this.okCommand ?? (this.okCommand = new BaseCommand(this.OnOK, this.CanOK)); }
        }

        /// <summary>
        /// OKコマンドを実行できるかどうかを示す値を返します。
        /// </summary>
        /// <param name="parameter">メッセージパラメータ</param>
        /// <returns>OKコマンドを実行できるときはtrue、それ以外の場合はfalse。</returns>
        protected virtual bool CanOK(object parameter)
        {
            return true;
        }

        /// <summary>
        /// OKコマンドが実行されたときの処理を行います。
        /// </summary>
        protected virtual void OnOK()
        {
            // isDialogEnable doubles as the busy flag, cleared below before the command runs, so a
            // second OK during execution is ignored.
            if (!this.isDialogEnable)
            {
                // コマンド実行中の場合は何もしない。
                return;
            }

            try
            {
                // Cleared through the property so bound controls are disabled before the command
                // starts.
                this.IsDialogEnable = false;
                // The arguments are positional: mark flag, then comment flag, then the audio split
                // flag. Reordering this array changes what the command receives.
                ProjectCommands.CleanupCommand.Execute(new object[] { this.isDeleteMark, this.isDeleteComment, UnfixAudioAtattchedPhrase });
            }
            catch
            {
                // Any exception ends OnOK here, so DialogResult is not set and the dialog stays
                // open for another try.
                MessageManager.Error(Resources.MessageErrorCleanup);
                return;
            	
            }
            finally
            {
                // Runs after success and after the catch's return alike, so the controls are
                // always re-enabled.
                this.IsDialogEnable = true;
            }

            // The dialog closes with true only when the command completed.
            this.DialogResult = true;
        }
    }
}
