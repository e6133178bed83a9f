namespace ELMETOR.Core.Data.Local.Xml.Seralization
{
    /// <summary>
    /// Pieces of the XML data file: an EntityData root holding an inline XSD of the rows, then one
    /// element per row with one child per column.
    /// </summary>
    public static class XmlFormatTemplates
    {
        public const string Header = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<EntityData>\n";

        /// <summary>
        /// {0} entity type, {1} the column elements, {2} the key column.
        /// </summary>
        public const string Schema =
@"  <xs:schema id=""EntityData"" xmlns:xs=""http://www.w3.org/2001/XMLSchema"">
    <xs:element name=""EntityData"">
      <xs:complexType>
        <xs:choice minOccurs=""0"" maxOccurs=""unbounded"">
          <xs:element name=""{0}"">
            <xs:complexType>
              <xs:sequence>
{1}              </xs:sequence>
            </xs:complexType>
          </xs:element>
        </xs:choice>
      </xs:complexType>
      <xs:key name=""PrimaryKey"">
        <xs:selector xpath="".//{0}"" />
        <xs:field xpath=""{2}"" />
      </xs:key>
    </xs:element>
  </xs:schema>
";

        public const string SchemaElement = "                <xs:element name=\"{0}\" type=\"xs:{1}\" minOccurs=\"0\" />";

        public const string Entity = "  <{0}>\n{1}  </{0}>\n";

        public const string EntityAttribute = "    <{0}>{1}</{0}>\n";

        public const string Trailer = "</EntityData>\n";
    }
}
