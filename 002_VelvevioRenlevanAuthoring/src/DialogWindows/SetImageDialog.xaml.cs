/*
 * Image settings dialog code-behind that widens the layout for non-default Windows languages. It
 * also keeps the alt-text play radio button enabled only when the alt checkbox is checked and the
 * description has non-whitespace text. The TextChanged and checkbox Click handlers apply the same
 * test, so the button's state is correct whichever of the two changes last.
 */
using System.Windows;
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// SetImageDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class SetImageDialog : BaseDialog
    {
        public SetImageDialog()
        {
            InitializeComponent();
            InitialSettings();
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        private void InitialSettings()
        {
            // Any WindowsLanguage other than 0 sets the width to 610 and the under-option radio
            // column to 55.
            if (Settings.Default.WindowsLanguage != 0)
            {
                this.Width = 610;
                ColRdioUnder.Width = new GridLength(55);
            }
        }

        /// <summary>
        /// 説明文書の入力状態で、Text部分の読み上げ制御CheckBoxのOFF状態の場合、ボタンをグレーアウトする
        /// 説明文書が、未入力の場合も、ボタンをグレーアウトする。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextboxAlt_TextChanged(object sender, TextChangedEventArgs e)
        {
            // When the checkbox is unchecked, this handler changes nothing. The button stays as
            // ChkSetAlt_Click left it, which is disabled.
            if (chkSetAlt.IsChecked == true)
            {
                // Whitespace-only text counts as empty. For example, "   " disables the button,
                // while " a " enables it.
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

        /// <summary>
        /// 説明文書が入力された状態で、CheckBoxの状態がOFF状態の場合、ボタンを無効にする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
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
                // Unchecking always disables playback, whatever the description text.
                RdoAltPlay.IsEnabled = false;
            }
        }
    }
}
