using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using BatteryBar.Utilities;

/// <summary>
/// Maps English source strings to translated strings loaded from a language XML document.
/// </summary>
internal sealed class Localizer
{
    private XmlDocument _doc;
    private Dictionary<string, string> _strings;
    private CultureInfo _langCode;

    public Localizer()
    {
        _doc = new XmlDocument();
        _strings = new Dictionary<string, string>();
        // Defaults to the installed UI culture until a language file supplies xml:lang.
        SetCulture(CultureInfo.InstalledUICulture);
    }

    public Localizer(string xslTranslation) : this()
    {
        LoadXml(xslTranslation);
    }

    public CultureInfo GetCulture()
    {
        return _langCode;
    }

    private void SetCulture(CultureInfo value)
    {
        _langCode = value;
    }

    /// <summary>
    /// Translations accumulate across calls because the dictionary is never cleared. A key already
    /// loaded keeps its first translation.
    /// </summary>
    public void LoadXml(string xslTranslation)
    {
        _doc = new XmlDocument();
        // With no resolver, external entities and DTDs in the language file are not fetched.
        _doc.XmlResolver = null;
        _doc.LoadXml(xslTranslation);

        XmlNode node = _doc.DocumentElement;
        // This could happen if the XML data is formatted improperly
        if (node != null)
        {
            // A BatteryBarLanguage root with attributes must have a valid xml:lang value, a
            // Localization root (as the language files have) a valid Language value. A missing
            // attribute or unknown culture name fails the whole load.
            if ((node.Name == "BatteryBarLanguage" || node.Name == "Localization") && node.Attributes.Count > 0)
            {
                try
                {
                    XmlAttribute langAttribute = (XmlAttribute)(node.Attributes.GetNamedItem("xml:lang") ?? node.Attributes.GetNamedItem("Language"));
                    // Try to get the language attribute value
                    SetCulture(new CultureInfo(langAttribute.Value));
                }
                catch (Exception ex)
                {
                    DebugLog.LogException(DebugLog.LogLevel.Error, ex);
                    throw new Exception("Language xml:lang attribute is missing", ex);
                }

            }

            foreach (XmlNode childNode in node.ChildNodes)
            {
                // Each entry uses its "en" attribute as the key and its inner text as the value. A
                // missing attribute or a duplicate key is logged, and that node is skipped.
                if (childNode.Name == "Translation" && childNode.Attributes.Count > 0)
                {
                    try
                    {
                        _strings.Add(((XmlAttribute)childNode.Attributes.GetNamedItem("en")).Value, childNode.InnerText);
                    }
                    catch (Exception ex)
                    {
                        // The translation string is missing the required "en" attribute
                        DebugLog.LogException(DebugLog.LogLevel.Warning, ex);
                        DebugLog.Log(DebugLog.LogLevel.Warning, "Ignoring invalid translation node:  " + childNode.OuterXml);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Falls back to the key itself, so untranslated text appears in English.
    /// </summary>
    public string Translate(string key)
    {
        return LookupOrDefault(key, key);
    }

    /// <summary>
    /// Returns the stored translation for originalText, otherwise the caller's translation
    /// argument, including when nothing is loaded.
    /// </summary>
    public string LookupOrDefault(string originalText, string translation)
    {
        string retVal = translation;

        if (_strings == null || _strings.Count == 0)
        {
            return retVal;
        }

        if (_strings.ContainsKey(originalText))
        {
            retVal = _strings[originalText];
        }

        return retVal;
    }
}
