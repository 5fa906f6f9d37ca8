using System;
using System.IO;
using EnhancedCOMToolsXY;

// Speaks a text into an mp3 file and shows it AES-encrypted and decrypted again.
// Usage: EnhancedCOMToolsXYExample.exe "text" outputFolder [voice]
class Program
{
    static void Main(string[] args)
    {
        string text = args.Length > 0 ? args[0] : "Welcome to the course";
        string folder = Path.GetFullPath(args.Length > 1 ? args[1] : "example-output");
        string voice = args.Length > 2 ? args[2] : "English (America)";
        Directory.CreateDirectory(folder);

        var speech = new SpVoiceConvertHelper();
        Console.WriteLine("voices: " + speech.GetSpVoiceDescription().Split('|').Length);
        speech.LoaclConvertTextToWav(voice, 100, 0, "speech", text, "", folder);
        string mp3 = Path.Combine(folder, "speech.mp3");
        Console.WriteLine("mp3: " + mp3 + " (" + new FileInfo(mp3).Length + " bytes)");

        var system = new SystemHelper();
        string cipher = system.EncryptByAES(text, "course-key");
        Console.WriteLine("aes: " + cipher);
        Console.WriteLine("back: " + system.DecryptByAES(cipher, "course-key"));
    }
}
