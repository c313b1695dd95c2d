/*
 * Registers bindable properties for this view so that XAML bindings can set the side menu state,
 * the time visibility and the remove and edit commands.
 */
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace Parents.SoldeDex.Views.Entities
{
	public partial class ManageEventViewCell : ContentView
	{
		/// <summary>
		/// Starts at MainViewShown, and each change runs SideMenuStateChanged.
		/// </summary>
		public static readonly BindableProperty SideMenuStateProperty =
			BindableProperty.Create(nameof(SideMenuState), typeof(Xamarin.CommunityToolkit.UI.Views.SideMenuState), typeof(ManageEventViewCell),
				Xamarin.CommunityToolkit.UI.Views.SideMenuState.MainViewShown, propertyChanged: SideMenuStateChanged);

		/// <summary>
		/// Defaults to true, so the time stays shown unless a binding sets false.
		/// </summary>
		public static readonly BindableProperty IsTimeVisibleProperty =
			BindableProperty.Create(nameof(IsTimeVisible), typeof(bool), typeof(ManageEventViewCell), true);

		/// <summary>
		/// No default value is given, so this stays null until it is bound.
		/// </summary>
		public static readonly BindableProperty RemoveEventCommandProperty =
			BindableProperty.Create(nameof(RemoveEventCommand), typeof(ICommand), typeof(ManageEventViewCell));

		public static readonly BindableProperty EditEventCommandProperty =
			BindableProperty.Create(nameof(EditEventCommand), typeof(ICommand), typeof(ManageEventViewCell));
	}
}
