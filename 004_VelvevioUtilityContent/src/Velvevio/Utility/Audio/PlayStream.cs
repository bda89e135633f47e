/*
 * Produces the 16-bit PCM the output pulls for SndPlayer. Read drains the ready block, and
 * NextBlock refills it by overlap-adding Hann windows of 2 * hop frames taken from the source.
 * Each block advances the output by hop frames while the read position advances by hop *
 * SpeedRatio, which changes speed without changing pitch. Fill keeps input holding the source
 * frames the next window needs, reading more on demand and dropping frames already passed. Read
 * and Close share the object's lock, so Close waits for a running Read.
 */
using System;
using NAudio.Wave;

namespace Velvevio.Utility.Audio
{
    /// <summary>
    /// SndPlayer が音声出力に渡す PCM: デコーダの PCM を再生速度で伸縮し（ピッチはそのまま、
    /// 40 ms の窓を半分ずつ重ねて足す）、音量を掛け、ピークレベルと経過時間を通知する
    /// </summary>
    internal sealed class PlayStream : IWaveProvider
    {
        private readonly SndPlayer player;

        private readonly IWaveProvider source;

        private readonly int channels;

        /// <summary>
        /// 窓の半分（フレーム数）
        /// </summary>
        private readonly int hop;

        private readonly float[] window;

        /// <summary>
        /// 重ね合わせ中の出力（2 * hop フレーム）
        /// </summary>
        private readonly float[] acc;

        /// <summary>
        /// 読み込んだソース（インターリーブ）。先頭は inputStart フレーム目
        /// </summary>
        private float[] input;

        private int inputFrames;

        private long inputStart;

        /// <summary>
        /// 次の窓のソース上の位置（フレーム）
        /// </summary>
        private double position;

        private long sourceFrames;

        private bool sourceEnd;

        private bool leadIn = true;

        private readonly float[] ready;

        private int readyPos;

        private int readyCount;

        private byte[] bytes = new byte[0];

        private int peakL;

        private int peakR;

        private int peakFrames;

        private bool closed;

        /// <summary>
        /// 出力済みの位置（ソースの先頭からのフレーム数）
        /// </summary>
        private long elapsedFrames;

        public PlayStream(SndPlayer player, IWaveProvider source)
        {
            this.player = player;
            this.source = source;
            this.WaveFormat = source.WaveFormat;
            this.channels = source.WaveFormat.Channels;
            // hop is 20 ms of frames, e.g. 882 at 44100 Hz, so each window spans 40 ms.
            this.hop = Math.Max(1, source.WaveFormat.SampleRate / 50);
            this.window = new float[2 * this.hop];
            for (int n = 0; n < this.window.Length; n++)
            {
                // A periodic Hann window over 2 * hop frames. Two copies offset by hop sum to
                // exactly 1, so at normal speed the overlapped blocks keep the source level.
                this.window[n] = (float)(0.5 - 0.5 * Math.Cos(Math.PI * n / this.hop));
            }
            this.acc = new float[2 * this.hop * this.channels];
            this.ready = new float[this.hop * this.channels];
            // A silent half window before the start, so that the first samples are covered by two
            // windows like all others.
            this.input = new float[this.hop * this.channels];
            this.inputFrames = this.hop;
            this.inputStart = -this.hop;
            this.position = -this.hop;
        }

        public WaveFormat WaveFormat { get; private set; }

        /// <summary>
        /// 出力済みの位置（ソースの先頭からの ms）
        /// </summary>
        public int ElapsedTime
        {
            get { return (int)(this.elapsedFrames * 1000 / this.WaveFormat.SampleRate); }
        }

