/*
 * Stores time-estimate profiles as elements of one XmlDocument kept in its own file. Each element
 * carries a scheme name, a profile type and, optionally, a power scheme name, and holds the
 * serialized estimate as its inner XML. The static constructor sets the file path and starts from
 * an empty root document. LoadProfileList reads the file and collects the distinct scheme names,
 * which LoadProfile and SaveProfile check before scanning the elements. SaveProfile rewrites a
 * matching element or appends a new one, then writes the file. LoadProfile deserializes the first
 * matching non-empty element, or returns a new estimate.
 */
using System;
using System.IO;
using System.Collections.Generic;
using BatteryBar.Utilities.Settings;
using BatteryBar.Utilities.PowerSchemes;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Localization;
using BatteryBar.Utilities.Controls;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

namespace BatteryBar.Utilities
{
    static class StoredProfiles
    {
        
        /// <summary>
        /// Only sets the path and an empty root document; the file is not read, and the name list
        /// stays null until LoadProfileList runs.
        /// </summary>
        static StoredProfiles()
        {
            StoredProfiles.SetProfileFile(Path.Combine(Setting.SettingsPath, Paths.StoredProfilesFile));
            StoredProfiles.Clear();
        }

        private static XmlDocument xmlStoredProfiles;
        /// <summary>
        /// Distinct scheme names in file order; null until LoadProfileList has found the file.
        /// </summary>
        private static List<string> lstStoredProfiles;

        private static string strStoredProfilesPath;

        #region Methods

        public static string GetProfileFile()
        {
            return StoredProfiles.strStoredProfilesPath;
        }

        public static void SetProfileFile(string newFile)
        {
            StoredProfiles.strStoredProfilesPath = newFile;
        }

        /// <summary>
        /// Returns the live list, which can be null as described on the field.
        /// </summary>
        public static List<string> GetProfileList()
        {
            return StoredProfiles.lstStoredProfiles;
        }
        
        /// <summary>
        /// Replaces the document with a bare root from Paths.StoredProfilesRootNode but leaves the
        /// name list as it was.
        /// </summary>
        public static void Clear()
        {
            StoredProfiles.xmlStoredProfiles = new XmlDocument();
            StoredProfiles.xmlStoredProfiles.LoadXml(Paths.StoredProfilesRootNode);
        }

        /// <summary>
        /// Writes the whole document as indented UTF-8 through XmlUTFWriter. An XmlException is
        /// logged and shown in a message box; other exceptions, such as I/O errors, reach the
        /// caller.
        /// </summary>
        public static void Save()
        {
            XmlUTFWriter xmlWriter = null;
            lock (xmlStoredProfiles)
            {
                try
                {
                    xmlWriter = new XmlUTFWriter(GetProfileFile(), Encoding.UTF8);
                    xmlWriter.Formatting = Formatting.Indented;
                    xmlStoredProfiles.Save(xmlWriter);
                }
                catch (XmlException ex)
                {
                    DebugLog.LogException(ex);
                    MessageBox.Show(Translate.Settings_LoadError, Translate.MessageBox_Error);
                }
                finally
                {
                    if (xmlWriter != null)
                        xmlWriter.Close();
                }
            }
        }

