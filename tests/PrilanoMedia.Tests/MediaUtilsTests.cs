using System;
using System.IO;
using NAudio.Wave;
using Prilano.Media;
using Xunit;

namespace PrilanoMedia.Tests
{
    public class MediaUtilsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "prilano-" + Guid.NewGuid().ToString("N"));

        public MediaUtilsTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        private string MakeWav()
        {
            string path = Path.Combine(dir, "in.wav");
            using (var writer = new WaveFileWriter(path, new WaveFormat(44100, 1)))
                for (int i = 0; i < 44100; i++)
                    writer.WriteSample((float)Math.Sin(i * 2 * Math.PI * 440 / 44100) * 0.5f);
            return path;
        }

        [Fact]
        public void GetMsByLength_TruncatesToWholeMs()
        {
            Assert.Equal(5000, MediaUtils.GetMsByLength(441000, 88200));
            Assert.Equal(11, MediaUtils.GetMsByLength(1000, 88200));
        }

        [Fact]
        public void GetSecondByMs_RoundsToOneDecimal_NegativeIsZero()
        {
            Assert.Equal(1.2m, MediaUtils.GetSecondByMs(1234));
            Assert.Equal(1.3m, MediaUtils.GetSecondByMs(1260));
            Assert.Equal(0m, MediaUtils.GetSecondByMs(-500));
        }

        [Fact]
        public void WaveToMP3_WritesMpegFramesAndDeletesWav()
        {
            string wav = MakeWav(), mp3 = Path.Combine(dir, "out.mp3");
            Assert.True(MediaUtils.WaveToMP3(wav, mp3));
            Assert.False(File.Exists(wav));
            int frames = 0;
            using (var stream = File.OpenRead(mp3))
                for (Mp3Frame frame; (frame = Mp3Frame.LoadFromStream(stream)) != null; frames++)
                    Assert.Equal(44100, frame.SampleRate);
            Assert.InRange(frames, 38, 45); // one second is 38.3 frames of 1152 samples
        }

        [Fact]
        public void WaveToMP3_KeepsWavWhenAskedOrWhenConversionFails()
        {
            string wav = MakeWav();
            Assert.True(MediaUtils.WaveToMP3(wav, Path.Combine(dir, "kept.mp3"), 128, false));
            Assert.True(File.Exists(wav));
            Assert.False(MediaUtils.WaveToMP3(wav, Path.Combine(dir, "no", "such", "dir.mp3")));
            Assert.True(File.Exists(wav));
            Assert.False(MediaUtils.WaveToMP3(Path.Combine(dir, "missing.wav"), Path.Combine(dir, "m.mp3")));
        }
    }
}
