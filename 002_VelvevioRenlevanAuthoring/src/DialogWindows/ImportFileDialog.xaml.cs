/*
 * Configures the file import dialog's layout from application settings when it is built. Rows and
 * controls are hidden by giving grid rows zero height and collapsing their controls. Because the
 * dialog sizes its height to its content, the window shrinks to fit. The maximum width depends on
 * both the Windows and input language settings.
 */
using System.Windows;
using System.Windows.Controls;

using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// ImportFileDialog の相互作用ロジック
    /// </summary>
    public partial class ImportFileDialog : BaseDialog
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ImportFileDialog()
        {
            InitializeComponent();
            InitialSetting();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 初期設定
        /// </summary>
        private void InitialSetting()
        {
            // Height follows the content, so the zero-height rows below actually shrink the window
            // instead of leaving blank space.
            SizeToContent = SizeToContent.Height;

            // With restricted TTS, the two ruby rows and all four ruby controls are removed.
            if (Settings.Default.RestrictedTtsFunction)
            {
                rowRubyImport.Height = new GridLength(0);
                rowRubySetting.Height = new GridLength(0);
                lblRuby.Visibility = Visibility.Collapsed;
                cmbRubyTextType.Visibility = Visibility.Collapsed;
                chkMonoRuby.Visibility = Visibility.Collapsed;
                chkOriginalRuby.Visibility = Visibility.Collapsed;
            }
            if (Settings.Default.WindowsLanguage != 0)
            {
                // When WindowsLanguage is nonzero, the maximum width is 680 if InputLanguage is 0
                // and 620 otherwise.
                if (Settings.Default.InputLanguage == 0)
                {
                    this.MaxWidth = 680;
                }
                else
                {
                    this.MaxWidth = 620;
                }
            }
            // Any InputLanguage other than 0 removes the indent setting row and its label and
            // combo box.
            if (Settings.Default.InputLanguage != 0)
            {
                rowIndentSetting.Height = new GridLength(0);
                cmbIndentSetting.Visibility = Visibility.Collapsed;
                lblIndent.Visibility = Visibility.Collapsed;
            }
        }

        #endregion
    }
}