        public static void LoadProfileList()
        {
            DebugLog.LogMethod();

            // When the file does not exist nothing changes, so the document and list from earlier
            // calls are kept.
            if (File.Exists(GetProfileFile()))
            {
                xmlStoredProfiles = new XmlDocument();
                // The list is rebuilt from scratch on each load, so names no longer in the file
                // drop out of it.
                lstStoredProfiles = new List<string>(2);

                try
                {
                    xmlStoredProfiles.Load(GetProfileFile());
                }
                catch (Exception ex)
                {
                    DebugLog.LogException(ex);
                    // An unreadable file is replaced in memory by the empty root, which gives an
                    // empty name list. The file itself stays as it is until the next Save.
                    xmlStoredProfiles.LoadXml(Paths.StoredProfilesRootNode);
                }

                if (xmlStoredProfiles != null && xmlStoredProfiles.HasChildNodes)
                {
                    try
                    {
                        foreach (XmlNode node in xmlStoredProfiles.GetElementsByTagName(Paths.StoredProfilesXmlNode))
                        {
                            // Elements without attributes are skipped. One that has attributes but
                            // no scheme-name attribute throws here. The outer catch logs that, and
                            // the scan ends with the names collected so far.
                            if (node.Attributes.Count > 0)
                            {
                                XmlAttribute strProfileSchemeNameAttribute =
                                    (XmlAttribute)node.Attributes.GetNamedItem(Paths.StoredProfilesSchemeNameAttribute);

                                string strProfileSchemeName = XmlUTFWriter.GetUTFString(strProfileSchemeNameAttribute.Value);

                                // Several elements can share a scheme name, one per profile type
                                // and power scheme, so each name is added once.
                                if (!lstStoredProfiles.Contains(strProfileSchemeName))
                                {
                                    DebugLog.Log("Adding Scheme:" + strProfileSchemeName);
                                    lstStoredProfiles.Add(strProfileSchemeName);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugLog.LogException(ex);
                    }
                }
            }
        }

        public static ITimeEstimate LoadProfile(string strSchemeName, ProfileType profType, PowerScheme scheme)
        {
            DebugLog.LogMethod();

            DebugLog.Log("Loading Scheme: {0}", strSchemeName);

            ITimeEstimate profile;
 
            // This new estimate is the result whenever no stored element matches or the matching
            // element is empty.
            if (profType == ProfileType.Discharge)
            {
                profile = new DischargeTimeEstimate();
            }
            else
            {
                profile = new RechargeTimeEstimate();
            }

            string strPowerSchemeName = null;

            // A null scheme, or one with an empty name, lets only elements without a power-scheme
            // name match.
            if (scheme != null && !string.IsNullOrEmpty(scheme.Name))
            {
                strPowerSchemeName = scheme.Name;
            }

            // An empty or null list triggers a reload from the file, so the first call loads
            // lazily.
            if (lstStoredProfiles == null || lstStoredProfiles.Count == 0)
            {
                LoadProfileList();
            }

            // A name missing from the cached list returns the new estimate without scanning the
            // document.
            if (lstStoredProfiles != null && lstStoredProfiles.Contains(strSchemeName))
            {
                try
                {
                    foreach (XmlNode node in xmlStoredProfiles.GetElementsByTagName(Paths.StoredProfilesXmlNode))
                    {
                        if (node.Attributes.Count > 0)
                        {
                            XmlAttribute strProfileSchemeNameAttribute =
                                (XmlAttribute)node.Attributes.GetNamedItem(Paths.StoredProfilesSchemeNameAttribute);

                            XmlAttribute strProfileTypeAttribute =
                                (XmlAttribute)node.Attributes.GetNamedItem(Paths.StoredProfilesTypeAttribute);

                            XmlAttribute strProfilePowerSchemeNameAttribute =
                                (XmlAttribute)node.Attributes.GetNamedItem(Paths.StoredProfilesPowerSchemeNameAttribute);

                            // Scheme name and type are compared ignoring case. Example: a
                            // Discharge request for "Balanced" matches an element whose name,
                            // after XmlUTFWriter.GetUTFString, is "balanced" and whose type is
                            // Discharge formatted with Paths.StoredProfilesFormat.
                            if (XmlUTFWriter.GetUTFString(strProfileSchemeNameAttribute.Value).ToLower() == strSchemeName.ToLower() &&
                                strProfileTypeAttribute.Value.ToLower() == profType.ToString(Paths.StoredProfilesFormat).ToLower())
                            {
                                // With a power scheme, the element's power-scheme name must equal
                                // it ignoring case. Without one, only elements lacking that name
                                // qualify, so a named and an unnamed profile for the same scheme
                                // stay separate.
                                if ((!string.IsNullOrEmpty(strPowerSchemeName) &&
                                     strProfilePowerSchemeNameAttribute != null &&
                                     string.Compare(strProfilePowerSchemeNameAttribute.Value, strPowerSchemeName, true) == 0) ||
                                    (string.IsNullOrEmpty(strPowerSchemeName) &&
                                     (strProfilePowerSchemeNameAttribute == null ||
                                     string.IsNullOrEmpty(strProfilePowerSchemeNameAttribute.Value))))
                                {
                                    XmlSerializer serializer = null;
                                    if (profType == ProfileType.Discharge)
                                    {
                                        serializer = new XmlSerializer(typeof(DischargeTimeEstimate));
                                    }
                                    else
                                    {
                                        serializer = new XmlSerializer(typeof(RechargeTimeEstimate));
                                    }

                                    // The element's inner XML is the serialized estimate, and
                                    // profType decides which concrete type the serializer reads.
                                    StringReader sr = new StringReader(node.InnerXml);
                                    if (node.InnerXml.Length > 0)
                                    {
                                        try
                                        {
                                            profile = (ITimeEstimate)serializer.Deserialize(sr);
                                        }
                                        catch (InvalidOperationException ex)
                                        {
                                            DebugLog.LogException(ex);
                                        }
                                        finally
                                        {
                                            sr.Dispose();
                                        }

                                        // The loop stops at the first matching element with
                                        // content, even if deserializing failed and left the new
                                        // estimate in place. An empty match is passed over and the
                                        // scan goes on.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any other failure during the scan, such as an element without the type
                    // attribute, drops the partly read result in favour of a new estimate.
                    DebugLog.LogException(ex);

                    if (profType == ProfileType.Discharge)
                    {
                        profile = new DischargeTimeEstimate();
                    }
                    else
                    {
                        profile = new RechargeTimeEstimate();
                    }
                    profile.PowerScheme = scheme;
                }
            }
            // The returned estimate always carries the requested power scheme, whatever the stored
            // data held.
            profile.PowerScheme = scheme;
            return profile;
        }

        public static void SaveProfile(string strSchemeName, ITimeEstimate profile, StoredProfiles.ProfileType profType)
        {
            DebugLog.LogMethod();

            DebugLog.Log("Saving Scheme: {0}", strSchemeName);

            if (profile == null)
                throw new ArgumentNullException("profile", "profile was null, cannot save profile.");

            string strPowerSchemeName = null;

            if (profile.PowerScheme != null && !string.IsNullOrEmpty(profile.PowerScheme.Name))
            {
                strPowerSchemeName = profile.PowerScheme.Name;
            }

            // Looks for an element to overwrite. Unlike LoadProfile, scheme name and type must
            // match exactly, case included, while the power scheme still compares ignoring case.
            if (lstStoredProfiles != null && lstStoredProfiles.Contains(strSchemeName))
            {
                if (xmlStoredProfiles != null && xmlStoredProfiles.HasChildNodes)
                {
                    foreach (XmlNode node in xmlStoredProfiles.GetElementsByTagName(Paths.StoredProfilesXmlNode))
                    {
                        if (node.Attributes.Count > 0)
                        {
                            XmlAttribute strProfileSchemeNameAttribute =
                                (XmlAttribute)node.Attributes.GetNamedItem(Paths.StoredProfilesSchemeNameAttribute);

                            XmlAttribute strProfileTypeAttribute =
                                (XmlAttribute)node.Attributes.GetNamedItem(Paths.StoredProfilesTypeAttribute);

                            XmlAttribute strProfilePowerSchemeNameAttribute =
                                (XmlAttribute)node.Attributes.GetNamedItem(Paths.StoredProfilesPowerSchemeNameAttribute);

                            if (XmlUTFWriter.GetUTFString(strProfileSchemeNameAttribute.Value) == strSchemeName &&
                                strProfileTypeAttribute.Value == profType.ToString(Paths.StoredProfilesFormat))
                            {
                                if ((!string.IsNullOrEmpty(strPowerSchemeName) &&
                                     strProfilePowerSchemeNameAttribute != null &&
                                     string.Compare(strProfilePowerSchemeNameAttribute.Value, strPowerSchemeName, true) == 0) ||
                                    (string.IsNullOrEmpty(strPowerSchemeName) &&
                                     (strProfilePowerSchemeNameAttribute == null ||
                                     string.IsNullOrEmpty(strProfilePowerSchemeNameAttribute.Value))))
                                {
                                    // A match is rewritten in place and saved. The name list needs
                                    // no reload because the name is already in it.
                                    DebugLog.Log("Updating Stored Profile");
                                    SerializeProfilePoints(node, profile);
                                    Save();
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // Reached when the list is null, lacks the name, or no element matched. So a known
            // name with a new type or power scheme still gets a new element.
            DebugLog.Log("Adding new Stored Profile");

            // The element goes into whatever document is in memory. If LoadProfileList never read
            // the file, that is the empty root from the static constructor, and Save writes the
            // file from it.
            XmlNode nodeScheme = xmlStoredProfiles.CreateElement(Paths.StoredProfilesXmlNode);

            XmlAttribute nodeSchemeNameAttribute = xmlStoredProfiles.CreateAttribute(Paths.StoredProfilesSchemeNameAttribute);
            nodeSchemeNameAttribute.Value = strSchemeName;
            XmlAttribute nodeTypeAttribute = xmlStoredProfiles.CreateAttribute(Paths.StoredProfilesTypeAttribute);
            nodeTypeAttribute.Value = profType.ToString(Paths.StoredProfilesFormat);
            nodeScheme.Attributes.SetNamedItem(nodeSchemeNameAttribute);
            nodeScheme.Attributes.SetNamedItem(nodeTypeAttribute);

            // The power-scheme attribute is written only when there is a name; that absent case is
            // the one LoadProfile matches for a null scheme.
            if (!string.IsNullOrEmpty(strPowerSchemeName))
            {
                XmlAttribute powerSchemeNameAttribute = xmlStoredProfiles.CreateAttribute(Paths.StoredProfilesPowerSchemeNameAttribute);
                powerSchemeNameAttribute.Value = strPowerSchemeName;
                nodeScheme.Attributes.SetNamedItem(powerSchemeNameAttribute);
            }

            SerializeProfilePoints(nodeScheme, profile);

            xmlStoredProfiles.DocumentElement.AppendChild(nodeScheme);

            Save();
            // Reloads the list so later LoadProfile and SaveProfile calls know the new name; this
            // rereads the file just saved.
            LoadProfileList();
        }

        private static void SerializeProfilePoints(XmlNode node, ITimeEstimate profile)
        {
            // Serializes through TimeEstimateBase whatever the concrete estimate type is. Any
            // failure is swallowed and the node keeps its previous inner XML. For a new element
            // that is empty, so LoadProfile passes over it.
            XmlSerializer serializer = new XmlSerializer(typeof(TimeEstimateBase));

            StringBuilder xml = new StringBuilder();

            XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings() { OmitXmlDeclaration = true });

            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // The empty namespace mapping drops the xsi and xsd declarations, and the omitted XML
            // declaration lets the text become child markup of the node.
            ns.Add(string.Empty, string.Empty);

            try
            {
                serializer.Serialize(writer, profile, ns);

                lock (xmlStoredProfiles)
                {
                    // Closing flushes the writer into the StringBuilder. The node is assigned only
                    // after serialization has succeeded.
                    writer.Close();
                    node.InnerXml = xml.ToString();
                }
            }
            catch
            {

            }
        }

        #endregion

        public enum ProfileType
        {
            Discharge,
            Recharge
        }
    }
}
