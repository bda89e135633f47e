/*
 * Drives one SndRecorder for recording, and holds decoders that read WAV and MP3 files back as
 * PCM. The instance is created on first access to Instance. Its constructor wires four recorder
 * callbacks, and each callback is forwarded to its public event only while IsCallBackFunc is true
 * and a handler is attached; phrase-detection states also update IsRecordingError. Recording calls
 * and settings pass straight to sndRecorder, and status flags are kept under a
 * ReaderWriterLockSlim. Decoding goes through the shared sndDecoder, whose WAV or MP3 decoder is
 * chosen by file extension, while GetPlayTime builds its own temporary decoders.
 */
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Utility.Audio;
using Velvevio.Utility.Audio.Decoder;
using System;
using System.IO;
using System.Threading;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// 録音を行うシングルトンクラス
    /// </summary>
    public sealed class RecordSoundSingleton : IDisposable
    {
        #region 定数

        /// <summary>
        /// 録音初期化ステータス
        /// </summary>
        public enum INIT_STATUS
        {
            /// <summary>
            /// 初期化成功
            /// </summary>
            Successd = 1,

            /// <summary>
            /// 初期化エラー
            /// </summary>
            Error = -1,

            /// <summary>
            /// 録音初期化エラー
            /// </summary>
            ErrorInitRecord = -2,

            /// <summary>
            /// 録音途中の付加が出来ない
            /// </summary>
            ErrorMidstProcess = -3,

            /// <summary>
            /// ディスクスペース不足
            /// </summary>
            ErrorDiskShortage = -4
        }

        /// <summary>フレーズの状態</summary>
        public enum PHRASE_STATUS
        {
            /// <summary>0:フレーズの開始</summary>
            Start = 0,

            /// <summary>1:フレーズが検出した</summary>
            Detect = 1,

            /// <summary>2:無音声</summary>
            Novoc = 2,

            /// <summary>3:無音声（録音は一時停止していない）</summary>
            NovocMid = 3,

            /// <summary>4:フレーズの始まり</summary>
            PhraseStart = 4,

            /// <summary>5:ファイルシフト</summary>
            ShiftFile = 5,

            /// <summary>-1:終了</summary>
            End = -1,

            /// <summary>-2:ファイル書き込みでエラー発生</summary>
            WriteError = -2,

            /// <summary>-3:処理時間を超えた場合</summary>
            TimeUpError = -3,

            /// <summary>-4:メモリ確保できない場合</summary>
            MemoryError = -4,

            /// <summary>-5:録音初期化でエラー発生</summary>
            InitError = -5,

            /// <summary>-6:空白無し60分以上の録音を検出(ソムリエCH文検出時)</summary>
            HugeNccError = -6,

            /// <summary>-7:不明なエラー発生</summary>
            UnknownError = -7
        }

        /// <summary>録音の状態</summary>
        public enum REC_STATUS
        {
            /// <summary>0:録音テスト中</summary>
            RecordTest = 0,             

            /// <summary>1:録音中</summary>
            Recording = 1,         

            /// <summary>2:録音一時停止中</summary>
            RecordPause = 2,

            /// <summary>3:録音停止中</summary>
            RecordStop = 3,    

            /// <summary>4:再同期録音中（RecordTest）</summary>
            ReSync = 4,     

             /// <summary>5:再同期録音中（RecordPause)</summary>
            ReSyncPause = 5,   
        }

        #endregion

        #region メンバ変数

        /// <summary>
        /// インスタンス
        /// </summary>
        private static volatile RecordSoundSingleton instance;

        /// <summary>
        /// 録音を行うインスタンス
        /// </summary>
        private SndRecorder sndRecorder;
        /// <summary>
        /// This is the shared decoding front end. SetDecoder swaps which of the two decoders below
        /// it reads through, so InitAudioDecode, GetNextPcm, EndDecode and CloseAudioFile all act
        /// on whichever decoder was chosen last.
        /// </summary>
        private SndDecoder sndDecoder;
        /// <summary>
        /// This is the same object that Decoder returns and that PlaySoundSingleton registers with
        /// its player, so disposing this singleton also disposes the decoder that player uses.
        /// </summary>
        private WavDecoder decoderWav;
        /// <summary>
        /// Selected for any path whose extension is .mp3, in any letter case.
        /// </summary>
        private Mp3Decoder decoderMp3;

        /// <summary>録音状態更新前の状態を表す</summary>
        private REC_STATUS recordLastStatus = REC_STATUS.RecordStop;
        /// <summary>録音状態を表す</summary>
        private REC_STATUS recordStatus = REC_STATUS.RecordStop;

        /// <summary>リードライトロック</summary>
        private ReaderWriterLockSlim rwlock;

        /// <summary>折り返しバー録音中フラグ</summary>
        private bool isRecordLock = false;

        /// <summary>
        /// もう一度録音するか確認中フラグ
        /// 　⇒一時停止→再生→スタートにボタンで短文の録音時間検出を行う際のフラグ
        ///     検出したら画面を変更してFalse
        /// </summary>
        private bool isRecordingError = false;

        /// <summary>コールバック処理が実行中かどうか</summary>
        private bool isCallbackFunc = false;

        /// <summary>disposeのチェック用フラグ</summary>
        private bool disposed = false;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private RecordSoundSingleton()
        {
            // The lock is created first, because every status property enters it.
            rwlock = new ReaderWriterLockSlim();

            sndRecorder = new SndRecorder();
            // These four handlers are the only route from the recorder to this class's events and
            // to IsRecordingError.
            sndRecorder.SetRecordEvent(OnRecordEvent);
            sndRecorder.SetDetectEvent(OnDetectEvent);
            sndRecorder.SetFeedRecordEvent(OnFeedRecordEvent);
            sndRecorder.SetPeakLevelEvent(OnPeakLevelEvent);

            // The decoders are created once and live until Dispose releases them.
            sndDecoder = new SndDecoder();
            decoderWav = new WavDecoder();
            decoderMp3 = new Mp3Decoder();
            disposed = false;
        }

        #endregion

        #region デストラクタ
        /// <summary>
        /// デストラクタ
        /// </summary>
        ~RecordSoundSingleton()
        {
            // The finalizer runs the same release as an explicit Dispose().
            Dispose(false);
        }
        #endregion

        #region イベント

        /// <summary>
        /// 録音時のイベントハンドラ
        /// </summary>
        public event RecordCallBack RecordDataEvent;

        /// <summary>
        /// 句検出時のイベントハンドラ
        /// </summary>
        public event DetectCallBack PhraseDetectEvent;

        /// <summary>
        /// 他のオーディオ機器にデータを渡すイベントハンドラ
        /// </summary>
        public event FeedRecordCallBack FeedRecordDataEvent;

        /// <summary>
        /// PeakLeveL受信用のイベントハンドラ
        /// </summary>
        public event PeakLevelCallBack PeakLevelEvent;
        #endregion

        #region プロパティ

        /// <summary>
        /// シングルトンインスタンスプロパティ
        /// </summary>
        public static RecordSoundSingleton Instance
        {
            get
            {
                // Created lazily on the first read and reused by every later caller.
                instance = instance ?? new RecordSoundSingleton();

                return instance;
            }
        }

        /// <summary>
        /// デコーダーのインターフェース
        /// </summary>
        public IAudioDecoder Decoder
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // Always returns the WAV decoder, whatever SetDecoder last chose for
                    // sndDecoder.
                    return decoderWav;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
        }
        /// <summary>録音録音音量プロパティ</summary>
        public int AudioVolume
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    // Integer division truncates: a raw 32760 reads as 10, and 32000 reads as 9.
                    return (int)(this.sndRecorder.GetAudioVolume() / 3276);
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
                    // The product is computed as int and then cast, so 10 is stored as 32760.
                    this.sndRecorder.SetAudioVolume((uint)(value * 3276));
                }
                finally
                {
                    this.rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 録音の再生ミュートプロパティ
        /// </summary>
        public bool PlayMute
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    return this.sndRecorder.GetPlayMute();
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
                    int ret = 0;
                    // The flag is passed to the recorder as a number, 1 for mute on and 0 for off.
                    if (value == true)
                    {
                        ret = 1;
                    }
                    this.sndRecorder.SetPlayMute((uint)ret);
                }
                finally
                {
                    this.rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 録音状態プロパティ
        /// </summary>
        public REC_STATUS RecordStatus
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    return recordStatus;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
            set
            {
                // The old status is copied first through RecordLastStatus, which enters the lock
                // on its own. Calling that setter while this one already held the lock would
                // re-enter it on the same thread, and the default ReaderWriterLockSlim policy
                // rejects that.
                this.RecordLastStatus = recordStatus;

                this.rwlock.EnterReadLock();
                try
                {
                    recordStatus = value;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
        }

     
        /// <summary>
        /// 録音状態更新前の状態を表すプロパティ
        /// </summary>
        public REC_STATUS RecordLastStatus
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    return this.recordLastStatus;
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
                    this.recordLastStatus = value;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
        }


        /// <summary> 録音エラーフラグ </summary>
        public bool IsRecordingError
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    return this.isRecordingError;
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
                    // Set by OnDetectEvent from the phrase states it receives, and also settable
                    // by callers.
                    this.isRecordingError = value;
                }
                finally
                {
                    this.rwlock.ExitReadLock();
                }
            }
        }

        /// <summary> 録音状態を保持する状態を表す </summary>
        public bool IsRecordLock
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    return this.isRecordLock;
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
                    // The recording methods in this class do not consult this flag; it is kept for
                    // callers.
                    this.isRecordLock = value;
                }
                finally
                {
                    this.rwlock.ExitReadLock();

                }
            }
        }

        /// <summary>　コールバック処理が実行中かどうかのプロパティ </summary>
        public bool IsCallBackFunc
        {
            get
            {
                this.rwlock.EnterReadLock();
                try
                {
                    return this.isCallbackFunc;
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
                    // While false, all four recorder callbacks are dropped before they reach
                    // subscribers, and IsRecordingError is left as it was.
                    this.isCallbackFunc = value;
                }
                finally
                {
                    this.rwlock.ExitReadLock();

                }
            }

        }
        #endregion

        #region public関数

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
        public void Dispose(bool disposing)
        {
            lock (this)
            {
                // The check runs under lock(this), so a second call, from code or from the
                // finalizer, returns without releasing anything twice.
                if (this.disposed)
                {
                    return;
                }

                this.disposed = true;

                if (this.sndRecorder != null)
                {
                    // The recorder is released before the decoders, and each field is set to null
                    // so it cannot be disposed again.
                    this.sndRecorder.Dispose();
                    this.sndRecorder = null;
                }

                if (this.decoderWav != null)
                {
                    // This also disposes the WAV decoder that PlaySoundSingleton's player holds.
                    this.decoderWav.Dispose();
                    this.decoderWav = null;
                }

                if (this.decoderMp3 != null)
                {
                    this.decoderMp3.Dispose();
                    this.decoderMp3 = null;
                }

                if (this.sndDecoder != null)
                {
                    this.sndDecoder.Dispose();
                    this.sndDecoder = null;
                }
            }
        }

        /// <summary>
        /// 録音ソースデバイス名を取得する
        /// </summary>
        public string GetDeviceName()
        {
            // Only an exact, case-sensitive "Microphone" is replaced by the localized resource
            // text; any other name, including null, is returned unchanged.
            string recSource = this.sndRecorder.GetDeviceName();

            // 先頭に番号が付いてしまうので、名称を取り直す
            if (!string.IsNullOrEmpty(recSource) && recSource.Equals("Microphone"))
            {
                recSource = Resources.MainWindowStatus_RecordSourceMic;
            }

            return recSource;
        }

        /// <summary>
        /// 録音初期化
        /// </summary>
        /// <param name="strTarget">保存パス</param>
        /// <param name="soundInfo">録音の詳細設定</param>
        /// <param name="speed">録音速度</param>
        /// <returns>INIT_STATUS</returns>
        public int Init(string strTarget, SoundInfo soundInfo, int speed)
        {
            // Returns the recorder's code as an int, to be compared with INIT_STATUS values such
            // as 1 for success or -4 for disk shortage.
            return this.sndRecorder.Init(strTarget, soundInfo, speed);
        }

        /// <summary>
        /// 録音開始
        /// </summary>
        /// <returns>INIT_STATUS</returns> 
        public int Start()
        {
            return this.sndRecorder.Start();
        }

        /// <summary>
        /// 録音停止
        /// </summary>
        /// <returns>INIT_STATUS</returns> 
        public int Stop()
        {
            return this.sndRecorder.Stop();
        }

        /// <summary>
        /// 録音一時停止
        /// </summary>
        /// <returns>録音処理中はINIT_STATUS.Error、正常に録音は停止中したらINIT_STATUS.Successd</returns>
        public int Pause()
        {
            return this.sndRecorder.Pause();
        }

        /// <summary>
        /// 再録音開始
        /// </summary>
        /// <returns>INIT_STATUS</returns> 
        public int Restart(int waitMills)
        {
            // The wait in milliseconds is handed to the recorder unchanged.
            return this.sndRecorder.Restart(waitMills);
        }

        /// <summary>
        /// 録音の停止状態を取得します
        /// </summary>
        /// <returns>trueの場合は停止中</returns>
        public bool IsPause()
        {
            return this.sndRecorder.IsPause();
        }

        /// <summary>
        /// Feedデータの録音初期化
        /// </summary>
        /// <param name="strTarget">録音音声の保存パス</param>
        /// <param name="soundInfo">録音の詳細設定</param>
        /// <param name="maxBlockSize">Feedする際に処理する最大バッファ容量（ブロックサイズ）</param>
        /// <param name="saveBuffering">録音を一時ファイルにキャッシュしておくか</param>
        /// <returns>初期化成功の場合はINIT_STATUS.Successd、失敗の場合はINIT_STATUS.Error。</returns> 
        public int InitFeedData(string strTarget, SoundInfo soundInfo, int maxBlockSize, bool saveBuffering)
        {
            // Prepares the recorder for data pushed in through FeedRecordData instead of captured
            // from a device.
            return this.sndRecorder.InitFeedData(strTarget, soundInfo, maxBlockSize, saveBuffering);
        }

        /// <summary>
        /// モードを設定します
        /// </summary>
        /// <param name="synchronize">trueの場合は同期モード、falseの場合は非同期モード</param>
        public void SetSynchronizeMode(bool synchronize)
        {
            this.sndRecorder.SetSynchronizeMode(synchronize);
        }

        /// <summary>
        /// ファイルの最大サイズを設定します
        /// </summary>
        /// <param name="sizeLow">ファイルの最大サイズ(32ビット値の下位32ビット)</param>
        /// <param name="sizeHigh">ファイルの最大サイズ(32ビット値の上位32ビット)</param>
        public void SetMaxFileSize(int sizeLow, int sizeHigh)
        {
            // The two halves are passed through unchanged; the recorder combines them into one
            // size.
            this.sndRecorder.SetMaxFileSize(sizeLow, sizeHigh);
        }

        /// <summary>
        /// 無音通知時間（msec)を設定する
        /// </summary>
        /// <param name="mills">無音通知時間（msec）</param>
        public void SetNonVoiceNoticeMills(int mills)
        {
            this.sndRecorder.SetNonVoiceNoticeMills(mills);
        }

        /// <summary>
        /// 符号化品質を設定します
        /// </summary>
        /// <param name="quality">符号化品質 (1=高速, 5=高品質)</param>
        public void SetEncodeQuality(int quality)
        {
            this.sndRecorder.SetEncodeQuality(quality);
        }

        /// <summary>
        /// 即時録音機能をセットする
        /// </summary>
        /// <param name="startImmediate">trueの場合、録音スタート時から録音を開始する。
        /// falseの場合、無音声を検出した場合は、録音をしない。
        ///  又、無音声が終了したら、録音を再開する</param>
        public void SetStartRecImmediate(bool startImmediate)
        {
            this.sndRecorder.SetStartRecImmediate(startImmediate);
        }

        /// <summary>
        /// ハイパスフィルタを設定する
        /// </summary>
        /// <param name="setFilter">trueの場合はフィルタをセット、falseの場合はフィルタを外す</param>
        /// <param name="cutOffFreq">適応周波数（0～96000）</param>
        /// <param name="order">フィルタ強度（1～5）DSPVoiceFilter.hppを参照</param>
        /// <remarks>フィルタをかけることで低周波の騒音を削りとることができる</remarks>
        public void SetHiPassFilter(bool setFilter, int cutOffFreq, int order)
        {
            this.sndRecorder.SetHiPassFilter(setFilter, cutOffFreq, order);
        }

        /// <summary>
        /// 句切が発生した場合、そこからどのほど余裕を持って次の句切を発生させるかを変更できる
        /// </summary>
        /// <param name="marginMills">マージン（ms）</param>
        public void SetPhraseTailMargin(int marginMills)
        {
            this.sndRecorder.SetPhraseTailMargin(marginMills);
        }

        /// <summary>
        /// 録音した音量を増幅する
        /// </summary>
        /// <param name="soundBoost">trueの場合は増幅する、falseの場合は増幅しない</param>
        /// <param name="boostTimes">何倍増幅するか</param>
        public void SetSoundBoost(bool soundBoost, float boostTimes)
        {
            this.sndRecorder.SetSoundBoost(soundBoost, boostTimes);
        }

        /// <summary>
        /// 以下の処理が完了するのをまつ
        ///  ・録音保存前に切り出す録音標準音声保存処理
        ///  ・録音ファイル保存処理
        ///  ・録音標準音声保存処理
        /// </summary>
        /// <param name="waitTime">完了を待つ秒</param>
        public void WaitForProcessFinish(int waitTime)
        {
            this.sndRecorder.WaitForProcessFinish(waitTime);
        }

        /// <summary>
        /// 句検出を強制的に実行を行う
        /// </summary>
        public void DetectPhraseCompulsory()
        {
            this.sndRecorder.DetectPhraseCompulsory();
        }

        /// <summary>
        /// Voic無しを検出する時間の設定を行う
        /// </summary>
        /// <param name="voiceLessInfo">Voic無しの検知の情報</param>
        public void SetDetectParam(VoiceLessInfo voiceLessInfo)
        {
            this.sndRecorder.SetDetectParam(voiceLessInfo);
        }

        /// <summary>
        /// Voic無しを検出する時間の設定を取得する
        /// </summary>
        public VoiceLessInfo GetDetectParam()
        {
            VoiceLessInfo ret = new VoiceLessInfo();
            // A new VoiceLessInfo is created on each call and filled in by the recorder.
            this.sndRecorder.GetDetectParam(ret);

            return ret;
        }

        /// <summary>
        /// 録音状態を取得する
        /// </summary>
        public bool IsMidstRecord()
        {
            return this.sndRecorder.IsMidstRecord();
        }

        /// <summary>
        /// 他のオーディオ機器から受け取ったオーディオを渡す
        /// </summary>
        /// <param name="data">直接録音したいデータ　NULLの場合は録音を開始する</param>
        /// <param name="length">直接録音したいデータの長さ（バイト数）</param>
        /// <returns>成功の場合はtrue、失敗の場合はfalse。
        /// Feedの処理が利用できない場合等に失敗が返却される</returns>
        public unsafe bool FeedRecordData(byte[] data, int length)
        {
            bool ret = false;

            // A zero length passes a null pointer. Any other length pins data and passes the
            // address of its first element, so data must hold at least one element and at least
            // length bytes, since length is passed on as given.
            if (0 != length)
            {
                fixed (byte* p = &data[0])
                {
                    ret = this.sndRecorder.FeedRecordData(p, length);
                }
            }
            else
            {
                ret = this.sndRecorder.FeedRecordData(null, length);
            }

            return ret;
        }

        /// <summary>
        /// デコーダーを設定する
        /// </summary>
        /// <param name="strTarget">デコードする音声ファイルのパス</param>
        /// <returns>成功</returns>
        public bool SetDecoder(string strTarget)
        {
            // GetExtension followed by ToLower makes the check case-insensitive: "take.MP3"
            // selects MP3, and any other extension, or none, selects WAV. The method returns true
            // in every case.
            if (Path.GetExtension(strTarget).ToLower().Equals(".mp3"))
            {
                sndDecoder.SetDecoder(decoderMp3);
            }
            else
            {
                sndDecoder.SetDecoder(decoderWav);
            }
            return true;
        }

        /// <summary>
        /// 音声ファイルの再生位置のPCMを返す
        /// </summary>
        /// <param name="data">デコードの結果</param>
        /// <param name="length">読み込むサイズ（ブロックサイズ）</param>
        /// <returns>デコードに成功してファイル終端に達していない場合は読み込んだ長さ（バイト数）、失敗、ファイル終端に達した場合は0</returns>
        public unsafe int GetNextPcm(byte[] data, int length)
        {
            int ret;
            // Pins the caller's buffer for the decoder's write, so data must be non-empty and hold
            // at least length bytes.
            fixed (byte* p = &data[0])
            {
                ret = sndDecoder.GetNextPcm(p, length);
            }

            return ret;
        }

        /// <summary>
        /// 音声ファイルの再生時間を取得する
        /// </summary>
        /// <param name="strTarget">デコードする音声ファイルのパス</param>
        /// <param name="startTime">抽出開始位置（ms）</param>
        /// <param name="endTime">抽出終了位置（ms）</param>
        /// <returns>再生時間</returns>
        public int GetPlayTime(string strTarget, int startTime, int endTime)
        {
            // Uses its own decoders chosen by extension, so the shared sndDecoder and any decode
            // already started from another file are left untouched.
            SndDecoder playTimeDecoder = new SndDecoder();
            WavDecoder playTimeWav = new WavDecoder();
            Mp3Decoder playTimeMp3 = new Mp3Decoder();
            try
            {
                if (Path.GetExtension(strTarget).ToLower().Equals(".mp3"))
                {
                    playTimeDecoder.SetDecoder(playTimeMp3);
                }
                else
                {
                    playTimeDecoder.SetDecoder(playTimeWav);
                }
                // The same extension rule as SetDecoder picks which temporary decoder measures the
                // range.
                return playTimeDecoder.GetPlayTime(strTarget, startTime, endTime);
            }
            finally
            {
                // All three temporary decoders are disposed even when GetPlayTime throws.
                playTimeDecoder.Dispose();
                playTimeWav.Dispose();
                playTimeMp3.Dispose();
            }
        }

        /// <summary>
        /// オーディオファイルの初期化
        /// </summary>
        /// <param name="strTarget">デコードする音声ファイルのパス</param>
        /// <param name="startTime">抽出開始位置（ms）</param>
        /// <param name="endTime">抽出終了位置（ms）</param>
        /// <param name="soundInfoDec">デコード音声形式</param>
        /// <param name="soundInfoEnc">エンコード音声形式</param>
        /// <returns>成功した時は1、失敗の場合は-1</returns>
        public int InitAudioDecode(string strTarget, int startTime, int endTime, SoundInfo soundInfoDec, SoundInfo soundInfoEnc)
        {
            // The decoder is chosen by extension before initializing, so callers need not call
            // SetDecoder first. GetNextPcm then reads through the same sndDecoder.
            if (!SetDecoder(strTarget))
            {
                return -1;
            }
            return sndDecoder.InitAudioDecode(strTarget, startTime, endTime, soundInfoDec, soundInfoEnc);
        }

        /// <summary>
        /// オーディオファイルの終了処理
        /// </summary>
        public void EndDecode()
        {
            // Ends decoding in whichever decoder sndDecoder currently holds.
            this.sndDecoder.EndDecode();
        }

        /// <summary>
        /// 音声ファイルを閉じる
        /// </summary>
        public void CloseAudioFile()
        {
            // Closes the file that sndDecoder currently holds.
            this.sndDecoder.CloseAudioFile();
        }

        #endregion

        #region Privateメソッド

        #region 録音時のコールバック

        private void OnRecordEvent(byte[] data, int length)
        {
            // Recorded data is dropped while IsCallBackFunc is false or no handler is attached.
            if (IsCallBackFunc && (RecordDataEvent != null))
            {
                RecordDataEvent(data, length);
            }
        }

        /// <summary>
        /// 録音をコールバックする
        /// </summary>
        /// <param name="startPhrase">句の開始</param>
        /// <param name="endPhrase">句の終了</param>
        /// <param name="state">処理の状態　⇒ PHRASE_STATUS</param>
        private void OnDetectEvent(int startPhrase, int endPhrase, int state)
        {
            if (IsCallBackFunc && (PhraseDetectEvent != null))
            {
                PhraseDetectEvent(startPhrase, endPhrase, state);

                // States below End (-2 to -7) set the error flag, and states above it (0 to 5)
                // clear it; End itself (-1) leaves the flag unchanged. Subscribers run first, so
                // they still see the previous value of the flag.
                if (state < (int)PHRASE_STATUS.End)
                {
                    IsRecordingError = true;
                }
                else if ((int)PHRASE_STATUS.End < state)
                {
                    // 問題なく録音中に帰ってくるのは、
                    //  -1⇒0⇒4
                    IsRecordingError = false;
                }
            }
        }

        /// <summary>
        /// 他のオーディオ機器にデータを渡す処理
        /// </summary>
        /// <param name="data">録音データ</param>
        /// <param name="length">録音データのサイズ</param>
        /// <param name="elapsedTime">録音からの経過時間</param>
        private void OnFeedRecordEvent(short[] data, int length, int elapsedTime)
        {
            if (IsCallBackFunc && (FeedRecordDataEvent != null))
            {
                // The short samples, their count and the elapsed time are passed to subscribers
                // unchanged.
                FeedRecordDataEvent(data, length, elapsedTime);
            }
        }

        /// <summary>
        /// PeakLevel値の変更通知用のイベント
        /// </summary>
        /// <param name="levelR">C#.Net用（右音声レベル）</param>
        /// <param name="levelL">C#.Net用（左音声レベル）</param>
        private void OnPeakLevelEvent(int levelR, int levelL)
        {
            if (IsCallBackFunc && (PeakLevelEvent != null))
            {
                // Peak levels are forwarded only while callbacks are enabled and a handler is
                // attached.
                PeakLevelEvent(levelR, levelL);
            }
        }

        #endregion

        #endregion
    }
}
