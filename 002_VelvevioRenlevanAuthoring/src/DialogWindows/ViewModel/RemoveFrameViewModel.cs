/*
 * Backs a small dialog with one yes/no choice and an OK command. The choice is exposed as two
 * properties over one field, one negated, for a pair of toggle buttons. OK only sets DialogResult
 * to true; the caller reads IsFrameOnly afterwards.
 */
using System;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// 取り込み時に使用可能なフレームをすべて削除するViewModel
    /// </summary>
    public class RemoveFrameViewModel : DialogViewModelBase
    {
        /// <summary>
        /// <see cref="IsFrameOnly"/>にバインドされる読みが先/テキストが先かどうかの変数
        /// </summary>
        protected bool isFrameOnly = true;
        /// <summary>
        /// 読みが先かどうかを取得または設定します
        /// </summary>
        public bool IsFrameOnly
        {
            // Starts as true from the field initializer.
            get { return isFrameOnly; }
            set { isFrameOnly = value; OnPropertyChanged("IsFrameOnly"); }
        }
        /// <summary>
        /// テキストが先かどうかを取得または設定します
        /// </summary>
        public bool IsFrameText
        {
            // Negated view of isFrameOnly. Each setter raises only its own property name.
            get { return !isFrameOnly; }
            set { isFrameOnly = !value; OnPropertyChanged("IsFrameText"); }
        }
        #region (RelayCommand)OK

        /// <summary>
        /// (RelayCommand)OK
        /// </summary>
        protected BaseCommand okCommand;

        /// <summary>
        /// (RelayCommand)OK
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                // Created on first read and cached, so the view binds to one command instance.
                if (null == okCommand)
                {
                    okCommand = new BaseCommand(
                           new SimpleAction(OnOK),
                           new Predicate<object>(CanOK)
                           );
                }
                return okCommand;
            }
        }

        #region スタンドアロンメソッド

        protected virtual bool CanOK(object parameter)
        {
            return true;
        }
        /// <summary>
        /// Saves nothing; the chosen value stays on this view model for the caller to read.
        /// </summary>
        protected virtual void OnOK()
        {
            DialogResult = true;
        }
        #endregion

        #endregion
    }
}
