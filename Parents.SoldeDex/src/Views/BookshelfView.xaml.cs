/*
 * Ties the page's lifecycle to its bound BookshelfViewModel: appearing initializes it while its
 * IsInit flag is false, and disappearing disposes it.
 */
namespace Parents.SoldeDex.Views
{
    using Parents.SoldeDex.ViewModels;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class BookshelfView : ContentPage
    {
        public BookshelfView()
        {
            this.InitializeComponent();
        }

        /// <inheritdoc/>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var vm = this.BindingContext as BookshelfViewModel;
            // The property pattern is false for a null or non-BookshelfViewModel binding context,
            // so no initialization runs then.
            if (vm is { IsInit: false })
            {
                vm.OnInitialize();
            }
        }

        /// <inheritdoc/>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Disposal is skipped for a null or other binding context.
            if (this.BindingContext is BookshelfViewModel vm)
            {
                vm.Dispose();
            }
        }
    }
}
