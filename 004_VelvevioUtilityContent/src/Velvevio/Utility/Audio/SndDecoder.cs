/*
 * Wraps one IAudioDecoder and, when asked, converts its PCM to another rate or channel count.
 * SetDecoder must come first. InitAudioDecode opens the range and builds the output chain, after
 * which GetNextPcm pulls PCM from that chain until it returns 0. EndDecode and CloseAudioFile drop
 * the chain and pass the call on to the decoder.
 */
using System;
using System.Runtime.InteropServices;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using Velvevio.Utility.Audio.Decoder;

namespace Velvevio.Utility.Audio
{
    /// <summary>
    /// 設定したデコーダで音声ファイルを読み、指定の形式（周波数・チャンネル数）の PCM にする
    /// </summary>
    public class SndDecoder : IDisposable
    {
        private IAudioDecoder decoder;

        private IWaveProvider output;

        private byte[] buffer = new byte[0];

        /// <summary>
        /// 使うデコーダを設定する
        /// </summary>
        public void SetDecoder(IAudioDecoder decoder)
        {
            this.decoder = decoder;
        }

        /// <summary>
        /// デコードを始める
        /// </summary>
        /// <param name="soundInfoDec">ファイルの形式を記入する</param>
        /// <param name="soundInfoEnc">GetNextPcm が返す形式（Frequency が 0 ならファイルのまま）</param>
        /// <returns>ファイルの形式での範囲のバイト数、失敗は -1</returns>
        public int InitAudioDecode(string strTarget, int startTime, int endTime, SoundInfo soundInfoDec, SoundInfo soundInfoEnc)
        {
            // Cleared first so that after a failed start GetNextPcm returns 0 instead of reading
            // an older chain.
            this.output = null;
            // Throws if SetDecoder has not been called.
            int ret = this.decoder.InitAudioDecode(strTarget, startTime, endTime, soundInfoDec);
            if (ret < 0)
            {
                return -1;
            }
            this.output = new DecoderWaveProvider(this.decoder, soundInfoDec.ToWaveFormat());
            // Conversion runs only when the target frequency is nonzero and differs in rate or
            // channels, e.g. a 22050 Hz stereo file requested as 16000 Hz mono.
            if (0 < soundInfoEnc.Frequency
                && (soundInfoEnc.Frequency != soundInfoDec.Frequency || soundInfoEnc.Channels != soundInfoDec.Channels))
            {
                ISampleProvider samples = this.output.ToSampleProvider();
                // Only 2-to-1 and 1-to-2 channel changes are made; other channel counts pass
                // through unchanged.
                if (soundInfoDec.Channels == 2 && soundInfoEnc.Channels == 1)
                {
                    samples = new StereoToMonoSampleProvider(samples);
                }
                else if (soundInfoDec.Channels == 1 && soundInfoEnc.Channels == 2)
                {
                    samples = new MonoToStereoSampleProvider(samples);
                }
                // Resampling runs after the channel change, on the target channel count.
                if (soundInfoEnc.Frequency != soundInfoDec.Frequency)
                {
                    samples = new WdlResamplingSampleProvider(samples, soundInfoEnc.Frequency);
                }
                // The float chain ends back in 16-bit PCM.
                this.output = samples.ToWaveProvider16();
            }
            return ret;
        }

        /// <summary>
        /// 次の PCM を length バイトまで data に書く
        /// </summary>
        /// <returns>書いたバイト数、終端・失敗は 0</returns>
        public unsafe int GetNextPcm(byte* data, int length)
        {
            if (this.output == null)
            {
                return 0;
            }
            if (this.buffer.Length < length)
            {
                this.buffer = new byte[length];
            }
            int blockAlign = this.output.WaveFormat.BlockAlign;
            // The request is cut to whole output frames: 1002 bytes of stereo 16-bit PCM
            // (BlockAlign 4) becomes 1000.
            int want = length - length % blockAlign;
            int total = 0;
            // Loops because a provider such as the resampler may return fewer bytes than asked
            // before the end.
            while (total < want)
            {
                int read = this.output.Read(this.buffer, total, want - total);
                if (read <= 0)
                {
                    break;
                }
                total += read;
            }
            // data must hold at least length bytes; only total bytes are written to it.
            Marshal.Copy(this.buffer, 0, (IntPtr)data, total);
            return total;
        }

        /// <summary>
        /// 再生時間 (ms)、読めなければ 0
        /// </summary>
        public int GetPlayTime(string strTarget, int startTime, int endTime)
        {
            return this.decoder.GetPlayTime(strTarget, startTime, endTime);
        }

        public void EndDecode()
        {
            this.output = null;
            // Tolerates no decoder having been set.
            this.decoder?.EndDecode();
        }

        public void CloseAudioFile()
        {
            this.output = null;
            this.decoder?.CloseAudioFile();
        }

        public void Dispose()
        {
            this.CloseAudioFile();
        }
    }
}
