using System.Text;

/// <summary>
/// The rest of SanitizingXmlWriter: its constructor, writing to a file.
/// </summary>
internal sealed partial class SanitizingXmlWriter
{
    public SanitizingXmlWriter(string filename, Encoding encoding)
        : base(filename, encoding)
    {
    }
}
