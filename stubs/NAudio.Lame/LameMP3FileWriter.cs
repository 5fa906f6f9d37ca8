// Stands in for NAudio.Lame's LameMP3FileWriter (NAudio.Lame package, whose native wrapper targets Windows):
// a Stream taking 16-bit PCM wave data and writing real MP3 through libmp3lame.so.0.
using System;
using System.IO;
using System.Runtime.InteropServices;
using NAudio.Wave;

namespace NAudio.Lame
{
    public class LameMP3FileWriter : Stream
    {
        private const string Lib = "libmp3lame.so.0";
        [DllImport(Lib)] private static extern IntPtr lame_init();
        [DllImport(Lib)] private static extern int lame_set_num_channels(IntPtr gfp, int channels);
        [DllImport(Lib)] private static extern int lame_set_in_samplerate(IntPtr gfp, int rate);
        [DllImport(Lib)] private static extern int lame_set_brate(IntPtr gfp, int kbps);
        [DllImport(Lib)] private static extern int lame_set_scale(IntPtr gfp, float scale);
        [DllImport(Lib)] private static extern int lame_init_params(IntPtr gfp);
        [DllImport(Lib)] private static extern int lame_encode_buffer(IntPtr gfp, short[] left, short[] right, int samples, byte[] mp3, int size);
        [DllImport(Lib)] private static extern int lame_encode_flush(IntPtr gfp, byte[] mp3, int size);
        [DllImport(Lib)] private static extern UIntPtr lame_get_lametag_frame(IntPtr gfp, byte[] buffer, UIntPtr size);
        [DllImport(Lib)] private static extern int lame_close(IntPtr gfp);

        private readonly Stream output;
        private readonly WaveFormat format;
        private IntPtr gfp;
        private byte[] pending = new byte[0];
        private byte[] mp3 = new byte[8192];
        private long written;

        public LameMP3FileWriter(string outFileName, WaveFormat format, int bitRate)
            : this(outFileName, format, bitRate, 1f)
        {
        }

        /// <summary>
        /// Only Scale is read and the bit rate is always 128 kbps, unlike NAudio.Lame, whose
        /// LameConfig also carries the bit rate.
        /// </summary>
        public LameMP3FileWriter(string outFileName, WaveFormat format, LameConfig config)
            : this(outFileName, format, 128, config.Scale)
        {
        }

        private LameMP3FileWriter(string outFileName, WaveFormat format, int bitRate, float scale)
        {
            if (format.Encoding != WaveFormatEncoding.Pcm || format.BitsPerSample != 16 || format.Channels < 1 || format.Channels > 2)
                throw new ArgumentException("Only 16-bit PCM, mono or stereo, is supported", nameof(format));
            this.format = format;
            gfp = lame_init();
            if (gfp == IntPtr.Zero)
                throw new InvalidOperationException("lame_init failed");
            lame_set_num_channels(gfp, format.Channels);
            lame_set_in_samplerate(gfp, format.SampleRate);
            lame_set_brate(gfp, bitRate);
            lame_set_scale(gfp, scale);
            if (lame_init_params(gfp) < 0)
            {
                lame_close(gfp);
                gfp = IntPtr.Zero;
                throw new ArgumentException("libmp3lame rejected the format or bit rate");
            }
            output = new FileStream(outFileName, FileMode.Create, FileAccess.ReadWrite);
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => gfp != IntPtr.Zero;
        public override long Length => written;
        public override long Position { get => written; set => throw new NotSupportedException(); }
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Flush() => output.Flush();

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (gfp == IntPtr.Zero)
                throw new ObjectDisposedException(nameof(LameMP3FileWriter));
            var data = new byte[pending.Length + count];
            Buffer.BlockCopy(pending, 0, data, 0, pending.Length);
            Buffer.BlockCopy(buffer, offset, data, pending.Length, count);
            int frames = data.Length / format.BlockAlign;
            int used = frames * format.BlockAlign;
            pending = new byte[data.Length - used];
            Buffer.BlockCopy(data, used, pending, 0, pending.Length);
            if (frames == 0)
                return;
            EnsureRoom(frames * 5 / 4 + 7200);
            int right = format.Channels == 2 ? 2 : 0;
            short[] l = new short[frames], r = new short[frames];
            for (int i = 0; i < frames; i++)
            {
                l[i] = BitConverter.ToInt16(data, i * format.BlockAlign);
                r[i] = BitConverter.ToInt16(data, i * format.BlockAlign + right);
            }
            Emit(lame_encode_buffer(gfp, l, r, frames, mp3, mp3.Length));
        }

        private void EnsureRoom(int size)
        {
            if (mp3.Length < size)
                mp3 = new byte[size];
        }

        private void Emit(int n)
        {
            if (n < 0)
                throw new IOException("libmp3lame encoding failed: " + n);
            output.Write(mp3, 0, n);
            written += n;
        }

        protected override void Dispose(bool disposing)
        {
            if (gfp != IntPtr.Zero)
            {
                try
                {
                    EnsureRoom(7200);
                    Emit(lame_encode_flush(gfp, mp3, mp3.Length));
                    int tag = (int)lame_get_lametag_frame(gfp, mp3, (UIntPtr)mp3.Length);
                    if (tag > 0 && tag <= mp3.Length)
                    {
                        output.Seek(0, SeekOrigin.Begin);
                        output.Write(mp3, 0, tag);
                    }
                }
                finally
                {
                    lame_close(gfp);
                    gfp = IntPtr.Zero;
                    output.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
