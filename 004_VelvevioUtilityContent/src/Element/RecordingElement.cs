/*
 * Holds recording settings: sampling rate, channel count, bits per sample, a pause detection
 * length and a silence detection level. The constructor sets 22050 Hz, 16 bits and one channel,
 * and the two detection values start at 0.
 */
namespace Velvevio.Utility.Content.Element
{
    /// <summary>
    /// 録音要素
    /// </summary>
    public class RecordingElement
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化を行うコンストラクタ
        /// </summary>
        public RecordingElement()
        {
            // At these defaults, one second of uncompressed samples takes 22050 × 16 / 8 × 1 =
            // 44100 bytes.
            this.SamplingRate = 22050;
            this.BitsPerSample = 16;
            this.Channels = 1;
        }

        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>
        /// サンプリングレート属性
        /// </summary>
        public int SamplingRate
        {
            get;
            set;
        }

        /// <summary>
        /// チャンネル数属性
        /// </summary>
        public int Channels
        {
            get;
            set;
        }

        /// <summary>
        /// 量子化ビット数属性
        /// </summary>
        public int BitsPerSample
        {
            get;
            set;
        }

        /// <summary>
        /// ポーズ検出時間
        /// </summary>
        public int PoseLength
        {
            get;
            set;
        }

        /// <summary>
        /// 無音検出レベル
        /// </summary>
        public int NoiseLevel
        {
            get;
            set;
        }

        #endregion // プロパティ
    }
}
