using Parents.SoldeDex.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageChildrenView : ContentPage, IEventsSiblingsRefreshablePage, IRefreshablePage
    {
    }
}
