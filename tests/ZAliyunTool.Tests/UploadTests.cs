using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace ZAliyunTool.Tests
{
    /// <summary>
    /// Runs the built program as a child process (it ends itself with Process.Kill) from a scratch
    /// install folder, against the object-store stand-in under a scratch ALIYUN_OSS_STUB_ROOT.
    /// </summary>
    public class UploadTests : IDisposable
    {
        /// <summary>
        /// Objects strips "Key=" plus this prefix and any leading '/' from each stored key.
        /// </summary>
        private const string Prefix = "courses/demo/Course1";
        private readonly string root = Path.Combine(Path.GetTempPath(), "ZAliyunToolTests-" + Guid.NewGuid().ToString("N"));
        private readonly Random random = new Random();

        private string Bin { get { return Path.Combine(root, "install", "bin"); } }
        private string Bucket { get { return Path.Combine(root, "oss", "bucket"); } }
        private string Course { get { return Path.Combine(root, "course"); } }
        private string Logs { get { return Path.Combine(root, "install", "KeDocuments", "KeLogs"); } }

        public UploadTests()
        {
            string built = AppDomain.CurrentDomain.BaseDirectory;
            // Binaries go in install/bin, while app.ini and the Skin files go one level up in
            // install.
            Directory.CreateDirectory(Path.Combine(root, "install", "Skin"));
            Directory.CreateDirectory(Bin);
            foreach (string name in new[] { "ZAliyunTool.exe", "Aliyun.OSS.dll", "Drabenex.Course.WPF.CommonLibrary.dll" })
            {
                File.Copy(Path.Combine(built, name), Path.Combine(Bin, name));
            }
            foreach (string name in new[] { "app.ini", "Skin/default.ini", "Skin/orange.ini" })
            {
                File.Copy(Path.Combine(built, "install", name), Path.Combine(root, "install", name));
            }
            Directory.CreateDirectory(Path.Combine(Course, "sub"));
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private Process Start(string accessKeyId)
        {
            // One quoted argument with '|'-separated fields: course folder, prefix, bucket, access
            // key id, secret, endpoint, then empty trailing fields.
            ProcessStartInfo info = new ProcessStartInfo("mono", "ZAliyunTool.exe \"" + Course + "|" + Prefix + "|bucket|" + accessKeyId + "|secret|oss.example.com||||||\"");
            info.WorkingDirectory = Bin;
            info.UseShellExecute = false;
            // Lets paths that differ in case or use backslashes resolve under Mono.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["ALIYUN_OSS_STUB_ROOT"] = Path.Combine(root, "oss");
            return Process.Start(info);
        }

        private string Result(Process process)
        {
            using (process)
            {
                // A hung run is killed and fails the test instead of blocking the suite.
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    throw new TimeoutException("ZAliyunTool did not end within 120 s");
                }
            }
            // The result code is the whole text of this file. "1" is a finished upload and "6" an
            // empty access key id.
            return File.ReadAllText(Path.Combine(Bin, "ZAliyunToolInfo.txt"));
        }

        private byte[] Write(string name, int length)
        {
            byte[] bytes = new byte[length];
            random.NextBytes(bytes);
            File.WriteAllBytes(Path.Combine(Course, name), bytes);
            return bytes;
        }

        /// <summary>Stored objects by their path below the prefix: content file and content type.</summary>
        private Dictionary<string, string[]> Objects()
        {
            return Directory.GetFiles(Bucket, "*.meta").ToDictionary(
                m => File.ReadAllLines(m)[0].Substring(("Key=" + Prefix).Length).TrimStart('/'),
                m => new[] { m.Substring(0, m.Length - 5), File.ReadAllLines(m)[1].Substring("Content-Type=".Length) });
        }

        private string LogText()
        {
            // The log folder may not exist yet. All log files are joined into one text.
            return Directory.Exists(Logs) ? string.Concat(Directory.GetFiles(Logs).Select(File.ReadAllText)) : "";
        }

        [Fact]
        public void UploadsEveryFileByteForByteWithItsContentType()
        {
            Directory.CreateDirectory(Bucket);
            var sources = new[]
            {
                Tuple.Create("a.txt", "text/plain", Write("a.txt", 100)),
                Tuple.Create("b.png", "image/png", Write("b.png", 3000)),
                Tuple.Create("big.mp4", "video/mp4", Write("big.mp4", 2 * 1024 * 1024 + 12345)),
                Tuple.Create("sub/c.js", "application/x-javascript", Write("sub/c.js", 50)),
            };
            // Files without an extension and these bookkeeping files must never appear in the
            // bucket.
            foreach (string skipped in new[] { "noext", "PageGuids.txt", "ReferencePageGuids.txt", "NeedReUploadFiles.txt", "ListUploadedServerFileInfos.txt", "SavedPageContent.txt" })
            {
                Write(skipped, 10);
            }

            Assert.Equal("1", Result(Start("id")));

            var objects = Objects();
            Assert.Equal(sources.Select(s => s.Item1).OrderBy(k => k), objects.Keys.OrderBy(k => k));
            foreach (var source in sources)
            {
                Assert.Equal(source.Item2, objects[source.Item1][1]);
                Assert.Equal(source.Item3, File.ReadAllBytes(objects[source.Item1][0]));
            }
        }

        [Fact]
        public void ResendsOnlyTheFilesNamedInNeedReUploadFiles()
        {
            Directory.CreateDirectory(Bucket);
            Write("a.txt", 100);
            byte[] png = Write("b.png", 100);
            Write("big.mp4", 1024 * 1024 + 1);
            Assert.Equal("1", Result(Start("id")));
            // Dropping the first run's logs leaves only the second run's skip lines to count.
            Directory.Delete(Logs, true);

            byte[] txt = Write("a.txt", 120);
            Write("b.png", 120);
            // Only a.txt is listed. The changed b.png must keep its first stored content and be
            // logged as skipped.
            File.WriteAllText(Path.Combine(Course, "NeedReUploadFiles.txt"), "a.txt|");
            Assert.Equal("1", Result(Start("id")));

            var objects = Objects();
            Assert.Equal(txt, File.ReadAllBytes(objects["a.txt"][0]));
            Assert.Equal(png, File.ReadAllBytes(objects["b.png"][0]));
            // Trim drops any "\r", so the file name can be taken from the end of each line.
            var skipped = LogText().Split('\n').Where(l => l.StartsWith("跳过上传：")).Select(l => Path.GetFileName(l.Trim()));
            Assert.Equal(new[] { "b.png", "big.mp4" }, skipped.OrderBy(n => n));
        }

        [Fact]
        public void EmptyAccessKeyIdEndsWithSix()
        {
            Directory.CreateDirectory(Bucket);
            Write("a.txt", 100);
            Assert.Equal("6", Result(Start("")));
        }

        [Fact]
        public void EndsByItsOwnKillWhenTheResultFileCannotBeWritten()
        {
            Directory.CreateDirectory(Bucket);
            Write("a.txt", 100);
            // A directory at the result file's path makes writing the result fail.
            Directory.CreateDirectory(Path.Combine(Bin, "ZAliyunToolInfo.txt"));
            using (Process process = Start("id"))
            {
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                }
                // 137 is SIGKILL, the program's own Process.Kill; a crash ends with another code.
                Assert.Equal(137, process.ExitCode);
            }
            Assert.Equal(new[] { "a.txt" }, Objects().Keys);
        }

        [Fact]
        public void UploadsWhenOnlyTheRetryConnects()
        {
            // The bucket is left missing until the log reports a reconnect attempt, or until 60 s
            // pass, so that only the retry can store the files.
            Write("a.txt", 100);
            Write("big.mp4", 1024 * 1024 + 1);
            Process process = Start("id");
            DateTime until = DateTime.Now.AddSeconds(60);
            while (!LogText().Contains("尝试重新连接") && DateTime.Now < until)
            {
                Thread.Sleep(200);
            }
            Directory.CreateDirectory(Bucket);

            Assert.Equal("1", Result(process));
            Assert.Equal(new[] { "a.txt", "big.mp4" }, Objects().Keys.OrderBy(k => k));
        }
    }
}
