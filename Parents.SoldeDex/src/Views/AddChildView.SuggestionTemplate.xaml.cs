/*
 * Builds the suggestion cell template: each item becomes an auto-complete cell bound to the item,
 * styled by a key looked up on the page, then the application.
 */
namespace Parents.SoldeDex.Views
{
    public partial class AddChildView : Xamarin.Forms.ContentPage, Interfaces.IAddChildPage, Interfaces.IRefreshablePage
{
    private Xamarin.Forms.DataTemplate CreateAutoCompleteEntryCellTemplate() {
            // The factory runs once per created cell, so the style lookup, and a missing-key
            // exception, happen then.
            return new Xamarin.Forms.DataTemplate(() => {
                    var autoCompleteEntryCell = new global::Parents.SoldeDex.CustomControls.AutoCompleteEntryCell();
                    autoCompleteEntryCell.Style = FindStyleResource("DefaultAutoCompleteEntryCellStyle");
                    // Binding "." sets Text to the item itself.
                    autoCompleteEntryCell.SetBinding(global::Parents.SoldeDex.CustomControls.AutoCompleteEntryCell.TextProperty, new Xamarin.Forms.Binding("."));
                    return autoCompleteEntryCell;
                });
        }

    private Xamarin.Forms.Style FindStyleResource(string key) {
            object value;
            // Page resources win over same-key application resources.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return (Xamarin.Forms.Style)value;
            if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
                return (Xamarin.Forms.Style)value;
            throw new Xamarin.Forms.Xaml.XamlParseException($"StaticResource not found for key {key}");
        }
    }
}
