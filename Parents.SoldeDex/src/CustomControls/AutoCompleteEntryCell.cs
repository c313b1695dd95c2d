/*
 * Shows the bindable Text in one label that is bound to the cell itself, so setting or binding
 * Text updates what the row displays.
 */
using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// One suggestion row of an AutoCompleteEntry.
    /// </summary>
    public class AutoCompleteEntryCell : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(AutoCompleteEntryCell));

        public AutoCompleteEntryCell()
        {
            var label = new Label();
            // The cell is the source, so the label ignores whatever BindingContext the row
            // inherits.
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            Content = label;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}
