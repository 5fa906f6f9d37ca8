using System;
using System.IO;
using Prilano.Media;

namespace PrilanoMediaExample
{
    // Converts a wav to mp3 with Prilano.Media.MediaUtils: PrilanoMediaExample.exe <in.wav> [out.mp3]
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: PrilanoMediaExample.exe <in.wav> [out.mp3]");
                return 2;
            }
            string mp3 = args.Length > 1 ? args[1] : Path.ChangeExtension(args[0], ".mp3");
            bool ok = MediaUtils.WaveToMP3(args[0], mp3, 128, false);
            Console.WriteLine(ok ? $"{mp3}: {new FileInfo(mp3).Length} bytes" : "conversion failed");
            return ok ? 0 : 1;
        }
    }
}
