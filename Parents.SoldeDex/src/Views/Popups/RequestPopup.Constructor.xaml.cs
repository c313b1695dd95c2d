/*
 * Creates a popup page whose layout comes from its compiled XAML markup.
 */
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RequestPopup : Common.SoldeDex.Abstractions.BasePopup
	{
		public RequestPopup ()
		{
			// Builds the controls declared in XAML, so they exist before anything uses them.
			InitializeComponent ();
		}
	}
}
