/*
 * Wraps a Dropdown with an error label under it and forwards Placeholder, Items and Text to it
 * through bindings sourced on this control. Text is two-way in both layers, so a pick reaches the
 * outer binding. IsDatePicker and DataPickerMaximumDate both run LimitDate, which switches the
 * inner Dropdown's mode and then caps the date picker. Validate, given a ValidationManager, shows
 * or hides the error, and SetValid only hides it. Binding ValidationManager hands the control to
 * ValidationManager.OnControlBound.
 */
using System;
using System.Collections;
using Parents.SoldeDex.Managers;
using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// A dropdown (or date picker) titled by its placeholder, with the "not empty" error under it
    /// while a required choice is missing.
    /// </summary>
    public class PlaceholderDropdown : ContentView, IValidatableControl
    {
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(PlaceholderDropdown));

        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items), typeof(IList), typeof(PlaceholderDropdown));

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(PlaceholderDropdown), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty IsDatePickerProperty =
            BindableProperty.Create(nameof(IsDatePicker), typeof(bool), typeof(PlaceholderDropdown), false,
                propertyChanged: (bindable, oldValue, newValue) => ((PlaceholderDropdown)bindable).LimitDate());

        public static readonly BindableProperty DataPickerMaximumDateProperty =
            BindableProperty.Create(nameof(DataPickerMaximumDate), typeof(DateTime), typeof(PlaceholderDropdown), DateTime.MaxValue,
                propertyChanged: (bindable, oldValue, newValue) => ((PlaceholderDropdown)bindable).LimitDate());

        /// <summary>
        /// Defaults to true, so a choice is required unless this is turned off.
        /// </summary>
        public static readonly BindableProperty IsRequaredProperty =
            BindableProperty.Create(nameof(IsRequared), typeof(bool), typeof(PlaceholderDropdown), true);

        public static readonly BindableProperty ValidationManagerProperty =
            BindableProperty.Create(nameof(ValidationManager), typeof(ValidationManager), typeof(PlaceholderDropdown), propertyChanged: ValidationManager.OnControlBound);

        private readonly Dropdown _dropdown;
        private readonly Label _errorLabel;

        public PlaceholderDropdown()
        {
            // Right after construction the Dropdown's Content is its list Picker, so the casts
            // below hold. The title binding and the Unfocused handler stay on that picker and do
            // not reach the date picker.
            _dropdown = new Dropdown();
            // The picker shows the placeholder as its title.
            ((Picker)_dropdown.Content).SetBinding(Picker.TitleProperty, new Binding(nameof(Placeholder), source: this));
            _dropdown.SetBinding(Dropdown.ItemsProperty, new Binding(nameof(Items), source: this));
            _dropdown.SetBinding(Dropdown.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            // The picker loses focus when its list closes.
            ((Picker)_dropdown.Content).Unfocused += (sender, e) => PickerClosed?.Invoke(this, e);

            // Hidden until Validate fails; its red text then holds the validator's error.
            _errorLabel = new Label { IsVisible = false, FontSize = 12, TextColor = Color.Red };

            Content = new StackLayout { Spacing = 2, Children = { _dropdown, _errorLabel } };
        }

        public event EventHandler<FocusEventArgs> PickerClosed;

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public IList Items
        {
            get => (IList)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool IsDatePicker
        {
            get => (bool)GetValue(IsDatePickerProperty);
            set => SetValue(IsDatePickerProperty, value);
        }

        public DateTime DataPickerMaximumDate
        {
            get => (DateTime)GetValue(DataPickerMaximumDateProperty);
            set => SetValue(DataPickerMaximumDateProperty, value);
        }

        public bool IsRequared
        {
            get => (bool)GetValue(IsRequaredProperty);
            set => SetValue(IsRequaredProperty, value);
        }

        public ValidationManager ValidationManager
        {
            get => (ValidationManager)GetValue(ValidationManagerProperty);
            set => SetValue(ValidationManagerProperty, value);
        }

        public bool Validate(ValidationManager validationManager)
        {
            // Not required means valid whatever Text holds; otherwise EmptyStringValidator
            // decides, and its Error text fills the label.
            var isValid = !IsRequared || validationManager.EmptyStringValidator.Validate(Text);
            _errorLabel.Text = isValid ? null : validationManager.EmptyStringValidator.Error;
            _errorLabel.IsVisible = !isValid;
            return isValid;
        }

        public void SetValid()
        {
            // Hides the error but leaves its text; the next failing Validate replaces that text
            // before showing the label.
            _errorLabel.IsVisible = false;
        }

        private void LimitDate()
        {
            // The mode is passed on first, so that when switching to dates the DatePicker is
            // already Content when the cap is applied.
            _dropdown.IsDatePicker = IsDatePicker;
            // In list mode the cap is not set; it is applied when IsDatePicker later turns true,
            // which is why both properties run this method.
            if (_dropdown.Content is DatePicker datePicker)
            {
                datePicker.MaximumDate = DataPickerMaximumDate;
            }
        }
    }
}
