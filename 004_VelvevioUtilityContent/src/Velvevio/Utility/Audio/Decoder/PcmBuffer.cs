/*
 * Serves a byte range of an in-memory 16-bit PCM array to a decoder. Open turns a millisecond
 * range into start and end offsets. Read copies forward until the end and returns 0 there, and
 * Close drops the array so later reads also return 0.
 */
using System;
using System.IO;

namespace Velvevio.Utility.Audio.Decoder
{
    /// <summary>
    /// 合成した 16bit PCM の範囲を GetNextPcm に渡す（音声合成のデコーダが使う）
    /// </summary>
    internal sealed class PcmBuffer
    {
        private byte[] data;

        private int position;

        private int end;

        /// <summary>
        /// pcm の startTime から endTime (ms, 0 は終端まで) を読めるようにする
        /// </summary>
        /// <returns>範囲のバイト数</returns>
        internal int Open(byte[] pcm, int rate, int channels, int startTime, int endTime, SoundInfo soundInfo)
        {
            int blockAlign = channels * 2;
            long frames = pcm.Length / blockAlign;
            // At 22050 Hz mono, 1000 to 2000 ms gives frames 22050 to 44100, offsets 44100 to
            // 88200, and 44100 readable bytes.
            long first = Math.Min(frames, (long)startTime * rate / 1000);
            long last = (endTime <= 0) ? frames : Math.Min(frames, (long)endTime * rate / 1000);
            this.data = pcm;
            this.position = (int)(first * blockAlign);
            // Taking the larger of first and last keeps end at or after position, so an inverted
            // range reads as empty.
            this.end = (int)(Math.Max(first, last) * blockAlign);
            soundInfo.Set(rate, channels, 0, 0, this.end - this.position);
            return this.end - this.position;
        }

        internal int Read(byte[] buffer, int offset, int length)
        {
            if (this.data == null)
            {
                return 0;
            }
            int count = Math.Min(length, this.end - this.position);
            Array.Copy(this.data, this.position, buffer, offset, count);
            this.position += count;
            return count;
        }

        internal void Close()
        {
            this.data = null;
            this.position = 0;
            this.end = 0;
        }

        /// <summary>
        /// 無音を bytes バイト書く
        /// </summary>
        internal static void WriteSilence(Stream stream, int bytes)
        {
            // Zero bytes are silence in signed 16-bit PCM; a zero or negative count writes
            // nothing.
            if (0 < bytes)
            {
                stream.Write(new byte[bytes], 0, bytes);
            }
        }
    }
}
