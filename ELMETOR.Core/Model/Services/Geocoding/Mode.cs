/*
 * Three request modes, which JobsSerializer stores and reads by name.
 */
namespace ELMETOR.Core.Model.Services.Geocoding
{
    public enum Mode
    {
        All,
        Empty,
        Reverse
    }
}
