/*
 * Code-behind for the backup recovery dialog. Whenever a view model is assigned, it hands the view
 * model a reference to its list control. A double-click on the list runs the view model's select
 * command, but only when a project is selected.
 */
using System.Windows;
using System.Windows.Input;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// BackupRecoveryDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class BackupRecoveryDialog : BaseDialog
    {
        public BackupRecoveryDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContextにリスビュー領域を設定する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                (this.DataContext as BackupRecoveryViewModel).ListViewControl = this.lst;
            }
        }

        private void Lst_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            BackupRecoveryViewModel vm = (BackupRecoveryViewModel)this.DataContext;
            // This guard means a double-click on empty space or a header does nothing when no
            // project is selected.
            if (vm.SelectedProject != null)
            { 
                vm.SelectCommand.Execute();
            }
        }
    }
}
