/*
 * Round-trips generated PCM through the audio classes in a temporary folder. WavEncoder writes
 * tones that WavDecoder reads back, and Mp3Decoder decodes a tone shipped beside the tests.
 * SndRecorder is fed bursts of tone and noise and reports phrase and silence notices, and
 * SndDecoder feeds a recorder in that recorder's format. SndPlayer plays into a TestOutput that
 * pulls every sample at once. Helpers pin buffers for the pointer-based calls and convert between
 * shorts and bytes in the machine's order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NAudio.Wave;
using Velvevio.Utility.Audio;
using Velvevio.Utility.Audio.Decoder;
using Velvevio.Utility.Audio.Encoder;
using Xunit;

namespace VelvevioUtilityContent.Tests.Audio
{
    public class AudioTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "audiotests-" + Guid.NewGuid().ToString("N"));

        public AudioTests()
        {
            Directory.CreateDirectory(this.dir);
        }

        public void Dispose()
        {
            Directory.Delete(this.dir, true);
        }

        [Fact]
        public void WavWrittenByWavEncoderReadsBackUnchanged()
        {
            short[] samples = Tone(22050, 2, 300, 440, 12000);
            string path = this.WriteWav(22050, 2, samples);

            // A 44-byte header precedes the data: 300 ms at 22050 Hz stereo is 6615 frames, so
            // 13230 samples and 26460 data bytes.
            Assert.Equal(44 + samples.Length * 2, new FileInfo(path).Length);
            var info = new SoundInfo();
            short[] read = Decode(new WavDecoder(), path, 0, 0, info);
            Assert.Equal(22050, info.Frequency);
            Assert.Equal(2, info.Channels);
            // Here BytesPerData holds the whole data size, samples.Length * 2.
            Assert.Equal(samples.Length * 2, info.BytesPerData);
            Assert.Equal(samples, read);
        }

        [Fact]
        public void Mp3DecoderDecodesTheTestTone()
        {
            // The tone is looked up under Audio/Data beside the test assembly.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Audio", "Data", "tone.mp3");
            var decoder = new Mp3Decoder();
            var info = new SoundInfo();

            short[] read = Decode(decoder, path, 0, 0, info);

            Assert.Equal(22050, info.Frequency);
            Assert.Equal(1, info.Channels);
            // The ranges leave room around 500 ms and 11025 samples: play time may be 480 to 650
            // ms and the length 11025 to 14332 samples.
            Assert.InRange(decoder.GetPlayTime(path, 0, 0), 480, 650);
            Assert.InRange(read.Length, 22050 / 2, 22050 * 65 / 100);
            // 0.5 s of a 440 Hz sine at 16000: the middle 0.2 s peaks near 16000 and crosses zero
            // about 880 times a second.
            int peak = 0;
            int crossings = 0;
            // Indices 6615 to 11024 span 0.3 s to 0.5 s, and starting above 0 keeps read[i - 1]
            // valid; 880 crossings a second over 0.2 s is 176, hence the range 170 to 182.
            for (int i = 6615; i < 11025; i++)
            {
                peak = Math.Max(peak, Math.Abs((int)read[i]));
                crossings += (read[i - 1] < 0) != (read[i] < 0) ? 1 : 0;
            }
            Assert.InRange(peak, 14000, 18000);
            Assert.InRange(crossings, 170, 182);
        }

        [Fact]
        public void RecorderFedWithBurstsReportsThePhrasesItsSettingsImply()
        {
            // 44100 Hz mono: silence 0-500, speech 500-1450 (syllables with 50 ms dips), silence to
            // 2100, speech 2100-2850, a burst too quiet for -28 dB 3300-3700, silence to 4000. A
            // phrase ends 100 ms (the tail margin) after its last voice.
            var pcm = new List<short>();
            // Noise takes milliseconds at 44100 Hz, and noise within ±60 stands for silence.
            pcm.AddRange(Noise(500, 60));
            // Four 200 ms syllables, each followed by a 50 ms dip, run from 500 to 500 + 4 * 250 =
            // 1500 ms, so the last voice ends at 1450.
            for (int i = 0; i < 4; i++)
            {
                pcm.AddRange(Tone(44100, 1, 200, 300, 9000));
                pcm.AddRange(Noise(50, 60));
            }
            pcm.AddRange(Noise(600, 60));
            // Starting from 2100 ms, four 150 ms syllables with dips end at 2100 + 4 * 200 = 2900,
            // so the last voice ends at 2850.
            for (int i = 0; i < 4; i++)
            {
                pcm.AddRange(Tone(44100, 1, 150, 250, 7000));
                pcm.AddRange(Noise(50, 60));
            }
            pcm.AddRange(Noise(400, 60));
            // 400 ms of noise from 2900 reaches 3300, the quiet burst runs to 3700, and 300 ms of
            // noise then ends the input at 4000.
            pcm.AddRange(Tone(44100, 1, 400, 300, 500));
            pcm.AddRange(Noise(300, 60));
            var notices = new List<int[]>();
            var recorder = new SndRecorder();
            recorder.SetDetectEvent((start, end, state) => notices.Add(new[] { start, end, state }));
            // The 50 ms dips are shorter than Mills of 300, and each group of syllables is
            // expected to come out as a single phrase.
            recorder.SetDetectParam(new VoiceLessInfo { Decibel = -28.0f, Mills = 300 });
            recorder.SetPhraseTailMargin(100);
            recorder.SetNonVoiceNoticeMills(1000);
            string path = Path.Combine(this.dir, "rec.wav");

            // InitFeedData returns 1 here, before any data is fed.
            Assert.Equal(1, recorder.InitFeedData(path, new SoundInfo { Frequency = 44100, Channels = 1, QuantumBytes = 2 }, 8192, false));
            byte[] bytes = ToBytes(pcm.ToArray());
            // The bytes go in 1152-byte slices of 576 samples each, the last slice shorter; the
            // null feed after the loop ends the recording.
            for (int offset = 0; offset < bytes.Length; offset += 1152)
            {
                Assert.True(Feed(recorder, bytes, offset, Math.Min(1152, bytes.Length - offset)));
            }
            Assert.True(Feed(recorder, null, 0, 0));

            // State 1 gives a phrase as start and end in ms, the end being the last voice plus the
            // 100 ms tail: 1450 + 100 = 1550 and 2850 + 100 = 2950.
            var detected = notices.FindAll(n => n[2] == 1);
            Assert.Equal(2, detected.Count);
            Assert.Equal(new[] { 500, 1550, 1 }, detected[0]);
            Assert.Equal(new[] { 2100, 2950, 1 }, detected[1]);
            // Silence is reported from where the voice stopped, then once a second while it lasts.
            Assert.Contains(notices, n => n[0] == 1450 && n[1] == 1450 && n[2] == 2);
            // Silence from 2850 lasts to the end, as the quiet burst does not count as voice, so a
            // state-3 notice falls 1000 ms later at 3850.
            Assert.Contains(notices, n => n[0] == 2850 && n[1] == 3850 && n[2] == 3);
            // The first notice is all zeros, and the last has state -1 with the total length of
            // 4000 ms.
            Assert.Equal(new[] { 0, 0, 0 }, notices[0]);
            Assert.Equal(new[] { 0, 4000, -1 }, notices[notices.Count - 1]);
            // The file holds every fed byte plus a 44-byte header.
            Assert.Equal(bytes.Length + 44, new FileInfo(path).Length);
            // After the null feed, the recorder refuses further data.
            Assert.False(Feed(recorder, bytes, 0, 1152));
        }

        [Fact]
        public void SndDecoderHandsTheRecorderPcmInTheRecordingFormat()
        {
            // The source is 1 s of stereo at 44100 Hz, while the recorder was set up for 22050 Hz
            // mono.
            string source = this.WriteWav(44100, 2, Tone(44100, 2, 1000, 440, 10000));
            string target = Path.Combine(this.dir, "import.wav");
            var decoder = new SndDecoder();
            decoder.SetDecoder(new WavDecoder());
            var recorder = new SndRecorder();
            var readInfo = new SoundInfo();
            var soundInfo = new SoundInfo { Frequency = 22050, Channels = 1, QuantumBytes = 2 };

            Assert.Equal(1, recorder.InitFeedData(target, soundInfo, 8192, false));
            Assert.Equal(1000, decoder.GetPlayTime(source, 0, 0));
            // Decoding 250 to 750 ms returns 88200, the bytes in 0.5 s of 44100 Hz stereo at four
            // bytes per frame.
            Assert.Equal(44100 * 4 / 2, decoder.InitAudioDecode(source, 250, 750, readInfo, soundInfo));
            Assert.Equal(44100, readInfo.Frequency);
            byte[] buffer = new byte[1152];
            int read;
            while (0 < (read = GetNextPcm(decoder, buffer)))
            {
                Assert.True(Feed(recorder, buffer, 0, read));
            }
            decoder.EndDecode();
            Assert.True(Feed(recorder, null, 0, 0));

            var info = new SoundInfo();
            short[] written = Decode(new WavDecoder(), target, 0, 0, info);
            Assert.Equal(22050, info.Frequency);
            Assert.Equal(1, info.Channels);
            // Half a second at 22050 Hz mono is 11025 samples; the check accepts 32 either way.
            Assert.InRange(written.Length, 11025 - 32, 11025 + 32);
        }

        [Fact]
        public void PlayerSpeedAndVolumeChangeThePcmItHandsOn()
        {
            short[] samples = Tone(22050, 1, 1000, 440, 16000);
            string path = this.WriteWav(22050, 1, samples);
            var player = new SndPlayer();
            player.AddDecoder(new WavDecoder());
            TestOutput output = null;
            // The factory keeps the TestOutput it makes, so the test can read its samples after
            // Play returns.
            player.CreateOutput = () => output = new TestOutput();
            var peaks = new List<int>();
            player.SetPeakEvent((right, left, elapsed) => peaks.Add(left));
            var ends = new List<int>();

            Assert.True(player.Play(path, 0, 0, ends.Add));
            // With default settings the samples pass through unchanged, the end is reported at
            // 1000 ms and the first left peak is close to the 16000 amplitude.
            Assert.Equal(samples, output.Samples);
            Assert.Equal(new[] { 1000 }, ends);
            Assert.InRange(peaks[0], 15900, 16000);
            Assert.False(player.IsPlayed);

            // The 200 to 800 ms range holds 13230 samples; with speed 6 and half of 0xFFFF as
            // volume, about half as many come out, 6615 ± 441, peaking near 8000.
            player.PlaySpeed = 6;
            player.SetMasterVolume(0xFFFF / 2);
            peaks.Clear();
            Assert.True(player.Play(path, 200, 800, ends.Add));
            Assert.InRange(output.Samples.Length, 6615 - 441, 6615 + 441);
            Assert.InRange(peaks[1], 7700, 8100);
            Assert.Equal(800, ends[1]);
        }

        [Fact]
        public void MissingOrUnreadableFilesAreReportedAsFailures()
        {
            string missing = Path.Combine(this.dir, "missing.wav");
            string garbage = Path.Combine(this.dir, "garbage.mp3");
            File.WriteAllBytes(garbage, new byte[3000]);
            var decoder = new SndDecoder();
            decoder.SetDecoder(new WavDecoder());
            var player = new SndPlayer();
            player.AddDecoder(new WavDecoder());
            player.AddDecoder(new Mp3Decoder());
            player.CreateOutput = () => new TestOutput();

            // A missing file gives a play time of 0, an init of -1 and no PCM, the zero-filled
            // file fails both decoders, and Play returns false for each.
            Assert.Equal(0, decoder.GetPlayTime(missing, 0, 0));
            Assert.Equal(-1, decoder.InitAudioDecode(missing, 0, 0, new SoundInfo(), new SoundInfo()));
            Assert.Equal(0, GetNextPcm(decoder, new byte[1152]));
            Assert.Equal(-1, new WavDecoder().InitAudioDecode(garbage, 0, 0, new SoundInfo()));
            Assert.Equal(-1, new Mp3Decoder().InitAudioDecode(garbage, 0, 0, new SoundInfo()));
            Assert.False(player.Play(missing, 0, 0, null));
            Assert.False(player.Play(garbage, 0, 0, null));
        }

        private string WriteWav(int rate, int channels, short[] samples)
        {
            string path = Path.Combine(this.dir, Guid.NewGuid().ToString("N") + ".wav");
            var encoder = new WavEncoder();
            encoder.initAudioEncode(path, new SoundInfo { Frequency = rate, Channels = channels, QuantumBytes = 2 });
            byte[] bytes = ToBytes(samples);
            unsafe
            {
                fixed (byte* p = bytes)
                {
                    // The data is followed by a zero-length call and a null call, after which the
                    // file has its 44-byte header and data, as the first test checks.
                    encoder.encode(p, (uint)bytes.Length);
                    encoder.encode(p, 0);
                }
                encoder.encode(null, 0);
            }
            return path;
        }

        private static short[] Decode(IAudioDecoder decoder, string path, int start, int end, SoundInfo info)
        {
            Assert.True(0 <= decoder.InitAudioDecode(path, start, end, info));
            var bytes = new MemoryStream();
            byte[] buffer = new byte[1152];
            int read;
            // Reads 1152-byte chunks until GetNextPcm returns 0 or less, then ends the decode.
            while (0 < (read = decoder.GetNextPcm(buffer, 0, buffer.Length)))
            {
                bytes.Write(buffer, 0, read);
            }
            decoder.EndDecode();
            return ToSamples(bytes.ToArray());
        }

        private static unsafe int GetNextPcm(SndDecoder decoder, byte[] buffer)
        {
            fixed (byte* p = buffer)
            {
                return decoder.GetNextPcm(p, buffer.Length);
            }
        }

        private static unsafe bool Feed(SndRecorder recorder, byte[] data, int offset, int length)
        {
            if (data == null)
            {
                return recorder.FeedRecordData(null, 0);
            }
            // Pins the array from offset on, so the recorder reads length bytes starting there; a
            // null array is how the end of recording is fed.
            fixed (byte* p = &data[offset])
            {
                return recorder.FeedRecordData(p, length);
            }
        }

        private static short[] Tone(int rate, int channels, int mills, int frequency, int amplitude)
        {
            int frames = rate * mills / 1000;
            var samples = new short[frames * channels];
            for (int i = 0; i < samples.Length; i++)
            {
                // i / channels is the frame index, so every channel of a frame gets the same
                // value.
                samples[i] = (short)(amplitude * Math.Sin(2 * Math.PI * frequency * (i / channels) / rate));
            }
            return samples;
        }

        private static short[] Noise(int mills, int amplitude)
        {
            // Seeded with mills, so a given length yields the same noise on every run.
            var random = new Random(mills);
            // The length is sized for 44100 Hz whatever rate the caller uses.
            var samples = new short[44100 * mills / 1000];
            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = (short)random.Next(-amplitude, amplitude);
            }
            return samples;
        }

        private static byte[] ToBytes(short[] samples)
        {
            byte[] bytes = new byte[samples.Length * 2];
            // BlockCopy keeps the machine's byte order for each short.
            Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        private static short[] ToSamples(byte[] bytes)
        {
            short[] samples = new short[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, samples, 0, samples.Length * 2);
            return samples;
        }

        /// <summary>
        /// Stands where the sound device would: reads all the player hands on, then reports the stop.
        /// </summary>
        private sealed class TestOutput : IWavePlayer
        {
            private IWaveProvider provider;

            private readonly MemoryStream played = new MemoryStream();

            public event EventHandler<StoppedEventArgs> PlaybackStopped;

            public float Volume { get; set; }

            public PlaybackState PlaybackState { get; private set; }

            public WaveFormat OutputWaveFormat
            {
                // Valid only after Init has set provider.
                get { return this.provider.WaveFormat; }
            }

            public short[] Samples
            {
                get { return ToSamples(this.played.ToArray()); }
            }

            public void Init(IWaveProvider waveProvider)
            {
                this.provider = waveProvider;
            }

            public void Play()
            {
                // Play drains the provider synchronously, then raises PlaybackStopped so that the
                // player sees the end.
                byte[] buffer = new byte[3528];
                int read;
                while (0 < (read = this.provider.Read(buffer, 0, buffer.Length)))
                {
                    this.played.Write(buffer, 0, read);
                }
                this.PlaybackStopped(this, new StoppedEventArgs());
            }

            public void Stop()
            {
            }

            public void Pause()
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
