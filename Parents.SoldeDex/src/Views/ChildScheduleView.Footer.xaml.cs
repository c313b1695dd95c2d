/*
 * Builds a thin tappable strip with a small rounded gray handle centered in it, which runs the
 * bound show/hide calendar command when tapped. The handle color comes from a lookup that checks
 * this view's resources before the application's.
 */
using Xamarin.Forms;

namespace Parents.SoldeDex.Views
{
    public partial class ChildScheduleView : ContentView
    {
        private View LoadCalendarToggleTemplate()
        {
            var calendarToggleGrid = new Grid
            {
                HeightRequest = 30d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            calendarToggleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var toggleTap = new TapGestureRecognizer();
            // The command path is resolved against the binding context the grid inherits from this
            // view.
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowHideCalendarCommand");
            calendarToggleGrid.GestureRecognizers.Add(toggleTap);

            var toggleHandle = new BoxView
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 3d,
                WidthRequest = 30d,
                CornerRadius = new CornerRadius(2),
                BackgroundColor = GetColorResource("TextColorGray")
            };
            Grid.SetColumn(toggleHandle, 0);
            calendarToggleGrid.Children.Add(toggleHandle);

            return calendarToggleGrid;
        }

        private Color GetColorResource(string key)
        {
            // Local resources win over application-level ones; a null dictionary falls through to
            // the application lookup.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Color)value;
            }
            // Throws if the key is missing here too, or if the value is not a Color.
            return (Color)Application.Current.Resources[key];
        }
    }
}
