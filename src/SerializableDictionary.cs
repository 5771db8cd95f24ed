/*
 * Dictionary that XmlSerializer can write and read through IXmlSerializable. Each entry is written
 * as an item element holding a key element and a value element, each containing the serialized key
 * or value. ReadXml reads that same layout back and adds each entry.
 */
#region

using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

#endregion

[XmlRoot("dictionary")]
[Serializable]
public class SerializableDictionary<TKey, TValue>
    : Dictionary<TKey, TValue>, IXmlSerializable
{
    public SerializableDictionary()
    {}

    #region IXmlSerializable Members

    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        var keySerializer = new XmlSerializer(typeof (TKey));
        var valueSerializer = new XmlSerializer(typeof (TValue));

        // A self-closed dictionary element has no end tag, so once the reader is past it there is
        // nothing left to read.
        bool wasEmpty = reader.IsEmptyElement;
        reader.Read();

        if (wasEmpty)
            return;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.ReadStartElement("item");

            reader.ReadStartElement("key");
            var key = (TKey) keySerializer.Deserialize(reader);
            reader.ReadEndElement();

            reader.ReadStartElement("value");
            var value = (TValue) valueSerializer.Deserialize(reader);
            reader.ReadEndElement();

            // Add throws on a duplicate key, so XML with a repeated key makes the whole read fail.
            Add(key, value);

            reader.ReadEndElement();
            // MoveToContent skips whitespace, so the loop test sees the next item or the closing
            // element.
            reader.MoveToContent();
        }
        reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
        var keySerializer = new XmlSerializer(typeof (TKey));
        var valueSerializer = new XmlSerializer(typeof (TValue));

        foreach (TKey key in Keys)
        {
            writer.WriteStartElement("item");

            writer.WriteStartElement("key");
            keySerializer.Serialize(writer, key);
            writer.WriteEndElement();

            writer.WriteStartElement("value");
            TValue value = this[key];
            valueSerializer.Serialize(writer, value);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }

    #endregion
}
