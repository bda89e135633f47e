/*
 * Holds the text-to-speech options for the authoring tool. Most values start from
 * Settings.Default, while SAPI volume and speed start from TtsSingleton.Instance. Range-checked
 * virtual properties let the user edit them. SaveSettings writes them back. ApplySettings pushes
 * the option path, dictionary and voices into TtsSingleton and throws if any step failed. During
 * reading, ChangeVoice is called per phrase to pick the normal, skip or SAPI voice, using
 * IsOutputSkippable and the skip flags, and it caches the last loaded voice path.
 */
using System;
using System.IO;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.Properties;
using System.Windows;
using System.Diagnostics;

namespace Velvevio.Renlevan.Authoring.Commons
{
    /// <summary>
    /// TTS設定クラス
    /// </summary>
	public class TtsSettings
	{
        #region private field
        /// <summary>
        /// Path of the last voice that ChangeVoice loaded successfully. It stays null until the
        /// first load and lets repeated requests for the same voice skip reloading.
        /// </summary>
        protected string voicePath;
        /// <summary>
        /// Field initializers copy the stored settings directly, so stored values bypass the range
        /// checks in the property setters. The int-to-enum casts here are not validated either.
        /// </summary>
        protected VoiceTypes normalVoiceType = (VoiceTypes)Settings.Default.NormalVoiceType;
        protected VoiceTypes skipVoiceType = (VoiceTypes)Settings.Default.SkipVoiceType;
        protected bool isPageNormal = Settings.Default.IsTtsPageNormal;
        protected bool isPageFront = Settings.Default.IsTtsPageFront;
        protected bool isPageSpecial = Settings.Default.IsTtsPageSpecial;
        protected bool isNoteref = Settings.Default.IsTtsNoteref;
        protected bool isNote = Settings.Default.IsTtsNote;
        protected bool isProdnote = Settings.Default.IsTtsProdnote;
        protected bool isSidebar = Settings.Default.IsTtsSidebar;
        protected bool isAnnotation = Settings.Default.IsTtsAnnotation;
        protected bool isLinenum = Settings.Default.IsTtsLinenum;
        protected string dicPath = Settings.Default.DicPath;
        protected int commaWait = Settings.Default.CommaWait;
        protected int headLineWait = Settings.Default.HeadLineWait;
        protected int periodWait = Settings.Default.PeriodWait;
        protected int sectionWait = Settings.Default.SectionWait;
        protected int pauseShort = Settings.Default.PauseShort;
        protected int pauseLong = Settings.Default.PauseLong;
        protected int volume = Settings.Default.Volume;
        protected int speed = Settings.Default.Speed;
        /// <summary>
        /// This field starts from the Japanese sample text and is then replaced by
        /// LoadDefaultSetting when the input language is English or Arabic.
        /// </summary>
        protected string sampleText = Settings.Default.SampleText;
        /// <summary>
        /// SAPI volume and speed are read from the shared TTS instance rather than
        /// Settings.Default, and SaveSettings writes them back there.
        /// </summary>
        protected int sapivolume = TtsSingleton.Instance.SapiVolume;
        protected int sapispeed = TtsSingleton.Instance.SapiSpeed;
        protected string normalSapiVoice = Settings.Default.NormalSapiVoice;
        protected string skippableSapiVoice = Settings.Default.SkippableSapiVoice;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TtsSettings() {
            // Runs after all field initializers, so it can overwrite the sample text chosen above.
            LoadDefaultSetting();
		}
        #endregion

        #region public Property(virtual)
        /// <summary>
        /// 通常読み上げ時に使用する声種のパス
        /// </summary>
        public virtual string VoicePath
        {
            get
            {
                // Computed on every read from NormalVoiceType, not from the cached voicePath
                // field. It returns an empty string when the voice type has no path.
                return this.GetVoicePath(this.NormalVoiceType);
            }
        }

