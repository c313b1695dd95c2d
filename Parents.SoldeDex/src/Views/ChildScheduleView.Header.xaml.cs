/*
 * Builds the header row shown above the monthly schedule: an info icon, the chosen month and year,
 * a jump-to-current-date icon, and previous/next month arrows. The method returns a five-column
 * grid. Each tappable label carries a gesture recognizer whose command is bound by name to a
 * property on the passed control, so the control must expose those commands for taps to do
 * anything. Glyph colors come from named app resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.Views.Entities;

namespace Parents.SoldeDex.Views
{
    public partial class ChildScheduleView : ContentView
    {
        /// <summary>
        /// The control is the source of every binding built below, so property paths resolve
        /// against it rather than against any BindingContext.
        /// </summary>
        object LoadDataTemplate(View control)
        {
            // Star widths 0.9, 5, 1, 1, 1 total 8.9, so the month label column gets about 5/8.9 ≈
            // 56% of the width and each icon column about 11%.
            var headerGrid = new Grid()
            {
                Margin = new Thickness(0,2),
                Padding = new Thickness(0,0,0,20),
                ColumnDefinitions = {new ColumnDefinition() { Width = new GridLength(0.9, GridUnitType.Star) }, new ColumnDefinition() { Width = new GridLength(5, GridUnitType.Star) },
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star)}, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star)}},
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            // No column is set for this label, so it stays in the grid's default column 0.
            Label scheduleInfoLabel = new Label() { StyleId = "ScheduleInfo", Text = "\uf05a", FontSize = 20, FontFamily = "FontAwesome6Solid", VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.EndAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center};
            // A dynamic resource keeps the glyph color in step with later changes to that resource
            // key.
            scheduleInfoLabel.SetDynamicResource(Label.TextColorProperty, "ButtonBackgroundColor");
            TapGestureRecognizer scheduleInfo = new TapGestureRecognizer();
            Binding scheduleInfoBinding = new Binding("ScheduleInfoCommand", mode: BindingMode.OneWay, source: control);
            scheduleInfo.SetBinding(TapGestureRecognizer.CommandProperty, scheduleInfoBinding);
            // The path "." with the label as source passes the label itself as the command
            // parameter.
            Binding scheduleInfoCommandParameterBinding = new Binding(".", mode: BindingMode.OneWay, source: scheduleInfoLabel);
            scheduleInfo.SetBinding(TapGestureRecognizer.CommandParameterProperty, scheduleInfoCommandParameterBinding);
            scheduleInfoLabel.GestureRecognizers.Add(scheduleInfo);
            headerGrid.Children.Add(scheduleInfoLabel);

            Label choosedDateText = new Label()
            {
                Padding = new Thickness(15, 0, 0, 0),
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // The format gives the full month name followed by a four-digit year. The binding is
            // one-way, so the label only shows ChoosedMonth and never writes back to it.
            Binding choosedDateTextBinding = new Binding(path: "ChoosedMonth", mode: BindingMode.OneWay, source: control, stringFormat: "{0:MMMM yyyy}");
            choosedDateText.SetBinding(Label.TextProperty, choosedDateTextBinding);

            headerGrid.Children.Add(choosedDateText);
            // The column is set after the label is added. Grid.SetColumn is an attached property
            // and takes effect either way.
            Grid.SetColumn(choosedDateText, 1);

            Label chooseDate = new Label() { Text = "\uf783", FontSize = 26, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, FontFamily = "FontAwesome6Solid" };
            chooseDate.SetDynamicResource(Label.TextColorProperty, "ButtonBackgroundColor");
            TapGestureRecognizer goToCurrentDate = new TapGestureRecognizer();
            // No command parameter is bound here, so the command receives null.
            Binding choosedDateCommandBinding = new Binding("ToCurrentDateCommand", mode: BindingMode.OneWay, source: control);
            goToCurrentDate.SetBinding(TapGestureRecognizer.CommandProperty, choosedDateCommandBinding);
            chooseDate.GestureRecognizers.Add(goToCurrentDate);
            headerGrid.Children.Add(chooseDate);
            Grid.SetColumn(chooseDate, 2);

            // Unlike the dynamic resources above, this color is read once from this view's
            // Resources while the header is built. A missing key or a non-Color value fails at
            // that point, and later resource changes are not picked up.
            Label preiousMonth = new Label() {Text="\uf104", FontSize = 30, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, TextColor = (Color)Resources["TextColorGray"], HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, FontFamily = "FontAwesome6Solid" };
            TapGestureRecognizer previousDate = new TapGestureRecognizer();
            Binding previousDateCommandBinding = new Binding("PreviousMonthCommand", mode: BindingMode.OneWay, source: control);
            previousDate.SetBinding(TapGestureRecognizer.CommandProperty, previousDateCommandBinding);
            preiousMonth.GestureRecognizers.Add(previousDate);
            headerGrid.Children.Add(preiousMonth);
            Grid.SetColumn(preiousMonth, 3);

            Label nextMonth = new Label() { Text = "\uf105", FontSize = 30, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, TextColor = (Color)Resources["TextColorGray"], HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, FontFamily = "FontAwesome6Solid" };
            TapGestureRecognizer nextmonthDate = new TapGestureRecognizer();
            // The previous and next arrows differ only in glyph, bound command and column (3
            // versus 4).
            Binding nextMonthCommandBinding = new Binding("NextMonthCommand", mode: BindingMode.OneWay, source: control);
            nextmonthDate.SetBinding(TapGestureRecognizer.CommandProperty, nextMonthCommandBinding);
            nextMonth.GestureRecognizers.Add(nextmonthDate);
            headerGrid.Children.Add(nextMonth);
            Grid.SetColumn(nextMonth, 4);

            // The grid is returned as object. Callers get the fully wired header and must cast it
            // to use it as a View.
            return headerGrid;
        }
    }
}
