/*
 * Sets SectionViewModel.ListViewControl to this pane's listView whenever a SectionViewModel
 * becomes the DataContext. A null or other-typed DataContext leaves the earlier assignment
 * untouched.
 */
using System.Windows;
using System.Windows.Controls;
using Velvevio.Renlevan.Player.ViewModels;

namespace Velvevio.Renlevan.Player.Views
{
    /// <summary>
    /// 見出し一覧ペイン。リストビューをビューモデルに渡す（本を開いた後のフォーカス先）。
    /// </summary>
    public partial class SectionWindow : UserControl
    {
        public SectionWindow()
        {
            InitializeComponent();
            this.DataContextChanged += (sender, e) =>
            {
                var viewModel = e.NewValue as SectionViewModel;
                if (viewModel != null) viewModel.ListViewControl = this.listView;
            };
        }
    }
}
