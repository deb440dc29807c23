using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Xml;
using BatteryBar.Utilities;

namespace BatteryBar.Utilities.Localization
{
    /// <summary>
    /// Finds the translation files, one per culture, and loads the one of the selected culture.
    /// </summary>
    class TranslationManager
    {
        /// <summary>
        /// the cultures of the translation files found
        /// </summary>
        private List<CultureInfo> supportedLanguages;
        /// <summary>
        /// the current Language
        /// </summary>
        private Language language;
        /// <summary>
        /// the current Language file - full path
        /// </summary>
        private string currentlanguageFile;
        /// <summary>
        /// Language directory
        /// </summary>
        private string languageDirectory;

        /// <summary>
        /// Lock to synchronize the read of the languages found in the folder versus the activation of a newly selected one
        /// </summary>
        private readonly object _languageLock = new object();

        #region Constructors

        /// <summary>
        /// Default constructor that sets the translation directory and default language file
        /// and loads the available translations.
        /// </summary>
        public TranslationManager()
            : base()
        {
            language = new Language();

            // By default the Translation directory lies in the app EXE directory
            Language_FullPathLocation(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Strings.subdir_Translations));
            Language_DefaultLanguageFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Strings.file_DefaultLanguage));

            // The constructor does not apply a language. It only lists the available ones, so the
            // current language stays empty until CurrentLanguage(culture) is called.
            LoadTranslations(false);
        }

        #endregion

        /// <summary>
        /// the current Language file - full path
        /// </summary>
        public string Language_DefaultLanguageFile() { return currentlanguageFile; }
        /// <summary>
        /// the current Language file - full path
        /// </summary>
        public void Language_DefaultLanguageFile(string value) { if (File.Exists(value)) { currentlanguageFile = value; } }
        
        /// <summary>
        /// full path to the Lanuage directory
        /// </summary>
        public string Language_FullPathLocation() { return languageDirectory; }
        /// <summary>
        /// full path to the Lanuage directory
        /// </summary>
        public void Language_FullPathLocation(string value) { languageDirectory = value; }

        /// <summary>
        /// returns the CultureInfo of the current language
        /// </summary>
        /// <returns></returns>
        public CultureInfo CurrentLanguage()
        {
            if (language == null || language.Language_Culture() == null)
            {
                return CultureInfo.InvariantCulture;
            }
            
            return language.Language_Culture();
        }

        /// <summary>
        /// set the language based on the CultureInfo
        /// </summary>
        /// <param name="language"></param>
        public void CurrentLanguage(CultureInfo language)
        {
            // Compares by reference. An equal culture held in a different object still reloads the
            // file.
            if (!ReferenceEquals(language, this.language.Language_Culture()))
                UpdateLanguage(language);
        }

        /// <summary>
        /// list all available languages
        /// </summary>
        /// <returns></returns>
        public List<CultureInfo> AvailableLanguages()
        {
            if (supportedLanguages == null)
            {
                LoadTranslations();
            }
            // An empty list is replaced with one that holds only the default language, so callers
            // never get an empty list.
            if (supportedLanguages == null || supportedLanguages.Count == 0)
            {
                supportedLanguages = new List<CultureInfo>(1);
                supportedLanguages.Add(new CultureInfo(Strings.language_DefaultLanguage));
            }
            return supportedLanguages;
        }

        /// <summary>
        /// get the Language class for the current active language
        /// </summary>
        /// <returns></returns>
        public Language GetCurrentLanguage()
        {
            return language;
        }

        public void LoadTranslations()
        {
            LoadTranslations(false);
        }

        /// <summary>
        /// Load the translation files, and find out the CultureInfo of each one
        /// </summary>
        /// <param name="updateLanguageAfterLoad">forces updating the phrases after loading all the files</param>
        public void LoadTranslations(bool updateLanguageAfterLoad)
        {
            // The default language is always listed first, even when there are no translation
            // files.
            supportedLanguages = new List<CultureInfo>(20);
            supportedLanguages.Add(new CultureInfo(Strings.language_DefaultLanguage));

            if (!Directory.Exists(Language_FullPathLocation()))
            {
                //no translation files, so clear language
                language = new Language();
                return;
            }
            DirectoryInfo di = new DirectoryInfo(Language_FullPathLocation());

            // Only the top level of the folder is searched, where UpdateLanguage loads from.
            FileInfo[] foundFiles = di.GetFiles(Strings.file_LanguageFilesMask, System.IO.SearchOption.TopDirectoryOnly);
            foreach (FileInfo fi in foundFiles)
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                TextReader tr = null;
                try
                {
                    tr = TextReader.Synchronized(File.OpenText(fi.FullName));
                    doc.Load(tr);
                }
                catch (Exception ex)
                {
                    DebugLog.LogException(ex);
                    doc = null;
                }
                finally
                {
                    if (tr != null)
                    {
                        tr.Close();
                        tr.Dispose();
                    }
                }

                if (doc != null && doc.HasChildNodes)
                {
                    try
                    {
                        foreach (XmlNode tmpNode in doc.GetElementsByTagName(Strings.xml_Translation))
                        {
                            if (tmpNode.Attributes.Count > 0)
                            {
                                // Get culture of this translation file!
                                XmlAttribute attribute = (XmlAttribute)tmpNode.Attributes.GetNamedItem(Strings.xml_Culture);
                                // A file whose translation element has attributes but no culture
                                // attribute ends up in the catch and resets the current language.
                                if (!supportedLanguages.Contains(new CultureInfo(attribute.Value)))
                                    supportedLanguages.Add(new CultureInfo(attribute.Value));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Log(ex.Message);
                        // Requested element not in Translation file!
                        language = new Language();
                    }
                }
            }

            // Force updating language phrase in application
            if (updateLanguageAfterLoad)
            {
                if (language == null)
                {
                    UpdateLanguage(CultureInfo.CurrentCulture);
                    return;
                }

                UpdateLanguage(language.Language_Culture());
            }
        }

        /// <summary>
        /// Loads the translation file of the given culture and makes it the current language
        /// </summary>
        /// <param name="value"></param>
        private void UpdateLanguage(CultureInfo value)
        {
            // Don't do anything if culture is null
            if (value == null)
                return;

            if (supportedLanguages == null || supportedLanguages.Count == 0)
            {
                LoadTranslations();
            }

            if (supportedLanguages != null)
            {
                // A culture is accepted when it, or its parent, is listed. For example, a regional
                // culture is accepted when only its neutral language has a file.
                if (supportedLanguages.Contains(value) || supportedLanguages.Contains(value.Parent))
                {
                    // find Languages
                    FileInfo fi = new FileInfo(Path.Combine(Language_FullPathLocation(), value.Name + Strings.file_xmlext));
                    if (!fi.Exists)
                        fi = new FileInfo(Path.Combine(Language_FullPathLocation(), value.TwoLetterISOLanguageName + Strings.file_xmlext));

                    //Skip file if it's missing
                    if (!fi.Exists)
                    {
                        language = new Language();
                        return;
                    }

                    lock (_languageLock)
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        TextReader tr = null;
                        try
                        {
                            tr = TextReader.Synchronized(fi.OpenText());
                            doc.Load(tr);
                        }
                        catch (Exception ex)
                        {
                            DebugLog.LogException(ex);
                            doc = null;
                        }
                        finally
                        {
                            if (tr != null)
                            {
                                tr.Close();
                                tr.Dispose();
                            }
                        }

                        if (doc != null && doc.HasChildNodes)
                        {
                            try
                            {
                                foreach (XmlNode tmpNode in doc.GetElementsByTagName(Strings.xml_Translation))
                                {
                                    if (tmpNode.Attributes.Count > 0)
                                    {
                                        // Get culture of this translation file!
                                        XmlAttribute attribute = (XmlAttribute)tmpNode.Attributes.GetNamedItem(Strings.xml_Culture);
                                        // The first translation element whose culture matches,
                                        // either exactly or as the parent, wins. If none matches,
                                        // the current language is left unchanged.
                                        if (attribute.Value == value.Name || attribute.Value == value.Parent.Name)
                                        {
                                            language = new Language(tmpNode.OuterXml);
                                            currentlanguageFile = fi.FullName;
                                            return;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                DebugLog.LogException(ex);
                                // Requested element not in Translation file!
                            }
                        }
                    }
                }
            }
        }
    }
}
