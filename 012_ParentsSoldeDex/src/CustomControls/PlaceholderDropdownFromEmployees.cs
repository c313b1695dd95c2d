using System.Collections;
using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// A picker over Items, titled with its placeholder, whose chosen item is SelectedItem; as a
    /// date picker SelectedItem holds the chosen date as text.
    /// </summary>
    public class PlaceholderDropdownFromEmployees : ContentView
    {
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(PlaceholderDropdownFromEmployees));

        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items), typeof(IList), typeof(PlaceholderDropdownFromEmployees));

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(PlaceholderDropdownFromEmployees), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty IsDatePickerProperty =
            BindableProperty.Create(nameof(IsDatePicker), typeof(bool), typeof(PlaceholderDropdownFromEmployees), false,
                propertyChanged: (bindable, oldValue, newValue) => ((PlaceholderDropdownFromEmployees)bindable).UpdateContent());

        public static readonly BindableProperty ItemDisplayBindingProperty =
            BindableProperty.Create(nameof(ItemDisplayBinding), typeof(string), typeof(PlaceholderDropdownFromEmployees),
                propertyChanged: (bindable, oldValue, newValue) => ((PlaceholderDropdownFromEmployees)bindable)._picker.ItemDisplayBinding = new Binding((string)newValue));

        private readonly Picker _picker;
        private readonly DatePicker _datePicker;

        public PlaceholderDropdownFromEmployees()
        {
            _picker = new Picker();
            _picker.SetBinding(Picker.TitleProperty, new Binding(nameof(Placeholder), source: this));
            _picker.SetBinding(Picker.ItemsSourceProperty, new Binding(nameof(Items), source: this));
            _picker.SetBinding(Picker.SelectedItemProperty, new Binding(nameof(SelectedItem), BindingMode.TwoWay, source: this));
            _datePicker = new DatePicker();
            _datePicker.DateSelected += (sender, e) => SelectedItem = e.NewDate.ToString();
            UpdateContent();
        }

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

        /// <summary>
        /// The path of the items' member that the picker shows.
        /// </summary>
        public string ItemDisplayBinding
        {
            get => (string)GetValue(ItemDisplayBindingProperty);
            set => SetValue(ItemDisplayBindingProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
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
    }
}
