/*
 * Static helpers for building, querying, converting and mapping XML, covering both the
 * XmlDocument/XmlNode API and the LINQ to XML XDocument/XElement API. The lookups share a
 * throwExceptionIfNotFound flag that chooses between an XmlException and a null result.
 * GetXmlEncoding builds on GetXmlEncodingString, which first runs TrimPreamble.
 * GetChildElementsAndMerge feeds MergeXElements. SetPropertiesWithXmlElementFor maps elements and
 * attributes onto attributed properties through ParseChildElementValue and
 * GetAttributeFromXElement, and WritePropertiesToXmlWriterFor writes the element-mapped properties
 * back out. The only shared state is LogName, and the load and encoding helpers turn their
 * failures into null after logging through DefaultLogger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Meldemex.Core.Common.LinqKit;

namespace Meldemex.Core.Common
{
    public static class XmlHelper
    {
        /// <summary>
        /// Log name passed to DefaultLogger by GetXDocumentFromFile and GetXmlEncoding.
        /// </summary>
        private const string LogName = "Meldemex.Core.Common.XmlHelper";

        /// <summary>
        /// Writes one wrapper element with a child element for each list item, holding the item as
        /// text: {"a","b"} with "ids" and "id" gives
        /// &lt;ids&gt;&lt;id&gt;a&lt;/id&gt;&lt;id&gt;b&lt;/id&gt;&lt;/ids&gt;. The writer must be
        /// at a position where an element may start.
        /// </summary>
        public static void AddListToXmlWriter(XmlWriter writer, IList<string> theList, string parentElementName, string childElementName)
        {
            // A null or empty parent name falls back to an element literally named
            // "parentElementName"; the child name has no such fallback.
            writer.WriteStartElement(string.IsNullOrEmpty(parentElementName) ? "parentElementName" : parentElementName);
            foreach (var item in theList)
            {
                writer.WriteElementString(childElementName, item);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Only elements carry attributes, hence the NodeType check; a null value becomes an empty
        /// attribute rather than being skipped.
        /// </summary>
        public static void AppendAttributeToXmlNode(XmlNode xmlNode, string attributeName, object innerText)
        {
            if (xmlNode == null)
            {
                throw new ArgumentNullException("xmlNode");
            }
            else if (xmlNode.NodeType != XmlNodeType.Element)
            {
                throw new ArgumentException("Cannot add attributes to a XmlNode not of NodeType Element");
            }

            if (innerText == null)
            {
                innerText = string.Empty;
            }

            XmlAttribute newAttribute = xmlNode.OwnerDocument.CreateAttribute(attributeName);
            newAttribute.InnerText = innerText.ToString();
            // XmlAttributeCollection.Append removes any existing attribute of the same name first,
            // so two calls with one name leave only the last value.
            xmlNode.Attributes.Append(newAttribute);
        }

        public static XmlNode AppendChildTextNode(XmlNode parentNode, string nodeName, object innerText)
        {
            if (parentNode == null)
            {
                throw new ArgumentNullException("parentNode");
            }
            else if (string.IsNullOrEmpty(nodeName))
            {
                throw new ArgumentNullException("nodeName");
            }

            // An XmlDocument has no OwnerDocument, so when the parent is the document itself it
            // serves directly as the node factory.
            var xmlDocument = parentNode as XmlDocument ?? parentNode.OwnerDocument;
            // The new element takes the namespace URI reported by the document, not the parent
            // element's namespace.
            var newNode = xmlDocument.CreateNode(XmlNodeType.Element, nodeName, xmlDocument.NamespaceURI);

            // Null text leaves an empty element; InnerText escapes markup, so "a<b" is stored as
            // text and not parsed.
            if (innerText != null)
            {
                newNode.InnerText = innerText.ToString();
            }

            parentNode.AppendChild(newNode);

            return newNode;
        }

        public static XDocument ChangeRootNodeName(XDocument document, string newRootNodeName)
        {
            // The old root's attributes and child nodes already have a parent, so LINQ to XML
            // copies them and the input document stays unchanged; the XML declaration and any
            // nodes outside the root are not carried over.
            XDocument renamedDocument = new XDocument(new XElement(newRootNodeName,
               document.Root.Attributes(),
               document.Root.Nodes()));

            return renamedDocument;
        }

        // additionalAttributes is a list of strings where it's name/value pairs, so
        // { "attributeName", "attributeValue" }
        public static XElement CreateXElement(string elementName, params object[] additionalAttributes)
        {
            // Example: CreateXElement("item", "id", 5, "name", "x") yields <item id="5" name="x"
            // />. An odd count throws before any attribute is set.
            XElement element = new XElement(elementName);
            if (additionalAttributes != null && additionalAttributes.Length > 0)
            {
                if ((additionalAttributes.Length % 2) != 0)    // we must have pairs, so if not even is a problem
                {
                    throw new ArgumentException("must have attribute name and value");
                }
                for (int i = 0; i < additionalAttributes.Length; i += 2)
                {
                    // SetAttributeValue removes the attribute when the value is null, so a null
                    // value means no attribute, and a repeated name overwrites the earlier value.
                    element.SetAttributeValue(additionalAttributes[i].ToString(), additionalAttributes[i + 1]);
                }
            }
            return element;
        }

        /// <summary>
        /// attributeValue must be non-null because ToString is called on it; the attribute belongs
        /// to xmlDocument but is not attached to any element.
        /// </summary>
        public static XmlAttribute CreateXmlAttribute(XmlDocument xmlDocument, string attributeName, object attributeValue)
        {
            XmlAttribute attribute = xmlDocument.CreateAttribute(attributeName);
            attribute.Value = attributeValue.ToString();
            return attribute;
        }

        // additionalAttributes is a list of strings where it's name/value pairs, so
        // { "attributeName", "attributeValue" }
        public static XmlNode CreateXmlNode(XmlDocument xmlDocument, string nodeName, params object[] additionalAttributes)
        {
            XmlElement element = xmlDocument.CreateElement(nodeName);
            if (additionalAttributes != null && additionalAttributes.Length > 0)
            {
                if ((additionalAttributes.Length % 2) != 0)    // we must have pairs, so if not even is a problem
                {
                    throw new ArgumentException("must have attribute name and value");
                }
                for (int i = 0; i < additionalAttributes.Length; i += 2)
                {
                    // SetAttributeNode replaces an existing attribute of the same name, so a
                    // repeated name keeps the later value; unlike CreateXElement, every value must
                    // be non-null.
                    element.SetAttributeNode(CreateXmlAttribute(xmlDocument, additionalAttributes[i].ToString(), additionalAttributes[i + 1]));
                }
            }
            return element;
        }

        /// <summary>
        /// The returned element belongs to a new, otherwise empty XmlDocument; it must be imported
        /// with ImportNode before it can join another document.
        /// </summary>
        public static XmlNode CreateXmlNode(string nodeName, params object[] additionalAttributes)
        {
            XmlDocument xmlDocument = new XmlDocument();
            return CreateXmlNode(xmlDocument, nodeName, additionalAttributes);
        }

        /// <param name="parentElement">from XDocument.Root, not the document itself!</param>
        public static IList<TInterface> DeserializeList<TInterface, TConcrete>(XElement parentElement) where TConcrete : class, TInterface
        {
            // Each direct child element is deserialized on its own as TConcrete, so every child
            // must match the root element that TConcrete's serializer expects, or XmlSerializer
            // throws InvalidOperationException; the parent's own attributes are ignored.
            if (parentElement == null)
            {
                throw new ArgumentNullException("parentElement");
            }
            // Linq.ToList is necessary else it gets disposed
            // The XmlSerializer(Type) constructor reuses the assembly generated for the type.
            var serializer = new XmlSerializer(typeof(TConcrete));
            // Cast only changes the static element type, which the TConcrete : TInterface
            // constraint makes valid.
            return parentElement.Elements().Select(element => serializer.Deserialize(element.CreateReader()) as TConcrete).Cast<TInterface>().ToList();
        }

        public static IList<TInterface> DeserializeList<TInterface, TConcrete>(XDocument xDocument) where TConcrete : class, TInterface
        {
            // Root is null for an empty XDocument, which then ends in the ArgumentNullException of
            // the overload above.
            return DeserializeList<TInterface, TConcrete>(xDocument.Root);
        }

        public static string GetAttributeFromNode(XmlNode xmlNode, string attributeName, bool throwExceptionIfNotFound)
        {
            if (xmlNode == null)
            {
                throw new ArgumentNullException("xmlNode");
            }
            else if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentNullException("attributeName");
            }
            if (xmlNode.Attributes != null)
            {
                // case insensitive
                foreach (XmlAttribute attribute in xmlNode.Attributes)
                {
                    // Compares the qualified Name, prefix included, ignoring case: "ID" matches
                    // id, but "id" does not match x:id; the first match in document order wins.
                    if (string.Compare(attribute.Name, attributeName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return attribute.Value;
                    }
                }
            }
            // With the flag off, a missing attribute and a node without an attribute collection
            // both yield null.
            if (throwExceptionIfNotFound)
            {
                throw new XmlException("Unable to get attribute " + attributeName + " from node: " + xmlNode.OuterXml);
            }

            return null;
        }

        public static string GetAttributeFromXElement(XElement element, string attributeName, bool throwExceptionIfNotFound)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            else if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentNullException("attributeName");
            }

            // Matches on LocalName ignoring case, so unlike GetAttributeFromNode a namespaced
            // attribute such as x:id is found by "id"; the first such attribute wins.
            var results = element.Attributes().FirstOrDefault(x => (x.Name.LocalName).EqualsIgnoreCase(attributeName));
            if (results != null)
            {
                return results.Value;
            }

            if (throwExceptionIfNotFound)
            {
                throw new XmlException("Unable to get attribute " + attributeName + " from node");
            }

            return null;
        }

        public static XElement GetChildElementsAndMerge(IEnumerable<XElement> parentElements, string childElementName)
        {
            // Takes the first child with the exact, namespace-less name from each parent, drops
            // parents that lack it, and merges the rest; ToList keeps MergeXElements from
            // re-running the query on each pass. The result is null when no parent has the child.
            return MergeXElements(parentElements.Select(element => element.Element(childElementName)).Where(subElement => subElement != null).ToList());
        }

        public static XmlNode GetChildNode(XmlNode xmlNode, string childNodeName, bool throwExceptionIfNotFound)
        {
            if (xmlNode == null)
            {
                throw new ArgumentNullException("childNodeName");
            }
            else if (string.IsNullOrEmpty(childNodeName))
            {
                throw new ArgumentNullException("childNodeName");
            }

            // Searches direct children only, comparing Name ignoring case; text and comment
            // children have names such as "#text", so they never match an ordinary element name.
            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                if (string.Compare(childNode.Name, childNodeName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return childNode;
                }
            }
            // same failure as above
            if (throwExceptionIfNotFound)
            {
                throw new XmlException("Unable to get child node " + childNodeName);
            }

            return null;
        }

        public static XmlNodeList GetChildNodes(XmlNode xmlNode, string childNodeName, bool throwExceptionIfNotFound)
        {
            if (xmlNode == null)
            {
                throw new ArgumentNullException("childNodeName");
            }
            else if (string.IsNullOrEmpty(childNodeName))
            {
                throw new ArgumentNullException("childNodeName");
            }

            // The name goes into a relative XPath unchanged, so the match is case-sensitive,
            // unlike GetChildNode, and a value such as "a/b" selects grandchildren.
            string xpath = string.Format("./{0}", childNodeName);
            XmlNodeList childNodes = xmlNode.SelectNodes(xpath);
            if ((childNodes == null) || (childNodes.Count == 0))
            {
                // same failure as above
                if (throwExceptionIfNotFound)
                {
                    throw new XmlException("Unable to get child nodes " + childNodeName);
                }
            }
            // Without the flag, the result is returned unchanged even when nothing matched.
            return childNodes;
        }

        public static XElement GetChildXElement(XElement xmlNode, string childNodeName, bool throwExceptionIfNotFound = false)
        {
            if (xmlNode == null)
            {
                throw new ArgumentNullException("childNodeName");
            }
            else if (string.IsNullOrEmpty(childNodeName))
            {
                throw new ArgumentNullException("childNodeName");
            }

            // Stops at the first direct child whose LocalName matches ignoring case, so namespaces
            // are disregarded and deeper descendants are not searched.
            foreach (XElement element in xmlNode.Elements())
            {
                // case insensitive
                if (element.Name.LocalName.EqualsIgnoreCase(childNodeName))
                {
                    return element;
                }
            }

            if (throwExceptionIfNotFound)
            {
                throw new XmlException("Unable to get child node " + childNodeName);
            }

            return null;
        }

        public static string GetPath(XElement node)
        {
            // Walks parent links up to the root and prepends each name: for c in
            // <a><b><c/></b></a> the result is "a/b/c". Names print with any namespace in braces,
            // and sibling positions are not recorded, so two same-named siblings give equal paths.
            string path = node.Name.ToString();

            XElement pathNode = node;
            while (pathNode.Parent != null)
            {
                pathNode = pathNode.Parent;
                path = pathNode.Name + "/" + path;
            }

            return path;
        }

        public static string GetTypeXmlRootAttributeElementName<T>()
        {
            return GetTypeXmlRootAttributeElementName(typeof(T));
        }

        public static string GetTypeXmlRootAttributeElementName(Type theType)
        {
            // Returns the ElementName of the first XmlRootAttribute found on the type, or null
            // when the type has none.
            foreach (Attribute attr in Attribute.GetCustomAttributes(theType))
            {
                if (attr is XmlRootAttribute)
                {
                    return ((XmlRootAttribute)attr).ElementName;
                }
            }
            return null;
        }

        /// <returns>null you've not specified xmlns (default namespace for file)</returns>
        public static XNamespace GetXDocumentDefaultNamespace(XDocument xDocument)
        {
            if (xDocument == null)
            {
                throw new ArgumentNullException("xDocument");
            }
            else if (xDocument.Root == null)
            {
                throw new ArgumentException("no root", "xDocument");
            }

            foreach (var attr in xDocument.Root.Attributes())
            {
                // A default namespace declaration has the plain attribute name "xmlns", whereas
                // prefixed declarations (xmlns:p) carry a namespaced name and never match; the
                // string value converts implicitly to XNamespace.
                if (attr.Name.ToString().EqualsIgnoreCase("xmlns"))
                {
                    return attr.Value;
                }
            }
            return null;
        }

        public static XDocument GetXDocumentFromFile(string filePath)
        {
            XDocument xDocument = null;

            // A missing file and a parse failure both end in null; the error goes to
            // DefaultLogger, which discards it, so callers see only the null.
            if (File.Exists(filePath))
            {
                try
                {
                    xDocument = XDocument.Load(filePath);
                }
                catch (Exception ex)
                {
                    DefaultLogger.Error(LogName, ex, "Error getting XDocument from filePath: " + filePath);
                }
            }

            return xDocument;
        }

        public static XElement GetXElementFor(XmlNode node)
        {
            // Copies the node by writing it through an XmlWriter into a new XDocument; the copy is
            // independent of the source, and Root is the copied element.
            var doc = new XDocument();
            using (var writer = doc.CreateWriter())
            {
                node.WriteTo(writer);
            }
            return doc.Root;
        }

        public static Encoding GetXmlEncoding(string xmlString)
        {
            try
            {
                // Unknown encoding names make Encoding.GetEncoding throw; that, the argument check
                // and XML parse errors in GetXmlEncodingString all become null. For example,
                // encoding="utf-8" in the declaration yields UTF-8, and a missing declaration
                // yields null.
                string enc = GetXmlEncodingString(xmlString);
                return enc != null ? Encoding.GetEncoding(enc) : null;
            }
            catch(Exception ex)
            {
                DefaultLogger.Debug(LogName, "Exception GetXmlEncoding - returning null: " + ex);
                return null;
            }
        }

        public static string GetXmlEncodingString(string xmlString)
        {
            if (string.IsNullOrWhiteSpace(xmlString))
            {
                // Whitespace-only input is rejected before parsing, and GetXmlEncoding turns this
                // rejection into null.
                throw new ArgumentException("The provided string value is null or empty.");
            }

            // Some sources (e.g. web clients) send the XML with the Unicode Byte Order Mark (BOM)
            // character that would cause XmlReader.Read() to throw an XmlException.
            // Therefore we need to trim the value.
            xmlString = TrimPreamble(xmlString);

            using (StringReader stringReader = new StringReader(xmlString))
            {
                XmlReaderSettings xrs = new XmlReaderSettings() { ConformanceLevel = ConformanceLevel.Fragment };// makes "GetAttribute" read the attribute we want with 'xrs'

                // Pass it as a parameter to create a non-caching XmlReader
                using (var xmlReader = System.Xml.XmlReader.Create(stringReader, xrs))
                {
                    // This is required for XmlReader to initialize its internal "document attributes" collection,
                    // allowing us to query them afterwards.
                    if (!xmlReader.Read())
                    {
                        // The string provided cannot be parsed as XML.
                        throw new ArgumentException("The provided XML string does not contain enough data to be valid XML (see https://msdn.microsoft.com/en-us/library/system.xml.xmlreader.read)");
                    }

                    // The result will hold the "encoding" attribute value of an "xml" document
                    // This would be the "document declaration" (or "XML prolog").
                    var result = xmlReader.GetAttribute("encoding");

                    // After the first Read the reader sits on the first node; without a
                    // declaration this is usually the first element, and GetAttribute then returns
                    // null unless that element itself has an encoding attribute.
                    return result;
                }
            }
        }

        public static XmlNode GetXmlNodeFor(XElement element)
        {
            using (var reader = element.CreateReader())
            {
                // The element's reader yields only that element, so the new document's first child
                // is the copy, which must be imported before it can join another document.
                var doc = new XmlDocument();
                doc.Load(reader);
                return doc.FirstChild;
            }
        }

        public static XElement MergeXElements(IEnumerable<XElement> elements)
        {
            // A null or empty sequence returns null; the sequence is enumerated several times
            // (Any, First, Count, Skip), so a lazy query would run repeatedly.
            if (elements == null || !elements.Any())
            {
                return null;
            }

            // The copy constructor deep-copies the first element, including its name and
            // attributes; each later element adds only its child elements, so its attributes, text
            // and name are dropped. Example: <r><a/></r> and <r x="1"><b/></r> merge to
            // <r><a/><b/></r>.
            var results = new XElement(elements.First());
            if (elements.Count() > 1)
            {
                elements.Skip(1).ForEach(x => x.Elements().ForEach(results.Add));
            }

            return results;
        }

        public static string ParseChildElementValue(XElement element, string childElementName)
        {
            if (element == null)
            {
                return null;
            }

            // Element matches the exact, namespace-less name; Value joins all descendant text, so
            // <v>a<i>b</i></v> reads as "ab".
            XElement subElement = element.Element(childElementName);
            if (subElement == null)
            {
                return null;
            }

            return subElement.Value;
        }

        public static IList<string> ParseChildElementValues(XElement element, string childElementName)
        {
            // Collects the text of each child of the first childElementName element, whatever
            // their names: <x><ids><id>1</id><id>2</id></ids></x> with "ids" gives ["1", "2"]. A
            // null element or a missing child gives an empty list, never null.
            IList<string> results = new List<string>();
            if (element == null)
            {
                return results;
            }

            XElement subElement = element.Element(childElementName);
            if (subElement != null)
            {
                foreach (XElement valueElement in subElement.Elements())
                {
                    results.Add(valueElement.Value);
                }
            }

            return results;
        }

        public static TType ParseFor<TType>(XElement element)
        {
            // A missing element or empty text gives default(TType), for example 0 for int and null
            // for int? or string; whitespace-only text is not empty and goes on to conversion.
            if (element == null)
            {
                return default(TType);
            }
            else if (string.IsNullOrEmpty(element.Value))
            {
                return default(TType);
            }

            // Non-null only for Nullable<T>: int for int?, and null for plain int.
            Type underlyingType = Nullable.GetUnderlyingType(typeof(TType));

            // Enum.Parse is case-sensitive here and accepts names or numeric text. A nullable enum
            // is parsed as its underlying enum.
            if ((underlyingType ?? typeof(TType)).IsEnum)
            {
                // in this case element is enum type
                return (TType)Enum.Parse(underlyingType ?? typeof(TType), element.Value);
            }
            else if (underlyingType == null)
            {
                // The invariant culture fixes the number format regardless of thread culture, so
                // "1.5" converts to 1.5 for double.
                return (TType)Convert.ChangeType(element.Value, typeof(TType), CultureInfo.InvariantCulture);
            }
            else
            {
                // Convert.ChangeType cannot target Nullable<T> itself, so the text is converted to
                // the underlying type and boxed into TType: ParseFor<int?> of <n>42</n> gives 42.
                return (TType)Convert.ChangeType(element.Value, underlyingType, CultureInfo.InvariantCulture);
            }
        }

        /// <link>http://stackoverflow.com/questions/8789484/how-to-remove-namespaces-from-xml-nodes-when-result-is-serialized-from-linq-to-x</link>
        public static XDocument RemoveNamespaceFromXDocument(XDocument xdoc)
        {
            // Changes the given document in place and returns the same instance; a document
            // without a root is also reported as ArgumentNullException.
            if (xdoc == null || xdoc.Root == null)
            {
                throw new ArgumentNullException("xdoc");
            }

            // Remove any namespaces
            foreach (XElement e in xdoc.Root.DescendantsAndSelf())
            {
                if (e.Name.Namespace != XNamespace.None)
                {
                    // Element names keep only their local part, so <p:item> becomes <item>.
                    e.Name = XNamespace.None.GetName(e.Name.LocalName);
                }

                if (e.Attributes().Where(a => a.IsNamespaceDeclaration || a.Name.Namespace != XNamespace.None).Any())
                {
                    // ReplaceAttributes ignores null entries, which drops namespace declarations;
                    // namespaced attributes are recreated under their local name with the same
                    // value, and plain attributes are kept. The Any check above skips the rebuild
                    // when an element has nothing to change.
                    e.ReplaceAttributes(e.Attributes().Select(a => a.IsNamespaceDeclaration ? null : a.Name.Namespace != XNamespace.None ? new XAttribute(XNamespace.None.GetName(a.Name.LocalName), a.Value) : a));
                }
            }

            return xdoc;
        }


        /// <link>https://stackoverflow.com/questions/4325427/how-to-deserialize-xml-element-into-a-model-in-c-sharp</link>
        public static void SetPropertiesWithXmlElementFor(object theObject, XElement element)
        {
            // Maps public properties by reflection. A property marked XmlElement gets the text of
            // the child element named in the attribute, or named after the property when the
            // attribute gives no name, using an exact, case-sensitive lookup. A property marked
            // XmlAttribute gets the matching attribute, found ignoring case.
            PropertyInfo[] properties = theObject.GetType().GetProperties();

            // get all the properties with XmlElement
            foreach (PropertyInfo p in properties.ToList().Where(x => x.GetCustomAttributes(typeof(XmlElementAttribute), false).Length > 0).ToList())
            {
                // get the XmlElement attribute
                var attribute = (XmlElementAttribute)p.GetCustomAttributes(typeof(XmlElementAttribute), false)[0];
                
                string value = ParseChildElementValue(element, string.IsNullOrEmpty(attribute.ElementName) ? p.Name : attribute.ElementName);
                // The raw string is assigned unchanged, so each element-mapped property must be of
                // type string; a missing child sets null.
                p.SetValue(theObject, value, null);
            }

            // get all the properties with XmlAttribute
            foreach (PropertyInfo p in properties.ToList().Where(x => x.GetCustomAttributes(typeof(XmlAttributeAttribute), false).Length > 0).ToList())
            {
                // get the XmlAttribute attribute
                var attribute = (XmlAttributeAttribute)p.GetCustomAttributes(typeof(XmlAttributeAttribute), false)[0];

                string value = GetAttributeFromXElement(element, string.IsNullOrEmpty(attribute.AttributeName) ? p.Name : attribute.AttributeName, false);
                
                // only String and Int are supported
                if (p.PropertyType == typeof(string))
                {
                    p.SetValue(theObject, value, null);
                }
                else if (p.PropertyType == typeof(int))
                {
                    // Convert.ToInt32 turns a missing attribute (null) into 0 and throws
                    // FormatException on non-numeric text.
                    p.SetValue(theObject, Convert.ToInt32(value), null);
                }
                else
                {
                    // Any other property type stops the mapping with ArgumentException, and
                    // properties handled before it keep the values already set.
                    throw new ArgumentException("cannot set property, developer needs to add more if's, of type: " + p.PropertyType.FullName);
                }
            }
        }

        /// <link>http://stackoverflow.com/questions/23766930/getting-xmlexception-with-xelement-on-file-with-bom</link>
        public static string TrimPreamble(string xmlString)
        {
            string result = xmlString;
            if (result.IsNotNullOrWhiteSpaceTrimmed())
            {
                // Drops everything before the first '<': a byte order mark followed by <root/> has
                // index 1 and becomes <root/>. Index 0, or -1 when there is no '<', leaves the
                // string unchanged.
                int index = result.IndexOf('<');
                if (index > 0)
                {
                    result = result.Substring(index, result.Length - index);
                }
            }
            return result;
        }

        /// <summary>
        /// Similar to the way .Net parses a object that has XmlElement attributes this takes all the props with those attrs
        /// and writes it into the writer.  The assumption here is the start of object has been written (so this is just methods and props)
        /// AND it expects you are doing this in an outter-loop as it does not do outter level things for object as it can't know.
        /// </summary>
        public static void WritePropertiesToXmlWriterFor(object theObject, XmlWriter writer)
        {
            PropertyInfo[] properties = theObject.GetType().GetProperties();

            // get all the properties with XmlElement
            foreach (PropertyInfo p in properties.ToList().Where(x => x.GetCustomAttributes(typeof(XmlElementAttribute), false).Length > 0).ToList())
            {
                // get the XmlElement attribute
                var attribute = (XmlElementAttribute)p.GetCustomAttributes(typeof(XmlElementAttribute), false)[0];

                string elementName = string.IsNullOrEmpty(attribute.ElementName) ? p.Name : attribute.ElementName;

                // Null values are skipped rather than written as empty elements; other values are
                // written with ToString, so numbers and dates follow the current culture.
                // Properties marked only with XmlAttribute are not written.
                var value = p.GetValue(theObject, null);
                if (value != null)
                {
                    writer.WriteElementString(elementName, value.ToString());
                }
            }
        }

        public static XmlDocument XDocumentToXmlDocument(XDocument xDocument)
        {
            XmlDocument document = new XmlDocument();
            // Loads through the XDocument's reader into a separate document, so later changes to
            // one do not reach the other.
            document.Load(xDocument.CreateReader());
            return document;
        }

        public static XDocument XmlDocumentToXDocument(XmlDocument xmlDocument)
        {
            // XmlNodeReader streams the existing XmlDocument into a new XDocument, and the two are
            // independent after the call.
            return XDocument.Load(new XmlNodeReader(xmlDocument));
        }
    }
}
