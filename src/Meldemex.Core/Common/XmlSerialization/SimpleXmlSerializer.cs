using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Meldemex.Core.Common.XmlSerialization
{
    /// <summary>
    /// Generic XML (de)serializer for T and List&lt;T&gt;. A serializer is built on every call, so
    /// instances hold no state; the framework caches the code it generates for each type.
    /// </summary>
    public class SimpleXmlSerializer<T> where T : class
    {
        public T DeserializeFromFile(string filePath)
        {
            var xmlSerializer = GetXmlSerializer();
            using (var sr = new StreamReader(filePath))
            {
                return (T) xmlSerializer.Deserialize(sr);
            }
        }

        public T DeserializeFromString(string value)
        {
            var xmlSerializer = GetXmlSerializer();

            // The byte encoding follows the XML declaration when one is found, else UTF-8, so the
            // bytes agree with what the declaration claims. A null string becomes empty input,
            // which the serializer rejects as having no root element.
            using (var memoryStream = new MemoryStream((XmlHelper.GetXmlEncoding(value) ?? Encoding.UTF8).GetBytes(value ?? string.Empty)))
            {
                return (T)xmlSerializer.Deserialize(memoryStream);
            }
        }

        public T DeserializeFromXDocument(XDocument document)
        {
            var xmlSerializer = GetXmlSerializer();

            using (var memoryStream = new MemoryStream())
            {
                document.Save(memoryStream);
                // Save leaves the stream positioned at its end; rewind or Deserialize reads
                // nothing.
                memoryStream.Seek(0, SeekOrigin.Begin);

                return (T)xmlSerializer.Deserialize(memoryStream);
            }
        }

        public IList<T> DeserializeList(string filePath)
        {
            return DeserializeList(XDocument.Load(filePath));
        }

        public IList<T> DeserializeList(XDocument xDocument)
        {
            var xmlSerializer = GetListXmlSerializer();

            // The List<T> serializer expects the root "ArrayOf" plus T's element name, e.g.
            // "ArrayOfLogEvent" for LogEvent, so any other root is renamed before deserializing.
            var typeName = XmlHelper.GetTypeXmlRootAttributeElementName<T>();
            if (typeName.IsNullOrWhiteSpaceTrimmed())
            {
                typeName = typeof(T).Name;
            }
            var rootElement = $"ArrayOf{typeName}";

            // Both branches yield a separate document, so the namespace attributes added below
            // never touch the caller's document.
            var xDocumentToUse = xDocument.Root?.Name == rootElement
                ? new XDocument(xDocument)
                : XmlHelper.ChangeRootNodeName(xDocument, rootElement);

            // Only add the xsi and xsd namespaces when they don't already exist, otherwise this throws
            // System.ArgumentException : An attribute with the same qualified name and namespace URI has already been added.
            if (xDocumentToUse.Root != null)
            {
                if (xDocumentToUse.Root.Attribute(XNamespace.Xmlns + "xsd") == null)
                {
                    xDocumentToUse.Root.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
                }
                if (xDocumentToUse.Root.Attribute(XNamespace.Xmlns + "xsi") == null)
                {
                    xDocumentToUse.Root.Add(new XAttribute(XNamespace.Xmlns + "xsi", "http://www.w3.org/2001/XMLSchema-instance"));
                }
            }

            using (var memoryStream = new MemoryStream())
            {
                xDocumentToUse.Save(memoryStream);
                memoryStream.Seek(0, SeekOrigin.Begin);

                // The cast holds because the list serializer is built for List<T>.
                return (List<T>)xmlSerializer.Deserialize(memoryStream);
            }
        }

        public IList<T> DeserializeListFromString(string xml)
        {
            return DeserializeList(XDocument.Parse(xml));
        }

        public void SerializeListToFile(IList<T> theObjects, string filePath, string rootNodeName = null)
        {
            var xmlSerializer = GetListXmlSerializer();

            var sb = new StringBuilder();
            using (var writer = XmlWriter.Create(sb))
            {
                xmlSerializer.Serialize(writer, theObjects);
            }

            // Parsed back into a document only so the root element can be renamed before saving.
            var document = XDocument.Parse(sb.ToString());

            // With no name given the root stays "ArrayOf" plus T's element name, which
            // DeserializeList reads back unchanged.
            if (rootNodeName != null)
            {
                document.Root.Name = rootNodeName;
            }

            document.Save(filePath);
        }

        public void SerializeToFile(T theObject, string filePath)
        {
            var xmlSerializer = GetXmlSerializer();

            using (var sw = new StreamWriter(filePath))
            {
                xmlSerializer.Serialize(sw, theObject);
            }
        }

        public string SerializeToString(T theObject, Encoding encoding, bool includeNamespaces = false)
        {
            encoding = encoding ?? Encoding.UTF8;

            using (var memoryStream = new MemoryStream())
            {
                var settings = new XmlWriterSettings
                {
                    CloseOutput = false,
                    Encoding = encoding,
                    OmitXmlDeclaration = false,
                    Indent = true,
                };

                // CloseOutput is false so disposing the writer flushes it but leaves the memory
                // stream open for ToArray.
                using (var writer = XmlWriter.Create(memoryStream, settings))
                {
                    var xmlSerializer = GetXmlSerializer();
                    if (includeNamespaces)
                    {
                        xmlSerializer.Serialize(writer, theObject);
                    }
                    else
                    {
                        var ns = new XmlSerializerNamespaces();
                        // An empty prefix mapped to an empty namespace suppresses the default xsi
                        // and xsd declarations on the root.
                        ns.Add("", "");
                        xmlSerializer.Serialize(writer, theObject, ns);
                    }
                }

                // Decoded with the same encoding the writer used; the byte order mark that the
                // writer puts first for UTF-8 or UTF-16 is dropped, so the text starts with "<?xml".
                return encoding.GetString(memoryStream.ToArray()).TrimStart('\uFEFF');
            }
        }

        #region Helper methods

        private XmlSerializer GetListXmlSerializer()
        {
            // The XmlSerializer(Type) constructor reuses the assembly generated for the type, where
            // FromTypes would generate and load a new one on every call.
            return new XmlSerializer(typeof(List<T>));
        }

        private XmlSerializer GetXmlSerializer()
        {
            return new XmlSerializer(typeof(T));
        }

        #endregion
    }
}
