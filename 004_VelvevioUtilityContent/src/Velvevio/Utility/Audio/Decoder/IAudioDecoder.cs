using System;

namespace Velvevio.Utility.Audio.Decoder
{
    /// <summary>
    /// 音声ファイルやテキストを 16bit PCM にするデコーダ（SndPlayer と SndDecoder が使う）
    /// </summary>
    public interface IAudioDecoder : IDisposable
    {
        /// <summary>
        /// target（ファイルパスまたはテキスト）の startTime から endTime (ms) までのデコードを始める。
        /// endTime が 0 または終端より後なら終端まで。
        /// </summary>
        /// <param name="soundInfo">読み取った形式を記入する</param>
        /// <returns>範囲のPCMのバイト数、デコードできなければ -1</returns>
        int InitAudioDecode(string target, int startTime, int endTime, SoundInfo soundInfo);

        /// <summary>
        /// 次のPCMを length バイトまで buffer に写す
        /// </summary>
        /// <returns>写したバイト数、範囲の終わりでは 0</returns>
        int GetNextPcm(byte[] buffer, int offset, int length);

        /// <summary>
        /// target の startTime から endTime (ms) までの再生時間 (ms)、読めなければ 0
        /// </summary>
        int GetPlayTime(string target, int startTime, int endTime);

        /// <summary>
        /// デコードを終える
        /// </summary>
        void EndDecode();

        /// <summary>
        /// 開いている音声を閉じる
        /// </summary>
        void CloseAudioFile();
    }
}
