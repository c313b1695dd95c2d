/*
 * Builds in code the row template for the child schedule list, with controls bound by Group's
 * property names. Each row is a horizontal strip: a colored bar, a column with start and end
 * times, and a column with the group name and date description. Tapping the time column or the
 * group name runs the enclosing ChildScheduleView's OpenDayScheduleCommand, passing the row's
 * item.
 */
using Parents.SoldeDex.Communication.Models;

using Xamarin.Forms;

namespace Parents.SoldeDex.Views
{
    public partial class ChildScheduleView : ContentView
    {
        private static DataTemplate CreateGroupTemplate()
        {
            // The lambda runs once for each row created, so every row gets its own views and
            // recognizers, since a view can have only one parent.
            return new DataTemplate(() =>
            {
                // A 4-unit width with Fill gives a thin bar that spans the row's height.
                var indicator = new BoxView
                {
                    WidthRequest = 4,
                    VerticalOptions = LayoutOptions.Fill
                };
                indicator.SetBinding(BoxView.ColorProperty, nameof(Group.IndicatorColor));

                var timeStartLabel = new Label();
                timeStartLabel.SetBinding(Label.TextProperty, nameof(Group.TimeStart));

                var timeEndLabel = new Label();
                timeEndLabel.SetBinding(Label.TextProperty, nameof(Group.TimeEnd));

                var timeLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Children = { timeStartLabel, timeEndLabel }
                };

                var groupNameLabel = new Label { FontAttributes = FontAttributes.Bold };
                groupNameLabel.SetBinding(Label.TextProperty, nameof(Group.GroupName));

                // Both taps open the row's day through the ChildScheduleView that shows the row.
                var scheduleView = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ChildScheduleView));

                var timeTap = new TapGestureRecognizer();
                // The ancestor is found up the visual tree at runtime, so the command resolves
                // only while the row sits inside a ChildScheduleView.
                timeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(OpenDayScheduleCommand), source: scheduleView));
                // "." binds to the row's whole binding context, so the command receives the item
                // itself.
                timeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                timeLayout.GestureRecognizers.Add(timeTap);

                var groupNameTap = new TapGestureRecognizer();
                groupNameTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(OpenDayScheduleCommand), source: scheduleView));
                groupNameTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                groupNameLabel.GestureRecognizers.Add(groupNameTap);

                var dateDescriptionLabel = new Label();
                dateDescriptionLabel.SetBinding(Label.TextProperty, nameof(Group.DateDescription));

                // FillAndExpand gives this column the width left after the bar and times.
                var detailsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { groupNameLabel, dateDescriptionLabel }
                };

                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { indicator, timeLayout, detailsLayout }
                };
            });
        }
    }
}
