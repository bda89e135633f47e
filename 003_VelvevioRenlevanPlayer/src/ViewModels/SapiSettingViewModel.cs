/*
 * Backs the SAPI voice settings dialog. The constructor takes voice, volume and speed from the
 * saved user settings, unless the saved voice is not among those TtsSingleton reports; in that
 * case it takes the engine's current values. The view edits the bound properties, which reject
 * out-of-range numbers. Pressing OK runs OnOK, which first pushes the values into TtsSingleton
 * through ApplySettings, then copies them into Settings.Default and sets DialogResult to true.
 */
namespace Velvevio.Renlevan.Player.ViewModels {
    #region 使用規約
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;


    using Velvevio.Renlevan.Player.Commands;
    using Velvevio.Renlevan.Player.Models;
    using Velvevio.Renlevan.Player.Commons;

    #endregion

    /// <summary>
    /// SapiSettingView のデータを持つ ViewModel クラスです。
    /// </summary>
    public class SapiSettingViewModel : DialogViewModelBase {

        /// <summary>
        /// 選択されている SAPI の音声タイプを保持する貯蔵庫です。
        /// </summary>
        protected string sapiVoiceType;
        /// <summary>
        /// SAPI音量を保持する貯蔵庫です。
        /// </summary>
        protected int sapiVolume;
        /// <summary>
        /// SAPI読み上げ速度を保持する貯蔵庫です。
        /// </summary>
        protected int sapiSpeed;
        /// <summary>
        /// OKボタンが実行するコマンドを保持する貯蔵庫です。
        /// </summary>
        protected BaseCommand okCommand;

        /// <summary>
        /// ViewModel を初期化します。
        /// </summary>
        public SapiSettingViewModel() {
            string prevVoiceType = Properties.Settings.Default.SapiVoiceType;
            if (!string.IsNullOrEmpty(prevVoiceType)) {
                // FindIndex returns -1 when the saved voice name is not in the installed list.
                // Clearing the name sends the code to the engine-values branch below, so the saved
                // speed and volume are ignored too.
                if (Models.TtsSingleton.Instance.GetSapiVoices().FindIndex((value)=>value.Equals(prevVoiceType)) < 0) {
                    prevVoiceType = string.Empty;
                }
            }
            // An empty or null saved voice also lands here, so a first run takes all three values
            // from the engine.
            if (string.IsNullOrEmpty(prevVoiceType)) {
                this.sapiSpeed = Models.TtsSingleton.Instance.SapiSpeed;
                this.sapiVolume = Models.TtsSingleton.Instance.SapiVolume;
                this.sapiVoiceType = Models.TtsSingleton.Instance.SapiVoice;
            } else {
                this.sapiSpeed = Properties.Settings.Default.SapiSpeed;
                this.sapiVolume = Properties.Settings.Default.SapiVolume;
                this.sapiVoiceType = Properties.Settings.Default.SapiVoiceType;
            }
        }

        // UIバインド用データ↓

        /// <summary>
        /// 選択されている SAPI の音声タイプを取得・設定します。
        /// </summary>
        public string SelectedSapiVoiceType {
            get {
                return this.sapiVoiceType;
            }
            set {
                this.sapiVoiceType = value;
                OnPropertyChanged("SelectedSapiVoiceType");
            }
        }

        /// <summary>
        /// SAPI音声タイプコンボボックス項目を返します。
        /// </summary>
        public ObservableCollection<string> ComboItemSapiVoiceType {
            get {
                // A new collection is built from the engine's voice list on every read, so each
                // binding refresh queries TtsSingleton again.
                return Models.TtsSingleton.Instance.GetSapiVoices().ToObservableCollection<string>();
            }
        }

        /// <summary>
        /// SAPI音量を取得・設定します。
        /// </summary>
        public int SapiVolume {
            get {
                return this.sapiVolume;
            }
            set {
                // Values outside 0 to 100 are dropped silently: the field keeps its old value and
                // no notification is raised.
                if (0 <= value && value <= 100) {
                    this.sapiVolume = value;
                    OnPropertyChanged("SapiVolume");
                }
            }
        }

        /// <summary>
        /// SAPI読み上げ速度を取得・設定します。
        /// </summary>
        public int SapiSpeed {
            get {
                return this.sapiSpeed;
            }
            set {
                // The same rule applies to speed with the range -10 to 10, so for example 15 is
                // ignored.
                if (-10 <= value && value <= 10) {
                    this.sapiSpeed = value;
                    OnPropertyChanged("SapiSpeed");
                }
            }
        }
        /// <summary>
        /// OKボタンのコマンドを返します。
        /// </summary>
        public BaseCommand OKCommand {
            get {
                // Created once on first read; CanOK here returns true.
                return this.okCommand ?? (this.okCommand = new BaseCommand(new SimpleAction(this.OnOK), this.CanOK));
            }
        }
        /// <summary>
        /// 設定を適用します。
        /// </summary>
        /// <returns>成功の場合はtrue、失敗の場合はfalse</returns>
        public bool ApplySettings() {
            // Pushes the edited values straight into the shared TtsSingleton, so they take effect
            // for speech before anything is written to the settings.
            Models.TtsSingleton.Instance.SapiVoice = this.SelectedSapiVoiceType;
            Models.TtsSingleton.Instance.SapiVolume = this.SapiVolume;
            Models.TtsSingleton.Instance.SapiSpeed = this.SapiSpeed;
            return true;
        }

        /// <summary>
        /// 設定を保存します。
        /// </summary>
        protected void SaveSettings() {
            // Only updates the in-memory Settings.Default values; nothing here writes them to
            // disk.
            Properties.Settings.Default.SapiVoiceType = this.SelectedSapiVoiceType;
            Properties.Settings.Default.SapiVolume = this.SapiVolume;
            Properties.Settings.Default.SapiSpeed = this.SapiSpeed;
        }

        /// <summary>
        /// OKボタンをクリックできるかどうかを返します。
        /// </summary>
        /// <param name="parameter">OKボタンが実行するコマンドに渡されるパラメータ</param>
        /// <returns>実行できる場合はtrue、それ以外はfalse</returns>
        protected virtual bool CanOK(object parameter) {
            return true;
        }

        /// <summary>
        /// OKボタンがクリックされた時の内部処理です。
        /// </summary>
        protected virtual void OnOK() {
            // Saving happens only after ApplySettings reports success. On failure only the error
            // message is shown and DialogResult is left unchanged.
            if (this.ApplySettings()) {
                this.SaveSettings();
                this.DialogResult = true;
            } else {
                MessageManager.Error(Properties.Resources.MessageErrorTtsSetting);
            }
        }
    }

}
