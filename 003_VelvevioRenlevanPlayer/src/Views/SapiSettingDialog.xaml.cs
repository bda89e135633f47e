/*
 * Only loads its XAML. Being a BaseDialog lets DialogViewModelBase set its DialogResult.
 */
namespace Velvevio.Renlevan.Player.Views
{
    /// <summary>
    /// SAPI設定ダイアログ（SapiSettingViewModel）
    /// </summary>
    public partial class SapiSettingDialog : Models.BaseDialog
    {
        public SapiSettingDialog()
        {
            InitializeComponent();
        }
    }
}
