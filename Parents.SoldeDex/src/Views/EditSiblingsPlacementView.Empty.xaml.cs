using System.Diagnostics.CodeAnalysis;
using FFImageLoading.Forms;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.Unity;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Parents.SoldeDex.Views
{
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditSiblingsPlacementView: ContentPage, IEditSiblingsPlacementPage, IRefreshablePage
    {}
}
