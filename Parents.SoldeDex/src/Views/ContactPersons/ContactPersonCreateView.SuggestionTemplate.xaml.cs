/*
 * Builds the item template for an autocomplete list, where each item becomes an
 * AutoCompleteEntryCell showing the item itself. Its style is looked up by key in the page's
 * resources first, then the application's.
 */
using Parents.SoldeDex.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.ContactPersons
{
    public partial class ContactPersonCreateView : ContentPage
    {
        private global::FFImageLoading.Forms.CachedImage CircleImage;

        private DataTemplate CreateAutoCompleteEntryCellTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new AutoCompleteEntryCell
                {
                    Style = FindStyle("DefaultAutoCompleteEntryCellStyle")
                };
                // The "." path binds the cell text to the whole data item, not to one of its
                // properties.
                cell.SetBinding(AutoCompleteEntryCell.TextProperty, ".");
                return cell;
            });
        }

        private Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var local))
            {
                // If the key exists here but holds no Style, this returns null without checking
                // the application resources.
                return local as Style;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var global))
            {
                return global as Style;
            }

            return null;
        }
    }
}
