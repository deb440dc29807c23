/*
 * Keeps application settings in one XmlDocument whose root element is named by RootNodeName, read
 * from and written to the file at Path() plus Filename(). Callers address values by
 * slash-separated element paths. SelectOrCreateXmlNode walks or builds that path. The get and save
 * methods turn values into node text and back with TypeDescriptor converters, or store whole
 * objects as XML or as gzip-compressed, base64-encoded binary. Load must fill the document before
 * any lookup, because every path walk starts at the root element. GetSetting reads by path are
 * memoized in a hashtable that Load clears, and with Autosave on, a write also rewrites the file.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;
using System.IO.Compression;

namespace BatteryBar.Utilities.Settings
{
    internal sealed class AppSettings
    {
        /// <summary>
        /// Leaves the document empty, so Load must be called before any setting is read or written;
        /// otherwise the root lookup in SelectOrCreateXmlNode finds nothing and the walk fails.
        /// </summary>
        public AppSettings()
        {
            
        }
        /// <summary>
        /// Splits the full file path into directory and file name, which FullPath() joins again,
        /// then loads at once. A missing or unreadable file gives an empty root element instead of
        /// an exception.
        /// </summary>
        public AppSettings(string settingsPath)
        {
            this.appSettingsFilename = System.IO.Path.GetFileName(settingsPath);
            this.appSettingsPath = System.IO.Path.GetDirectoryName(settingsPath);
            this.Load();
        }

        /// <summary>
        /// When true, SaveSetting and the XML branch of SaveSerializedSetting write the whole
        /// document to disk right away; the binary branch saves through SaveSetting.
        /// </summary>
        private bool appSettingsAutosave = false;
        public bool Autosave()
        {
            return this.appSettingsAutosave;
        }
        public void Autosave(bool newAutosave)
        {
            this.appSettingsAutosave = newAutosave;
        }

        private string appSettingsFilename = "config.xml";
        public string Filename()
        {
            return this.appSettingsFilename;
        }
        public void Filename(string newFilename)
        {
            if (this.appSettingsFilename != newFilename)
            {
                this.appSettingsFilename = newFilename;
            }
        }

        public string FullPath()
        {
            return System.IO.Path.Combine(this.appSettingsPath, this.appSettingsFilename);
        }

        /// <summary>
        /// Defaults to the directory of the assembly that Assembly.GetCallingAssembly reports when
        /// the instance is built; the settings-path constructor replaces it.
        /// </summary>
        string appSettingsPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetCallingAssembly().Location);
        public string Path()
        {
            return this.appSettingsPath;
        }
        /// <summary>
        /// A relative path is resolved against the current directory only for the existence check
        /// and is stored as given. A directory that does not exist throws, and so does passing the
        /// path that is already set.
        /// </summary>
        public void Path(string newPath)
        {
            if (!System.IO.Directory.Exists(System.IO.Path.GetFullPath(newPath)) || newPath == this.appSettingsPath)
                throw new Exception("Invalid path.");

            this.appSettingsPath = newPath;
        }

        private XmlDocument appSettings = new XmlDocument();

        /// <summary>
        /// Holds GetSetting&lt;T&gt;(string, T) results keyed by the exact path string. It stores
        /// converted values, so a later read returns the cached object without reading the node
        /// again.
        /// </summary>
        private Hashtable hashCache = new Hashtable();

        private string rootNodeName = "Configuration";
        public string RootNodeName()
        {
            return this.rootNodeName;
        }
        public void RootNodeName(string newRootName)
        {
            this.rootNodeName = newRootName;
        }

        public enum SerializationType
        {
            Binary,
            Xml
        }

        /// <summary>
        /// Get a serializable node value
        /// </summary>
        public T GetSerializedSetting<T>(string path) where T : new()
        {
            return this.GetSerializedSetting<T>(this.SelectOrCreateXmlNode(path));
        }

        /// <summary>
        /// Get a serializable node value
        /// </summary>
        public T GetSerializedSetting<T>(XmlNode node) where T : new()
        {
            if (node == null || node.InnerXml.Length == 0)
            {
                // default(T) is non-null only for value types, so structs get their zero value and
                // reference types get a new instance through the new() constraint.
                if (default(T) != null)
                    return default(T);
                else
                    return new T();
            }
            
            T returnValue;

            // The format is chosen from the stored content. XML serialization leaves child markup,
            // so InnerXml starts with '<' and ends with '>'. The binary branch of
            // SaveSerializedSetting stores base64 text, which never starts with '<'.
            try
            {
                // serialized XML
                if (node.InnerXml.StartsWith("<") && node.InnerXml.EndsWith(">"))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));

                    StringReader sr = new StringReader(node.InnerXml);
                    returnValue = (T)serializer.Deserialize(sr);
                    sr.Dispose();
                }   //binary / base64
                else
                {
                    // Reverses the binary save: base64 text to bytes, gzip decompression, then
                    // BinaryFormatter. The stored object must be castable to T.
                    MemoryStream ms = new MemoryStream(AppSettings.FromBase64(node.InnerText));
                    GZipStream zip = new GZipStream(ms, CompressionMode.Decompress);
                    BinaryFormatter BF = new BinaryFormatter();
                    returnValue = (T)BF.Deserialize(zip);
                    zip.Close();
                    zip.Dispose();
                }
            }
            catch
            {
                // Any failure, such as bad base64 (FormatException) or a failed cast, gives the
                // same empty value as an empty node.
                returnValue = (default(T) != null ? default(T) : new T());
            }
            return returnValue;
        }

        /// <summary>
        /// Get a value from the settings.
        /// Returns string.Empty if the node does not exist.
        /// </summary>
        /// <returns>String</returns>
        public string GetSetting(string path)
        {
            return this.GetSetting<string>(path, string.Empty);
        }

        /// <summary>
        /// Get a value with a default
        /// </summary>
        /// <returns>T</returns>
        public T GetSetting<T>(string path,T defaultValue)
        {
            // A cached path skips the document entirely. Changes made through the XmlNode
            // overloads or GetAppSettingsAsXmlDocument are not seen here until Load clears the
            // cache.
            if (this.hashCache.ContainsKey(path))
                return (T)this.hashCache[path];

            // Example: GetSetting<int>("Window/Width", 640) on a fresh document creates
            // Configuration/Window/Width and writes "640" into it. It then converts that text back
            // to 640 and caches 640 under "Window/Width".
            T returnValue = this.GetSetting<T>(this.SelectOrCreateXmlNode(path), defaultValue);
            this.hashCache[path] = returnValue;
            return returnValue;			
        }


        /// <summary>
        /// Get a value using a default
        /// Automatically sets default value if node is empty.
        /// </summary>
        public T GetSetting<T>(XmlNode node, T defaultValue)
        {
            // An empty node is first filled with the default's text. The conversion below then
            // reads that text back, so the default becomes part of the document, and with
            // Autosave, part of the file.
            if (node == null || string.IsNullOrEmpty(node.InnerText))
                this.SaveSetting<T>(node, defaultValue);
            try
            {
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(node.InnerText);
            }
            catch
            {
                // Text that T's converter cannot parse, such as "abc" for int, is overwritten with
                // the default, so the next uncached read succeeds.
                this.SaveSetting<T>(node, defaultValue);
            }
            return defaultValue;
        }

        /// <summary>
        /// Load the Settings from Disk
        /// </summary>
        public void Load()
        {
            // The lock object is the document itself. Load refills that same instance rather than
            // replacing it, so every other lock in the class still guards the same object.
            lock (appSettings)
            {
                this.hashCache.Clear();

                TextReader tr = null;
                try
                {
                    //load from file
                    tr = TextReader.Synchronized(File.OpenText(this.FullPath()));
                    this.appSettings.Load(tr);
                }
                catch (Exception ex)
                {
                    // A missing file is not logged. Every failure, logged or not, resets the
                    // document to a bare root such as <Configuration/>, so later path walks have a
                    // starting node.
                    if (ex.GetType() != typeof(System.IO.FileNotFoundException))
                    {
                        DebugLog.LogException(ex);
                    }
                    this.appSettings.LoadXml(string.Format("<{0}/>", this.RootNodeName()));
                }
                finally
                {
                    if (tr != null)
                    {
                        tr.Close();
                        tr.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Save the application settings to disk
        /// </summary>
        public void Save()
        {
            lock (appSettings)
            {
                TextWriter tw = null;
                try
                {
                    // File.CreateText creates or truncates the file. Only XmlException is caught
                    // here, so I/O errors such as a missing directory reach the caller.
                    tw = TextWriter.Synchronized(File.CreateText(this.FullPath()));
                    this.appSettings.Save(tw);
                }
                catch (XmlException ex)
                {
                    DebugLog.LogException(ex);
                }
                finally
                {
                    if (tw != null)
                    {
                        tw.Close();
                        tw.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Serializes a object's properties into a XmlNode as XML or
        /// Binary encoded base64 string. Returns success state.
        /// </summary>
        public bool SaveSerializedSetting<T>(string path, T settings)
        {
            // The path overloads create the node if needed and use XML serialization.
            return this.SaveSerializedSetting<T>(this.SelectOrCreateXmlNode(path), settings, SerializationType.Xml);
        }

        /// <summary>
        /// Serializes a object's properties into a XmlNode as XML or
        /// Binary encoded base64 string. Returns success state.
        /// </summary>
        public bool SaveSerializedSetting<T>(XmlNode node, T settings)
        {
            return this.SaveSerializedSetting<T>(node, settings, SerializationType.Xml);
        }

        /// <summary>
        /// Serializes a object's properties into a XmlNode as XML or
        /// Binary encoded base64 string. (defaults to XML). Returns success state.
        /// </summary>
        public bool SaveSerializedSetting<T>(string path, T settings, SerializationType type)
        {
            return this.SaveSerializedSetting<T>(this.SelectOrCreateXmlNode(path), settings, type);
        }

        /// <summary>
        /// Serializes a object's properties into a XmlNode as XML or
        /// Binary encoded base64 string. (defaults to XML). Returns success state.
        /// </summary>
        public bool SaveSerializedSetting<T>(XmlNode node, T settings, SerializationType type)
        {
            // A null node returns false without touching the document. Any exception in either
            // branch below also returns false.
            if (node == null)
                return false;

            try
            {
                switch (type)
                {
                    // Binary base64 encoded
                    case SerializationType.Binary:

                        //Setup compressed binary serialization
                        BinaryFormatter BF = new BinaryFormatter();

                        // The object is serialized into a plain buffer first, and that buffer is
                        // then compressed into a second stream.
                        MemoryStream ms1 = new MemoryStream();
                        BF.Serialize(ms1, settings);
                        byte[] buffer = ms1.ToArray();

                        MemoryStream ms2 = new MemoryStream();
                        // leaveOpen is true so ms2 stays usable after Close. Close must run before
                        // ToArray so the final gzip block is written.
                        GZipStream zip = new GZipStream(ms2, CompressionMode.Compress, true);
                        zip.Write(buffer, 0, buffer.Length);
                        zip.Close();	//flush the GZipStream

                        // Stored as node text through SaveSetting, which also applies Autosave for
                        // this branch.
                        this.SaveSetting<string>(node, AppSettings.ToBase64(ms2.ToArray()));
                        zip.Dispose();
                        break;

                    // Plaintext XML serialized
                    case SerializationType.Xml:
                        XmlSerializer serializer = new XmlSerializer(typeof(T));

                        StringBuilder xml = new StringBuilder();
                        XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings() { OmitXmlDeclaration = true });

                        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                        // Mapping an empty prefix to the empty namespace keeps XmlSerializer from
                        // adding xsi and xsd declarations. Together with the omitted XML
                        // declaration, the output can sit inside the node as plain child markup.
                        ns.Add(string.Empty, string.Empty);
                        serializer.Serialize(writer, settings, ns);

                        lock (this.appSettings)
                        {
                            // Closing the writer flushes its buffered output into the
                            // StringBuilder; reading xml before this could give cut-off markup.
                            writer.Close();
                            node.InnerXml = xml.ToString();
                        }

                        if (this.Autosave())
                            this.Save();
                        break;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Save a value to the XML settings.
        /// </summary>
        public void SaveSetting<T>(string path, T val)
        {
            // Update the cache with the new value if it exists
            if (this.hashCache.ContainsKey(path))
                this.hashCache[path] = val;

            // Only paths already read through GetSetting<T>(string, T) are in the cache; other
            // paths stay uncached until their first read.
            this.SaveSetting<T>(this.SelectOrCreateXmlNode(path), val);
        }

        /// <summary>
        /// Save a value to the XML settings.
        /// </summary>
        public void SaveSetting<T>(XmlNode node, T val)
        {
            lock (this.appSettings)
            {
                try
                {
                    // A null value clears the text, which the next GetSetting read treats as empty
                    // and replaces with its default. A NotSupportedException from the converter
                    // leaves the node unchanged, but Autosave still saves.
                    if (val != null)
                        node.InnerText = TypeDescriptor.GetConverter(typeof(T)).ConvertToString(val);
                    else
                        node.InnerText = string.Empty;
                }
                catch (NotSupportedException)
                { }
                if (this.appSettingsAutosave)
                    this.Save();
            }
        }

        /// <summary>
        /// Returns the node specified by the path,
        /// creates it if it does not exist.
        /// </summary>
        /// <returns>XmlNode</returns>
        [DebuggerStepThrough]
        public XmlNode SelectOrCreateXmlNode(string path)
        {
            lock (this.appSettings)
            {
                // Each segment is tried as an XPath step from the current node, taking the first
                // match. A missing or unparsable step becomes a new child element. Example:
                // "Window/Width" on <Configuration/> appends Window, then Width inside it, and
                // returns Width; a second call finds both and creates nothing.
                string[] elements = path.Split('/');

                XmlNode node = null, returnNode = null;
                // Needs a loaded document whose root element matches RootNodeName. Otherwise
                // baseNode is null and the walk fails.
                XmlNode baseNode = this.appSettings.SelectSingleNode("/" + this.RootNodeName());
                string xpath = baseNode.Name;

                foreach (string elName in elements)
                {
                    xpath += "/" + elName;
                    try
                    {
                        node = baseNode.SelectSingleNode(elName);
                    }
                    catch
                    {
                        node = null;
                    }
                    if (node == null)
                    {
                        // CreateElement throws for a segment that is not a valid element name,
                        // such as the empty segment in "a//b", and that exception reaches the
                        // caller.
                        returnNode = baseNode.AppendChild(this.appSettings.CreateElement(elName));
                    }
                    else
                    {
                        returnNode = node;
                    }

                    baseNode = returnNode;
                }
                return returnNode;
            }
        }

        /// <summary>
        /// Returns the node specified at the path
        /// </summary>
        [DebuggerStepThrough]
        public XmlNode SelectXmlNode(string xpath)
        {
            lock (this.appSettings)
            {
                // Root name and xpath are joined without a separator, so xpath must begin with
                // '/': "/Window/Width" becomes "Configuration/Window/Width". Unlike
                // SelectOrCreateXmlNode, this returns null instead of creating nodes.
                return this.appSettings.SelectSingleNode(this.RootNodeName() + xpath);
            }
        }

        /// <summary>
        /// Decode a string from Base64
        /// </summary>
        /// <returns>Binary</returns>
        public static byte[] FromBase64(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            return Convert.FromBase64String(text);
        }
        /// <summary>
        /// Encode a binary array to a Base64 string
        /// </summary>
        /// <returns>String</returns>
        public static string ToBase64(byte[] masterField)
        {

            if (masterField == null)
                throw new ArgumentNullException("masterField");

            return Convert.ToBase64String(masterField);
        }

        /// <summary>
        /// Returns the live document, not a copy; edits made through it bypass both the lock and
        /// the GetSetting cache.
        /// </summary>
        [DebuggerStepThrough]
        public XmlDocument GetAppSettingsAsXmlDocument()
        {
            return this.appSettings;
        }
    }

}
