/*
 * Reads typed ini values, returning the caller's default for a missing file, section or key or
 * unparsable text; each write reloads the file, adds the section if needed and saves it whole.
 */
using System.Globalization;
using System.IO;
using System.Text;
using IniParser;
using IniParser.Model;

namespace IniHandler
{
    /// <summary>
    /// Stand-in for the outside library IniHandler, which no registry serves: the members that
    /// GPSLogger's Settings calls, handing the file work on to the ini-parser-netstandard
    /// package. Each call reads or writes the file at once; nothing is cached.
    /// </summary>
    public class IniReader
    {
        private readonly string fileName;
        private readonly FileIniDataParser parser = new FileIniDataParser();

        public IniReader(string fileName)
        {
            this.fileName = fileName;
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            if (!File.Exists(fileName))
                return defaultValue;
            KeyDataCollection keys = parser.ReadFile(fileName, Encoding.UTF8)[section];
            return (keys == null ? null : keys[key]) ?? defaultValue;
        }

        public int ReadInteger(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(ReadString(section, key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
                ? value : defaultValue;
        }

        public bool ReadBoolean(string section, string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(ReadString(section, key, null), out value) ? value : defaultValue;
        }

        public void Write(string section, string key, string value)
        {
            IniData data = File.Exists(fileName) ? parser.ReadFile(fileName, Encoding.UTF8) : new IniData();
            data.Sections.AddSection(section);
            data[section][key] = value;
            parser.WriteFile(fileName, data, Encoding.UTF8);
        }

        public void Write(string section, string key, int value)
        {
            Write(section, key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(string section, string key, bool value)
        {
            Write(section, key, value.ToString());
        }
    }
}
