/*
 * Code-behind for the main ribbon. It gives the header panel a view model and hides a docked text
 * view while the application menu is open, restoring it when the menu closes. On load it places
 * the content of the helpTemplate resource after the ribbon's tabs. The Opened and Closed handlers
 * share textViewVisibility and isBackupWindowState, so a restore happens only after an Opened call
 * saved a value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Velvevio.Renlevan.Player.ViewModels;
using Velvevio.Renlevan.Player.Models;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.Controls;
using Infragistics.Windows;

namespace Velvevio.Renlevan.Player.Views
{
    /// <summary>
    /// MainHeaderPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class MainHeaderPanel : XamRibbon
    {
        /// <summary>
        /// テキストビューの可視状態
        /// </summary>
        private Visibility textViewVisibility = Visibility.Visible;

        /// <summary>
        /// ウィンドウの可視状態のバックアップを保存するか
        /// </summary>
        private Boolean isBackupWindowState = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainHeaderPanel()
        {
            this.InitializeComponent();
            this.HeaderPanel.DataContext = new MainHeaderPanelViewModel();
        }

        /// <summary>
        /// アプリケーションメニュー表示開始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ApplicationMenu2010_Opened(object sender, RoutedEventArgs e)
        {
            // Only a text pane that is not floating is hidden; a floating pane keeps its state and
            // no backup is taken.
            if (WindowStateManager.MainWindow.textWindow.PaneLocation != PaneLocation.Floating)
            {
                this.textViewVisibility = WindowStateManager.TextViewModel.WindowVisibility;
                WindowStateManager.TextViewModel.WindowVisibility = Visibility.Hidden;
                this.isBackupWindowState = true;
            }
        }

        /// <summary>
        /// アプリケーションメニュー表示終了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ApplicationMenu2010_Closed(object sender, RoutedEventArgs e)
        {
            // Restores only when Opened took a backup. The flag is then cleared, so a later close
            // with no backup leaves the view alone.
            if (this.isBackupWindowState)
            {
                WindowStateManager.TextViewModel.WindowVisibility = this.textViewVisibility;
            }
            this.isBackupWindowState = false;
        }

        protected virtual void XamRibbon_Loaded(object sender, RoutedEventArgs e)
        {
            XamTabControl itemsControl = Utilities.GetDescendantFromType(this, typeof(XamTabControl), true) as XamTabControl;

            // If no tab control is found among the descendants, the help content is not added.
            if (itemsControl != null)
            {
                ControlTemplate template = this.FindResource("helpTemplate") as ControlTemplate;
                // LoadContent builds a new element tree from the template each time this handler
                // runs.
                itemsControl.PostTabItemContent = template.LoadContent();
            }
        }

    }
}
