/*
 * Switches between a list Picker and a DatePicker by IsDatePicker and keeps both in step with the
 * two-way Text. A Text change runs ShowText, which selects the matching item or sets the parsed
 * date. A user's choice in either picker writes Text back, which reaches ShowText again but
 * carries the same value, so the loop stops there. Items feeds the list picker's ItemsSource
 * directly.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// A picker over Items whose chosen item is Text; as a date picker Text holds the date as
    /// dd-MM-yyyy.
    /// </summary>
    public class Dropdown : ContentView
    {
        /// <summary>
        /// Shared by the DatePicker's display, the text written on a pick and the exact parse in
        /// ShowText, so all three agree.
        /// </summary>
        private const string DateFormat = "dd-MM-yyyy";

        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items), typeof(IList), typeof(Dropdown),
                propertyChanged: (bindable, oldValue, newValue) => ((Dropdown)bindable)._picker.ItemsSource = (IList)newValue);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(Dropdown), defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((Dropdown)bindable).ShowText((string)newValue));

        public static readonly BindableProperty IsDatePickerProperty =
            BindableProperty.Create(nameof(IsDatePicker), typeof(bool), typeof(Dropdown), false,
                propertyChanged: (bindable, oldValue, newValue) => ((Dropdown)bindable).UpdateContent());

        private readonly Picker _picker;
        private readonly DatePicker _datePicker;

        public Dropdown()
        {
            _picker = new Picker();
            // Only a chosen item sets Text: a Text that is none of the items (shown as no choice)
            // is kept.
            _picker.SelectedIndexChanged += (sender, e) =>
            {
                if (_picker.SelectedItem != null)
                {
                    Text = _picker.SelectedItem.ToString();
                }
            };
            _datePicker = new DatePicker { Format = DateFormat };
            _datePicker.DateSelected += (sender, e) => Text = e.NewDate.ToString(DateFormat, CultureInfo.InvariantCulture);
            // IsDatePicker's change callback does not run for its default false, so this call
            // gives the control its first content, the list picker.
            UpdateContent();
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

        private void UpdateContent()
        {
            Content = IsDatePicker ? (View)_datePicker : _picker;
        }

        private void ShowText(string text)
        {
            if (IsDatePicker)
            {
                // Only text with a two-digit day, a two-digit month and a four-digit year parses;
                // anything else, null included, leaves the shown date as it was.
                if (DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                {
                    _datePicker.Date = date;
                }
                return;
            }
            // Null Items or a Text not among them gives -1, which clears the selection. Only Text
            // changes come here, so Items set afterwards do not reselect it.
            _picker.SelectedIndex = Items?.IndexOf(text) ?? -1;
        }
    }
}
