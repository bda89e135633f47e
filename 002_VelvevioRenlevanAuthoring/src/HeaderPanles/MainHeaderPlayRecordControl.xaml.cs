/*
 * Code-behind for the play/record ribbon tab. It creates its view model on Loaded and moves
 * keyboard focus away from the voice-type combo box when Alt is pressed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.IO.Packaging;

using Velvevio.Renlevan.Authoring.Commons;


namespace Velvevio.Renlevan.Authoring.HeaderPanles
{
    /// <summary>
    /// Interaction logic for MainHeaderPlayRecordControl.xaml
    /// </summary>
    public partial class MainHeaderPlayRecordControl : Infragistics.Windows.Ribbon.RibbonTabItem
    {
        public MainHeaderPlayRecordControl()
        {
            this.InitializeComponent();
        }
        private void RibbonTabItem_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = new Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderPlayRecordViewModel();
        }

        /// <summary>
        /// WPF reports Alt, and Alt-key combinations, as Key.System, so all three cases catch an
        /// Alt press. On any of them, keyboard focus moves from the combo box to the main window;
        /// other keys pass through untouched.
        /// </summary>
        private void CmbVoiceType_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.LeftAlt:
                case Key.RightAlt:
                case Key.System:
                    WindowStateManager.MainWindow.Focus();
                    break;
            }
        }

        private void Slider_MouseUp(object sender, MouseButtonEventArgs e)
        { 

        }
    }
}
