/*
 * Keeps a small always-on-top window that reports whether it is open through
 * PlayOderDialogStatusCommand. It sends true when it loads and false once it has closed, and its
 * button simply closes it.
 */
using System;
using System.Windows;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// ChangePlayOderDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ChangePlayOderDialog : BaseDialog
    {
        public ChangePlayOderDialog()
        {
            InitializeComponent();
            this.Closed += new EventHandler(ChangePlayOderDialog_Closed);

            // ウィンドウを最前面に表示
            this.Topmost = true;

        }

        protected override void BaseDialog_Loaded(object sender, RoutedEventArgs e)
        {

            // The status command runs before the base Loaded handling, so listeners see true
            // first.
            CallWindowCommands.PlayOderDialogStatusCommand.Execute(true);
            base.BaseDialog_Loaded(sender, e);
            
        }
        
        void ChangePlayOderDialog_Closed(object sender, EventArgs e)
        {
            CallWindowCommands.PlayOderDialogStatusCommand.Execute(false);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closing here raises Closed, which sends false.
            this.Close();
        }
    }
}
