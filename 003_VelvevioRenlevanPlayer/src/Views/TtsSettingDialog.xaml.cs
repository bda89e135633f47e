/*
 * Only loads the XAML. As a BaseDialog, its DialogResult can be set by DialogViewModelBase.
 */
namespace Velvevio.Renlevan.Player.Views
{
    /// <summary>
    /// TTS（オリジナル音声）設定ダイアログ（TtsSettingViewModel）
    /// </summary>
    public partial class TtsSettingDialog : Models.BaseDialog
    {
        public TtsSettingDialog()
        {
            InitializeComponent();
        }
    }
}
