/*
 * Process-wide text-to-speech service that owns two engines, a Sommelier decoder and a SAPI
 * TtsDecoder, and hands audio synthesis to whichever one is currently active. Reading analysis
 * always goes through the Sommelier decoder, even when SAPI is active. A ReaderWriterLockSlim
 * guards the engines: getters and synthesis or analysis calls take the read lock, while setters
 * and voice or dictionary changes take the write lock. Text is first reduced by ReplaceCCS2BCS so
 * that multi-character text elements become single characters. Ruby-marked HTML is split into
 * parallel base and reading strings, and both are run through word-level reading analysis.
 * ConvertSpeechText then aligns the two and emits bracketed reading overrides wherever the kanji
 * reading and the ruby disagree, and IsFailedTTS records the most recent failure for callers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Text; // アプリケーション独自
using System.Windows.Controls.Primitives; // アプリケーション独自
using System; // アプリケーション独自

using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Commons;



using System.Text.RegularExpressions;



using System.Globalization;
using Velvevio.Utility;
using Velvevio.Utility.Audio;
using Velvevio.Utility.Audio.Decoder;
using System.IO;
using System.Threading;
using System.Linq;
using Velvevio.Renlevan.Authoring.Utility;
using System.Security.Cryptography;
using System.Windows.Documents;
using Microsoft.VisualBasic;



namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private. The constructor builds
    /// both decoders and makes the Sommelier one active. Dispose releases both decoders and sets
    /// their fields to null.
    /// </summary>
    public sealed class TtsSingleton
    {
        #region フィールド
        /// <summary>
        /// 音声合成用のワークメモリーのサイズ
        /// </summary>
        private const int WORK_SIZE = 10000000;

        /// <summary>
        /// TtsSingleton クラスの単一インスタンスを取得または設定します
        /// </summary>
        private static volatile TtsSingleton instance;

        /// <summary>
        /// SAPI TTSを使用する
        /// </summary>
        private static bool isUseSapiTts = false;

        /// <summary>
        /// 音声読み上げデコーダ
        /// </summary>
        private IAudioDecoder decoder;

        /// <summary>
        /// SS-Sommelier
        /// </summary>
        private SommelierDecoder sommelier;

        /// <summary>
        /// SAPI TTS
        /// </summary>
        private TtsDecoder sapi;

        /// <summary>
        /// Reader Writer Object
        /// </summary>
        private ReaderWriterLockSlim rwlock;

        /// <summary>
        /// ひらがな・カタカナ変換時のバッファ
        /// </summary>
        private StringBuilder convertBuilder;

        /// <summary>
        /// SAPI音声リスト
        /// </summary>
        private List<string> sapiVoiceList;

        /// <summary>
        /// ルビ情報
        /// </summary>
        private Regex regexRuby;

        /// <summary>
        /// ルビ情報（発音情報）
        /// </summary>
        private Regex regexRt;

        /// <summary>
        /// ルビ情報（閉じカッコ）
        /// </summary>
        private Regex regexRp;

        /// <summary>
        /// マークアップタグ
        /// </summary>
        private Regex regexTag;

        /// <summary>
        /// マークアップタグの間のスペース
        /// </summary>
        private Regex regexSpace;

        /// <summary>
        /// 括弧の中
        /// </summary>
        private Regex regexTts;

        /// <summary>
        /// 半角カタカナ
        /// </summary>
        private Regex regexNarrowKata;

        /// <summary>
        /// ひらがな
        /// </summary>
        private Regex regexHiragana;

        /// <summary>
        /// 読み解析・音声合成時のエラー有無
        /// </summary>
        public bool IsFailedTTS { get; private set; }

        /// <summary>
        /// 音声読み上げデコーダを取得します
        /// </summary>
        public IAudioDecoder Decoder
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // Returns the active engine: the Sommelier instance by default, or the SAPI
                    // instance after IsUseSapiTts is set to true.
                    return this.decoder;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// SS-Sommelier音声読み上げデコーダを取得します
        /// </summary>
        public IAudioDecoder SommelierDecoder
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // Always returns the Sommelier instance, whatever IsUseSapiTts says, so
                    // callers can still reach it while SAPI is active.
                    return this.sommelier;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
        }
                

        /// <summary>
        /// SAPI音声読み上げデコーダを取得します
        /// </summary>
        public IAudioDecoder SapiDecoder
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // Always returns the SAPI instance, independent of which decoder is active.
                    return this.sapi;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// 初期化状態を参照します
        /// </summary>
        public bool IsInit
        {
            get
            {
                // When the active decoder is not a SommelierDecoder (the SAPI case), this is true
                // without any check. Otherwise it reports the Sommelier decoder's own IsInit flag.
                return !(this.decoder is SommelierDecoder) || this.sommelier.IsInit;
            }
        }

        /// <summary>
        /// 音声解析の際、文字コードフォーマットを変換するかどうか
        /// </summary>
        public bool Pron
        {
            set
            {
                this.rwlock.EnterWriteLock();
                try
                {
                    // Applies only to the Sommelier decoder. The write lock waits for any
                    // TextToPron or OutputToAudioStream call holding the read lock to finish
                    // first.
                    this.sommelier.Pron = value;
                }
                finally
                {
                    this.rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 再生速度（100で標準速度）
        /// </summary>
        public int Speed
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // Sommelier speed only; SAPI keeps its own value in SapiSpeed.
                    // OutputToAudioStream divides end pauses by this value, so 100 leaves them
                    // unchanged.
                    return this.sommelier.Speed;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }

            set
            {
                this.rwlock.EnterWriteLock();
                try
                {
                    // Changing this also changes how OutputToAudioStream scales bunmatsuMsec. For
                    // example, 200 halves the end pause.
                    this.sommelier.Speed = value;
                }
                finally
                {
                    this.rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// SAPI再生速度
        /// </summary>
        public int SapiSpeed
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // Independent of Speed. Sommelier and SAPI settings are kept separately and
                    // survive switching IsUseSapiTts.
                    return this.sapi.Speed;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }

            set
            {
                this.rwlock.EnterWriteLock();
                try
                {
                    this.sapi.Speed = value;
                }
                finally
                {
                    this.rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 音量レベル
        /// </summary>
        public int Volume
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // Sommelier volume only; SapiVolume holds the SAPI level.
                    return this.sommelier.Volume;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }

            set
            {
                this.rwlock.EnterWriteLock();
                try
                {
                    this.sommelier.Volume = value;
                }
                finally
                {
                    this.rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// SAPI音量レベル
        /// </summary>
        public int SapiVolume
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // SAPI volume, stored separately from the Sommelier Volume.
                    return this.sapi.Volume;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }

            set
            {
                this.rwlock.EnterWriteLock();
                try
                {
                    this.sapi.Volume = value;
                }
                finally
                {
                    this.rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 区切り位置の無音挿入時間[ms]
        /// </summary>
        public int Pause
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // The decoder stores a pause level rather than milliseconds. This getter maps
                    // the level back to milliseconds.
                    int value = this.sommelier.Pause;

                    if (0 <= value)
                    {
                        // Levels 0 to 4 map to 100, 150, 200, 250 and 300 ms through 50*level+100.
                        // Higher levels use 100*level-100, so level 5 gives 400 and level 9 gives
                        // 800.
                        if (value <= 4)
                        {
                            return 50 * value + 100;
                        }
                        else
                        {
                            return 100 * value - 100;
                        }
                    }

                    // A negative level falls through to 400 ms.
                    return 400;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }

            set
            {
                this.rwlock.EnterWriteLock();
                try
                {
                    // Quantizes milliseconds into levels 0 to 9. Each range is centred on the
                    // value the getter returns for that level, so a get followed by a set keeps
                    // the level. For example, 320 ms lands in 275–349, stores 4 and reads back as
                    // 300. Anything under 125, including negatives, stores 0, and anything from
                    // 750 up stores 9.
                    if (value < 125)
                    {
                        this.sommelier.Pause = 0;
                    }
                    else if (125 <= value && value < 175)
                    {
                        this.sommelier.Pause = 1;
                    }
                    else if (175 <= value && value < 225)
                    {
                        this.sommelier.Pause = 2;
                    }
                    else if (225 <= value && value < 275)
                    {
                        this.sommelier.Pause = 3;
                    }
                    else if (275 <= value && value < 350)
                    {
                        this.sommelier.Pause = 4;
                    }
                    else if (350 <= value && value < 450)
                    {
                        this.sommelier.Pause = 5;
                    }
                    else if (450 <= value && value < 550)
                    {
                        this.sommelier.Pause = 6;
                    }
                    else if (550 <= value && value < 650)
                    {
                        this.sommelier.Pause = 7;
                    }
                    else if (650 <= value && value < 750)
                    {
                        this.sommelier.Pause = 8;
                    }
                    else if (750 <= value)
                    {
                        this.sommelier.Pause = 9;
                    }
                }
                finally
                {
                    this.rwlock.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// 全ての記号類の後に入れる無音の時間(改行音挿入無効の場合は30ms、日付後は50ms)
        /// </summary>
        public int EndPause
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // Unlike Pause, this value goes to and from the decoder unconverted.
                    return this.sommelier.EndPause;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }

            set
            {
                this.rwlock.EnterWriteLock();
                try
                {
                    this.sommelier.EndPause = value;
                }
                finally
                {
                    this.rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// SAPI音声リストを取得します
        /// </summary>
        public string[] SapiVoices
        {
            get
            {
                // The list is filled only by getVoiceArray in the constructor, so the array lists
                // the voices found at construction. A new array is returned on every call.
                return this.sapiVoiceList.ToArray();
            }
        }
        #endregion

        #region コンストラクタ & デストラクタ
        /// <summary>
        /// TtsSingleton クラスの新規インスタンスを初期化します。
        /// </summary>
        private TtsSingleton()
        {
            // Created first because every property accessor and most methods below enter this
            // lock.
            this.rwlock = new ReaderWriterLockSlim();

            this.convertBuilder = new StringBuilder();

            // Matches runs of half-width katakana, including the voiced and semi-voiced sound
            // marks. ConvertNarrowKatakana keeps only these runs.
            this.regexNarrowKata = new Regex("[｡-ﾟ]+", RegexOptions.IgnoreCase);
            // The lazy pattern matches one ruby element at a time, so Split on it yields the plain
            // text between ruby elements and Matches yields the elements themselves in the same
            // order.
            this.regexRuby = new Regex("<ruby.*?>.*?</ruby>", RegexOptions.IgnoreCase);
            this.regexRt = new Regex("<rt>.*?</rt>", RegexOptions.IgnoreCase);
            this.regexRp = new Regex("<rp>.*?</rp>", RegexOptions.IgnoreCase);
            // Removes any tag, one at a time. Lazy matching stops at the first closing angle
            // bracket.
            this.regexTag = new Regex("<.*?>", RegexOptions.IgnoreCase);
            // Used to drop whitespace between adjacent tags so it does not survive as text once
            // the tags are stripped.
            this.regexSpace = new Regex(">\\s+<", RegexOptions.IgnoreCase);
            // Matches each bracketed segment in TextToWordPron output. ConvertTtsText splits each
            // segment at its first comma.
            this.regexTts = new Regex("\\[.*?\\]", RegexOptions.IgnoreCase);
            // True only when the whole string is hiragana in the range from あ to ん. GetYomiText
            // uses it to decide when kana can be converted directly into a reading.
            this.regexHiragana = new Regex("^[あ-ん]+$", RegexOptions.IgnoreCase);

            this.sapiVoiceList = new List<string>();

            // The app-data path is used only for the default option file. Both default paths are
            // applied only when the static properties are still empty, so values assigned before
            // the first Instance access are kept.
            var path = CommonFunctions.GetAppDataPath();
            //原音声
            if (String.IsNullOrEmpty(TtsSingleton.VoicePath))
            {
                TtsSingleton.VoicePath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, @"VoiceData\Voice01\voice01.dax");
            }
            if (String.IsNullOrEmpty(TtsSingleton.OptionPath))
            {
                TtsSingleton.OptionPath = System.IO.Path.Combine(path, "option.txt");
            }

            // Stored in a SommelierDecoder-typed field. No voice is opened here; ChangeVoice is
            // what calls OpenVoice.
            this.sommelier = new SommelierMultiDecoder();

            this.sapi = new TtsDecoder();
            // The SAPI output format is fixed here. OutputToAudioStream passes no format arguments
            // to SAPI.
            this.sapi.setFormat(TtsDecoder.SpStreamFormat.SPSF_22kHz16BitMono);
            this.sapi.getVoiceArray(this.sapiVoiceList);
            // Needs at least one installed SAPI voice. With an empty list, this index throws and
            // construction fails.
            this.sapi.Voice = this.sapiVoiceList[0];

            // The Sommelier engine starts out active, which matches the static isUseSapiTts
            // default of false.
            this.decoder = this.sommelier;

            // Dispose(bool) reads this flag so that only the first call releases the decoders.
            this.disposed = false;

        }

        /// <summary>
        /// TtsSingleton クラスのインスタンスを破棄します
        /// </summary>
        ~TtsSingleton()
        {
            // Passes false, but Dispose(bool) does not read the flag, so the finalizer releases
            // the decoders exactly as Dispose() does.
            this.Dispose(false);
        }
        #endregion

        #region インスタンス化
        /// <summary>
        /// TtsSingleton クラスの単一インスタンスを取得します
        /// </summary>
        public static TtsSingleton Instance
        {
            get
            {
                // Reads the volatile field into a local once and constructs an instance only when
                // none exists yet. Storing the result back makes later calls return the same
                // object.
                TtsSingleton singletonObject = instance;
                if (singletonObject == null)
                {
                    singletonObject = new TtsSingleton();
                }

                instance = singletonObject;
                return instance;
            }
        }
        #endregion





        #region パブリックメソッド
        /// <summary>
        /// 音声ファイルのパスを参照します。
        /// </summary>
        public static string VoicePath { get; set; }

        /// <summary>
        /// 汎用辞書データのパスを参照します。
        /// </summary>
        public static string DicPath { get; set; }

        /// <summary>
        /// オプションファイルのパスを参照します。
        /// </summary>
        public static string OptionPath { get; set; }

        /// <summary>
        /// SAPI TTSを使用するかどうか
        /// </summary>
        public static bool IsUseSapiTts
        {
            get
            {
                return isUseSapiTts;
            }
            set
            {
                // Creates the instance if needed, then swaps only the active-decoder reference.
                // Both engine objects and their settings are kept, so switching back restores the
                // previous Sommelier or SAPI configuration.
                Instance.decoder = value == false ? (IAudioDecoder)Instance.sommelier : (IAudioDecoder)Instance.sapi;
                isUseSapiTts = value;
            }
        }

        /// <summary>
        /// オブジェクトを破棄します。
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Dispose(true) has already released the decoders, so the finalizer has no work left.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 使用する音声ファイルを変更する
        /// </summary>
        /// <param name="path">音声ファイルのパス</param>
        /// <returns>初期化信号</returns>
        public bool ChangeVoice(string path)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // With Sommelier active, path is a voice file. A missing file skips OpenVoice and
                // returns true; an existing file returns OpenVoice's result using WORK_SIZE and
                // the static DicPath and OptionPath.
                if (this.decoder is SommelierDecoder)
                {
                    if (File.Exists(path))
                    {
                        return this.sommelier.OpenVoice(WORK_SIZE, path, TtsSingleton.DicPath,  TtsSingleton.OptionPath);
                    }
                }
                else if(this.decoder is TtsDecoder && this.sapiVoiceList.Contains(path))
                {
                    this.sapi.Voice = path;
                }
                

                // Unknown SAPI names and missing voice files both end up here, so true does not
                // mean the voice changed.
                return true;
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 使用する汎用辞書を変更する
        /// </summary>
        /// <param name="path">汎用辞書のパス</param>
        /// <returns>初期化信号</returns>
        public bool ChangeUserDic(string path)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // Always targets the Sommelier decoder, even while SAPI is active. A missing file
                // returns true without calling the decoder.
                if (File.Exists(path))
                {
                    return this.sommelier.ChangeUserDic(path);
                }
                else
                {
                    return true;
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// テキストデータから音素データを取得する。
        /// </summary>
        /// <param name="text">テキストデータ</param>
        /// <param name="pron">発音データ</param>
        /// <returns>変換の返り値</returns>
        public int TextToPron(string text, StringBuilder pron)
        {
            this.rwlock.EnterReadLock();
            try
            {
                // Cleared on every call, so the flag reflects only this call.
                this.IsFailedTTS = false;

                // Flattens multi-character text elements before analysis. No mapping list is kept,
                // so the original sequences cannot be restored from pron.
                text = this.ReplaceCCS2BCS(text, null);

                // Always uses Sommelier, whatever IsUseSapiTts says. A nonzero result or an empty
                // pron skips the post-processing below and leaves pron as the engine wrote it.
                int result = this.sommelier.TextToPron(text, pron);

                // >を%に変換する
                if (result == 0 && 0 < pron.Length)
                {
                    // OutputToAudioStream turns % back into > when pron is true, so these two
                    // substitutions must stay paired.
                    string value = pron.ToString().Replace('>', '%');

                    //末尾に読点("．"，"？"など)がない場合は末尾のポーズが挿入されないため、
                    //末尾に読点の有無を判断し、無い場合は%の後の"．"，"？"を削除する
                    if (!this.sommelier.IsEndSentence(text, false))
                    {
                        // Drops trailing periods and question marks when the source text does not
                        // end a sentence. For example, a reading ending in "%." becomes one ending
                        // in "%".
                        value = Regex.Replace(value, "[.?]+$", string.Empty);
                    }

                    pron.Clear();
                    // Keeps only runs made of half-width katakana, an apostrophe with an optional
                    // digit, !, ?, a vertical bar with an optional digit, /, ., % or -. The runs
                    // are concatenated, and any other characters the engine produced are dropped.
                    foreach (Match match in new Regex("([ｦ-ﾟ]|'[0-9]?|!|\\?|\\|[0-9]?|/|\\.|%|\\-)+").Matches(value))
                    {
                        pron.Append(match.Value);
                    }
                }

                // A negative result counts as a failure only when the input had visible text.
                // Blank input that fails is not flagged.
                if (result < 0 && !string.IsNullOrWhiteSpace(text))
                {
                    this.IsFailedTTS = true;
                }

                return result;
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// テキストデータから読みデータを取得する。
        /// </summary>
        /// <param name="text">単語の表記データ</param>
        /// <param name="wordPron">単語の発音データ</param>
        /// <returns>変換の返り値</returns>
        public int TextToWordPron(string text, StringBuilder wordPron)
        {
            this.rwlock.EnterReadLock();
            try
            {
                // Same flattening as TextToPron. ConvertTtsText passes its output to regexTts and
                // splits each bracketed segment at its first comma into surface and reading.
                text = this.ReplaceCCS2BCS(text, null);

                return this.sommelier.TextToWordPron(text, wordPron);
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
        }

        public bool IsContainCCS(string src)
        {
            bool ret = false;

            // LengthInTextElements counts text elements, which can be fewer than UTF-16 chars.
            StringInfo info = new StringInfo(src);

            // True when at least one element spans more than one char, such as a surrogate pair or
            // a kana followed by a combining sound mark. An empty string gives 0 < 0, which is
            // false.
            if (info.LengthInTextElements < src.Length)
            {
                //全角文字や結合文字が含まれている
                ret = true;
            }

            return ret;
        }

        public string ReplaceBCS2CCS(string src, List<string[]> list)
        {
            string ret = string.Empty;

            // Reverses ReplaceCCS2BCS using the pairs it recorded. The list is consumed: each
            // match removes its head entry, so pairs must be in the order they were recorded.
            var e = StringInfo.GetTextElementEnumerator(src);

            e.Reset();
            while (e.MoveNext())
            {
                string element = e.GetTextElement();

                // Compares only against the head pair, on the first occurrence of its single
                // character. For example, with one pair for か plus a combining mark, "かか" restores
                // only the first か.
                if (0 < list.Count && element.Equals(list[0][1]))
                {
                    ret += list[0][0];
                    list.RemoveAt(0);
                }
                else
                {
                    ret += element;
                }
            }

            return ret;
        }

        public string ReplaceCCS2BCS(string src, List<string[]> list = null)
        {
            string ret = string.Empty;

            // Text with no multi-char elements is returned as the same string without walking it.
            if (this.IsContainCCS(src))
            {
                var e = StringInfo.GetTextElementEnumerator(src);

                e.Reset();

                while (e.MoveNext())
                {
                    string element = e.GetTextElement();

                    if (1 < element.Length)
                    {
                        // A two-char surrogate pair is one real character and passes through
                        // unchanged and unrecorded.
                        if (element.Length == 2 && char.IsSurrogatePair(element, 0))
                        {
                            //サロゲートペアの文字の場合は管理しない。
                            ret += element;
                        }
                        else
                        {
                            // Any other multi-char element is cut to its first char. A kana
                            // followed by a combining voiced mark becomes the bare kana.
                            string bcs = element[0].ToString();

                            if (null != list)
                            {
                                string[] replace = { element, bcs };
                                // Records the original sequence and its replacement in order, so
                                // ReplaceBCS2CCS can restore them.
                                list.Add(replace);
                            }

                            ret += bcs;
                        }
                    }
                    else
                    {
                        //全角文字、不可視文字、結合文字でない文字の場合
                        ret += element;
                    }
                }
            }
            else
            {
                ret = src;
            }

            return ret;
        }

        /// <summary>
        /// 音素列に沿った音声波形をオーディオストリームに出力する
        /// </summary>
        /// <param name="textToSpeak">テキストデータ</param>
        /// <param name="audioDestination">オーディオストリーム</param>
        public void OutputToAudioStream(string textToSpeak, bool pron,
            Stream audioDestination, int samplesPerSecond, int bitsPerSample,
            int channelCount, int optionMsec, int bunmatsuMsec)
        {
            rwlock.EnterReadLock();
            try
            {
                IsFailedTTS = false;

                // Null or empty text returns before synthesis, without writing to the stream and
                // without setting IsFailedTTS.
                if (textToSpeak == null || textToSpeak.Length <= 0)
                {
                    return;
                }

                long length = 0;
                if (this.decoder is SommelierDecoder)
                {
                    // []の場合、話速が反映されないため
                    if (0 < bunmatsuMsec)
                    {
                        // Stretches or shrinks the end pause by speech rate using integer math.
                        // For example, 300 ms at Speed 150 becomes 30000/150 = 200 ms. Speed must
                        // be nonzero on this path.
                        bunmatsuMsec = (bunmatsuMsec * 100) / this.sommelier.Speed;
                    }
                    // Converts milliseconds to a PCM byte count: rate × bytes per sample ×
                    // channels × ms / 1000. For example, 22050 Hz, 16-bit mono and 200 ms give
                    // 22050×2×1×200/1000 = 8820 bytes.
                    int option = (samplesPerSecond * (bitsPerSample / 8) * channelCount * optionMsec) / 1000;

                    int bunmatsu = (samplesPerSecond * (bitsPerSample / 8) * channelCount * bunmatsuMsec) / 1000;
                    if (pron)
                    {
                        // Restores the > marks that TextToPron turned into %, since the decoder
                        // reads pronunciation strings with >.
                        textToSpeak = textToSpeak.Replace('%', '>');

                        length = this.sommelier.PronToPcm16(textToSpeak, audioDestination, option, bunmatsu);
                    }
                    else
                    {
                        // The plain-text path passes only the option padding; the scaled bunmatsu
                        // value is unused here.
                        length = this.sommelier.TextToPcm16(textToSpeak, audioDestination, option);
                    }
                }
                else
                {
                    // SAPI gets only the text and stream. Sample rate, bit depth, channel count
                    // and both pause arguments are ignored, since the format was fixed in the
                    // constructor.
                    length = this.sapi.TextToPcm16(textToSpeak, audioDestination);
                }

                // A zero or negative byte count from either engine sets the flag and throws. The
                // finally block still releases the read lock.
                if (length <= 0)
                {
                    IsFailedTTS = true;
                    throw new Exception("failed to TTS");
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// カタカナを「ｶ」から「ｶﾞ」など半角カタカナに変換する
        /// </summary>
        /// <param name="pron">発音データ</param>
        /// <returns>変換した結果の半角カタカナ</returns>
        public string ConvertNarrowKatakana(string pron)
        {
            // Works in the shared convertBuilder field without taking rwlock, so calls must not
            // overlap. The result is a new string copied out at the end.
            this.convertBuilder.Clear();

            // Keeps only half-width katakana runs. Brackets, accent digits and other marks from
            // the engine output disappear, including the closing bracket ConvertTtsText leaves on
            // each reading.
            MatchCollection matches = this.regexNarrowKata.Matches(pron);
            foreach (Match match in matches)
            {
                if (!string.IsNullOrEmpty(match.Value))
                {
                    this.convertBuilder.Append(match.Value);
                }
            }

            // Rewrites the semi-voiced mark on the ka row to the voiced mark, so both spellings
            // compare equal.
            this.convertBuilder.Replace("ｶﾟ", "ｶﾞ").Replace("ｷﾟ", "ｷﾞ").Replace("ｸﾟ", "ｸﾞ").Replace("ｹﾟ", "ｹﾞ").Replace("ｺﾟ", "ｺﾞ");

            // Replaces the long-vowel mark with the vowel it extends. The a row becomes ｱ, the i
            // and e rows become ｲ, and the o row becomes ｳ. For example, ｹｰｷ becomes ｹｲｷ. A
            // reading written with the mark and one written with the vowel then become the same
            // string.
            this.convertBuilder.Replace("ｱｰ", "ｱｱ").Replace("ｲｰ", "ｲｲ").Replace("ｳｰ", "ｳｳ").Replace("ｴｰ", "ｴｲ").Replace("ｵｰ", "ｵｵ");
            this.convertBuilder.Replace("ｶｰ", "ｶｱ").Replace("ｻｰ", "ｻｱ").Replace("ﾀｰ", "ﾀｱ").Replace("ﾅｰ", "ﾅｱ").Replace("ﾊｰ", "ﾊｱ").Replace("ﾏｰ", "ﾏｱ").Replace("ﾔｰ", "ﾔｱ").Replace("ﾗｰ", "ﾗｱ").Replace("ﾜｰ", "ﾜｱ");
            // Voiced forms need their own rules, because the voiced mark sits between the kana and
            // the long-vowel mark, so the unvoiced patterns never match them.
            this.convertBuilder.Replace("ｶﾞｰ", "ｶﾞｱ").Replace("ｻﾞｰ", "ｻﾞｱ").Replace("ﾀﾞｰ", "ﾀﾞｱ").Replace("ﾊﾞｰ", "ﾊﾞｱ").Replace("ﾊﾟｰ", "ﾊﾟｱ");

            this.convertBuilder.Replace("ｷｰ", "ｷｲ").Replace("ｼｰ", "ｼｲ").Replace("ﾁｰ", "ﾁｲ").Replace("ﾆｰ", "ﾆｲ").Replace("ﾋｰ", "ﾋｲ").Replace("ﾐｰ", "ﾐｲ").Replace("ﾘｰ", "ﾘｲ");
            this.convertBuilder.Replace("ｷﾞｰ", "ｷﾞｲ").Replace("ｼﾞｰ", "ｼﾞｲ").Replace("ﾋﾞｰ", "ﾋﾞｲ").Replace("ﾋﾟｰ", "ﾋﾟｲ");

            this.convertBuilder.Replace("ｹｰ", "ｹｲ").Replace("ｾｰ", "ｾｲ").Replace("ﾃｰ", "ﾃｲ").Replace("ﾈｰ", "ﾈｲ").Replace("ﾍｰ", "ﾍｲ").Replace("ﾒｰ", "ﾒｲ").Replace("ﾚｰ", "ﾚｲ");
            this.convertBuilder.Replace("ｹﾞｰ", "ｹﾞｲ").Replace("ｾﾞｰ", "ｾﾞｲ").Replace("ﾃﾞｰ", "ﾃﾞｲ").Replace("ﾍﾞｰ", "ﾍﾞｲ").Replace("ﾍﾟｰ", "ﾍﾟｲ");

            this.convertBuilder.Replace("ｺｰ", "ｺｳ").Replace("ｿｰ", "ｿｳ").Replace("ﾄｰ", "ﾄｳ").Replace("ﾉｰ", "ﾉｳ").Replace("ﾎｰ", "ﾎｳ").Replace("ﾓｰ", "ﾓｳ").Replace("ﾛｰ", "ﾛｳ");
            this.convertBuilder.Replace("ｺﾞｰ", "ｺﾞｳ").Replace("ｿﾞｰ", "ｿﾞｳ").Replace("ﾄﾞｰ", "ﾄﾞｳ").Replace("ﾎﾞｰ", "ﾎﾞｳ").Replace("ﾎﾟｰ", "ﾎﾟｳ");

            // Any long-vowel mark no rule above handled becomes ｳ. For example, ｸｰ becomes ｸｳ, and
            // so does any mark after a kana not listed above.
            this.convertBuilder.Replace("ｰ", "ｳ");

            return this.convertBuilder.ToString();
        }

        /// <summary>
        /// テキストを変換する
        /// </summary>
        public string ConvertOriginalText(string text, bool isRuby)
        {
            // Text without a ruby element is returned as given, tags included. Otherwise each ruby
            // element is replaced by its reading (isRuby) or by its base characters, and the
            // result is tag-stripped, entity-decoded and widened.
            if (this.regexRuby.IsMatch(text))
            {
                string[] values;

                if (isRuby)
                {
                    values = this.ConvertRubyText(text, null);
                    return string.Join(string.Empty, values);
                }
                else
                {
                    values = this.ConvertBaseText(text);
                    return string.Join(string.Empty, values);
                }
            }

            return text;
        }

        /// <summary>
        /// 音声合成用のテキストを変換する
        /// </summary>
        public string ConvertSpeechText(string speechText)
        {
            this.IsFailedTTS = false;

            string value = string.Empty;

            // Removes whitespace between adjacent tags so it cannot survive as text once tags are
            // stripped.
            string text = this.regexSpace.Replace(speechText, "><");
            // Lenticular brackets in the input become parentheses, because the output below uses
            // lenticular brackets to mark reading overrides.
            text = text.Replace('【', '(').Replace('】', ')');

            if (this.regexRuby.IsMatch(text))
            {
                StringBuilder org = new StringBuilder();
                StringBuilder tts = new StringBuilder();

                // Runs of full-width spaces collapse to one.
                text = Regex.Replace(text, @"　+", @"　");
                // Both arrays come from the same walk over Split and Matches, so index k refers to
                // the same segment in each. Plain segments hold identical text, and ruby segments
                // hold base characters in one array and the reading in the other.
                string[] basetext = this.ConvertBaseText(text);
                string[] rubytext = this.ConvertRubyText(text, null);

                List<string[]> baseList = this.ConvertTtsText(string.Join(string.Empty, basetext));
                List<string[]> rubyList = this.ConvertTtsText(string.Join(string.Empty, rubytext));

                // When analysis of the ruby text yields nothing, it is retried with each rt
                // reading prefixed by an ideographic comma. A second empty result flags the
                // failure and throws.
                if (rubyList.Count <= 0)
                {
                    rubytext = this.ConvertRubyText(text, "、");
                    rubyList = this.ConvertTtsText(string.Join(string.Empty, rubytext));

                    if (rubyList.Count <= 0)
                    {
                        this.IsFailedTTS = true;
                        throw new Exception("failed to TTS");
                    }
                }

                // Concatenates readings from both analyses. If they match exactly, the kanji
                // already read as the ruby says and no override is needed.
                string basesource = string.Join(string.Empty, Array.ConvertAll<string[], string>(baseList.ToArray(), value1 => value1[1]));
                string rubysource = string.Join(string.Empty, Array.ConvertAll<string[], string>(rubyList.ToArray(), value1 => value1[1]));

                if (basesource.Equals(rubysource))
                {
                    // The output is the analysed base surfaces joined, which is the base text as
                    // the engine segmented it.
                    value = string.Join(string.Empty, Array.ConvertAll<string[], string>(baseList.ToArray(), value1 => value1[0]));
                }
                else
                {
                    // Each pass rebuilds the whole text. A segment that is identical in both
                    // arrays is copied, and so is one whose base reading is equivalent to its
                    // ruby. Any other segment is replaced by the ruby: org gets "【;ruby】" and tts
                    // gets "【ruby;ruby】". There are at most as many passes as segments.
                    for (int i = 0; i < basetext.Length && i < rubytext.Length; i++)//ルビ毎
                    {
                        for (int base_j = 0; base_j < basetext.Length && base_j < rubytext.Length; base_j++)//文字毎
                        {
                            if (!basetext[base_j].Equals(rubytext[base_j]))
                            {
                                string basetmp = this.GetYomiText(basetext, base_j, baseList);
                                string ruby1tmp = this.GetYomiText(rubytext, base_j, rubyList);

                                if (this.IsBaseText(basetmp, ruby1tmp))
                                {
                                    org.Append(basetext[base_j]);
                                    tts.Append(basetext[base_j]);
                                }
                                else
                                {
                                    org.Append("【;" + rubytext[base_j] + "】");
                                    tts.Append("【" + rubytext[base_j] + ";" + rubytext[base_j] + "】");
                                }
                            }
                            else
                            {
                                org.Append(basetext[base_j]);
                                tts.Append(basetext[base_j]);
                            }
                        }

                        // Set before the check, so after the last pass value holds that pass's org
                        // text even if no pass matched.
                        value = org.ToString();
                        // Re-analyses the override text. Once its full reading is equivalent to
                        // the ruby reading the pass is accepted; otherwise both builders are
                        // cleared and another pass runs.
                        baseList = this.ConvertTtsText(tts.ToString());
                        basesource = string.Join(string.Empty, Array.ConvertAll<string[], string>(baseList.ToArray(), value1 => value1[1]));
                        if (this.IsBaseText(basesource, rubysource))
                        {
                            break;
                        }
                        else
                        {
                            org.Clear();
                            tts.Clear();
                        }
                    }
                }
            }
            else if (this.regexTag.IsMatch(text))
            {
                // No ruby but some tags: the tags are stripped and the text is used as is.
                value = this.regexTag.Replace(text, string.Empty);
            }
            else
            {
                value = text;
            }

            // Entity decoding happens last, for all three branches.
            return System.Web.HttpUtility.HtmlDecode(value);
        }

        /// <summary>
        /// 漢字と読みの文字列が等価かを判断する
        /// </summary>
        private bool IsBaseText(string basetext, string rubytext)
        {
            if (basetext.Equals(rubytext))
            {
                return true;
            }

            // Also treats ﾊ and ﾜ as equal everywhere in both strings, so a は read as わ does not
            // force an override. For example, ｺﾝﾆﾁﾊ matches ｺﾝﾆﾁﾜ.
            if (basetext.Replace('ﾊ', 'ﾜ').Equals(rubytext.Replace('ﾊ', 'ﾜ')))
            {
                return true;
            }

            return false;
        }

        private string GetYomiText(string[] texts, int index, List<string[]> list)
        {
            if (0 == list.Count)
            {
                return string.Empty;
            }

            // Finds the reading of segment texts[index] from list, the [surface, reading] pairs
            // from analysing the joined texts. The empty string means no reading was found.
            string source = string.Join(string.Empty, texts);

            int textidx = 0;
            int textlen = texts[index].Length;

            // textidx becomes the char offset of the segment in source, and textlen its length.
            for (int i = 0; i < index; i++)
            {
                textidx += texts[i].Length;
            }

            int ergidx = 0;
            int erglen = 0;
            int offset = 0;
            for (int i = 0; i < list.Count; i++)
            {
                // Surfaces are searched in order from just after the previous match. A missing
                // surface, or one starting beyond the segment's end, ends the search with no
                // reading.
                int ergelementidx = source.IndexOf(list[i][0], offset);
                if (ergelementidx < 0 || textidx + textlen < ergelementidx)
                {
                    return string.Empty;
                }

                // ergidx is the word covering the segment's first char, and erglen the word
                // covering its last char, where the loop stops. ergidx stays 0 if no word covers
                // the first char.
                if (ergelementidx <= textidx && textidx < ergelementidx + list[i][0].Length)
                {
                    ergidx = i;
                }
                if (ergelementidx <= textidx + textlen - 1 && textidx + textlen - 1 < ergelementidx + list[i][0].Length)
                {
                    erglen = i;
                    break;
                }
                offset = ergelementidx + list[i][0].Length;
            }

            StringBuilder builder = new StringBuilder();

            // Joins the readings of every word overlapping the segment. These readings may be
            // wider than the segment itself, which the branches below trim.
            for (int i = ergidx; i <= erglen; i++)
            {
                builder.Append(list[i][1]);
            }

            if (0 < builder.Length)
            {
                // Microsoft.VisualBasic StrConv's kana conversions need a Japanese locale ID.
                int tts = new CultureInfo("ja-JP", true).LCID;

                if (this.regexHiragana.IsMatch(texts[index]))
                {
                    string wholeYomi = builder.ToString();
                    // An all-hiragana segment is converted to half-width katakana, the same form
                    // the readings take, so it can be located inside the combined reading.
                    string textYomi = Strings.StrConv(Strings.StrConv(texts[index], VbStrConv.Katakana, tts), VbStrConv.Narrow, tts);

                    //テキストの読みを開始する位置を選定する
                    List<int[]> indexList = new List<int[]>();
                    int startIndex = 0;
                    while (true)
                    {
                        // Each position of the segment's first reading char in the combined
                        // reading becomes a candidate start.
                        int tmpIndex = wholeYomi.IndexOf(textYomi[0], startIndex);

                        if (tmpIndex < 0)
                        {
                            break;
                        }

                        indexList.Add(new int[] { tmpIndex, 0 });
                        startIndex = tmpIndex + 1;
                    }

                    //候補の一致数をカウントする
                    int relevant = 0;
                    for (int i = 0; i < indexList.Count; i++)
                    {
                        int[] tmpData = indexList[i];
                        // Counts position-by-position matches from each candidate, clipped at the
                        // end of the combined reading.
                        for (int j = 0; j < textYomi.Length && j < wholeYomi.Length - tmpData[0]; j++)
                        {
                            if (textYomi[j] == wholeYomi[tmpData[0] + j])
                            {
                                tmpData[1]++;
                            }
                        }

                        // A strict comparison, so the earliest candidate wins ties.
                        if (indexList[relevant][1] < tmpData[1])
                        {
                            relevant = i;
                        }
                    }

                    // Returns a slice as long as the segment's own reading. If no candidate
                    // exists, or the best one runs past the end, execution falls through and the
                    // whole combined reading is returned.
                    if (relevant < indexList.Count && indexList[relevant][0] + textYomi.Length <= wholeYomi.Length)
                    {
                        return wholeYomi.Substring(indexList[relevant][0], textYomi.Length);
                    }
                }
                else
                {
                    StringBuilder wholeText = new StringBuilder();
                    for (int i = ergidx; i <= erglen; i++)
                    {
                        wholeText.Append(list[i][0]);
                    }

                    // For a segment with kanji, locates it within the surfaces of the covering
                    // words. For example, 食 inside 食べる with reading ﾀﾍﾞﾙ gives index 0.
                    int tmpIndex = wholeText.ToString().IndexOf(texts[index]);

                    // Hiragana before the segment inside the same word is converted and removed
                    // from the front of the reading. Only a positive index triggers this.
                    if (0 < tmpIndex)
                    {
                        string frontText = wholeText.ToString().Substring(0, tmpIndex);

                        if (this.regexHiragana.IsMatch(frontText))
                        {
                            string frontYomi = Strings.StrConv(Strings.StrConv(frontText, VbStrConv.Katakana, tts), VbStrConv.Narrow, tts);
                            builder.Remove(0, frontYomi.Length);
                        }
                    }

                    if (0 <= tmpIndex && tmpIndex + texts[index].Length < wholeText.Length)
                    {
                        string latterText = wholeText.ToString().Substring(tmpIndex + texts[index].Length);

                        if (this.regexHiragana.IsMatch(latterText))
                        {
                            string latterYomi = Strings.StrConv(Strings.StrConv(latterText, VbStrConv.Katakana, tts), VbStrConv.Narrow, tts);
                            // Hiragana after the segment is removed from the end. In the example
                            // above, べる becomes ﾍﾞﾙ, three chars, so ﾀﾍﾞﾙ is trimmed to ﾀ.
                            builder.Remove(builder.Length - latterYomi.Length, latterYomi.Length);
                        }
                    }
                }

                return builder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 音声解析を行う為にテキストを変換してリストにする
        /// </summary>
        private List<string[]> ConvertTtsText(string text)
        {
            List<string[]> list = new List<string[]>();

            StringBuilder tts = new StringBuilder();
            // Calls TextToWordPron, which takes its own read lock. Its return code is ignored, and
            // empty output yields an empty list.
            this.TextToWordPron(text, tts);

            if (0 < tts.Length)
            {
                foreach (Match match in this.regexTts.Matches(tts.ToString()))
                {
                    // Splits each bracketed segment at its first comma. Segments without a comma
                    // are skipped.
                    int colonIndex = match.Value.IndexOf(",");
                    if (0 <= colonIndex)
                    {
                        // The surface loses its opening bracket. The reading keeps the closing
                        // bracket until ConvertNarrowKatakana drops it.
                        string basestr = match.Value.Substring(0, colonIndex).Replace("[", string.Empty);
                        string ergstr = this.ConvertNarrowKatakana(match.Value.Substring(colonIndex + 1));

                        // Segments with an empty surface are not added, so every entry has a
                        // non-empty surface for GetYomiText to search for.
                        if (!string.IsNullOrEmpty(basestr))
                        {
                            list.Add(new string[] { basestr, ergstr });
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 通常の文字として返す
        /// </summary>
        private string[] ConvertBaseText(string text)
        {
            int tts = new CultureInfo("ja-JP", true).LCID;

            var list = new List<string>();

            // Only the base side is flattened by ReplaceCCS2BCS. ConvertRubyText works on the text
            // unchanged.
            text = this.ReplaceCCS2BCS(text, null);

            // With n ruby elements, Split yields n+1 plain pieces. Each is tag-stripped,
            // entity-decoded and widened.
            string[] basetexts = Array.ConvertAll<string, string>(this.regexRuby.Split(text), value => Strings.StrConv(System.Web.HttpUtility.HtmlDecode(this.regexTag.Replace(value, string.Empty)), VbStrConv.Wide, tts));
            MatchCollection rubytexts = this.regexRuby.Matches(text);

            // Interleaves plain piece i with ruby element i, preserving document order. Empty
            // plain pieces, such as one before a leading ruby element, are skipped.
            for (int i = 0; i < basetexts.Length || i < rubytexts.Count; i++)
            {
                if (i < basetexts.Length && !string.IsNullOrEmpty(basetexts[i]))
                {
                    list.Add(Strings.StrConv(basetexts[i], VbStrConv.Wide, tts));
                }

                if (i < rubytexts.Count)
                {
                    // Removes rt and rp elements along with their contents, then any remaining
                    // tags. This leaves only the base characters: a ruby element holding 漢字 with
                    // an rt of かんじ yields 漢字.
                    string tmpExpText = this.regexTag.Replace(this.regexRp.Replace(this.regexRt.Replace(rubytexts[i].Value, string.Empty), string.Empty), string.Empty);
                    tmpExpText = System.Web.HttpUtility.HtmlDecode(tmpExpText);
                    list.Add(Strings.StrConv(tmpExpText, VbStrConv.Wide, tts));
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// ルビとして返す
        /// </summary>
        private string[] ConvertRubyText(string text, string rubySuffix)
        {
            int tts = new CultureInfo("ja-JP", true).LCID;

            var list = new List<string>();

            // Same split as ConvertBaseText, so plain pieces match one for one and the arrays
            // align by index.
            string[] basetexts = Array.ConvertAll<string, string>(this.regexRuby.Split(text), value => Strings.StrConv(System.Web.HttpUtility.HtmlDecode(this.regexTag.Replace(value, string.Empty)), VbStrConv.Wide, tts));
            MatchCollection baseMc = this.regexRuby.Matches(text);

            for (int i = 0; i < basetexts.Length || i < baseMc.Count; i++)
            {
                if (i < basetexts.Length && !string.IsNullOrEmpty(basetexts[i]))
                {
                    list.Add(Strings.StrConv(basetexts[i], VbStrConv.Wide, tts));
                }

                if (i < baseMc.Count)
                {
                    MatchCollection rtMc = this.regexRt.Matches(baseMc[i].Value);

                    string tmpRubyText = string.Empty;

                    // A ruby element without rt contributes its own text, so that segment is
                    // identical in the base and ruby arrays.
                    if (0 == rtMc.Count)
                    {
                        tmpRubyText = this.regexTag.Replace(baseMc[i].Value, string.Empty);
                        tmpRubyText = System.Web.HttpUtility.HtmlDecode(tmpRubyText);

                        list.Add(Strings.StrConv(tmpRubyText, VbStrConv.Wide, tts));
                    }
                    else
                    {
                        // Several rt readings in one element are concatenated. An element with 漢
                        // read かん and 字 read じ yields かんじ.
                        for (int j = 0; j < rtMc.Count; j++)
                        {
                            tmpRubyText += this.regexTag.Replace(rtMc[j].Value, string.Empty);
                        }
                        tmpRubyText = System.Web.HttpUtility.HtmlDecode(tmpRubyText);

                        string tmp = Strings.StrConv(tmpRubyText, VbStrConv.Wide, tts);
                        // The prefix is added only to elements that have rt readings.
                        if (!string.IsNullOrEmpty(rubySuffix))
                        {
                            tmp = rubySuffix + tmp;
                        }
                        list.Add(tmp);
                    }
                }
            }

            return list.ToArray();
        }
        #endregion

        /// <summary>
        /// Starts false in the constructor and becomes true on the first Dispose call.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// オブジェクトを破棄します。
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Locks on the instance so concurrent Dispose calls run one after another; the flag
            // check makes every call after the first a no-op.
            lock (this)
            {
                if (this.disposed)
                {
                    return;
                }

                this.disposed = true;

                // Each decoder is disposed through IAudioDecoder and its field set to null, so
                // members that use it afterwards find no decoder.
                if (this.sommelier != null)
                {

                    ((IAudioDecoder)this.sommelier).Dispose();
                    this.sommelier = null;
                }

                if (this.sapi != null)
                {
                    ((IAudioDecoder)this.sapi).Dispose();
                    this.sapi = null;
                }

            }
        }
    }
}
