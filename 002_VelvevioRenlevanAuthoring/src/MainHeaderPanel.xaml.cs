/*
 * Ribbon header that, while its application menu is open, hides the sentence edit window if the
 * text edit pane is outside the document area, and restores it on close. Opening also queues focus
 * onto the first menu entry. On load, each menu control gets its own view model, and help content
 * is placed after the ribbon tabs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Infragistics.Windows.Ribbon;

using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring
{
	/// <summary>
	/// MainHeaderPanel.xaml の相互作用ロジック
	/// </summary>
	public partial class MainHeaderPanel : Infragistics.Windows.Ribbon.XamRibbon
	{
		/// <summary>
		/// Visibility saved on open; it is restored on close only when isBackupWindowState is set.
		/// </summary>
		Visibility sentenceViewVisibility;
		bool isBackupWindowState = false;

		public MainHeaderPanel()
		{
			this.InitializeComponent();
		}

		public void MainHeaderPanel_Opened(object sender, RoutedEventArgs e)
		{
			// The sentence edit window is hidden only when the text edit pane is not in the
			// document area.
			if (Velvevio.Renlevan.Authoring.Commons.WindowStateManager.MainWindow.textEditWindow.PaneLocation != Infragistics.Windows.DockManager.PaneLocation.Document)
			{
				sentenceViewVisibility = WindowStateManager.SentenceEditViewModel.WindowVisibility;
				WindowStateManager.SentenceEditViewModel.WindowVisibility = Visibility.Hidden;
				// This marks that a saved visibility exists, so Closed restores only a value taken
				// here.
				isBackupWindowState = true;
			}

			// Focus is queued at Input priority rather than set at once, so it runs after the
			// current open handling returns.
			this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new FocusSettingDelegate(FocusSetting), sender);
		}

		public void MainHeaderPanel_Closed(object sender, RoutedEventArgs e)
		{
			if (isBackupWindowState)
			{
				WindowStateManager.SentenceEditViewModel.WindowVisibility = sentenceViewVisibility;
			}
			// Cleared on every close, so a later close with no backup does not restore a stale
			// visibility.
			isBackupWindowState = false;
		}

		private delegate void FocusSettingDelegate(object sender);
		private static void FocusSetting(object sender)
		{
			//サブ階層の一番上のボタンにフォーカスをあてる
			ApplicationMenu2010 menu = sender as ApplicationMenu2010;
			// The header of the first menu item is the button that receives focus.
			ButtonTool tool = (menu.Items[0] as ApplicationMenu2010Item).Header as ButtonTool;
			tool.Focus();
		}

		protected virtual void XamRibbon_Loaded(object sender, RoutedEventArgs e)
		{
			// Every control gets a separate new instance, so no view model state is shared between
			// them.
			this.DataContext = new MainHeaderPanelViewModel();
            menuNewProject.DataContext = new MainHeaderPanelViewModel();
            menuOpenProject.DataContext = new MainHeaderPanelViewModel();
            menuCloseProject.DataContext = new MainHeaderPanelViewModel();
            menuFileImport.DataContext = new MainHeaderPanelViewModel();
			menuTextImport.DataContext = new MainHeaderPanelViewModel();
			menuExport.DataContext = new MainHeaderPanelViewModel();
			menuCDWrite.DataContext = new MainHeaderPanelViewModel();
			menuBackup.DataContext = new MainHeaderPanelViewModel();
			menuBackupSelect.DataContext = new MainHeaderPanelViewModel();
			menuBackupRecovery.DataContext = new MainHeaderPanelViewModel();
			menuBackupCancel.DataContext = new MainHeaderPanelViewModel();
			btnBuildBook.DataContext = new MainHeaderPanelViewModel();
			menuBookInfo.DataContext = new MainHeaderPanelViewModel();

			// Searches descendants for the tab control; if none is found, no help content is
			// added.
			Infragistics.Windows.Controls.XamTabControl tabControl = Infragistics.Windows.Utilities.GetDescendantFromType(this, typeof(Infragistics.Windows.Controls.XamTabControl), true) as Infragistics.Windows.Controls.XamTabControl;
			if (tabControl != null)
			{
				ControlTemplate helpTemplate = base.FindResource("helpTemplate") as ControlTemplate;
				tabControl.PostTabItemContent = helpTemplate.LoadContent();
			}

		}

		private void MenuItem_Clicked(object sender, RoutedEventArgs e)
		{
			// Any menu item click closes the application menu.
			this.Menu2010.IsOpen = false;
		}
	}
}
