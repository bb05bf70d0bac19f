/*
 * Lets a generic dictionary be written to and read from XML, which XmlSerializer cannot do for a
 * plain Dictionary. WriteXml copies each entry into an Element struct and serializes the resulting
 * List<Element>. ReadXml clears the dictionary, deserializes that same list shape, and adds each
 * entry back. Element holds one key/value pair as Key and Value child elements, and it is the only
 * shape both directions agree on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace Intel.Misc.Utilities
{
    [Serializable]
    [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
#pragma warning disable S3925 // "ISerializable" should be implemented correctly
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
#pragma warning restore S3925 // "ISerializable" should be implemented correctly
    {
        public void ReadXml(XmlReader reader)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));

            // Clearing first makes the result exactly the XML contents rather than a merge with
            // earlier entries.
            Clear();

            XmlSerializer serializer = new XmlSerializer(typeof(List<Element>));

            // Steps past the dictionary's own start element, so the list serializer starts on the
            // list element inside it.
            reader.Read();

            ((List<Element>)(serializer.Deserialize(reader))).ForEach(
                entry => Add(entry.Key, entry.Value));
            // Consumes the dictionary's closing tag, leaving the reader after this element as
            // IXmlSerializable readers must.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            // Each pair becomes one Element in the list, so the list holds Count items.
            List<Element> listOfElements = new List<Element>(Count);
            foreach (KeyValuePair<TKey, TValue> entry in this)
            {
                listOfElements.Add(new Element(entry.Key, entry.Value));
            }

            XmlSerializer serializer = new XmlSerializer(listOfElements.GetType());
            serializer.Serialize(writer, listOfElements);
        }

        public XmlSchema GetSchema()
        {
            // No schema is supplied.
            return null;
        }

        /// <summary>
        /// One key/value pair in the serialized list.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        [XmlType("Element")]
        public struct Element
        {
            public Element(TKey key, TValue value)
                : this()
            {
                this.Key = key;
                this.Value = value;
            }

            [XmlElement("Key")]
            public TKey Key { get; set; }

            [XmlElement("Value")]
            public TValue Value { get; set; }

            public override int GetHashCode()
            {
                return this.Key.GetHashCode() ^ this.Value.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                if (!(obj is Element))
                {
                    return false;
                }

                return this.Equals((Element)obj);
            }

            public bool Equals(Element other)
            {
                // Two elements count as equal when their keys have the same hash code and their
                // values have the same hash code.
                if (this.Key.GetHashCode() != other.Key.GetHashCode())
                {
                    return false;
                }

                return this.Value.GetHashCode() == other.Value.GetHashCode();
            }

            public static bool operator ==(Element point1, Element point2)
            {
                return point1.Equals(point2);
            }

            public static bool operator !=(Element point1, Element point2)
            {
                return !point1.Equals(point2);
            }
        }
    }
}
