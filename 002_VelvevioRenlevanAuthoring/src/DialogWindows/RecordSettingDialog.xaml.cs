/*
 * Recording settings dialog. The constructor loads the XAML and, for any Windows language other
 * than Japanese, widens the window to 500 and sets three named columns to fixed widths.
 */
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using System.Windows;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// RecordSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class RecordSettingDialog : BaseDialog
    {
        /// <summary>
        /// 録音設定ダイアログ
        /// </summary>
        public RecordSettingDialog()
        {
            InitializeComponent();
            // InitialSettings depends on the column fields that InitializeComponent assigns.
            InitialSettings();
        }
        private void InitialSettings()
        {
            if (Settings.Default.WindowsLanguage != (int)Commons.Types.LanguageType.Japanese)
            {
                this.Width = 500;
                // The columns are 180, 120 and 130 pixels wide.
                Column0.Width = new GridLength(180);
                Column1.Width = new GridLength(120);
               ColBtnOK.Width = new GridLength(130);
            }
        }
    }
}
