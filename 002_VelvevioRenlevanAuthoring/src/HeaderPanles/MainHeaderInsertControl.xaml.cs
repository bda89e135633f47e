/*
 * Code-behind for the insert ribbon tab; it creates its own view model each time the tab loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO.Packaging;



namespace Velvevio.Renlevan.Authoring.HeaderPanles
{
    /// <summary>
    /// Interaction logic for MainHeaderInsertControl.xaml
    /// </summary>
    public partial class MainHeaderInsertControl : Infragistics.Windows.Ribbon.RibbonTabItem
    {
        public MainHeaderInsertControl()
        {
            this.InitializeComponent();
        }
        private void RibbonTabItem_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is assigned in Loaded, not in the constructor. Loaded can fire again
            // when the tab re-enters the visual tree, and each time a new
            // MainHeaderInsertViewModel replaces the previous one.
            this.DataContext = new Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel.MainHeaderInsertViewModel();
        }
    }
}
