using System.Windows;
using Velvevio.Renlevan.Player.Models;

namespace Velvevio.Renlevan.Player.ViewModels
{
    /// <summary>
    /// ダイアログViewModelの基底クラス
    /// </summary>
    public class DialogViewModelBase : ViewModelBase
    {
        /// <summary>
        /// 親Window
        /// </summary>
        protected Window targetWindow;
        public Window TargetWindow
        {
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
                // WPF throws when DialogResult is set on a window not shown with ShowDialog.
                if (this.TargetWindow is BaseDialog)
                {
                    this.TargetWindow.DialogResult = value;
                }
            }
        }
    }
}
