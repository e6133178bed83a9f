using System.Linq;
using System.Xml.Linq;
using ELMETOR.Core.Model.Data;

namespace ELMETOR.Core.Data.Local.Xml.Parsing
{
    /// <summary>
    /// Reads the columns from an inline schema: every typed xs:element is one column, and the
    /// xs:key field names the primary key.
    /// </summary>
    public class XmlAttributeParser
    {
        private const string Xs = "http://www.w3.org/2001/XMLSchema";

        public AttributeInfo[] FromXml(XElement schema)
        {
            var keyField = schema.Descendants(XName.Get("field", Xs)).Select(f => (string)f.Attribute("xpath")).FirstOrDefault();
            return schema.Descendants(XName.Get("element", Xs))
                .Where(e => e.Attribute("type") != null)
                .Select(e => new AttributeInfo(
                    (string)e.Attribute("name"),
                    e.Attribute("type").Value.Split(':').Last(),
                    (string)e.Attribute("name") == keyField))
                .ToArray();
        }
    }
}
