/*
 * Writes XML text content after stripping characters the encoding cannot hold. WriteString passes
 * each non-null string through GetUTFString before the base XmlTextWriter writes it.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using BatteryBar.Utilities;

namespace BatteryBar.Utilities.Localization
{
    class XmlUTFWriter : XmlTextWriter
    {
        public XmlUTFWriter(TextWriter w) : base(w) { }

        public XmlUTFWriter(Stream w, Encoding encoding)
            : base(w, encoding) { }

        public XmlUTFWriter(string filename, Encoding encoding)
            : base(filename, encoding) { }

        public override void WriteString(string text)
        {
            // Null goes to the base writer unchanged, since Regex.Replace in GetUTFString would
            // throw on it.
            base.WriteString(text == null ? null : XmlUTFWriter.GetUTFString(text));
        }

        public static string GetUTFString(string xmlstring)
        {
            // remove all invalid XML characters as decoreated here:
            // http://www.w3.org/TR/2006/REC-xml-20060816/via http://www.w3.org/TR/2008/REC-xml-20081126/
            xmlstring = Regex.Replace(xmlstring, Strings.regex_filter_XML_Invalid,
                                      string.Empty);

            // first change the character set to utf-8
            Encoding utf8 = Encoding.GetEncoding(Strings.XML_UTF8Encoding,
                                                  new EncoderReplacementFallback(Strings.EncoderReplacementRemove),
                                                  new DecoderReplacementFallback(Strings.EncoderReplacementRemove));
            // Characters the encoding cannot represent, such as unpaired surrogates when it is
            // UTF-8, are replaced here with Strings.EncoderReplacementRemove. The round trip back
            // to a string then returns the filtered text.
            byte[] utfBytes = utf8.GetBytes(xmlstring);

            return utf8.GetString(utfBytes);
        }
    }
}
