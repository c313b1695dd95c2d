/*
 * Code-behind for a Xamarin.Forms cell whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Entities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentViewCell : ViewCell
    {
        public DocumentViewCell()
        {
            // Builds the XAML-defined layout; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
