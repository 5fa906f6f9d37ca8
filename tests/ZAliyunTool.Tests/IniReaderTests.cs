using System;
using System.IO;
using Drabenex.Course.WPF.CommonLibrary;
using Xunit;

namespace ZAliyunTool.Tests
{
    /// <summary>
    /// Each test gets its own scratch folder under the temp path, and Dispose removes it with
    /// everything inside.
    /// </summary>
    public class IniReaderTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "IniReaderTests-" + Guid.NewGuid().ToString("N"));

        public IniReaderTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void MissingFileSectionOrKeyReadsEmpty()
        {
            // A file that does not exist reads as an empty string rather than throwing.
            Assert.Equal("", new IniReader(Path.Combine(dir, "none.ini")).IniReadValue("Skin", "Key"));
            string path = Path.Combine(dir, "app.ini");
            // The spaces around "=" must not end up in the value. DefaultColor1 lives only under
            // [Main], so looking it up under Skin must read empty.
            File.WriteAllText(path, "[Skin]\r\nKey = orange\r\n[Main]\r\nDefaultColor1=#FF3597D4\r\n");
            IniReader reader = new IniReader(path);
            Assert.Equal("orange", reader.IniReadValue("Skin", "Key"));
            Assert.Equal("", reader.IniReadValue("Other", "Key"));
            Assert.Equal("", reader.IniReadValue("Skin", "DefaultColor1"));
        }

        [Fact]
        public void WrittenValuesReadBackInTheirSections()
        {
            // Writing to a file that does not exist yet must create it.
            IniReader created = new IniReader(Path.Combine(dir, "new.ini"));
            created.IniWriteValue("Skin", "Key", "orange");
            Assert.Equal("orange", created.IniReadValue("Skin", "Key"));

            string path = Path.Combine(dir, "skin.ini");
            // Uses "\n" line endings and a blank line between sections. The writes must land in
            // their own sections, add the missing Skin section, and leave Other's entry untouched.
            File.WriteAllText(path, "[Main]\nDefaultColor1=#FF000000\n\n[Other]\nA=1\n");
            IniReader reader = new IniReader(path);
            reader.IniWriteValue("Main", "DefaultColor1", "#FF3597D4");
            reader.IniWriteValue("Main", "DefaultColor2", "#FFFFFFFF");
            reader.IniWriteValue("Skin", "Key", "default");
            Assert.Equal("#FF3597D4", reader.IniReadValue("Main", "DefaultColor1"));
            Assert.Equal("#FFFFFFFF", reader.IniReadValue("Main", "DefaultColor2"));
            Assert.Equal("", reader.IniReadValue("Other", "DefaultColor2"));
            Assert.Equal("1", reader.IniReadValue("Other", "A"));
            Assert.Equal("default", reader.IniReadValue("Skin", "Key"));
        }
    }
}
