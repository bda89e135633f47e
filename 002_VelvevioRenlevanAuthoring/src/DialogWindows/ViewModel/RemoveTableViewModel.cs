/*
 * Holds the choice of how to remove a table: remove the frame only, or remove the frame and keep
 * the body text. Both options are stored in one boolean, so the two radio choices stay mutually
 * exclusive. OK is always enabled and only closes the dialog with a true result, leaving the
 * choice in these properties.
 */
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    public class RemoveTableViewModel : DialogViewModelBase
    {
        #region Property
        /// <summary>
        /// 枠のみか
        /// </summary>
        public bool IsFrameOnly
        {
            get { return this.isFrameOnly; }
            set
            {
                this.isFrameOnly = value;
                this.OnPropertyChanged("IsFrameOnly");
            }
        }

        /// <summary>
        /// 枠削除・本文残す
        /// </summary>
        public bool IsFramePhrase
        {
            // Inverse view of isFrameOnly; setting either property flips the shared field.
            get { return !this.isFrameOnly; }
            set
            {
                this.isFrameOnly = !value;
                this.OnPropertyChanged("IsFramePhrase");
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// OKボタンクリックコマンド処理取得
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                if (this.okCommand == null)
                {
                    this.okCommand = new BaseCommand(new SimpleAction(this.OnOK), this.CanOK);
                }
                return this.okCommand;
            }
        }
        #endregion

        #region Field
        /// <summary>
        /// True by default, so the frame-only option is selected when the dialog opens.
        /// </summary>
        protected bool isFrameOnly = true;

        protected BaseCommand okCommand = null;
        #endregion

        #region Command Action
        /// <summary>
        /// OK可否判定
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected virtual bool CanOK(object parameter)
        {
            // There is no input to check, so OK is always available.
            return true;
        }

        /// <summary>
        /// OKボタンクリック
        /// </summary>
        protected virtual void OnOK()
        {
            DialogResult = true;
        }
        #endregion
    }
}
