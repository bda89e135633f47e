/*
 * Lazily created single player for two kinds of input: a path is played as an audio file clip, and
 * any other string is treated as text, converted by TtsSingleton and synthesized. SpeakAsync,
 * Pause, Resume and SpeakAsyncCancelAll change shared fields under one lock. SndPlayer reports
 * each stop through OnSoundPlayCompleted, which uses isPausing to tell a pause from a real end. A
 * pause stores the stop position for Resume. A real end sets State to Stop and raises
 * SoundPlayCompletedEvent. Peak reports are shifted so elapsed time counts from the clip start.
 */
using System;
using System.IO;
using Velvevio.Utility.Audio;
using Velvevio.Utility.Audio.Decoder;

namespace Velvevio.Renlevan.Player.Models
{
    /// <summary>
    /// 再生を行うシングルトンクラス。音声ファイルの範囲、またはテキストを TtsSingleton の現在の
    /// デコーダで合成した音声を SndPlayer で再生し、ピークレベルと再生の終わりを通知する。
    /// </summary>
    public sealed class AudioPlayerSingleton : IDisposable
    {
        /// <summary>
        /// 再生状態
        /// </summary>
        public enum PLAY_STATUS
        {
            Stop,
            Pause,
            Play,
        }

        /// <summary>
        /// MasterVolume の 1 段（0～10 段で SndPlayer の 0～0xFFFF）
        /// </summary>
        private const uint VOLUME_STEP = 0xFFFF / 10;

        private static volatile AudioPlayerSingleton instance;

        /// <summary>
        /// Guards target, the clip and pause fields and State between the public methods and the
        /// completion callback.
        /// </summary>
        private readonly object sync = new object();

        private SndPlayer sndPlayer;

        private IAudioDecoder wavDecoder;

        private IAudioDecoder mp3Decoder;

        /// <summary>
        /// 再生中の音声ファイルパス、または合成するテキスト
        /// </summary>
        private string target;

        /// <summary>
        /// 範囲の始めと終わり (ms)、テキストは 0, 0（全体）
        /// </summary>
        private uint clipBegin;
        private uint clipEnd;

        /// <summary>
        /// 今回の再生の始め (ms)、一時停止から再開したときはその位置
        /// </summary>
        private uint playBegin;

        /// <summary>
        /// Pause で止めている途中（その終わりは通知しない）
        /// </summary>
        private bool isPausing;

        /// <summary>
        /// 一時停止中で、pausedAt から再開できる
        /// </summary>
        private bool isPaused;
        /// <summary>
        /// Position (ms) passed to the completion callback when the pause took effect; Resume
        /// starts from here.
        /// </summary>
        private uint pausedAt;

        private bool disposed;

        /// <summary>
        /// 再生の終わり（最後まで再生したか SpeakAsyncCancelAll で止めたとき。一時停止では通知しない）
        /// </summary>
        public event EndCallBack SoundPlayCompletedEvent;

        /// <summary>
        /// ピークレベル（0～32767）と範囲の始めからの経過時間 (ms)
        /// </summary>
        public event PeakCallBack PeakLevelChangedEvent;

        private AudioPlayerSingleton()
        {
            this.wavDecoder = new WavDecoder();
            this.mp3Decoder = new Mp3Decoder();
            this.sndPlayer = new SndPlayer();
            this.sndPlayer.AddDecoder(this.wavDecoder);
            this.sndPlayer.AddDecoder(this.mp3Decoder);
            // テキストは最後に登録した合成デコーダに渡る
            this.sndPlayer.AddDecoder(TtsSingleton.Instance.Decoder);
            // Peaks go through OnPeakLevelChanged so the resume offset can be added before
            // listeners see them.
            this.sndPlayer.SetPeakEvent(this.OnPeakLevelChanged);
            this.State = PLAY_STATUS.Stop;
        }

        /// <summary>
        /// インスタンス取得
        /// </summary>
        public static AudioPlayerSingleton Instance
        {
            get
            {
                // The constructor reads TtsSingleton.Instance.Decoder, so the first access here
                // also goes through TtsSingleton.
                if (instance == null) instance = new AudioPlayerSingleton();
                return instance;
            }
        }

        /// <summary>
        /// 再生状態（PlayerCommands が設定し、再生が終わると Stop になる）
        /// </summary>
        public PLAY_STATUS State { get; set; }

        /// <summary>
        /// 音量（0～10）
        /// </summary>
        public int MasterVolume
        {
            // VOLUME_STEP is 65535/10 = 6553 by integer division; setting 7 stores 45871, and
            // reading it back gives 45871/6553 = 7. The top step, 10, gives 65530.
            get { return (int)(this.sndPlayer.GetMasterVolume() / VOLUME_STEP); }
            set { this.sndPlayer.SetMasterVolume((uint)value * VOLUME_STEP); }
        }

        /// <summary>
        /// 再生速度（SndPlayer の段階、2 が等速）
        /// </summary>
        public int PlaySpeed
        {
            get { return this.sndPlayer.PlaySpeed; }
            set { this.sndPlayer.PlaySpeed = value; }
        }

        /// <summary>
        /// TtsSingleton で切り替えた合成デコーダをテキストの渡し先にする
        /// </summary>
        public void ReflashDecorder()
        {
            // Calls AddDecoder again with the current TTS decoder; it must be called after
            // TtsSingleton changes its decoder.
            this.sndPlayer.AddDecoder(TtsSingleton.Instance.Decoder);
        }

