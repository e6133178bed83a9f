/*
 * Writes entities to an XML request file for geocoding or reverse geocoding and returns the file's
 * path. Each public method asks FilenameProvider for a new name with its own prefix. Serialize
 * then opens that file and runs the chosen writer delegate. The delegate writes the header
 * template, one formatted entry per entity, and then the trailer. Attribute values are XML-escaped
 * through SerializationUtils before formatting, but the key is not.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ELMETOR.Core.Data.Local;
using ELMETOR.Core.Data.Remote.Geocoding.Models;
using ELMETOR.Core.Data.TemporaryFiles;
using ELMETOR.Core.Infrastructure.Configuration;
using ELMETOR.Core.Model.Data;

namespace ELMETOR.Core.Data.Remote.Geocoding.Serialization
{
  // Serialize the entities passed in to a .xml request file 
  // and return the filename of that .xml file
  public class GeoSerializer
  {
    private readonly FilenameProvider filenameProvider;
    private readonly SerializationUtils utils = new SerializationUtils();

    public GeoSerializer(FilenameProvider filenameProvider)
    {
      this.filenameProvider = filenameProvider;
    }

    public string SerializeToGeoRequest(EntityValue[] entities)
    {
      var fileName = filenameProvider.New("geocoding");
      Serialize(fileName, entities, GeoRequestSerializer);
      return fileName;
    }

    public string SerializeToReverseGeoRequest(EntityValue[] entities)
    {
      var fileName = filenameProvider.New("reversegeo");
      Serialize(fileName, entities, ReverseGeoRequestSerializer);
      return fileName;
    }

    /// <summary>
    /// FileMode.Create overwrites an existing file. The using block closes the writer, and so
    /// flushes the file, even when the delegate throws.
    /// </summary>
    private static void Serialize(string filename, EntityValue[] values, System.Action<EntityValue[], StreamWriter> serializer)
    {
      using (var writer = new StreamWriter(new FileStream(filename, FileMode.Create)))
      {
        serializer(values, writer);
      }
    }
    
    private void GeoRequestSerializer(EntityValue[] entities, StreamWriter xmlWriter)
    {
      xmlWriter.Write(GeoRequestTemplates.Header);
      GenerateGeocodingFeeds(entities, xmlWriter);
      xmlWriter.Write(GeoRequestTemplates.Trailer);
    }

    /// <summary>
    /// An attribute the entity lacks becomes an empty string, because GetAttributeValue returns
    /// empty on a miss. PrimaryKeyValue throws InvalidOperationException for an entity with no
    /// primary key attribute, which stops the file partway through.
    /// </summary>
    private void GenerateGeocodingFeeds(EntityValue[] entities, StreamWriter xmlWriter)
    {
      foreach (var entity in entities)
      {
        var key = entity.PrimaryKeyValue;
        var addressLine = utils.EscapeSpecialCharacters(entity.GetAttributeValue("AddressLine"));
        var adminDistrict = utils.EscapeSpecialCharacters(entity.GetAttributeValue("AdminDistrict"));
        var locality = utils.EscapeSpecialCharacters(entity.GetAttributeValue("Locality"));
        var countryRegion = utils.EscapeSpecialCharacters(entity.GetAttributeValue("CountryRegion"));
        var postalCode = utils.EscapeSpecialCharacters(entity.GetAttributeValue("PostalCode"));

        // The arguments fill placeholders {0} to {5` in this order: key, address line, admin
        // district, locality, country region and postal code. The template must use the same
        // order.
        var feed = string.Format(GeoRequestTemplates.GeoRequestEntry, key, addressLine, adminDistrict, locality, countryRegion, postalCode);
        xmlWriter.Write(feed);
      }
    }
    
    private void ReverseGeoRequestSerializer(EntityValue[] entities, StreamWriter xmlWriter)
    {
      xmlWriter.Write(GeoRequestTemplates.Header);
      GenerateReverseGeocodingFeeds(entities, xmlWriter);
      xmlWriter.Write(GeoRequestTemplates.Trailer);
    }

    private void GenerateReverseGeocodingFeeds(EntityValue[] entities, StreamWriter xmlWriter)
    {
      foreach (var entity in entities)
      {
        // This is the same lookup PrimaryKeyValue performs, written inline. It throws if no
        // attribute is marked as the primary key.
        var key = entity.AttributeValues.First(av => av.AttributeInfo.IsPrimaryKey).Value;
        var longitude = utils.EscapeSpecialCharacters(entity.GetAttributeValue("Longitude"));
        var latitude = utils.EscapeSpecialCharacters(entity.GetAttributeValue("Latitude"));
        // Longitude fills {1} and latitude fills {2}.
        var feed = string.Format(GeoRequestTemplates.ReverseGeoRequestEntry, key, longitude, latitude);
        xmlWriter.Write(feed);
      }
    }
  }
}
