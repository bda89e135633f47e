/*
 * Builds the version dialog by loading its XAML layout and adds no logic beyond BaseDialog.
 */
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// VersionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class VersionDialog : BaseDialog
    {
        public VersionDialog()
        {
            InitializeComponent();
        }
    }
}
