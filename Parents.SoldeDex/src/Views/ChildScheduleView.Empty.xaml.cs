using Common.SoldeDex.Controls.Calendar.Entities;
using Common.SoldeDex.Helpers;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Helpers;
using Parents.SoldeDex.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Parents.SoldeDex.Views
{
    public partial class ChildScheduleView : ContentView
    {
    }
}
