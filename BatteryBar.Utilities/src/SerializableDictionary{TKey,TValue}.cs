/*
 * A Dictionary that XmlSerializer can save and load by implementing IXmlSerializable itself. The
 * XmlRoot attribute names the root element "d". WriteXml writes each entry as an "i" element
 * holding a "k" element and a "v" element, each filled by an XmlSerializer built for TKey or
 * TValue. ReadXml expects exactly that nesting and order, and adds each pair it reads.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

[XmlRoot("d")]
public class SerializableDictionary<TKey, TValue>
    : Dictionary<TKey, TValue>, IXmlSerializable
{
    #region Constructors

    public SerializableDictionary()
    {
    }

    public SerializableDictionary(int capacity)
        : base(capacity)
    {

    }

    protected SerializableDictionary(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }

    #endregion

    #region IXmlSerializable Members

    /// <summary>
    /// Not Implemented
    /// </summary>
    /// <returns>Nothing</returns>
    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(System.Xml.XmlReader reader)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        // Checked before Read moves past the start tag; an empty element has no end tag, so
        // returning skips the closing ReadEndElement.
        bool wasEmpty = reader.IsEmptyElement;
        reader.Read();

        if (wasEmpty)
            return;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.ReadStartElement("i");

            reader.ReadStartElement("k");
            TKey key = (TKey)keySerializer.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement("v");
            TValue value = (TValue)valueSerializer.Deserialize(reader);
            reader.ReadEndElement();

            // Add throws on a key that appears twice in the input.
            this.Add(key, value);

            reader.ReadEndElement();
            // Skips whitespace so the loop test sees the next "i" or the closing tag.
            reader.MoveToContent();
        }
        reader.ReadEndElement();
    }

    public void WriteXml(System.Xml.XmlWriter writer)
    {
        XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
        XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

        foreach (TKey key in this.Keys)
        {
            writer.WriteStartElement("i");

            writer.WriteStartElement("k");
            keySerializer.Serialize(writer, key);
            writer.WriteEndElement();

            writer.WriteStartElement("v");
            TValue value = this[key];
            valueSerializer.Serialize(writer, value);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }

    #endregion
    
}
