/*
 * Code-behind for a list bound to a PhraseViewModel in DataContext, following the same pattern as
 * PageSkippableManageWindow. The ListView is handed to the model, and the Tag of a focused control
 * selects the matching item. Text edits are committed when a box loses keyboard focus. Focus
 * arriving from outside by keyboard is moved to the selected row.
 */
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvevio.Renlevan.Authoring.SubWindows
{
	/// <summary>
	/// PhraseManageWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class PhraseManageWindow : ContentControl
	{
		private bool movefocus = false;

		public PhraseManageWindow()
		{
			InitializeComponent();
		}

		private void Root_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (this.DataContext != null)
			{
				var vm = this.DataContext as PhraseViewModel;
				vm.ListViewControl = this.lst;
			}
		}

		private void Control_GotFocus(object sender, RoutedEventArgs e)
		{
			// Controls whose Tag is not a PhraseViewModel.ViewModelItem leave the selection
			// unchanged.
			var selectedItem = (sender as FrameworkElement).Tag as PhraseViewModel.ViewModelItem;
			if (selectedItem != null)
			{
				var vm = this.DataContext as PhraseViewModel;
				vm.SelectedItem = selectedItem;
			}
		}

		// テキスト編集時の処理.
		private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var textBox = sender as TextBox;
			var bindingExp = textBox.GetBindingExpression(TextBox.TextProperty);
			bindingExp.UpdateSource();
		}

		/// <summary>
		/// Rootでフォーカスが移ったらリストにフォーカスを戻す処理.
		/// </summary>
		private void Root_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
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
				// Cleared first so that one keyboard entry triggers at most one redirect.
				this.movefocus = false;

				// 選択中のListViewItemにフォーカスを戻す.
				if (0 <= this.lst.SelectedIndex && this.lst.SelectedItems.Count == 1)
				{
					// Requires exactly one selected item; with several selected, or none
					// (SelectedIndex of -1), focus stays where it went.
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
