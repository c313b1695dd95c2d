using Common.SoldeDex.Abstractions;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DaySchedulePopup : BasePopup
    {
    }
}
