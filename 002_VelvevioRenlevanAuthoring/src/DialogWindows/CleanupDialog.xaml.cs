/*
 * Builds the cleanup dialog and, when the configured window language is anything other than 0,
 * enlarges the window and its message row.
 */
using Velvevio.Renlevan.Authoring.Commons;
namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// CleanupDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class CleanupDialog : BaseDialog
    {
        public CleanupDialog()
        {
            InitializeComponent();
            InitialSettings();
        }

        /// <summary>
        /// 言語ごとの初期化処理
        /// </summary>
        private void InitialSettings()
        {

            // Language 0 keeps the sizes from the XAML; every other value gets a 600 by 210 window
            // and a 60-unit message row.
            if (Properties.Settings.Default.WindowsLanguage != 0)
            {
                Width = 600;
                Height = 210;
                RowHeaderMessage.Height = new System.Windows.GridLength(60);
            }
        }
    }
}
