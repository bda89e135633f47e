/*
 * Paste settings dialog. It loads its XAML, takes a new PasteSettingViewModel as its data context,
 * and then hides sections according to application settings.
 */
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// PasteSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class PasteSettingDialog : BaseDialog
    {
        public PasteSettingDialog()
        {
            InitializeComponent();
            DataContext = new ViewModel.PasteSettingViewModel();
            InitialSetting();
        }
        private void InitialSetting()
        {
            // Sizing the height to the content lets the window shrink when rows below are
            // collapsed or set to zero height.
            this.SizeToContent = System.Windows.SizeToContent.Height;

            // When TTS is restricted, the ruby style and grid are collapsed and their row is set
            // to zero height.
            if (Settings.Default.RestrictedTtsFunction )
            {
                this.styleRuby.Visibility = System.Windows.Visibility.Collapsed;
                this.grdRuby.Visibility = System.Windows.Visibility.Collapsed;

                this.rowRubySetting.Height = new System.Windows.GridLength(0);

            }

            // This check uses the input language, not the Windows language, so the indent row is
            // hidden for any non-Japanese input.
            if (Settings.Default.InputLanguage != (int)Commons.Types.LanguageType.Japanese)
            {
                rowIndent.Height = new System.Windows.GridLength(0);
            }
        }
    }
}
