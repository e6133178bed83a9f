using System.Linq;

namespace ELMETOR.Core.Model
{
  /// <summary>
  /// One row of data: its attribute values, each carrying the description of its column.
  /// </summary>
  public class EntityValue
  {
    /// <summary>
    /// Throws InvalidOperationException when no attribute is marked as primary key; if several are
    /// marked, the first one wins.
    /// </summary>
    public string PrimaryKeyValue
    {
      get
      {
        return AttributeValues.First(av => av.AttributeInfo.IsPrimaryKey).Value;
      }
    }

    /// <summary>
    /// Built anew on each call, in the same order as AttributeValues.
    /// </summary>
    public AttributeInfo[] AttributeInfos
    {
      get
      {
        return AttributeValues.Select(av => av.AttributeInfo).ToArray();
      }
    } 
    
    public AttributeValue[] AttributeValues { get; private set; }

    public EntityValue(AttributeValue[] attributeValues)
    {
      AttributeValues = attributeValues;
    }

    // returns the attribute value or an empty string in case the attribute is not found.
    public string GetAttributeValue(string name)
    {
      if (AttributeValues.Any(av => av.AttributeInfo.Name == name))
      {
        return AttributeValues.First(av => av.AttributeInfo.Name == name).Value;
      }
      return string.Empty;
    }

    // takes from the other entity value in parameter the value that corresponds to the attribute name
    // and sets that value in this object.  If the attribute is not found, no change is made.
    // attribute names are case-sensitive.
    public void UpdateAttributeFromOtherEntity(EntityValue otherEntity, string attributeName)
    {
      var otherAttribute = otherEntity.AttributeValues.FirstOrDefault(a => a.AttributeInfo.Name == attributeName);
      var myAttribute = AttributeValues.FirstOrDefault(a=>a.AttributeInfo.Name == attributeName);

      if (myAttribute != null && otherAttribute != null)
      {
        myAttribute.Value = otherAttribute.Value;
      }
    }

    /// <summary>
    /// Same value as PrimaryKeyValue, and throws in the same way when there is no key.
    /// </summary>
    public override string ToString()
    {
      return AttributeValues.First(a => a.AttributeInfo.IsPrimaryKey).Value;
    }

    /// <summary>
    /// A missing column yields an empty string, so it counts as invalid too. The text is not parsed
    /// as a number.
    /// </summary>
    public bool HasValidCoordinates()
    {
      var latitude = GetAttributeValue("Latitude");
      var longitude = GetAttributeValue("Longitude");
      return (!string.IsNullOrEmpty(latitude) && !string.IsNullOrEmpty(longitude));
    }

    /// <summary>
    /// Names are compared case-sensitively here, so a column called "latitude" does not count.
    /// </summary>
    public bool HasObligatoryColumns()
    {
      return AttributeInfos.Any(ai => ai.Name == "Latitude") && AttributeInfos.Any(ai => ai.Name == "Longitude");
    }
  }
}