        /// <summary>
        /// 通常読み上げ時に使用する声種のIndexを取得/設定します。
        /// </summary>
        public virtual int NormalVoiceTypeIndex {
			get { return (int)normalVoiceType; }
			// Undefined values are ignored silently, so for example setting 99 leaves the current
			// voice type unchanged. The typed NormalVoiceType setter does no such check.
			set { if (normalVoiceType != (VoiceTypes)value) { int i = value; if (Enum.IsDefined(typeof(VoiceTypes), i)) { normalVoiceType = (VoiceTypes)i; } } }
		}

        /// <summary>
        /// スキップ時に使用する声種のIndexを取得/設定します。
        /// </summary>
        public virtual int SkipVoiceTypeIndex {
			get { return (int)skipVoiceType; }
			// Same rule as NormalVoiceTypeIndex: only values defined in VoiceTypes are accepted.
			set { if (skipVoiceType != (VoiceTypes)value) { int i = value; if (Enum.IsDefined(typeof(VoiceTypes), i)) { skipVoiceType = (VoiceTypes)i; } } }
		}

        /// <summary>
        /// 通常読み上げ時に使用する声種を取得/設定します。
        /// </summary>
        public virtual VoiceTypes NormalVoiceType
        {
			get { return this.normalVoiceType; }
			set { this.normalVoiceType = value; }
		}

        /// <summary>
        /// スキップ時に使用する声種を取得/設定します。
        /// </summary>
        public virtual VoiceTypes SkipVoiceType {
			get { return this.skipVoiceType; }
			set { skipVoiceType = value; }
		}

        /// <summary>
        /// 「通常ページ番号」をスキップするかどうかを取得/設定します。
        /// </summary>
        public virtual bool IsPageNormal
        {
            // IsOutputSkippable returns this flag for "page-normal". The other skip flags below
            // map to their own skip names in the same way.
            get { return this.isPageNormal; }
            set { this.isPageNormal = value; }
        }

        /// <summary>
        /// 「+のページ番号」をスキップするかどうかを取得/設定します。
        /// </summary>
        public virtual bool IsPageFront
        {
            get { return this.isPageFront; }
            set { this.isPageFront = value; }
        }

        /// <summary>
        /// 「-のページ番号」をスキップするかどうかを取得/設定します。
        /// </summary>
        public virtual bool IsPageSpecial
        {
            get { return this.isPageSpecial; }
            set { this.isPageSpecial = value; }
        }

        /// <summary>
        /// 脚注参照をスキップするかどうかを取得/設定します。
        /// </summary>
        public virtual bool IsNoteref
        {
            get { return this.isNoteref; }
            set { this.isNoteref = value; }
        }

        /// <summary>
        /// 脚注をスキップするかどうかを取得/設定します。
        /// </summary>
        public virtual bool IsNote
        {
            get { return this.isNote; }
            set { this.isNote = value; }
        }

        /// <summary>
        /// 段落をスキップするかどうかを取得/設定します。
        /// </summary>
        public virtual bool IsProdnote
        {
            get { return this.isProdnote; }
            set { this.isProdnote = value; }
        }

        /// <summary>
        /// 補注をスキップするかどうかを取得/設定します。
        /// </summary>
        public virtual bool IsSidebar
        {
            get { return this.isSidebar; }
            set { this.isSidebar = value; }
        }

        /// <summary>
        /// 解説注ををスキップするかどうかを取得/設定します。
        /// </summary>
        public virtual bool IsAnnotation
        {
            get { return this.isAnnotation; }
            set { this.isAnnotation = value; }
        }

        /// <summary>
        /// 「行番号」をスキップするかどうか行番号を取得/設定します。
        /// </summary>
        public virtual bool IsLinenum
        {
            get { return this.isLinenum; }
            set { this.isLinenum = value; }
        }

        /// <summary>
        /// 辞書保存ディレクトリを取得/設定します。
        /// </summary>
        public virtual string DicPath
        {
            get { return this.dicPath; }
            set { this.dicPath = value; }
        }

