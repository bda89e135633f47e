/*
 * Backs the dialog for the built-in speech engine: voice type, user dictionary, pause lengths
 * after commas and periods, volume and speed. Each setting field starts from Settings.Default when
 * the view model is created, and the bound properties edit those fields. OnOK pushes them into
 * TtsSingleton through ApplySettings, and only on success copies them back into Settings.Default
 * and sets DialogResult. VoiceType and SelectedVoiceType are two views of the same field, one as
 * an int and one as the enum. The two pause properties clamp their input and keep the comma pause
 * no longer than the period pause.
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
    /// TtsSettingView のデータを持つ ViewModel クラスです。
    /// </summary>
    public class TtsSettingViewModel : DialogViewModelBase {

        /// <summary>
        /// None is 0 and Voice1 to Voice4 are 1 to 4, matching the int stored in
        /// Settings.Default.VoiceType.
        /// </summary>
        public enum VoiceTypeEnum: int {
            None=0,
            Voice1,
            Voice2,
            Voice3,
            Voice4,
        }

        /// <summary>
        /// 選択されている音声タイプを保持する貯蔵庫です。
        /// </summary>
        protected VoiceTypeEnum voiceType = (VoiceTypeEnum)Properties.Settings.Default.VoiceType;
        /// <summary>
        /// 辞書ファイル名を保持する貯蔵庫です。
        /// </summary>
        protected string dicPath = Properties.Settings.Default.DicPath;
        /// <summary>
        /// コンマ区切り時間を保持する貯蔵庫です。
        /// </summary>
        protected int commaWait = Properties.Settings.Default.CommaWait;
        /// <summary>
        /// 句点区切り時間を保持する貯蔵庫です。
        /// </summary>
        protected int periodWait = Properties.Settings.Default.PeriodWait;
        /// <summary>
        /// 音量を保持する貯蔵庫です。
        /// </summary>
        protected int originalVolume = Properties.Settings.Default.OriginalVolume;
        /// <summary>
        /// 読み上げ速度を保持する貯蔵庫です。
        /// </summary>
        protected int originalSpeed = Properties.Settings.Default.OriginalSpeed;
        /// <summary>
        /// OKボタンが実行するコマンドを保持する貯蔵庫です。
        /// </summary>
        protected BaseCommand okCommand;
        /// <summary>
        /// TTS音声タイプのコンボボックス項目を保持する貯蔵庫です。
        /// </summary>
        protected ObservableCollection<ComboBoxItem> comboItemVoiceTypeCollection;

        /// <summary>
        /// 音声ファイルパスを取得します。
        /// </summary>
        public string VoicePath {
            get {
                string value = string.Empty;
                // Each voice maps to a resource path joined to the WinForms startup folder; None,
                // or any other value, leaves the empty string.
                switch (this.SelectedVoiceType) {
                    case VoiceTypeEnum.Voice1:
                        value = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, Properties.Resources.VoiceType1Path);
                        break;
                    case VoiceTypeEnum.Voice2:
                        value = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, Properties.Resources.VoiceType2Path);
                        break;
                    case VoiceTypeEnum.Voice3:
                        value = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, Properties.Resources.VoiceType3Path);
                        break;
                    case VoiceTypeEnum.Voice4:
                        value = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, Properties.Resources.VoiceType4Path);
                        break;

                }
                return value;
            }
        }

        /// <summary>
        /// 選択されている音声タイプを取得・設定します。
        /// </summary>
        public int VoiceType {
            get {
                return (int)this.voiceType;
            }
            set {
                // Example: 7 is not a defined member, so voiceType keeps its value, but the
                // notification is still raised and the binding re-reads the old value.
                if (this.voiceType != (VoiceTypeEnum)value) {
                    if (Enum.IsDefined(typeof(VoiceTypeEnum), value)) {
                        this.voiceType = (VoiceTypeEnum)value;
                    }
                }
                OnPropertyChanged("VoiceType");
            }
        }

        /// <summary>
        /// 選択されている音声タイプを取得・設定します。
        /// </summary>
        public VoiceTypeEnum SelectedVoiceType {
            get {
                return this.voiceType;
            }
            set {
                // The player is stopped before the voice changes, on every assignment, even when
                // the same voice is chosen again.
                PlayerCommands.StopPlayerCommand.Execute();
                this.voiceType = value;
                OnPropertyChanged("SelectedVoiceType");
                // VoiceType reads the same field, so its binding is told to refresh too.
                OnPropertyChanged("VoiceType");
            }
        }

        /// <summary>
        /// TTS音声タイプコンボボックス項目を返します。
        /// </summary>
        public ObservableCollection<ComboBoxItem> ComboItemVoiceType {
            get {
                // Built once from the enum members on first read and reused afterwards.
                return this.comboItemVoiceTypeCollection ?? (this.comboItemVoiceTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(VoiceTypeEnum), false));
            }
        }

        /// <summary>
        /// 辞書ファイル名を取得・設定します。
        /// </summary>
        public string DicPath {
            get {
                return this.dicPath;
            }
            set {
                this.dicPath = value;
                OnPropertyChanged("DicPath");
            }
        }

        /// <summary>
        /// 設定ファイルパスを返します。
        /// </summary>
        public virtual string OptionPath {
            get {
                // Combines the saved application data folder with a fixed resource file name; it
                // does not depend on the chosen voice.
                return System.IO.Path.Combine(Properties.Settings.Default.AppDataPath, Properties.Resources.VoiceOptionPath);
            }
        }

        /// <summary>
        /// コンマ区切り時間を取得・設定します。
        /// </summary>
        public int CommaWait {
            get {
                return this.commaWait;
            }
            set {
                // Input is clamped to 100 to 800; for example, 50 becomes 100 and 1000 becomes
                // 800.
                if (value < 100)
                {
                    value = 100;
                }
                else if (800 < value)
                {
                    value = 800;
                }      

                if (100 <= value && value <= 800) {
                    this.commaWait = value;
                    OnPropertyChanged("CommaWait");
                    //自動入れ替え
                    if (PeriodWait < value) {
                        // Keeps PeriodWait at least as long as CommaWait. Example: CommaWait 700
                        // with PeriodWait 500 sets PeriodWait to 700. Its setter then finds 700
                        // not below CommaWait and stops, so the two setters do not recurse
                        // further.
                        PeriodWait = value;
                    }
                }
            }
        }

        /// <summary>
        /// 句点区切り時間を取得・設定します。
        /// </summary>
        public int PeriodWait {
            get {
                return this.periodWait;
            }
            set {
                // Input is clamped to 300 to 9990.
                if (value < 300)
                {
                    value = 300;
                }
                else if (9990 < value)
                {
                    value = 9990;
                }       

                if (300 <= value && value <= 9990) {
                    this.periodWait = value;
                    OnPropertyChanged("PeriodWait");
                    //自動入替え
                    if (value < CommaWait) {
                        // Example: PeriodWait 300 with CommaWait 500 lowers CommaWait to 300. That
                        // setter then sees PeriodWait is not below 300 and stops.
                        CommaWait = value;
                    }
                }
            }
        }

        /// <summary>
        /// 音量を取得・設定します。
        /// </summary>
        public int OriginalVolume {
            get {
                return this.originalVolume;
            }
            set {
                this.originalVolume = value;
                OnPropertyChanged("OriginalVolume");
            }
        }

        /// <summary>
        /// 読み上げ速度を取得・設定します。
        /// </summary>
        public int OriginalSpeed {
            get {
                return this.originalSpeed;
            }
            set {
                this.originalSpeed = value;
                OnPropertyChanged("OriginalSpeed");
            }
        }

        /// <summary>
        /// OKボタンのコマンドを返します。
        /// </summary>
        public BaseCommand OKCommand {
            get {
                // Created on first read; CanOK here returns true, so OK stays enabled.
                return this.okCommand ?? (this.okCommand = new BaseCommand(new SimpleAction(this.OnOK), this.CanOK));
            }
        }

        /// <summary>
        /// 設定を適用します。
        /// </summary>
        /// <returns>成功の場合はtrue、失敗の場合はfalse</returns>
        public bool ApplySettings() {
            //VoicePathは変更後でないと取得できないので、変更前に保存
            TtsSingleton.OptionPath = OptionPath;
            // A null dictionary path is passed on as an empty string.
            TtsSingleton.DicPath = string.IsNullOrEmpty(this.DicPath) ? string.Empty : this.DicPath;
            // If the engine rejects the voice, the method returns before volume, speed and pauses
            // are applied, so none of them change in TtsSingleton.
            if (!TtsSingleton.Instance.ChangeVoice(VoicePath)) {
                return false;
            }
            TtsSingleton.Instance.OriginalVolume = this.OriginalVolume;
            TtsSingleton.Instance.OriginalSpeed = this.OriginalSpeed;
            // Pause receives the comma wait and EndPause the period wait.
            TtsSingleton.Instance.Pause = CommaWait;
            TtsSingleton.Instance.EndPause = PeriodWait;
            return true;
        }

        /// <summary>
        /// 設定を保存します。
        /// </summary>
        protected void SaveSettings() {
            // The voice is written as its int value, matching the cast used when the field is
            // initialized.
            Properties.Settings.Default.VoiceType = this.VoiceType;
            Properties.Settings.Default.DicPath = this.DicPath;
            Properties.Settings.Default.CommaWait = this.CommaWait;
            Properties.Settings.Default.PeriodWait = this.PeriodWait;
            Properties.Settings.Default.PeriodWait = this.PeriodWait;
            Properties.Settings.Default.OriginalVolume = this.OriginalVolume;
            Properties.Settings.Default.OriginalSpeed = this.OriginalSpeed;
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
            // Settings are written to Settings.Default only after the engine accepts them. On
            // failure an error message is shown and DialogResult is not set.
            if (this.ApplySettings()) {
                this.SaveSettings();
                this.DialogResult = true;
            } else {
                MessageManager.Error(Properties.Resources.MessageErrorTtsSetting);
            }
        }
    }

}
