/*
 * Gives this pane's listView to each PageViewModel set as the DataContext. Other DataContext types
 * are ignored, and a replaced view model keeps its old reference.
 */
using System.Windows;
using System.Windows.Controls;
using Velvevio.Renlevan.Player.ViewModels;

namespace Velvevio.Renlevan.Player.Views
{
    /// <summary>
    /// ページ一覧ペイン。
    /// </summary>
    public partial class PageWindow : UserControl
    {
        public PageWindow()
        {
            InitializeComponent();
            this.DataContextChanged += (sender, e) =>
            {
                var viewModel = e.NewValue as PageViewModel;
                if (viewModel != null) viewModel.ListViewControl = this.listView;
            };
        }
    }
}