        /// <summary>
        /// 以後の Read は 0 を返す（読み込み中の Read が終わるのを待つ）
        /// </summary>
        public void Close()
        {
            lock (this)
            {
                this.closed = true;
            }
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            lock (this)
            {
                if (this.closed)
                {
                    return 0;
                }
                int want = count / 2;
                // Whole frames only: a count of 10 bytes in stereo gives 5 samples, trimmed to 4.
                want -= want % this.channels;
                float gain = this.player.Gain;
                // Peak interval in frames, at least 1; 100 ms at 44100 Hz is 4410.
                int intervalFrames = Math.Max(1, this.player.PeakIntervalTime * this.WaveFormat.SampleRate / 1000);
                int written = 0;
                while (written < want)
                {
                    if (this.readyPos == this.readyCount && !this.NextBlock())
                    {
                        break;
                    }
                    for (; written < want && this.readyPos < this.readyCount; written++, this.readyPos++)
                    {
                        // Samples are kept at 16-bit scale, so after the gain they are rounded and
                        // clamped directly to the short range.
                        float value = (float)Math.Round(this.ready[this.readyPos] * gain);
                        short sample = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, value));
                        buffer[offset + written * 2] = (byte)sample;
                        buffer[offset + written * 2 + 1] = (byte)(sample >> 8);
                        // The absolute value of -32768 is 32768, hence the clamp to 32767.
                        int level = Math.Min(short.MaxValue, Math.Abs((int)sample));
                        int channel = this.readyPos % this.channels;
                        // Channel 0 feeds the left peak and the last channel the right; for mono
                        // both come from the same sample, and peakFrames advances once per frame
                        // on the last channel.
                        if (channel == 0)
                        {
                            this.peakL = Math.Max(this.peakL, level);
                        }
                        if (channel == this.channels - 1)
                        {
                            this.peakR = Math.Max(this.peakR, level);
                            if (intervalFrames <= ++this.peakFrames)
                            {
                                // Passes right before left, matching the parameter order of
                                // SndPlayer.OnPeak.
                                this.player.OnPeak(this.peakR, this.peakL, this.ElapsedTime);
                                this.peakL = this.peakR = this.peakFrames = 0;
                            }
                        }
                    }
                }
                // A 0 result, returned once the stream is closed or the source has no more data,
                // is how the end of the data reaches the output.
                return written * 2;
            }
        }

        /// <summary>
        /// 次の窓を重ね合わせて hop フレーム（終端では残り）を ready に出す
        /// </summary>
        private bool NextBlock()
        {
            while (true)
            {
                // Window start rounded from the fractional position, which at 1.5x speed moves by
                // 1.5 * hop per block.
                long start = (long)Math.Round(this.position);
                if (this.sourceEnd && this.sourceFrames <= start)
                {
                    this.elapsedFrames = this.sourceFrames;
                    return false;
                }
                // Read once per block, so a speed change applies from the next block.
                double ratio = this.player.SpeedRatio;
                this.Fill(start, start + 2 * this.hop);
                int size = this.acc.Length;
                for (int i = 0; i < size; i++)
                {
                    long frame = start + i / this.channels;
                    // Index relative to inputStart. Fill keeps inputStart at or before start, so
                    // the index is never negative, and frames past the source end are skipped as
                    // silence.
                    int index = (int)(frame - this.inputStart) * this.channels + i % this.channels;
                    if (index < this.inputFrames * this.channels)
                    {
                        this.acc[i] += this.window[i / this.channels] * this.input[index];
                    }
                }
                int half = this.hop * this.channels;
                // The first half of acc now holds both overlapping windows summed and is final;
                // the second half moves down to wait for the next window.
                Array.Copy(this.acc, 0, this.ready, 0, half);
                Array.Copy(this.acc, half, this.acc, 0, half);
                Array.Clear(this.acc, half, half);
                this.position += this.hop * ratio;
                // The first block covers only the silent lead-in before frame 0 and is discarded.
                if (this.leadIn)
                {
                    this.leadIn = false;
                    continue;
                }
                int frames = this.hop;
                if (this.sourceEnd && this.sourceFrames < start + this.hop * ratio)
                {
                    // At the end, the last block is cut to the output frames that map onto the
                    // remaining source: with 300 source frames left and ratio 2, ceil(300 / 2) =
                    // 150 frames.
                    frames = (int)Math.Max(0, Math.Min(this.hop, Math.Ceiling((this.sourceFrames - start) / ratio)));
                }
                // Elapsed is the source frame where this window starts, so it is counted in source
                // time and at 2x speed runs twice as fast as playback.
                this.elapsedFrames = Math.Max(0, start);
                this.readyPos = 0;
                this.readyCount = frames * this.channels;
                // A block of 0 frames loops again, and the next pass then stops at the end check.
                if (0 < frames)
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// input が start から end の手前までのフレームを持つようにソースを読む（終端の先は 0 扱い）
        /// </summary>
        private void Fill(long start, long end)
        {
            // Drops frames before start, but never more than are buffered. If start lies past
            // them, the gap is read from the source below and dropped on a later call.
            int drop = (int)Math.Max(0, Math.Min(this.inputFrames, start - this.inputStart));
            Array.Copy(this.input, drop * this.channels, this.input, 0, (this.inputFrames - drop) * this.channels);
            this.inputFrames -= drop;
            this.inputStart += drop;
            int needed = (int)(end - this.inputStart);
            if (this.input.Length < needed * this.channels)
            {
                Array.Resize(ref this.input, needed * this.channels);
            }
            while (!this.sourceEnd && this.inputFrames < needed)
            {
                // Asks for all missing frames at once, but loops because the source may return
                // fewer.
                int want = (needed - this.inputFrames) * this.WaveFormat.BlockAlign;
                if (this.bytes.Length < want)
                {
                    this.bytes = new byte[want];
                }
                int read = this.source.Read(this.bytes, 0, want);
                if (read <= 0)
                {
                    this.sourceEnd = true;
                    break;
                }
                int samples = read / 2;
                for (int i = 0; i < samples; i++)
                {
                    // Little-endian 16-bit samples become floats at the same scale.
                    this.input[this.inputFrames * this.channels + i] = (short)(this.bytes[i * 2] | (this.bytes[i * 2 + 1] << 8));
                }
                this.inputFrames += samples / this.channels;
                this.sourceFrames += samples / this.channels;
            }
        }
    }
}
