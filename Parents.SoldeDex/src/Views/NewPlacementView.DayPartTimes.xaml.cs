/*
 * Builds the morning and afternoon time section of the new-placement page in code, as a vertical
 * stack of two grids made by the same routine. Each grid binds to its own paths under
 * SelectedGroup. Taps go to UpdateTimeCommand or ResetTimeCommand, with the DayPart as the
 * parameter, so one pair of commands serves both day parts. Resources are looked up on the page
 * first and then on the application. The afternoon grid gets one extra auto row, which holds a red
 * warning bound to SelectedGroup.IsFullDayExpected.
 */
using System;
using SelviLia.Framework.Mobile.Native.Resources;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
    public partial class NewPlacementView : ContentPage, INewPlacementPage, IRefreshablePage
    {
        View LoadDayPartTimesTemplate()
        {
            var stackLayout = new StackLayout
            {
                Padding = new Thickness(0, 13, 0, 0)
            };

            // The morning grid passes 3 auto rows, one each for the title (row 0), the time frame
            // (row 1) and the separator (row 2), so its 13-unit spacer row lands at index 3.
            stackLayout.Children.Add(CreateDayPartGrid(DayPart.Morning, "Morning", "SelectedGroup.SuggestedMorningTime", "SelectedGroup.MorningTimeString", 3));

            // The afternoon grid passes 4, so rows 0 to 3 are auto and the spacer moves to row 4,
            // which leaves row 3 free for the warning label added below.
            var afternoonGrid = CreateDayPartGrid(DayPart.Afternoon, "Afternoon", "SelectedGroup.SuggestedAfternoonTime", "SelectedGroup.AfternoonTimeString", 4);

            var wholeDayCareWarningLabel = new Label
            {
                Text = Translate("WholeDayCareWarning"),
                TextColor = Color.Red
            };
            // Row 3 with columns 1 to 2 puts the warning under the separator, lined up with the
            // title and frame, and keeps the 30-wide first column empty.
            Grid.SetRow(wholeDayCareWarningLabel, 3);
            Grid.SetColumn(wholeDayCareWarningLabel, 1);
            Grid.SetColumnSpan(wholeDayCareWarningLabel, 2);
            wholeDayCareWarningLabel.SetBinding(VisualElement.IsVisibleProperty, "SelectedGroup.IsFullDayExpected");
            // This handler runs each time the label's measurement is invalidated.
            wholeDayCareWarningLabel.MeasureInvalidated += WholeDayCareWarningMeasureInvalidated;
            afternoonGrid.Children.Add(wholeDayCareWarningLabel);

            stackLayout.Children.Add(afternoonGrid);

            return stackLayout;
        }

        /// <summary>
        /// Rows 0 to 2 are always filled, so autoRowCount must be at least 3 or the title, frame
        /// and separator fall outside the defined rows.
        /// </summary>
        Grid CreateDayPartGrid(DayPart dayPart, string titleKey, string suggestedTimePath, string timeStringPath, int autoRowCount)
        {
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 30 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                ColumnSpacing = 10,
                VerticalOptions = LayoutOptions.Center
            };
            // For example, autoRowCount 3 gives auto rows 0, 1 and 2, followed by the fixed row 3
            // that is 13 units high.
            for (var row = 0; row < autoRowCount; row++)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = 13 });

            // The whole grid, tap area included, is shown or hidden by passing the suggested-time
            // value through the resource named ObjectToBoolConverter.
            grid.SetBinding(VisualElement.IsVisibleProperty, new Binding(suggestedTimePath, converter: (IValueConverter)FindResource("ObjectToBoolConverter")));

            // The tap is on the outer grid, so a tap anywhere in the day part runs
            // UpdateTimeCommand from the binding context with this DayPart.
            var updateTimeGesture = new TapGestureRecognizer { CommandParameter = dayPart };
            updateTimeGesture.SetBinding(TapGestureRecognizer.CommandProperty, "UpdateTimeCommand");
            grid.GestureRecognizers.Add(updateTimeGesture);

            var titleLabel = new Label
            {
                FontSize = 12,
                Text = Translate(titleKey)
            };
            Grid.SetRow(titleLabel, 0);
            Grid.SetColumn(titleLabel, 1);
            Grid.SetColumnSpan(titleLabel, 2);
            grid.Children.Add(titleLabel);

            var timeFrame = new PancakeView
            {
                CornerRadius = new CornerRadius(10),
                VerticalOptions = LayoutOptions.Center,
                Border = new Border
                {
                    Color = (Color)FindResource("ButtonBackgroundColor"),
                    Thickness = 2
                }
            };
            // The frame sits in row 1, which is auto-sized, directly under the title and across
            // the same two columns.
            Grid.SetRow(timeFrame, 1);
            Grid.SetColumn(timeFrame, 1);
            Grid.SetColumnSpan(timeFrame, 2);

            var timeGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Padding = new Thickness(10),
                VerticalOptions = LayoutOptions.Center
            };

            var timeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 20
            };
            Grid.SetColumn(timeLabel, 0);
            // The text comes from the formatted time-string path, not from the suggested-time path
            // that drives visibility.
            timeLabel.SetBinding(Label.TextProperty, timeStringPath);
            timeGrid.Children.Add(timeLabel);

            var resetLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "FontAwesome6Solid",
                Text = "\uF00D",
                Style = (Style)FindResource("GrayTextStyle"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(resetLabel, 1);
            // The reset icon is visible only while IsFullDayExpected is false, because that value
            // is passed through RevertBoolConverter.
            resetLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedGroup.IsFullDayExpected", converter: (IValueConverter)FindResource("RevertBoolConverter")));

            var resetTimeGesture = new TapGestureRecognizer { CommandParameter = dayPart };
            resetTimeGesture.SetBinding(TapGestureRecognizer.CommandProperty, "ResetTimeCommand");
            resetLabel.GestureRecognizers.Add(resetTimeGesture);
            timeGrid.Children.Add(resetLabel);

            timeFrame.Content = timeGrid;
            grid.Children.Add(timeFrame);

            var separator = new BoxView
            {
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 1,
                Style = (Style)FindResource("SeparatorBoxViewStyle")
            };
            // A 1-unit height with End alignment draws the separator as a thin line at the bottom
            // of its auto row.
            Grid.SetRow(separator, 2);
            Grid.SetColumn(separator, 1);
            Grid.SetColumnSpan(separator, 2);
            grid.Children.Add(separator);

            return grid;
        }

        /// <summary>
        /// The page's own dictionary is checked first so page-level keys win. Otherwise the
        /// application dictionary's indexer is used, and it throws for an unknown key.
        /// </summary>
        object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Creates a TranslateExtension with the key as Text, calls ProvideValue with no service
        /// provider, and casts the result to string.
        /// </summary>
        static string Translate(string key) => (string)new TranslateExtension { Text = key }.ProvideValue(null);
    }
}
