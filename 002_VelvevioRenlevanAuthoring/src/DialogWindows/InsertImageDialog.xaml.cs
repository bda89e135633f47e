/*
 * Builds the insert-image dialog, resizing it for non-zero window languages. It keeps RdoAltPlay
 * enabled only while chkSetAlt is ticked and textboxAlt holds some non-whitespace text. Both
 * handlers apply the same test, one when the text changes and one when the checkbox is clicked.
 */
using Velvevio.Renlevan.Authoring.Commons;
using System.Windows;
using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// InsertImageDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class InsertImageDialog : BaseDialog
    {
        public InsertImageDialog()
        {
            InitializeComponent();
            InitialSettings();
        }

        /// <summary>
        /// 言語ごとの初期化
        /// </summary>
        private void InitialSettings()
        {
            // Language 0 keeps the XAML sizes; any other value makes the window 565 units wide and
            // ColRdioUnder 55.
            if (Properties.Settings.Default.WindowsLanguage != 0)
            {
                Width = 565;
                ColRdioUnder.Width = new GridLength(55);
            }
        }

        /// <summary>
        /// While the checkbox is unticked, text changes leave RdoAltPlay's state alone; unticking
        /// is handled by ChkSetAlt_Click.
        /// </summary>
        private void TextboxAlt_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (chkSetAlt.IsChecked == true)
            {
                // Text of only spaces, such as "   ", counts as empty and disables the button,
                // while "a" enables it.
                if (string.IsNullOrWhiteSpace(textboxAlt.Text))
                {
                    RdoAltPlay.IsEnabled = false;
                }
                else
                {
                    RdoAltPlay.IsEnabled = true;
                }
            }
        }

        private void ChkSetAlt_Click(object sender, RoutedEventArgs e)
        {
            if (chkSetAlt.IsChecked == true)
            {
                if (string.IsNullOrWhiteSpace(textboxAlt.Text))
                {
                    RdoAltPlay.IsEnabled = false;
                }
                else
                {
                    RdoAltPlay.IsEnabled = true;
                }
            }
            else
            {
                // Unticking disables the button whatever the text, and later typing cannot
                // re-enable it until the box is ticked again.
                RdoAltPlay.IsEnabled = false;
            }
        }

    }//end class
}//end namespace
