/*
 * Builds the part-of-day time editors for the siblings placement page in code: two matching
 * sections, one for morning and one for afternoon. Each section has a translated title, a rounded
 * bordered box with the time text and a reset glyph, and a separator line. Each section shows or
 * hides itself from SelectedGroup.PartDay, and taps send its DayPart value to UpdateTimeCommand or
 * ResetTimeCommand. All bindings are by path, so they resolve against whatever binding context the
 * returned layout receives.
 */
#pragma warning disable
namespace Parents.SoldeDex.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using FFImageLoading.Forms;
    using FFImageLoading.Transformations;
    using Parents.SoldeDex.CustomControls;
    using Parents.SoldeDex.ViewModels;
    using SelviLia.Framework.Mobile.Native.Resources;
    using Parents.SoldeDex.Communication.Models;
    using Parents.SoldeDex.Communication.Enums;
    using Parents.SoldeDex.Helpers;
    using Xamarin.Forms.PancakeView;
    using XFShapeView;

    public partial class EditSiblingsPlacementView : global::Xamarin.Forms.ContentPage, global::Parents.SoldeDex.Interfaces.IEditSiblingsPlacementPage, global::Parents.SoldeDex.Interfaces.IRefreshablePage
    {
        /// <summary>
        /// Each call builds and returns a new, independent StackLayout tree, so no view is shared
        /// between callers. The return type is object, so callers must cast the result to use it as
        /// a view.
        /// </summary>
        private object LoadDataTemplate()
        {
            // Looks a key up in the page's own Resources first, so a page entry overrides an
            // application entry with the same key. If the page lacks the key, the application
            // dictionary's indexer is used, and that throws when the key is missing there too.
            object FindResource(string key)
            {
                if (Resources != null && Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
                return global::Xamarin.Forms.Application.Current.Resources[key];
            }

            // The 13-unit top padding separates the first section from whatever sits above this
            // layout.
            var root = new global::Xamarin.Forms.StackLayout
            {
                Padding = new global::Xamarin.Forms.Thickness(0, 13, 0, 0)
            };

            // Morning
            var morningGrid = new global::Xamarin.Forms.Grid
            {
                // Row 0 holds the title, row 1 the time box and row 2 the separator, with the last
                // row a fixed 13-unit gap. Column 0 (30 wide) stays empty as an indent, and every
                // child spans columns 1 and 2.
                RowDefinitions = (global::Xamarin.Forms.RowDefinitionCollection)new global::Xamarin.Forms.RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, Auto, Auto, 13"),
                ColumnDefinitions = (global::Xamarin.Forms.ColumnDefinitionCollection)new global::Xamarin.Forms.ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("30, *, Auto"),
                ColumnSpacing = 10,
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center
            };
            // Visibility follows SelectedGroup.PartDay through the shared converter. The parameter
            // is the string "Morning", not the DayPart value the taps send, so the two must keep
            // matching spellings.
            morningGrid.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding(
                "SelectedGroup.PartDay",
                converter: (global::Xamarin.Forms.IValueConverter)FindResource("EnumToBoolConverter"),
                converterParameter: "Morning"));
            // The recognizer sits on the whole grid, so a tap anywhere in the section runs
            // UpdateTimeCommand with DayPart.Morning.
            var morningTap = new global::Xamarin.Forms.TapGestureRecognizer
            {
                CommandParameter = DayPart.Morning
            };
            // The command is bound by path rather than set directly, so it is only picked up once
            // a binding context exposing UpdateTimeCommand is present.
            morningTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, "UpdateTimeCommand");
            morningGrid.GestureRecognizers.Add(morningTap);

            var morningTitle = new global::Xamarin.Forms.Label
            {
                FontSize = 12,
                Text = (string)new global::SelviLia.Framework.Mobile.Native.Resources.TranslateExtension { Text = "Morning" }.ProvideValue(null)
            };
            global::Xamarin.Forms.Grid.SetRow(morningTitle, 0);
            global::Xamarin.Forms.Grid.SetColumn(morningTitle, 1);
            global::Xamarin.Forms.Grid.SetColumnSpan(morningTitle, 2);
            morningGrid.Children.Add(morningTitle);

            var morningFrame = new global::Xamarin.Forms.PancakeView.PancakeView
            {
                CornerRadius = new global::Xamarin.Forms.CornerRadius(10),
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                Border = new global::Xamarin.Forms.PancakeView.Border
                {
                    // The cast fails at build time if the resource under this key is not a Color.
                    Color = (global::Xamarin.Forms.Color)FindResource("ButtonBackgroundColor"),
                    Thickness = 2
                }
            };
            global::Xamarin.Forms.Grid.SetRow(morningFrame, 1);
            global::Xamarin.Forms.Grid.SetColumn(morningFrame, 1);
            global::Xamarin.Forms.Grid.SetColumnSpan(morningFrame, 2);

            // The inner grid gives the time text all leftover width (*) and the reset glyph only
            // the width it needs (Auto).
            var morningContent = new global::Xamarin.Forms.Grid
            {
                ColumnDefinitions = (global::Xamarin.Forms.ColumnDefinitionCollection)new global::Xamarin.Forms.ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*, Auto"),
                Padding = new global::Xamarin.Forms.Thickness(10),
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center
            };

            var morningTime = new global::Xamarin.Forms.Label
            {
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand,
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
                FontSize = 20
            };
            global::Xamarin.Forms.Grid.SetColumn(morningTime, 0);
            // Shows the group's formatted morning time, which the view model supplies as a ready
            // string; no formatting happens here.
            morningTime.SetBinding(global::Xamarin.Forms.Label.TextProperty, "SelectedGroup.MorningTimeString");
            morningContent.Children.Add(morningTime);

            var morningReset = new global::Xamarin.Forms.Label
            {
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center,
                FontFamily = "FontAwesome6Solid",
                Text = "\uF00D",
                Style = (global::Xamarin.Forms.Style)FindResource("GrayTextStyle"),
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center
            };
            global::Xamarin.Forms.Grid.SetColumn(morningReset, 1);
            // A separate recognizer on the reset glyph sends the same DayPart.Morning parameter,
            // this time to ResetTimeCommand.
            var morningResetTap = new global::Xamarin.Forms.TapGestureRecognizer
            {
                CommandParameter = DayPart.Morning
            };
            morningResetTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, "ResetTimeCommand");
            morningReset.GestureRecognizers.Add(morningResetTap);
            morningContent.Children.Add(morningReset);

            // The frame receives its content only after the inner grid is fully populated, and it
            // is then placed into row 1 of the section grid.
            morningFrame.Content = morningContent;
            morningGrid.Children.Add(morningFrame);

            // With a height of 1 and End alignment, the BoxView draws a thin line at the bottom of
            // row 2. Its colour comes from the shared separator style.
            var morningSeparator = new global::Xamarin.Forms.BoxView
            {
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.End,
                HeightRequest = 1,
                Style = (global::Xamarin.Forms.Style)FindResource("SeparatorBoxViewStyle")
            };
            global::Xamarin.Forms.Grid.SetRow(morningSeparator, 2);
            global::Xamarin.Forms.Grid.SetColumn(morningSeparator, 1);
            global::Xamarin.Forms.Grid.SetColumnSpan(morningSeparator, 2);
            morningGrid.Children.Add(morningSeparator);
            // The morning section is added first, so it always appears above the afternoon
            // section.
            root.Children.Add(morningGrid);

            // Afternoon
            var afternoonGrid = new global::Xamarin.Forms.Grid
            {
                // This grid has one more Auto row than the morning grid. Its children still use
                // only rows 0 to 2.
                RowDefinitions = (global::Xamarin.Forms.RowDefinitionCollection)new global::Xamarin.Forms.RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, Auto, Auto, Auto, 13"),
                ColumnDefinitions = (global::Xamarin.Forms.ColumnDefinitionCollection)new global::Xamarin.Forms.ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("30, *, Auto"),
                ColumnSpacing = 10,
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center
            };
            // This binding works like the morning one, with the converter parameter "Afternoon"
            // matching DayPart.Afternoon by spelling.
            afternoonGrid.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, new global::Xamarin.Forms.Binding(
                "SelectedGroup.PartDay",
                converter: (global::Xamarin.Forms.IValueConverter)FindResource("EnumToBoolConverter"),
                converterParameter: "Afternoon"));
            // A tap anywhere in this section runs UpdateTimeCommand with DayPart.Afternoon, so one
            // command serves both sections and is told apart by its parameter.
            var afternoonTap = new global::Xamarin.Forms.TapGestureRecognizer
            {
                CommandParameter = DayPart.Afternoon
            };
            afternoonTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, "UpdateTimeCommand");
            afternoonGrid.GestureRecognizers.Add(afternoonTap);

            var afternoonTitle = new global::Xamarin.Forms.Label
            {
                FontSize = 12,
                Text = (string)new global::SelviLia.Framework.Mobile.Native.Resources.TranslateExtension { Text = "Afternoon" }.ProvideValue(null)
            };
            global::Xamarin.Forms.Grid.SetRow(afternoonTitle, 0);
            global::Xamarin.Forms.Grid.SetColumn(afternoonTitle, 1);
            global::Xamarin.Forms.Grid.SetColumnSpan(afternoonTitle, 2);
            afternoonGrid.Children.Add(afternoonTitle);

            var afternoonFrame = new global::Xamarin.Forms.PancakeView.PancakeView
            {
                CornerRadius = new global::Xamarin.Forms.CornerRadius(10),
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center,
                Border = new global::Xamarin.Forms.PancakeView.Border
                {
                    Color = (global::Xamarin.Forms.Color)FindResource("ButtonBackgroundColor"),
                    Thickness = 2
                }
            };
            global::Xamarin.Forms.Grid.SetRow(afternoonFrame, 1);
            global::Xamarin.Forms.Grid.SetColumn(afternoonFrame, 1);
            global::Xamarin.Forms.Grid.SetColumnSpan(afternoonFrame, 2);

            var afternoonContent = new global::Xamarin.Forms.Grid
            {
                ColumnDefinitions = (global::Xamarin.Forms.ColumnDefinitionCollection)new global::Xamarin.Forms.ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*, Auto"),
                Padding = new global::Xamarin.Forms.Thickness(10),
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center
            };

            var afternoonTime = new global::Xamarin.Forms.Label
            {
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.StartAndExpand,
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
                FontSize = 20
            };
            global::Xamarin.Forms.Grid.SetColumn(afternoonTime, 0);
            // Binds to the afternoon time string; an empty or null value leaves the box showing
            // only the reset glyph.
            afternoonTime.SetBinding(global::Xamarin.Forms.Label.TextProperty, "SelectedGroup.AfternoonTimeString");
            afternoonContent.Children.Add(afternoonTime);

            var afternoonReset = new global::Xamarin.Forms.Label
            {
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center,
                FontFamily = "FontAwesome6Solid",
                Text = "\uF00D",
                Style = (global::Xamarin.Forms.Style)FindResource("GrayTextStyle"),
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center
            };
            global::Xamarin.Forms.Grid.SetColumn(afternoonReset, 1);
            // The afternoon reset sends DayPart.Afternoon to the same ResetTimeCommand used by the
            // morning section.
            var afternoonResetTap = new global::Xamarin.Forms.TapGestureRecognizer
            {
                CommandParameter = DayPart.Afternoon
            };
            afternoonResetTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, "ResetTimeCommand");
            afternoonReset.GestureRecognizers.Add(afternoonResetTap);
            afternoonContent.Children.Add(afternoonReset);

            afternoonFrame.Content = afternoonContent;
            afternoonGrid.Children.Add(afternoonFrame);

            // This separator is built the same way as the morning one and sits in row 2.
            var afternoonSeparator = new global::Xamarin.Forms.BoxView
            {
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.End,
                HeightRequest = 1,
                Style = (global::Xamarin.Forms.Style)FindResource("SeparatorBoxViewStyle")
            };
            global::Xamarin.Forms.Grid.SetRow(afternoonSeparator, 2);
            global::Xamarin.Forms.Grid.SetColumn(afternoonSeparator, 1);
            global::Xamarin.Forms.Grid.SetColumnSpan(afternoonSeparator, 2);
            afternoonGrid.Children.Add(afternoonSeparator);
            root.Children.Add(afternoonGrid);

            // The caller receives the StackLayout holding both sections; the visibility bindings
            // decide which of them appear.
            return root;
        }
    }
}
