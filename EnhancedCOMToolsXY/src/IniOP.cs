using Drabenex.Course.WPF.CommonLibrary;

namespace EnhancedCOMToolsXY
{
    /// <summary>
    /// Each call opens a new IniReader on the path, so no state is kept between calls.
    /// </summary>
    public class IniOP
    {
        public string ReadValue(string section, string key, string path)
        {
            return new IniReader(path).IniReadValue(section, key);
        }

        public void WriteValue(string section, string key, string path, string value)
        {
            new IniReader(path).IniWriteValue(section, key, value);
        }
    }
}
