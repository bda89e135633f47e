/*
 * Checks two audio helpers in a temporary folder that is deleted on dispose. WaveReader reads a
 * generated 16-bit mono WAV in successive time chunks, culls it to one loudest sample per group of
 * four, and refuses a text file. ChangePronTextToSAPIPron turns each run of underscores into one
 * SAPI silence tag.
 */
using System;
using System.IO;
using System.Text;
using Velvevio.Renlevan.Authoring.Utility;
using Xunit;

namespace VelvevioRenlevanAuthoring.Tests
{
    /// <summary>
    /// Audio jobs (group C): the waveform reads phrase audio through WaveReader, and phrase play
    /// with a SAPI voice turns underscore pauses into SAPI silence.
    /// </summary>
    public class AudioJobsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "authoring-audio-" + Guid.NewGuid().ToString("N"));

        public AudioJobsTests()
        {
            Directory.CreateDirectory(this.dir);
        }

        public void Dispose()
        {
            Directory.Delete(this.dir, true);
        }

        [Fact]
        public void WaveformReaderReadsOnInChunksAndCullsToTheLoudestSample()
        {
            // 8000 Hz mono, 0.5 s: sample i is i * 8 with every fourth sample negated and louder.
            short[] samples = new short[4000];
            for (int i = 0; i < samples.Length; i++)
            {
                // Every fourth sample is negated and 4 larger in size, so it is the loudest of its
                // group: for i = 0 to 3 the values are 0, 8, 16 and -28.
                samples[i] = (short)((i % 4 == 3) ? -(i * 8 + 4) : i * 8);
            }
            string path = this.WriteWav(8000, samples);

            var reader = new WaveReader();
            Assert.True(reader.Open(path));
            // At 8000 Hz, 0.25 s is 2000 samples, so two reads take all 4000 and a third read
            // finds nothing left.
            short[] first = reader.Read(0.25).GetData(MusicData.Channel.Left);
            short[] second = reader.Read(0.25).GetData(MusicData.Channel.Left);
            Assert.Equal(new ArraySegment<short>(samples, 0, 2000), first);
            Assert.Equal(new ArraySegment<short>(samples, 2000, 2000), second);
            Assert.Empty(reader.Read(0.25).GetData(MusicData.Channel.Left));

            reader = new WaveReader();
            Assert.True(reader.Open(path));
            // Culling 0.5 s in groups of 4 gives 4000 / 4 = 1000 points, each the high byte of its
            // group's loudest sample, the one at point * 4 + 3.
            sbyte[] culled = reader.ReadCull(0.5, 1, 4);
            Assert.Equal(1000, culled.Length);
            for (int point = 0; point < culled.Length; point++)
            {
                Assert.Equal((sbyte)(samples[point * 4 + 3] >> 8), culled[point]);
            }

            string text = Path.Combine(this.dir, "not-audio.wav");
            File.WriteAllText(text, "no audio here");
            Assert.False(new WaveReader().Open(text));
        }

        [Fact]
        public void SapiPlayTurnsEachUnderscoreRunIntoASilenceOfCommaWaits()
        {
            // At 300 ms per underscore, two underscores give 600 ms and three give 900 ms; text
            // without underscores is returned unchanged.
            Assert.Equal("a<silence msec=\"600\"/>b<silence msec=\"900\"/>c",
                PlaySoundSingleton.ChangePronTextToSAPIPron("a__b___c", 300));
            Assert.Equal("abc", PlaySoundSingleton.ChangePronTextToSAPIPron("abc", 300));
        }

        private string WriteWav(int rate, short[] samples)
        {
            string path = Path.Combine(this.dir, "phrase.wav");
            using (var writer = new BinaryWriter(File.Create(path), Encoding.ASCII))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                // The RIFF size counts the 36 header bytes that follow it plus the data, at two
                // bytes per sample.
                writer.Write(36 + samples.Length * 2);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(rate);
                // For 16-bit mono, the byte rate is twice the sample rate and a frame takes two
                // bytes.
                writer.Write(rate * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(samples.Length * 2);
                foreach (short sample in samples)
                {
                    writer.Write(sample);
                }
            }
            return path;
        }
    }
}
