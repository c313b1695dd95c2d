/*
 * Tabbed page type with an empty constructor and no members of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelviLia.Framework.Mobile.UI.Views.Tabbed
{
    public partial class CustomTabbedPage : TabbedPage
    {
        public CustomTabbedPage()
        {
        }
    }
}
