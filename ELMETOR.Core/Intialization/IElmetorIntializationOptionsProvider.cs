/*
 * Supplies a mutex name as an initialization option.
 */
namespace ELMETOR.Core.Intialization
{
    public interface IElmetorIntializationOptionsProvider
    {
        string MutexName { get; }
    }
}
