namespace Velvevio.Utility.Audio.Encoder
{
    /// <summary>
    /// 16bit PCM を音声ファイルに書くエンコーダ
    /// </summary>
    public interface IAudioEncoder
    {
        /// <summary>
        /// path に soundInfo の形式（Frequency, Channels, EncBitrate）のファイルを書き始める
        /// </summary>
        void initAudioEncode(string path, SoundInfo soundInfo);

        /// <summary>
        /// PCM を length バイト書く。pcm が null ならファイルを書き終えて閉じる
        /// </summary>
        unsafe void encode(byte* pcm, uint length);
    }
}