        public virtual string OptionPath
        {
            // Recomputed on each read from the app-data folder and a resource path. ApplySettings
            // hands it to TtsSingleton.OptionPath.
            get { return Path.Combine(Settings.Default.AppDataPath, Resources.VoiceOptionPath); }
        }

        /// <summary>
        /// 読点休みを取得/設定する。(範囲：100-800)
        /// </summary>
        public virtual int CommaWait
        {
            get { return this.commaWait; }
            set
            {
                // A value outside 100–800 is dropped without error, so 900 keeps the previous
                // comma pause. Every range-checked setter below behaves the same way.
                if (100 <= value && 800 >= value)
                {
                    this.commaWait = value;
                }
            }
        }

        /// <summary>
        /// 句点休みを取得／設定する。(範囲：300-9990）
        /// </summary>
        public virtual int PeriodWait
        {
            get { return this.periodWait; }
            set
            {
                // Accepts 300–9990; ApplySettings passes this value on as the engine's EndPause.
                if (300 <= value && 9990 >= value)
                {
                    this.periodWait = value;
                }
            }
        }
  
        /// <summary>
        /// 見出しの前休みを取得／設定する。(範囲：0-9990）
        /// </summary>
        public virtual int HeadLineWait
        {
            get { return this.headLineWait; }
            set
            {
                // Zero is allowed here, unlike the comma and period pauses.
                if (0 <= value && 9990 >= value)
                {
                    this.headLineWait = value;
                }
            }
        }

        /// <summary>
        /// ページの前休みを取得／設定する。(範囲：0-9990）
        /// </summary>
        public virtual int SectionWait
        {
            get { return this.sectionWait; }
            set
            {
                if (0 <= value && 9990 >= value)
                {
                    this.sectionWait = value;
                }
            }
        }

        /// <summary>
        /// 短い休みを取得／設定する。(範囲：300-9990）
        /// </summary>
        public virtual int PauseShort
        {
            get { return this.pauseShort; }
            set
            {
                if (300 <= value && 9990 >= value)
                {
                    this.pauseShort = value;
                }
            }
        }

        /// <summary>
        /// 長い休みを取得／設定する。(範囲：300-9990）
        /// </summary>
        public virtual int PauseLong
        {
            get { return this.pauseLong; }
            set
            {
                if (300 <= value && 9990 >= value)
                {
                    this.pauseLong = value;
                }
            }
        }

        /// <summary>
        /// 音量を取得/設定する。(範囲：0-9)
        /// </summary>
        public virtual int Volume
        {
            get { return this.volume; }
            set
            {
                // Accepts 0–9 for the non-SAPI engine; SapiVolume uses its own 0–100 scale.
                if (0 <= value && 9 >= value)
                {
                    this.volume = value;
                }
            }
        }

        /// <summary>
        /// 速度を取得/設定する。(範囲：50-300)
        /// </summary>
        public virtual int Speed
        {
            get { return this.speed; }
            set
            {
                // Accepts 50–300; ApplySettings copies it to the engine only when the normal voice
                // loads.
                if (50 <= value && 300 >= value)
                {
                    this.speed = value;
                }
            }
        }

        /// <summary>
        /// 音量を取得/設定する。(範囲：0-100)
        /// </summary>
        public virtual int SapiVolume  
        {
            get { return this.sapivolume; }
            set
            {
                if (0 <= value && 100 >= value)
                {
                    this.sapivolume = value;
                }
            }
        }

        /// <summary>
        /// 速度を取得/設定する。(範囲：-10-10)
        /// </summary>
        public virtual int SapiSpeed  
        {
            get { return this.sapispeed; }
            set
            {
                // Negative values are valid here, so the range runs from -10 to 10.
                if (-10 <= value && 10 >= value)
                {
                    this.sapispeed = value;
                }
            }
        }

        /// <summary>
        /// 通常の音声を取得/設定する
        /// </summary>
        public virtual string NormalSapiVoice 
        {
            get { return this.normalSapiVoice; }
            set { this.normalSapiVoice = value; }
        }

