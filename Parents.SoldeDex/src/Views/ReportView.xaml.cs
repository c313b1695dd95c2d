/*
 * Code-behind for a compiled XAML page that forwards image-cross taps to the bound view model's
 * remove-image command, passing along the tap's parameter.
 */
using Parents.SoldeDex.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportView : ContentPage
    {
        public ReportView()
        {
            InitializeComponent();
        }
        private void CrossImageTapped(object sender, EventArgs args)
        {
            // Taps are ignored unless the binding context is a ReportViewModel and the args are
            // TappedEventArgs; the parameter is passed to the command unchanged.
            if (BindingContext is ReportViewModel viewModel && args is TappedEventArgs tappedEventArgs)
            {
                viewModel.RemoveImageCommand.Execute(tappedEventArgs.Parameter);
            }
        }
    }
}
