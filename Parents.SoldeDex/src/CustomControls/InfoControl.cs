/*
 * Lays out a horizontal row of two labels bound to the control's own TextLeft and TextRight, so
 * setting either property updates its label.
 */
using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// One row of a profile: the field's name on the left, its value on the right.
    /// </summary>
    public class InfoControl : ContentView
    {
        public static readonly BindableProperty TextLeftProperty =
            BindableProperty.Create(nameof(TextLeft), typeof(string), typeof(InfoControl));

        public static readonly BindableProperty TextRightProperty =
            BindableProperty.Create(nameof(TextRight), typeof(string), typeof(InfoControl));

        public InfoControl()
        {
            // StartAndExpand lets the left label take the spare width, which pushes the right
            // label, set to End, against the row's far edge.
            var left = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
            // The bindings use the control as source, so the labels ignore the inherited
            // BindingContext and follow only these two properties.
            left.SetBinding(Label.TextProperty, new Binding(nameof(TextLeft), source: this));
            var right = new Label { HorizontalOptions = LayoutOptions.End };
            right.SetBinding(Label.TextProperty, new Binding(nameof(TextRight), source: this));
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { left, right } };
        }

        public string TextLeft
        {
            get => (string)GetValue(TextLeftProperty);
            set => SetValue(TextLeftProperty, value);
        }

        public string TextRight
        {
            get => (string)GetValue(TextRightProperty);
            set => SetValue(TextRightProperty, value);
        }
    }
}
