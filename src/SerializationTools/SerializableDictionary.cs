/*
 * Dictionary that XmlSerializer can write and read through IXmlSerializable. Each entry becomes an
 * item element holding a key element and a value element, whose contents come from an
 * XmlSerializer for TKey and one for TValue. ReadXml reverses this and adds to any existing
 * entries. The protected constructor lets runtime serialization rebuild the dictionary through the
 * base class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SerializationTools
{
    /// <summary>
    /// A dictionary that XML serialization can write and read: one &lt;item&gt; per entry, with a
    /// &lt;key&gt; and a &lt;value&gt;.
    /// </summary>
    [Serializable]
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public SerializableDictionary()
        {
        }

        public SerializableDictionary(IDictionary<TKey, TValue> aDictionary)
            : base(aDictionary)
        {
        }

        protected SerializableDictionary(SerializationInfo aInfo, StreamingContext aContext)
            : base(aInfo, aContext)
        {
        }

        public XmlSchema GetSchema()
        {
            // No schema is supplied; XmlSerializer only needs the read and write methods.
            return null;
        }

        public void ReadXml(XmlReader aReader)
        {
            XmlSerializer wKeySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer wValueSerializer = new XmlSerializer(typeof(TValue));
            // IsEmptyElement must be read before Read moves past the start tag. An empty wrapper
            // element has no end tag, so reading stops there.
            bool wEmpty = aReader.IsEmptyElement;
            aReader.Read();
            if (wEmpty)
            {
                return;
            }
            while (aReader.NodeType != XmlNodeType.EndElement)
            {
                // Nodes other than elements, such as whitespace, are stepped over.
                if (aReader.NodeType != XmlNodeType.Element)
                {
                    aReader.Read();
                    continue;
                }
                // The element names item, key and value must match those WriteXml writes, or
                // ReadStartElement throws.
                aReader.ReadStartElement("item");
                aReader.ReadStartElement("key");
                TKey wKey = (TKey)wKeySerializer.Deserialize(aReader);
                aReader.ReadEndElement();
                aReader.ReadStartElement("value");
                TValue wValue = (TValue)wValueSerializer.Deserialize(aReader);
                aReader.ReadEndElement();
                aReader.ReadEndElement();
                // The indexer is used, so a repeated key keeps its last value instead of throwing.
                this[wKey] = wValue;
                // Skips whitespace so that the loop next sees either another item or the closing
                // tag.
                aReader.MoveToContent();
            }
            // Consumes the wrapper's end tag, leaving the reader just after the dictionary for the
            // caller.
            aReader.ReadEndElement();
        }

        public void WriteXml(XmlWriter aWriter)
        {
            XmlSerializer wKeySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer wValueSerializer = new XmlSerializer(typeof(TValue));
            // Only the entries are written; the wrapper element is written by the caller.
            foreach (KeyValuePair<TKey, TValue> wPair in this)
            {
                aWriter.WriteStartElement("item");
                aWriter.WriteStartElement("key");
                wKeySerializer.Serialize(aWriter, wPair.Key);
                aWriter.WriteEndElement();
                aWriter.WriteStartElement("value");
                wValueSerializer.Serialize(aWriter, wPair.Value);
                aWriter.WriteEndElement();
                aWriter.WriteEndElement();
            }
        }
    }
}
