/*
 * Loads an XML file that holds an XML Schema together with data rows and turns it into
 * ElmetorData. The attribute list comes from the first xsd:schema element, and the entity name
 * from the name attribute of the second xsd:element in document order. Every element with that
 * name in no namespace becomes one entity through XmlEntityParser, in document order.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using ELMETOR.Core.Model.Data;

namespace ELMETOR.Core.Data.Local.Xml.Parsing
{
    public class XmlFormatParser : IParser
    {
        private readonly XmlEntityParser entityParser;
        private readonly XmlAttributeParser attributeParser;

        public XmlFormatParser()
        {
            entityParser = new XmlEntityParser();
            attributeParser = new XmlAttributeParser();
        }

        public ElmetorData Parse(string filename)
        {
            var document = XDocument.Load(filename);
            var schemas = document.Descendants(XName.Get("schema", "http://www.w3.org/2001/XMLSchema"));
            if (schemas.Count() == 0)
            {
                throw new ArgumentException("No schema found in file: " + filename);
            }

            // Skip(1) passes over the first xsd:element, so the entity name is read from the
            // second declaration.
            var entityElement = document.Descendants(XName.Get("element", "http://www.w3.org/2001/XMLSchema")).Skip(1).FirstOrDefault();
            if (entityElement == null || entityElement.Attribute("name") == null)
            {
                throw new ArgumentException("Invalid file format. Problem extracting entity name.");
            }

            var schema = schemas.First();
            string entityName = entityElement.Attribute("name").Value;
            AttributeInfo[] attributes = attributeParser.FromXml(schema);

            var entries = new List<EntityValue>();
            // XName.Get without a namespace matches only row elements in the empty namespace.
            var rows = document.Descendants(XName.Get(entityName));
            foreach (var row in rows)
            {
                entries.Add(entityParser.FromXml(attributes, row));
            }
            return new ElmetorData(entries.ToArray(), filename, DataFormat.Xml, entityName);
        }
    }
}
