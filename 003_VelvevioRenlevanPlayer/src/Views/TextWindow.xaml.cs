/*
 * On each DataContext change, the hosted browser control is handed to the new TextViewModel. The
 * as-cast makes a null or other-typed DataContext a no-op.
 */
using System.Windows.Controls;
using Velvevio.Renlevan.Player.ViewModels;

namespace Velvevio.Renlevan.Player.Views
{
    /// <summary>
    /// 本文表示ペイン。005 の DaisyViewBrowser（WinForms）を載せ、ビューモデルに渡す。
    /// </summary>
    public partial class TextWindow : UserControl
    {
        public TextWindow()
        {
            InitializeComponent();
            this.DataContextChanged += (sender, e) =>
            {
                var viewModel = e.NewValue as TextViewModel;
                if (viewModel != null) viewModel.BrowserControl = this.browser;
            };
        }
    }
}
