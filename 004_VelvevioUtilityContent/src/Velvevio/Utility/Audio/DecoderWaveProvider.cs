/*
 * Lets NAudio code such as SndDecoder's converters and SndPlayer's PlayStream pull a decoder's
 * PCM: Read forwards straight to GetNextPcm, and WaveFormat reports the format given at
 * construction.
 */
using NAudio.Wave;
using Velvevio.Utility.Audio.Decoder;

namespace Velvevio.Utility.Audio
{
    /// <summary>
    /// デコーダの PCM を NAudio の IWaveProvider として読む
    /// </summary>
    internal sealed class DecoderWaveProvider : IWaveProvider
    {
        private readonly IAudioDecoder decoder;

        public DecoderWaveProvider(IAudioDecoder decoder, WaveFormat waveFormat)
        {
            this.decoder = decoder;
            this.WaveFormat = waveFormat;
        }

        public WaveFormat WaveFormat { get; private set; }

        public int Read(byte[] buffer, int offset, int count)
        {
            return this.decoder.GetNextPcm(buffer, offset, count);
        }
    }
}
