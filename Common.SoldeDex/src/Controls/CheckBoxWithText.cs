/*
 * The constructor builds a CheckBox and a Label and binds both to this control's own bindable
 * properties, so IsChecked and Text are the one state that both children follow. IsChecked binds
 * TwoWay by default, so an outside view model binding receives the user's toggles.
 */
using Xamarin.Forms;

namespace Common.SoldeDex.Controls
{
    /// <summary>
    /// A check box with its text beside it; tapping the text toggles the box too.
    /// </summary>
    public class CheckBoxWithText : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
            nameof(IsChecked), typeof(bool), typeof(CheckBoxWithText), false, BindingMode.TwoWay);

        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(CheckBoxWithText), null);

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public CheckBoxWithText()
        {
            var checkBox = new CheckBox { VerticalOptions = LayoutOptions.Center };
            // TwoWay carries a tap on the box back into IsChecked, and from there out to any outer
            // binding.
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(IsChecked), BindingMode.TwoWay, source: this));

            var label = new Label { VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            // The tap writes IsChecked rather than the box itself, and the binding then moves the
            // box.
            label.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsChecked = !IsChecked) });

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Children = { checkBox, label }
            };
        }
    }
}
