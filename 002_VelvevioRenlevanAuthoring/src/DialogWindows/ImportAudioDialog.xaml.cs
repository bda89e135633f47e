/*
 * Dialog that collects an audio file path. Clicking the start button copies the path text box's
 * contents into the public AudioPath field for the caller to read.
 */
namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    using Velvevio.Renlevan.Authoring.Commons;
    using Microsoft.Win32;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// ImportAudioDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ImportAudioDialog : BaseDialog
    {
        #region 宣言
        /// <summary>
        /// Stays empty until the start button is clicked, so an empty value means that click never
        /// happened.
        /// </summary>
        public string AudioPath = string.Empty;
        #endregion

        public ImportAudioDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// インポート開始ボタンイベント処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BottunStart_Click(object sender, RoutedEventArgs e)
        {
            AudioPath = txtFilePath.Text;
        }

    }

}
