/*
 * Code-behind for a StackLayout view whose layout is defined in compiled XAML.
 */
namespace Parents.SoldeDex.Views.Entities {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalleryItemView : StackLayout {

        public GalleryItemView() {
            // Creates the XAML-declared children; named elements are null before this call.
            InitializeComponent();
        }
    }
}
