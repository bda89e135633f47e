/*
 * Holds the comment text typed into the backup comment dialog and closes the dialog with a true
 * result when OK is run. The Comment setter raises a change notification so bound controls
 * refresh, and the OK command is built once on first access with an enable check that always
 * returns true.
 */
using System.Runtime.CompilerServices;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// バックアップコメント入力ダイアログ用ビューモデルクラスです。
    /// </summary>
    public class BackupCommentViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Backing field for Comment; it stays null until the property is set.
        /// </summary>
        protected string comment;

        protected BaseCommand okCommand;

        /// <summary>
        /// コメントを設定または取得します。
        /// </summary>
        public string Comment
        {
            get { return this.comment; }
            set
            {
                this.comment = value;
                this.OnPropertyChanged("Comment");
            }
        }


        /// <summary>
        /// OKコマンドを取得します。
        /// </summary>
        public BaseCommand OKCommand
        {
            // Created on first read and then reused, so every binding shares one command instance.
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
            // Sets the result on TargetWindow directly; Comment keeps its value and can still be
            // read after the dialog closes.
            this.TargetWindow.DialogResult = true;
        }
    }
}
