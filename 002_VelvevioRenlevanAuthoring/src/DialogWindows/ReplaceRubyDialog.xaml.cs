/*
 * Code-behind that builds the dialog's XAML content and, when the dialog window closes, executes
 * the shared search-cancel command from TextEditCommands.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.Commands;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// ReplaceRubyDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ReplaceRubyDialog
    {
        public ReplaceRubyDialog()
        {
            InitializeComponent();
            // Handling Closed runs the cancel however the window gets closed.
            Closed += ReplaceRubyDialog_Closed;
        }
        private void ReplaceRubyDialog_Closed(object sender, EventArgs e)
        {
            TextEditCommands.SearchCancelCommand.Execute();
        }
    }
}
