/*
 * When Placeholder changes, copies it to the placeholder of the Entry named "ExtendedEntry" and
 * the title of the Picker named "Picker". Both are looked up by name in the base layout, which
 * must hold them under those names.
 */
using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// A DropdownFromEmployees whose placeholder stands in its entry and titles its picker.
    /// </summary>
    public class PlaceholderDropdownFromEmployees : DropdownFromEmployees
    {
        /// <summary>
        /// There is no default value, so nothing is copied until Placeholder is first set.
        /// </summary>
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(PlaceholderDropdownFromEmployees),
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var dropdown = (PlaceholderDropdownFromEmployees)bindable;
                    dropdown.FindByName<Entry>("ExtendedEntry").Placeholder = (string)newValue;
                    dropdown.FindByName<Picker>("Picker").Title = (string)newValue;
                });

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }
    }
}
