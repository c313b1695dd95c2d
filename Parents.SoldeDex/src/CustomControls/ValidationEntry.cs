/*
 * Validates its own Text with the password or the empty-string validator from the given
 * ValidationManager. On failure it stashes the real placeholder and shows the error there in red;
 * SetValid puts the stashed placeholder back. TextRightPadding sets the entry's right margin.
 */
using Parents.SoldeDex.Managers;
using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// An entry that keeps room on its right for a button laid over it; when bound to a
    /// ValidationManager an invalid value shows the validator's error as its placeholder.
    /// </summary>
    public class ValidationEntry : Entry, IValidatableControl
    {
        public static readonly BindableProperty TextRightPaddingProperty =
            BindableProperty.Create(nameof(TextRightPadding), typeof(double), typeof(ValidationEntry), 0d,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var entry = (ValidationEntry)bindable;
                    // Only the right margin changes; for example, 40 gives Margin (Left, Top, 40,
                    // Bottom), which leaves room for an overlaid button.
                    entry.Margin = new Thickness(entry.Margin.Left, entry.Margin.Top, (double)newValue, entry.Margin.Bottom);
                });

        public static readonly BindableProperty ValidationManagerProperty =
            BindableProperty.Create(nameof(ValidationManager), typeof(ValidationManager), typeof(ValidationEntry), propertyChanged: ValidationManager.OnControlBound);

        /// <summary>
        /// Null while no error is shown; otherwise holds the placeholder from before the first
        /// failure.
        /// </summary>
        private string _placeholder;

        public double TextRightPadding
        {
            get => (double)GetValue(TextRightPaddingProperty);
            set => SetValue(TextRightPaddingProperty, value);
        }

        public ValidationManager ValidationManager
        {
            get => (ValidationManager)GetValue(ValidationManagerProperty);
            set => SetValue(ValidationManagerProperty, value);
        }

        public bool Validate(ValidationManager validationManager)
        {
            var validator = IsPassword ? validationManager.PasswordSimpleValidator : validationManager.EmptyStringValidator;
            if (validator.Validate(Text))
            {
                SetValid();
                return true;
            }

            // ?? keeps the first saved placeholder across repeated failures, so the error text is
            // never stashed as the real placeholder.
            _placeholder = _placeholder ?? Placeholder;
            Placeholder = validator.Error;
            PlaceholderColor = Color.Red;
            return false;
        }

        public void SetValid()
        {
            // When no failure has stashed a placeholder, there is nothing to restore and the
            // current one stays.
            if (_placeholder == null)
            {
                return;
            }
            Placeholder = _placeholder;
            PlaceholderColor = Color.Default;
            _placeholder = null;
        }
    }
}
