/*
 * Day cell view that turns taps and long taps into changes and commands on its bound DayModel,
 * ignoring disabled or hidden days.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Common.SoldeDex.Controls.Calendar.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DayView : ContentView
    {
        public ICommand OnTappedCommand
        {
            get
            {
                // Each read builds a new Command; its parameter is passed through, but the
                // handlers act on the BindingContext instead.
                return new Command(async (object o) => await OnTappedAsync(o));
            }
        }

        public ICommand OnLongTappedCommand
        {
            get
            {
                return new Command(async (object o) => await OnLongTappedAsync(o));
            }
        }

        internal DayView()
        {
            this.InitializeComponent();
        }

        private async Task OnTappedAsync(object parameter)
        {
            if (!(this.BindingContext is Models.DayModel day) || day.IsDisabled || !day.IsVisible)
            {
                return;
            }

            // A tap toggles selection, so two taps on the same day leave it unselected.
            day.IsSelected = !day.IsSelected;

            day.DayTappedCommand?.Execute(day.Date);
        }

        private async Task OnLongTappedAsync(object parameter)
        {
            if (!(this.BindingContext is Models.DayModel day) || day.IsDisabled || !day.IsVisible)
            {
                return;
            }

            // Unlike a tap, a long tap changes no selection and passes the whole model rather than
            // its Date.
            day.DayLongTappedCommand?.Execute(day);
        }
    }
}
