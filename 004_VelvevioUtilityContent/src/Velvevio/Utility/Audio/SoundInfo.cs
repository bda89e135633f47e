using NAudio.Wave;

namespace Velvevio.Utility.Audio
{
    /// <summary>
    /// 音声の形式: デコーダがファイルから読み取った形式、または録音・エンコードで書く形式
    /// </summary>
    public class SoundInfo
    {
        /// <summary>
        /// サンプリング周波数 (Hz)
        /// </summary>
        public int Frequency;

        /// <summary>
        /// チャンネル数
        /// </summary>
        public int Channels;

        /// <summary>
        /// 1チャンネル1サンプルのバイト数（16bit PCM は 2）
        /// </summary>
        public int QuantumBytes;

        /// <summary>
        /// 符号化のビットレート (bps)、0 は PCM (WAV)
        /// </summary>
        public int EncBitrate;

        /// <summary>
        /// 符号化の種類: 0 PCM (WAV)、1 MP3
        /// </summary>
        public int EncType;

        /// <summary>
        /// 1秒あたりのPCMのバイト数
        /// </summary>
        public int BytesPerSec;

        /// <summary>
        /// デコードする範囲のPCMのバイト数
        /// </summary>
        public int BytesPerData;

        /// <summary>
        /// 16bit PCM の形式を記入する
        /// </summary>
        internal void Set(int frequency, int channels, int encType, int encBitrate, long dataBytes)
        {
            this.Frequency = frequency;
            this.Channels = channels;
            this.QuantumBytes = 2;
            this.EncType = encType;
            this.EncBitrate = encBitrate;
            this.BytesPerSec = frequency * channels * 2;
            this.BytesPerData = (int)System.Math.Min(dataBytes, int.MaxValue);
        }

        /// <summary>
        /// 16bit PCM としての WaveFormat
        /// </summary>
        internal WaveFormat ToWaveFormat()
        {
            return new WaveFormat(this.Frequency, 16, this.Channels);
        }
    }
}
