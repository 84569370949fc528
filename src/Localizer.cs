using System.Collections.Generic;
using System.IO;
using System.Xml;
using JsonFx.Json;
using UnityEngine;

// Strings of data/strings/<locale>.json ({"TID_...": "text"}), plus the files that promo packs bring.
public class Localizer : SingletonMonoBehaviour<Localizer>
{
    public class LocalizedString
    {
        public string translation;
    }

    public const string KeyLocale = "Locale";

    [SerializeField]
    private string[] m_locales = { "en" };

    private Dictionary<string, string> m_strings = new Dictionary<string, string>();
    private Dictionary<string, XmlDocument> m_externalFiles = new Dictionary<string, XmlDocument>();

    public string[] Locales { get { return m_locales; } }
    public string CurrentLocale { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        if (Instance == this)
        {
            string locale = PlayerPrefs.GetString(KeyLocale, m_locales[0]);
            Load(System.Array.IndexOf(m_locales, locale) < 0 ? m_locales[0] : locale);
        }
    }

    public LocalizedString Resolve(string tid, string fallback = null)
    {
        string text;
        if (tid == null || !m_strings.TryGetValue(tid, out text))
        {
            text = fallback ?? tid;
        }
        return new LocalizedString { translation = text };
    }

    // Elements with an "id" attribute: their child named after the locale, else their own text.
    public void AddExternalFile(string name, XmlDocument xml)
    {
        m_externalFiles[name] = xml;
        AddStrings(xml);
    }

    public void NextLocale()
    {
        int index = System.Array.IndexOf(m_locales, CurrentLocale);
        Load(m_locales[(index + 1) % m_locales.Length]);
        PlayerPrefs.SetString(KeyLocale, CurrentLocale);
    }

    private void Load(string locale)
    {
        CurrentLocale = locale;
        string path = Path.Combine(Application.dataPath, "strings", locale + ".json");
        m_strings = File.Exists(path)
            ? JsonReader.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
            : new Dictionary<string, string>();
        foreach (XmlDocument xml in m_externalFiles.Values)
        {
            AddStrings(xml);
        }
        EventManager.SendEvent(new LocalizationReloaded(locale));
    }

    private void AddStrings(XmlDocument xml)
    {
        foreach (XmlElement element in xml.SelectNodes("//*[@id]"))
        {
            XmlElement localized = element[CurrentLocale];
            if (localized != null || !element.HasChildNodes || element.FirstChild is XmlText)
            {
                m_strings[element.GetAttribute("id")] = (localized ?? element).InnerText;
            }
        }
    }
}
