/*
 * Binds a section list to a SectionViewModel in DataContext and also drives shared editor state
 * held in WindowStateManager. Besides the focus, selection and text-commit handling shared with
 * the other list panes, selecting a section copies its VerticalWrite flag into the main header's
 * mode. It also sets the writing mode of the sentence editor's browser control. The movefocus flag
 * links the preview and normal keyboard-focus handlers, which run in that order.
 */
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvevio.Renlevan.Authoring.SubWindows
{
	/// <summary>
	/// SectionManageWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class SectionManageWindow : ContentControl
	{
		private bool movefocus = false;
		public SectionManageWindow()
		{
			InitializeComponent();
		}

		protected virtual void Root_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (this.DataContext != null)
			{
				var vm = this.DataContext as SectionViewModel;
				vm.ListViewControl = this.lst;
				// The header model comes from WindowStateManager.ProjectViewModel, so that static
				// model must already exist when the data context is set.
				vm.HeaderViewModel = WindowStateManager.ProjectViewModel.SectionHeaderModel;
			}
		}

		protected void TextBox_GotFocus(object sender, RoutedEventArgs e)
		{
			var selectedItem = (sender as FrameworkElement).Tag as SectionViewModel.ViewModelItem;
			if (selectedItem != null)
			{
				var vm = this.DataContext as SectionViewModel;
				// A DataContext that is not a SectionViewModel makes this handler a no-op.
				if (vm != null)
				{
					vm.SelectedItem = selectedItem;
				}
			}
		}

		protected virtual void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var textBox = sender as TextBox;
			var bindingExp = textBox.GetBindingExpression(TextBox.TextProperty);
			bindingExp.UpdateSource();
		}

		protected void Lst_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var listView = (ListView)sender;
			if (listView.SelectedItem != null)
			{
				// One VerticalWrite flag carries two meanings depending on the input language.
				// With Japanese it selects vertical writing, otherwise right-to-left text. For
				// example, a section with VerticalWrite true gives WriteingModeEnum.Vertical under
				// Japanese and Horizontal_rtl under any other language, while false gives
				// Horizontal_ltr in both cases.
				if (Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.Japanese)
				{
					// The browser mode is then read back from the header property just set, not
					// from the item itself.
					WindowStateManager.MainHeaderHomeViewModel.IsVerticalMode = ((SectionViewModel.ViewModelItem)listView.SelectedItem).VerticalWrite;

					var control = WindowStateManager.SentenceEditViewModel.BrowserControl;
					if (WindowStateManager.MainHeaderHomeViewModel.IsVerticalMode)
					{					
						control.WritingMode = Velvevio.Controls.Browser.WriteingModeEnum.Vertical;
					}
					else
					{
						control.WritingMode = Velvevio.Controls.Browser.WriteingModeEnum.Horizontal_ltr;
					}
				}
				else
				{
					WindowStateManager.MainHeaderHomeViewModel.IsRightToLeftMode = ((SectionViewModel.ViewModelItem)listView.SelectedItem).VerticalWrite;

					var control = WindowStateManager.SentenceEditViewModel.BrowserControl;
					if (WindowStateManager.MainHeaderHomeViewModel.IsRightToLeftMode)
					{
						control.WritingMode = Velvevio.Controls.Browser.WriteingModeEnum.Horizontal_rtl;
					}
					else
					{
						control.WritingMode = Velvevio.Controls.Browser.WriteingModeEnum.Horizontal_ltr;
					}
				}
			}
		}

		/// <summary>
		/// Rootでフォーカスが移ったらリストにフォーカスを戻す処理.
		/// </summary>
		private void Root_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// Arms the redirect only when focus enters root from outside while no mouse button is
			// held.
			if (!root.IsKeyboardFocusWithin && (int)System.Windows.Forms.Control.MouseButtons == 0)
			{
				this.movefocus = true;
			}
		}

		/// <summary>
		/// RootにフォーカスがFocusされた時の処理。
		/// </summary>
		private void Root_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			if (this.movefocus)
			{
				this.movefocus = false;

				// 選択中のListViewItemにフォーカスを戻す.
				if (0 <= this.lst.SelectedIndex && this.lst.SelectedItems.Count == 1)
				{
					var lvItem = this.lst.ItemContainerGenerator.ContainerFromIndex(this.lst.SelectedIndex) as ListViewItem;
					if (lvItem != null && !lvItem.IsKeyboardFocusWithin)
					{
						lvItem.Focus();
					}
				}
			}
		}
	}
}
