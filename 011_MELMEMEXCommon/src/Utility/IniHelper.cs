/*
 * Reads and writes key=value pairs under [section] headers by scanning the whole file on every
 * call, with no caching. Section and key names are trimmed and compared case-sensitively. Lines
 * before the first header belong to no section.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MELMEMEX.Common.Utility
{
    /// <summary>
    /// INI 文件读写，直接读写文件本身
    /// </summary>
    public class IniHelper
    {
        private readonly string path;

        public IniHelper(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// 没有该节或键时返回空串
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            if (!File.Exists(path)) return "";
            string current = null;
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                // For example, "[ Pos ]" names the section "Pos". The first matching key wins, and
                // its value is everything after the first '=', trimmed, so "k = a=b" reads as
                // "a=b".
                if (line.StartsWith("[") && line.EndsWith("]"))
                    current = line.Substring(1, line.Length - 2).Trim();
                else if (current == section && line.Contains("=") && line.Substring(0, line.IndexOf('=')).Trim() == key)
                    return line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return "";
        }

        public void IniWriteValue(string section, string key, string value)
        {
            var lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
            string current = null;
            // Index just after the section's last non-empty line, so a new key goes after the
            // existing entries and before any blank line ahead of the next section; it stays -1
            // while the section has not been seen.
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    // If the same section header appears twice, the later header resets the
                    // insertion point.
                    if (current == section) sectionEnd = i + 1;
                }
                else if (current == section)
                {
                    if (line.Contains("=") && line.Substring(0, line.IndexOf('=')).Trim() == key)
                    {
                        // The matched line is rewritten as key=value, losing its old spacing, and
                        // only the first match is changed.
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(path, lines);
                        return;
                    }
                    if (line.Length > 0) sectionEnd = i + 1;
                }
            }
            // When there is no such section, the header is appended at the end and the key follows
            // it.
            if (sectionEnd < 0)
            {
                lines.Add("[" + section + "]");
                sectionEnd = lines.Count;
            }
            // For example, lines "[A]", "x=1", "", "[B]" with key y=2 in section A give sectionEnd
            // 2, so y=2 lands before the blank line.
            lines.Insert(sectionEnd, key + "=" + value);
            File.WriteAllLines(path, lines);
        }
    }
}
