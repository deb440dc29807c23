/*
 * An XmlTextWriter whose string output goes through SanitizeText. A regular expression first
 * removes its matches. The text then makes a round trip through an encoding with replacement
 * fallbacks, so characters that encoding cannot represent become the replacement string.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

internal sealed partial class SanitizingXmlWriter : XmlTextWriter
{
    public override void WriteString(string text)
    {
        base.WriteString(SanitizeText(text));
    }
    public static string SanitizeText(string text)
    {
        text = Regex.Replace(text, StringTable.aaa(-1649978952), string.Empty);
        Encoding encoding = Encoding.GetEncoding(StringTable.aaa(-1649978964), new EncoderReplacementFallback(StringTable.aaa(-1649950309)), new DecoderReplacementFallback(StringTable.aaa(-1649950309)));
        byte[] bytes = encoding.GetBytes(text);
        string result = encoding.GetString(bytes);
        return result;
    }
}
