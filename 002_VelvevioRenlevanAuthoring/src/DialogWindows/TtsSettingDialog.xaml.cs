/*
 * Code-behind for the TTS settings dialog: it adjusts the layout for restricted mode and for
 * language, stops playback while closing, and calls SaveSettings on a TtsSettings object made at
 * construction unless the dialog ended with a true DialogResult.
 */
using System.ComponentModel;
using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    public partial class TtsSettingDialog : BaseDialog
    {
        private TtsSettings ttsBackup;

        public TtsSettingDialog()
        {
            InitializeComponent();
            // Created right after the components are built and kept for the dialog's lifetime, for
            // use in TtsSetting_Closed.
            ttsBackup = new TtsSettings();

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
                this.Height = 480;

                rowFrame.Height = GridLength.Auto;
                rowOutputSetting.Height = GridLength.Auto;

                grpIncludeSetting.Visibility = System.Windows.Visibility.Collapsed;

                lblTTS.Visibility = System.Windows.Visibility.Collapsed;

                rowTTSMsg.Height = GridLength.Auto;
                rowOutput.Height = GridLength.Auto;
            }

            if (Settings.Default.WindowsLanguage != 0)
            {
                this.Width = 775;
            }

        }

        /// <summary>
        /// クロージングイベント
        /// </summary>
        /// <param name="sender">イベントハンドらの送信者</param>
        /// <param name="e">イベントの状態</param>
        private void TtsSetting_Closing(object sender, CancelEventArgs e)
        {
            // Stops PlaySoundSingleton playback before the window goes away.
            PlaySoundSingleton.Instance.Stop();
        }

        private void TtsSetting_Closed(object sender, System.EventArgs e)
        {

            if ((sender as TtsSettingDialog) != null)
            {
                // Only an explicit true skips the save; false and null, as when the window closes
                // with no result set, both call SaveSettings.
                if (!((sender as TtsSettingDialog).DialogResult == true))
                {
                    ttsBackup.SaveSettings();
                }

            }
        }

        #endregion
    }
}
