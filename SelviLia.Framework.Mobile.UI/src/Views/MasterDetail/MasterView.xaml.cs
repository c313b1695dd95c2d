/*
 * Master menu page that hides the navigation bar when it is hosted inside a NavigationPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelviLia.Framework.Mobile.UI.Views.MasterDetail
{

    public partial class MasterView : ContentPage
    {
        public MasterView()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
