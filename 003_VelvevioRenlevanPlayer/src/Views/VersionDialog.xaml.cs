/*
 * XAML-loading code-behind only. Deriving from BaseDialog lets DialogViewModelBase assign
 * DialogResult.
 */
namespace Velvevio.Renlevan.Player.Views
{
    /// <summary>
    /// バージョン情報ダイアログ（VersionViewModel）
    /// </summary>
    public partial class VersionDialog : Models.BaseDialog
    {
        public VersionDialog()
        {
            InitializeComponent();
        }
    }
}
