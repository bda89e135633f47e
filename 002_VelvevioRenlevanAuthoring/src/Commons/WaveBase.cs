/*
 * An abstract base for classes that build WAV data. It defines a nested header struct holding the
 * format fields, namely ID, channel layout, sampling rate, data rate, block size, bit resolution
 * and data length, and gives it an Init reset.
 */
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Audio;

namespace Velvevio.Renlevan.Authoring.Commons
{
    /// <summary>
    ///WAVファイル（Waveフォーマット）のデータを作成する
    /// </summary>
    public abstract class WaveBase
    {
        /// <summary>
        /// Protected, so only derived classes can create an instance.
        /// </summary>
        protected WaveBase()
        {
        }

        /// <summary>
        /// WAVファイルヘッダ情報
        /// </summary>
        protected struct WaveFileHeader
        {
            /// <summary>
            /// 識別番号
            /// </summary>
            public short ID;

            /// <summary>
            /// チャンネル
            /// </summary>
            public Channel ChannelType;

            /// <summary>
            /// サンプリングレート
            /// </summary>
            public int SamplingRate;

            /// <summary>
            /// データ転送レート
            /// </summary>
            public int DataRate;

            /// <summary>
            /// ブロックサイズ
            /// </summary>
            public short BlockSize;

            /// <summary>
            /// 分解能ビット数
            /// </summary>
            public short ResolutionBit;

            /// <summary>
            /// waveデータのバイト数
            /// </summary>
            public uint WaveDataSize;

            /// <summary>
            /// 初期化
            /// </summary>
            public void Init()
            {
                // Init sets every numeric field to zero but sets the channel to Stereo, so the
                // rates, sizes and bit depth must be filled in after resetting.
                this.ID = 0;
                this.ChannelType = Channel.Stereo;
                this.SamplingRate = 0;
                this.DataRate = 0;
                this.BlockSize = 0;
                this.ResolutionBit = 0;
                this.WaveDataSize = 0;
            }
        }
    }
}
