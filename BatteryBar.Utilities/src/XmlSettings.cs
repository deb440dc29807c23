internal sealed partial class XmlSettings {
    
    /// <summary>
    /// When true, each write through WriteNodeValue or the Xml branch of SerializeTo saves the
    /// whole file at once. When false, changes stay in memory until Save is called.
    /// </summary>
    private bool isDirty;
    
    private System.Xml.XmlDocument document;
    
    private string fileName = "Config.xml";
    
    /// <summary>
    /// Evaluated when an instance is created: the directory of the assembly that called the
    /// constructor. The path constructor replaces it.
    /// </summary>
    private string directory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetCallingAssembly().Location);
    
    /// <summary>
    /// Guards the document and the cache. Methods such as WriteNodeValue call Save, and Get calls
    /// GetOrCreateNode, while already holding it, so the lock must allow re-entry by the same
    /// thread.
    /// </summary>
    private object syncRoot = new object();
    
    /// <summary>
    /// Maps each key to the value last read or written. Only Get and GetOrDefault add entries. Set
    /// and Update only refresh keys already present, and Load clears it.
    /// </summary>
    private System.Collections.Hashtable cache = new System.Collections.Hashtable();
    
    /// <summary>
    /// Name of the root element created for empty documents and used as the first step of every
    /// node lookup.
    /// </summary>
    private string rootName = "BatteryBarConfig";
    
    /// <summary>
    /// Reads no file and starts from an empty root element. A null XmlResolver keeps LoadXml from
    /// fetching external resources.
    /// </summary>
    public XmlSettings() {
        this.document = new System.Xml.XmlDocument();
        this.document.XmlResolver = null;
        this.document.LoadXml(string.Format("<{0} />", this.GetDefaultXml()));
    }
    
    /// <summary>
    /// Splits the path into file name and directory, then loads. A missing file leaves an empty
    /// root.
    /// </summary>
    public XmlSettings(string path) {
        this.fileName = System.IO.Path.GetFileName(path);
        this.directory = System.IO.Path.GetDirectoryName(path);
        this.document = new System.Xml.XmlDocument();
        this.document.XmlResolver = null;
        this.Load();
    }
    
    public bool IsDirty() {
        return this.isDirty;
    }
    
    public void MarkDirty(bool value) {
        this.isDirty = value;
    }
    
    public string GetFileName() {
        return this.fileName;
    }
    
    /// <summary>
    /// Changing the name does not reload. The new path is used by the next Load or Save.
    /// </summary>
    public void SetFileName(string value) {
        if ((this.fileName != value)) {
            this.fileName = value;
        }
    }
    
    public string GetFullPath() {
        return System.IO.Path.Combine(this.directory, this.fileName);
    }
    
    public string GetDirectory() {
        return this.directory;
    }
    
    public void SetDirectory(string value) {
        // Existence is checked on the full path, but the value is stored as given. A relative
        // directory is therefore resolved against the current directory each time it is used.
        if ((System.IO.Directory.Exists(System.IO.Path.GetFullPath(value)) == false)) {
            throw new System.Exception("The directory is invalid");
        }
        this.directory = value;
    }
    
    public string GetDefaultXml() {
        return this.rootName;
    }
    
    public void SetDefaultXml(string value) {
        this.rootName = value;
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    public System.Xml.XmlDocument GetDocument() {
        return this.document;
    }
    
    /// <summary>
    /// The cache is keyed by name only. Calling Get&lt;A&gt; and then Get&lt;B&gt; with the same
    /// key casts the cached A to B and throws InvalidCastException.
    /// </summary>
    public T Get<T>(string key) 
                where T : new() {
        T result = default;
        using (BatteryBar.Utilities.TimedLock syncLock = BatteryBar.Utilities.TimedLock.Lock(this.syncRoot)) {
            if ((this.cache.ContainsKey(key) == false)) {
                // GetOrCreateNode adds an empty element for a new key, which Deserialize turns
                // into new T().
                T value = this.Deserialize<T>(this.GetOrCreateNode(key));
                this.cache[key] = value;
                result = value;
            }
            else {
                result = ((T)(this.cache[key]));
            }
        }
        return result;
    }
    
    public T Deserialize<T>(System.Xml.XmlNode node) 
                where T : new() {
        T result = default;
        System.IO.StringReader reader = default;
        if (((node == null) 
                    || (node.InnerXml.Length == 0))) {
            return new T();
        }
        try {
            // Inner XML that starts with '<' and ends with '>' is taken as XmlSerializer output
            // from the Xml branch of SerializeTo. Anything else is treated as base64 of
            // gzip-compressed BinaryFormatter data from the Binary branch.
            if ((node.InnerXml.StartsWith("<") 
                        && node.InnerXml.EndsWith(">"))) {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                reader = new System.IO.StringReader(node.InnerXml);
                T value = ((T)(serializer.Deserialize(reader)));
                reader.Dispose();
                result = value;
            }
            else {
                // Base64 text is decoded, gunzipped and binary-deserialized in one stream chain.
                System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(new System.IO.MemoryStream(XmlSettings.DecodeBase64(node.InnerText)), System.IO.Compression.CompressionMode.Decompress);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                result = ((T)(formatter.Deserialize(gzip)));
                gzip.Close();
                gzip.Dispose();
            }
        }
        catch {
            // Bad base64, corrupt data or a type mismatch all yield new T(). The stored node is
            // left as it was.
            result = new T();
        }
        return result;
    }
    
    public string GetString(string key) {
        // A missing key reads as an empty string, and that empty text is written into the new
        // node.
        return this.GetOrDefault<string>(key, string.Empty);
    }
    
    /// <summary>
    /// Shares the cache with Get. After the first call, a different defaultValue for the same key
    /// is ignored and the cached value is returned.
    /// </summary>
    public T GetOrDefault<T>(string key, T defaultValue) {
        using (BatteryBar.Utilities.TimedLock syncLock = BatteryBar.Utilities.TimedLock.Lock(this.syncRoot)) {
            if ((this.cache.ContainsKey(key) == false)) {
                T value = this.ParseNode<T>(this.GetOrCreateNode(key), defaultValue);
                this.cache[key] = value;
                return value;
            }
            else {
                return ((T)(this.cache[key]));
            }
        }
    }
    
    public T ParseNode<T>(System.Xml.XmlNode node, T defaultValue) {
        T result = default;
        // A missing or empty value is first replaced by the default, so the conversion below reads
        // it back. A default of 5 for int writes "5" and then parses 5.
        if ((node == null 
                    || string.IsNullOrEmpty(node.InnerText))) {
            this.WriteNodeValue<T>(node, defaultValue);
        }
        try {
            result = ((T)(System.ComponentModel.TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(node.InnerText)));
        }
        catch {
            this.WriteNodeValue<T>(node, defaultValue);
            return defaultValue;
        }
        return result;
    }
    
    public void Load() {
        System.IO.TextReader reader = default;
        BatteryBar.Utilities.DebugLog.LogMethod(BatteryBar.Utilities.DebugLog.LogLevel.Debug, null);
        using (BatteryBar.Utilities.TimedLock syncLock = BatteryBar.Utilities.TimedLock.Lock(this.syncRoot)) {
            // Cleared first so values read before the reload are not served from the cache
            // afterwards.
            this.cache.Clear();
            string contents = "";
            try {
                reader = System.IO.TextReader.Synchronized(System.IO.File.OpenText(this.GetFullPath()));
                contents = reader.ReadToEnd();
                this.GetDocument().LoadXml(contents);
            }
            catch (System.Exception ex) {
                // A missing file is expected on first use and is not logged. Any other failure is
                // logged with the file's write time and whatever contents were read, which may be
                // empty.
                if ((ex.GetType() != typeof(System.IO.FileNotFoundException))) {
                    BatteryBar.Utilities.DebugLog.LogException(BatteryBar.Utilities.DebugLog.LogLevel.Critical, ex, null);
                    BatteryBar.Utilities.DebugLog.Log(BatteryBar.Utilities.DebugLog.LogLevel.Critical, "The config file \'{0}\' could not be loaded.", this.GetFullPath());
                    BatteryBar.Utilities.DebugLog.Log(BatteryBar.Utilities.DebugLog.LogLevel.Critical, "Last Updated: {0}", System.IO.File.GetLastWriteTime(this.GetFullPath()));
                    BatteryBar.Utilities.DebugLog.Log(BatteryBar.Utilities.DebugLog.LogLevel.Critical, "File Contents: " + contents);
                }
                // Every load failure resets the document to an empty root, discarding any settings
                // held before the call.
                this.GetDocument().LoadXml(string.Format("<{0} />", this.GetDefaultXml()));
            }
            finally {
                if ((reader != null)) {
                    reader.Close();
                    reader.Dispose();
                }
            }
        }
    }
    
    public void Save() {
        System.IO.TextWriter writer = default;
        byte attempts = 0;
        BatteryBar.Utilities.DebugLog.LogMethod(BatteryBar.Utilities.DebugLog.LogLevel.Debug, null);
        using (BatteryBar.Utilities.TimedLock syncLock = BatteryBar.Utilities.TimedLock.Lock(this.syncRoot)) {
            // Tries up to 6 times to open the file, sleeping 250 ms after each failure. That is at
            // most 1.5 s of waiting, all while holding the lock.
            do {
                attempts = checked(((byte)((attempts + 1))));
                try {
                    // CreateText creates the file or truncates an existing one before the document
                    // is written.
                    writer = System.IO.TextWriter.Synchronized(System.IO.File.CreateText(this.GetFullPath()));
                }
                catch (System.Exception ex) when (ex is System.UnauthorizedAccessException || ex is System.IO.IOException) {
                    BatteryBar.Utilities.DebugLog.LogException(BatteryBar.Utilities.DebugLog.LogLevel.Error, ex, "Config.Save() UnauthorizedAccessException encountered... This is usually due to something else reading from the file at the same time. Waiting and trying to save again");
                    System.Threading.Thread.Sleep(250);
                }
            }
            while (((attempts < 6) 
                        && (writer == null)));
            // If every attempt failed, nothing is written and the caller gets no error; only the
            // log entries record it.
            if ((writer != null)) {
                try {
                    this.GetDocument().Save(writer);
                }
                catch (System.Xml.XmlException ex) {
                    BatteryBar.Utilities.DebugLog.LogException(BatteryBar.Utilities.DebugLog.LogLevel.Critical, ex, null);
                }
                finally {
                    if ((writer != null)) {
                        writer.Close();
                        writer.Dispose();
                    }
                }
            }
        }
    }
    
    public bool Update<T>(string key, T value) {
        using (BatteryBar.Utilities.TimedLock syncLock = BatteryBar.Utilities.TimedLock.Lock(this.syncRoot)) {
            if (this.cache.ContainsKey(key)) {
                this.cache[key] = value;
            }
        }
        // Always stores the value in XmlSerializer form, which Get reads back. Serialization runs
        // outside the cache lock, and SerializeTo retakes the lock only to update the node.
        return this.SerializeTo<T>(this.GetOrCreateNode(key), value, XmlSettings.StorageFormat.Xml);
    }
    
    public bool SaveToNode<T>(System.Xml.XmlNode node, T value) {
        return this.SerializeTo<T>(node, value, XmlSettings.StorageFormat.Xml);
    }
    
    public bool SaveValue<T>(string key, T value, XmlSettings.StorageFormat format) {
        return this.SerializeTo<T>(this.GetOrCreateNode(key), value, format);
    }
    
    /// <summary>
    /// Returns false for a null node or any exception, and true otherwise.
    /// </summary>
    public bool SerializeTo<T>(System.Xml.XmlNode node, T value, XmlSettings.StorageFormat format) {
        if ((node == null)) {
            return false;
        }
        try {
            switch (format) {
                case XmlSettings.StorageFormat.Binary:
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    System.IO.MemoryStream rawStream = new System.IO.MemoryStream();
                    formatter.Serialize(rawStream, value);
                    byte[] rawBytes = rawStream.ToArray();
                    System.IO.MemoryStream compressedStream = new System.IO.MemoryStream();
                    // leaveOpen keeps compressedStream usable after gzip.Close, which writes the
                    // final compressed bytes. Reading ToArray before Close would miss them.
                    System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(compressedStream, System.IO.Compression.CompressionMode.Compress, true);
                    gzip.Write(rawBytes, 0, rawBytes.Length);
                    gzip.Close();
                    // Goes through WriteNodeValue, so the Binary branch also saves when the
                    // instance is dirty.
                    this.WriteNodeValue<string>(node, XmlSettings.EncodeBase64(compressedStream.ToArray()));
                    gzip.Dispose();
                    break;
                case XmlSettings.StorageFormat.Xml:
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    // Omitting the declaration and mapping the empty namespace keep the stored
                    // inner XML to the bare element, for example <Point><X>1</X><Y>2</Y></Point>.
                    System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(builder, new System.Xml.XmlWriterSettings(){OmitXmlDeclaration = true});
                    System.Xml.Serialization.XmlSerializerNamespaces namespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
                    namespaces.Add("", "");
                    serializer.Serialize(writer, value, namespaces);
                    using (BatteryBar.Utilities.TimedLock syncLock = BatteryBar.Utilities.TimedLock.Lock(this.syncRoot)) {
                        // Closing the writer flushes its output into the builder; ToString would
                        // miss the pending output otherwise.
                        writer.Close();
                        node.InnerXml = builder.ToString();
                    }
                    if (this.IsDirty()) {
                        this.Save();
                    }
                    break;
            }
        }
        catch {
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Stores the converter's string form, which is what GetOrDefault parses, rather than
    /// serializer XML.
    /// </summary>
    public void Set<T>(string key, T value) {
        using (BatteryBar.Utilities.TimedLock syncLock = BatteryBar.Utilities.TimedLock.Lock(this.syncRoot)) {
            if (this.cache.ContainsKey(key)) {
                this.cache[key] = value;
            }
        }
        this.WriteNodeValue<T>(this.GetOrCreateNode(key), value);
    }
    
    public void WriteNodeValue<T>(System.Xml.XmlNode node, T value) {
        using (BatteryBar.Utilities.TimedLock syncLock = BatteryBar.Utilities.TimedLock.Lock(this.syncRoot)) {
            try {
                // Null is stored as empty text. ParseNode later replaces that empty text with its
                // default.
                if ((object.ReferenceEquals(value, null) == false)) {
                    node.InnerText = System.ComponentModel.TypeDescriptor.GetConverter(typeof(T)).ConvertToString(value);
                }
                else {
                    node.InnerText = string.Empty;
                }
                BatteryBar.Utilities.DebugLog.Log(BatteryBar.Utilities.DebugLog.LogLevel.Debug, "{0} = {1}", node.Name, node.InnerText);
            }
            catch (System.NotSupportedException) {
            }
            if (this.isDirty) {
                this.Save();
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    public System.Xml.XmlNode GetOrCreateNode(string key) {
        System.Xml.XmlNode current = default;
        using (BatteryBar.Utilities.TimedLock syncLock = BatteryBar.Utilities.TimedLock.Lock(this.syncRoot)) {
            string[] parts = key.Split('/');
            System.Xml.XmlNode child = default;
            current = this.GetDocument().SelectSingleNode(this.rootName);
            string[] segments = parts;
            for (int index = 0; (index < segments.Length); index = checked((index + 1))) {
                string segment = segments[index];
                try {
                    child = current.SelectSingleNode(segment);
                }
                catch {
                    child = null;
                }
                if ((child == null)) {
                    current = current.AppendChild(this.GetDocument().CreateElement(segment));
                }
                else {
                    current = child;
                }
            }
        }
        return current;
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    public System.Xml.XmlNode FindNode(string key) {
        System.Xml.XmlNode result = default;
        using (BatteryBar.Utilities.TimedLock syncLock = BatteryBar.Utilities.TimedLock.Lock(this.syncRoot)) {
            result = this.GetDocument().SelectSingleNode((this.rootName + ("/" + key)));
        }
        return result;
    }
    
    public static byte[] DecodeBase64(string data) {
        if ((data == null)) {
            throw new System.ArgumentNullException("An error occurred while decoding data. The data provided is invalid");
        }
        // Null input throws ArgumentNullException here. Text that is not valid base64 throws
        // FormatException from Convert.FromBase64String.
        return System.Convert.FromBase64String(data);
    }
    
    public static string EncodeBase64(byte[] data) {
        if ((data == null)) {
            throw new System.ArgumentNullException("An error occurred while encoding data. The data provided is invalid");
        }
        return System.Convert.ToBase64String(data);
    }
}
