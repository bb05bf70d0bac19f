/*
 * A Dictionary that implements IXmlSerializable by converting its entries to and from a List of
 * Element structs, letting XmlSerializer handle the key and value types. WriteXml copies each pair
 * into an Element and serializes the list inside the element the caller has already opened.
 * ReadXml clears the dictionary, steps past that wrapper's start tag, deserializes the list, adds
 * each entry and then consumes the closing tag. GetSchema returns null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Intel.Misc.Utilities
{
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>
        /// Element is needed because KeyValuePair exposes read-only properties, which XmlSerializer
        /// does not serialize; the settable Key and Value here become "Key" and "Value" child
        /// elements.
        /// </summary>
        [XmlType("Element")]
        public struct Element
        {
            public Element(TKey key, TValue value) : this()
            {
                Key = key;
                Value = value;
            }

            [XmlElement("Key")]
            public TKey Key { get; set; }

            [XmlElement("Value")]
            public TValue Value { get; set; }

            #region Equality Members
            public override int GetHashCode()
            {
                return Key.GetHashCode() ^ Value.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return obj is Element && Equals((Element)obj);
            }

            public bool Equals(Element other)
            {
                // Equality compares only the hash codes of Key and Value. Two Elements whose parts
                // have matching hash codes count as equal even if the parts themselves differ.
                if (Key.GetHashCode() != other.Key.GetHashCode()) return false;
                if (Value.GetHashCode() != other.Value.GetHashCode()) return false;
                return true;
            }

            public static bool operator ==(Element point1, Element point2)
            {
                return point1.Equals(point2);
            }

            public static bool operator !=(Element point1, Element point2)
            {
                return !point1.Equals(point2);
            }
            #endregion
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Method to populate the Dictionary object from the XML
        /// </summary>
        /// <param name="reader">XmlReader in which to read from</param>
        public void ReadXml(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            // Clear runs first so the result holds only the XML's entries. base.Add then throws on
            // a repeated key, leaving the earlier entries already added in place.
            this.Clear();
            XmlSerializer serializer = new XmlSerializer(typeof(List<Element>));
            // Moves off the dictionary's own start element onto the serialized list, which
            // Deserialize expects as the current node.
            reader.Read();
            ((List<Element>)serializer.Deserialize(reader)).ForEach(
                entry => base.Add(entry.Key, entry.Value));

            // Consumes the wrapper's closing tag so the caller's reader ends up positioned after
            // this dictionary.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Method to serialize the contents of the current Dictionary object to XML
        /// </summary>
        /// <param name="writer">Xml writer to write to</param>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Count is the initial capacity, so the list is filled without regrowing.
            List<Element> copy = new List<Element>(Count);
            foreach (KeyValuePair<TKey, TValue> entry in this)
            {
                copy.Add(new Element(entry.Key, entry.Value));
            }

            XmlSerializer serializer = new XmlSerializer(copy.GetType());
            serializer.Serialize(writer, copy);
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return (null);
        }

        #endregion
    }
}
