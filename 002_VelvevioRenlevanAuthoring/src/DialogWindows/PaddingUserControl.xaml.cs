/*
 * Code-behind for a padding entry control that mirrors the margin control. The constructor loads
 * the XAML and, for any Windows language other than Japanese, sets a 540-pixel width and fixed
 * column widths. When the control loads, the padding pixel radio button picks one mask for all
 * five masked padding editors. In pixel mode, each editor's Value is then reset from its text.
 */
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Infragistics.Windows.Editors;
using System.Windows;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// PaddingUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class PaddingUserControl : UserControl
    {
        public PaddingUserControl()
        {
            InitializeComponent();
            // The columns resized here exist only after InitializeComponent has run, so the two
            // calls must stay in this order.
            InitialSettings();
        }
        private void InitialSettings()
        {
            if( Settings.Default.WindowsLanguage != (int)Commons.Types.LanguageType.Japanese )
            {
                // 英語対応
                Width = 540;

                ColLblTop.Width = new GridLength(32);
                ColListTop.Width = new GridLength(88);
                ColLblLeft.Width = new GridLength(47);
                ColListLeft.Width = new GridLength(88);
                ColLblUnder.Width = new GridLength(32);
                ColListUnder.Width = new GridLength(88);
                ColLblRight.Width = new GridLength(42);
                ColListRight.Width = new GridLength(88);
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.IsLoaded)
            {
                // Pixel mode uses the integer mask "nnn", and the other mode uses "nnn.n", which
                // allows one decimal digit.
                string selectMask = rdoPaddingPx.IsChecked.Value ? "nnn" : "nnn.n";

                maskedPadding.Mask = selectMask;
                maskedPaddingDown.Mask = selectMask;
                maskedPaddingLeft.Mask = selectMask;
                maskedPaddingRight.Mask = selectMask;
                maskedPaddingUp.Mask = selectMask;

                //Value属性の再設定でIntegerにする
                //Int32に整形できないのでマスク仕様変更前にValue再設定でInt32にしておく
                if ( rdoPaddingPx.IsChecked.Value )
                {
                    // These assignments come after the mask change, so Value is taken from the
                    // text as the pixel mask now formats it.
                    maskedPadding.Value = maskedPadding.Text;
                    maskedPaddingDown.Value = maskedPaddingDown.Text;
                    maskedPaddingLeft.Value = maskedPaddingLeft.Text;
                    maskedPaddingRight.Value = maskedPaddingRight.Text;
                    maskedPaddingUp.Value = maskedPaddingUp.Text;
                }
            }
        }
    }
}
