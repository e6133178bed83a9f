/*
 * Immutable description of one attribute: its name, datatype text and primary-key flag, all fixed
 * by the constructor because the setters are private.
 */
namespace ELMETOR.Core.Model.Data
{
    public class AttributeInfo
    {
        public string Name { get; private set; }
        public string Datatype { get; private set; }
        public bool IsPrimaryKey { get; private set; }

        public AttributeInfo( string name, string datatype, bool isPrimaryKey )
        {
            Name = name;
            Datatype = datatype;
            IsPrimaryKey = isPrimaryKey;
        }
    }
}
