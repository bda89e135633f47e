/*
 * Builds the paste-separation dialog and widens it to 620 for non-zero window languages. It picks
 * the character separation control by input language: 1 and 2 swap the XAML's JapaneseCharacter
 * control for the English or Arabic one, and other values keep it.
 */
using System.Windows;
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// PasteSeparateDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class PasteSeparateDialog : BaseDialog
    {
        public PasteSeparateDialog()
        {
            InitializeComponent();
            InitialSettings();
        }


        /// <summary>
        /// 言語ごとの初期化
        /// </summary>
        private void InitialSettings()
        {
            if (Properties.Settings.Default.WindowsLanguage != 0)
            {
                Width = 620;
            }

            if(Properties.Settings.Default.InputLanguage == 1)
            {
                // Removing before adding shows one control in place of the Japanese one rather
                // than both; the new control is appended at the end of docPanel's children.
                docPanel.Children.Remove(JapaneseCharacter);
                docPanel.Children.Add(new SeparateEnglishCharUserControl());
            }
            else if(Properties.Settings.Default.InputLanguage == 2)
            {
                docPanel.Children.Remove(JapaneseCharacter);
                docPanel.Children.Add(new SeparateArabicCharUserControl());
            }
           
        }
    }
}
