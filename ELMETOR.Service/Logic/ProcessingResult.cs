/*
 * Outcome of handling one file: Failure if parsing or dispatching its command threw.
 */
namespace ELMETOR.Service.Logic
{
    public enum ProcessingResult
    {
        Success,
        Failure
    }
}
