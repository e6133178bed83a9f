/*
 * Writes entities to an XML file made of a fixed header, an inline schema built from the first
 * entity's attributes, one element per entity and a fixed trailer, all taken from
 * XmlFormatTemplates. Serialize fixes that order. The schema helpers turn each AttributeInfo into
 * a schema element, and ToXmlElement turns each AttributeValue into an escaped data element using
 * the caller's SerializationOptions.
 */
using ELMETOR.Core.Model.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ELMETOR.Core.Data.Local.Xml.Seralization
{
    public class XmlFormatSerializer : ISerializer
    {
        public void Serialize(EntityValue[] entities, string entityTypeName, string filename)
        {
            // Plain save path: values are read with SerializationOptions.None.
            Serialize(entities, entityTypeName, filename, SerializationOptions.None);
        }

        public void Serialize(EntityValue[] entities, string entityTypeName, string filename, SerializationOptions options)
        {
            // FileMode.Create overwrites an existing file. entities must hold at least one item,
            // since the schema comes from entities[0] only.
            using (var xmlWriter = new StreamWriter(new FileStream(filename, FileMode.Create)))
            {
                xmlWriter.Write(XmlFormatTemplates.Header);
                GenerateXmlSchema(entities[0].AttributeInfos, entityTypeName, xmlWriter);
                GenerateXmlData(entities, entityTypeName, xmlWriter, options);
                xmlWriter.Write(XmlFormatTemplates.Trailer);
            }
        }

        private static void GenerateXmlData(IEnumerable<EntityValue> entities, string entityTypeName, StreamWriter xmlWriter, SerializationOptions options)
        {
            // All entity elements are built in memory and written in one call, after the schema.
            var queryResult = new StringBuilder();
            foreach (var entity in entities)
            {
                var sb = new StringBuilder();
                foreach (var attributeValue in entity.AttributeValues)
                {
                    sb.Append(ToXmlElement(attributeValue, options));
                }
                queryResult.Append(string.Format(XmlFormatTemplates.Entity, entityTypeName, sb));
            }
            xmlWriter.Write(queryResult);
        }

        private static void GenerateXmlSchema(IEnumerable<AttributeInfo> attributeInfos, string entityTypeName, StreamWriter xmlWriter)
        {
            var schemaElementsSection = GenerateXmlSchemaElementsSection(attributeInfos);
            // Throws InvalidOperationException if no attribute is marked as primary key; with
            // several, the first one names the id element.
            var idElementValue = attributeInfos.First(a => a.IsPrimaryKey).Name;
            xmlWriter.Write(string.Format(XmlFormatTemplates.Schema, entityTypeName, schemaElementsSection, idElementValue));
        }

        private static string GenerateXmlSchemaElementsSection(IEnumerable<AttributeInfo> attributeInfos)
        {
            var attributesXmlSchemaBuilder = new StringBuilder();
            attributeInfos.ToList().ForEach(a => attributesXmlSchemaBuilder.AppendLine(ToXmlSchemaElement(a)));
            return attributesXmlSchemaBuilder.ToString();
        }

        private static string ToXmlSchemaElement(AttributeInfo attributeInfo)
        {
            // XML Schema type names are case-sensitive, so the lowercased datatype is used except
            // for "datetime", which becomes "dateTime".
            var type = attributeInfo.Datatype.ToLower();
            if (type == "datetime")
            {
                type = "dateTime";
            }
            return string.Format(XmlFormatTemplates.SchemaElement, attributeInfo.Name, type);
        }

        private static string ToXmlElement(AttributeValue attributeValue, SerializationOptions options)
        {
            var serializationUtils = new SerializationUtils();
            var value = serializationUtils.EscapeSpecialCharacters(serializationUtils.GetValue(attributeValue, options));

            // Lowercasing after escaping turns e.g. "True" into "true", the form an XML Schema
            // boolean accepts.
            if (attributeValue.AttributeInfo.Datatype.ToLower() == "boolean")
            {
                value = value.ToLower();
            }

            return string.Format(XmlFormatTemplates.EntityAttribute, attributeValue.AttributeInfo.Name, value);
        }
    }
}
