/// <summary>
/// The rest of XmlSettings: how a complex value is stored.
/// </summary>
internal sealed partial class XmlSettings
{
    public enum StorageFormat
    {
        Binary,
        Xml
    }
}
