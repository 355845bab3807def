/*
 * Turns an object into XML text, into the root element of a new XML document (optionally with a
 * namespace prefix), or into Base64 text from binary serialization. Each public method is static
 * and independent, and the XML ones build a serializer per call from the object's runtime type, so
 * a null argument throws there.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Utils
{
    /// <summary>
    /// Funkce pro serializaci objektu do XML
    /// </summary>
	public class ObjectSerializer
	{
        /// <summary>
        /// Returns an XML representation of an object.
        /// </summary>
        /// <param name="data">Object to serialize.</param>
        /// <returns></returns>
        public static string SerializeToXml(object data)
        {
            // Using the runtime type means a derived instance is serialized with its own members,
            // not a declared base type's.
            XmlSerializer ser = new XmlSerializer(data.GetType());
            using (StringWriter writer = new StringWriter())
            using (XmlWriter xmlWriter = XmlWriter.Create(writer))
            {
                ser.Serialize(xmlWriter, data);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Serialize given object to XML element structure
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static XmlElement SerializeToXmlElement(object data)
        {
            var doc = new XmlDocument();
            // The navigator's AppendChild writer builds nodes straight into the empty document,
            // and they are committed when the using block disposes it, so DocumentElement is read
            // only afterwards.
            using (XmlWriter writer = doc.CreateNavigator().AppendChild())
            {
                XmlSerializer ser = new XmlSerializer(data.GetType());
                ser.Serialize(writer, data);
            }
            return doc.DocumentElement;
        }

        public static XmlElement SerializeToXmlElement(object data, string prefix, string nameSpace)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping the prefix to the namespace makes elements in that namespace use this
            // prefix.
            ns.Add(prefix, nameSpace);

            var doc = new XmlDocument();
            using (XmlWriter writer = doc.CreateNavigator().AppendChild())
            {
                XmlSerializer ser = new XmlSerializer(data.GetType());
                ser.Serialize(writer, data, ns);
            }
            return doc.DocumentElement;
        }

        /// <summary>
        /// Recursively rebuilds an element tree under targetParent, naming each copy
        /// prefix:originalName; for example prefix "a" and &lt;item&gt;&lt;id/&gt;&lt;/item&gt;
        /// give &lt;a:item&gt;&lt;a:id/&gt;&lt;/a:item&gt;.
        /// </summary>
        private static void CopyNodes(XmlNode source, XmlNode targetParent, XmlDocument doc, string prefix)
        {
            XmlNode newTarget = targetParent.AppendChild(doc.CreateElement(String.Format("{0}:{1}", prefix, source.Name)));
            if (!source.HasChildNodes)
            {
                newTarget.Value = source.Value;
            }
            foreach (XmlNode child in source.ChildNodes)
            {
                // Only element children are followed, so text, comments and other node kinds are
                // not copied.
                if (child.NodeType == XmlNodeType.Element)
                {
                    CopyNodes(child, newTarget, doc, prefix);
                }
            }
        }


        public static string SerializeToBase64Text(object data)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // BinaryFormatter requires the object graph to be serializable; ToArray takes only
                // the written bytes, which are then encoded as Base64 text.
                new BinaryFormatter().Serialize(ms, data);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
	}
}
