/*
 * Code-behind for the workspace setting dialog: it only loads its XAML and inherits all other
 * behaviour from BaseDialog.
 */
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// WorkspaceSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class WorkspaceSettingDialog : BaseDialog
    {
        public WorkspaceSettingDialog()
        {
            InitializeComponent();
        }
    }
}
