/*
 * Decodes an MP3 file with NLayer's MpegFile into interleaved 16-bit little-endian PCM for a
 * millisecond range. InitAudioDecode opens and seeks the file and sets remain to the range's
 * output bytes. GetNextPcm converts float samples and counts remain down to zero. EndDecode,
 * CloseAudioFile and Dispose all release the file, while GetPlayTime opens a separate MpegFile and
 * leaves the decoding state alone.
 */
using System;
using NLayer;

namespace Velvevio.Utility.Audio.Decoder
{
    /// <summary>
    /// MP3ファイルのデコーダ（NLayer で復号して 16bit PCM にする）
    /// </summary>
    public class Mp3Decoder : IAudioDecoder
    {
        private MpegFile file;

        private float[] samples = new float[0];

        /// <summary>
        /// 範囲の残りのバイト数
        /// </summary>
        private long remain;

        public int InitAudioDecode(string target, int startTime, int endTime, SoundInfo soundInfo)
        {
            this.CloseAudioFile();
            try
            {
                this.file = new MpegFile(target);
                // Length is treated as bytes of float samples, so dividing by channels times four
                // gives sample frames: 352800 bytes of stereo is 44100 frames.
                long frames = this.file.Length / (this.file.Channels * sizeof(float));
                if (frames == 0)
                {
                    // No MPEG frame was found: not an MP3 file.
                    throw new FormatException(target);
                }
                // A 1500 ms start at 44100 Hz is frame 66150, clamped to the last frame.
                long first = Math.Min(frames, (long)startTime * this.file.SampleRate / 1000);
                long last = (endTime <= 0) ? frames : Math.Min(frames, (long)endTime * this.file.SampleRate / 1000);
                this.file.Time = TimeSpan.FromSeconds((double)first / this.file.SampleRate);
                // Output size counts 2 bytes per 16-bit sample: frames 66150 to 88200 in stereo
                // give 88200 bytes, and an end before the start gives 0.
                this.remain = Math.Max(0, last - first) * this.file.Channels * 2;
                soundInfo.Set(this.file.SampleRate, this.file.Channels, 1, 0, this.remain);
                // remain is a long, so the returned size is capped at int.MaxValue.
                return (int)Math.Min(this.remain, int.MaxValue);
            }
            catch (Exception)
            {
                // A missing, locked or unreadable file.
                this.CloseAudioFile();
                return -1;
            }
        }

        public int GetNextPcm(byte[] buffer, int offset, int length)
        {
            if (this.file == null)
            {
                return 0;
            }
            // The count is in samples, rounded down to whole frames so the channels stay
            // interleaved: 4099 bytes in stereo gives 2049 samples, then 2048.
            int count = (int)Math.Min(length, this.remain) / 2;
            count -= count % this.file.Channels;
            if (this.samples.Length < count)
            {
                this.samples = new float[count];
            }
            int total = 0;
            while (total < count)
            {
                int read = this.file.ReadSamples(this.samples, total, count - total);
                if (read <= 0)
                {
                    break;
                }
                total += read;
            }
            for (int i = 0; i < total; i++)
            {
                // Floats are scaled to the 16-bit range and clipped, so 1.2 becomes 39320 and then
                // 32767; the low byte is written first.
                int value = (int)Math.Round(this.samples[i] * 32767.0f);
                short sample = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, value));
                buffer[offset + i * 2] = (byte)sample;
                buffer[offset + i * 2 + 1] = (byte)(sample >> 8);
            }
            this.remain -= total * 2;
            return total * 2;
        }

        public int GetPlayTime(string target, int startTime, int endTime)
        {
            try
            {
                using (MpegFile mpeg = new MpegFile(target))
                {
                    long total = (long)mpeg.Duration.TotalMilliseconds;
                    long last = (endTime <= 0) ? total : Math.Min(total, endTime);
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
            if (this.file != null)
            {
                this.file.Dispose();
                this.file = null;
            }
            this.remain = 0;
        }

        public void Dispose()
        {
            this.CloseAudioFile();
        }
    }
}
