/*
 * Code-behind for a Xamarin.Forms page that opens and closes Rg.Plugins.Popup popups on request
 * and makes the back button close open popups before leaving the modal page. It also passes a
 * condition-button click to the binding context. It builds two views in code: a rounded frame
 * whose border color follows Checked and Unchecked visual states, and a radio-button list of
 * groups bound to the view model.
 */
namespace Parents.SoldeDex.Views
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using Parents.SoldeDex.Interfaces;
    using Rg.Plugins.Popup.Extensions;
    using Rg.Plugins.Popup.Pages;
    using Rg.Plugins.Popup.Services;
    using Xamarin.Forms;
    using Xamarin.Forms.PancakeView;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class NewPlacementView : ContentPage, INewPlacementPage, IRefreshablePage
    {
        public NewPlacementView()
        {
            this.InitializeComponent();
        }

		/// <summary>
		/// If any popups are open, back closes all of them; otherwise it pops this modal page.
		/// Returning true stops the platform from also running its default back handling.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			if (PopupNavigation.Instance.PopupStack.Any())
				this.Navigation.PopAllPopupAsync();
			else
				this.Navigation.PopModalAsync();

			return true;
		}

		/// <summary>
		/// The returned task is not awaited, so this returns before the popup animation ends.
		/// </summary>
		public void ShowPopup(PopupPage popup)
        {
            this.Navigation.PushPopupAsync(popup);
        }

        public void HidePopup(PopupPage popup)
        {
            this.Navigation.RemovePopupPageAsync(popup);
        }

        /// <summary>
        /// The BindingContext must implement IRefreshablePage; otherwise the as-cast gives null and
        /// the call throws.
        /// </summary>
        private void OnConditionButtonClicked(object sender, EventArgs e)
        {
            (this.BindingContext as IRefreshablePage).OnCondition();
        }

        private View CreateCheckableFrame()
        {
            var frame = new PancakeView
            {
                CornerRadius = new CornerRadius(10),
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(10)
            };

            // Both border colors are read from application resources once, when the frame is
            // built.
            var checkedState = new VisualState { Name = "Checked" };
            checkedState.Setters.Add(new Setter
            {
                Property = PancakeView.BorderProperty,
                Value = new Border
                {
                    Color = (Color)Application.Current.Resources["ButtonBackgroundColor"],
                    Thickness = 2
                }
            });

            var uncheckedState = new VisualState { Name = "Unchecked" };
            uncheckedState.Setters.Add(new Setter
            {
                Property = PancakeView.BorderProperty,
                Value = new Border
                {
                    Color = (Color)Application.Current.Resources["TextColorGray"],
                    Thickness = 2
                }
            });

            var checkedStates = new VisualStateGroup { Name = "CheckedStates" };
            checkedStates.States.Add(checkedState);
            checkedStates.States.Add(uncheckedState);
            VisualStateManager.GetVisualStateGroups(frame).Add(checkedStates);

            var grid = new Grid { Margin = new Thickness(4) };
            // The ContentPresenter shows content only when this frame is used as a
            // ControlTemplate.
            grid.Children.Add(new ContentPresenter());
            frame.Content = grid;

            return frame;
        }

        private View CreateGroupList()
        {
            var groups = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(40, 13, 0, 0)
            };

            groups.SetBinding(BindableLayout.ItemsSourceProperty, "Groups");
            // Radio buttons inside share the group name, and the two-way SelectedValue binding
            // writes the chosen button's value back to SelectedGroupId.
            groups.SetValue(RadioButtonGroup.GroupNameProperty, "Group");
            groups.SetBinding(RadioButtonGroup.SelectedValueProperty, "SelectedGroupId", BindingMode.TwoWay);
            // CreateGroupItem is called once for each item in Groups to build that item's view.
            BindableLayout.SetItemTemplate(groups, new DataTemplate(this.CreateGroupItem));

            return groups;
        }
    }
}
