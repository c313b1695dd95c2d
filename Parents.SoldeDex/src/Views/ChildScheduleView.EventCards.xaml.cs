/*
 * Builds in code the view tree for one schedule event item, for use as a data template. The outer
 * grid holds a rounded card and a separator beneath it. The card's border colour follows the
 * item's IsSelected value. Inside the card, a grid shows a colour dot, the time range, the group
 * name, the description and a menu label. A touch layer sends taps and long presses to commands on
 * the element named "Control", while description and menu taps go to handlers on root. Colours,
 * converters and styles are looked up through FindResource.
 */
using Common.SoldeDex.Controls.Calendar.Controls;
using Parents.SoldeDex.Communication.Models;
using System;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
	public partial class ChildScheduleView : ContentView
	{
		private sealed partial class ScheduleGroupTemplate
		{
			/// <summary>
			/// Owning view; it must be assigned before LoadDataTemplate runs, because that method
			/// dereferences it directly when binding commands and attaching tap handlers.
			/// </summary>
			internal ChildScheduleView root;

			/// <summary>
			/// Returns a new, unbound tree on each call. Every binding below resolves against the
			/// BindingContext the item gets later.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// Row 0 is sized to the card and row 1 is a fixed 1-unit row for the separator.
				var itemGrid = new Xamarin.Forms.Grid
				{
					RowDefinitions = (Xamarin.Forms.RowDefinitionCollection)new Xamarin.Forms.RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, 1"),
					Padding = new Thickness(20)
				};

				// The -10 top margin pulls the card up into the 20-unit padding, so only 10 units
				// of padding remain above it.
				var card = new Xamarin.Forms.PancakeView.PancakeView
				{
					CornerRadius = (Xamarin.Forms.CornerRadius)new Xamarin.Forms.CornerRadiusTypeConverter().ConvertFromInvariantString("10"),
					Margin = new Thickness(0, -10, 0, 0)
				};
				Xamarin.Forms.Grid.SetRow(card, 0);
				// Default border, used while neither IsSelected trigger matches. It keeps the same
				// 3-unit thickness as both triggers, so switching state changes only the colour.
				var border = new Xamarin.Forms.PancakeView.BorderMarkupExtension();
				border.Color = Xamarin.Forms.Color.Transparent;
				border.Thickness = 3;
				card.Border = ((IMarkupExtension<Xamarin.Forms.PancakeView.Border>)border).ProvideValue(null);

				// When IsSelected is false, the border takes the resource colour TextColorGray.
				var unselectedTrigger = new Xamarin.Forms.DataTrigger(typeof(Xamarin.Forms.PancakeView.PancakeView))
				{
					Binding = new Xamarin.Forms.Binding("IsSelected"),
					Value = "False"
				};
				var unselectedBorder = new Xamarin.Forms.PancakeView.BorderMarkupExtension();
				unselectedBorder.Color = (Xamarin.Forms.Color)FindResource("TextColorGray");
				unselectedBorder.Thickness = 3;
				var unselectedSetter = new Xamarin.Forms.Setter();
				unselectedSetter.Property = Xamarin.Forms.PancakeView.PancakeView.BorderProperty;
				unselectedSetter.Value = ((IMarkupExtension<Xamarin.Forms.PancakeView.Border>)unselectedBorder).ProvideValue(null);
				unselectedTrigger.Setters.Add(unselectedSetter);
				card.Triggers.Add(unselectedTrigger);

				// When IsSelected is true, the border takes the resource colour
				// ButtonBackgroundColor.
				var selectedTrigger = new Xamarin.Forms.DataTrigger(typeof(Xamarin.Forms.PancakeView.PancakeView))
				{
					Binding = new Xamarin.Forms.Binding("IsSelected"),
					Value = "True"
				};
				var selectedBorder = new Xamarin.Forms.PancakeView.BorderMarkupExtension();
				selectedBorder.Color = (Xamarin.Forms.Color)FindResource("ButtonBackgroundColor");
				selectedBorder.Thickness = 3;
				var selectedSetter = new Xamarin.Forms.Setter();
				selectedSetter.Property = Xamarin.Forms.PancakeView.PancakeView.BorderProperty;
				selectedSetter.Value = ((IMarkupExtension<Xamarin.Forms.PancakeView.Border>)selectedBorder).ProvideValue(null);
				selectedTrigger.Setters.Add(selectedSetter);
				card.Triggers.Add(selectedTrigger);

				// Columns: 30 units for the dot, the remaining width for the text rows, and 40
				// units for the menu label. The three Auto rows hold the time, the group name and
				// the description.
				var contentGrid = new Xamarin.Forms.Grid
				{
					ColumnDefinitions = (Xamarin.Forms.ColumnDefinitionCollection)new Xamarin.Forms.ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("30, *, 40"),
					RowDefinitions = (Xamarin.Forms.RowDefinitionCollection)new Xamarin.Forms.RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto, Auto, Auto"),
					Padding = new Thickness(10),
					ColumnSpacing = 10
				};

				// A 20x20 box with corner radius 10 renders as a circle. It spans all three rows,
				// so it stays vertically centred beside the text.
				var indicator = new Xamarin.Forms.BoxView
				{
					HeightRequest = 20,
					WidthRequest = 20,
					CornerRadius = (Xamarin.Forms.CornerRadius)new Xamarin.Forms.CornerRadiusTypeConverter().ConvertFromInvariantString("10"),
					VerticalOptions = Xamarin.Forms.LayoutOptions.Center,
					HorizontalOptions = Xamarin.Forms.LayoutOptions.Center
				};
				Xamarin.Forms.Grid.SetRowSpan(indicator, 3);
				Xamarin.Forms.Grid.SetColumn(indicator, 0);
				indicator.SetBinding(Xamarin.Forms.VisualElement.BackgroundColorProperty, "IndicatorColor");
				indicator.InputTransparent = true;
				contentGrid.Children.Add(indicator);

				var timeLabel = new Xamarin.Forms.Label
				{
					HorizontalOptions = Xamarin.Forms.LayoutOptions.Start,
					InputTransparent = true
				};
				Xamarin.Forms.Grid.SetRow(timeLabel, 0);
				Xamarin.Forms.Grid.SetColumn(timeLabel, 1);
				// Builds the text TimeStart + "-" + TimeEnd with no spaces around the dash.
				var timeText = new Xamarin.Forms.FormattedString();
				var startSpan = new Xamarin.Forms.Span();
				startSpan.SetBinding(Xamarin.Forms.Span.TextProperty, "TimeStart");
				timeText.Spans.Add(startSpan);
				var separatorSpan = new Xamarin.Forms.Span
				{
					Text = "-"
				};
				timeText.Spans.Add(separatorSpan);
				var endSpan = new Xamarin.Forms.Span();
				endSpan.SetBinding(Xamarin.Forms.Span.TextProperty, "TimeEnd");
				timeText.Spans.Add(endSpan);
				timeLabel.FormattedText = timeText;
				contentGrid.Children.Add(timeLabel);

				var groupNameLabel = new Xamarin.Forms.Label
				{
					HorizontalOptions = Xamarin.Forms.LayoutOptions.Start
				};
				Xamarin.Forms.Grid.SetRow(groupNameLabel, 1);
				Xamarin.Forms.Grid.SetColumn(groupNameLabel, 1);
				groupNameLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "GroupName");
				groupNameLabel.InputTransparent = true;
				contentGrid.Children.Add(groupNameLabel);

				// The touch layer spans all 3x3 cells, and its -10 margin cancels the grid's
				// 10-unit padding, so it reaches the card edges. It is added after the
				// input-transparent dot, time and group labels, so it lies above them and receives
				// their touches. The description and menu labels are added later, so they lie on
				// top and take their own taps first.
				var touchArea = new Xamarin.Forms.BoxView
				{
					BackgroundColor = Xamarin.Forms.Color.Transparent,
					Margin = new Thickness(-10),
					InputTransparent = false
				};
				Xamarin.Forms.Grid.SetRowSpan(touchArea, 3);
				Xamarin.Forms.Grid.SetColumnSpan(touchArea, 3);
				touchArea.SetBinding(Xamarin.CommunityToolkit.Effects.TouchEffect.CommandProperty, new Xamarin.Forms.Binding
				{
					Source = root.FindByName<Element>("Control"),
					Path = "OpenDayScheduleCommand"
				});
				// "." passes the item's BindingContext itself as the command parameter.
				touchArea.SetBinding(Xamarin.CommunityToolkit.Effects.TouchEffect.CommandParameterProperty, ".");
				touchArea.SetBinding(Xamarin.CommunityToolkit.Effects.TouchEffect.LongPressCommandProperty, new Xamarin.Forms.Binding
				{
					Source = root.FindByName<Element>("Control"),
					Path = "LongPressEventCommand"
				});
				touchArea.SetBinding(Xamarin.CommunityToolkit.Effects.TouchEffect.LongPressCommandParameterProperty, ".");
				// A press held for 1000 ms fires LongPressEventCommand instead of the tap command.
				touchArea.SetValue(Xamarin.CommunityToolkit.Effects.TouchEffect.LongPressDurationProperty, 1000);
				contentGrid.Children.Add(touchArea);

				// The description is cut to a single line with an ellipsis at the end. It stays
				// hit-testable so its own tap handler fires.
				var descriptionLabel = new Xamarin.Forms.Label
				{
					HorizontalOptions = Xamarin.Forms.LayoutOptions.Start
				};
				Xamarin.Forms.Grid.SetRow(descriptionLabel, 2);
				Xamarin.Forms.Grid.SetColumn(descriptionLabel, 1);
				descriptionLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "DateDescription");
				descriptionLabel.LineBreakMode = Xamarin.Forms.LineBreakMode.TailTruncation;
				descriptionLabel.MaxLines = 1;
				descriptionLabel.InputTransparent = false;
				var descriptionTap = new Xamarin.Forms.TapGestureRecognizer();
				descriptionTap.Tapped += root.DescriptionLabel_Tapped;
				descriptionLabel.GestureRecognizers.Add(descriptionTap);
				contentGrid.Children.Add(descriptionLabel);

				// The glyph comes from the FontAwesome6Solid font family. WidthRequest 100 is
				// larger than the 40-unit column.
				var menuLabel = new Xamarin.Forms.Label
				{
					HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,
					HorizontalTextAlignment = (Xamarin.Forms.TextAlignment)new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"),
					FontSize = (double)new Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("30"),
					FontFamily = "FontAwesome6Solid",
					Text = "\uF142",
					TextColor = (Xamarin.Forms.Color)FindResource("TextColorGray"),
					VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand,
					VerticalTextAlignment = (Xamarin.Forms.TextAlignment)new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"),
					WidthRequest = 100,
					InputTransparent = false
				};
				Xamarin.Forms.Grid.SetRowSpan(menuLabel, 3);
				Xamarin.Forms.Grid.SetColumn(menuLabel, 2);
				// Visibility combines two values through AllTrueConverter: Day passed through
				// DateToBoolConverter, and IsManagementUnavailable passed through
				// RevertBoolConverter.
				var menuVisibility = new Xamarin.Forms.MultiBinding();
				menuVisibility.Converter = (Xamarin.Forms.IMultiValueConverter)FindResource("AllTrueConverter");
				menuVisibility.Bindings.Add(new Xamarin.Forms.Binding("Day", converter: (Xamarin.Forms.IValueConverter)FindResource("DateToBoolConverter")));
				menuVisibility.Bindings.Add(new Xamarin.Forms.Binding("IsManagementUnavailable", converter: (Xamarin.Forms.IValueConverter)FindResource("RevertBoolConverter")));
				menuLabel.SetBinding(Xamarin.Forms.VisualElement.IsVisibleProperty, menuVisibility);
				var menuTap = new Xamarin.Forms.TapGestureRecognizer();
				menuTap.Tapped += root.ThreeDotsMenuTapped;
				menuLabel.GestureRecognizers.Add(menuTap);
				contentGrid.Children.Add(menuLabel);

				card.Content = contentGrid;
				itemGrid.Children.Add(card);

				// The separator fills row 1 of the outer grid, below the card.
				var separator = new Xamarin.Forms.BoxView();
				Xamarin.Forms.Grid.SetRow(separator, 1);
				separator.Style = (Xamarin.Forms.Style)FindResource("SeparatorBoxViewStyle");
				itemGrid.Children.Add(separator);
				return itemGrid;
			}

			/// <summary>
			/// Looks up the key first in root's own resources. If root or its dictionary is null,
			/// or the key is absent there, it falls back to the application-level resources.
			/// </summary>
			private object FindResource(string key)
			{
				if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out var value))
				{
					return value;
				}
				return Xamarin.Forms.Application.Current.Resources[key];
			}
		}
	}
}
