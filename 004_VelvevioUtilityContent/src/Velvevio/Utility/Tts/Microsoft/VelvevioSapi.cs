/*
 * Adapts the System.Speech SpeechSynthesizer to the IVelvevioTts interface. Speed, Volume, Voice
 * and State pass straight through to the synthesizer. Speak, SpeakAsync, SpeakAsyncCancelAll,
 * Pause and Resume each run under the write lock of rwlock, so calls from different threads do not
 * interleave. The synthesizer's completion event is routed through OnSpeakCompleted, which
 * re-raises this wrapper's SpeakCompleted with empty arguments. TextToPron and TextToWordPron only
 * return 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Speech.AudioFormat;
using System.Speech.Synthesis;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Velvevio.Utility.Tts.Microsoft
{
    /// <summary>
    /// Wrapper for Microsoft SAPI (Speech Application Programming Interface)
    /// </summary>
    public class VelvevioSapi : IVelvevioTts
    {
        /// <summary>
        /// ロック
        /// </summary>
        protected ReaderWriterLockSlim rwlock;

        /// <summary>
        /// 音声合成
        /// </summary>
        private SpeechSynthesizer speech;

        /// <summary>
        /// 声が変更されると発生
        /// </summary>
        public event EventHandler<System.Speech.Synthesis.VoiceChangeEventArgs> VoiceChange
        {
            // Handlers are attached directly to the synthesizer's event, so subscribers receive
            // the SpeechSynthesizer as sender, not this wrapper.
            add
            {
                this.speech.VoiceChange += value;
            }
            remove
            {
                this.speech.VoiceChange -= value;
            }
        }

        /// <summary>
        /// 声の速さ取得
        /// </summary>
        public int Speed
        {
            // SpeechSynthesizer.Rate accepts -10 to 10, and values outside that range throw
            // ArgumentOutOfRangeException.
            get
            {
                return this.speech.Rate;
            }
            set
            {
                this.speech.Rate = value;
            }
        }

        /// <summary>
        /// 音量
        /// </summary>
        public int Volume
        {
            // SpeechSynthesizer.Volume accepts 0 to 100, and values outside that range throw.
            get
            {
                return this.speech.Volume;
            }
            set
            {
                this.speech.Volume = value;
            }
        }

        /// <summary>
        /// 声
        /// </summary>
        public string Voice
        {
            get
            {
                return this.speech.Voice.Name;
            }
            set
            {
                // A null or empty name keeps the current voice; SelectVoice throws if no installed
                // voice has the given name.
                if (!string.IsNullOrEmpty(value))
                {
                   this.speech.SelectVoice(value);
                }
            }
        }

        /// <summary>
        /// 音声合成機の状態
        /// </summary>
        public TtsState State
        {
            get
            {
                switch (speech.State)
                {
                    case SynthesizerState.Ready:
                        return TtsState.Ready;

                    case SynthesizerState.Speaking:
                        return TtsState.Speaking;

                    case SynthesizerState.Paused:
                        return TtsState.Paused;

                    // Any state other than the three mapped above is reported as Ready.
                    default:
                        return TtsState.Ready;
                }
            }
        }

        /// <summary>
        /// Creator
        /// </summary>
        public VelvevioSapi()
        {
            // With recursion supported, a thread that already holds the lock can enter it again
            // without a LockRecursionException.
            this.rwlock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            this.speech = new SpeechSynthesizer();
            // Subscribing here means every completion, cancelled ones included, passes through
            // OnSpeakCompleted.
            this.speech.SpeakCompleted += OnSpeakCompleted;
        }

        /// <summary>
        /// 合成の完了
        /// </summary>
        public event EventHandler SpeakCompleted;

        /// <summary>
        /// テキスト読み上げ
        /// </summary>
        /// <param name="textToSpeak"></param>
        public void Speak(string textToSpeak)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // The synchronous Speak blocks until speech ends while holding the write lock, so
                // calls from other threads wait until then.
                this.speech.Speak(textToSpeak);
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 非同期でテキスト読み上げ
        /// </summary>
        /// <param name="textToSpeak"></param>
        public void SpeakAsync(string textToSpeak)
        {
            this.rwlock.EnterWriteLock();
            try
            {
                // SpeakAsync returns once the prompt is queued, so the lock covers only the
                // queuing; Pause or Resume can take the lock while the prompt plays.
                this.speech.SpeakAsync(textToSpeak);
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 非同期テキスト読み上げのキャンセル
        /// </summary>
        public void SpeakAsyncCancelAll()
        {
            this.rwlock.EnterWriteLock();
            try
            {
                if (this.speech.State != SynthesizerState.Ready)
                {
                    // The loop polls until the synthesizer reports Ready; DoEvents pumps window
                    // messages meanwhile, so events posted to a UI thread can still be handled.
                    this.speech.SpeakAsyncCancelAll();
                    while (this.speech.State != SynthesizerState.Ready)
                    {
                        Application.DoEvents();
                        Thread.Sleep(1);
                    }
                }
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 読み上げを一時停止
        /// </summary>
        public void Pause()
        {
            this.rwlock.EnterWriteLock();
            try
            {
                this.speech.Pause();
            }
            finally
            {
                this.rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 読み上げを開始（一時停止の解除）
        /// </summary>
        public void Resume()
        {
            this.rwlock.EnterWriteLock();
            try
            {
                this.speech.Resume();
            }
            finally
            {
                this.rwlock.ExitWriteLock();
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
            // Any value other than 8 selects 16 bits and any count other than 1 selects stereo;
            // for example, 24 bits with 6 channels yields 16-bit stereo.
            AudioBitsPerSample bits = bitsPerSample == 8 ? AudioBitsPerSample.Eight : AudioBitsPerSample.Sixteen;
            AudioChannel channel = channelCount == 1 ? AudioChannel.Mono : AudioChannel.Stereo;
            SpeechAudioFormatInfo formatInfo = new SpeechAudioFormatInfo(samplesPerSecond, bits, channel);

            // No lock is taken here. The output stays redirected after this call, so later Speak
            // and SpeakAsync calls also write to this stream.
            this.speech.SetOutputToAudioStream(audioDestination, formatInfo);
            this.speech.Speak(textToSpeak);
        }

        /// <summary>
        /// 音声リスト取得
        /// </summary>
        /// <returns></returns>
        public List<string> GetVoices()
        {
            List<string> ret = new List<string>();

            // Only enabled voices are listed, so each returned name can be passed to the Voice
            // setter.
            var voices = speech.GetInstalledVoices();
            foreach (var voice in voices)
            {
                if (voice.Enabled)
                {
                    ret.Add(voice.VoiceInfo.Name);
                }
            }
            return ret;
        }

        /// <summary>
        /// テキストを発音変換
        /// </summary>
        /// <param name="text"></param>
        /// <param name="pron"></param>
        /// <returns></returns>
        public int TextToPron(string text, StringBuilder pron)
        {
            // No conversion is done: the result is always 0 and pron is left unchanged.
            return 0;
        }

        /// <summary>
        /// テキストを単語単位の発音変換
        /// </summary>
        /// <param name="text"></param>
        /// <param name="wordPron"></param>
        /// <returns></returns>
        public int TextToWordPron(string text, StringBuilder wordPron)
        {
            // Same as TextToPron: always returns 0 and leaves wordPron untouched.
            return 0;
        }

        /// <summary>
        /// 合成完了イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnSpeakCompleted(
            object sender,
            System.Speech.Synthesis.SpeakCompletedEventArgs e)
        {
            // When a prompt is cancelled while paused, the synthesizer is resumed, so later
            // prompts are not held back by the pause.
            if (e.Cancelled && this.speech.State == SynthesizerState.Paused)
            {
                this.speech.Resume();
            }

            if (this.SpeakCompleted != null)
            {
                // The original sender is forwarded, so subscribers receive the SpeechSynthesizer
                // rather than this wrapper.
                this.SpeakCompleted(sender, EventArgs.Empty);
            }
        }
    }
}
