/*
 * Binds the text-to-speech settings dialog to one TtsSettings instance owned by the view model;
 * most properties read and write its members directly and raise their own change notification.
 * Voice choice is exposed both as enum values and as combined combo-box indices, in which every
 * SAPI voice gets Sapi plus its position in SapiVoices. The getters and setters translate between
 * that index and the stored index plus voice name. Pause properties clamp or round the values they
 * handle. The play commands apply and save the current settings before playing the sample text. OK
 * checks that the period pause is not shorter than the comma pause before applying, saving and
 * closing.
 */
#nullable enable
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// 読み上げ設定ダイアログのビューモデルクラス
    /// </summary>
    public class TtsSettingViewModel : DialogViewModelBase
    {
        #region メンバ変数

        /// <summary> TTS設定 </summary>
        private TtsSettings ttsSetting = new TtsSettings();

        /// <summary> コンボボックス項目情報（通常読み上げ） </summary>
        protected ObservableCollection<ComboBoxItem>? comboItemNormalVoiceTypeCollection;

        /// <summary> コンボボックス項目情報（読み飛ばし可で読み上げ） </summary>
        protected ObservableCollection<ComboBoxItem>? comboItemSkipVoiceTypeCollection;

        /// <summary> コンボボックス項目情報（カンマ位置の休止時間） </summary>
        protected ObservableCollection<ComboBoxItem> comboBoxItemCommaWaitTypeCollection;

        /// <summary>読み上げ再生1コマンド</summary>
        protected BaseCommand? playNormalCommand;

        /// <summary>読み上げ再生2コマンド</summary>
        protected BaseCommand? playSkippableCommand;

        /// <summary>OKコマンド</summary>
        protected BaseCommand? okCommand;

        #endregion

        #region プロパティ
        /// <summary>
        /// TTS設定をプロパティとして公開する
        /// </summary>
        public TtsSettings TtsSetting { get { return ttsSetting; } }

        /// <summary>
        /// 通常読上げ音声種別インデックス
        /// </summary>
        public int NormalVoiceType
        {
            get
            {
                // Turns the stored index into the combo-box value. With RestrictedTtsFunction on,
                // any stored index up to 4 is reported as Sapi, the first SAPI entry. A stored
                // index of Sapi or above is rebuilt from the saved voice name; for example, a
                // NormalSapiVoice at position 2 of SapiVoices gives Sapi + 2.
                int ret = TtsSetting.NormalVoiceTypeIndex;

                // 機能を制限する設定の場合は、SAPIの先頭の音声を返す
                if (Properties.Settings.Default.RestrictedTtsFunction && 4 >= ret)
                {
                    ret = (int)VoiceTypes.Sapi;
                    return ret;
                }

                // SAPIインデックスも復元
                if ((int)VoiceTypes.Sapi <= ret)
                {
                    int num = Array.IndexOf(ttsSetting.SapiVoices, TtsSetting.NormalSapiVoice);
                    if (0 <= num)
                    {
                        ret = (int)VoiceTypes.Sapi + num;
                    }
                    else
                    {
                        // A stored SAPI voice name that is no longer in SapiVoices falls back to
                        // Voice1, the first voice of the built-in (Sommelier) engine.
                        ret = (int)VoiceTypes.Voice1;
                    }
                }
                return ret;
            }
            set
            {
                // The inverse mapping splits a combined SAPI index into the voice name, taken from
                // SapiVoices at value minus Sapi, and the stored index Sapi. Selecting Sapi + 2
                // therefore stores the third name and the index Sapi. Value minus Sapi has to be a
                // valid array position, or the lookup throws.
                if ((int)VoiceTypes.Sapi <= value)
                {
                    string[] sapiVoices = ttsSetting.SapiVoices;
                    TtsSetting.NormalSapiVoice = sapiVoices[value - (int)VoiceTypes.Sapi];
                    value = (int)VoiceTypes.Sapi;
                }
                // Non-SAPI values are stored as given. Only NormalVoiceType is notified here, not
                // SelectedNormalVoiceType.
                TtsSetting.NormalVoiceTypeIndex = value;
                OnPropertyChanged("NormalVoiceType");
            }
        }

        /// <summary>
        /// 読み飛ばし可能音声種別インデックス
        /// </summary>
        public int SkipVoiceType
        {
            get
            {
                // Same translation as NormalVoiceType, done against SkipVoiceTypeIndex and
                // SkippableSapiVoice, including the restricted-mode override and the Voice1
                // fallback.
                int ret = TtsSetting.SkipVoiceTypeIndex;

                // 機能を制限する設定の場合は、SAPIの先頭の音声を返す
                if (Properties.Settings.Default.RestrictedTtsFunction && 4 >= ret)
                {
                    ret = (int)VoiceTypes.Sapi;
                    return ret;
                }

                // SAPIインデックスも復元
                if ((int)VoiceTypes.Sapi <= ret)
                {
                    int num = Array.IndexOf(ttsSetting.SapiVoices, TtsSetting.SkippableSapiVoice);
                    if (0 <= num)
                    {
                        ret = (int)VoiceTypes.Sapi + num;
                    }
                    else
                    {
                        ret = (int)VoiceTypes.Voice1;
                    }
                }
                return ret;
            }
            set
            {
                // Mirrors the NormalVoiceType setter: the name goes to SkippableSapiVoice and the
                // stored index becomes Sapi.
                if ((int)VoiceTypes.Sapi <= value)
                {
                    string[] sapiVoices = ttsSetting.SapiVoices;
                    TtsSetting.SkippableSapiVoice = sapiVoices[value - (int)VoiceTypes.Sapi];
                    value = (int)VoiceTypes.Sapi;
                }
                TtsSetting.SkipVoiceTypeIndex = value;
                OnPropertyChanged("SkipVoiceType");
            }
        }


        /// <summary>
        /// 通常読上げ音声種別
        /// </summary>
        public VoiceTypes SelectedNormalVoiceType
        {
            get
            {
                return TtsSetting.NormalVoiceType;
            }
            set
            {
                // Writing the enum form also notifies NormalVoiceType, so a view bound to the
                // combined index re-reads it as well.
                TtsSetting.NormalVoiceType = value;
                OnPropertyChanged("SelectedNormalVoiceType");
                OnPropertyChanged("NormalVoiceType");
            }
        }

        /// <summary>
        /// 読み飛ばし可能音声種別
        /// </summary>
        public VoiceTypes SelectedSkipVoiceType
        {
            get
            {
                return TtsSetting.SkipVoiceType;
            }
            set
            {
                // Also notifies SkipVoiceType, for the same reason as SelectedNormalVoiceType.
                TtsSetting.SkipVoiceType = value;
                OnPropertyChanged("SelectedSkipVoiceType");
                OnPropertyChanged("SkipVoiceType");
            }
        }

        /// <summary>
        /// 音声種別のコンボボックス項目情報一覧（通常読み上げ）
        /// </summary>
        public ObservableCollection<ComboBoxItem> ComboItemNormalVoiceType
        {
            get
            {
                if (comboItemNormalVoiceTypeCollection == null)
                {
                    // Built once from every VoiceTypes member and cached. Positions 7, 5 and 4 are
                    // removed from the highest down, because removing a lower position first would
                    // shift the later ones. With RestrictedTtsFunction on, positions 3 to 0 go as
                    // well, again highest first. One item per SAPI voice is then appended with the
                    // value Sapi + i, which is the combined index that NormalVoiceType returns and
                    // accepts.
                    comboItemNormalVoiceTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(VoiceTypes));
                    // 使用しない項目を削除しておく。
                    comboItemNormalVoiceTypeCollection.RemoveAt(7);
                    comboItemNormalVoiceTypeCollection.RemoveAt(5);
                    comboItemNormalVoiceTypeCollection.RemoveAt(4);
                    if (Properties.Settings.Default.RestrictedTtsFunction)
                    {
                        comboItemNormalVoiceTypeCollection.RemoveAt(3);
                        comboItemNormalVoiceTypeCollection.RemoveAt(2);
                        comboItemNormalVoiceTypeCollection.RemoveAt(1);
                        comboItemNormalVoiceTypeCollection.RemoveAt(0);
                    }
                    string[] sapiVoiceTrans = ttsSetting.SapiVoices;
                    // With a null or empty SapiVoices, nothing is appended and the list holds only
                    // the remaining enum entries.
                    if (sapiVoiceTrans != null && 0 < sapiVoiceTrans.Length)
                    {
                        for (int i = 0; i < sapiVoiceTrans.Length; i++)
                        {
                            comboItemNormalVoiceTypeCollection.Add(new ComboBoxItem(((int)VoiceTypes.Sapi) + i, VoiceTypes.Sapi.ToString(), sapiVoiceTrans[i]));
                        }
                    }
                }
                return comboItemNormalVoiceTypeCollection;
            }
        }

        /// <summary>
        /// 音声種別のコンボボックス項目情報一覧（読み飛ばし可能）
        /// </summary>
        public ObservableCollection<ComboBoxItem> ComboItemSkipVoiceType
        {
            get
            {
                if (comboItemSkipVoiceTypeCollection == null)
                {
                    // Same construction as the normal list, but only position 7 is removed, so
                    // this list keeps positions 4 and 5, which the normal list drops.
                    comboItemSkipVoiceTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(VoiceTypes));
                    // 使用しない項目を削除しておく。
                    comboItemSkipVoiceTypeCollection.RemoveAt(7);
                    if (Properties.Settings.Default.RestrictedTtsFunction)
                    {
                        comboItemSkipVoiceTypeCollection.RemoveAt(3);
                        comboItemSkipVoiceTypeCollection.RemoveAt(2);
                        comboItemSkipVoiceTypeCollection.RemoveAt(1);
                        comboItemSkipVoiceTypeCollection.RemoveAt(0);
                    }
                    string[] sapiVoiceTrans = ttsSetting.SapiVoices;
                    if (sapiVoiceTrans != null && 0 < sapiVoiceTrans.Length)
                    {
                        for (int i = 0; i < sapiVoiceTrans.Length; i++)
                        {
                            comboItemSkipVoiceTypeCollection.Add(new ComboBoxItem(((int)VoiceTypes.Sapi) + i, VoiceTypes.Sapi.ToString(), sapiVoiceTrans[i]));
                        }
                    }
                }

                return comboItemSkipVoiceTypeCollection;
            }
        }

        /// <summary>
        /// カンマ位置の休止時間一覧
        /// </summary>
        public ObservableCollection<ComboBoxItem> ComboBoxItemCommaWaitType
        {
            get
            {
                if (this.comboBoxItemCommaWaitTypeCollection == null)
                {
                    // Removing position 0 twice drops the first two enum entries. The same
                    // IsTtsPause100ms setting makes CommaWait raise any stored value below 200 to
                    // 200, keeping the getter in step with this list.
                    this.comboBoxItemCommaWaitTypeCollection = ComboBoxItem.CreateItemCollectionByEnum(typeof(CommaWaitTypes));
                    // 使用しない項目を削除しておく。
                    if (!Settings.Default.IsTtsPause100ms)
                    {
                        // ０．１秒を削除
                        comboBoxItemCommaWaitTypeCollection.RemoveAt(0);
                        // ０秒を削除
                        comboBoxItemCommaWaitTypeCollection.RemoveAt(0);
                    }
                }
                return this.comboBoxItemCommaWaitTypeCollection;
            }
        }

        /// <summary>ページ名喋るか</summary>
        public bool IsPageNormal { get { return TtsSetting.IsPageNormal; } set { TtsSetting.IsPageNormal = value; OnPropertyChanged("IsPageNormal"); } }
        /// <summary>前付けページ</summary>
        public bool IsPageFront { get { return TtsSetting.IsPageFront; } set { TtsSetting.IsPageFront = value; OnPropertyChanged("IsPageFront"); } }
        /// <summary>特殊ページ</summary>
        public bool IsPageSpecial { get { return TtsSetting.IsPageSpecial; } set { TtsSetting.IsPageSpecial = value; OnPropertyChanged("IsPageSpecial"); } }
        /// <summary>脚注／文末注</summary>
        public bool IsNoteref { get { return TtsSetting.IsNoteref; } set { TtsSetting.IsNoteref = value; OnPropertyChanged("IsNoteref"); } }
        /// <summary>注釈／脚注／文末注</summary>
        public bool IsNote { get { return TtsSetting.IsNote; } set { TtsSetting.IsNote = value; OnPropertyChanged("IsNote"); } }
        /// <summary>制作者ノート</summary>
        public bool IsProdnote { get { return TtsSetting.IsProdnote; } set { TtsSetting.IsProdnote = value; OnPropertyChanged("IsProdnote"); } }
        /// <summary>欄外</summary>
        public bool IsSidebar { get { return TtsSetting.IsSidebar; } set { TtsSetting.IsSidebar = value; OnPropertyChanged("IsSidebar"); } }
        /// <summary>ルビ／傍記相当箇所</summary>
        public bool IsAnnotation { get { return TtsSetting.IsAnnotation; } set { TtsSetting.IsAnnotation = value; OnPropertyChanged("IsAnnotation"); } }
        /// <summary>行番号</summary>
        public bool IsLinenum { get { return TtsSetting.IsLinenum; } set { TtsSetting.IsLinenum = value; OnPropertyChanged("IsLinenum"); } }


        /// <summary>外字辞書</summary>
        public string DicPath { get { return TtsSetting.DicPath; } set { TtsSetting.DicPath = value; OnPropertyChanged("DicPath"); } }

        /// <summary>カンマ位置の休止時間（ミリ秒）</summary>
        public int CommaWait
        {
            // Reading can rewrite the stored setting. A value that is not a CommaWaitTypes member
            // is rounded down to a multiple of 100 by integer division, so 250 becomes 200.
            // Without IsTtsPause100ms, anything below 200 is then raised to 200.
            get
            {
                //列挙型に含まれているか？
                if (!Enum.IsDefined(typeof(CommaWaitTypes), TtsSetting.CommaWait))
                    TtsSetting.CommaWait = (TtsSetting.CommaWait / 100) * 100;

                if (!Settings.Default.IsTtsPause100ms && TtsSetting.CommaWait < 200)
                    TtsSetting.CommaWait = 200;

                return TtsSetting.CommaWait;
            }
            set
            {
                // Equal values raise nothing. A value that is not a CommaWaitTypes member is
                // ignored, but the notification still fires, so a bound control reads back the
                // unchanged setting.
                if (TtsSetting.CommaWait != value)
                {
                    if (Enum.IsDefined(typeof(CommaWaitTypes), value))
                        TtsSetting.CommaWait = value;

                    OnPropertyChanged("CommaWait");
                }
            }
        }

        /// <summary>句読点の休止時間（ミリ秒）</summary>
        public int PeriodWait
        {
            get { return TtsSetting.PeriodWait; }
            // Out-of-range input is clamped to 300..9990 rather than rejected. For example, 100 is
            // stored as 300 and 12000 as 9990, each followed by the change notification.
            set
            {
                if (value < 300)
                {
                    value = 300;
                }

                if (value > 9990)
                {
                    value = 9990;
                }

                if (300 <= value && value <= 9990)
                {
                    TtsSetting.PeriodWait = value;
                    OnPropertyChanged("PeriodWait");
                }
            }
        }
        /// <summary>短休止の時間（ミリ秒）</summary>
        public int PauseShort
        {
            get { return TtsSetting.PauseShort; }
            // Clamped to the same 300..9990 range as PeriodWait.
            set
            {
                if (value < 300)
                {
                    value = 300;
                }

                if (value > 9990)
                {
                    value = 9990;
                }

                if (300 <= value && value <= 9990)
                {
                    TtsSetting.PauseShort = value;
                    OnPropertyChanged("PauseShort");
                }
            }
        }

        /// <summary>長休止の時間（ミリ秒）</summary>
        public int PauseLong
        {
            get { return TtsSetting.PauseLong; }
            // Clamped to the same 300..9990 range as PeriodWait and PauseShort.
            set
            {
                if (value < 300)
                {
                    value = 300;
                }

                if (value > 9990)
                {
                    value = 9990;
                }

                if (300 <= value && value <= 9990)
                {
                    TtsSetting.PauseLong = value;
                    OnPropertyChanged("PauseLong");
                }
            }
        }

        /// <summary>見出しの後の休止時間（ミリ秒）</summary>
        public int HeadLineWait
        {
            get { return TtsSetting.HeadLineWait; }
            // The lower bound here is 0 instead of 300, so no pause after headings is allowed; -50
            // is stored as 0 and the upper bound stays 9990.
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                if (value > 9990)
                {
                    value = 9990;
                }

                if (0 <= value && value <= 9990)
                {
                    TtsSetting.HeadLineWait = value;
                    OnPropertyChanged("HeadLineWait");
                }
            }
        }

        /// <summary>階層２以上の見出しの終りの休止時間（ミリ秒）</summary>
        public int SectionWait
        {
            get { return TtsSetting.SectionWait; }
            // Same 0..9990 clamp as HeadLineWait.
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                if (value > 9990)
                {
                    value = 9990;
                }

                if (0 <= value && value <= 9990)
                {
                    TtsSetting.SectionWait = value;
                    OnPropertyChanged("SectionWait");
                }
            }
        }

        /// <summary>音量</summary>
        public int Volume { get { return TtsSetting.Volume; } set { TtsSetting.Volume = value; OnPropertyChanged("Volume"); } }
        /// <summary>音量（SAPI）</summary>
        public int SapiVolume { get { return TtsSetting.SapiVolume; } set { TtsSetting.SapiVolume = value; OnPropertyChanged("SapiVolume"); } }
        /// <summary>速度</summary>
        public int Speed { get { return TtsSetting.Speed; } set { TtsSetting.Speed = value; OnPropertyChanged("Speed"); } }
        /// <summary>速度（SAPI）</summary>
        public int SapiSpeed { get { return TtsSetting.SapiSpeed; } set { TtsSetting.SapiSpeed = value; OnPropertyChanged("SapiSpeed"); } }

        /// <summary>サンプル文字列</summary>
        public string SampleText { get { return TtsSetting.SampleText; } set { TtsSetting.SampleText = value; OnPropertyChanged("SampleText"); } }

        /// <summary>
        /// 音声再生１
        /// </summary>
        public BaseCommand PlayNormalCommand
        {
            get
            {
                // Both play commands share CanPlay, so they are disabled whenever SampleText is
                // null or empty. Each command is created on first access and then reused.
                playNormalCommand = playNormalCommand ?? new BaseCommand(new SimpleAction(OnPlayNormal), new Predicate<object>(CanPlay));
                return playNormalCommand;
            }
        }

        /// <summary>
        /// 音声再生２
        /// </summary>
        public BaseCommand PlaySkippableCommand
        {
            get
            {
                playSkippableCommand = playSkippableCommand ?? new BaseCommand(new SimpleAction(OnPlaySkippable), new Predicate<object>(CanPlay));

                return playSkippableCommand;
            }
        }

        /// <summary>
        /// OK
        /// </summary>
        public BaseCommand OKCommand
        {
            get
            {
                okCommand = okCommand ?? new BaseCommand(new SimpleAction(OnOK), new Predicate<object>(CanOK));
                return okCommand;
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 再生可能か
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected virtual bool CanPlay(object parameter)
        {
            return !string.IsNullOrEmpty(this.SampleText);
        }

        /// <summary>
        /// 再生１
        /// </summary>
        protected virtual void OnPlayNormal()
        {
            // ApplySettings and SaveSettings run before playback, in the same order OnOK uses, so
            // the preview works from the values currently held in the dialog.
            this.TtsSetting.ApplySettings();
            this.TtsSetting.SaveSettings();
            string sampleText = this.SampleText;
            VoiceTypes normalVoiceType = this.TtsSetting.NormalVoiceType;
            // ChangeVoice receives the enum value and the SAPI voice name, and it can rewrite
            // normalVoiceType through ref, so the branches test the value after the call. Nothing
            // plays when it returns false. For Sapi, the SAPI_FORMAT prefix is put in front of the
            // sample. For Short and Long, the sample is replaced entirely by PAUSE_SAPI_FORMAT
            // filled with PauseShort or PauseLong. Every other voice plays the sample unchanged.
            if (this.TtsSetting.ChangeVoice((int)normalVoiceType, false, string.Empty, ref normalVoiceType, this.TtsSetting.NormalSapiVoice))
            {
                if (normalVoiceType == VoiceTypes.Sapi)
                {
                    sampleText = PlaySoundSingleton.SAPI_FORMAT + sampleText;
                }
                else if (normalVoiceType == VoiceTypes.Short)
                {
                    sampleText = PlaySoundSingleton.SAPI_FORMAT + string.Format(PlaySoundSingleton.PAUSE_SAPI_FORMAT, this.TtsSetting.PauseShort);
                }
                else if (normalVoiceType == VoiceTypes.Long)
                {
                    sampleText = PlaySoundSingleton.SAPI_FORMAT + string.Format(PlaySoundSingleton.PAUSE_SAPI_FORMAT, this.TtsSetting.PauseLong);
                }
                PlaySoundSingleton.Instance.Play(sampleText, false);
            }
        }

        /// <summary>
        /// 再生２
        /// </summary>
        protected virtual void OnPlaySkippable()
        {
            this.TtsSetting.ApplySettings();
            this.TtsSetting.SaveSettings();
            string sampleText = this.SampleText;
            VoiceTypes skipVoiceType = this.TtsSetting.SkipVoiceType;
            // Same sequence as OnPlayNormal, driven by SkipVoiceType and SkippableSapiVoice.
            if (this.TtsSetting.ChangeVoice((int)skipVoiceType, false, string.Empty, ref skipVoiceType, this.TtsSetting.SkippableSapiVoice))
            {
                if (skipVoiceType == VoiceTypes.Sapi)
                {
                    sampleText = PlaySoundSingleton.SAPI_FORMAT + sampleText;
                }
                else if (skipVoiceType == VoiceTypes.Short)
                {
                    sampleText = PlaySoundSingleton.SAPI_FORMAT + string.Format(PlaySoundSingleton.PAUSE_SAPI_FORMAT, this.TtsSetting.PauseShort);
                }
                else if (skipVoiceType == VoiceTypes.Long)
                {
                    sampleText = PlaySoundSingleton.SAPI_FORMAT + string.Format(PlaySoundSingleton.PAUSE_SAPI_FORMAT, this.TtsSetting.PauseLong);
                }
                PlaySoundSingleton.Instance.Play(sampleText, false);
            }
        }

        /// <summary>
        /// OKクリック可能か
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected virtual bool CanOK(object parameter)
        {
            return true;
        }

        /// <summary>
        /// OK
        /// </summary>
        protected virtual void OnOK()
        {
            try
            {
                // A period pause shorter than the comma pause only warns and leaves the dialog
                // open with nothing applied; for example, PeriodWait 300 with CommaWait 500 stops
                // here. Reading CommaWait can itself round the stored comma value first.
                if (PeriodWait < CommaWait)
                {
                    MessageManager.Warning(Properties.Resources.MessageWarningCommaWaitValue);
                }
                else
                {
                    // DialogResult is set only after both calls return, so a failure in either
                    // leaves the dialog open with one of the error messages below.
                    this.TtsSetting.ApplySettings();
                    this.TtsSetting.SaveSettings();
                    this.DialogResult = true;
                }
            }
            catch (FileNotFoundException)
            {
                // A FileNotFoundException from applying or saving gets the dictionary-file
                // message; any other exception gets the general settings error message.
                MessageManager.Error(Properties.Resources.MessageErrorTtsDicFileSetting);
            }
            catch (Exception)
            {
                MessageManager.Error(Properties.Resources.MessageErrorTtsSetting);
            }
        }
        #endregion
    }
}
