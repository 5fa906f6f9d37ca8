using System;
using System.Collections.Generic;
using System.IO;

namespace Drabenex.Course.WPF.CommonLibrary
{
    /// <summary>
    /// Reads and writes one ini file ([Section] and Key=Value lines), in managed code so it runs
    /// off Windows too. A missing file, section or key reads as "".
    /// </summary>
    public class IniReader
    {
        public string path;

        public IniReader(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// Returns the first matching key in a matching section, comparing names without case.
        /// Lines before the first header never match. A key line needs '=' after at least one
        /// character, so "=x" is skipped. A section that appears twice is searched in both places.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            if (!File.Exists(path))
            {
                return "";
            }
            bool inSection = false;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = SameName(line.Substring(1, line.Length - 2), Section);
                }
                else if (inSection && line.IndexOf('=') > 0 && SameName(line.Substring(0, line.IndexOf('=')), Key))
                {
                    return line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            return "";
        }

        /// <summary>
        /// Only the first matching section is used. An existing key there is replaced in place.
        /// Otherwise the new line goes after the section's last non-blank line, and a missing
        /// section is appended at the end with its key.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
            int sectionAt = -1;
            int insertAt = lines.Count;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // The next header after the matched section ends the scan.
                    if (sectionAt >= 0)
                    {
                        break;
                    }
                    if (SameName(line.Substring(1, line.Length - 2), Section))
                    {
                        sectionAt = i;
                        insertAt = i + 1;
                    }
                }
                else if (sectionAt >= 0 && line.IndexOf('=') > 0 && SameName(line.Substring(0, line.IndexOf('=')), Key))
                {
                    // The whole line is rewritten, so the key's stored casing and spacing become
                    // Key as passed.
                    lines[i] = Key + "=" + Value;
                    File.WriteAllLines(path, lines);
                    return;
                }
                else if (sectionAt >= 0 && line.Length > 0)
                {
                    insertAt = i + 1;
                }
            }
            if (sectionAt < 0)
            {
                lines.Add("[" + Section + "]");
                insertAt = lines.Count;
            }
            lines.Insert(insertAt, Key + "=" + Value);
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// Only a is trimmed, so a Section or Key passed with surrounding spaces never matches.
        /// </summary>
        private static bool SameName(string a, string b)
        {
            return string.Equals(a.Trim(), b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
