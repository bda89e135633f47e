/*
 * Sets up the speech dialog: it hides btnDic when the TTS function is restricted, widens the
 * window for non-zero language settings, and swallows the Return key in the object text box.
 */
using System.Windows;
using System.Windows.Input;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// SpeechDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class SpeechDialog : BaseDialog
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SpeechDialog()
        {
            InitializeComponent();


            InitialSetting();
          
            
        }

        #region プライベートメソッド

        /// <summary>
        /// 初期化
        /// </summary>
        private void InitialSetting()
        {
            if (Settings.Default.RestrictedTtsFunction)
            {
                btnDic.Visibility = Visibility.Collapsed;
            }

            if (Settings.Default.WindowsLanguage != 0)
            {
                // Any non-zero language value sets the width to 1000.
                this.Width = 1000;
            }
        }

        /// <summary>
        /// PreviewKeyDownイベント
        /// </summary>
        /// <param name="sender">イベントハンドらの送信者</param>
        /// <param name="e">イベントの状態</param>
        private void TbxObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking Return handled during the tunneling preview stops the later KeyDown from
            // reaching the text box and the ordinary handlers of its ancestors.
            if(e.Key == Key.Return)
            {
                e.Handled = true;
            }
         }

        #endregion
    }
}
