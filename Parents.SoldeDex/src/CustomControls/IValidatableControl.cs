using Parents.SoldeDex.Managers;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// An input control that a ValidationManager checks.
    /// </summary>
    public interface IValidatableControl
    {
        bool Validate(ValidationManager validationManager);

        void SetValid();
    }
}
