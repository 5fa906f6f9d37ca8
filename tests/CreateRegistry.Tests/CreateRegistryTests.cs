using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace CreateRegistry.Tests
{
    public class CreateRegistryTests
    {
        // Mono reads MONO_REGISTRY_PATH once, on the first use of Registry in this process.
        static readonly string Scratch = Path.Combine(Path.GetTempPath(), "creg-" + Guid.NewGuid().ToString("N"));

        static string Exe
        {
            get
            {
                string config = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;
                return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "CreateRegistry", "bin", config, "net48", "CreateRegistry.exe"));
            }
        }

        static string Run(string exe)
        {
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false };
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = Scratch;
            using (var p = Process.Start(psi))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
            return Path.GetDirectoryName(exe) + Path.DirectorySeparatorChar;
        }

        static string Value(string key)
        {
            using (var k = Registry.ClassesRoot.OpenSubKey(key))
            {
                return (string)k.GetValue("");
            }
        }

        [Fact]
        public void FirstRunWritesKeysAndCopyRepairsCommand()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Scratch);
            string dir = Run(Exe);
            // .xkct names the ProgID that Program.cs registers; its keys hang below that name.
            string progId = Value(".xkct");
            Assert.False(string.IsNullOrEmpty(progId));
            Assert.Equal(dir + @"Professional\Resource\Professional\xk.ico", Value(progId + @"\DefaultIcon"));
            Assert.Equal("\"" + dir + "Professional\\Drabenex.Course.exe\" \"%1\"", Value(progId + @"\Shell\Open\Command"));

            string copy = Path.Combine(Scratch, "Program Files", "CreateRegistry.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(Exe, copy);
            dir = Run(copy);
            Assert.Equal("\"" + dir + "Professional\\Drabenex.Course.exe\" \"%1\"", Value(progId + @"\Shell\Open\Command"));
            Assert.Equal(progId, Value(".xkct"));
        }
    }
}
