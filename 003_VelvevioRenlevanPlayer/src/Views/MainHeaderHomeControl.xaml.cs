/*
 * Code-behind for the home ribbon tab. It creates its own view model and publishes it through
 * WindowStateManager so other code can reach it. When Alt or a system key is pressed on a slider,
 * it sends focus back to the main window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Ribbon;

using Velvevio.Renlevan.Player.ViewModels;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.Commons;
using Velvevio.Renlevan.Player.Properties;

namespace Velvevio.Renlevan.Player.Views
{
    /// <summary>
    /// MainHeaderHomeControl.xaml の相互作用ロジック
    /// </summary>
    public partial class MainHeaderHomeControl : RibbonTabItem
    {
        public MainHeaderHomeControl()
        {
            this.InitializeComponent();
            this.DataContext = new MainHeaderHomeViewModel();
            // The cast gives back the same instance assigned to DataContext on the line above.
            WindowStateManager.HomeRibbonViewModel = this.DataContext as MainHeaderHomeViewModel;
        }

        /// <summary>
        /// Slider由来のキー操作をキャンセル
        /// </summary>
        private void Slider_KeyDown(object sender, KeyEventArgs e)
        {
            // Alt and system keys move focus to the main window instead of staying on the slider;
            // every other key is left to the slider.
            switch (e.Key)
            {
                case Key.LeftAlt:
                case Key.RightAlt:
                case Key.System:
                    WindowStateManager.MainWindow.Focus();
                    break;
            }
        }
    }
}