        /// <summary>
        /// スキップできる音声を取得/設定する
        /// </summary>
        public virtual string SkippableSapiVoice 
        {
            get { return this.skippableSapiVoice; }
            set { this.skippableSapiVoice = value; }
        }

        /// <summary>
        /// 音声合成種別を取得する
        /// </summary>
        public virtual string[] SapiVoices 
        {
            // Read from the shared TTS instance on every access, not cached in this object.
            get { return TtsSingleton.Instance.SapiVoices; }
        }

        /// <summary>
        /// 読み上げるサンプルを取得/設定する
        /// </summary>
        public virtual string SampleText  
        {
            get { return this.sampleText; }
            set { this.sampleText = value; }
        }
        #endregion

        #region public Method
        /// <summary>
        /// 設定ファイルに設定を保存する
        /// </summary>
		public void SaveSettings() {      
            // Values are copied through the properties into Settings.Default, and voice types are
            // stored as their integer indexes.
            Settings.Default.NormalVoiceType = this.NormalVoiceTypeIndex;
			Settings.Default.SkipVoiceType = this.SkipVoiceTypeIndex;
			Settings.Default.DicPath = this.DicPath;
			Settings.Default.CommaWait = this.CommaWait;
			Settings.Default.PeriodWait = this.PeriodWait;
			Settings.Default.HeadLineWait = this.HeadLineWait;
			Settings.Default.SectionWait = this.SectionWait;
			Settings.Default.PauseShort = this.PauseShort;
			Settings.Default.PauseLong = this.PauseLong;
			Settings.Default.Volume = this.Volume;
			Settings.Default.Speed = this.Speed;

            Settings.Default.IsTtsPageNormal = this.IsPageNormal;
			Settings.Default.IsTtsPageFront = this.IsPageFront;
			Settings.Default.IsTtsPageSpecial = this.IsPageSpecial;
			Settings.Default.IsTtsNoteref = this.IsNoteref;
			Settings.Default.IsTtsNote = this.IsNote;
			Settings.Default.IsTtsProdnote = this.IsProdnote;
			Settings.Default.IsTtsSidebar = this.IsSidebar;
            Settings.Default.IsTtsAnnotation = this.IsAnnotation;
			Settings.Default.IsTtsLinenum = this.IsLinenum;

            Settings.Default.NormalSapiVoice = this.NormalSapiVoice;
            Settings.Default.SkippableSapiVoice = this.SkippableSapiVoice;

            // The sample text goes to the setting slot for the current input language. For any
            // language other than these three, it is not stored.
            if (Settings.Default.InputLanguage == (int)LanguageType.Japanese)
            {
                Settings.Default.SampleText = this.SampleText;
            }
            else if (Settings.Default.InputLanguage == (int)LanguageType.English)
            {
                Settings.Default.SampleText_En = this.SampleText;
            }
            else if (Settings.Default.InputLanguage == (int)LanguageType.Arabic)
            {
                Settings.Default.SampleText_Ar = this.SampleText;
            }

            // SAPI speed and volume are stored on the shared TTS instance rather than in
            // Settings.Default.
            TtsSingleton.Instance.SapiSpeed = sapispeed;
            TtsSingleton.Instance.SapiVolume = sapivolume;
        }

