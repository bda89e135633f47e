/*
 * Hosts a dialog whose view model, taken from DataContext, is given a reference back to this
 * window each time the data context changes.
 */
using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// BackupCommentDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class BackupCommentDialog : BaseDialog
    {
        public BackupCommentDialog()
        {
            InitializeComponent();

        }

        private void BaseDialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Assumes DataContext holds a BackupCommentViewModel; any other type makes this cast
            // throw.
            BackupCommentViewModel viewModel = (BackupCommentViewModel)DataContext;
            viewModel.TargetWindow = this;
        }
    }
}
