/*
 * Finds which cultures have localization XML files in a "Localization" folder next to the
 * executing assembly, and loads the dictionary for the chosen culture into a Localizer.
 * LoadCultures builds the list of available cultures. It always starts with en-US, then scans
 * every *.xml recursively and reads the Language attribute of each Localization element.
 * LocalizationDictionaryChangeCulture is reached from SetCurrentCulture or LoadCultures(true). It
 * opens "culture.xml" or "twoletter.xml" in the top folder and replaces the dictionary with the
 * first Localization element that matches. A missing folder or locale file resets to an empty
 * Localizer, while files that fail to read are logged and skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;

using BatteryBar.Utilities;

internal sealed class LanguageManager
{
    #region Variables
    private List<CultureInfo> m_availableLocalizations;
    private Localizer m_localizationDictionary;
    private String m_dictionaryFilePath;
    private String m_localizationDirectory;
    /// <summary>
    /// Guards the file load and dictionary swap in LocalizationDictionaryChangeCulture; no other
    /// method takes it.
    /// </summary>
    private Object m_objLock = new Object();
    #endregion

    #region Constructor
    public LanguageManager()
    {
        m_localizationDictionary = new Localizer();
        SetDirectory(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Localization"));
        // SetActiveFile ignores paths that don't exist, so the path stays null when BatteryBar.xml
        // is absent.
        SetActiveFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "BatteryBar.xml"));
        // Passing false builds the culture list only; the dictionary stays the empty Localizer
        // created above.
        LoadCultures(false);
    }
    #endregion

    #region Accessors

    public String GetActiveFile()
    {
        return m_dictionaryFilePath;
    }

    public void SetActiveFile(String value)
    {
        // A path to a file that doesn't exist leaves the previous path unchanged.
        if (File.Exists(value))
            m_dictionaryFilePath = value;
    }

    public String GetDirectory()
    {
        return m_localizationDirectory;
    }

    public void SetDirectory(String value)
    {
        m_localizationDirectory = value;
    }

    public CultureInfo GetCurrentCulture()
    {
        if (m_localizationDictionary == null) return CultureInfo.InvariantCulture;
        if (m_localizationDictionary.GetCulture() == null) return CultureInfo.InvariantCulture;
        return m_localizationDictionary.GetCulture();
    }

    public void SetCurrentCulture(CultureInfo value)
    {
        // CultureInfo doesn't overload !=, so this compares references, and a different instance
        // of the same culture still triggers a reload.
        if (value != m_localizationDictionary.GetCulture())
        {
            LocalizationDictionaryChangeCulture(value);
        }
    }

    #endregion

    #region Methods
    public List<CultureInfo> GetCultures()
    {
        if (m_availableLocalizations == null) Reload();
        if (m_availableLocalizations == null || m_availableLocalizations.Count == 0)
        {
            m_availableLocalizations = new List<CultureInfo>(1);
            m_availableLocalizations.Add(new CultureInfo("en-US"));
        }
        return m_availableLocalizations;
    }

    public Localizer GetSelection()
    {
        return this.m_localizationDictionary;
    }

    public void Reload()
    {
        LoadCultures(false);
    }

    public void LoadCultures(Boolean changeLanguage)
    {
        // en-US comes first even when the folder is missing or empty; 20 is only the initial
        // capacity.
        m_availableLocalizations = new List<CultureInfo>(20);
        m_availableLocalizations.Add(new CultureInfo("en-US"));

        // A missing folder resets the dictionary and returns early, which skips the changeLanguage
        // step.
        if (!Directory.Exists(GetDirectory()))
        {
            this.m_localizationDictionary = new Localizer();
            return;
        }
        else
        {
            DirectoryInfo di = new DirectoryInfo(GetDirectory());
            // Searches subfolders too, whereas LocalizationDictionaryChangeCulture looks only in
            // the top folder.
            foreach (FileInfo file in di.GetFiles("*.xml", SearchOption.AllDirectories))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                TextReader tr = null;
                try
                {
                    tr = TextReader.Synchronized(file.OpenText());

                    xmlDoc.Load(tr);
                }
                catch (Exception ex)
                {
                    // A file that can't be opened or parsed is logged and skipped, and the scan
                    // continues with the next file.
                    DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
                    xmlDoc = null;
                }
                finally
                {
                    if (tr != null)
                    {
                        tr.Close();
                        tr.Dispose();
                    }
                }

                if (xmlDoc != null && xmlDoc.HasChildNodes)
                {
                    try
                    {
                        foreach (XmlNode dictionaryNode in xmlDoc.GetElementsByTagName("Localization"))
                        {
                            if (dictionaryNode.Attributes.Count > 0)
                            {
                                // If the Language attribute is missing, GetNamedItem returns null
                                // and .Value throws. An unknown culture name also throws. Both go
                                // to the handler below, which affects only the current file.
                                XmlAttribute langAttribute = (XmlAttribute)dictionaryNode.Attributes.GetNamedItem("Language");

                                // CultureInfo equality compares cultures by name, so a language
                                // listed in several files is added once.
                                if (!m_availableLocalizations.Contains(new CultureInfo(langAttribute.Value)))
                                {
                                    m_availableLocalizations.Add(new CultureInfo(langAttribute.Value));
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Log(DebugLog.LogLevel.Warning, "Failed to get available languages from Dictionary - will defualt to en-US.  Exception: " + ex.Message);
                        // Discards the loaded dictionary but keeps scanning the remaining files.
                        this.m_localizationDictionary = new Localizer();
                    }
                }
            }
        }
        if (changeLanguage)
        {
            // Reapplies the current dictionary's culture after a rescan, or falls back to the
            // thread's culture when there is no dictionary.
            if (this.m_localizationDictionary == null)
                LocalizationDictionaryChangeCulture(CultureInfo.CurrentCulture);
            else
                LocalizationDictionaryChangeCulture(this.m_localizationDictionary.GetCulture());
        }
    }

    private void LocalizationDictionaryChangeCulture(CultureInfo culture)
    {
        // A null culture is ignored, leaving the current dictionary in place.
        if (culture == null) return;
        if (m_availableLocalizations == null || m_availableLocalizations.Count == 0) Reload();
        if (m_availableLocalizations != null)
        {
            // Also accepts a culture whose parent is listed. For example, de-AT passes when de is
            // available.
            if (m_availableLocalizations.Contains(culture) || m_availableLocalizations.Contains(culture.Parent))
            {
                // Tries "de-AT.xml" first, then "de.xml". If neither exists, the dictionary is
                // reset to an empty Localizer.
                FileInfo localeFile = new FileInfo(Path.Combine(GetDirectory(), culture.Name + ".xml"));
                if (!localeFile.Exists)
                    localeFile = new FileInfo(Path.Combine(GetDirectory(), culture.TwoLetterISOLanguageName + ".xml"));
                if (!localeFile.Exists)
                {
                    this.m_localizationDictionary = new Localizer();
                    return;
                }

                using (TimedLock.Lock(m_objLock))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    TextReader tr = null;
                    try
                    {
                        tr = TextReader.Synchronized(localeFile.OpenText());

                        xmlDoc.Load(tr);
                    }
                    catch (Exception ex)
                    {
                        DebugLog.LogException(DebugLog.LogLevel.Critical, ex);
                        xmlDoc = null;
                    }
                    finally
                    {
                        if (tr != null)
                        {
                            tr.Close();
                            tr.Dispose();
                        }
                    }

                    if (xmlDoc != null && xmlDoc.HasChildNodes)
                    {
                        try
                        {
                            foreach (XmlNode dictionaryNode in xmlDoc.GetElementsByTagName("Localization"))
                            {
                                if (dictionaryNode.Attributes.Count > 0)
                                {
                                    XmlAttribute langAttribute = (XmlAttribute)dictionaryNode.Attributes.GetNamedItem("Language");

                                    // The first element whose Language equals the culture or its
                                    // parent wins, and it also sets the active file path. If
                                    // nothing matches, the dictionary is left unchanged.
                                    if (langAttribute.Value == culture.Name || langAttribute.Value == culture.Parent.Name)
                                    {

                                        this.m_localizationDictionary = new Localizer(dictionaryNode.OuterXml);
                                        this.m_dictionaryFilePath = localeFile.FullName;
                                        return;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A parse failure is logged, and the previous dictionary is kept.
                            DebugLog.LogException(DebugLog.LogLevel.Error, ex);
                            return;
                        }
                    }
                }
            }
        }
    }
    #endregion

}
