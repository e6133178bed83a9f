/*
 * Immutable description of one column. EntityValue matches Name case-sensitively and finds the key
 * by IsPrimaryKey.
 */
namespace ELMETOR.Core.Model
{
  public class AttributeInfo
  {
    public string Name { get; private set; }
    public string Datatype { get; private set; }
    public bool IsPrimaryKey { get; private set; }

    public AttributeInfo(string name, string datatype, bool isPrimaryKey)
    {
      Name = name;
      Datatype = datatype;
      IsPrimaryKey = isPrimaryKey;
    }
  }
}
