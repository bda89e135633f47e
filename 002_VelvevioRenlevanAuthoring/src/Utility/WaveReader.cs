/*
 * Decodes WAV or MP3 audio as 16-bit PCM in consecutive time slices. Open probes the file with a
 * decoder picked by its extension and fills the header. Each Read reopens the decoder for the
 * range starting at the current position, splits the interleaved samples into left and right
 * arrays held in a MusicData, and advances the position. ReadCull reduces one such slice to one
 * signed byte per group of samples, for waveform display.
 */
using System;
using System.IO;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Utility.Audio;
using Velvevio.Utility.Audio.Decoder;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// 読み込んだ音声のPCMデータ（チャンネルごと）
    /// </summary>
    public class MusicData
    {
        /// <summary>
        /// チャンネル
        /// </summary>
        public enum Channel
        {
            Left,
            Right,
        }

        private short[] left;
        private short[] right;

        /// <summary>
        /// 初期化。モノラルは両チャンネルに同じデータを渡す
        /// </summary>
        public MusicData(short[] left, short[] right)
        {
            // For mono data both fields may hold the same array, so a change to one channel's
            // samples also changes the other.
            this.left = left;
            this.right = right;
        }

        /// <summary>
        /// チャンネルのデータを取得する
        /// </summary>
        /// <param name="channel">チャンネル</param>
        /// <returns>16bitのサンプル</returns>
        public short[] GetData(Channel channel)
        {
            return (channel == Channel.Left) ? this.left : this.right;
        }
    }

    /// <summary>
    /// 音声ファイル（WAV・MP3）を先頭から順に秒単位で読み込む。
    /// ファイルは読み込みのたびに音声ライブラリのデコーダで開いて閉じる
    /// </summary>
    public class WaveReader : WaveBase
    {
        /// <summary>WAVファイルヘッダ情報（デコード後の16bit PCM）</summary>
        protected WaveFileHeader header;

        private IAudioDecoder decoder;
        private string filePath;

        /// <summary>次に読み込む位置(ms)</summary>
        private int position;

        /// <summary>
        /// 音声ファイルを開く
        /// </summary>
        /// <param name="filename">音声ファイルのパス</param>
        /// <returns>読み込めない場合はfalse</returns>
        public bool Open(string filename)
        {
            this.header.Init();
            // The decoder is chosen by extension alone, compared case-insensitively; any extension
            // other than .mp3 goes to the WAV decoder.
            this.decoder = Path.GetExtension(filename).Equals(".mp3", StringComparison.OrdinalIgnoreCase)
                ? (IAudioDecoder)new Mp3Decoder() : new WavDecoder();
            SoundInfo info = new SoundInfo();
            // This call fills info and returns the data size, and a negative size means the file
            // cannot be read. The file is closed right away either way, because Read opens it
            // again for each slice.
            int size = this.decoder.InitAudioDecode(filename, 0, 0, info);
            this.decoder.CloseAudioFile();
            if (size < 0)
            {
                return false;
            }

            this.filePath = filename;
            this.position = 0;
            this.header.ChannelType = (Channel)info.Channels;
            this.header.SamplingRate = info.Frequency;
            this.header.DataRate = info.BytesPerSec;
            this.header.BlockSize = (short)(info.Channels * info.QuantumBytes);
            this.header.ResolutionBit = (short)(info.QuantumBytes * 8);
            this.header.WaveDataSize = (uint)size;
            return true;
        }

        /// <summary>
        /// 現在位置から指定秒数を読み込み、位置を進める
        /// </summary>
        /// <param name="seconds">読み込む長さ(秒)</param>
        /// <returns>読み込んだデータ。終端を越えた分は含まない</returns>
        public MusicData Read(double seconds)
        {
            // Seconds become whole milliseconds, so 0.5 gives 500. A length of zero or less reads
            // nothing.
            int length = (int)Math.Round(seconds * 1000);
            byte[] buffer = new byte[0];
            int total = 0;
            if (0 < length && this.decoder.InitAudioDecode(this.filePath, this.position, this.position + length, new SoundInfo()) > 0)
            {
                try
                {
                    // The buffer holds the byte count for the range plus one extra block. At 500
                    // ms and a DataRate of 176400, that is 88200 + 4 = 88204 bytes.
                    buffer = new byte[(int)((long)length * this.header.DataRate / 1000) + this.header.BlockSize];
                    int read;
                    while (total < buffer.Length && (read = this.decoder.GetNextPcm(buffer, total, buffer.Length - total)) > 0)
                    {
                        total += read;
                    }
                }
                finally
                {
                    this.decoder.CloseAudioFile();
                }
            }
            // The position moves by the requested length even when fewer bytes were decoded or
            // decoding failed, so reads past the end return empty data.
            this.position += length;

            // 16bit PCM, channels interleaved
            int channels = (this.header.ChannelType == Channel.Stereo) ? 2 : 1;
            // A trailing partial frame is dropped; 88204 bytes of stereo data give 22051 frames.
            int frames = total / (2 * channels);
            short[] left = new short[frames];
            short[] right = (channels == 2) ? new short[frames] : left;
            for (int i = 0; i < frames; i++)
            {
                int offset = i * 2 * channels;
                // Samples are little-endian: the low byte comes first and the high byte is shifted
                // up 8 bits.
                left[i] = (short)(buffer[offset] | (buffer[offset + 1] << 8));
                if (channels == 2)
                {
                    right[i] = (short)(buffer[offset + 2] | (buffer[offset + 3] << 8));
                }
            }
            return new MusicData(left, right);
        }

        /// <summary>
        /// 現在位置から指定秒数を読み込み、波形表示用に間引く。
        /// cullNum個ごとに絶対値の大きい方のサンプルを残し、上位8bitにする
        /// </summary>
        /// <param name="seconds">読み込む長さ(秒)</param>
        /// <param name="channel">チャンネル数。2なら左右の平均をとる</param>
        /// <param name="cullNum">1点にまとめるサンプル数</param>
        /// <returns>間引いたデータ</returns>
        public sbyte[] ReadCull(double seconds, int channel, int cullNum)
        {
            MusicData music = this.Read(seconds);
            short[] samples = music.GetData(MusicData.Channel.Left);
            short[] right = music.GetData(MusicData.Channel.Right);

            // The point count is rounded up. For example, 1000 samples with a cullNum of 300 give
            // 4 points, the last one covering samples 900 to 999. A cullNum of zero throws
            // DivideByZeroException.
            sbyte[] list = new sbyte[(samples.Length + cullNum - 1) / cullNum];
            for (int point = 0; point < list.Length; point++)
            {
                int max = 0;
                int end = Math.Min(samples.Length, (point + 1) * cullNum);
                for (int i = point * cullNum; i < end; i++)
                {
                    // When channel is 2 but the data is mono, the right array is the left one, so
                    // the average equals the sample. The sum is computed as an int, so it cannot
                    // overflow.
                    int value = (channel == 2) ? (samples[i] + right[i]) / 2 : samples[i];
                    // Keeps the value with the larger magnitude, along with its sign. On a tie,
                    // the earlier value stays.
                    if (Math.Abs(max) < Math.Abs(value))
                    {
                        max = value;
                    }
                }
                // The arithmetic shift keeps the top 8 bits with their sign: 32767 gives 127,
                // -32768 gives -128, and -1 gives -1.
                list[point] = (sbyte)(max >> 8);
            }
            return list;
        }
    }
}
