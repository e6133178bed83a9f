using System.Linq;
using System.Xml.Linq;
using ELMETOR.Core.Model.Data;

namespace ELMETOR.Core.Data.Local.Xml.Parsing
{
    /// <summary>
    /// Maps one row element to an entity: each column takes the text of the child element of its
    /// name, and a missing child gives an empty value.
    /// </summary>
    public class XmlEntityParser
    {
        public EntityValue FromXml(AttributeInfo[] attributes, XElement row)
        {
            return new EntityValue(attributes
                .Select(a => new AttributeValue(a, (string)row.Element(XName.Get(a.Name)) ?? string.Empty))
                .ToArray());
        }
    }
}