        /// <summary>
        /// 設定に従って、オプションファイルパス取得・辞書ファイル・声種の初期設定をする
        /// </summary>
        public bool ApplySettings() {
			// Holds the first failure only; later failures do not replace it. Every step still
			// runs, and the failure is thrown from the finally block at the end.
			Exception ex = null;

            try
            {
                // オプションを反映
                TtsSingleton.OptionPath = this.OptionPath;

                // 辞書のオプションを反映
                if (!string.IsNullOrEmpty(this.DicPath) && File.Exists(this.DicPath))
                {
                    TtsSingleton.DicPath = this.DicPath;
                }
                else
                {
                    TtsSingleton.DicPath = string.Empty;
                    if (!string.IsNullOrEmpty(this.DicPath))
                    {
                        ex = new FileNotFoundException();
                    }
                }
                // 声種のオプションを反映
                string normalVoicePath = this.GetVoicePath(this.NormalVoiceType);
                string skipVoicePath = this.GetVoicePath(this.SkipVoiceType);
                // When both voice type values are 7 or higher, Voice1 is loaded first, and a
                // failed load is recorded.
                if ((int)this.NormalVoiceType >= 7 && (int)this.SkipVoiceType >= 7 && !(TtsSingleton.Instance.ChangeVoice(this.GetVoicePath(VoiceTypes.Voice1))))
                {
                    if (ex == null)
                        ex = new Exception();
                }
                // The skip voice is loaded only when its path differs from the normal voice's,
                // which leaves the normal voice's ChangeVoice as the last call.
                if (normalVoicePath.CompareTo(skipVoicePath) != 0 && !(TtsSingleton.Instance.ChangeVoice(skipVoicePath)))
                {
                    if (ex == null)
                        ex = new Exception();
                }

                // Volume, speed and the two pauses are copied to the engine only when the normal
                // voice loads. Pause takes CommaWait and EndPause takes PeriodWait.
                if (!TtsSingleton.Instance.ChangeVoice(normalVoicePath))
                {
                    if (ex == null)
                        ex = new Exception();
                }
                else
                {
                    TtsSingleton.Instance.Volume = this.Volume;
                    TtsSingleton.Instance.Speed = this.Speed;
                    TtsSingleton.Instance.Pause = this.CommaWait;
                    TtsSingleton.Instance.EndPause = this.PeriodWait;
                }
            }
            finally
            {
                if (ex != null)
                {
                    throw ex;
                }
            }
            // On success the result is always true; failure is reported only by the thrown
            // exception, never by returning false.
            return true;
        }

