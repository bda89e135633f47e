/*
 * A text review dialog bound to a view model held by WindowStateManager. The text view is laid out
 * right to left only when the input language is Arabic, and its font size comes from settings. OK
 * copies the text view's contents into the owning ImportOcrComparDialog's OcrTextData and closes.
 * Cancel closes without writing anything back.
 */
using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;

using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// RecognizeTextDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class RecognizeTextDialog : BaseDialog
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public RecognizeTextDialog()
        {
            InitializeComponent();
            // The view model is taken from WindowStateManager rather than created here.
            DataContext = WindowStateManager.RecognizeTextDialogViewModel;

            // Only Arabic switches to right-to-left; every other input language uses
            // left-to-right.
            if (Settings.Default.InputLanguage != (int)Commons.Types.LanguageType.Arabic)
            {
                textView.FlowDirection = FlowDirection.LeftToRight;
            }
            else
            {
                textView.FlowDirection = FlowDirection.RightToLeft;
            }
            textView.FontSize = Settings.Default.OcrComparDialogTextViewFontSize;
        }

        #endregion

        #region イベントハンドラ
        /// <summary>
        /// OKボタンクリックイベントハンドラ
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント引数</param>
        private void BtnOK_Click(object sender, RoutedEventArgs e )
        {
            ((ImportOcrComparDialog)this.Owner).OcrTextData = textView.Text;
            // By this point the owner already holds the text; the cast above requires the Owner to
            // be an ImportOcrComparDialog.
            this.Close();
        }

        /// <summary>
        /// キャンセルボタンクリックイベントハンドラ
        /// </summary>
        /// <param name="sender">イベントソース</param>
        /// <param name="e">イベント引数</param>
        private void BtnCancel_Click( object sender, RoutedEventArgs e )
        {
            // OcrTextData on the owner is left as it was.
            this.Close();
        }

        #endregion
    }
}
