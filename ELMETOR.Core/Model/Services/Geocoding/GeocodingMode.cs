/*
 * Lists the geocoding modes; GeocodeJobSerializer stores them by name.
 */
namespace ELMETOR.Core.Model.Services.Geocoding
{
    public enum GeocodingMode
    {
        All = 0,
        Empty = 1,
        Reverse = 2
    }
}