        /// <summary>
        /// Maps num to a voice type, resolves Default from the skip settings, and switches the
        /// engine to that voice. The final type is written to the ref voice argument so the caller
        /// sees the choice. Returns false only when a non-SAPI voice has no path.
        /// </summary>
        public bool ChangeVoice(int num, bool isSkippable, string skipName, ref VoiceTypes voice, string sapiVoice = "") {
            bool result = false;
            Stopwatch swatch = new Stopwatch();
            swatch.Start();
            try
            {
                voice = (VoiceTypes)num;
                // In restricted mode Voice1 through Voice4 become Default, so they fall through to
                // the settings-based choice below.
                if (Settings.Default.RestrictedTtsFunction)
                {
                    if (voice == VoiceTypes.Voice1 || voice == VoiceTypes.Voice2 || voice == VoiceTypes.Voice3 || voice == VoiceTypes.Voice4)
                    {
                        voice = VoiceTypes.Default;
                    }

                }
                // Resolving Default: a skippable phrase whose category flag is on gets the skip
                // voice type and the skippable SAPI voice. A skippable phrase whose flag is off
                // gets Short. A non-skippable phrase gets the normal type and normal SAPI voice.
                // For example, isSkippable true with "note" and IsNote false gives Short.
                if (voice == VoiceTypes.Default)
                {
                    if (isSkippable)
                    {
                        if (this.IsOutputSkippable(skipName))
                        {
                            voice = this.skipVoiceType;
                            sapiVoice = this.skippableSapiVoice;
                        }
                        else
                        {
                            voice = VoiceTypes.Short;
                        }
                    }
                    else
                    {
                        voice = this.normalVoiceType;
                        sapiVoice = this.normalSapiVoice;
                    }
                }

                // The SAPI engine is used for Sapi, and in restricted mode also for Long and
                // Short. The result is set to true here without looking at ChangeVoice's return
                // value.
                if (voice == VoiceTypes.Sapi 
                    || (Settings.Default.RestrictedTtsFunction 
                    && (voice == VoiceTypes.Long || voice == VoiceTypes.Short)))
                {
                    TtsSingleton.IsUseSapiTts = true;
                    TtsSingleton.Instance.ChangeVoice(sapiVoice);
                    result = true;
                }
                else
                {
                    TtsSingleton.IsUseSapiTts = false;
                    // For the non-SAPI engine, the voice is reloaded only when its path differs
                    // from the cached one. The cache is updated only on a successful load, so a
                    // failed load is tried again on the next call.
                    string voicePath = this.GetVoicePath(voice);
                    if (!string.IsNullOrEmpty(voicePath))
                    {
                        if (!voicePath.Equals(this.voicePath))
                        {
                            if (TtsSingleton.Instance.ChangeVoice(voicePath))
                            {
                                this.voicePath = voicePath;
                            }
                        }
                        // Reported as true whenever a path exists, even if the load above did not
                        // succeed.
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }

                return result;
            }
            finally
            {
                swatch.Stop();
            }
        }

        /// <summary>
        /// スキップさせるページの最終フレーズのインデックスを返す。
        /// </summary>
        /// <param name="skipName">スキップ名(groupinfoのphrdivattrから取得</param>
        /// <returns></returns>
        public int GetSectionLastPhraseIndex(string[] skipName) {
			// Scans backward and returns the last index that is either empty (a general page, read
			// to the end) or a skippable category. For example, with {"", "note", "page-normal"},
			// IsPageNormal off and IsNote on, index 2 fails, and index 1 is returned.
			for (int i = skipName.Length-1; i >= 0; i--) {
				if (!string.IsNullOrEmpty(skipName[i])) {
					if (this.IsOutputSkippable(skipName[i])) {
						return i;
					}
				} else {
					// 一般ページは最後まで読み上げる。
					return i;
				}
			}
			// Reached only when every entry is non-empty and not skippable. An empty array gives
			// -1, and a null array throws NullReferenceException.
			return skipName.Length-1;
		}
        #endregion

        #region protected method
        /// <summary>
        /// スキップ対象のテキストかどうか
        /// </summary>
        protected bool IsOutputSkippable(string skipName) {
			// Matches are exact and case-sensitive. Null or unknown names fall through and return
			// false, so they are never treated as skippable.
			if ("page-normal".Equals(skipName)) {
				return this.IsPageNormal;
			} else if ("page-front".Equals(skipName)) {
				return this.IsPageFront;
			} else if ("page-special".Equals(skipName)) {
				return this.IsPageSpecial;
			} else if ("annotation".Equals(skipName)) {
				return this.IsAnnotation;
			} else if ("linenumber".Equals(skipName)) {
				return this.IsLinenum;
			} else if ("note".Equals(skipName)) {
				return this.IsNote;
			} else if ("noteref".Equals(skipName)) {
				return this.IsNoteref;
			} else if ("prodnote".Equals(skipName)) {
				return this.IsProdnote;
			} else if ("sidebar".Equals(skipName)) {
				return this.IsSidebar;
			}
			return false;
		}

        /// <summary>
        /// 声種のパスを取得
        /// </summary>
        protected string GetVoicePath(VoiceTypes voice) {
            // A non-empty relative path for the voice is resolved against the application's
            // startup folder; otherwise an empty string is returned.
            string voicePath = VoicePathAttribute.GetVoicePath(voice);
            if (!string.IsNullOrEmpty(voicePath))
            {
                return Path.Combine(System.Windows.Forms.Application.StartupPath, voicePath);
            }
            return String.Empty;
        }

        /// <summary>
        /// デフォルト値の設定
        /// </summary>
        private void LoadDefaultSetting() {
            // Only Japanese, English and Arabic are mapped. Any other language keeps the Japanese
            // sample text loaded by the field initializer.
            if (Settings.Default.InputLanguage == (int)LanguageType.Japanese)
            {
                this.SampleText = Settings.Default.SampleText;
            }
            else if (Settings.Default.InputLanguage == (int)LanguageType.English)
            {
                this.SampleText = Settings.Default.SampleText_En;
            }
            else if (Settings.Default.InputLanguage == (int)LanguageType.Arabic)
            {
                this.SampleText = Settings.Default.SampleText_Ar;
            }
        }
        #endregion

    }
}
