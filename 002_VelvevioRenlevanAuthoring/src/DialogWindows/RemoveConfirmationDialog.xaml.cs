/*
 * Hides the minimize button once the native window handle exists, and sorts the list by the
 * clicked header, toggling the direction on repeat clicks. Focus entering a control passes that
 * control's Tag item to the view model as SelectedItem.
 */
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// RemoveConfirmationDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class RemoveConfirmationDialog
    {
        private const int GWL_STYLE = -16;
        private const int WS_MINIMIZEBOX = 0x00020000; //最小化ボタン

        /// <summary>
        /// Header of the current sort. It is used to toggle the direction and to clear the previous
        /// header's arrow. It is null before the first click.
        /// </summary>
        GridViewColumnHeader lastHeaderClicked;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr wnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr wnd, int index, int newLong);

        /// <summary>
        /// Initializes a new instance of the RemoveConfirmationDialog class.
        /// </summary>
        public RemoveConfirmationDialog()
        {
            InitializeComponent();
            InitialSetting();
        }
        /// <summary>
        /// 親ウィンドウハンドル、最小化ボタンの有効無効を決める
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The handle is available only from SourceInitialized on; only the minimize-box bit is
            // cleared.
            IntPtr hWnd = new WindowInteropHelper(this).Handle;
            int value = GetWindowLong(hWnd, GWL_STYLE);
            value = value & (~WS_MINIMIZEBOX); // 最小化ボタンを不許可
            SetWindowLong(hWnd, GWL_STYLE, value);
        }
        /// <summary>
        /// コンテロールフォーカス時の処理
        /// </summary>
        private void Control_GotFocus(object sender, RoutedEventArgs e)
        {
            // The Tag must hold the ViewModelItem the control edits. If the Tag is of another
            // type, the as cast yields null and SelectedItem is cleared.
            var senderObj = sender as FrameworkElement;
            var senderTagObj = senderObj.Tag as RemoveConfirmationViewModel.ViewModelItem;  // Tag = ViewModelItem
            var viewModel = (RemoveConfirmationViewModel)this.DataContext;
            viewModel.SelectedItem = senderTagObj;                                          // SelectedItemにセットする
        }

        /// <summary>
        /// List view header click
        /// </summary>
        private void ListViewHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An exception from this cast or from any later step is discarded by the empty
                // catch.
                GridViewColumnHeader headerClicked = (GridViewColumnHeader)e.OriginalSource; //my cast
                ListView listview = (ListView)sender;
                // **Note, the e.originalsource is also called on the extender,
                //         so it may be null is user on that area
                if (headerClicked.Column == null)
                {
                    return;
                }

                string headerTag = (string)headerClicked.Tag;
                ListSortDirection dir = ListSortDirection.Ascending;

                // Descending only when the same header is clicked again while sorted ascending;
                // otherwise ascending.
                if (lastHeaderClicked != null && lastHeaderClicked == headerClicked && listview.Items.SortDescriptions.Count > 0)
                {
                    if (listview.Items.SortDescriptions.Last().Direction == ListSortDirection.Ascending)
                    {
                        dir = ListSortDirection.Descending;
                    }
                }

                listview.Items.SortDescriptions.Clear();

                SortDescription sd = new SortDescription(headerTag, dir);
                listview.Items.SortDescriptions.Add(sd);

                if (dir == ListSortDirection.Ascending)
                {
                    headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
                }
                else
                {
                    headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
                }

                // Unlike the project dialog, no default column arrow exists here, so the first
                // click only sets the clicked header's arrow.
                if( lastHeaderClicked != null)
                {
                    if (lastHeaderClicked != headerClicked)
                    {
                        lastHeaderClicked.Column.HeaderTemplate = null;
                    }
                }
                lastHeaderClicked = headerClicked;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 初期処理
        /// </summary>
        private void InitialSetting()
        {
            // アプリケーション設定による制御
            this.ResizeMode = ResizeMode.CanResize;
        }

    }
}
