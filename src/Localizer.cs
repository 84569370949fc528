using System;
using System.Xml;
using UnityEngine;

public class Localizer : SingletonMonoBehaviour<Localizer>
{
    public class LocalizedString
    {
        public string translation;
    }

    [SerializeField]
    private string[] m_locales = { "en" };

    public string[] Locales { get { return m_locales; } }
    public string CurrentLocale { get; private set; }

    public LocalizedString Resolve(string tid, string fallback = null)
    {
        throw new NotImplementedException();
    }

    public void AddExternalFile(string name, XmlDocument xml)
    {
        throw new NotImplementedException();
    }

    public void NextLocale()
    {
        throw new NotImplementedException();
    }
}
