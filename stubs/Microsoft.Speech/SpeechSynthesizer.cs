// Stands in for Microsoft.Speech.Synthesis.SpeechSynthesizer (Microsoft.Speech.dll) and, compiled again by
// stubs/System.Speech, for System.Speech.Synthesis.SpeechSynthesizer where Mono has no System.Speech.dll.
// Only the members the callers use; the speech is made by Debian's espeak-ng (voices are espeak-ng voice names).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;

#if SYSTEM_SPEECH
namespace System.Speech.Synthesis
#else
namespace Microsoft.Speech.Synthesis
#endif
{
    public class VoiceInfo
    {
        internal VoiceInfo(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class InstalledVoice
    {
        internal InstalledVoice(string name) { VoiceInfo = new VoiceInfo(name); }
        public VoiceInfo VoiceInfo { get; private set; }
    }

    public sealed class SpeechSynthesizer : IDisposable
    {
        private string voice;
        private string waveFile;

        public int Volume { get; set; } = 100;
        public int Rate { get; set; }

        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
        {
            var voices = new List<InstalledVoice>();
            foreach (string line in Run("--voices", null).Split('\n').Skip(1))
            {
                string[] columns = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (columns.Length > 3)
                    voices.Add(new InstalledVoice(columns[3].Replace('_', ' ')));
            }
            return voices.AsReadOnly();
        }

        public void SelectVoice(string name)
        {
            if (!GetInstalledVoices().Any(v => v.VoiceInfo.Name == name))
                throw new ArgumentException("Cannot set voice. No matching voice is installed or the voice was disabled.", "name");
            voice = name;
        }

        public void SetOutputToWaveFile(string path)
        {
            waveFile = Path.GetFullPath(path.Replace('\\', '/'));
        }

        public void SetOutputToNull()
        {
            waveFile = null;
        }

        public void Speak(string textToSpeak)
        {
            string textFile = Path.GetTempFileName();
            try
            {
                File.WriteAllText(textFile, textToSpeak);
                string args = "-a " + Math.Max(0, Math.Min(100, Volume)) + " -s " + (175 + 20 * Math.Max(-10, Math.Min(10, Rate)))
                    + (voice == null ? "" : " -v \"" + voice + "\"") + (waveFile == null ? "" : " -w \"" + waveFile + "\"")
                    + " -f \"" + textFile + "\"";
                Run(args, waveFile);
            }
            finally
            {
                File.Delete(textFile);
            }
        }

        public void Dispose()
        {
        }

        private static string Run(string arguments, string expectedFile)
        {
            var info = new ProcessStartInfo("espeak-ng", arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (Process p = Process.Start(info))
            {
                var error = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(120000))
                {
                    p.Kill();
                    throw new InvalidOperationException("espeak-ng did not finish");
                }
                if (p.ExitCode != 0 || (expectedFile != null && !File.Exists(expectedFile)))
                    throw new InvalidOperationException("espeak-ng failed: " + error.Result);
                return output;
            }
        }
    }
}
