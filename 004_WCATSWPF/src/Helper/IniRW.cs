/*
 * ReadString and ValueExists both go through TryRead, which scans the file line by line with
 * IsSection and IsKeyValue and stops at the first matching key. WriteString reads every line into
 * memory, edits or inserts one line, and rewrites the whole file. No file is kept open between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace WCATSWPF.Helper
{
    /// <summary>
    /// Reads and writes an ini file the way GetPrivateProfileString/WritePrivateProfileString do:
    /// [section] headers and key=value lines, names compared without case, values trimmed, lines
    /// starting with ';' or '#' are comments. The file is read again on each call, so edits made while
    /// the program runs are seen. An empty file name is the program's own ini (its executable's name
    /// with .ini), a relative one lies in the program's folder.
    /// </summary>
    public class IniRW
    {
        public string FileName { get; private set; }

        public IniRW(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                // When no entry assembly can be found, the fallback name is used instead.
                fileName = (Assembly.GetEntryAssembly()?.GetName().Name ?? "WCATSWPF") + ".ini";
            }
            // Path.Combine returns fileName unchanged when it is already absolute, so only
            // relative names end up under the base folder.
            FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            string value;
            // A key that appears in two sections of the same name is found in the first one,
            // because the scan stops at the first match.
            return TryRead(section, key, out value) ? value : defaultValue;
        }

        public bool ValueExists(string section, string key)
        {
            string value;
            return TryRead(section, key, out value);
        }

        public void WriteString(string section, string key, string value)
        {
            var lines = File.Exists(FileName) ? new List<string>(File.ReadAllLines(FileName, Encoding.Default)) : new List<string>();
            // sectionLine marks the first header that matches; later sections of the same name are
            // never edited.
            int sectionLine = -1;
            int insertAt = lines.Count;
            for (int i = 0; i < lines.Count; i++)
            {
                string name;
                if (IsSection(lines[i], out name))
                {
                    // The next header after the matched section ends its body, so the loop stops
                    // there.
                    if (sectionLine >= 0)
                    {
                        break;
                    }
                    if (string.Equals(name, section, StringComparison.OrdinalIgnoreCase))
                    {
                        sectionLine = i;
                        insertAt = i + 1;
                    }
                    continue;
                }
                if (sectionLine < 0)
                {
                    continue;
                }
                string k, v;
                if (IsKeyValue(lines[i], out k, out v))
                {
                    if (string.Equals(k, key, StringComparison.OrdinalIgnoreCase))
                    {
                        // The line is rewritten with the caller's key casing and no spaces around
                        // '=', which drops whatever spacing the old line had.
                        lines[i] = key + "=" + value;
                        File.WriteAllLines(FileName, lines, Encoding.Default);
                        return;
                    }
                    // insertAt follows the last key line of the section, so a new key lands after
                    // it and ahead of any trailing blank or comment lines. Example: with [A], x=1,
                    // a blank line and [B], the new key goes in at index 2, before the blank line.
                    insertAt = i + 1;
                }
            }
            if (sectionLine < 0)
            {
                // A missing section is appended at the end of the file, and the key goes right
                // after its header.
                lines.Add("[" + section + "]");
                insertAt = lines.Count;
            }
            lines.Insert(insertAt, key + "=" + value);
            File.WriteAllLines(FileName, lines, Encoding.Default);
        }

        private bool TryRead(string section, string key, out string value)
        {
            value = null;
            if (!File.Exists(FileName))
            {
                return false;
            }
            bool inSection = false;
            foreach (string line in File.ReadAllLines(FileName, Encoding.Default))
            {
                string name;
                if (IsSection(line, out name))
                {
                    // Each header resets inSection, so keys are matched only under the section
                    // that holds them.
                    inSection = string.Equals(name, section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                string k, v;
                if (inSection && IsKeyValue(line, out k, out v) && string.Equals(k, key, StringComparison.OrdinalIgnoreCase))
                {
                    value = v;
                    return true;
                }
            }
            return false;
        }

        private static bool IsSection(string line, out string name)
        {
            string t = line.Trim();
            name = null;
            if (t.StartsWith("[") && t.EndsWith("]"))
            {
                // Spaces inside the brackets are trimmed, so "[ Main ]" reads as Main.
                name = t.Substring(1, t.Length - 2).Trim();
                return true;
            }
            return false;
        }

        private static bool IsKeyValue(string line, out string key, out string value)
        {
            string t = line.Trim();
            key = value = null;
            int eq = t.IndexOf('=');
            // A line with no '=' (eq is -1) or one beginning with '=' (empty key) is not a key
            // line. Values split at the first '=', so they may contain '=' themselves.
            if (t.StartsWith(";") || t.StartsWith("#") || eq <= 0)
            {
                return false;
            }
            key = t.Substring(0, eq).Trim();
            value = t.Substring(eq + 1).Trim();
            return true;
        }
    }
}
