/*
 * Base window for the player's dialogs: centred on its owner, fixed in size, sized to its content
 * and kept off the taskbar. ShowDialog and Show hide Window's versions and first set Owner to the
 * topmost open dialog or the main window. ShowDialog turns the nullable result into a bool, with
 * null counting as false. In the designer the constructor stops before it reads the main window's
 * icon or hooks Loaded.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Velvevio.Renlevan.Player.Models
{
    /// <summary>
    /// プレイヤーが使用するダイアログの基底クラス
    /// </summary>
    public class BaseDialog : Window
    {
        private bool isModal = true;

        /// <summary>
        /// ダイアログをモーダルとするかどうか
        /// </summary>
        public bool IsModal
        {
            get { return this.isModal; }
            set { this.isModal = value; }
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        public BaseDialog()
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.ResizeMode = ResizeMode.NoResize;
            this.ShowInTaskbar = false;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.Background = Brushes.WhiteSmoke;

            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // アプリケーションアイコンを設定
            this.Icon = WindowStateManager.MainWindow.Icon;

            // ロード時にFocusを送る
            this.Loaded += BaseDialog_Loaded;
        }

        /// <summary>
        /// ダイアログを開く(モーダルの場合)
        /// </summary>
        /// <returns>True：所望の結果、False:所望の結果でない</returns>
        public virtual new bool ShowDialog()
        {
            // Because these methods hide rather than override Window's, a call made through a
            // plain Window reference skips setting Owner. Setting Owner first gives CenterOwner a
            // window to centre on and lets GetTopWindow find this dialog through OwnedWindows.
            this.Owner = CommonFunctions.GetTopWindow();

            var result = base.ShowDialog();
            // A null result is treated as false.
            return result.HasValue && result.Value;
        }

        /// <summary>
        /// ダイアログを開く(モードレスの場合)
        /// </summary>
        public virtual new void Show()
        {
            this.Owner = CommonFunctions.GetTopWindow();
            base.Show();
        }

        /// <summary>
        /// ロード時のみ一回発生するイベント
        /// </summary>
        protected virtual void BaseDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Moves focus to the next focusable element inside the dialog.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