        /// <summary>
        /// 音声ファイルの beginMs から endMs まで、またはテキスト全体の合成音声を再生する。
        /// 再生中の音は通知なしに替える。再生できなければすぐに終わりを通知する。
        /// </summary>
        public void SpeakAsync(string textOrAudioPath, uint beginMs, uint endMs)
        {
            lock (this.sync)
            {
                this.isPausing = false;
                this.isPaused = false;
                // The choice rests only on File.Exists, so a text string that happens to name an
                // existing file is played as that file.
                if (File.Exists(textOrAudioPath))
                {
                    this.target = textOrAudioPath;
                    this.clipBegin = beginMs;
                    this.clipEnd = endMs;
                }
                else
                {
                    // 音声合成向けに変換（ルビ・タグ・記号）
                    this.target = TtsSingleton.Instance.ConvertSpeechText(textOrAudioPath);
                    this.clipBegin = 0;
                    this.clipEnd = 0;
                }
                // playBegin starts at the clip start, so the peak offset is zero until a Resume.
                this.playBegin = this.clipBegin;
                // On success the method returns while playback runs; the end arrives later through
                // OnSoundPlayCompleted.
                if (this.sndPlayer.Play(this.target, this.playBegin, this.clipEnd, this.OnSoundPlayCompleted))
                {
                    return;
                }
            }
            // This runs after the lock is released and reports beginMs as the end position when
            // Play fails.
            this.OnSoundPlayCompleted((int)beginMs);
        }

        /// <summary>
        /// 一時停止する（Resume でその位置から再開）
        /// </summary>
        public void Pause()
        {
            lock (this.sync)
            {
                // When nothing is playing, no flag changes and a later Resume does nothing.
                if (this.sndPlayer.IsPlayed)
                {
                    // Set before Stop so the completion that Stop triggers is recorded as a pause,
                    // not reported as an end.
                    this.isPausing = true;
                    this.sndPlayer.Stop();
                }
            }
        }

        /// <summary>
        /// 一時停止した位置から再開する
        /// </summary>
        public void Resume()
        {
            lock (this.sync)
            {
                // isPaused becomes true only in the callback, so a Resume that arrives after Pause
                // but before that callback returns here.
                if (!this.isPaused)
                {
                    return;
                }
                this.isPaused = false;
                // Example: with a clip of 1000–5000 ms paused at 3000, playback restarts at 3000
                // and runs to 5000.
                this.playBegin = this.pausedAt;
                if (this.sndPlayer.Play(this.target, this.playBegin, this.clipEnd, this.OnSoundPlayCompleted))
                {
                    return;
                }
            }
            // If restarting fails, the end is reported at the paused position.
            this.OnSoundPlayCompleted((int)this.pausedAt);
        }

        /// <summary>
        /// 再生（一時停止中を含む）をやめる。終わりを通知する
        /// </summary>
        public void SpeakAsyncCancelAll()
        {
            bool wasPaused;
            lock (this.sync)
            {
                this.isPausing = false;
                // A paused player is not playing, so no callback would come; wasPaused lets the
                // end be reported below instead.
                wasPaused = this.isPaused;
                this.isPaused = false;
                if (this.sndPlayer.IsPlayed)
                {
                    // 終わりは出力が止まってから OnSoundPlayCompleted に届く
                    this.sndPlayer.Stop();
                    // isPausing was cleared above, so the callback that Stop triggers is reported
                    // as a real end.
                    return;
                }
            }
            // When the player was neither playing nor paused, no end event is raised.
            if (wasPaused)
            {
                this.OnSoundPlayCompleted((int)this.pausedAt);
            }
        }

        public void Dispose()
        {
            lock (this.sync)
            {
                // A second Dispose returns at once. Only the player and the two decoders created
                // in the constructor are disposed here, not the TTS decoder.
                if (this.disposed)
                {
                    return;
                }
                this.disposed = true;
                this.sndPlayer.Dispose();
                this.wavDecoder.Dispose();
                this.mp3Decoder.Dispose();
            }
        }

        /// <summary>
        /// 再生の終わり。Pause によるものは位置を覚えて通知しない
        /// </summary>
        private void OnSoundPlayCompleted(int endTime)
        {
            // The audio file is closed on every stop, pauses included, and this happens before the
            // lock is taken.
            this.sndPlayer.CloseAudioFile();
            lock (this.sync)
            {
                if (this.isPausing)
                {
                    this.isPausing = false;
                    this.isPaused = true;
                    // The stop position becomes the start for Resume.
                    this.pausedAt = (uint)endTime;
                    return;
                }
                // Only a real end sets State to Stop; a pause leaves State as the caller set it.
                this.State = PLAY_STATUS.Stop;
            }
            // The event is raised outside the lock, with the position where playback stopped.
            if (this.SoundPlayCompletedEvent != null)
            {
                this.SoundPlayCompletedEvent(endTime);
            }
        }

        /// <summary>
        /// ピークレベル。経過時間は範囲の始めから数える（再開後も）
        /// </summary>
        private void OnPeakLevelChanged(int levelR, int levelL, int elapsedTime)
        {
            if (this.PeakLevelChangedEvent != null)
            {
                // Example: with clipBegin 1000, a Resume from 3000 and a reported elapsed time of
                // 500, listeners receive 500 + 2000 = 2500.
                this.PeakLevelChangedEvent(levelR, levelL, elapsedTime + (int)(this.playBegin - this.clipBegin));
            }
        }
    }
}
