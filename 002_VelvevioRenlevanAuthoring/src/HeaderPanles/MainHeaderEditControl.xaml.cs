/*
 * Code-behind for a ribbon tab whose only logic is loading its XAML in the constructor; its Loaded
 * handler has no body.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO.Packaging;



namespace Velvevio.Renlevan.Authoring.HeaderPanles
{
    /// <summary>
    /// Interaction logic for MainHeaderEditControl.xaml
    /// </summary>
    public partial class MainHeaderEditControl : Infragistics.Windows.Ribbon.RibbonTabItem
    {
        public MainHeaderEditControl()
        {
            this.InitializeComponent();
        }
        private void RibbonTabItem_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
