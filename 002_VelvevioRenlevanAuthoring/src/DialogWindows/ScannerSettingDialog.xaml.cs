/*
 * Builds the scanner settings dialog from its markup and adds no logic of its own beyond
 * BaseDialog.
 */
using System.Windows;
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// Interaction logic for ScannerSettingDialog.xaml
    /// </summary>
    public partial class ScannerSettingDialog : BaseDialog
    {
        public ScannerSettingDialog()
        {
            InitializeComponent();
        }
    }
}
