/*
 * Synthesizes speech with the inherited VoiceSommelier engine as 22050 Hz 16-bit mono PCM and
 * serves a range of it through a PcmBuffer. InitAudioDecode strips a leading pause marker and
 * synthesizes the rest as text, or as a phonetic string when Pron is set. It then appends the
 * marker's silence and opens the buffer. GetNextPcm reads the buffer, and EndDecode and
 * CloseAudioFile drop it. Each call into the engine comes after SetFormat, which returns false
 * while the engine is not initialized.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Velvevio.Utility.Tts.Draviria;

namespace Velvevio.Utility.Audio.Decoder
{
    /// <summary>
    /// VoiceSommelier の音声合成（VelvevioVoiceSommelier）のデコーダ。22050 Hz 16bit モノラルで合成する。
    /// 再生するテキストは先頭の「###pause:N###」を除いて合成し、後に N ms の無音を付ける。
    /// エンジンが初期化されていない（ライセンスが通らない）ときは何も合成しない
    /// </summary>
    public class SommelierDecoder : VelvevioVoiceSommelier, IAudioDecoder, ISpeechDecoder
    {
        private const int SamplesPerSecond = 22050;

        /// <summary>
        /// Matches only at the start of the text, so "###pause:500###hello" gives a 500 ms pause
        /// and the text hello.
        /// </summary>
        private static readonly Regex PauseFormat = new Regex("^###pause:([0-9]+)###");

        private readonly PcmBuffer pcm = new PcmBuffer();

        /// <summary>
        /// true なら再生するテキストは発音記号列（PronToPcm16 で合成する）
        /// </summary>
        public bool Pron { get; set; }

        /// <summary>
        /// 区切りのポーズ長（0～9）
        /// </summary>
        public new int Pause
        {
            get { return this.PauseLength; }
            set { this.PauseLength = value; }
        }

        /// <summary>
        /// 文末のポーズ長
        /// </summary>
        public int EndPause
        {
            get { return this.EndPauseLength; }
            set { this.EndPauseLength = value; }
        }

        /// <summary>
        /// text が文末記号（句点・ピリオド・疑問符・感嘆符）で終わるか。isPron なら発音記号列の「.」「?」
        /// </summary>
        public bool IsEndSentence(string text, bool isPron)
        {
            string trimmed = text.TrimEnd();
            // Trailing whitespace is ignored, and an empty or blank text counts as not ending a
            // sentence.
            return 0 < trimmed.Length && (isPron ? ".?" : "。．.？?！!").IndexOf(trimmed[trimmed.Length - 1]) >= 0;
        }

        /// <summary>
        /// option バイトの無音の後にテキストを合成して stream に書く
        /// </summary>
        /// <returns>書いたバイト数、合成できなければ 0</returns>
        public int TextToPcm16(string text, Stream stream, int option)
        {
            // Blank text yields only the option bytes of silence, even when the engine is not
            // initialized.
            if (string.IsNullOrWhiteSpace(text))
            {
                PcmBuffer.WriteSilence(stream, option);
                return option;
            }
            if (!this.SetFormat())
            {
                return 0;
            }
            PcmBuffer.WriteSilence(stream, option);
            int length = this.TextToPcm16(text, stream);
            return (length <= 0) ? 0 : option + length;
        }

        /// <summary>
        /// option バイトの無音、発音記号列の合成、bunmatsu バイトの無音を stream に書く
        /// </summary>
        /// <returns>書いたバイト数、合成できなければ 0</returns>
        public int PronToPcm16(string pron, Stream stream, int option, int bunmatsu)
        {
            byte[] samples = new byte[0];
            if (!string.IsNullOrWhiteSpace(pron))
            {
                int length = 0;
                IntPtr ptr = IntPtr.Zero;
                // The engine call is skipped when SetFormat fails, and any error code from the
                // engine also yields 0.
                if (!this.SetFormat() || VSAPI.VSTV_PronToPcm16(this.vs, pron, ref length, ref ptr) != VSAPI.ErrorNone)
                {
                    return 0;
                }
                // The engine's buffer is copied into managed memory before it is freed with the
                // engine's own release call.
                samples = new byte[length];
                Marshal.Copy(ptr, samples, 0, length);
                VSAPI.VSTV_FreePcmBuffer16(this.vs, ptr);
            }
            PcmBuffer.WriteSilence(stream, option);
            stream.Write(samples, 0, samples.Length);
            PcmBuffer.WriteSilence(stream, bunmatsu);
            return option + samples.Length + bunmatsu;
        }

        public int InitAudioDecode(string target, int startTime, int endTime, SoundInfo soundInfo)
        {
            this.pcm.Close();
            if (!this.IsInit)
            {
                return -1;
            }
            Match pause = PauseFormat.Match(target);
            // With no marker the match length is 0 and the whole target is synthesized.
            string text = target.Substring(pause.Length);
            // N ms becomes samples at 22050 Hz, then 2 bytes each: 500 ms is 11025 samples, or
            // 22050 bytes.
            int after = pause.Success ? (int)(long.Parse(pause.Groups[1].Value) * SamplesPerSecond / 1000) * 2 : 0;
            MemoryStream stream = new MemoryStream();
            // Blank text skips synthesis, so a target holding only the marker yields pure silence.
            if (!string.IsNullOrWhiteSpace(text)
                && (this.Pron ? this.PronToPcm16(text, stream, 0, 0) : this.TextToPcm16(text, stream, 0)) <= 0)
            {
                return -1;
            }
            PcmBuffer.WriteSilence(stream, after);
            // Neither the text nor the pause produced bytes, so there is nothing to play.
            if (stream.Length == 0)
            {
                return -1;
            }
            return this.pcm.Open(stream.ToArray(), SamplesPerSecond, 1, startTime, endTime, soundInfo);
        }

        public int GetNextPcm(byte[] buffer, int offset, int length)
        {
            return this.pcm.Read(buffer, offset, length);
        }

        public int GetPlayTime(string target, int startTime, int endTime)
        {
            // Synthesizes the whole target to measure it, so 22050 bytes is 500 ms. Because
            // InitAudioDecode closes the buffer first, this call also discards any range opened
            // for playback.
            int length = this.InitAudioDecode(target, startTime, endTime, new SoundInfo());
            this.pcm.Close();
            return (length < 0) ? 0 : (int)((long)length * 1000 / (SamplesPerSecond * 2));
        }

        public void EndDecode()
        {
            this.pcm.Close();
        }

        public void CloseAudioFile()
        {
            this.pcm.Close();
        }

        int ISpeechDecoder.Match(string text)
        {
            // Returns 0 for SAPI-marked text, which TtsDecoder claims with 2, and 1 for all other
            // text.
            return text.StartsWith(TtsDecoder.SapiFormat) ? 0 : 1;
        }

        /// <summary>
        /// 合成の形式を 22050 Hz 16bit モノラルにする（エンジンが初期化されていなければ false）
        /// </summary>
        private bool SetFormat()
        {
            if (!this.IsInit)
            {
                return false;
            }
            this.samplingRate = SamplesPerSecond;
            this.pcmFormat = VSAPI.PcmFormatLinearPcm16;
            this.channels = 1;
            VSAPI.VSTV_SetSoundFormat(this.vs, this.samplingRate, this.pcmFormat, this.channels);
            return true;
        }
    }
}
