using System.Xml;
using System.Xml.Serialization;
using BatteryBar.Utilities.Batteries;

namespace BatteryBar.Utilities.XmlSerializers
{
	public class CustomXmlSerializationReader : XmlSerializationReader
	{
		private string id8_DischargeTimeEstimate;

		/// <summary>
		///     Prepare the serializer.
		/// </summary>
		protected override void InitCallbacks()
		{}

		/// <summary>
		///     Prepare the serializer.
		/// </summary>
		protected override void InitIDs()
		{
			id8_DischargeTimeEstimate =
				Reader.NameTable.Add("DischargeTimeEstimate");
		}

		/// <summary>
		///     Deserialize an item at a time.
		/// </summary>
		/// <returns>object read from the xml stream.</returns>
		public object ReadDischargeTimeEstimate()
		{
			// MoveToContent skips the XML declaration, whitespace and comments so the check below
			// sees the root node.
			Reader.MoveToContent();
			if (Reader.NodeType == XmlNodeType.Element)
			{
				// Any other element name throws rather than returning a partly read object.
				if (Reader.LocalName != id8_DischargeTimeEstimate)
					throw CreateUnknownNodeException();
				return (DischargeTimeEstimate)
					ReadSerializable(new DischargeTimeEstimate());
			}
			else
			{
				// Non-element content is handed to UnknownNode and yields null.
				UnknownNode(null, ":DischargeTimeEstimate");
				return null;
			}
		}

		/// <summary>
		///     Deserialize an item at a time.
		/// </summary>
		/// <returns>object read from the xml stream.</returns>
		public object ReadRechargeTimeEstimate()
		{
			Reader.MoveToContent();
			if (Reader.NodeType == XmlNodeType.Element)
			{
				// Recharge estimates are read from the same element name, because the writer
				// always writes every estimate as DischargeTimeEstimate.
				if (Reader.LocalName != "DischargeTimeEstimate")
					throw CreateUnknownNodeException();
				return (RechargeTimeEstimate)
					ReadSerializable(new RechargeTimeEstimate());
			}
			else
			{
				UnknownNode(null, ":DischargeTimeEstimate");
				return null;
			}
		}
	}


	public class CustomXmlSerializationWriter : XmlSerializationWriter
	{
		/// <summary>
		///     Prepare the serializer.
		/// </summary>
		protected override void InitCallbacks()
		{}

		/// <summary>
		///     Serialize an item at a time.
		/// </summary>
		/// <param name="o">object to serialize to the xml stream.</param>
		public void WriteTimeEstimate(object o)
		{
			WriteStartDocument();
			if (o == null)
			{
				// A null estimate is written as an empty DischargeTimeEstimate element marked nil.
				WriteNullTagLiteral("DischargeTimeEstimate", "");
				return;
			}

			TopLevelElement();
			// Wrapped is true, so the writer emits the element and the estimate's WriteXml fills
			// only its content; the cast throws for anything not derived from TimeEstimateBase.
			WriteSerializable((TimeEstimateBase) o, "DischargeTimeEstimate",
				"", true, true);
		}
	}


	/// <summary>
	/// Each subclass overrides only one direction: the two estimate serializers only read,
	/// TimeEstimateBaseSerializer only writes.
	/// </summary>
	public abstract class CustomXmlSerializer : XmlSerializer
	{
		/// <summary>
		///     Create a reader.
		/// </summary>
		protected override XmlSerializationReader CreateReader()
		{
			return new CustomXmlSerializationReader();
		}

		/// <summary>
		///     Create a writer.
		/// </summary>
		protected override XmlSerializationWriter CreateWriter()
		{
			return new CustomXmlSerializationWriter();
		}
	}


	public sealed class DischargeTimeEstimateSerializer : CustomXmlSerializer
	{
		/// <summary>
		///     Check to see if we can deserialize stream.
		/// </summary>
		public override bool CanDeserialize(XmlReader xmlReader)
		{
			return xmlReader.IsStartElement("DischargeTimeEstimate", "");
		}

		/// <summary>
		///     Deserialize stream.
		/// </summary>
		protected override object Deserialize(
			XmlSerializationReader reader)
		{
			// This cast holds because CreateReader always returns a CustomXmlSerializationReader.
			return ((CustomXmlSerializationReader) reader).
				ReadDischargeTimeEstimate();
		}
	}


	public sealed class RechargeTimeEstimateSerializer : CustomXmlSerializer
	{
		/// <summary>
		///     Check to see if we can deserialize stream.
		/// </summary>
		public override bool CanDeserialize(XmlReader xmlReader)
		{
			return xmlReader.IsStartElement("DischargeTimeEstimate", "");
		}

		/// <summary>
		///     Deserialize stream.
		/// </summary>
		protected override object Deserialize(
			XmlSerializationReader reader)
		{
			return ((CustomXmlSerializationReader) reader).
				ReadRechargeTimeEstimate();
		}
	}


	public sealed class TimeEstimateBaseSerializer : CustomXmlSerializer
	{
		/// <summary>
		///     Serialize to the specified stream.
		/// </summary>
		protected override void Serialize(object objectToSerialize,
			XmlSerializationWriter writer)
		{
			((CustomXmlSerializationWriter) writer).
				WriteTimeEstimate(objectToSerialize);
		}
	}
}
