/*
 * Windows service error-control levels, matching the Win32 SERVICE_ERROR_* values.
 */
namespace ELMETOR.Service.Utils
{
    public enum ServiceError
    {
        Ignore = 0x00000000,
        Normal = 0x00000001,
        Severe = 0x00000002,
        Critical = 0x00000003
    }
}
