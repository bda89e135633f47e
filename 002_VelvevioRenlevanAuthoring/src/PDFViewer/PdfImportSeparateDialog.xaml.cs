/*
 * Builds the separate-import dialog and adjusts it to the language settings. For English or Arabic
 * input, the Japanese character panel is removed from docPanel and replaced by the matching
 * language control; any other input language keeps the Japanese one. Separately, when the Windows
 * language setting is not Japanese, the dialog width is set to 620.
 */
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// Interaction logic for PDFImportSeparateDialog.xaml
    /// </summary>
    public partial class PdfImportSeparateDialog : BaseDialog
    {
        #region 初期化

        public PdfImportSeparateDialog()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent because it edits named controls that
            // InitializeComponent creates.
            this.InitialSettings();
        }

        /// <summary>
        /// 言語の選択に伴い、ダイアログ内に表示するコントロールを変更する。
        /// </summary>
        private void InitialSettings()
        {
            if(Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.English)
            {
                this.docPanel.Children.Remove(this.JapaneseCharacter);
                this.docPanel.Children.Add(new DialogWindows.SeparateEnglishCharUserControl());
            }
            else if(Settings.Default.InputLanguage == (int)Commons.Types.LanguageType.Arabic)
            {
                this.docPanel.Children.Remove(this.JapaneseCharacter);
                this.docPanel.Children.Add(new DialogWindows.SeparateArabicCharUserControl());
            }

            if (Settings.Default.WindowsLanguage != (int)Commons.Types.LanguageType.Japanese)
            {
                this.Width = 620;
            }
        } 

        #endregion
    }
}
