/*
 * Plays synthesized speech text and ranges of audio files through one shared SndPlayer, and
 * reports peak levels and completion to subscribers. The single instance is created on first
 * access to Instance. Its constructor fetches decoders from TtsSingleton and RecordSoundSingleton,
 * so both of those are instantiated at that point too. Play rewrites the text according to its
 * pause or SAPI markers before handing it to the player, while PlayAudio passes a path and a
 * millisecond range. Both paths register OnSoundPlayCompleted, which closes the player's audio
 * file before raising SoundPlayCompletedEvent.
 */
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Utility.Audio;
using Velvevio.Utility.Audio.Decoder;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// 再生を行うシングルトンクラス
    /// </summary>
    public sealed class PlaySoundSingleton : IDisposable
    {
        /// <summary>
        /// 再生状態
        /// </summary>
        public enum PLAY_STATUS
        {
            /// <summary>0:フレーズ再生</summary>
            PhrasePlay = 0,

            /// <summary>1:連続再生</summary>
            SequentialPlay = 1,

            /// <summary>2:範囲再生</summary>
            RangePlay = 2,

            /// <summary>3:停止</summary>
            Stop = 3,

            /// <summary>4:再同期再生</summary>
            ReSyncPlay = 4,
        }

        /// <summary>
        /// インスタンス
        /// </summary>
        private static volatile PlaySoundSingleton instance;

        /// <summary>
        /// 再生を行うインスタンス
        /// </summary>
        private SndPlayer sndPlayer;

        /// <summary>
        /// 再生状態を表す
        /// </summary>
        private PLAY_STATUS playStatus = PLAY_STATUS.Stop;

        /// <summary>
        /// リードライトロック
        /// </summary>
        private ReaderWriterLockSlim rwlock;

        /// <summary>
        /// 自動再生状態を保持
        /// </summary>
        private bool isAutoPlay = false;

        /// <summary>
        /// 再生ロック
        /// </summary>
        private bool isPlayLock = false;

        /// <summary>
        /// disposeのチェック用フラグ
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~PlaySoundSingleton()
        {
            // The finalizer runs the same release of sndPlayer as an explicit Dispose().
            Dispose(false);
        }

        /// <summary>
        /// SAPIのフォーマット
        /// </summary>
        public static string SAPI_FORMAT = "###sapi###";

        /// <summary>
        /// ポーズのフォーマット
        /// </summary>
        public static string PAUSE_FORMAT = "###pause:{0}###{1}";

        /// <summary>
        /// SAPIのポーズフォーマット
        /// </summary>
        public static string PAUSE_SAPI_FORMAT = "<silence msec=\"{0}\"/>";

        /// <summary>
        /// ポーズの正規表現
        /// </summary>
        public static string PAUSE_REGEX = "^###pause:[0-9]+###";

        /// <summary>
        /// SAPIポーズの正規表現
        /// </summary>
        public static string PAUSE_SAPI_REGEX = "<silence msec=\"[0-9]+\"/>";

        #region イベント

        /// <summary>
        /// ピークレベル受信用のイベントハンドラ
        /// </summary>
        public event PeakCallBack PeakLevelChangedEvent;

        /// <summary>
        /// 再生終了時のイベントハンドラ
        /// </summary>
        public event EndCallBack SoundPlayCompletedEvent;

        #endregion

        #region プロパティ

        /// <summary>
        /// シングルトンインスタンスプロパティ
        /// </summary>
        public static PlaySoundSingleton Instance
        {
            get
            {
                // Created lazily on the first read and reused by every later caller.
                instance = instance ?? new PlaySoundSingleton();

                return instance;
            }
        }

        /// <summary>
        /// 再生スピードプロパティ
        /// </summary>
        public int PlaySpeed
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    return this.sndPlayer.PlaySpeed;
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
                    // Speed changes take the write lock, so they never overlap a getter or a
                    // playback start holding the read lock.
                    this.sndPlayer.PlaySpeed = value;
                }
                finally
                {
                    this.rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 音量プロパティ
        /// </summary>
        public int MasterVolume
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // The player's volume is divided by 3276 with integer truncation: a raw 32760
                    // reads back as 10, and 32000 reads back as 9.
                    return (int)(this.sndPlayer.GetMasterVolume() / 3276);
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
                    // The value is cast to uint before multiplying, so 10 is stored as 32760 and
                    // reads back as 10.
                    this.sndPlayer.SetMasterVolume((uint)value * 3276);
                }
                finally
                {
                    this.rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 再生状態プロパティ
        /// </summary>
        public bool IsPlayed
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // Reports false once Dispose has cleared sndPlayer.
                    return (this.sndPlayer != null) ? this.sndPlayer.IsPlayed : false;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// プレイステータスプロパティ
        /// </summary>
        public PLAY_STATUS PlayStatus
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    return playStatus;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
            set
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // PlayStatus is only stored here; Play, PlayAudio and Stop neither read it nor
                    // change it.
                    playStatus = value;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// 再生ロックプロパティ
        /// </summary>
        public bool IsPlayLock
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    return isPlayLock;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
            set
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // While this is true, Play and PlayAudio return at once without touching the
                    // player.
                    this.isPlayLock = value;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// 自動再生状態プロパティ
        /// </summary>
        public bool IsAutoPlay
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    return isAutoPlay;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
            set
            {
                this.rwlock.EnterReadLock();
                try
                {
                    this.isAutoPlay = value;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
        }
        #endregion

        #region privateメソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        private PlaySoundSingleton()
        {
            // The lock must exist before any property is used, since every accessor enters it.
            rwlock = new ReaderWriterLockSlim();

            IAudioDecoder sommelierDecoder = TtsSingleton.Instance.SommelierDecoder;
            IAudioDecoder sapiDecoder = TtsSingleton.Instance.SapiDecoder;
            IAudioDecoder wavDecoder = RecordSoundSingleton.Instance.Decoder;
            sndPlayer = new SndPlayer();
            // Decoders are registered in SAPI, Sommelier, WAV order. The WAV decoder is the object
            // RecordSoundSingleton keeps as its own, so both singletons share it.
            sndPlayer.AddDecoder(sapiDecoder);
            sndPlayer.AddDecoder(sommelierDecoder);
            sndPlayer.AddDecoder(wavDecoder);

            // Peak levels from the player reach subscribers through OnPeakLevelChanged, and
            // PeakIntervalTime is set before any playback can start.
            sndPlayer.SetPeakEvent(OnPeakLevelChanged);
            sndPlayer.PeakIntervalTime = 50;
            this.disposed = false;
        }

        #endregion

        #region publicメソッド

        /// <summary>
        /// SAPI用にポーズを変換する
        /// </summary>
        /// <param name="text">テキストデータ</param>
        /// <param name="connmaWait">連続ポーズ時間（秒）</param>
        public static string ChangePronTextToSAPIPron(string text, int connmaWait)
        {
            // 連続する下線が1つの場合は無視する（001_005等に反応する為）
            MatchCollection colpause = Regex.Matches(text, "(_)+");
            // The pattern matches every run of one or more underscores, a single one included.
            // Each run becomes a silence tag lasting connmaWait times its length: with connmaWait
            // 200, "a__b" becomes a<silence msec="400"/>b.
            if (colpause.Count != 0)
            {
                // 連続する下線を変換する
                StringBuilder sb = new StringBuilder(text);
                // Working from the last match backwards keeps the stored Index of earlier matches
                // valid, even though each tag is longer than the run it replaces.
                for (int i = colpause.Count - 1; 0 <= i; i--)
                {
                    sb.Replace(
                        colpause[i].Groups[0].Value,
                        string.Format(
                            PAUSE_SAPI_FORMAT,
                            connmaWait * colpause[i].Value.Length),
                        colpause[i].Groups[0].Index,
                        colpause[i].Groups[0].Length);
                }
                text = sb.ToString();
            }
            return text;
        }

        /// <summary>
        /// 再生する
        /// ※ 再生完了時にPeakLevelを戻さないと、タイムアウトが発生する
        /// </summary>
        /// <param name="speechText">発話文章</param>
        /// <param name="pron">true：発音発話 false：通常発話</param>
        public void Play(string speechText, bool pron)
        {
            // IsPlayLock enters the read lock itself, so it is checked before EnterReadLock below.
            // A ReaderWriterLockSlim with the default policy throws if the same thread enters the
            // read lock twice.
            if (IsPlayLock)
            {
                return;
            }

            this.rwlock.EnterReadLock();
            try
            {
                if (string.IsNullOrEmpty(speechText))
                {
                    return;
                }

                // Text playback clears the waveform view's playing flag, whereas PlayAudio sets
                // it.
                WindowStateManager.WaveformDisplayViewModel.IsPlaying = false;
                TtsSingleton.Instance.Pron = pron;
                // Pronunciation text skips all pause and SAPI handling and is played as given,
                // apart from the separator swap for the Sommelier decoder.
                if (pron)
                {
                    // 発音
                    if (TtsSingleton.Instance.Decoder is SommelierDecoder)
                    {
                        // 句切りが入っていると発音記号として認識されず、句切りの前後に読み間違いが発生する
                        // ソムリエの句切り「%」の代わりに、句切りを同じ記号である「>」を使用
                        speechText = speechText.Replace('%', '>');
                    }

                    sndPlayer.Play(speechText, 0, int.MaxValue, OnSoundPlayCompleted);
                    return;
                }

                // ポーズが入っていると発音されないので、それ以外のテキストで発音後にポーズとして埋め込む
                Match match = Regex.Match(speechText, PAUSE_REGEX);
                // A failed match has Length 0, so this branch runs only when the text begins with
                // a pause marker. PAUSE_REGEX is anchored with ^, so only that leading marker is
                // removed, the rest is converted, and the marker is put back in front. Example:
                // "###pause:500###hello" plays as "###pause:500###" followed by the converted
                // "hello".
                if (0 < match.Length)
                {
                    // テキストの置換処理
                    speechText = TtsSingleton.Instance.ConvertSpeechText(
                        Regex.Replace(
                            speechText,
                            PAUSE_REGEX,
                            string.Empty));
                    speechText = match.Value + speechText;
                }
                else if (speechText.StartsWith(SAPI_FORMAT))
                {
                    // Only the first silence tag in the text is kept for later.
                    Match matchSAPI = Regex.Match(speechText, PAUSE_SAPI_REGEX);
                    string pause = string.Empty;
                    if (0 < matchSAPI.Length)
                    {
                        // ポーズの部分は置換対象から除外するため、一度ポーズを退避
                        pause = matchSAPI.Value;
                    }

                    // RT＋SAPIからRTを削除
                    speechText = Regex.Replace(
                            speechText,
                            "<RT>.*?</RT>",
                            string.Empty,
                            RegexOptions.IgnoreCase);

                    // SAPIタグを削除
                    speechText = Regex.Replace(
                            speechText,
                            "<.*?>",
                            string.Empty,
                            RegexOptions.IgnoreCase);

                    // RT blocks are removed with their contents, all other tags are removed
                    // leaving their inner text, and the saved tag is appended. Example:
                    // "###sapi###<silence msec=\"300\"/>abc" becomes "###sapi###abc<silence
                    // msec=\"300\"/>"; the prefix survives because it contains no angle brackets.
                    speechText += pause;
                }
                else
                {
                    // テキストの置換処理
                    speechText = TtsSingleton.Instance.ConvertSpeechText(speechText);
                }

                // Text is played over the range 0 to int.MaxValue, the widest range the signature
                // allows, with completion reported through OnSoundPlayCompleted.
                sndPlayer.Play(speechText, 0, int.MaxValue, OnSoundPlayCompleted);
                return;
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 再生を停止する
        /// </summary>
        public void Stop()
        {
            this.rwlock.EnterReadLock();
            try
            {
                // Stop takes only the read lock, so it can run while a playback call also holds
                // the lock as a reader.
                this.sndPlayer.Stop();
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 音声ファイルを再生する
        /// </summary>
        /// <param name="audioPath">音声ファイルパス</param>
        /// <param name="startTime">開始位置(ms)</param>
        /// <param name="endTime">終端位置(ms)</param>
        public void PlayAudio(string audioPath, int startTime, int endTime)
        {
            if (IsPlayLock)
            {
                return;
            }
            this.rwlock.EnterReadLock();
            try
            {
                if (string.IsNullOrEmpty(audioPath))
                {
                    return;
                }

                WindowStateManager.WaveformDisplayViewModel.IsPlaying = true;
                // Start and end are cast to uint, so callers must pass non-negative millisecond
                // values.
                sndPlayer.Play(audioPath, (uint)startTime, (uint)endTime, OnSoundPlayCompleted);
                return;
            }
            finally
            {
                this.rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// ポーズの時間を取得
        /// </summary>
        public int GetPauseLength(string speechText)
        {
            Regex regex = new Regex(PAUSE_REGEX);
            Match match = regex.Match(speechText);
            // Only a marker at the very start counts. "###pause:500###abc" gives 500, and text
            // without a leading marker gives 0.
            if (match != null && match.Success)
            {
                Regex ptnRegex = new Regex("[0-9]+");
                Match ptnMatch = ptnRegex.Match(match.Value);
                if (ptnMatch != null && ptnMatch.Success)
                {
                    return int.Parse(ptnMatch.Value);
                }
            }

            return 0;
        }

        /// <summary>
        /// インスタンスを破棄する
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // ファイナライザの処理はスキップさせる
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// インスタンスを破棄する
        /// </summary>
        /// <param name="disposing">明示的呼出しかどうか</param>
        private void Dispose(bool disposing)
        {
            // Locking on the instance and checking the disposed flag means that repeated calls,
            // whether from code or from the finalizer, release the player only once.
            lock (this)
            {
                if (!this.disposed)
                {
                    this.disposed = true;

                    if (this.sndPlayer != null)
                    {
                        this.sndPlayer.Dispose();
                        // Clearing the field makes IsPlayed report false from now on.
                        this.sndPlayer = null;
                    }
                }
            }
        }

        #endregion

        #region イベントライブラリ

        /// <summary>
        /// ピークレベル受信イベント
        /// </summary>
        /// <param name="levelR">右ボリューム</param>
        /// <param name="levelL">左ボリューム</param>
        /// <param name="elapsedTime">途中経過時間（ms）</param>
        private void OnPeakLevelChanged(int levelR, int levelL, int elapsedTime)
        {
            if (PeakLevelChangedEvent != null)
            {
                // Levels and elapsed time are passed to subscribers unchanged; nothing is raised
                // when no handler is attached.
                PeakLevelChangedEvent(levelR, levelL, elapsedTime);
            }
        }

        /// <summary>
        /// 再生完了イベント
        /// </summary>
        private void OnSoundPlayCompleted(int endTime)
        {
            // The player closes its audio file first, so handlers of SoundPlayCompletedEvent run
            // after the file has been released.
            sndPlayer.CloseAudioFile();
            if (SoundPlayCompletedEvent != null)
            {
                SoundPlayCompletedEvent(endTime);
            }
        }

        #endregion
    }
}
