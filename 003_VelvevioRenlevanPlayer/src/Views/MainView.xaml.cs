/*
 * Code-behind for the main window; the constructor only loads the XAML-defined content through
 * InitializeComponent and does no other setup.
 */
using System.Windows;
using System.Windows.Controls;

using Velvevio.Renlevan.Player.ViewModels;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.Commons;
namespace Velvevio.Renlevan.Player.Views
{
    /// <summary>
    /// MainView.xaml の相互作用ロジック
    /// </summary>
    public partial class MainView : Window
    {
        public MainView()
        {
            InitializeComponent();
        }

       
    }
}
