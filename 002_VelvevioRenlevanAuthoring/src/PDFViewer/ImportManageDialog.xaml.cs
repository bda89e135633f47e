/*
 * Import settings dialog. The constructor shows the view model with frame display on, focuses the
 * start button, and switches the PDF manager into import mode. It then hides options according to
 * application settings. When the dialog closes, Dialog_Closing switches import mode off, so import
 * mode is only on while the dialog is open.
 */
using System.Windows;
using Velvevio.Renlevan.Authoring.CustomTool;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.PDFViewer
{
    /// <summary>
    /// インポート設定ダイアログ
    /// </summary>
    public partial class ImportManageDialog : BaseDialog
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ImportManageDialog()
        {
            InitializeComponent();
            var model = new ImportManageDialogViewModel();
            model.IsDispFrame = true;
            this.DataContext = model;
            BtnImportStart.Focus();
            // Import mode is set here and cleared in Dialog_Closing; those two places bracket the
            // dialog's lifetime.
            WindowStateManager.PdfViewerViewModel.PdfManager.IsImportMode = true;
            // ダイアログ初期化処理
            InitialSetting();
        }

        /// <summary>
        /// ダイアログ初期化処理
        /// </summary>
        void InitialSetting()
        {
            // ダイアログの高さ調整
            this.SizeToContent = SizeToContent.Height;

            // 制限機能
            // モノルビ変換オプション非表示
            if (Properties.Settings.Default.RestrictedTtsFunction)
            {
                this.chkBoxMonoRuby.Visibility = Visibility.Collapsed;
            }

            //制限機能(入力言語が日本語)
            if (Properties.Settings.Default.InputLanguage != 0)
            {
                // The indent conversion option is shown only when InputLanguage is 0.
                chkIsConvertIndent.Visibility = Visibility.Collapsed;
            }

            //制限機能(入力言語が日本語以外およびTTS機能制限機能あり)
            if (Properties.Settings.Default.RestrictedTtsFunction && Properties.Settings.Default.InputLanguage != 0)
            {
                // When both restrictions apply, both options in the row are hidden, so a zero row
                // height removes the empty row from the layout.
                rowOption.Height = new GridLength(0);
            }
        }

        /// <summary>
        /// キャンセルボタン
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void BtnImportCancel_Click(object sender, RoutedEventArgs e)
        {
            // Close raises the closing event, so cancelling also ends import mode.
            this.Close();
        }

        private void Dialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            WindowStateManager.PdfViewerViewModel.PdfManager.IsImportMode = false;
        }
    }
}
