/*
 * Holds loaded entities together with the file name, format and entity type they came from, and
 * merges geocoding output back into them. GeocodingNeeded and GetNotReadyEntities decide, per
 * GeocodingMode, which entities need geocoding. UpdateGeocoding and UpdateReverseGeocoding copy
 * fixed attribute sets from returned entities onto the held ones, matched by primary key value.
 * The merge overwrites the held AttributeValue objects in place.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ELMETOR.Core.Data.Local;
using ELMETOR.Core.Model.Services.Geocoding;
using ELMETOR.Core.Model.Validation;

namespace ELMETOR.Core.Model.Data
{
  public class ElmetorData
  {
    public EntityValue[] Entities { get; private set; }
    public DataFormat OriginalFormat { get; private set; }
    public string OriginalFilename { get; private set; }
    public string EntityTypeName { get; private set; }

    public ElmetorData(EntityValue[] entities, string orignialFilename, DataFormat orignialFormat, string entityTypeName )
    {
      EntityTypeName = entityTypeName;
      Entities = entities;
      OriginalFilename = orignialFilename;
      OriginalFormat = orignialFormat;
    }

    /// <summary>
    /// Only the presence of Latitude and Longitude columns is checked, not their values. An empty
    /// Entities array gives Success with an empty message, and messages from several failing
    /// entities are appended with no separator.
    /// </summary>
    public ValidationResult Validate()
    {
      var validationStatus = ValidationStatus.Success;
      var messages = new StringBuilder();
      foreach (var entity in Entities)
      {
        if (!entity.HasObligatoryColumns())
        {
          validationStatus = ValidationStatus.Failure;
          messages.Append("Entity " + entity.PrimaryKeyValue + " does not have obligatry columns: Latitude, Longitude.");
        }
      }
      return new ValidationResult(validationStatus, messages.ToString());
    }

    public void UpdateReverseGeocoding(EntityValue[] source)
    {
      string[] attributeNames = new[]
                                {
                                  "AddressLine",
                                  "AdminDistrict",
                                  "CountryRegion",
                                  "District",
                                  "FormattedAddress",
                                  "Locality",
                                  "PostalCode",
                                  "PostalTown",
                                  "DisplayName",
                                  "EntityType"
                                };
      UpdateProperties(source, attributeNames);
    }

    public void UpdateGeocoding(EntityValue[] source)
    {
      string[] attributeNames = new[]
                                {
                                  "Latitude",
                                  "Longitude"
                                };
      UpdateProperties(source, attributeNames);
    }

    public EntityValue[] GetNotReadyEntities(GeocodingMode geocodingMode)
    {
      switch (geocodingMode)
      {
        // Only Empty mode filters, returning entities whose Latitude or Longitude is missing or
        // empty; every other mode falls through to an empty array.
        case GeocodingMode.Empty:
          return Entities.Where(e => !e.HasValidCoordinates()).ToArray();
      }

      return new EntityValue[0];
    }

    public bool GeocodingNeeded(GeocodingMode geocodingMode)
    {
      switch (geocodingMode)
      {
        case GeocodingMode.Empty:
          return Entities.Any(e => !e.HasValidCoordinates());
      }

      // Modes other than Empty always report that geocoding is needed.
      return true;
    }

    private void UpdateProperties(IEnumerable<EntityValue> source, string[] propertyNames)
    {
      // ToDictionary throws if two entities share a primary key value, so keys must be unique in
      // both arrays.
      var targets = Entities.ToDictionary(e => e.PrimaryKeyValue, e => e);
      var srcs = source.ToDictionary(e => e.PrimaryKeyValue, e => e);
      foreach (var key in srcs.Keys)
      {
        // Source entities whose key is not among the held entities are ignored. Held entities
        // without a source match keep their values.
        if (targets.ContainsKey(key))
        {
          var src = srcs[key];
          var target = targets[key];
          foreach (var name in propertyNames)
          {
            target.UpdateAttributeFromOtherEntity(src, name);
          }
        }
      }
    }
  }
}
