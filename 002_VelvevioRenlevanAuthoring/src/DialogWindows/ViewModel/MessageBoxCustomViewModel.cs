/*
 * Holds the title, message, check box label and button labels for a message box with a check box,
 * and closes it through two commands that set DialogResult. The check box starts unchecked, the
 * buttons start with the common OK and Cancel resource labels, and the Cancel button starts
 * hidden. Callers can change the button labels and Cancel visibility after construction, while the
 * title, message and check label are fixed by the constructor. None of the properties raise change
 * notifications.
 */
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// [ビューモデルクラス]
    /// チェックボックス付きメッセージボックスのビューモデルクラスです。
    /// </summary>
    public class MessageBoxCustomViewModel : DialogViewModelBase
    {
        #region フィールド =====================================

        /// <summary>
        /// Both commands are created on first access by the command properties below.
        /// </summary>
        protected BaseCommand okCommand = null;
        protected BaseCommand cancelCommand = null;

        #endregion

        #region コンストラクタ =================================

        /// <summary>
        /// [コンストラクタ]メッセージボックスビューモデルクラスを初期化する。
        /// </summary>
        public MessageBoxCustomViewModel(string messageBoxTitle, string dialogMessage, string checkLabel)
        {
            MessageBoxTitle = messageBoxTitle;
            DialogMessage = dialogMessage;
            CheckLabel = checkLabel;
            IsCheck = false;
            OKLabel = Resources.CommonButtonOK;
            CancelLabel = Resources.CommonButtonCancel;
            // Cancel is hidden by default, which gives a box with only OK unless a caller sets
            // IsCancelVisible.
            IsCancelVisible = false;
        }
        #endregion

        #region 操作パネル部属性プロパティ =====================

        /// <summary>
        /// The only value the user changes while the dialog is open; its public setter lets the
        /// check box write back, so the caller can read it once the dialog closes.
        /// </summary>
        public bool IsCheck
        {
            get; set;
        }
        public string MessageBoxTitle
        {
            get; private set;
        }
        public string DialogMessage
        {
            get; private set;
        }
        public string CheckLabel
        {
            get; private set;
        }

        public string OKLabel
        {
            get; set;
        }
        public bool IsCancelVisible
        {
            get; set;
        }
        public string CancelLabel
        {
            get; set;
        }
        #endregion

        #region コマンドプロパティ ============================
        /// <summary>OK▲コマンドプロパティ</summary>
        public BaseCommand OKCommand
        {
            get
            {
                if (okCommand == null)
                {
                    okCommand = 
                        new BaseCommand(new SimpleAction(OnOK), null);
                }
                return okCommand;
            }
        }

        /// <summary>キャンセル▲コマンドプロパティ</summary>
        public BaseCommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = 
                        new BaseCommand(new SimpleAction(OnCancel), null);
                }
                return cancelCommand;
            }
        }

        #endregion

        #region メソッド =======================================
        /// <summary>
        /// [メソッド]
        /// OK▲コマンド実行メソッドです。
        /// </summary>
        protected virtual void OnOK()
        {
            // OK reports true; the check box state is kept in IsCheck.
            DialogResult = true;
        }
        /// <summary>
        /// [メソッド]
        /// キャンセル▲コマンド実行メソッドです。
        /// </summary>
        protected virtual void OnCancel()
        {
            // Cancel reports false, so callers can tell the two buttons apart by DialogResult.
            DialogResult = false;
        }
        #endregion
    }
}
