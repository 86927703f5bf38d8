using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace WCATSWPF.Helper;

/// <summary>
/// The program's settings: the appSettings file Config\app.Settings.xml (App creates it empty at
/// start), one &lt;add key="..." value="..."/&gt; element a setting. LoadMergedExternalSettings reads
/// it into memory at start; reads are served from memory, writes go to the file and to memory at
/// once. A call naming another settings file reads and writes that file.
/// </summary>
public static partial class WHelper
{
    private static Dictionary<string, string> _externalSettings = new Dictionary<string, string>();
    private static readonly object _externalSettingsLock = new object();
    private static bool _externalSettingsLoaded;

    public static readonly string SettingsFileName = Path.Combine(".", "Config", "app.Settings.xml");

    /// <summary>Reads the settings file; its entries replace those held in memory.</summary>
    public static void LoadMergedExternalSettings()
    {
        lock (_externalSettingsLock)
        {
            foreach (var kv in ReadSettingsFile(SettingsFileName))
            {
                _externalSettings[kv.Key] = kv.Value;
            }
            _externalSettingsLoaded = true;
        }
    }

    /// <summary>The value of the setting, or defaultValue when the file has no such key.</summary>
    public static string GetConfigByKey(string key, string defaultValue = "", string configFile = "")
    {
        if (!string.IsNullOrEmpty(configFile))
        {
            return ReadSettingsFile(configFile).TryGetValue(key, out var v) ? v : defaultValue;
        }
        lock (_externalSettingsLock)
        {
            EnsureSettingsLoaded();
            return _externalSettings.TryGetValue(key, out var value) ? value : defaultValue;
        }
    }

    /// <summary>All settings, a copy.</summary>
    public static Dictionary<string, string> GetConfigCollection()
    {
        lock (_externalSettingsLock)
        {
            EnsureSettingsLoaded();
            return new Dictionary<string, string>(_externalSettings);
        }
    }

    /// <summary>Sets the setting (adding it when new) and saves the settings file.</summary>
    public static void ModifyConfiguration(string key, string value, string configFile = "")
    {
        ModifyConfiguration(new Dictionary<string, string> { [key] = value }, configFile);
    }

    /// <summary>Sets every setting of the dictionary (adding new ones) and saves the settings file once.</summary>
    public static void ModifyConfiguration(Dictionary<string, string> settings, string configFile = "")
    {
        string file = string.IsNullOrEmpty(configFile) ? SettingsFileName : configFile;
        lock (_externalSettingsLock)
        {
            XDocument doc = LoadSettingsDocument(file) ?? new XDocument(new XElement("appSettings"));
            foreach (var kv in settings)
            {
                XElement add = doc.Root.Elements("add").FirstOrDefault(e => (string)e.Attribute("key") == kv.Key);
                if (add == null)
                {
                    doc.Root.Add(new XElement("add", new XAttribute("key", kv.Key), new XAttribute("value", kv.Value ?? string.Empty)));
                }
                else
                {
                    add.SetAttributeValue("value", kv.Value ?? string.Empty);
                }
                if (file == SettingsFileName)
                {
                    EnsureSettingsLoaded();
                    _externalSettings[kv.Key] = kv.Value ?? string.Empty;
                }
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            Directory.CreateDirectory(dir);
            doc.Save(file);
        }
    }

    private static void EnsureSettingsLoaded()
    {
        if (!_externalSettingsLoaded)
        {
            _externalSettings = ReadSettingsFile(SettingsFileName);
            _externalSettingsLoaded = true;
        }
    }

    private static XDocument LoadSettingsDocument(string file)
    {
        try
        {
            if (File.Exists(file))
            {
                var doc = XDocument.Load(file);
                if (doc.Root != null)
                {
                    return doc;
                }
            }
        }
        catch (Exception)
        {
            // an unreadable file counts as empty: the next write makes it anew
        }
        return null;
    }

    private static Dictionary<string, string> ReadSettingsFile(string file)
    {
        var result = new Dictionary<string, string>();
        XDocument doc = LoadSettingsDocument(file);
        if (doc != null)
        {
            foreach (XElement add in doc.Root.Elements("add"))
            {
                string key = (string)add.Attribute("key");
                if (key != null)
                {
                    result[key] = (string)add.Attribute("value") ?? string.Empty;
                }
            }
        }
        return result;
    }
}
