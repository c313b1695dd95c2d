using Common.SoldeDex;
using Common.SoldeDex.Controls.Calendar.EventArgs;
using FFImageLoading;
using Parents.SoldeDex.Common;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Helpers;
using Parents.SoldeDex.Helpers.ToastMessage;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.Views.Entities;
using Plugin.DeviceInfo;
using Rg.Plugins.Popup.Extensions;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;
using CalendarControl = Common.SoldeDex.Controls.Calendar.Controls.Calendar;

namespace Parents.SoldeDex.Views
{
    public partial class ChildScheduleView : ContentView
    {
        /// <summary>
        /// Builds the calendar in code; ChoosedMonth, SelectedDate(s), Events and swipe commands
        /// bind to this view, while vertical swipes and long taps bind to the inherited
        /// BindingContext.
        /// </summary>
        private void InitializeComponent()
        {
            Control = this;
            Calendar = new CalendarControl();

            Calendar.SetValue(CalendarControl.AnimateCalendarProperty, true);
            Calendar.SetBinding(CalendarControl.ShownDateProperty, new Binding("ChoosedMonth", source: this));
            Calendar.SetValue(CalendarControl.TodayTextColorProperty, Color.White);
            Calendar.SetValue(CalendarControl.TodayFillColorProperty, Color.FromRgba(90, 50, 121, 255));
            Calendar.SetValue(CalendarControl.SelectedTodayTextColorProperty, Color.FromRgba(81, 55, 111, 255));
            Calendar.SetValue(CalendarControl.TodayOutlineColorProperty, Color.Transparent);
            Calendar.SetValue(CalendarControl.DaysTitleMaximumLengthProperty, global::Common.SoldeDex.Controls.Calendar.Enums.DaysTitleMaxLength.Two);
            Calendar.SetValue(CalendarControl.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
            Calendar.SetBinding(CalendarControl.SelectedDateProperty, new Binding("SelectedDate", BindingMode.TwoWay, source: this));
            Calendar.SetBinding(CalendarControl.SelectedDatesProperty, new Binding("SelectedDates", BindingMode.TwoWay, source: this));
            Calendar.SetValue(CalendarControl.SelectedDayTextColorProperty, Color.FromRgb(81, 55, 111));
            Calendar.SetValue(CalendarControl.SelectedDayBackgroundColorProperty, Color.FromRgb(204, 190, 210));
            Calendar.SetValue(CalendarControl.SelectedDayOutlineColorProperty, Color.Transparent);
            Calendar.SetBinding(CalendarControl.EventsProperty, new Binding("Events", source: this));
            Calendar.SetBinding(CalendarControl.SwipeUpCommandProperty, "ShowHideCalendarCommand");
            Calendar.SetBinding(CalendarControl.SwipeDownCommandProperty, "ShowHideCalendarCommand");
            Calendar.SetBinding(CalendarControl.SwipeLeftCommandProperty, new Binding("NextMonthSwipeCommand", source: this));
            Calendar.SetBinding(CalendarControl.SwipeRightCommandProperty, new Binding("PreviousMonthSwipeCommand", source: this));
            Calendar.SetBinding(CalendarControl.DisabledDatesProperty, new Binding("DisabledDates", source: this));
            Calendar.SetBinding(CalendarControl.DatesSettingsProperty, new Binding("DatesSettings", source: this));
            Calendar.SetBinding(CalendarControl.DayLongTappedCommandProperty, "SelectDayCommand");
            Calendar.SetBinding(CalendarControl.SelectedPeriodProperty, new Binding("SelectedPeriod", source: this));
            Calendar.SetValue(CalendarControl.SelectedPeriodOutlineColorProperty, Color.FromRgb(215, 231, 210));
            Calendar.SetDynamicResource(CalendarControl.WeekNumberColorProperty, "ThemeColor");
            Calendar.SetBinding(CalendarControl.CultureProperty, new Binding("Culture", source: this));

            Calendar.HeaderSectionTemplate = new DataTemplate(() =>
            {
                StackLayout stackLayot = new StackLayout();
                stackLayot.SetBinding(StackLayout.BackgroundColorProperty, new Binding("PrimaryColor", source: Calendar));
                stackLayot.HorizontalOptions = LayoutOptions.FillAndExpand;
                stackLayot.VerticalOptions = LayoutOptions.Center;
                stackLayot.Padding = new Thickness(0, 15, 0, 15);
                stackLayot.BackgroundColor = Color.FromRgb(90, 50, 121);

                Label monthNameLabel = new Label();
                monthNameLabel.SetBinding(Label.TextProperty, new Binding("MonthName", source: Calendar));
                monthNameLabel.SetBinding(Label.TextColorProperty, new Binding("OnPrimaryColor", source: Calendar));
                monthNameLabel.SetBinding(Label.BackgroundColorProperty, new Binding("PrimaryColor", source: Calendar));
                monthNameLabel.ProcessFonts();
                monthNameLabel.VerticalTextAlignment = TextAlignment.Center;
                monthNameLabel.HorizontalTextAlignment = TextAlignment.Center;
                monthNameLabel.FontSize = 17;
                monthNameLabel.BackgroundColor = Color.FromRgb(90, 50, 121);
                monthNameLabel.IsVisible = false;

                Label yearLabel = new Label();
                yearLabel.SetBinding(Label.TextProperty, new Binding("Year", source: Calendar));
                yearLabel.SetBinding(Label.TextColorProperty, new Binding("OnPrimaryColor", source: Calendar));
                yearLabel.SetBinding(Label.BackgroundColorProperty, new Binding("PrimaryColor", source: Calendar));
                yearLabel.ProcessFonts();
                yearLabel.VerticalTextAlignment = TextAlignment.Center;
                yearLabel.HorizontalTextAlignment = TextAlignment.Center;
                yearLabel.FontSize = 17;
                yearLabel.BackgroundColor = Color.FromRgb(90, 50, 121);
                yearLabel.IsVisible = true;

                stackLayot.Children.Add(monthNameLabel);
                stackLayot.Children.Add(yearLabel);
                return stackLayot;
            });

            Calendar.FooterSectionTemplate = new DataTemplate(() =>
            {
                Grid view = new Grid { Padding = new Thickness(30, 5, 30, 0), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.Transparent, Margin = new Thickness(0, 10, 0, 10) };
                view.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
                view.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                view.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                view.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                view.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                view.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                view.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                view.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                GrayFrame grayFrame2 = new GrayFrame { Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.FromRgb(242, 242, 242), CornerRadius = 100, HeightRequest = 7, WidthRequest = 40 };

                view.Children.Add(new GrayFrame { Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.FromRgb(242, 242, 242), CornerRadius = 100, HeightRequest = 7, WidthRequest = 40, Margin = new Thickness(2, 0, 2, 0) }, 0, 0);
                view.Children.Add(new GrayFrame { Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.FromRgb(242, 242, 242), CornerRadius = 100, HeightRequest = 7, WidthRequest = 40, Margin = new Thickness(2, 0, 2, 0) }, 1, 0);
                view.Children.Add(new GrayFrame { Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.FromRgb(242, 242, 242), CornerRadius = 100, HeightRequest = 7, WidthRequest = 40, Margin = new Thickness(2, 0, 2, 0) }, 2, 0);
                view.Children.Add(new GrayFrame { Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.FromRgb(242, 242, 242), CornerRadius = 100, HeightRequest = 7, WidthRequest = 40, Margin = new Thickness(2, 0, 2, 0) }, 3, 0);
                view.Children.Add(new GrayFrame { Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.FromRgb(242, 242, 242), CornerRadius = 100, HeightRequest = 7, WidthRequest = 40, Margin = new Thickness(2, 0, 2, 0) }, 4, 0);
                view.Children.Add(new GrayFrame { Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.FromRgb(242, 242, 242), CornerRadius = 100, HeightRequest = 7, WidthRequest = 40, Margin = new Thickness(2, 0, 2, 0) }, 5, 0);
                view.Children.Add(new GrayFrame { Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, BackgroundColor = Color.FromRgb(242, 242, 242), CornerRadius = 100, HeightRequest = 7, WidthRequest = 40, Margin = new Thickness(2, 0, 2, 0) }, 6, 0);
                view.Children.Add(grayFrame2, 7, 0);

                return view;
            });

            Calendar.DescriptionSectionTemplate = new DataTemplate(() =>
            {
                StackLayout view = new StackLayout { Spacing = 0, BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Center };

                Label titleLabel = new Label
                {
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.FromRgb(51, 51, 51),
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Text = LanguageResourceManager.Parents.Language.Parents_ChildSchedule_Week,
                    LineBreakMode = Xamarin.Forms.LineBreakMode.TailTruncation,
                    Font = ResourceManager.GetFontSourceMedium(),
                    Margin = new Thickness(0, 0, 0, 5)
                };

                Label titleLabel1 = new Label
                {
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.FromRgb(51, 51, 51),
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Text = LanguageResourceManager.Parents.Language.Parents_ChildSchedule_Daily,
                    LineBreakMode = Xamarin.Forms.LineBreakMode.TailTruncation,
                    Font = ResourceManager.GetFontSourceMedium()
                };

                switch (Calendar.Culture.Name)
                {
                    case "pl-PL":
                        titleLabel1.Margin = new Thickness(0, 0, 0, 9);
                        break;
                    case "en-GB":
                        titleLabel1.Margin = new Thickness(0, 0, 0, 12);
                        break;
                    case "es-ES":
                        titleLabel1.Margin = new Thickness(0, 0, 0, 10);
                        break;
                    case "it-IT":
                        titleLabel1.Margin = new Thickness(0, 0, 0, 9);
                        break;
                    case "fr-FR":
                        titleLabel1.Margin = new Thickness(0, 0, 0, 16);
                        break;
                    case "de-DE":
                        titleLabel1.Margin = new Thickness(0, 0, 0, 9);
                        break;
                    case "bg":
                        titleLabel1.Margin = new Thickness(0, 0, 0, 9);
                        break;
                    default:
                        titleLabel1.Margin = new Thickness(0, 0, 0, 9);
                        break;
                }

                view.Children.Add(titleLabel);
                view.Children.Add(titleLabel1);

                return view;
            });

            Calendar.EventTemplate = new DataTemplate(() =>
            {
                Frame view = new Frame { Margin = 0, CornerRadius = 6, Padding = 0, BackgroundColor = Color.FromRgba(126, 211, 33, 255) };

                Grid grid = new Grid { RowSpacing = 0, ColumnSpacing = 0, BackgroundColor = Color.White, HorizontalOptions = LayoutOptions.Fill };
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(44) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(44) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                BoxView boxView = new BoxView { BackgroundColor = Color.FromRgb(244, 249, 242), Margin = 0, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, WidthRequest = 44, HeightRequest = 44 };

                Label iconLabel = new Label { Style = ResourceManager.GetLabelStyleRound(), TextColor = Color.FromRgba(126, 211, 33, 255), HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center, FontSize = 20};

                Label descriptionLabel = new Label { FontSize = 16, Margin = new Thickness(14, 0, 0, 0), TextColor = Color.FromRgb(25, 25, 25), BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Start, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.TailTruncation, Font = ResourceManager.GetFontSourceMedium() };

                switch (Calendar.Culture.Name)
                {
                    case "pl-PL":
                        descriptionLabel.Text = LanguageResourceManager.Parents.Language.Parents_ChildSchedule_Extra;
                        break;
                    case "en-GB":
                        descriptionLabel.Text = LanguageResourceManager.Parents.Language.Parents_ChildSchedule_Extra;
                        break;
                    case "es-ES":
                        descriptionLabel.Text = LanguageResourceManager.Parents.Language.Parents_ChildSchedule_Extra;
                        break;
                    case "it-IT":
                        descriptionLabel.Text = LanguageResourceManager.Parents.Language.Parents_ChildSchedule_Extra;
                        break;
                    case "fr-FR":
                        descriptionLabel.Text = LanguageResourceManager.Parents.Language.Parents_ChildSchedule_Extra;
                        break;
                    case "de-DE":
                        descriptionLabel.Text = LanguageResourceManager.Parents.Language.Parents_ChildSchedule_Extra;
                        break;
                    case "bg":
                        descriptionLabel.Text = LanguageResourceManager.Parents.Language.cellTitle1;
                        break;
                    default:
                        descriptionLabel.Text = LanguageResourceManager.Parents.Language.cellTitle1;
                        break;
                }

                grid.Children.Add(boxView, 0, 0);
                grid.Children.Add(iconLabel, 0, 0);
                grid.Children.Add(descriptionLabel, 1, 0);

                view.Content = grid;

                return view;
            });

            Content = Calendar;
        }
    }
}
