/*
 * Code-behind for a margin entry control. The constructor builds the XAML content and, when the
 * Windows language setting is not Japanese, widens the control and resizes its label and list
 * columns. On Loaded, it gives five masked editors a shared mask chosen by the pixel radio button.
 * In pixel mode it also writes each editor's text back into its Value.
 */
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Infragistics.Windows.Editors;
using System.Windows;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// MarginUserControl.xaml の相互作用ロジック
    /// </summary>
    public partial class MarginUserControl : UserControl
    {
        public MarginUserControl()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the column fields it resizes are only
            // assigned there.
            InitialSettings();
        }
        private void InitialSettings()
        {
            // Any language other than Japanese gets the wider layout, for example Width 540 with
            // 88-pixel list columns.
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
                // With pixel checked, the mask is "nnn" and has no decimal part; otherwise it is
                // "nnn.n", with one place after the point.
                string selectMask = rdoMarginPixel.IsChecked.Value ? "nnn" : "nnn.n";

                maskedMargin.Mask = selectMask;
                maskedMarginDown.Mask = selectMask;
                maskedMarginLeft.Mask = selectMask;
                maskedMarginRight.Mask = selectMask;
                maskedMarginUp.Mask = selectMask;

                //Value属性の再設定でIntegerにする
                //Int32に整形できないのでマスク仕様変更前にValue再設定でInt32にしておく
                if (rdoMarginPixel.IsChecked.Value)
                {
                    // This runs after the masks are reassigned, so each Value is rebuilt from the
                    // text shown under the pixel mask. In decimal mode, Value is left unchanged.
                    maskedMargin.Value = maskedMargin.Text;
                    maskedMarginDown.Value = maskedMarginDown.Text;
                    maskedMarginLeft.Value = maskedMarginLeft.Text;
                    maskedMarginRight.Value = maskedMarginRight.Text;
                    maskedMarginUp.Value = maskedMarginUp.Text;
                }
            }
        }
    }
}
