using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml.Schema;


/// <summary>
/// Represents an XML serializable collection of keys and values.
/// </summary>
[XmlRoot("d")]  // shorten the root element name to reduce unneccessary size
public class SerializableDictionary: Dictionary< string, string >, IXmlSerializable
{
	public SerializableDictionary()
	{
	}

	public SerializableDictionary(int capacity)
		: base(capacity)
	{
	}

	#region Public Methods
	/// <summary>
	/// Gets the XML schema for the XML serialization.
	/// </summary>
	/// <returns>An XML schema for the serialized object.</returns>
	public XmlSchema GetSchema()
	{
		return null;
	}

	/// <summary>
	/// Generates an object from its XML representation.
	/// </summary>
	/// <param name="reader">The <see cref="XmlReader"/> stream from which the object is deserialized.</param>
	public void ReadXml(XmlReader reader)
	{
		// IsEmptyElement must be read before Read moves the reader, because an empty <d/> has no
		// end tag to consume.
		bool wasEmpty = reader.IsEmptyElement;
		reader.Read();
		if ( wasEmpty )
		{
			return;
		}

		// Each entry is <x><k>key</k><v>value</v></x>.
		while ( reader.NodeType != XmlNodeType.EndElement )
		{
			reader.ReadStartElement( "x" );

			reader.ReadStartElement( "k" );
			string key = null;
			if ( reader.NodeType == XmlNodeType.Element )
			{
				// Markup inside k is kept as raw inner XML text.
				key = reader.ReadInnerXml();
			}
			else
			{
				key = reader.ReadString();
			}
			reader.ReadEndElement();

			reader.ReadStartElement( "v" );
			string value = null;
			if ( reader.NodeType == XmlNodeType.Element )
			{
				value = reader.ReadInnerXml();
			}
			else if ( reader.HasValue )
			{
				value = reader.ReadString();
			}
			// A null value was written as an empty <v/>, which has no end tag, so the value stays
			// null.
			if ( reader.Name == "v" ) // only do this if the v element is there.
			{
				reader.ReadEndElement();
			}
			// A duplicate key throws.
			Add( key, value );

			reader.ReadEndElement();

			// Skips whitespace between entries so the loop test sees the next x or the closing d.
			reader.MoveToContent();
		}

		reader.ReadEndElement();
	}

	/// <summary>
	/// Converts an object into its XML representation.
	/// </summary>
	/// <param name="writer">The <see cref="XmlWriter"/> stream to which the object is serialized.</param>
	public void WriteXml( XmlWriter writer )
	{
		// The surrounding <d> element is written by the serializer, not here.
		foreach ( string key in this.Keys )
		{
			writer.WriteStartElement( "x" );
			writer.WriteStartElement( "k" );
			writer.WriteValue( key );
			writer.WriteEndElement();
			writer.WriteStartElement( "v" );
			string value = this[ key ];
			if ( value != null ) // Avoid writing the null.
			{
				writer.WriteValue( value );
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
	#endregion
} //End of class
