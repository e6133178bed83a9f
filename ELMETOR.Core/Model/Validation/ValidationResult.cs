
/*
 * Immutable pairing of a validation status and its description, both set at construction.
 */
namespace ELMETOR.Core.Model.Validation
{
  public class ValidationResult
  {
    public ValidationStatus Status { get; private set; }
    public string Description { get; private set; }

    public ValidationResult(ValidationStatus status, string description)
    {
      Status = status;
      Description = description;
    }
  }
}
