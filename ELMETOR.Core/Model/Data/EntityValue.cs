/*
 * Wraps an array of AttributeValue objects and looks attributes up by name; the primary key is the
 * first attribute flagged IsPrimaryKey.
 */
using System.Linq;

namespace ELMETOR.Core.Model.Data
{
  public class EntityValue
  {
    /// <summary>
    /// First throws when no attribute is flagged as primary key, so keyed lookups require one.
    /// </summary>
    public string PrimaryKeyValue
    {
      get { return AttributeValues.First(av => av.AttributeInfo.IsPrimaryKey).Value; }
    }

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

    /// <summary>
    /// Returns the first matching attribute's value, or an empty string when no attribute has that
    /// name.
    /// </summary>
    public string GetAttributeValue(string name)
    {
      if (AttributeValues.Any(av => av.AttributeInfo.Name == name))
      {
        return AttributeValues.First(av => av.AttributeInfo.Name == name)
          .Value;
      }

      return string.Empty;
    }

    public void UpdateAttributeFromOtherEntity(EntityValue otherEntity, string attributeName)
    {
      // Only the first attribute of each name is used. The value is copied only when both entities
      // have the attribute; otherwise nothing changes.
      var src = otherEntity.AttributeValues.FirstOrDefault(a => a.AttributeInfo.Name == attributeName);
      var target = AttributeValues.FirstOrDefault(a => a.AttributeInfo.Name == attributeName);
      if (target != null && src != null)
      {
        target.Value = src.Value;
      }
    }

    public override string ToString()
    {
      return AttributeValues.First(a => a.AttributeInfo.IsPrimaryKey).Value;
    }

    public bool HasValidCoordinates()
    {
      var latitude = GetAttributeValue("Latitude");
      var longitude = GetAttributeValue("Longitude");
      // A coordinate counts as valid when it is merely non-empty; the text is not parsed as a
      // number.
      return !(string.IsNullOrEmpty(latitude) || string.IsNullOrEmpty(longitude));
    }

    public bool HasObligatoryColumns()
    {
      return AttributeInfos.Any(ai => ai.Name == "Latitude") && AttributeInfos.Any(ai => ai.Name == "Longitude");
    }
  }
}
