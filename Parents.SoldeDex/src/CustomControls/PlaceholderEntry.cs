/*
 * Wraps an Entry bound to this control's Placeholder, Text, MaxLength, IsPassword and Keyboard,
 * with a red error label beneath it. Validate picks one validator from the ValidationManager by
 * the password flag and keyboard, runs it on Text, and shows its Error or hides the label;
 * SetValid only hides it. Setting ValidationManager hands the control to
 * ValidationManager.OnControlBound.
 */
using Parents.SoldeDex.Managers;
using SelviLia.Framework.Mobile.Utils.Validations;
using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// An entry with its placeholder and, under it, the error of the validator its keyboard or
    /// password flag calls for (e-mail, phone, password, else "not empty").
    /// </summary>
    public class PlaceholderEntry : ContentView, IValidatableControl
    {
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(PlaceholderEntry));

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(PlaceholderEntry), defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// int.MaxValue leaves the entry with no practical length limit until a smaller value is
        /// bound.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty =
            BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(PlaceholderEntry), int.MaxValue);

        public static readonly BindableProperty IsPasswordProperty =
            BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(PlaceholderEntry), false);

        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(PlaceholderEntry), Keyboard.Default);

        /// <summary>
        /// True by default, so an empty Text goes to the validator unless this is turned off.
        /// </summary>
        public static readonly BindableProperty IsRequaredProperty =
            BindableProperty.Create(nameof(IsRequared), typeof(bool), typeof(PlaceholderEntry), true);

        /// <summary>
        /// False skips validation outright: Validate returns true and hides any shown error.
        /// </summary>
        public static readonly BindableProperty NeedValidateProperty =
            BindableProperty.Create(nameof(NeedValidate), typeof(bool), typeof(PlaceholderEntry), true);

        public static readonly BindableProperty UsePhoneMaskProperty =
            BindableProperty.Create(nameof(UsePhoneMask), typeof(bool), typeof(PlaceholderEntry), false);

        public static readonly BindableProperty ValidationManagerProperty =
            BindableProperty.Create(nameof(ValidationManager), typeof(ValidationManager), typeof(PlaceholderEntry), propertyChanged: ValidationManager.OnControlBound);

        private readonly Label _errorLabel;

        public PlaceholderEntry()
        {
            var entry = new Entry();
            entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));
            // The binding is two-way, so typed text reaches the outer Text binding and outside
            // changes show in the entry.
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            entry.SetBinding(InputView.MaxLengthProperty, new Binding(nameof(MaxLength), source: this));
            entry.SetBinding(Entry.IsPasswordProperty, new Binding(nameof(IsPassword), source: this));
            entry.SetBinding(InputView.KeyboardProperty, new Binding(nameof(Keyboard), source: this));

            // Hidden until a failed Validate; the stack's spacing of 2 places the 12-point red
            // text just under the entry.
            _errorLabel = new Label { IsVisible = false, FontSize = 12, TextColor = Color.Red };

            Content = new StackLayout { Spacing = 2, Children = { entry, _errorLabel } };
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        public bool IsPassword
        {
            get => (bool)GetValue(IsPasswordProperty);
            set => SetValue(IsPasswordProperty, value);
        }

        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }

        public bool IsRequared
        {
            get => (bool)GetValue(IsRequaredProperty);
            set => SetValue(IsRequaredProperty, value);
        }

        public bool NeedValidate
        {
            get => (bool)GetValue(NeedValidateProperty);
            set => SetValue(NeedValidateProperty, value);
        }

        public bool UsePhoneMask
        {
            get => (bool)GetValue(UsePhoneMaskProperty);
            set => SetValue(UsePhoneMaskProperty, value);
        }

        public ValidationManager ValidationManager
        {
            get => (ValidationManager)GetValue(ValidationManagerProperty);
            set => SetValue(ValidationManagerProperty, value);
        }

        /// <summary>
        /// An optional field may stay empty; anything typed must pass the field's validator.
        /// </summary>
        public bool Validate(ValidationManager validationManager)
        {
            // && binds tighter than ||, so this reads as !NeedValidate || (!IsRequared && empty).
            // For example, an optional e-mail field left empty passes without running
            // EmailValidator, but with "abc" typed it goes to EmailValidator.
            if (!NeedValidate || !IsRequared && string.IsNullOrEmpty(Text))
            {
                SetValid();
                return true;
            }

            // For a required field an empty Text still reaches the chosen validator, so that
            // validator's own rule decides whether empty fails.
            var validator = GetValidator(validationManager);
            var isValid = validator.Validate(Text);
            _errorLabel.Text = isValid ? null : validator.Error;
            _errorLabel.IsVisible = !isValid;
            return isValid;
        }

        /// <summary>
        /// Hides the label without clearing its text; Validate sets new text before showing it
        /// again.
        /// </summary>
        public void SetValid()
        {
            _errorLabel.IsVisible = false;
        }

        /// <summary>
        /// The checks run in order and the first match wins. IsPassword beats the keyboard, so a
        /// password field with an e-mail keyboard gets PasswordSimpleValidator. A Telephone
        /// keyboard gets PhoneValidator, and any other keyboard, Keyboard.Default included, falls
        /// back to EmptyStringValidator.
        /// </summary>
        private IValidator GetValidator(ValidationManager validationManager)
        {
            if (IsPassword)
            {
                return validationManager.PasswordSimpleValidator;
            }
            if (Keyboard == Keyboard.Email)
            {
                return validationManager.EmailValidator;
            }
            if (Keyboard == Keyboard.Telephone)
            {
                return validationManager.PhoneValidator;
            }
            return validationManager.EmptyStringValidator;
        }
    }
}
