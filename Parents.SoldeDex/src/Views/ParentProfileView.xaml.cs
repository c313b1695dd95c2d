/*
 * Initializes the view model each time the page appears and disposes it each time it disappears,
 * and drives a biometric expander by hand. A tap on the biometric row turns biometric auth off
 * when it is on and otherwise toggles the expander; turning the switch on collapses the expander.
 */
using System;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ParentProfileView : ContentPage
    {
        public ParentProfileView()
        {
            // Must come first, since PhotoView and BiometricExpander are set only once the XAML
            // loads.
            InitializeComponent();
            PhotoView.Content = (View)CreatePhotoTemplate();
            BiometricExpander.ContentTemplate = new DataTemplate(CreatePasswordTemplate);
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as ParentProfileViewModel)?.OnInitialize();
        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as ParentProfileViewModel)?.Dispose();
        }

        private void BiometricViewTapped(object sender, EventArgs e)
        {
            var viewModel = BindingContext as ParentProfileViewModel;
            if (viewModel == null) return;

            // If auth is on, a tap only turns it off and leaves the expander alone.
            if (viewModel.IsBiometricAuthEnabled)
            {
                viewModel.IsBiometricAuthEnabled = false;
            }
            else
            {
                if (BiometricExpander.IsExpanded)
                {
                    BiometricExpander.IsExpanded = false;
                }
                else
                {
                    BiometricExpander.IsExpanded = true;
                }
            }

            // Resizes the expander after its state may have changed.
            BiometricExpander.ForceUpdateSize();
        }

        private void OnToggled(object sender, ToggledEventArgs e)
        { 
            if (BiometricSwitch.IsToggled) BiometricExpander.IsExpanded = false;
        }
    }
}
