/*
 * Synthesizes text with the inherited SAPI wrapper into 16-bit PCM at a set rate and channel
 * count. The text is split at silence tags, and each tag becomes zero bytes of its length.
 * InitAudioDecode strips the SAPI marker, synthesizes all the text into memory and opens a
 * PcmBuffer on the range. GetNextPcm reads from it, and EndDecode, CloseAudioFile and Dispose drop
 * it. Until setFormat is called the format is 22050 Hz mono.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Velvevio.Utility.Tts.Microsoft;

namespace Velvevio.Utility.Audio.Decoder
{
    /// <summary>
    /// SAPI の音声合成（VelvevioSapi、System.Speech）のデコーダ。再生するテキストの先頭の「###sapi###」は
    /// 除き、&lt;silence msec="N"/&gt; は N ms の無音にする
    /// </summary>
    public class TtsDecoder : VelvevioSapi, IAudioDecoder, ISpeechDecoder
    {
        /// <summary>
        /// SAPI で合成するテキストの印
        /// </summary>
        internal const string SapiFormat = "###sapi###";

        /// <summary>
        /// Matches only this exact form, with double quotes and no space before the slash.
        /// </summary>
        private static readonly Regex Silence = new Regex("<silence msec=\"([0-9]+)\"/>");

        private static readonly int[] Rates = { 8000, 11025, 12000, 16000, 22050, 24000, 32000, 44100, 48000 };

        private readonly PcmBuffer pcm = new PcmBuffer();

        private int samplesPerSecond = 22050;

        private int channelCount = 1;

        /// <summary>
        /// 合成の形式（SAPI の番号: 8kHz 8bit モノラルの 4 から、周波数ごとに 8bit/16bit のモノラル・ステレオ）
        /// </summary>
        public enum SpStreamFormat
        {
            SPSF_22kHz16BitMono = 22,
            SAFT22kHz16BitMono = SPSF_22kHz16BitMono
        }

        /// <summary>
        /// 合成の形式を設定する（16bit のみ）
        /// </summary>
        public void setFormat(SpStreamFormat format)
        {
            // Formats start at 4 and step through the rates in groups of four, with odd offsets
            // being stereo: 22 gives index 18, which selects Rates[4] (22050 Hz) and 1 channel.
            int index = (int)format - 4;
            this.samplesPerSecond = Rates[index / 4];
            this.channelCount = index % 2 + 1;
        }

        /// <summary>
        /// インストールされている声の名前を voices に足す
        /// </summary>
        public void getVoiceArray(List<string> voices)
        {
            voices.AddRange(this.GetVoices());
        }

        /// <summary>
        /// テキストを合成して stream に書く
        /// </summary>
        /// <returns>書いたバイト数</returns>
        public int TextToPcm16(string text, Stream stream)
        {
            int total = 0;
            int last = 0;
            // Each tag splits the text: the part before it is spoken, the tag becomes silence, and
            // last moves past the tag for the remainder.
            foreach (Match match in Silence.Matches(text))
            {
                total += this.Speak(text.Substring(last, match.Index - last), stream);
                // At 22050 Hz mono, 250 ms is 5512 samples after integer division, then 11024
                // bytes; rounding to samples before multiplying keeps frames whole.
                int bytes = (int)((long)int.Parse(match.Groups[1].Value) * this.samplesPerSecond / 1000) * this.channelCount * 2;
                PcmBuffer.WriteSilence(stream, bytes);
                total += bytes;
                last = match.Index + match.Length;
            }
            return total + this.Speak(text.Substring(last), stream);
        }

        public int InitAudioDecode(string target, int startTime, int endTime, SoundInfo soundInfo)
        {
            this.pcm.Close();
            string text = target.StartsWith(SapiFormat) ? target.Substring(SapiFormat.Length) : target;
            MemoryStream stream = new MemoryStream();
            // Text made only of silence tags still yields bytes; empty or blank text yields 0 and
            // fails.
            if (this.TextToPcm16(text, stream) <= 0)
            {
                return -1;
            }
            return this.pcm.Open(stream.ToArray(), this.samplesPerSecond, this.channelCount, startTime, endTime, soundInfo);
        }

        public int GetNextPcm(byte[] buffer, int offset, int length)
        {
            return this.pcm.Read(buffer, offset, length);
        }

        public int GetPlayTime(string target, int startTime, int endTime)
        {
            int length = this.InitAudioDecode(target, startTime, endTime, new SoundInfo());
            this.pcm.Close();
            // Bytes per millisecond follow the current format: 44100 bytes at 22050 Hz mono is
            // 1000 ms.
            return (length < 0) ? 0 : (int)((long)length * 1000 / (this.samplesPerSecond * this.channelCount * 2));
        }

        public void EndDecode()
        {
            this.pcm.Close();
        }

        public void CloseAudioFile()
        {
            this.pcm.Close();
        }

        public void Dispose()
        {
            this.pcm.Close();
        }

        int ISpeechDecoder.Match(string text)
        {
            // Marked text gets 2, above the 0 that SommelierDecoder returns for it; other text
            // gets 1 from both decoders.
            return text.StartsWith(SapiFormat) ? 2 : 1;
        }

        private int Speak(string text, Stream stream)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }
            // The synthesizer keeps this stream as its output, so it is left open.
            MemoryStream buffer = new MemoryStream();
            this.OutputToAudioStream(text, buffer, this.samplesPerSecond, 16, this.channelCount);
            buffer.WriteTo(stream);
            return (int)buffer.Length;
        }
    }
}
