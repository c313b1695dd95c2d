/*
 * Builds the day-schedule popup's bottom-sheet layout in code: a date header, time range and
 * description, three absence-reason radio buttons, a caregiver list, a sibling list and Cancel/OK
 * buttons. Every binding uses the popup itself as its source. The reason group's selected value is
 * bound two-way to ScheduleStatusSelection. Triggers move the sibling list up and enlarge
 * whichever list remains when the other has no data.
 */
using Common.SoldeDex.Abstractions;
using FFImageLoading.Forms;
using SelviLia.Framework.Mobile.Native.Resources;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Resources;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
    public partial class DaySchedulePopup : BasePopup
    {
        /// <summary>
        /// Self-reference, assigned first in InitializeComponent, that every binding below uses as
        /// its source.
        /// </summary>
        private DaySchedulePopup Popup;

        public DaySchedulePopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The radio template must be added to Resources before the style reads it back through
        /// FindResource.
        /// </summary>
        private void InitializeComponent()
        {
            Popup = this;

            Animation = new MoveAnimation
            {
                PositionIn = MoveAnimationOptions.Bottom,
                PositionOut = MoveAnimationOptions.Bottom
            };

            var radioButtonTemplate = new ControlTemplate(CreateCheckTemplate);
            Resources.Add("RadioButtonTemplate", radioButtonTemplate);

            var radioButtonStyle = new Style(typeof(RadioButton));
            radioButtonStyle.Setters.Add(new Setter
            {
                Property = TemplatedView.ControlTemplateProperty,
                Value = FindResource<ControlTemplate>("RadioButtonTemplate")
            });
            Resources.Add(radioButtonStyle);

            var container = new PancakeView
            {
                BackgroundColor = FindResource<Color>("PopupBackgroundColor"),
                CornerRadius = new CornerRadius(20, 20, 0, 0),
                VerticalOptions = LayoutOptions.End,
                Padding = new Thickness(20)
            };

            var mainGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            // Day header
            var dateLabel = new Label();
            Grid.SetRow(dateLabel, 0);
            Grid.SetColumnSpan(dateLabel, 2);
            dateLabel.SetBinding(Label.TextProperty, new Binding("ScheduleDay.Date",
                converter: FindResource<IValueConverter>("DateStringToDateTimeConverter"),
                stringFormat: "{0:dd MMMM yyyy}",
                source: Popup));
            dateLabel.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            dateLabel.FontAttributes = FontAttributes.Bold;
            mainGrid.Children.Add(dateLabel);

            var timeRangeLabel = new Label();
            Grid.SetRow(timeRangeLabel, 1);
            Grid.SetColumnSpan(timeRangeLabel, 2);
            timeRangeLabel.SetBinding(Label.TextProperty, new Binding("ScheduleDay.ScheduleTimeRange", source: Popup));
            timeRangeLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            timeRangeLabel.FontAttributes = FontAttributes.Bold;
            mainGrid.Children.Add(timeRangeLabel);

            var descriptionLabel = new Label();
            Grid.SetRow(descriptionLabel, 2);
            Grid.SetColumnSpan(descriptionLabel, 2);
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("ScheduleDay.Description", source: Popup));
            descriptionLabel.TextColor = Color.Green;
            mainGrid.Children.Add(descriptionLabel);

            var firstSeparator = new BoxView();
            Grid.SetRow(firstSeparator, 3);
            Grid.SetColumnSpan(firstSeparator, 2);
            firstSeparator.HeightRequest = 1;
            firstSeparator.BackgroundColor = FindResource<Color>("TextColorGray");
            firstSeparator.Margin = new Thickness(0, 10, 0, 0);
            mainGrid.Children.Add(firstSeparator);

            // Absence reason selection
            var statusGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowSpacing = 10
            };
            Grid.SetRow(statusGrid, 4);
            Grid.SetColumnSpan(statusGrid, 2);
            RadioButtonGroup.SetGroupName(statusGrid, "AbsenceReason");
            statusGrid.SetBinding(RadioButtonGroup.SelectedValueProperty,
                new Binding("ScheduleStatusSelection", BindingMode.TwoWay, source: Popup));

            AddStatusOption(statusGrid, 0, "SheduleStatusAbsent", SheduleStatus.Absent);
            AddStatusOption(statusGrid, 1, "SheduleStatusSick", SheduleStatus.Sick);
            AddStatusOption(statusGrid, 2, "SheduleStatusHolidays", SheduleStatus.Holidays);

            mainGrid.Children.Add(statusGrid);

            var secondSeparator = new BoxView();
            Grid.SetRow(secondSeparator, 5);
            Grid.SetColumnSpan(secondSeparator, 2);
            secondSeparator.HeightRequest = 1;
            secondSeparator.BackgroundColor = FindResource<Color>("TextColorGray");
            secondSeparator.Margin = new Thickness(0, 10, 0, 0);
            mainGrid.Children.Add(secondSeparator);

            // Care givers and siblings
            var listsGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            Grid.SetRow(listsGrid, 6);
            Grid.SetColumnSpan(listsGrid, 2);

            var employeesView = new CollectionView();
            Grid.SetRow(employeesView, 0);
            employeesView.HeightRequest = 150;
            employeesView.SetBinding(ItemsView.ItemsSourceProperty,
                new Binding("TakenCareEmployees", BindingMode.TwoWay, source: Popup));

            var noSiblingsTrigger = new DataTrigger(typeof(CollectionView))
            {
                Binding = new Binding("Siblings",
                    converter: FindResource<IValueConverter>("ObjectToBoolConverter"),
                    source: Popup),
                Value = "false"
            };
            noSiblingsTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 300d });
            employeesView.Triggers.Add(noSiblingsTrigger);

            var employeesHeader = new Label();
            employeesHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("TakenCareEmployees",
                converter: FindResource<IValueConverter>("ObjectToBoolConverter"),
                source: Popup));
            employeesHeader.HorizontalOptions = LayoutOptions.Start;
            employeesHeader.Text = Translate("TakenCareBy");
            employeesView.Header = employeesHeader;
            employeesView.ItemTemplate = CreateEmployeeTemplate();
            listsGrid.Children.Add(employeesView);

            var listsSeparator = new BoxView();
            Grid.SetRow(listsSeparator, 1);
            listsSeparator.HeightRequest = 1;
            listsSeparator.BackgroundColor = FindResource<Color>("TextColorGray");
            listsSeparator.Margin = new Thickness(0, 10, 0, 0);
            listsSeparator.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
            {
                Converter = FindResource<IMultiValueConverter>("AllTrueConverter"),
                Bindings =
                {
                    new Binding("TakenCareEmployees",
                        converter: FindResource<IValueConverter>("ObjectToBoolConverter"),
                        source: Popup),
                    new Binding("Siblings",
                        converter: FindResource<IValueConverter>("ObjectToBoolConverter"),
                        source: Popup)
                }
            });
            listsGrid.Children.Add(listsSeparator);

            var siblingsView = new CollectionView();
            Grid.SetRow(siblingsView, 2);
            siblingsView.HeightRequest = 150;
            siblingsView.SetBinding(ItemsView.ItemsSourceProperty,
                new Binding("Siblings", BindingMode.TwoWay, source: Popup));

            var noEmployeesTrigger = new DataTrigger(typeof(CollectionView))
            {
                Binding = new Binding("TakenCareEmployees",
                    converter: FindResource<IValueConverter>("ObjectToBoolConverter"),
                    source: Popup),
                Value = "false"
            };
            noEmployeesTrigger.Setters.Add(new Setter { Property = Grid.RowProperty, Value = 0 });
            noEmployeesTrigger.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 300d });
            siblingsView.Triggers.Add(noEmployeesTrigger);

            var siblingsHeader = new Label();
            siblingsHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("Siblings",
                converter: FindResource<IValueConverter>("IEnumerableToBoolConverter"),
                source: Popup));
            siblingsHeader.HorizontalOptions = LayoutOptions.Start;
            siblingsHeader.Text = Translate("OtherChildrenSelectionText");
            siblingsView.Header = siblingsHeader;
            siblingsView.ItemTemplate = CreateSiblingItemTemplate();
            listsGrid.Children.Add(siblingsView);

            mainGrid.Children.Add(listsGrid);

            // Buttons
            var cancelButton = new Button();
            Grid.SetRow(cancelButton, 7);
            Grid.SetColumn(cancelButton, 0);
            cancelButton.Clicked += OnCancelButtonClicked;
            cancelButton.Style = FindResource<Style>("NeutralButtonStyle");
            cancelButton.Text = Translate("Cancel");
            cancelButton.VerticalOptions = LayoutOptions.End;
            cancelButton.Margin = new Thickness(0, 10, 0, 0);
            mainGrid.Children.Add(cancelButton);

            var okButton = new Button();
            Grid.SetRow(okButton, 7);
            Grid.SetColumn(okButton, 1);
            okButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("ScheduleStatusSelection",
                converter: FindResource<IValueConverter>("EnumToBoolReconverter"),
                converterParameter: "0",
                source: Popup));
            okButton.Clicked += OnOkButtonClicked;
            okButton.Style = FindResource<Style>("PositiveButtonStyle");
            okButton.Text = Translate("Ok");
            okButton.VerticalOptions = LayoutOptions.End;
            okButton.Margin = new Thickness(0, 10, 0, 0);
            mainGrid.Children.Add(okButton);

            container.Content = mainGrid;
            Content = container;
        }

        /// <summary>
        /// Places the translated label in column 0 and the radio button in column 1 of the given
        /// row; the button's Value is the status the group reports when selected.
        /// </summary>
        private static void AddStatusOption(Grid statusGrid, int row, string textKey, SheduleStatus status)
        {
            var label = new Label();
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            label.VerticalOptions = LayoutOptions.Center;
            label.Text = Translate(textKey);
            label.FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label));
            statusGrid.Children.Add(label);

            var radioButton = new RadioButton();
            Grid.SetRow(radioButton, row);
            Grid.SetColumn(radioButton, 1);
            radioButton.VerticalOptions = LayoutOptions.Center;
            radioButton.Value = status;
            statusGrid.Children.Add(radioButton);
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Looks in the popup's own dictionary first, then in the application's dictionary.
        /// </summary>
        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }

            return (T)Application.Current.Resources[key];
        }
    }
}
