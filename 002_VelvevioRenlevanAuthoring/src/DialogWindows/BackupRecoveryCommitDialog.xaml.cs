/*
 * Code-behind for the backup recovery commit dialog; it only loads its XAML layout and adds no
 * behaviour.
 */
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// BackupRecoveryCommitDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class BackupRecoveryCommitDialog : BaseDialog
    {
        public BackupRecoveryCommitDialog()
        {
            InitializeComponent();
        }
    }
}
