/*
 * Reads a WAV file with NAudio's WaveFileReader and serves 16-bit PCM for a millisecond range.
 * 16-bit PCM passes through directly, and other formats are converted through a sample provider.
 * InitAudioDecode seeks and sets remain in output bytes, and GetNextPcm counts it down. EndDecode,
 * CloseAudioFile and Dispose release the reader, while GetPlayTime opens its own reader.
 */
using System;
using NAudio.Wave;

namespace Velvevio.Utility.Audio.Decoder
{
    /// <summary>
    /// WAVファイルのデコーダ（PCM 8/16/24/32bit、浮動小数点は 16bit にして渡す）
    /// </summary>
    public class WavDecoder : IAudioDecoder
    {
        private WaveFileReader reader;

        private IWaveProvider pcm;

        /// <summary>
        /// 範囲の残りのバイト数
        /// </summary>
        private long remain;

        public int InitAudioDecode(string target, int startTime, int endTime, SoundInfo soundInfo)
        {
            this.CloseAudioFile();
            try
            {
                this.reader = new WaveFileReader(target);
                WaveFormat format = this.reader.WaveFormat;
                // Frames are counted in the file's own block size, for example 6 bytes for 24-bit
                // stereo.
                long frames = this.reader.Length / format.BlockAlign;
                long first = Math.Min(frames, (long)startTime * format.SampleRate / 1000);
                long last = (endTime <= 0) ? frames : Math.Min(frames, (long)endTime * format.SampleRate / 1000);
                // The reader is positioned in source bytes before any converter wraps it, so
                // conversion starts at the first frame.
                this.reader.Position = first * format.BlockAlign;
                this.pcm = (format.Encoding == WaveFormatEncoding.Pcm && format.BitsPerSample == 16)
                    ? this.reader : this.reader.ToSampleProvider().ToWaveProvider16();
                // remain is counted in 16-bit output bytes: one second of 44100 Hz 24-bit stereo
                // is 264600 source bytes but 176400 here.
                this.remain = Math.Max(0, last - first) * format.Channels * 2;
                soundInfo.Set(format.SampleRate, format.Channels, 0, 0, this.remain);
                return (int)Math.Min(this.remain, int.MaxValue);
            }
            catch (Exception)
            {
                // A missing, locked or non-WAV file.
                this.CloseAudioFile();
                return -1;
            }
        }

        public int GetNextPcm(byte[] buffer, int offset, int length)
        {
            if (this.pcm == null)
            {
                return 0;
            }
            // This is the block size of the 16-bit output, so want is rounded down to whole output
            // frames.
            int blockAlign = this.pcm.WaveFormat.BlockAlign;
            int want = (int)Math.Min(length, this.remain);
            want -= want % blockAlign;
            int total = 0;
            // Reads repeat because a provider may return fewer bytes than asked; a read of 0 ends
            // the loop.
            while (total < want)
            {
                int read = this.pcm.Read(buffer, offset + total, want - total);
                if (read <= 0)
                {
                    break;
                }
                total += read;
            }
            this.remain -= total;
            return total;
        }

        public int GetPlayTime(string target, int startTime, int endTime)
        {
            try
            {
                using (WaveFileReader file = new WaveFileReader(target))
                {
                    long total = (long)file.TotalTime.TotalMilliseconds;
                    long last = (endTime <= 0) ? total : Math.Min(total, endTime);
                    // The length comes from TotalTime rather than frames, and a start past the end
                    // yields 0.
                    return (int)Math.Max(0, last - startTime);
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public void EndDecode()
        {
            this.CloseAudioFile();
        }

        public void CloseAudioFile()
        {
            if (this.reader != null)
            {
                this.reader.Dispose();
                this.reader = null;
            }
            this.pcm = null;
            this.remain = 0;
        }

        public void Dispose()
        {
            this.CloseAudioFile();
        }
    }
}
