/*
 * Shows the project list with window size, maximized state and column widths restored from
 * application settings, and writes them back when the window closes. It hides the minimize button
 * once the native window exists and sorts the list by the clicked column header. Selection changes
 * are copied into the view model, and a double-click on an actual row runs the view model's open
 * command.
 */
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    public partial class ProjectManageDialog : BaseDialog
    {
        /// <summary>
        /// Win32 style index and the minimize-box bit that OnSourceInitialized clears.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_MINIMIZEBOX = 0x00020000; //最小化ボタン

        /// <summary>
        /// Header that produced the current sort. It decides whether a repeat click toggles the
        /// direction and which header's arrow to clear. It is null until the first header click.
        /// </summary>
        GridViewColumnHeader lastHeaderClicked;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr wnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr wnd, int index, int newLong);

        /// <summary>
        /// Initializes a new instance of the ProjectManageDialog class.
        /// </summary>
        public ProjectManageDialog()
        {
            InitializeComponent();
            // Must follow InitializeComponent because it reads LstProject's GridView columns,
            // which exist only after the XAML has loaded.
            InitialSetting();
        }
        /// <summary>
        /// 親ウィンドウハンドル、最小化ボタンの有効無効を決める
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The native handle exists only from SourceInitialized on, so this cannot run in the
            // constructor. Only the minimize bit is masked off; every other style bit is written
            // back unchanged.
            IntPtr hWnd = new WindowInteropHelper(this).Handle;
            int value = GetWindowLong(hWnd, GWL_STYLE);
            value = value & (~WS_MINIMIZEBOX); // 最小化ボタンを不許可
            SetWindowLong(hWnd, GWL_STYLE, value);
        }
        /// <summary>
        /// ListView MouseDoubleClick
        /// </summary>
        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // "ListViewItem"自身には、MouseDoubleClick設定していないが、親コントロールの
            // ListViewはMouseDoubleClick設定している。
            // ListViewの中の空白部分をダブルクリックした際でも、ListView-MouseDoubleClickイベントを
            // 発生した為したので、独自判断でダブルクリックの発生するかを判定する。
            if (UIHelpers.FindParent(e.OriginalSource as DependencyObject, "ListViewItem") == null)
            {
                return;
            }

            var viewModel = (ProjectManageViewModel)this.DataContext;
            if (viewModel.SelectedProject != null)
            {
                // 開くボタンをクリックされた場合と同様の処理を行う
                viewModel.OpenCommand.Execute();
            }
        }

        public static class UIHelpers
        {
            /// <summary>
            /// Walks up the visual tree starting at child's parent and returns the first ancestor
            /// whose runtime type name equals typeName exactly, or null at the root. The child
            /// itself is never tested, and a subclass with a different type name does not match. A
            /// click on text inside a row reaches its ListViewItem; a click on blank list space
            /// reaches the root and gives null.
            /// </summary>
            public static DependencyObject FindParent(DependencyObject child, string typeName)
            {
                DependencyObject parentDependencyObject = VisualTreeHelper.GetParent(child);
                if (parentDependencyObject != null)
                {
                    if (parentDependencyObject.GetType().Name == typeName)
                    {
                        return parentDependencyObject;
                    }
                    else
                    {
                        parentDependencyObject = FindParent(parentDependencyObject, typeName); // 再帰
                    }
                }
                return parentDependencyObject;
            }
        }

        /// <summary>
        /// 選択リストのシンクロ
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = (ProjectManageViewModel)this.DataContext;
            // When SelectedProject is null, SelectedProjects keeps its previous list.
            if (viewModel.SelectedProject != null)
            {
                // Rebuilds the selection in the order of LstProject.Items, not the order of
                // clicking. For example, selecting the third row and then the first gives [first,
                // third].
                List<ProjectItemViewModel> selectedProjects = new List<ProjectItemViewModel>();
                foreach (ProjectItemViewModel item1 in LstProject.Items)
                {
                    foreach (ProjectItemViewModel item2 in LstProject.SelectedItems)
                    {
                        if (item1.Equals(item2))
                            selectedProjects.Add(item2);
                    }
                }
                viewModel.SelectedProjects = selectedProjects;
            }
        }

        /// <summary>
        /// List view header click
        /// </summary>
        private void ListViewHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This cast throws when the click does not come from a GridViewColumnHeader. The
                // empty catch below discards that exception and any later one.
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

                // The direction flips to descending only when the same header is clicked again and
                // the current sort is ascending; every other case sorts ascending. Example: A
                // gives ascending, A gives descending, A gives ascending again, then B gives
                // ascending.
                if (lastHeaderClicked != null && lastHeaderClicked == headerClicked && listview.Items.SortDescriptions.Count > 0)
                {
                    if (listview.Items.SortDescriptions.Last().Direction == ListSortDirection.Ascending)
                    {
                        dir = ListSortDirection.Descending;
                    }
                }

                // Clearing first keeps a single sort key, so the list is never sorted by several
                // columns at once.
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

                if (lastHeaderClicked == null)
                {
                    // 初回はデフォルトのアイコンを消すだけ（最終更新日時ヘッダは初めからアロー表示なので除く）
                    (LstProject.View as GridView).Columns[2].HeaderTemplate = null;
                }
                else if (lastHeaderClicked != headerClicked)
                {
                    // Removes the arrow from the previously sorted column so that only the current
                    // header shows one.
                    lastHeaderClicked.Column.HeaderTemplate = null;
                }
                lastHeaderClicked = headerClicked;
            }
            catch
            {
            }
        }

        /// <summary>
        /// ウィンドウ クローズ
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // アプリケーション設定更新
            Settings.Default.ProjectOpenWindowHeight = this.Height;
            Settings.Default.ProjectOpenWindowWidth = this.Width;
            Settings.Default.ProjectOpenWindowMaximized = (this.WindowState == WindowState.Maximized);

            GridView gview = (LstProject.View as GridView);
            // Slots are filled by header text, not by position: 0 is name, 1 is workspace, 2 is
            // last access time, and 3 takes any other column. A slot left unfilled stays null, and
            // String.Join writes it as an empty string.
            string[] newWidth = new string[gview.Columns.Count];
            for (int colNo = 0; colNo < gview.Columns.Count; colNo++)
            {
                if (((ContentControl)gview.Columns[colNo].Header).Content.ToString() == Properties.Resources.ProjectManageDialogColProjectName)
                {
                    newWidth[0] = gview.Columns[colNo].Width.ToString(CultureInfo.InvariantCulture); // 名称
                }
                else if (((ContentControl)gview.Columns[colNo].Header).Content.ToString() == Properties.Resources.ProjectManageDialogColWorkspace)
                {
                    newWidth[1] = gview.Columns[colNo].Width.ToString(CultureInfo.InvariantCulture); // ワークスペース
                }
                else if (((ContentControl)gview.Columns[colNo].Header).Content.ToString() == Properties.Resources.ProjectManageDialogColLastAccessDateTime)
                {
                    newWidth[2] = gview.Columns[colNo].Width.ToString(CultureInfo.InvariantCulture); // 編集日時
                }
                else
                {
                    newWidth[3] = gview.Columns[colNo].Width.ToString(CultureInfo.InvariantCulture); // 編集者
                }
            }
            // Example: widths 200, NaN (auto), 150 and 100 are stored as "200,NaN,150,100". The
            // invariant culture keeps the decimal separator the same under any locale.
            string headerWidth = String.Join(",", newWidth);
            Settings.Default.ProjectOpenWindowHeaderWidth = headerWidth;
        }

        private void InitialSetting()
        {
            // アプリケーション設定による制御
            this.ResizeMode = ResizeMode.CanResize;
            this.Height = Settings.Default.ProjectOpenWindowHeight;
            this.Width = Settings.Default.ProjectOpenWindowWidth;
            if (Settings.Default.ProjectOpenWindowMaximized == true)
            {
                this.WindowState = WindowState.Maximized;
            }

            // The pieces are applied by column index. An entry of "NaN" is skipped, so that column
            // keeps its XAML width; every other entry must parse as an invariant-culture double.
            // Example: "200,NaN,150,100" sets columns 0, 2 and 3 and leaves column 1 unchanged.
            string[] headerWidth = Settings.Default.ProjectOpenWindowHeaderWidth.Split( Convert.ToChar(","));
            GridView gview = (LstProject.View as GridView);
            for (int colNo = 0; colNo < gview.Columns.Count; colNo++)
            {
                if (!headerWidth[colNo].Equals("NaN"))
                {
                    if (!Double.IsNaN(double.Parse(headerWidth[colNo], CultureInfo.InvariantCulture)))
                    {
                        gview.Columns[colNo].Width = double.Parse(headerWidth[colNo], CultureInfo.InvariantCulture);
                    }
                }
            }

            // 最終更新日時をデフォルトソートとするので、ソート方向を表すアイコンを表示
            gview.Columns[2].HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
        }
    }
}
