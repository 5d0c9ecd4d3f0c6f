// Stand-in for ScriptHookVDotNet's GTA.ScriptSettings: an ini file of [sections] and key=value lines,
// whose section and key names match whatever their case.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GTA
{
    public class ScriptSettings
    {
        private readonly string _path;
        private readonly Dictionary<string, Dictionary<string, string>> _sections =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        private ScriptSettings(string path)
        {
            _path = path;
        }

        /// <summary>A missing file gives empty settings.</summary>
        public static ScriptSettings Load(string path)
        {
            var settings = new ScriptSettings(path);
            string[] lines;
            try
            {
                lines = File.ReadAllLines(path);
            }
            catch (IOException)
            {
                return settings;
            }
            string section = "";
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                // Lines starting with ';' or '//' are not skipped in this stub, so such a line
                // holding '=' becomes a key, while ScriptHookVDotNet skips these comment lines.
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2).Trim();
                else if (equals > 0)
                    settings.SetValue(section, line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim());
            }
            return settings;
        }

        /// <summary>The default where the key is missing or its text doesn't parse as T.</summary>
        public T GetValue<T>(string section, string name, T defaultValue)
        {
            if (!_sections.TryGetValue(section, out var keys) || !keys.TryGetValue(name, out string text))
                return defaultValue;
            try
            {
                return typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), text, true)
                    : (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                return defaultValue;
            }
        }

        public void SetValue<T>(string section, string name, T value)
        {
            if (!_sections.TryGetValue(section, out var keys))
                _sections[section] = keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            keys[name] = string.Format(CultureInfo.InvariantCulture, "{0}", value);
        }

        public void Save()
        {
            using (var writer = new StreamWriter(_path))
            {
                foreach (var section in _sections)
                {
                    writer.WriteLine("[" + section.Key + "]");
                    foreach (var key in section.Value)
                        writer.WriteLine(key.Key + "=" + key.Value);
                    writer.WriteLine();
                }
            }
        }
    }
}
