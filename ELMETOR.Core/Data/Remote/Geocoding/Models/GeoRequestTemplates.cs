namespace ELMETOR.Core.Data.Remote.Geocoding.Models
{
    /// <summary>
    /// Pieces of the geocode dataflow input: a GeocodeFeed with one GeocodeEntity per entity, each
    /// holding a forward request by address or a reverse request by point.
    /// </summary>
    public static class GeoRequestTemplates
    {
        public const string Header = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<GeocodeFeed xmlns=\"http://schemas.microsoft.com/search/local/2010/5/geocode\" Version=\"2.0\">\n";

        /// <summary>
        /// {0} key, {1} AddressLine, {2} AdminDistrict, {3} Locality, {4} CountryRegion, {5} PostalCode.
        /// </summary>
        public const string GeoRequestEntry =
            "  <GeocodeEntity Id=\"{0}\">\n    <GeocodeRequest Culture=\"en-US\">\n" +
            "      <Address AddressLine=\"{1}\" AdminDistrict=\"{2}\" Locality=\"{3}\" CountryRegion=\"{4}\" PostalCode=\"{5}\" />\n" +
            "    </GeocodeRequest>\n  </GeocodeEntity>\n";

        /// <summary>
        /// {0} key, {1} Longitude, {2} Latitude.
        /// </summary>
        public const string ReverseGeoRequestEntry =
            "  <GeocodeEntity Id=\"{0}\">\n    <ReverseGeocodeRequest Culture=\"en-US\">\n" +
            "      <Location Longitude=\"{1}\" Latitude=\"{2}\" />\n" +
            "    </ReverseGeocodeRequest>\n  </GeocodeEntity>\n";

        public const string Trailer = "</GeocodeFeed>\n";
    }
}
