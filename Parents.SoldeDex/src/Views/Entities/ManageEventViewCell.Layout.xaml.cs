/*
 * Builds in code the visual tree of an event row. It creates two SideMenuView instances stacked
 * vertically. Each pairs a left slide-out menu of edit and remove buttons with a white main row
 * showing a status dot, a date, the group name and an optional time above a separator. One main
 * row is laid out as a four-column Grid and the other as a horizontal StackLayout. Row values bind
 * to the binding context, while menu state, time visibility and commands bind to the view itself
 * through Cell. Helpers resolve converters, colors and styles through FindResource, so those keys
 * must exist locally or in application resources.
 */
using Parents.SoldeDex.Communication.Enums;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Entities
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageEventViewCell : ContentView
    {
        /// <summary>
        /// Self reference used as the binding source for view-level properties (SideMenuState,
        /// IsTimeVisible and the event commands), as opposed to the event item in the binding
        /// context.
        /// </summary>
        private ManageEventViewCell Cell;
        private SideMenuView GridSideMenuView;
        private Grid GridMainView;
        private Label GroupName;
        private SideMenuView StackLayoutSideMenuView;

        /// <summary>
        /// Both SideMenuView variants bind State to the same SideMenuState, so opening or closing
        /// the menu applies to both. In the grid variant, the menu grid and the main grid take
        /// their HeightRequest from the GroupName label's Height, so the menu buttons match the row
        /// height.
        /// </summary>
        private void InitializeComponent()
        {
            Cell = this;
            Resources.Add("AnyTrueConverter", new VariableMultiValueConverter { ConditionType = MultiBindingCondition.Any });

            GroupName = new Label { HorizontalOptions = LayoutOptions.CenterAndExpand };
            Grid.SetRow(GroupName, 0);
            Grid.SetColumn(GroupName, 2);
            GroupName.SetBinding(Label.TextProperty, "GroupName");

            var menuGrid = CreateMenuGrid();
            menuGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: GroupName));

            GridSideMenuView = new SideMenuView { VerticalOptions = LayoutOptions.CenterAndExpand };
            GridSideMenuView.SetBinding(SideMenuView.StateProperty, new Binding("SideMenuState", source: Cell));
            GridSideMenuView.Children.Add(menuGrid);

            GridMainView = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                ColumnSpacing = 0,
                Padding = new Thickness(10, 10, 0, 0),
                BackgroundColor = Color.White
            };
            GridMainView.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: GroupName));
            GridMainView.SetValue(SideMenuView.PositionProperty, SideMenuPosition.MainView);

            var statusDot = CreateStatusDot();
            Grid.SetColumn(statusDot, 0);
            GridMainView.Children.Add(statusDot);

            var dateLabel = CreateDateLabel(LayoutOptions.CenterAndExpand);
            Grid.SetRow(dateLabel, 0);
            Grid.SetColumn(dateLabel, 1);
            GridMainView.Children.Add(dateLabel);

            GridMainView.Children.Add(GroupName);

            var timeLabel = CreateTimeLabel(LayoutOptions.CenterAndExpand);
            Grid.SetRow(timeLabel, 0);
            Grid.SetColumn(timeLabel, 3);
            GridMainView.Children.Add(timeLabel);

            var separator = CreateSeparator();
            Grid.SetColumnSpan(separator, 4);
            GridMainView.Children.Add(separator);

            GridSideMenuView.Children.Add(GridMainView);

            var rowLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 10, 0, 0)
            };
            Grid.SetRow(rowLayout, 0);
            rowLayout.SetValue(SideMenuView.PositionProperty, SideMenuPosition.MainView);
            rowLayout.GestureRecognizers.Add(new TapGestureRecognizer());
            rowLayout.Children.Add(CreateStatusDot());
            rowLayout.Children.Add(CreateDateLabel(LayoutOptions.Start));

            var groupLabel = new Label { HorizontalOptions = LayoutOptions.CenterAndExpand };
            groupLabel.SetBinding(Label.TextProperty, "GroupName");
            rowLayout.Children.Add(groupLabel);

            rowLayout.Children.Add(CreateTimeLabel(LayoutOptions.End));

            var rowGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1) }
                },
                BackgroundColor = Color.White
            };
            rowGrid.Children.Add(rowLayout);
            rowGrid.Children.Add(CreateSeparator());

            StackLayoutSideMenuView = new SideMenuView { VerticalOptions = LayoutOptions.CenterAndExpand };
            StackLayoutSideMenuView.SetBinding(SideMenuView.StateProperty, new Binding("SideMenuState", source: Cell));
            StackLayoutSideMenuView.Children.Add(CreateMenuGrid());
            StackLayoutSideMenuView.Children.Add(rowGrid);

            Content = new StackLayout
            {
                Children = { GridSideMenuView, StackLayoutSideMenuView }
            };
        }

        /// <summary>
        /// Checks this view's Resources first, so the locally added AnyTrueConverter is found here.
        /// Any other key falls back to the application-wide dictionary.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private Grid CreateMenuGrid()
        {
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                ColumnSpacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            grid.SetValue(SideMenuView.PositionProperty, SideMenuPosition.LeftMenu);
            grid.SetValue(SideMenuView.MenuAppearanceTypeProperty, SideMenuAppearanceType.SlideOut);
            // The menu takes 20% of the row width, split evenly between its two star columns, so
            // each button gets 10%.
            grid.SetValue(SideMenuView.MenuWidthPercentageProperty, 0.2);

            var editButton = CreateMenuButton(0, "\uF044", "EditEventCommand");
            // Only the edit button has a visibility binding, driven by Status through
            // EnumToBoolReconverter with Confirmed as the parameter. The remove button has none.
            editButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Status",
                converter: (IValueConverter)FindResource("EnumToBoolReconverter"),
                converterParameter: SheduleStatus.Confirmed));
            grid.Children.Add(editButton);

            grid.Children.Add(CreateMenuButton(1, "\uF1F8", "RemoveEventCommand"));
            return grid;
        }

        private Button CreateMenuButton(int column, string icon, string commandPath)
        {
            var button = new Button
            {
                FontFamily = "FontAwesome6Solid",
                Text = icon,
                FontSize = 20,
                TextColor = Color.Gray,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            Grid.SetColumn(button, column);
            button.SetBinding(Button.CommandProperty, new Binding(commandPath, source: Cell));
            // "." binds CommandParameter to the binding context itself. The command, taken from
            // Cell, therefore receives this row's event item.
            button.SetBinding(Button.CommandParameterProperty, ".");
            return button;
        }

        private BoxView CreateStatusDot()
        {
            var dot = new BoxView
            {
                HeightRequest = 10,
                WidthRequest = 10,
                CornerRadius = 5,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            // Unmanaged events (Action None) are colored from Action alone, without the Status
            // condition that CreateActionTrigger adds.
            var unmanagedTrigger = new DataTrigger(typeof(BoxView))
            {
                Binding = new Binding("Action"),
                Value = Actions.None
            };
            unmanagedTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource("UnmanagedEventColor") });
            dot.Triggers.Add(unmanagedTrigger);

            // Add and Edit share EditedEventColor, and only Remove has its own color.
            dot.Triggers.Add(CreateActionTrigger(Actions.Add, "EditedEventColor"));
            dot.Triggers.Add(CreateActionTrigger(Actions.Edit, "EditedEventColor"));
            dot.Triggers.Add(CreateActionTrigger(Actions.Remove, "RemovedEventColor"));
            return dot;
        }

        private MultiTrigger CreateActionTrigger(Actions action, string colorKey)
        {
            // The setter applies only while both conditions hold: Action equals the given value,
            // and Status, converted by EnumToBoolConverter against Confirmed, matches "False".
            var trigger = new MultiTrigger(typeof(BoxView));
            trigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("Action"),
                Value = action
            });
            trigger.Conditions.Add(new BindingCondition
            {
                Binding = new Binding("Status",
                    converter: (IValueConverter)FindResource("EnumToBoolConverter"),
                    converterParameter: SheduleStatus.Confirmed),
                Value = "False"
            });
            trigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource(colorKey) });
            return trigger;
        }

        private Label CreateDateLabel(LayoutOptions horizontalOptions)
        {
            var label = new Label { HorizontalOptions = horizontalOptions };
            // Date is first converted by DateStringToDateTimeConverter, then formatted as
            // two-digit day, two-digit month and four-digit year joined by dashes.
            label.SetBinding(Label.TextProperty, new Binding("Date",
                converter: (IValueConverter)FindResource("DateStringToDateTimeConverter"),
                stringFormat: "{0:dd-MM-yyyy}"));
            return label;
        }

        private Label CreateTimeLabel(LayoutOptions horizontalOptions)
        {
            var label = new Label { HorizontalOptions = horizontalOptions };
            // Visibility comes from the view's IsTimeVisible, not from the event item.
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTimeVisible", source: Cell));
            label.Triggers.Add(CreatePartDayTrigger(DayPart.Morning, "MorningTimeString"));
            label.Triggers.Add(CreatePartDayTrigger(DayPart.Afternoon, "AfternoonTimeString"));
            return label;
        }

        private DataTrigger CreatePartDayTrigger(DayPart partDay, string timePath)
        {
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("PartDay"),
                Value = partDay
            };
            // The setter value is a Binding, so while PartDay matches, the text follows the named
            // time property of the item. For any other PartDay, neither trigger sets a text.
            trigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding(timePath) });
            return trigger;
        }

        private BoxView CreateSeparator()
        {
            var separator = new BoxView { Style = (Style)FindResource("SeparatorBoxViewStyle") };
            // Row 1 of both row grids is one unit high, so the separator is drawn as a thin line
            // under the content row.
            Grid.SetRow(separator, 1);
            return separator;
        }
    }
}
