/*
 * Turns one CSV header cell such as "Name(Edm.String)" into an AttributeInfo: the text before '('
 * is the name, the type segment after its first '.' is the datatype, and any '@' in the type marks
 * the primary key.
 */
using ELMETOR.Core.Model.Data;

namespace ELMETOR.Core.Data.Local.Csv.Parsing
{
    public class CsvAttributeInfoParser
    {
        public AttributeInfo FromCsv(string value)
        {
            // The value must contain '(' or elements[1] throws; the last character of the second
            // part is cut off by length and not checked to be ')'.
            var elements = value.Split('(');
            var name = elements[0];
            var datatype = elements[1].Substring(0, elements[1].Length - 1);
            string concreteType;
            bool isPrimaryKey;
            if (!datatype.Contains("@"))
            {
                concreteType = datatype;
                isPrimaryKey = false;
            }
            else
            {
                concreteType = datatype.Split('@')[0];
                isPrimaryKey = true;
            }

            // The type must contain '.'; e.g. "Edm.Int64" gives "Int64", which ConvertDatatype
            // maps to "long".
            concreteType = concreteType.Split('.')[1];

            return new AttributeInfo(name, ConvertDatatype(concreteType), isPrimaryKey);
        }

        private static string ConvertDatatype(string datatype)
        {
            if (datatype.ToLower() == "int64")
            {
                return "long";
            }
            return datatype;
        }
    }
}
