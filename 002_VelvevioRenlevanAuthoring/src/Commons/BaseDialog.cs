/*
 * Provides the common base window for the editor's dialogs, with a fixed look, shared styles and
 * ownership. The constructor sets a centred, fixed-size, taskbar-hidden window and merges the
 * shared resource dictionary. Outside the designer it also copies the main window's icon and moves
 * focus when the window loads. ShowDialog and Show set Owner to the topmost dialog from
 * CommonFunctions.GetTopWindow before displaying, so each new dialog opens over the one already on
 * screen.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace Velvevio.Renlevan.Authoring.Commons
{
    /// <summary>
    /// 編集アプリが使用するダイアログの基底クラス
    /// </summary>
    public class BaseDialog : Window
    {
        #region PublicProperties

        private bool isModal = true;

        /// <summary>
        /// ダイアログをモーダルとするかどうか
        /// </summary>
        public bool IsModal
        {
            get { return this.isModal; }
            set { this.isModal = value; }
        }

        #endregion

        #region PublicMethods

        /// <summary>
        /// コンストラクター
        /// </summary>
        public BaseDialog()
        {
            // CenterOwner relies on Owner, which ShowDialog and Show assign just before the window
            // is displayed.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.ResizeMode = ResizeMode.NoResize;
            this.ShowInTaskbar = false;
            // 背景をWhiteSmokeにする
            this.Background = Brushes.WhiteSmoke;

            // 共通スタイルを読み込む
            var res = new ResourceDictionary()
                {
                    Source = new Uri("/CommonResources/CommonResource.xaml", UriKind.Relative)
                };
            // Merging into this window's own Resources makes the shared styles resolve for the
            // dialog's content.
            this.Resources.MergedDictionaries.Add(res);

            // デザイナモードの場合は以下は行わない
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                // The icon copy and the Loaded hookup below need the running application's main
                // window, so a designer host skips them.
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
            // Ownership follows the chain of open dialogs, so a dialog opened from another dialog
            // stacks and centres over it rather than over the main window.
            this.Owner = CommonFunctions.GetTopWindow();

            var result = base.ShowDialog();
            // A dialog closed without DialogResult being set yields null, which is reported as
            // false.
            if (!result.HasValue)
            {
                return false;
            }
            else
            {
                return result.Value;
            }
        }

        /// <summary>
        /// ダイアログを開く(モードレスの場合)
        /// </summary>
        public virtual new void Show()
        {
            this.Owner = CommonFunctions.GetTopWindow();
            base.Show();
        }

        #endregion

        #region ProtectedMethods

        /// <summary>
        /// ロード時のみ一回発生するイベント
        /// </summary>
        /// <param name="sender">引数</param>
        /// <param name="e">イベント引数</param>
        protected virtual void BaseDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Moves keyboard focus to the next focusable element, so the dialog opens with a
            // control already focused.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
        #endregion
    }
}
