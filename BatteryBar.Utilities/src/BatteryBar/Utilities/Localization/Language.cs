using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using BatteryBar.Utilities;

namespace BatteryBar.Utilities.Localization
{
    /// <summary>
    /// Holds the name-value translations of one culture, read from a translation file.
    /// </summary>
    class Language
    {
        /// <summary>
        /// Container for all name-value translations.
        /// </summary>
        private XmlDocument translationDoc;
        /// <summary>
        /// Container for all name-value translations.
        /// </summary>
        private Dictionary<string, string> translationDict;
        /// <summary>
        /// Holds the language for this translator.
        /// </summary>
        private CultureInfo langCulture;

        #region Constructors

        /// <summary>
        /// Default constructor that also initializes the instance Hashtable and
        /// language CutureInfo.
        /// </summary>
        public Language()
        {
            this.translationDoc = new XmlDocument();
            this.translationDict = new Dictionary<string, string>();
            // The installed UI culture stays in place unless the translation root carries a
            // culture attribute.
            Culture(System.Globalization.CultureInfo.InstalledUICulture);
        }

        /// <summary>
        /// Constructs a translator for the specified language.
        /// </summary>	
        /// <param name="xmlString">XML to read translations from.</param>
        public Language(string xmlString)
            : this()
        {
            LoadTranslation(xmlString);
        }

        #endregion

        /// <summary>
        /// Holds the language for this translator.
        /// </summary>
		public CultureInfo Language_Culture() { return this.langCulture; }
        /// <summary>
        /// Holds the language for this translator.
        /// </summary>
        private void Culture(CultureInfo value) { this.langCulture = value; }

        /// <summary>
        /// Loads translations from a string.
        /// </summary>
        /// <param name="xmlString">String to read from.</param>
        public void LoadTranslation(string xmlString)
        {
            translationDoc = new XmlDocument();
            // Turning off the resolver stops external DTDs and entities from being fetched while
            // parsing.
            translationDoc.XmlResolver = null;
            translationDoc.LoadXml(xmlString);
            XmlNode root = translationDoc.DocumentElement;
            if (root != null)
            {
                // A root element with a different name is not rejected. Its matching children are
                // still read, and the culture is kept as it was.
                if (root.Name == Strings.xml_Translation && root.Attributes.Count > 0)
                {
                    try
                    {
                        // Get culture of this translation file!
                        XmlAttribute attribute = (XmlAttribute)root.Attributes.GetNamedItem(Strings.xml_Culture);
                        // A missing culture attribute causes a NullReferenceException, and an
                        // unknown name causes a CultureNotFoundException. Both are wrapped in an
                        // exception that reports a bad format.
                        Culture(new CultureInfo(attribute.Value));
                    }
                    catch (Exception ex)
                    {
                        DebugLog.LogException(ex);
                        // Name attribute does not exist
                        throw new Exception(Strings.exception_xml_format, ex);
                    }
                }

                foreach (XmlNode translationItem in root.ChildNodes)
                {
                    if (translationItem.Name == Strings.xml_Key && translationItem.Attributes.Count > 0)
                    {
                        try
                        {
                            string key = ((XmlAttribute)translationItem.Attributes.GetNamedItem(Strings.xml_Name)).Value;
                            // A duplicate or missing name is logged and skipped, so in a duplicate
                            // the first entry wins.
                            translationDict.Add(key, translationItem.InnerText);

                        }
                        catch (Exception ex)
                        {
                            DebugLog.LogException(ex);
                            DebugLog.Log(Strings.exception_bad_translation + translationItem.OuterXml);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A missing key returns the key itself.
        /// </summary>
        public string GetTranslation(string name)
        {
            return GetTranslation(name, name);
        }

        /// <summary>
        /// Gets the translation corresponding to the specified key, returning
        /// a default value if there's no corresponding value.
        /// </summary>
        /// <param name="name">The key to look up.</param>
        /// <param name="defaultValue">The default value to return if there's no corresponding translation.</param>
        /// <returns></returns>
        public string GetTranslation(string name, string defaultValue)
        {
            string returnValue = defaultValue;

            if (translationDict == null || translationDict.Count == 0) return returnValue;

            if (translationDict.ContainsKey(name))
            {
                returnValue = (string)translationDict[name];
            }
            return returnValue;
        }
    }
}
