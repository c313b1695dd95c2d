/*
 * Builds in code the item template for one group of schedule events: a header row with a colored
 * dot, a translated caption and two buttons, above the group's list of events and a separator. The
 * dot's color and the caption's text come from data triggers on the bound item's Type. Both
 * buttons take their commands from the nearest ancestor binding context of type
 * ManageChildrenViewModel. Resource lookups try the page stored in root before the application,
 * and each event row is built by ScheduleEventTemplate, which is given the same root.
 */
using Common.SoldeDex.Helpers;
using SelviLia.Framework.Mobile.Native.Resources;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views
{
	public partial class ManageChildrenView : ContentPage, IEventsSiblingsRefreshablePage, IRefreshablePage
	{
		private sealed partial class ScheduleEventsStatusTemplate
		{
			/// <summary>
			/// Page whose resources FindResource searches first. It may be null, in which case only
			/// application resources are searched. It is also handed on to each event row template.
			/// </summary>
			internal ManageChildrenView root;

			/// <summary>
			/// DataTemplate calls this once per group item, so every call builds a new control tree
			/// and no control is shared between items.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var statusIndicator = new BoxView
				{
					HeightRequest = 20,
					WidthRequest = 20,
					CornerRadius = 10,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					Margin = 0
				};
				Grid.SetColumn(statusIndicator, 0);
				// Only the trigger whose value equals the bound Type applies. For example,
				// PlacementRequest gives RequestInProgress. A Type not listed here leaves the
				// BoxView's own background color.
				statusIndicator.Triggers.Add(CreateColorTrigger(EventType.CareMoment, ScheduleIndicatorsColorsHelper.ChildExpected));
				statusIndicator.Triggers.Add(CreateColorTrigger(EventType.PlacementRequest, ScheduleIndicatorsColorsHelper.RequestInProgress));
				statusIndicator.Triggers.Add(CreateColorTrigger(EventType.PreferredPlacement, ScheduleIndicatorsColorsHelper.PreferredDaypart));
				statusIndicator.Triggers.Add(CreateColorTrigger(EventType.CancelledCare, ScheduleIndicatorsColorsHelper.DaypartCancelled));
				statusIndicator.Triggers.Add(CreateColorTrigger(EventType.None, ScheduleIndicatorsColorsHelper.Gray));

				var statusLabel = new Label
				{
					FontSize = 14,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(statusLabel, 1);
				// No trigger covers EventType.None, so a group of that type shows an empty
				// caption.
				statusLabel.Triggers.Add(CreateTextTrigger(EventType.CareMoment, "CareMoments"));
				statusLabel.Triggers.Add(CreateTextTrigger(EventType.PlacementRequest, "PlacementRequests"));
				statusLabel.Triggers.Add(CreateTextTrigger(EventType.PreferredPlacement, "PreferredPlacement"));
				statusLabel.Triggers.Add(CreateTextTrigger(EventType.CancelledCare, "CancelledCare"));

				var typeOfCareButton = new Button
				{
					StyleId = "TypeOfCareButton",
					Text = Translate("TypeOfCare"),
					FontSize = 12,
					WidthRequest = 90,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					Style = (Style)FindResource("NeutralButtonStyle")
				};
				Grid.SetColumn(typeOfCareButton, 3);
				// FindAncestorBindingContext walks up the tree to an element whose BindingContext
				// is a ManageChildrenViewModel, because this item's own binding context is the
				// group rather than the page's view model.
				typeOfCareButton.SetBinding(Button.CommandProperty, new Binding("SelectTypeOfCareCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ManageChildrenViewModel))));
				// The converter receives the button itself and the group's Type. Its result
				// becomes the command parameter.
				typeOfCareButton.SetBinding(Button.CommandParameterProperty, new MultiBinding
				{
					Converter = (IMultiValueConverter)FindResource("TypeOfCareConverter"),
					Bindings =
					{
						new Binding(".", source: typeOfCareButton),
						new Binding("Type")
					}
				});

				var nextStepButton = new Button
				{
					Text = Translate("NextStep"),
					FontSize = 12,
					WidthRequest = 90,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					Style = (Style)FindResource("NeutralButtonStyle")
				};
				Grid.SetColumn(nextStepButton, 4);
				nextStepButton.SetBinding(Button.CommandProperty, new Binding("ManageEventsGroupCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ManageChildrenViewModel))));
				// The next-step command gets only the group's Type as its parameter.
				nextStepButton.SetBinding(Button.CommandParameterProperty, new Binding("Type"));

				var headerGrid = new Grid
				{
					BackgroundColor = Color.White,
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Auto }
					}
				};
				// The header takes row 0 of the container, and eventsGrid takes row 1.
				Grid.SetRow(headerGrid, 0);
				headerGrid.Children.Add(statusIndicator);
				headerGrid.Children.Add(statusLabel);
				headerGrid.Children.Add(typeOfCareButton);
				headerGrid.Children.Add(nextStepButton);

				var eventsLayout = new StackLayout();
				Grid.SetRow(eventsLayout, 0);
				// BindableLayout creates one child from the item template for each entry in the
				// group's Events.
				eventsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Events"));
				// Each row template gets the same root, so its resource lookups follow the same
				// page-then-application order.
				var eventTemplate = new ScheduleEventTemplate { root = root };
				BindableLayout.SetItemTemplate(eventsLayout, new DataTemplate(eventTemplate.LoadDataTemplate));

				var separator = new BoxView
				{
					Style = (Style)FindResource("SeparatorBoxViewStyle")
				};
				// The separator goes below the events list in row 1 of eventsGrid.
				Grid.SetRow(separator, 1);

				var eventsGrid = new Grid
				{
					RowDefinitions =
					{
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Auto }
					}
				};
				Grid.SetRow(eventsGrid, 1);
				eventsGrid.Children.Add(eventsLayout);
				eventsGrid.Children.Add(separator);

				var container = new Grid
				{
					RowDefinitions =
					{
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Auto }
					}
				};
				container.Children.Add(headerGrid);
				container.Children.Add(eventsGrid);

				return container;
			}

			/// <summary>
			/// Builds a trigger that sets the BoxView's background to the given color while the
			/// bound Type equals the given type.
			/// </summary>
			private static DataTrigger CreateColorTrigger(EventType type, Color color)
			{
				return new DataTrigger(typeof(BoxView))
				{
					Binding = new Binding("Type"),
					Value = type,
					Setters =
					{
						new Setter { Property = VisualElement.BackgroundColorProperty, Value = color }
					}
				};
			}

			/// <summary>
			/// The text is translated once, when the trigger is built, so it reflects the language
			/// in effect when the template is created.
			/// </summary>
			private static DataTrigger CreateTextTrigger(EventType type, string textKey)
			{
				return new DataTrigger(typeof(Label))
				{
					Binding = new Binding("Type"),
					Value = type,
					Setters =
					{
						new Setter { Property = Label.TextProperty, Value = Translate(textKey) }
					}
				};
			}

			private static string Translate(string key)
			{
				// The translation is produced at once from the markup extension, with no service
				// provider passed.
				return (string)new TranslateExtension { Text = key }.ProvideValue(null);
			}

			/// <summary>
			/// Returns null when neither the page nor the application has the key, and the callers'
			/// casts then yield null.
			/// </summary>
			private object FindResource(string key)
			{
				if (root != null && root.Resources.TryGetValue(key, out var value))
				{
					return value;
				}

				return Application.Current.Resources.TryGetValue(key, out value) ? value : null;
			}
		}
	}
}
