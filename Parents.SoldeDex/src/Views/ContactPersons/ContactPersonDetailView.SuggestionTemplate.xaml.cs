/*
 * Builds the data template for auto-complete entry cells and looks up a named resource, searching
 * the page, then its parent elements, then the application. The template calls the lookup each
 * time it creates a cell.
 */
using Parents.SoldeDex.CustomControls;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels.ContactPersons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.ContactPersons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPersonDetailView : ContentPage, IContactPersonDetail, IRefreshablePage
    {
        private DataTemplate CreateAutoCompleteEntryCellTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new AutoCompleteEntryCell();
                cell.Style = (Style)FindStaticResource("DefaultAutoCompleteEntryCellStyle");
                // Path "." binds Text to the whole item rather than to one of its properties.
                cell.SetBinding(AutoCompleteEntryCell.TextProperty, ".");
                return cell;
            });
        }

        private object FindStaticResource(string key)
        {
            // Walks upward from this page, so the nearest dictionary holding the key wins.
            for (Element element = this; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                    return value;
            }

            // The application's resources are only consulted when no element in the chain has the
            // key.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;

            // When the key is not found, the cast in the template yields a null Style.
            return null;
        }
    }
}
