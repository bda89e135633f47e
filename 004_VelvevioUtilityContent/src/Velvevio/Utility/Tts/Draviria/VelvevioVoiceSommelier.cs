using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Velvevio.Utility.Tts.Draviria
{
    /// <summary>
    /// Wrapper for Voice Sommeliers
    /// </summary>
    public class VelvevioVoiceSommelier : IVelvevioTts, IDisposable
    {
        /// <summary>
        /// Maximum queue size for asynchronous speaking
        /// </summary>
        protected static int queueMaxSize;

        /// <summary>
        /// Handle for speech synthesis instance
        /// </summary>
        protected IntPtr vs;

        /// <summary>
        /// Handle for utilities instance
        /// </summary>
        protected IntPtr ut;

        /// <summary>
        /// Working area for utilities instance
        /// </summary>
        protected int workSize;

        /// <summary>
        /// Path to voice data
        /// </summary>
        protected string voicePath;

        /// <summary>
        /// Path to user dictionary
        /// </summary>
        protected string dicPath;

        /// <summary>
        /// Path to file saved speech synthesis option value
        /// </summary>
        protected string optionFilePath;

        /// <summary>
        /// PCM data's sampling rate
        /// </summary>
        protected int samplingRate;

        /// <summary>
        /// PCM data's format
        /// </summary>
        protected int pcmFormat;

        /// <summary>
        /// Audio stream channels
        /// </summary>
        protected short channels;

        /// <summary>
        /// Synthesis completed event
        /// </summary>
        public event EventHandler SpeakCompleted;

        /// <summary>
        /// Speed
        /// </summary>
        public int Speed
        {
            get
            {
                int val;
                // Speed maps to the rapid speech ratio option (32), not to OptionSpeechSpeed (19).
                // The engine's return code is not looked at, here or in the other option getters
                // and setters.
                VSAPI.VSTV_GetOption(vs, VSAPI.OptionSpeechRapidSpeechRatio, out val);
                return val;
            }

            set
            {
                // The value goes to the engine without a range check. A setter never reports a
                // value the engine rejects.
                VSAPI.VSTV_SetOption(vs, VSAPI.OptionSpeechRapidSpeechRatio, value);
            }
        }

        /// <summary>
        /// Volume
        /// </summary>
        public int Volume
        {
            get
            {
                int val;
                VSAPI.VSTV_GetOption(vs, VSAPI.OptionSpeechVolume, out val);
                return val;
            }

            set
            {
                VSAPI.VSTV_SetOption(vs, VSAPI.OptionSpeechVolume, value);
            }
        }

        /// <summary>
        /// Pause length
        /// </summary>
        public int PauseLength
        {
            get
            {
                int val;
                VSAPI.VSTV_GetOption(vs, VSAPI.OptionSpeechPause, out val);
                return val;
            }

            set
            {
                VSAPI.VSTV_SetOption(vs, VSAPI.OptionSpeechPause, value);
            }
        }

        /// <summary>
        /// End pause length
        /// </summary>
        public int EndPauseLength
        {
            get
            {
                int val;
                VSAPI.VSTV_GetOption(vs, VSAPI.OptionSpeechEndPauseLength, out val);
                return val;
            }

            set
            {
                VSAPI.VSTV_SetOption(vs, VSAPI.OptionSpeechEndPauseLength, value);
            }
        }

        /// <summary>
        /// Voice
        /// </summary>
        public string Voice { get; set; }

        /// <summary>
        /// Tts state
        /// </summary>
        public TtsState State { get; set; }

        /// <summary>
        /// Judgement status of TTS system instance
        /// </summary>
        public bool IsInit { get { return this.isInit; } }

        /// <summary>
        /// Started once in Init and kept looping for the object's lifetime. It speaks queued text
        /// one item at a time.
        /// </summary>
        protected BackgroundWorker speakAsyncWorker;

        /// <summary>
        /// Set when text is queued and on Dispose. Only the worker resets it, and only when the
        /// queue is empty, just before it blocks.
        /// </summary>
        protected ManualResetEvent manualEvent;

        /// <summary>
        /// Serializes the caller-side operations. The worker thread never takes this lock.
        /// </summary>
        protected ReaderWriterLockSlim rwlock;

        /// <summary>
        /// Filled by SpeakAsync, drained by the worker, and emptied by SpeakAsyncCancelAll.
        /// </summary>
        protected Queue<string> speakQueue;

        /// <summary>
        /// VST初期化済み
        /// </summary>
        protected bool isInit;

        /// <summary>
        /// Constructor
        /// </summary>
        public VelvevioVoiceSommelier()
        {
            // Only the work size is recorded. No voice is opened, so vs stays IntPtr.Zero until
            // OpenVoice is called.
            this.workSize = 10000000;
            Init();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="workSize">Working area</param>
        /// <param name="voicePath">Path to voice data</param>
        /// <param name="dicPath">Path to user dictionary</param>
        /// <param name="optionFilePath">Path to file saved speech synthesis option value</param>
        public VelvevioVoiceSommelier(
            int workSize,
            string voicePath,
            string dicPath,
            string optionFilePath)
        {
            // Init must come first: it starts the engine and the utility instance, and the engine
            // reports ErrorNotInitialized for calls made before VST_InitTTS.
            Init();
            // The constructor does not look at OpenVoice's result.
            this.OpenVoice(workSize, voicePath, dicPath, optionFilePath);

            // Zeroed before the query. These fields cache the engine's current sound format, so
            // OutputToAudioStream calls VSTV_SetSoundFormat only when a request differs from them.
            this.samplingRate = 0;
            this.pcmFormat = 0;
            this.channels = 0;
            VSAPI.VSTV_GetSoundFormat(this.vs, ref this.samplingRate, ref this.pcmFormat, ref this.channels);
        }

        /// <summary>
        /// Voice Sommelier open
        /// </summary>
        /// <param name="workSize">Working area</param>
        /// <param name="voicePath">Path to voice data</param>
        /// <param name="dicPath">Path to user dictionary</param>
        /// <param name="optionFilePath">Path to file saved speech synthesis option value</param>
        /// <returns></returns>
        public bool OpenVoice(
            int workSize,
            string voicePath,
            string dicPath,
            string optionFilePath)
        {
            // The fields are stored before opening, so they hold the requested values even when
            // opening fails.
            this.workSize = workSize;
            this.voicePath = voicePath;
            this.dicPath = dicPath;
            this.optionFilePath = optionFilePath;

            // Only ErrorNone (0) counts as success. Every negative error code gives false, and the
            // specific code is not kept.
            if (VSAPI.VST_OpenVoice(
                workSize,
                voicePath,
                dicPath,
                optionFilePath,
                ref this.vs) == VSAPI.ErrorNone)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Change user dictionary
        /// </summary>
        /// <param name="path">User dictionary path</param>
        /// <returns></returns>
        public bool ChangeUserDic(string path)
        {
            // Only ErrorNone counts as success; the engine's specific error code is not returned.
            if (VSAPI.VSTV_ChangeUserDic(this.vs, path) == VSAPI.ErrorNone)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Destroy Voice Sommelier instance
        /// </summary>
        void IDisposable.Dispose()
        {
            // Cancel first, then Set, so a worker blocked in WaitOne wakes up, sees
            // CancellationPending and leaves its loop. Without Set it would stay blocked.
            if (speakAsyncWorker != null)
            {
                speakAsyncWorker.CancelAsync();
                manualEvent.Set();
            }

            // The utility instance is closed before the engine is terminated.
            VSAPI.VST_CloseUtility(ref ut);
            VSAPI.VST_TermTTS();
        }

        /// <summary>
        /// Synthesize speech
        /// </summary>
        /// <param name="textToSpeak"></param>
        public void Speak(string textToSpeak)
        {
            // When initialization failed, this and the other speaking methods return silently
            // without doing anything.
            if (isInit)
            {
                rwlock.EnterWriteLock();
                try
                {
                    // State reads Speaking only for the duration of the TextTalker call, so
                    // SpeakAsync and SpeakAsyncCancelAll see it from other threads.
                    State = TtsState.Speaking;
                    VSAPI.VSTU_TextTalker(ut, vs, textToSpeak, IntPtr.Zero, 0, 1);
                    State = TtsState.Ready;
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Speak asynchronously
        /// </summary>
        /// <param name="textToSpeak"></param>
        public void SpeakAsync(string textToSpeak)
        {
            if (isInit)
            {
                // Any current speech is cancelled first, and the loop repeats until the state is
                // Ready. SpeakAsync therefore replaces ongoing speech rather than adding to it.
                while (State != TtsState.Ready)
                {
                    SpeakAsyncCancelAll();
                    Application.DoEvents();
                }

                // Null or empty text stops after the cancel, so SpeakAsync(null) or SpeakAsync("")
                // acts as a cancel.
                if (!string.IsNullOrEmpty(textToSpeak))
                {
                    rwlock.EnterWriteLock();
                    try
                    {
                        speakQueue.Enqueue(textToSpeak);
                        // Set wakes the worker. The spin waits until the worker has switched State
                        // to Speaking or has taken the text from the queue, so it ends even when
                        // speaking finishes at once. Pause and Resume wait on the lock until then.
                        manualEvent.Set();
                        while (State != TtsState.Speaking && speakQueue.Count() > 0)
                        {
                            Thread.Sleep(1);
                        }
                    }
                    finally
                    {
                        rwlock.ExitWriteLock();
                    }
                }
            }
        }

        /// <summary>
        /// Cancel all asynchronous speaking
        /// </summary>
        public void SpeakAsyncCancelAll()
        {
            if (isInit)
            {
                rwlock.EnterWriteLock();
                try
                {
                    // Nothing happens when already Ready. The queue is cleared before the talker
                    // is stopped, so the worker cannot pick up the next item once the current one
                    // is cut off.
                    if (State != TtsState.Ready)
                    {
                        speakQueue.Clear();
                        VSAPI.VSTU_StopTalker(ut);
                        // Waits for the worker to set Ready after TextTalker returns. A running
                        // Speak holds the write lock, so during Speak this call blocks on the lock
                        // instead.
                        while (State != TtsState.Ready)
                        {
                            Thread.Sleep(1);
                        }
                    }
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Pause speaking
        /// </summary>
        public void Pause()
        {
            if (isInit)
            {
                rwlock.EnterWriteLock();
                try
                {
                    // PauseTalker is called whatever the state is. State changes to Paused only
                    // when the call succeeds and State was Speaking.
                    if (VSAPI.VSTU_PauseTalker(ut) == VSAPI.ErrorNone &&
                        State == TtsState.Speaking)
                    {
                        State = TtsState.Paused;
                    }
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Resume speaking
        /// </summary>
        public void Resume()
        {
            if (isInit)
            {
                rwlock.EnterWriteLock();
                try
                {
                    // RestartTalker is called whatever the state is. State returns to Speaking
                    // only when the call succeeds and State was Paused.
                    if (VSAPI.VSTU_RestartTalker(ut) == VSAPI.ErrorNone &&
                        State == TtsState.Paused)
                    {
                        State = TtsState.Speaking;
                    }
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 出力先を音声ストリームに変更
        /// </summary>
        /// <param name="textToSpeak">読み上げるテキスト</param>
        /// <param name="audioDestination">出力先となるストリーム</param>
        /// <param name="samplesPerSecond">サンプリング周波数</param>
        /// <param name="bitsPerSample">ビット数</param>
        /// <param name="channelCount">チャンネル数</param>
        public void OutputToAudioStream(
            string textToSpeak,
            Stream audioDestination,
            int samplesPerSecond,
            int bitsPerSample,
            int channelCount)
        {
            // An uninitialized engine or empty text returns without writing anything to the
            // stream.
            if (!isInit)
            {
                return;
            }

            if (textToSpeak == null || textToSpeak.Length <= 0)
            {
                return;
            }

            // The format is changed only when the rate, channel count or bit depth differs from
            // the cached one. A bitsPerSample other than 8 or 16 does not trigger a change by
            // itself. When a change does happen, such a value selects 8 bits. For example, 24 bits
            // with the cached rate and channel count leaves the current format as it is.
            if (samplesPerSecond != this.samplingRate ||
                channelCount != this.channels ||
                (bitsPerSample == 16 && this.pcmFormat != VSAPI.PcmFormatLinearPcm16) ||
                (bitsPerSample == 8 && this.pcmFormat != VSAPI.PcmFormatLinearPcm08))
            {
                this.samplingRate = samplesPerSecond;
                this.channels = (short)channelCount;
                this.pcmFormat = bitsPerSample == 16 ?
                    VSAPI.PcmFormatLinearPcm16 : VSAPI.PcmFormatLinearPcm08;

                // The cached fields keep the requested values whatever this call returns.
                VSAPI.VSTV_SetSoundFormat(
                    this.vs,
                    this.samplingRate,
                    this.pcmFormat,
                    this.channels);
            }

            // The engine allocates the buffer and reports its size in bytes. That size is used
            // directly as the byte count for the copy.
            int length = 0;
            IntPtr ptr = IntPtr.Zero;
            if (this.pcmFormat == VSAPI.PcmFormatLinearPcm16)
            {
                VSAPI.VSTV_TextToPcm16(this.vs, textToSpeak, ref length, ref ptr);
            }
            else
            {
                VSAPI.VSTV_TextToPcm08(this.vs, textToSpeak, ref length, ref ptr);
            }
            if (ptr == IntPtr.Zero)
            {
                return;
            }

            // The PCM is copied into a managed array so the engine buffer can be released right
            // after writing.
            byte[] samples = new byte[length];
            Marshal.Copy(ptr, samples, 0, length);

            // Only raw PCM samples are written; no WAV header is added.
            audioDestination.Write(samples, 0, length);

            // A buffer must be freed with the function matching the one that allocated it. The
            // same pcmFormat test picks both, so 16-bit buffers go to FreePcmBuffer16 and 8-bit
            // ones to FreePcmBuffer08.
            if (this.pcmFormat == VSAPI.PcmFormatLinearPcm16)
            {
                VSAPI.VSTV_FreePcmBuffer16(this.vs, ptr);
            }
            else
            {
                VSAPI.VSTV_FreePcmBuffer08(this.vs, ptr);
            }
        }

        /// <summary>
        /// 音声リスト取得
        /// </summary>
        /// <returns></returns>
        public List<string> GetVoices()
        {
            return null;
        }

        /// <summary>
        /// Converting from text to pron
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pron"></param>
        /// <returns></returns>
        public int TextToPron(string text, StringBuilder pron)
        {
            // The output buffer gets eight characters per input character, so 100 characters give
            // a capacity of 800. The capacity is also passed to the engine as the buffer length.
            // text must not be null.
            long len = text.Length * 8;
            if (len < int.MaxValue)
            {
                pron.Capacity = (int)len;
            }
            else
            {
                pron.Capacity = int.MaxValue;
            }
            // The engine's status code is returned unchanged; ErrorNone is 0.
            return VSAPI.VSTV_TextToPron(
                this.vs,
                text,
                pron.Capacity,
                pron);
        }

        /// <summary>
        /// Converting from text to wordPron
        /// </summary>
        /// <param name="text"></param>
        /// <param name="wordPron"></param>
        /// <returns></returns>
        public int TextToWordPron(string text, StringBuilder wordPron)
        {
            // The output buffer gets thirteen characters per input character plus 31, so 100
            // characters give a capacity of 1331. text must not be null.
            long len = text.Length * 13 + 31;
            if (len < int.MaxValue)
            {
                wordPron.Capacity = (int)len;
            }
            else
            {
                wordPron.Capacity = int.MaxValue;
            }
            // Word-level conversion goes through the utility instance as well as the voice
            // instance.
            return VSAPI.VSTU_TextToWordPron(
                this.ut,
                this.vs,
                text,
                wordPron.Capacity,
                wordPron);
        }

        /// <summary>
        /// Converting from text to stream bytes
        /// </summary>
        /// <param name="text"></param>
        /// <param name="stream">Destination stream</param>
        /// <returns>Stream length</returns>
        public int TextToPcm16(string text, Stream stream)
        {
            byte[] samples = null;
            IntPtr ptr = IntPtr.Zero;
            int length = 0;
            // When the conversion fails, nothing is written to the stream. The returned length is
            // whatever the engine reported, starting from 0.
            if (VSAPI.VSTV_TextToPcm16(this.vs, text, ref length, ref ptr) == VSAPI.ErrorNone)
            {
                samples = new byte[length];
                Marshal.Copy(ptr, samples, 0, length);
                stream.Write(samples, 0, length);
            }

            // Called whether or not the conversion succeeded, so ptr may still be IntPtr.Zero
            // here.
            VSAPI.VSTV_FreePcmBuffer16(this.vs, ptr);
            return length;
        }

        /// <summary>
        /// Converting from text to stream address
        /// </summary>
        /// <param name="text"></param>
        /// <param name="length">Stream length</param>
        /// <returns>Stream address, <see cref="TextToPcm16">TextToPcm16(string text, Stream stream)</see></returns>
        public IntPtr TextToPcm16(string text, ref int length)
        {
            
            // The caller owns the returned buffer and must release it with FreePcmBuffer16 on this
            // same instance. The engine's status code is not returned, and ptr stays IntPtr.Zero
            // unless the engine sets it.
            IntPtr ptr = IntPtr.Zero;
            VSAPI.VSTV_TextToPcm16(this.vs, text, ref length, ref ptr);
            return ptr;
        }

        public void FreePcmBuffer16(IntPtr ptr)
        {
            // Only for buffers from TextToPcm16; 8-bit buffers use VSTV_FreePcmBuffer08.
            VSAPI.VSTV_FreePcmBuffer16(this.vs, ptr);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            // Handles are reset first. isInit becomes true only when both VST_InitTTS and
            // VST_OpenUtility succeed.
            this.isInit = false;
            this.vs = IntPtr.Zero;
            this.ut = IntPtr.Zero;

            // The field is static, so every construction resets the value shared by all instances.
            VelvevioVoiceSommelier.queueMaxSize = 100;
            State = TtsState.Ready;
            this.rwlock = new ReaderWriterLockSlim();
            this.speakQueue = new Queue<string>();

            this.speakAsyncWorker = new BackgroundWorker();
            this.manualEvent = new ManualResetEvent(false);
            this.speakAsyncWorker.DoWork += SpeakAsyncDoWork;
            this.speakAsyncWorker.WorkerSupportsCancellation = true;
            // The worker starts before the engine is initialized, so it runs even when
            // initialization fails. With an empty queue and an unset event, it blocks until text
            // is queued.
            this.speakAsyncWorker.RunWorkerAsync();

            // VST初期化
            if (VSAPI.VST_InitTTS() == VSAPI.ErrorNone)
            {
                // The utility instance is opened only after the engine has started.
                if (VSAPI.VST_OpenUtility(ref this.ut) == VSAPI.ErrorNone)
                {
                    this.isInit = true;
                }
            }
        }

        /// <summary>
        /// app.iniファイルの読み込み
        /// </summary>
        /// <param name="strIniPath"></param>
        /// <returns></returns>
        private bool ReadAppIniFile(string strIniPath)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // External resources referenced by the file are not resolved while loading.
                doc.XmlResolver = null;
                doc.Load(strIniPath);

                XmlNode xn;

                try
                {
                    xn = doc.SelectSingleNode("/Setting/WorkArea");
                    // The value comes from the first attribute of WorkArea, whatever that
                    // attribute is named. A missing node or attribute, or text that is not a
                    // number, falls back to 1000000. The parameterless constructor uses 10000000.
                    this.workSize = Int32.Parse(xn.Attributes.Item(0).Value);
                }
                catch (Exception)
                {
                    this.workSize = 1000000;
                }

                try
                {
                    xn = doc.SelectSingleNode("/Setting/VOICE_PATH");
                    // A missing node throws inside this try and leaves an empty string. Each
                    // setting falls back on its own, without affecting the others.
                    this.voicePath = xn.InnerText;
                }
                catch (Exception)
                {
                    this.voicePath = string.Empty;
                }

                try
                {
                    xn = doc.SelectSingleNode("/Setting/DIC_PATH");
                    this.dicPath = xn.InnerText;
                }
                catch (Exception)
                {
                    this.dicPath = string.Empty;
                }

                try
                {
                    xn = doc.SelectSingleNode("/Setting/OPTION_FILE");
                    this.optionFilePath = xn.InnerText;
                }
                catch (Exception)
                {
                    this.optionFilePath = string.Empty;
                }

                xn = null;
                doc = null;
                // true means the file loaded, even if some settings fell back to defaults. false
                // comes only when the file itself cannot be loaded or parsed.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Asynchronous speak work thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpeakAsyncDoWork(object sender, DoWorkEventArgs e)
        {
            // Loops until cancellation is requested, which only Dispose does.
            while (!this.speakAsyncWorker.CancellationPending)
            {
                if (speakQueue.Count() > 0)
                {
                    // An exception from the engine call or from a SpeakCompleted handler is
                    // swallowed, so the loop keeps serving the queue.
                    try
                    {
                        string text = speakQueue.Dequeue();
                        // Empty items are skipped without raising SpeakCompleted.
                        if (!string.IsNullOrEmpty(text))
                        {
                            State = TtsState.Speaking;
                            // SpeakCompleted follows every non-empty item whatever TextTalker
                            // returns, including an item cut short by SpeakAsyncCancelAll.
                            int result = VSAPI.VSTU_TextTalker(ut, vs, text, IntPtr.Zero, 0, 1);
                            State = TtsState.Ready;

                            if (SpeakCompleted != null)
                            {
                                // Raised on the worker's thread, not the caller's. Handlers that
                                // touch controls must marshal to the UI thread.
                                this.SpeakCompleted(this, EventArgs.Empty);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // Reset before waiting, so an earlier Set does not make the loop spin on an
                    // empty queue. The next Set from SpeakAsync or Dispose releases the wait.
                    manualEvent.Reset();
                    if (speakQueue.Count() == 0 && !this.speakAsyncWorker.CancellationPending)
                    {
                        manualEvent.WaitOne();
                    }
                }
            }
        }

        /// <summary>
        /// Wrapper of Voice Sommelier Application Programming Interface Target version 2010
        /// </summary>
        protected class VSAPI
        {
            //エラー番号
            public const int ErrorNone = 0;						// 正常終了

            //Lock関連
	        public const int ErrorTTSLocked = -90001;			// TTSインスタンスはロックされている
	        /// <summary>
	        /// Engine calls return one of these codes. This class compares results only with
	        /// ErrorNone and produces ErrorFatal itself.
	        /// </summary>
	        public const int ErrorTTSLockTimeOut = -90002;		// TTSはサービス中(タイムアウト)
            public const int ErrorInTTSProcess = -90003;		// 既にVST_TermTTSを実行済みです
            public const int ErrorNotMatchBps = -90004;			// 発声再開前の音声データと、発声中の音声データが異なる
            public const int ErrorInstanceMax = -90005;			// VST_OpenVoice,VST_OpenUtility実行でTTSインスタンスの生成に失敗
            public const int ErrorInvalidFormat = -90006;		// VSTV_SetSoundFormatに渡した引数が正しくない
            public const int ErrorInUtilityProcess = -90007;	// Utilityの処理中に実行
            public const int ErrorInvalidOpt = -90008;			// 動作条件ポインタが0か不正なポインタ
            public const int ErrorInvalidDic = -90009;			// 辞書ポインタが0か不正なポインタ
            public const int ErrorInvalidSoftKey = -90010;		// ソフトウェアキーの値が不正
            public const int ErrorLicenseFile = -90011;         // ライセンスファイルが不正である

            //オブジェクト指向型音声合成インターフェース(VS100VST.dll)関連エラー -100000～-100999
            public const int ErrorNotInitialized = -100000;		// VST_InitTTSを実行していない
            public const int ErrorInvalidParameter = -100001;	// 不正な引数を指定を行っています
            public const int ErrorNLPInitFail = -100002;		// 言語処理初期化に失敗
            public const int ErrorPRSInitFail = -100003;		// 言語処理使用DBの初期化に失敗
            public const int ErrorSYNInitFail = -100004;		// 音声合成処理初期化に失敗
            public const int ErrorTooLongText = -100005;		// 指定テキストが長すぎます
            public const int ErrorInvalidText = -100006;		// 不正なテキスト
            public const int ErrorNLPProcessFail = -100007;		// 言語処理で失敗しました
            public const int ErrorPRSProcessFail = -100008;		// 言語処理使用DBで失敗しました
            public const int ErrorSYNProcessFail = -100009;		// 音声合成処理で失敗しました
            public const int ErrorNotSupported = -100010;		// （機能は）未サポート
            public const int ErrorFileSystem = -100011;		// ファイルシステムエラー
            public const int ErrorBufferOverflow = -100012;		// バッファが不足
            public const int ErrorNotFinalized = -100013;		// |_VST_InitTTS 後、 VST_TermTTS が呼ばれていない。
            public const int ErrorFileNotFound = -100014;		// 少なくとも、発声環境設定ファイル、音声データファイル、辞書登録ファイル（部分的に）が見つからない
            public const int ErrorOutOfMemory = -100015;		// システム内のメモリ不足による
            public const int ErrorFatal = -100016;				// その他、重大なエラー。VST_InitTTSで返却される。
            public const int ErrorOutOfBuffer = -100017;		// 指定のバッファが不足、再度多い数値で実行してください
	
            //オプション番号
            public const int OptionAnalyzeReadSymbolType = 1; //記号の読み
            public const int OptionAnalyzeReadTelExpression = 2; //電話番号の読み
            public const int OptionAnalyzeReadNumberExpression = 3; //数字の読み
            public const int OptionAnalyzeReadEDateExpression = 4; //西暦部分を数字で読み上げを行う
            public const int OptionAnalyzeReadEnglishExpression = 5; //英語を読み上げを行う
	        public const int OptionAnalyzeRomajiMethod = 6; //ローマ字表記処理
            public const int OptionAnalyzeReadDateExpression = 7; //日付を読み上げを行う
            public const int OptionAnalyzeReadTimeExpression = 8; //時刻を読み上げを行う
            public const int OptionAnalyzeReadDayWExpression = 9; //曜日を読み上げを行う
            public const int OptionAnalyzeNasalConvertType = 10; //鼻音化実施条件
            public const int OptionAnalyzeUnvoicingConvertType = 11; //無声化実施条件
            public const int OptionAnalyzeUnvoicingPhraseEndConvertType = 12; //文末音素終端の無声化実施条件
            public const int OptionAnalyzeChoonConvertType = 13; //引く音実施条件
            public const int OptionAnalyzeEnableFurigana = 14; //振り仮名機能有無
            public const int OptionAnalyzeEnableFurigana2 = 15; //前のカタカナ再読(2文字)機能有無
            public const int OptionAnalyzeMaxPhraseOnsetsuNum = 16; //最大フレーズ音節数
            public const int OptionAnalyzeMaxAccentOnsetsuNum = 17; //最大アクセント句音節数
            public const int OptionAnalyzeMinEnglishChrNum = 18; //英字読みの最小処理文字数
            public const int OptionSpeechSpeed = 19; //速さ
            public const int OptionSpeechAccentAmp = 20; //アクセント幅
            public const int OptionSpeechIntonation = 21; //抑揚
            public const int OptionSpeechPitch = 22; //ピッチ
            public const int OptionSpeechPause = 23; //ポーズ長
            public const int OptionSpeechEndPauseLength = 24; //文末ポーズ長
            public const int OptionSpeechEcho = 25; //エコー
            public const int OptionSpeechEchoDelay = 26; //エコー遅延時間
            public const int OptionSpeechEchoRatio = 27; //エコー倍率
            /// <summary>
            /// Numbered 32 although it is listed between 27 and 28. The value passed is the number,
            /// not the position in this list.
            /// </summary>
            public const int OptionSpeechRapidSpeechRatio = 32; //発声速度
            public const int OptionSpeechVolume = 28; //音量
            public const int OptionSpeechVoiceDataSamplingRate = 29; //音声データのサンプリング周波数
            public const int OptionAnalyzeLanguage = 30; //発声言語の選択
            public const int OptionAnalyzeGender = 31; //声の性別の選択
	
            //設定内容
                    //、、	OptionAnalyzeReadSymbolType 
                    //、、	OptionAnalyzeReadTelExpression 
                    //、、	OptionAnalyzeReadNumberExpression 
                    //、、	OptionAnalyzeReadEDateExpression 
            public const int OptOff = 0; //しなライ
            /// <summary>
            /// These three values are shared by every option whose settings are listed under them
            /// below.
            /// </summary>
            public const int OptOn = 1; //すライ
            public const int OptAuto = 2; //自動
	
                    //OptionAnalyzeReadEnglishExpression
            public const int EnglishOnlyA = 0; //文字列のままで読む
            public const int EnglishDicEngA = 1; //１文字ごとにアルファベット読み上げ
            public const int EnglishOnlyDic = 3; //英字読み辞書だけ見て読む
            public const int EnglishRomaji = 4; //日本語読み上げ(ローマ字)
	
                    //OptionAnalyzeRomajiMethod
            public const int RomajiHepburn = 0; //ヘボン式
            public const int RomajiKunrei = 1; //訓令式
            public const int RomajiExtended = 2; //拡張ヘボン式
	
                    //OptionAnalyzeReadDateExpression
                    //、、OptOff 
                    //、、OptOn 

                    //OptionAnalyzeReadTimeExpression
                    //、、OptOff 
                    //、、OptOn 
	
                    //OptionAnalyzeReadDayWExpression
                    //、、OptOff 
                    //、、OptOn 
	
                    //OptionAnalyzeNasalConvertType
                    //、、OptOff 
                    //、、OptOn 

                    //OptionAnalyzeUnvoicingConvertType
                    //、、OptOff 
                    //、、OptAuto 
	
                    //OptionAnalyzeUnvoicingPhraseEndConvertType
                    //、、OptOff 
                    //、、OptOn 
	
                    //OptionAnalyzeChoonConvertType
                    //、、OptOff 
                    //、、OptOn 
	
                    //OptionAnalyzeEnableFurigana
                    //、、OptOff 
                    //、、OptOn 

                    //OptionAnalyzeEnableFurigana2
                    //、、OptOff 
                    //、、OptOn 
	
            //OptionSpeechSpeed		
                    //リソースチェック
						
            //OptionSpeechAccentAmp		
                    //リソースチェック
						
            //OptionSpeechIntonation	
                    //リソースチェック	
						
            //OptionSpeechPitch		
                    //リソースチェック	
						
            //OptionSpeechPause		
                    //リソースチェック

            //OptionSpeechEndPauseLength
                    //リソースチェック
						
            //OptionSpeechEcho		
                    //OptOff 
                    //OptOn
						
            //OptionSpeechEchoDelay	
                    //リソースチェック
						
            //OptionSpeechEchoRatio	
                    //リソースチェック	
						
                    //OptionSpeechRapidSpeechRatio
                    //リソースチェック	
						
            //OptionSpeechVolume		
                    //リソースチェック
						
	                //OptionAnalyzeLanguage
	                //仕様の通り、漢字かな,クレオール言語を選択できます
						
	                //OptionAnalyzeGender
	                //仕様の通り、VOICEにより、男性、女性だけ使えるVOICEが違います

            //OptionSpeechPCMFormatInfo
            public const int PcmFormatSamplingRate08 = 8000; //サンプリング周波数8kHz
            public const int PcmFormatSamplingRate11 = 11025; //サンプリング周波数11.025kHz
            public const int PcmFormatSamplingRate16 = 16000; //サンプリング周波数16kHz
            public const int PcmFormatSamplingRate22 = 22050; //サンプリング周波数22.05kHz
            public const int PcmFormatSamplingRate32 = 32000; //サンプリング周波数32kHz
            public const int PcmFormatSamplingRate44 = 44100; //サンプリング周波数44.1kHz
            public const int PcmFormatSamplingRate48 = 48000; //サンプリング周波数48kHz
            /// <summary>
            /// Format codes, separate from the sampling rates above. OutputToAudioStream only
            /// selects codes 1 and 2.
            /// </summary>
            public const int PcmFormatLinearPcm16 = 1; //リニアPCM 16bit
            public const int PcmFormatLinearPcm08 = 2; //リニアPCM 8bit
            public const int PcmFormatMLawPcm08  = 3; //Mu-Law 8bit

            /// <summary>
            /// 初期処理API
            /// </summary>
            /// <param name="reserved">Unused area</param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VST_InitTTS(string reserved);

            /// <summary>
            /// 終了処理API
            /// </summary>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VST_TermTTS();

            /// <summary>
            /// VST_OpenVoice
            /// </summary>
            /// <param name="workAreaSize"></param>
            /// <param name="voicePath"></param>
            /// <param name="userDicPath"></param>
            /// <param name="defOptionPath"></param>
            /// <param name="ttsVoice"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VST_OpenVoice(
                int workAreaSize,
                string voicePath,
                string userDicPath,
                string defOptionPath,
                ref IntPtr ttsVoice);

            /// <summary>
            /// VST_CloseVoice
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VST_CloseVoice(
                ref IntPtr ttsVoice);

            /// <summary>
            /// Voice Sommelier Option value get API
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="option"></param>
            /// <param name="value"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_GetOption(
                IntPtr ttsVoice,
                int option,
                out int value);

            /// <summary>
            /// Voice Sommelier Option value set API
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="option"></param>
            /// <param name="value"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_SetOption(
                IntPtr ttsVoice,
                int option,
                int value);

            /// <summary>
            /// Resets an specified option value
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="option"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_ResetOption(
                IntPtr ttsVoice,
                int option);

            /// <summary>
            /// Loads option file
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="filePath"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_LoadOption(
                IntPtr ttsVoice,
                string filePath);

            /// <summary>
            /// Saves all of the option
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="filePath"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_SaveOption(
                IntPtr ttsVoice,
                string filePath);

            /// <summary>
            /// Converting text data to wav file
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="text"></param>
            /// <param name="wavFilePath"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_TextToFile(
                IntPtr ttsVoice,
                string text,
                string wavFilePath);

            /// <summary>
            /// Converting pron data to wav file
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="pron"></param>
            /// <param name="wavFilePath"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_PronToFile(
                IntPtr ttsVoice,
                string pron,
                string wavFilePath);

            /// <summary>
            /// Converting text data to pron
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="text"></param>
            /// <param name="pronLen"></param>
            /// <param name="pron"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_TextToPron(
                IntPtr ttsVoice,
                string text,
                int pronLen,
                StringBuilder pron);

            /// <summary>
            /// Converting text data to pcm16 data
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="text"></param>
            /// <param name="pcmLength"></param>
            /// <param name="pcmBufPtr"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_TextToPcm16(
                IntPtr ttsVoice,
                string text,
                ref int pcmLength,
                ref IntPtr pcmBufPtr);

            /// <summary>
            /// Converting text data to pcm08 data
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="text"></param>
            /// <param name="pcmLength"></param>
            /// <param name="pcmBufPtr"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_TextToPcm08(
                IntPtr ttsVoice,
                string text,
                ref int pcmLength,
                ref IntPtr pcmBufPtr);

            /// <summary>
            /// Converting pron data to pcm16 data
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="pron"></param>
            /// <param name="pcmLength"></param>
            /// <param name="pcmBufPtr"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_PronToPcm16(
                IntPtr ttsVoice,
                string pron,
                ref int pcmLength,
                ref IntPtr pcmBufPtr);

            /// <summary>
            /// Converting pron data to pcm08 data
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="pron"></param>
            /// <param name="pcmLength"></param>
            /// <param name="pcmBufPtr"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_PronToPcm08 (
                IntPtr ttsVoice,
                string pron,
                ref int pcmLength,
                ref IntPtr pcmBufPtr);

            /// <summary>
            /// Free pcm16 stream
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="pcmBufPtr"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_FreePcmBuffer16(
                IntPtr ttsVoice,
                IntPtr pcmBufPtr);

            /// <summary>
            /// Free pcm08 stream
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="pcmBufPtr"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_FreePcmBuffer08(
                IntPtr ttsVoice,
                IntPtr pcmBufPtr);

            /// <summary>
            /// Voice Sommelier Get current sound format
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="samplingRate"></param>
            /// <param name="pcmFormat"></param>
            /// <param name="channels"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_GetSoundFormat(
                IntPtr ttsVoice,
                ref int samplingRate,
                ref int pcmFormat,
                ref short channels);

            /// <summary>
            /// Voice Sommelier Set current sound format
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="samplingRate"></param>
            /// <param name="pcmFormat"></param>
            /// <param name="channels"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_SetSoundFormat(
                IntPtr ttsVoice,
                int samplingRate,
                int pcmFormat,
                short channels);

            /// <summary>
            /// VST_LockTTS
            /// </summary>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VST_LockTTS();

            /// <summary>
            /// VST_UnlockTTS
            /// </summary>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VST_UnlockTTS();

            /// <summary>
            /// Change user dictionary
            /// </summary>
            /// <param name="ttsVoice"></param>
            /// <param name="userDicPath"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTV_ChangeUserDic(
                IntPtr ttsVoice,
                string userDicPath);

            /// <summary>
            /// Converting hiragana user dictionary to shortcut text for CSV
            /// </summary>
            /// <param name="dicFilePath"></param>
            /// <param name="srcFilePath"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSD_ConvertUserDic(
                string dicFilePath,
                string srcFilePath);

            /// <summary>
            /// VST_OpenUtility
            /// </summary>
            /// <param name="util"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VST_OpenUtility(
                ref IntPtr util);

            /// <summary>
            /// VST_CloseUtility
            /// </summary>
            /// <param name="util"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VST_CloseUtility(
                ref IntPtr util);

            /// <summary>
            /// VSTU_AbortUtility
            /// </summary>
            /// <param name="util"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_AbortUtility(
                IntPtr util);

            /// <summary>
            /// VSTU_StopTalker
            /// </summary>
            /// <param name="util"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_StopTalker(
                IntPtr util);

            /// <summary>
            /// VSTU_PauseTalker
            /// </summary>
            /// <param name="util"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_PauseTalker(
                IntPtr util);

            /// <summary>
            /// VSTU_RestartTalker
            /// </summary>
            /// <param name="util"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_RestartTalker(
                IntPtr util);

            /// <summary>
            /// VSTU_TextToFile
            /// </summary>
            /// <param name="util"></param>
            /// <param name="ttsVoice"></param>
            /// <param name="text"></param>
            /// <param name="wavFilePath"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_TextToFile(
                IntPtr util,
                IntPtr ttsVoice,
                string text,
                string wavFilePath);

            /// <summary>
            /// VSTU_TextToHTx
            /// </summary>
            /// <param name="util"></param>
            /// <param name="ttsVoice"></param>
            /// <param name="text"></param>
            /// <param name="htxFilePath"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_TextToHTx(
                IntPtr util,
                IntPtr ttsVoice,
                string text,
                string htxFilePath);

            /// <summary>
            /// VSTU_TextToWordPron
            /// </summary>
            /// <param name="util"></param>
            /// <param name="ttsVoice"></param>
            /// <param name="text"></param>
            /// <param name="wordPronLen"></param>
            /// <param name="wordPron"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_TextToWordPron(
                IntPtr util,
                IntPtr ttsVoice,
                string text,
                int wordPronLen,
                StringBuilder wordPron);

            /// <summary>
            /// VSTU_FileToFile
            /// </summary>
            /// <param name="util"></param>
            /// <param name="ttsVoice"></param>
            /// <param name="textFilePath"></param>
            /// <param name="wavFilePath"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_FileToFile(
                IntPtr util,
                IntPtr ttsVoice,
                string textFilePath,
                string wavFilePath);

            /// <summary>
            /// VSTU_TextTalker
            /// </summary>
            /// <param name="util"></param>
            /// <param name="ttsVoice"></param>
            /// <param name="text"></param>
            /// <param name="wndHandle"></param>
            /// <param name="param"></param>
            /// <param name="sync"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_TextTalker(
                IntPtr util,
                IntPtr ttsVoice,
                string text,
                IntPtr wndHandle,
                int param,
                short sync);

            /// <summary>
            /// VSTU_PronTalker
            /// </summary>
            /// <param name="util"></param>
            /// <param name="ttsVoice"></param>
            /// <param name="pron"></param>
            /// <param name="wndHandle"></param>
            /// <param name="param"></param>
            /// <param name="sync"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_PronTalker(
                IntPtr util,
                IntPtr ttsVoice,
                string pron,
                IntPtr wndHandle,
                int param,
                short sync);

            /// <summary>
            /// VSTU_FileToHTx
            /// </summary>
            /// <param name="util"></param>
            /// <param name="ttsVoice"></param>
            /// <param name="textFilePath"></param>
            /// <param name="htxFilePath"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_FileToHTx(
                IntPtr util,
                IntPtr ttsVoice,
                string textFilePath,
                string htxFilePath);

            /// <summary>
            /// VSTU_FileTalker
            /// </summary>
            /// <param name="util"></param>
            /// <param name="ttsVoice"></param>
            /// <param name="textFilePath"></param>
            /// <param name="wndHandle"></param>
            /// <param name="param"></param>
            /// <param name="sync"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_FileTalker(
                IntPtr util,
                IntPtr ttsVoice,
                string textFilePath,
                IntPtr wndHandle,
                int param,
                short sync);

            /// <summary>
            /// VSTU_HTxTalker
            /// </summary>
            /// <param name="util"></param>
            /// <param name="ttsVoice"></param>
            /// <param name="htxFilePath"></param>
            /// <param name="wndHandle"></param>
            /// <param name="param"></param>
            /// <param name="sync"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_HTxTalker(
                IntPtr util,
                IntPtr ttsVoice,
                string htxFilePath,
                IntPtr wndHandle,
                int param,
                short sync);

            /// <summary>
            /// VSTU_HTxToFile
            /// </summary>
            /// <param name="util"></param>
            /// <param name="ttsVoice"></param>
            /// <param name="htxFilePath"></param>
            /// <param name="wavFilePath"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSTU_HTxToFile(
                IntPtr util,
                IntPtr ttsVoice,
                string htxFilePath,
                string wavFilePath);

            /// <summary>
            /// VSP_InitPlayLibrary
            /// </summary>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSP_InitPlayLibrary();

            /// <summary>
            /// VSP_TermPlayLibrary
            /// </summary>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSP_TermPlayLibrary();

            /// <summary>
            /// VSP_OpenPlayer
            /// </summary>
            /// <param name="player"></param>
            /// <param name="samplesParSec"></param>
            /// <param name="pcmFormat"></param>
            /// <param name="channels"></param>
            /// <param name="wndHandle"></param>
            /// <param name="param"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSP_OpenPlayer(
                ref IntPtr player,
                int samplesParSec,
                int pcmFormat,
                short channels,
                IntPtr wndHandle,
                int param);

            /// <summary>
            /// VSP_ClosePlayer
            /// </summary>
            /// <param name="player"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int  VSP_ClosePlayer(
                ref IntPtr player);

            /// <summary>
            /// VSPP_IsPlaying
            /// </summary>
            /// <param name="player"></param>
            /// <param name="playing"></param>
            /// <param name="pause"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSPP_IsPlaying(
                IntPtr player,
                ref short playing,
                ref short pause);

            /// <summary>
            /// VSPP_Stop
            /// </summary>
            /// <param name="player"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSPP_Stop(
                IntPtr player);

            /// <summary>
            /// VSPP_Pause
            /// </summary>
            /// <param name="player"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSPP_Pause(
                IntPtr player);

            /// <summary>
            /// VSPP_Restart
            /// </summary>
            /// <param name="player"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSPP_Restart(
                IntPtr player);

            /// <summary>
            /// VSPP_AddPcmData
            /// </summary>
            /// <param name="player"></param>
            /// <param name="pcmDataLen"></param>
            /// <param name="pcmData"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSPP_AddPcmData(
                IntPtr player,
                uint pcmDataLen,
                IntPtr pcmData);

            /// <summary>
            /// VSPP_GetPosition
            /// </summary>
            /// <param name="player"></param>
            /// <param name="timeMS"></param>
            /// <returns></returns>
            [DllImport("VST.dll")]
            public static extern int VSPP_GetPosition(
                IntPtr player,
                ref int timeMS);

            /// <summary>
            /// 初期処理API
            /// </summary>
            /// <returns></returns>
            public static int VST_InitTTS()
            {
                try
                {
                    // null goes to the reserved argument.
                    return VST_InitTTS(null);
                }
                catch
                {
                    // Any exception, such as a missing VST.dll, becomes ErrorFatal. Init then sees
                    // a failed start instead of an exception, and VST_OpenUtility is never called.
                    return ErrorFatal;
                }
            }
        }
    }
}
