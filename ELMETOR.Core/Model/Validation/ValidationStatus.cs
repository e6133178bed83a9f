/*
 * Two-valued outcome of a validation: success or failure.
 */
namespace ELMETOR.Core.Model.Validation
{
    public enum ValidationStatus
    {
        Success, Failure
    }
}
