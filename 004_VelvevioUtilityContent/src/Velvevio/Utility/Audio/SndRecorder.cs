/*
 * Records 16-bit PCM either from the first wave-in device (Init, then Start, with data arriving in
 * OnDataAvailable) or from caller buffers (InitFeedData, then FeedRecordData), and sends both
 * through Process. Process removes the post-resume skip, filters, applies gain with clipping and
 * reports peaks, then collects the data into 10 ms frames. WriteFrame encodes each frame to WAV or
 * MP3, reduces it to waveform points and passes it to the phrase detector. EndSession flushes the
 * partial frame, closes the writer, notifies the end state and releases WaitForProcessFinish.
 * Session state is shared by the caller, the device callback and the asynchronous stop worker, all
 * under the sync lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using NAudio.Dsp;
using NAudio.Wave;
using Velvevio.Utility.Audio.Encoder;

namespace Velvevio.Utility.Audio
{
    /// <summary>
    /// 録音: 録音デバイス（NAudio の WinMM WaveInEvent、Windows のみ）か FeedRecordData で渡された
    /// 16bit PCM にハイパスフィルタと増幅を掛け、ファイルに書き、句を検出して通知する
    /// </summary>
    public class SndRecorder : IDisposable
    {
        /// <summary>
        /// Guards the session state; taken by the public calls that touch a session, by the device
        /// data callback and by the worker that Stop queues in asynchronous mode.
        /// </summary>
        private readonly object sync = new object();

        private readonly PhraseDetector detector = new PhraseDetector();

        /// <summary>
        /// Starts set so that WaitForProcessFinish returns at once when no session has run;
        /// BeginSession resets it and EndSession sets it again.
        /// </summary>
        private readonly ManualResetEventSlim finished = new ManualResetEventSlim(true);

        private RecordCallBack recordCallBack;

        private FeedRecordCallBack feedRecordCallBack;

        private PeakLevelCallBack peakLevelCallBack;

        private WaveInEvent waveIn;

        private IAudioEncoder writer;

        private WaveFormat format;

        /// <summary>
        /// 録音中（Start または InitFeedData から終わりの通知まで）
        /// </summary>
        private bool active;

        private bool paused;

        private bool feeding;

        private bool synchronous = true;

        private bool startImmediate = true;

        /// <summary>
        /// 最初の有声を待っている（その前の無声は書かない）
        /// </summary>
        private bool waitingVoice;

        /// <summary>
        /// PCM bytes passed on in this session; checked against maxFileSize before each frame is
        /// written.
        /// </summary>
        private long fileBytes;

        /// <summary>
        /// Defaults to the largest 32-bit unsigned value.
        /// </summary>
        private long maxFileSize = uint.MaxValue;

        /// <summary>
        /// Bytes still to discard after Restart, always a whole number of sample frames.
        /// </summary>
        private int skipBytes;

        /// <summary>
        /// Size of the pieces each FeedRecordData buffer is split into; int.MaxValue means one
        /// piece.
        /// </summary>
        private int feedBlockSize;

        /// <summary>
        /// 0xFFFF is full scale, giving a factor of 1 in Process; fed data ignores this value.
        /// </summary>
        private uint audioVolume = 0xFFFF;

        private uint playMute;

        private float boostTimes = 1.0f;

        private bool hiPass;

        private int cutOffFreq;

        private int filterOrder;

        /// <summary>
        /// Built lazily by Process with one row per channel and filterOrder stages; set to null
        /// whenever the settings or the session change, so it is rebuilt.
        /// </summary>
        private BiQuadFilter[,] filters;

        /// <summary>
        /// 書く前の 10 ms の区切り
        /// </summary>
        private byte[] frame = new byte[0];

        /// <summary>
        /// Bytes buffered in frame so far; framePeak is the largest absolute sample in them across
        /// all channels.
        /// </summary>
        private int frameFill;

        private int framePeak;

        /// <summary>
        /// 波形表示の点（8 または 16 フレームごとに絶対値が最大の標本）
        /// </summary>
        private readonly List<short> points = new List<short>();

        /// <summary>
        /// Sample frames since the last waveform point; pointValue holds the largest first-channel
        /// sample among them, and both carry over between Process calls.
        /// </summary>
        private int pointFrames;

        private short pointValue;

        public void SetRecordEvent(RecordCallBack callBack)
        {
            this.recordCallBack = callBack;
        }

        public void SetDetectEvent(DetectCallBack callBack)
        {
            this.detector.Notice = callBack;
        }

        public void SetFeedRecordEvent(FeedRecordCallBack callBack)
        {
            this.feedRecordCallBack = callBack;
        }

        public void SetPeakLevelEvent(PeakLevelCallBack callBack)
        {
            this.peakLevelCallBack = callBack;
        }

        /// <summary>
        /// 録音デバイスの名前（デバイスがなければ空）
        /// </summary>
        public string GetDeviceName()
        {
            // Only device 0 is consulted.
            return (0 < WaveInEvent.DeviceCount) ? WaveInEvent.GetCapabilities(0).ProductName : string.Empty;
        }

        /// <summary>
        /// 録音デバイスからの音量 (0～0xFFFF)
        /// </summary>
        public uint GetAudioVolume()
        {
            return this.audioVolume;
        }

        public void SetAudioVolume(uint volume)
        {
            this.audioVolume = volume;
        }

        /// <summary>
        /// 録音中の再生ミュートの設定（値を保持する）
        /// </summary>
        public bool GetPlayMute()
        {
            return this.playMute != 0;
        }

        public void SetPlayMute(uint mute)
        {
            this.playMute = mute;
        }

        /// <summary>
        /// デバイス録音の初期化。strTarget が null なら書かない（録音テスト）。speed は使わない
        /// </summary>
        /// <returns>1 成功、-1 ファイルを作れない、-3 録音中</returns>
        public int Init(string strTarget, SoundInfo soundInfo, int speed)
        {
            lock (this.sync)
            {
                if (this.active)
                {
                    return -3;
                }
                // A device from an earlier Init is released, and OnDataAvailable ignores its
                // events through the sender check.
                if (this.waveIn != null)
                {
                    this.waveIn.Dispose();
                    this.waveIn = null;
                }
                // With a null target no writer is made, so frames are still processed and reported
                // but not stored.
                if (!this.OpenWriter(strTarget, soundInfo))
                {
                    return -1;
                }
                // Marks the session as device-driven, so FeedRecordData refuses data until
                // InitFeedData is called.
                this.feeding = false;
                this.waveIn = new WaveInEvent();
                this.waveIn.WaveFormat = this.format;
                this.waveIn.DataAvailable += this.OnDataAvailable;
                return 1;
            }
        }

        /// <summary>
        /// デバイス録音を始める
        /// </summary>
        /// <returns>1 成功、-1 未初期化・録音中、-2 デバイスを開けない</returns>
        public int Start()
        {
            lock (this.sync)
            {
                if (this.waveIn == null || this.active)
                {
                    return -1;
                }
                try
                {
                    // If the device cannot start, no session begins and the recorder stays
                    // inactive.
                    this.waveIn.StartRecording();
                }
                catch (Exception)
                {
                    return -2;
                }
                this.BeginSession();
                return 1;
            }
        }

        /// <summary>
        /// 録音を止める。同期モードでは終わりの通知まで済ませて返り、非同期モードでは別スレッドで
        /// 済ませる（WaitForProcessFinish で待てる）
        /// </summary>
        public int Stop()
        {
            lock (this.sync)
            {
                if (!this.active)
                {
                    return 1;
                }
                if (this.waveIn != null)
                {
                    this.waveIn.StopRecording();
                }
                // In synchronous mode the buffered frame is written and the end is notified before
                // Stop returns.
                if (this.synchronous)
                {
                    this.EndSession(PhraseDetector.End);
                    return 1;
                }
            }
            // In asynchronous mode the end runs on a pool thread after the lock is released.
            // EndSession returns at once once the session has ended, so a second Stop made before
            // the worker runs only queues an item that does nothing.
            ThreadPool.QueueUserWorkItem(state =>
            {
                lock (this.sync)
                {
                    this.EndSession(PhraseDetector.End);
                }
            });
            return 1;
        }

        /// <summary>
        /// 一時停止（その間の音は捨てる）
        /// </summary>
        /// <returns>1 成功、-1 録音していない</returns>
        public int Pause()
        {
            lock (this.sync)
            {
                if (!this.active)
                {
                    return -1;
                }
                this.paused = true;
                return 1;
            }
        }

        /// <summary>
        /// 一時停止から再開する。再開直後の waitMills (ms) は捨てる
        /// </summary>
        public int Restart(int waitMills)
        {
            lock (this.sync)
            {
                if (!this.active)
                {
                    return -1;
                }
                this.paused = false;
                // Milliseconds become bytes through a 64-bit product. For example, 200 ms at 16000
                // Hz mono is 200 * 32000 / 1000 = 6400 bytes; the next line rounds this down to a
                // multiple of BlockAlign.
                this.skipBytes = (int)((long)waitMills * this.format.AverageBytesPerSecond / 1000);
                this.skipBytes -= this.skipBytes % this.format.BlockAlign;
                // Without immediate start, the silence after resuming is again dropped until the
                // first voiced frame.
                this.waitingVoice = !this.startImmediate;
                return 1;
            }
        }

        public bool IsPause()
        {
            return this.paused;
        }

        public bool IsMidstRecord()
        {
            return this.active;
        }

        /// <summary>
        /// FeedRecordData で渡すPCMの録音を始める
        /// </summary>
        /// <param name="maxBlockSize">一度に処理するバイト数</param>
        /// <param name="saveBuffering">使わない（ファイルに直接書く）</param>
        /// <returns>1 成功、-1 失敗</returns>
        public int InitFeedData(string strTarget, SoundInfo soundInfo, int maxBlockSize, bool saveBuffering)
        {
            lock (this.sync)
            {
                if (this.active || !this.OpenWriter(strTarget, soundInfo))
                {
                    return -1;
                }
                this.feeding = true;
                this.feedBlockSize = (0 < maxBlockSize) ? maxBlockSize : int.MaxValue;
                this.BeginSession();
                return 1;
            }
        }

        /// <summary>
        /// PCM を録音する。data が null ならその場で録音を終える（ファイルを閉じて End を通知する）
        /// </summary>
        /// <returns>録音中でなければ false</returns>
        public unsafe bool FeedRecordData(byte* data, int length)
        {
            // The unmanaged data is copied before the lock is taken; a null pointer gives an empty
            // buffer and ends the session below.
            byte[] buffer = new byte[(data == null) ? 0 : length];
            if (data != null)
            {
                Marshal.Copy((IntPtr)data, buffer, 0, length);
            }
            lock (this.sync)
            {
                if (!this.active || !this.feeding)
                {
                    return false;
                }
                if (data == null)
                {
                    this.EndSession(PhraseDetector.End);
                    return true;
                }
                // Each piece goes through Process on its own, which drops bytes past its last
                // whole sample frame. The loop stops with false as soon as a piece ends the
                // session, for example on the size limit.
                for (int offset = 0; offset < length; offset += this.feedBlockSize)
                {
                    if (!this.Process(buffer, offset, Math.Min(this.feedBlockSize, length - offset), false))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// true: Stop が終わりの通知まで済ませてから返る
        /// </summary>
        public void SetSynchronizeMode(bool synchronize)
        {
            this.synchronous = synchronize;
        }

        /// <summary>
        /// ファイルの最大サイズ（超えると TimeUpError で録音を終える）
        /// </summary>
        public void SetMaxFileSize(int sizeLow, int sizeHigh)
        {
            // Each half is cast to uint first so that the low half is not sign-extended: sizeHigh
            // 1 and sizeLow -1 give 0x1FFFFFFFF.
            this.maxFileSize = ((long)(uint)sizeHigh << 32) | (uint)sizeLow;
        }

        public void SetNonVoiceNoticeMills(int mills)
        {
            this.detector.NoticeMills = mills;
        }

        /// <summary>
        /// 符号化品質（MP3 の符号化は EncBitrate だけで決まるので使わない）
        /// </summary>
        public void SetEncodeQuality(int quality)
        {
        }

        /// <summary>
        /// false: 録音開始・再開の後、最初の有声まで書かない
        /// </summary>
        public void SetStartRecImmediate(bool startImmediate)
        {
            this.startImmediate = startImmediate;
        }

        /// <summary>
        /// ハイパスフィルタ（cutOffFreq Hz の2次フィルタを order 段）
        /// </summary>
        public void SetHiPassFilter(bool setFilter, int cutOffFreq, int order)
        {
            lock (this.sync)
            {
                this.hiPass = setFilter;
                this.cutOffFreq = cutOffFreq;
                this.filterOrder = order;
                // Clearing the filters makes Process rebuild them with the new settings on its
                // next block.
                this.filters = null;
            }
        }

        public void SetPhraseTailMargin(int marginMills)
        {
            this.detector.TailMargin = marginMills;
        }

        /// <summary>
        /// 録音した音を boostTimes 倍にする
        /// </summary>
        public void SetSoundBoost(bool soundBoost, float boostTimes)
        {
            // With boost off the factor is 1, so only the device volume applies.
            this.boostTimes = soundBoost ? boostTimes : 1.0f;
        }

        /// <summary>
        /// 録音の終わりの処理を waitTime 秒（-1 は無制限）待つ
        /// </summary>
        public void WaitForProcessFinish(int waitTime)
        {
            // Seconds are turned into milliseconds, and any negative value waits without limit.
            this.finished.Wait((waitTime < 0) ? -1 : waitTime * 1000);
        }

        /// <summary>
        /// 今の句をここで終えて通知する
        /// </summary>
        public void DetectPhraseCompulsory()
        {
            lock (this.sync)
            {
                if (this.active)
                {
                    this.detector.Force();
                }
            }
        }

        public void SetDetectParam(VoiceLessInfo voiceLessInfo)
        {
            this.detector.Param.Decibel = voiceLessInfo.Decibel;
            this.detector.Param.Mills = voiceLessInfo.Mills;
        }

        public void GetDetectParam(VoiceLessInfo voiceLessInfo)
        {
            // Fills the object the caller passes in.
            voiceLessInfo.Decibel = this.detector.Param.Decibel;
            voiceLessInfo.Mills = this.detector.Param.Mills;
        }

        public void Dispose()
        {
            lock (this.sync)
            {
                // Ends any running session as a normal end before releasing the device.
                this.EndSession(PhraseDetector.End);
                if (this.waveIn != null)
                {
                    this.waveIn.Dispose();
                    this.waveIn = null;
                }
            }
        }

        private void OnDataAvailable(object sender, WaveInEventArgs e)
        {
            lock (this.sync)
            {
                if (sender == this.waveIn)
                {
                    this.Process(e.Buffer, 0, e.BytesRecorded, true);
                }
            }
        }

        private bool OpenWriter(string target, SoundInfo soundInfo)
        {
            // The format is 16-bit PCM at the requested rate and channel count, whether or not a
            // file is written.
            this.format = new WaveFormat(soundInfo.Frequency, 16, soundInfo.Channels);
            this.writer = null;
            if (target == null)
            {
                return true;
            }
            // A zero bitrate selects WAV and any other value MP3; the previous writer has already
            // been cleared if this encoder fails to start.
            IAudioEncoder encoder = (soundInfo.EncBitrate == 0) ? (IAudioEncoder)new WavEncoder() : new Mp3Encoder();
            try
            {
                encoder.initAudioEncode(target, soundInfo);
            }
            catch (Exception)
            {
                return false;
            }
            this.writer = encoder;
            return true;
        }

        private void BeginSession()
        {
            this.active = true;
            this.paused = false;
            this.waitingVoice = !this.startImmediate;
            this.fileBytes = 0;
            this.skipBytes = 0;
            // One frame holds 10 ms of sample frames, for example 441 * 4 = 1764 bytes at 44100 Hz
            // stereo; rates below 100 Hz still get one sample frame.
            this.frame = new byte[Math.Max(1, this.format.SampleRate / 100) * this.format.BlockAlign];
            this.frameFill = 0;
            this.framePeak = 0;
            this.pointFrames = 0;
            this.pointValue = 0;
            this.filters = null;
            this.finished.Reset();
            this.detector.Begin(this.format.SampleRate);
        }

        /// <summary>
        /// 録音の終わり: 残りを書き、ファイルを閉じ、句と state を通知する
        /// </summary>
        private void EndSession(int state)
        {
            if (!this.active)
            {
                return;
            }
            // Only a normal end flushes the partial frame; error ends come from inside WriteFrame.
            if (state == PhraseDetector.End && 0 < this.frameFill)
            {
                this.WriteFrame();
            }
            // WriteFrame can itself end the session on the size limit or a write error, having
            // already notified that state.
            if (!this.active)
            {
                return;
            }
            this.active = false;
            this.paused = false;
            if (this.waveIn != null)
            {
                this.waveIn.StopRecording();
            }
            if (this.writer != null)
            {
                unsafe
                {
                    // A null buffer of zero length is passed to tell the writer that the data has
                    // ended.
                    this.writer.encode(null, 0);
                }
                this.writer = null;
            }
            if (this.recordCallBack != null)
            {
                // An empty block tells the record callback that no more data follows.
                this.recordCallBack(new byte[0], 0);
            }
            // The detector gets the end state before finished is set, so WaitForProcessFinish
            // returns only after this call.
            this.detector.Finish(state);
            this.finished.Set();
        }

        /// <summary>
        /// 録音した PCM の一塊を処理する
        /// </summary>
        /// <returns>録音が続いていれば true</returns>
        private bool Process(byte[] data, int offset, int count, bool fromDevice)
        {
            // Paused data is dropped while the session is still reported as running.
            if (!this.active || this.paused)
            {
                return this.active;
            }
            // The skip after Restart is taken from the front of this block and may span several
            // blocks.
            int skip = Math.Min(this.skipBytes, count);
            this.skipBytes -= skip;
            offset += skip;
            count -= skip;
            int channels = this.format.Channels;
            int samples = count / 2;
            // Only whole sample frames are processed; for example, 7 bytes of stereo give 3
            // samples, trimmed to 2.
            samples -= samples % channels;
            if (samples == 0)
            {
                return true;
            }
            if (this.hiPass && this.filters == null)
            {
                // Each channel gets its own chain of at least one high-pass stage with Q 0.7071,
                // so interleaved channels keep separate filter state.
                this.filters = new BiQuadFilter[channels, Math.Max(1, this.filterOrder)];
                for (int c = 0; c < channels; c++)
                {
                    for (int k = 0; k < this.filters.GetLength(1); k++)
                    {
                        this.filters[c, k] = BiQuadFilter.HighPassFilter(this.format.SampleRate, this.cutOffFreq, 0.7071f);
                    }
                }
            }
            // Device data is scaled by volume and boost, fed data by boost alone; for example,
            // volume 0x7FFF with boost 2 gives about 1.0.
            float gain = this.boostTimes * (fromDevice ? this.audioVolume / (float)0xFFFF : 1.0f);
            byte[] pcm = new byte[samples * 2];
            int peakL = 0;
            int peakR = 0;
            for (int i = 0; i < samples; i++)
            {
                // Little-endian 16-bit sample; i % channels picks its channel's filters.
                float value = (short)(data[offset + i * 2] | (data[offset + i * 2 + 1] << 8));
                if (this.hiPass)
                {
                    for (int k = 0; k < this.filters.GetLength(1); k++)
                    {
                        value = this.filters[i % channels, k].Transform(value);
                    }
                }
                // Rounded and clipped to 16 bits: 20000 at gain 2 gives 40000, which is stored as
                // 32767.
                short sample = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(value * gain)));
                pcm[i * 2] = (byte)sample;
                pcm[i * 2 + 1] = (byte)(sample >> 8);
                // The absolute value of -32768 is limited to 32767.
                int level = Math.Min(short.MaxValue, Math.Abs((int)sample));
                // The first channel feeds peakL and the last channel feeds peakR; for mono both
                // read the same channel.
                if (i % channels == 0)
                {
                    peakL = Math.Max(peakL, level);
                }
                if (i % channels == channels - 1)
                {
                    peakR = Math.Max(peakR, level);
                }
            }
            if (this.peakLevelCallBack != null)
            {
                // The right peak is passed first.
                this.peakLevelCallBack(peakR, peakL);
            }
            if (this.recordCallBack != null)
            {
                this.recordCallBack(pcm, pcm.Length);
            }
            // Points start afresh for each block, while a partly built point carries over.
            this.points.Clear();
            int blockAlign = this.format.BlockAlign;
            // Copying stops as soon as WriteFrame ends the session, so the rest of the block is
            // discarded.
            for (int i = 0; i < pcm.Length && this.active; i += blockAlign)
            {
                Array.Copy(pcm, i, this.frame, this.frameFill, blockAlign);
                this.frameFill += blockAlign;
                for (int c = 0; c < channels; c++)
                {
                    this.framePeak = Math.Max(this.framePeak, Math.Min(short.MaxValue, Math.Abs((int)(short)(pcm[i + c * 2] | (pcm[i + c * 2 + 1] << 8)))));
                }
                if (this.frameFill == this.frame.Length)
                {
                    this.WriteFrame();
                }
            }
            if (this.feedRecordCallBack != null && 0 < this.points.Count)
            {
                this.feedRecordCallBack(this.points.ToArray(), this.points.Count, this.detector.ElapsedTime);
            }
            // Returns false when a frame write ended the session during this block.
            return this.active;
        }

        /// <summary>
        /// 溜めた区切りを書いて句検出に渡す
        /// </summary>
        private void WriteFrame()
        {
            // Voicing is judged for every frame, including frames dropped while waiting for voice.
            bool voiced = this.detector.IsVoice(this.framePeak);
            int length = this.frameFill;
            this.frameFill = 0;
            this.framePeak = 0;
            // While waiting for voice, unvoiced frames are not written, counted, drawn or passed
            // to the detector.
            if (this.waitingVoice && !voiced)
            {
                return;
            }
            this.waitingVoice = false;
            if (this.writer != null)
            {
                // Adds 44 bytes to the PCM bytes so far. For example, with a limit of 1000, 900
                // bytes written and a 160-byte frame, 1104 is over the limit: the frame is not
                // written and the session ends with TimeUpError.
                if (this.maxFileSize < 44 + this.fileBytes + length)
                {
                    this.EndSession(PhraseDetector.TimeUpError);
                    return;
                }
                try
                {
                    unsafe
                    {
                        fixed (byte* p = &this.frame[0])
                        {
                            this.writer.encode(p, (uint)length);
                        }
                    }
                }
                catch (IOException)
                {
                    // Only I/O failures end the session with WriteError; other exceptions
                    // propagate.
                    this.EndSession(PhraseDetector.WriteError);
                    return;
                }
            }
            // Counted even when there is no writer.
            this.fileBytes += length;
            // One point per 8 sample frames at 22050 Hz or below, otherwise per 16; for example,
            // 441 sample frames at 44100 Hz give 27 points and carry 9 frames over.
            int step = (this.format.SampleRate <= 22050) ? 8 : 16;
            for (int i = 0; i < length; i += this.format.BlockAlign)
            {
                // Only the first channel of each sample frame is read.
                short sample = (short)(this.frame[i] | (this.frame[i + 1] << 8));
                if (Math.Abs((int)this.pointValue) < Math.Abs((int)sample))
                {
                    this.pointValue = sample;
                }
                if (step <= ++this.pointFrames)
                {
                    this.points.Add(this.pointValue);
                    this.pointFrames = 0;
                    this.pointValue = 0;
                }
            }
            // The length is passed in sample frames.
            this.detector.Frame(voiced, length / this.format.BlockAlign);
        }
    }
}
