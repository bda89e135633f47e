/*
 * Writes MP3 in two passes. PCM from encode goes through a private WavEncoder into a temporary WAV
 * file, and the null call that ends the file reads that WAV back and has NAudio's Media Foundation
 * encoder write the MP3 at the target path. path, tempPath and soundInfo describe one encoding at
 * a time, and a null tempPath means none is open.
 */
using System.IO;
using NAudio.MediaFoundation;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace Velvevio.Utility.Audio.Encoder
{
    /// <summary>
    /// MP3ファイルのエンコーダ。PCM を一時ファイルに溜め、閉じる時に NAudio の Media Foundation
    /// エンコーダ（Windows のみ）で EncBitrate の MP3 にする
    /// </summary>
    public class Mp3Encoder : IAudioEncoder
    {
        private readonly WavEncoder pcm = new WavEncoder();

        private string path;

        private string tempPath;

        private SoundInfo soundInfo;

        public void initAudioEncode(string path, SoundInfo soundInfo)
        {
            unsafe
            {
                // Finishes any encoding still open, so reusing the object converts the earlier
                // file before the new one starts.
                this.encode(null, 0);
            }
            this.path = path;
            this.soundInfo = soundInfo;
            this.tempPath = Path.GetTempFileName();
            this.pcm.initAudioEncode(this.tempPath, soundInfo);
        }

        public unsafe void encode(byte* pcm, uint length)
        {
            if (this.tempPath == null)
            {
                return;
            }
            // Must run before the temp file is read below: on null it rewrites the WAV header
            // sizes and closes the stream.
            this.pcm.encode(pcm, length);
            if (pcm != null)
            {
                return;
            }
            try
            {
                MediaFoundationApi.Startup();
                using (WaveFileReader reader = new WaveFileReader(this.tempPath))
                {
                    // The Windows MP3 encoder takes 32000, 44100 and 48000 Hz only.
                    IWaveProvider source = reader;
                    int rate = reader.WaveFormat.SampleRate;
                    if (rate != 32000 && rate != 44100 && rate != 48000)
                    {
                        // Other rates are resampled to 44100 Hz and turned back into 16-bit PCM,
                        // so 22050 Hz input is encoded at 44100 Hz.
                        source = new WdlResamplingSampleProvider(reader.ToSampleProvider(), 44100).ToWaveProvider16();
                    }
                    MediaFoundationEncoder.EncodeToMp3(source, this.path, this.soundInfo.EncBitrate);
                }
            }
            finally
            {
                // Runs even when encoding throws, so the temp file is removed and a later call
                // finds nothing open.
                File.Delete(this.tempPath);
                this.tempPath = null;
            }
        }
    }
}
