/*
 * Splits geocoded entities by whether each has non-empty Latitude and Longitude values;
 * AllEntitiesValid is true for an empty set.
 */
using System.Linq;
using ELMETOR.Core.Model.Data;

namespace ELMETOR.Core.Model.Services.Geocoding
{
  public class GeocodingResult
  {
    private readonly EntityValue[] results;

    public GeocodingResult(EntityValue[] results)
    {
      this.results = results;
    }

    public bool AllEntitiesValid()
    {
      return results.All(e => e.HasValidCoordinates());
    }

    public EntityValue[] GetSuccessfullyGeocodedEntities()
    {
      return results.Where(e => e.HasValidCoordinates()).ToArray();
    }

    public EntityValue[] GetFailedEntities()
    {
      return results.Where(e => !e.HasValidCoordinates()).ToArray();
    }
  }
}
