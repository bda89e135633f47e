/*
 * Ties a list view to the PageSkippableViewModel held in DataContext. The ListView is handed to
 * the model, and a focused control's Tag item becomes the model's selection. Text boxes commit
 * their text on focus loss or on Enter. Keyboard focus entering from outside is steered onto the
 * selected row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Commands;

namespace Velvevio.Renlevan.Authoring.SubWindows
{
	/// <summary>
	/// PageSkippableManageWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class PageSkippableManageWindow : ContentControl
	{
		/// <summary>
		/// Set by the preview focus handler and cleared by the focus handler that follows it, so it
		/// is true only between those two events.
		/// </summary>
		private bool movefocus = false;
		public PageSkippableManageWindow()
		{
			InitializeComponent();
		}

		protected virtual void Root_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (this.DataContext != null)
			{
				var vm = this.DataContext as PageSkippableViewModel;
				vm.ListViewControl = this.lst;
			}
		}

		protected virtual void Control_GotFocus(object sender, RoutedEventArgs e)
		{
			var selectedItem = (sender as FrameworkElement).Tag as PageSkippableViewModel.ViewModelItem;
			if (selectedItem != null)
			{
				var vm = this.DataContext as PageSkippableViewModel;
				vm.SelectedItem = selectedItem;
			}
		}

		protected virtual void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var textBox = sender as TextBox;
			var bindingExp = textBox.GetBindingExpression(TextBox.TextProperty);
			bindingExp.UpdateSource();
		}

		// 数字入力欄でEnterを押した時の処理.
		private void TextBox_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				var textBox = sender as TextBox;
				var bindingExp = textBox.GetBindingExpression(TextBox.TextProperty);
				bindingExp.UpdateSource();
			}
		}

		/// <summary>
		/// Rootでフォーカスが移ったらリストにフォーカスを戻す処理.
		/// </summary>
		private void Root_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// A MouseButtons value of zero means no button is held, so only keyboard-driven entry
			// into root, such as Tab, arms the redirect; a click leaves focus where it lands.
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
					// ContainerFromIndex returns null when no container has been generated for
					// that row, and in that case nothing is focused.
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
