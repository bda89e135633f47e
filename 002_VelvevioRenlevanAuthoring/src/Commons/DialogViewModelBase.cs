/*
 * Gives dialog view models a target window and a DialogResult that forwards to it, falling back to
 * the main window when no target is set; the result is only written when the target is a
 * BaseDialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.Commons
{
    /// <summary>
    /// ダイアログViewModelの基底クラス
    /// </summary>
    public class DialogViewModelBase : ViewModelBase
    {
        #region プロパティ
        /// <summary>
        /// 親Window
        /// </summary>
        protected Window targetWindow;
        public Window TargetWindow
        {
            // With no target assigned, reads go to the main window.
            get { return this.targetWindow != null ? this.targetWindow : WindowStateManager.MainWindow; }
            set { this.targetWindow = value; }
        }

        /// <summary>
        /// ダイアログの戻り値
        /// </summary>
        public bool? DialogResult
        {
            get 
            {
                return this.TargetWindow.DialogResult;
            }
            set
            {
                // Assigning DialogResult on a WPF window closes it and is only valid for a window
                // shown with ShowDialog; other targets are left untouched.
                if (this.TargetWindow is BaseDialog)
                {
                    this.TargetWindow.DialogResult = value;
                }
            }
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// コンストラクター
        /// </summary>
        public DialogViewModelBase()
        {
        }
        #endregion
    }
}
