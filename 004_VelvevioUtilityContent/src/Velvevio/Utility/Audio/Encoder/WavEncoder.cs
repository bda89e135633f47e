/*
 * Streams 16-bit PCM into a WAV file. initAudioEncode writes a header with a zero data size, each
 * encode call appends bytes copied from unmanaged memory, and a null call rewrites the header with
 * the real size and closes the file. The stream field doubles as the open flag, and a new
 * initAudioEncode first finishes any file still open.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Velvevio.Utility.Audio.Encoder
{
    /// <summary>
    /// WAVファイル（44バイトのヘッダ + 16bit PCM）のエンコーダ
    /// </summary>
    public class WavEncoder : IAudioEncoder
    {
        private FileStream stream;

        private SoundInfo soundInfo;

        private byte[] buffer = new byte[0];

        public void initAudioEncode(string path, SoundInfo soundInfo)
        {
            unsafe
            {
                this.encode(null, 0);
            }
            this.soundInfo = soundInfo;
            this.stream = new FileStream(path, FileMode.Create, FileAccess.Write);
            // Placeholder header; its sizes are rewritten once the null call knows the data
            // length.
            WriteHeader(this.stream, soundInfo, 0);
        }

        public unsafe void encode(byte* pcm, uint length)
        {
            if (this.stream == null)
            {
                return;
            }
            if (pcm == null)
            {
                // Fill in the sizes now that the data length is known.
                long dataBytes = this.stream.Length - 44;
                // Relies on WriteHeader emitting exactly 44 bytes, so rewriting from offset 0
                // leaves the PCM untouched.
                this.stream.Seek(0, SeekOrigin.Begin);
                WriteHeader(this.stream, this.soundInfo, (uint)dataBytes);
                this.stream.Dispose();
                this.stream = null;
                return;
            }
            // The copy buffer only grows and is reused across calls.
            if (this.buffer.Length < length)
            {
                this.buffer = new byte[length];
            }
            Marshal.Copy((IntPtr)pcm, this.buffer, 0, (int)length);
            this.stream.Write(this.buffer, 0, (int)length);
        }

        /// <summary>
        /// 44バイトの PCM WAV ヘッダ
        /// </summary>
        internal static void WriteHeader(Stream stream, SoundInfo soundInfo, uint dataBytes)
        {
            // Two bytes per sample for each channel, so stereo gives 4.
            short blockAlign = (short)(soundInfo.Channels * 2);
            BinaryWriter writer = new BinaryWriter(stream, Encoding.ASCII);
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            // The RIFF size counts everything after these first 8 bytes: 36 header bytes plus the
            // data.
            writer.Write(dataBytes + 36);
            writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)soundInfo.Channels);
            writer.Write(soundInfo.Frequency);
            // Byte rate, e.g. 44100 Hz stereo gives 44100 * 4 = 176400.
            writer.Write(soundInfo.Frequency * blockAlign);
            writer.Write(blockAlign);
            writer.Write((short)16);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(dataBytes);
            // The writer is flushed but not disposed, because disposing a BinaryWriter closes the
            // stream it wraps, which encode still writes to.
            writer.Flush();
        }
    }
}
