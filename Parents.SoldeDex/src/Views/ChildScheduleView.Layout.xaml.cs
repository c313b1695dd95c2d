/*
 * Builds this view's layout in code: a calendar bound mostly to this view's own properties, with
 * string-path bindings using the inherited binding context, below a status label bound to the
 * ancestor ChildProfileViewModel.
 */
using Common.SoldeDex;
using FFImageLoading;
using Parents.SoldeDex.Communication.Enums;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.Helpers;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.Views.Entities;
using Rg.Plugins.Popup.Extensions;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;
using CalendarControl = Common.SoldeDex.Controls.Calendar.Controls.Calendar;

namespace Parents.SoldeDex.Views
{
    public partial class ChildScheduleView : ContentView
    {
        private ChildScheduleView Control;
        private CalendarControl Calendar;

        /// <summary>
        /// The name scope must exist before "Control" is registered in it, so that this view can be
        /// looked up by that name.
        /// </summary>
        private void InitializeComponent()
        {
            Control = this;
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, new Xamarin.Forms.Internals.NameScope());
            Xamarin.Forms.Internals.NameScope.GetNameScope(this).RegisterName("Control", this);
            Resources.Add("TextColorGray", Application.Current.Resources["TextColorGray"]);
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
            Calendar.SetBinding(CalendarControl.CalendarSectionShownProperty, "IsCalendarShown");
            Calendar.SetBinding(CalendarControl.SwipeLeftCommandProperty, new Binding("NextMonthSwipeCommand", source: this));
            Calendar.SetBinding(CalendarControl.SwipeRightCommandProperty, new Binding("PreviousMonthSwipeCommand", source: this));
            Calendar.SetBinding(CalendarControl.DisabledDatesProperty, new Binding("DisabledDates", source: this));
            Calendar.SetBinding(CalendarControl.DatesSettingsProperty, new Binding("DatesSettings", source: this));
            Calendar.SetBinding(CalendarControl.DayLongTappedCommandProperty, "SelectDayCommand");
            Calendar.SetBinding(CalendarControl.SelectedPeriodProperty, new Binding("SelectedPeriod", source: this));
            Calendar.SetValue(CalendarControl.SelectedPeriodOutlineColorProperty, Color.FromRgb(215, 231, 210));
            Calendar.SetDynamicResource(CalendarControl.WeekNumberColorProperty, "ThemeColor");
            Calendar.SetBinding(CalendarControl.CultureProperty, new Binding("Culture", source: this));

            Calendar.HeaderSectionTemplate = new DataTemplate(() => LoadDataTemplate(this));

            Calendar.FooterSectionTemplate = new DataTemplate(LoadCalendarToggleTemplate);

            Calendar.EventTemplate = new DataTemplate(new ScheduleGroupTemplate { root = this }.LoadDataTemplate);

            // The selected day's status description (from ChildScheduleView.xaml), hidden for an unknown status.
            var ancestor = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ChildProfileViewModel));
            var descriptionLabel = new Label { Margin = new Thickness(20, 0, 20, 0), HorizontalOptions = LayoutOptions.Start, LineBreakMode = LineBreakMode.TailTruncation, MaxLines = 1 };
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("SelectedDateStatus.Description", source: ancestor));
            var unknownTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("SelectedDateStatus.Status", source: ancestor), Value = ScheduleDayStatus.Unknown };
            unknownTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
            descriptionLabel.Triggers.Add(unknownTrigger);
            var descriptionTap = new TapGestureRecognizer();
            descriptionTap.Tapped += DescriptionLabel_Tapped;
            descriptionLabel.GestureRecognizers.Add(descriptionTap);

            Content = new StackLayout { Spacing = 15, Children = { descriptionLabel, Calendar } };
        }
    }
}
