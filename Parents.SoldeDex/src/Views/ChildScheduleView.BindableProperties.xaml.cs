/*
 * Declares the bindable properties through which a page or view model binds a month, events,
 * selected and disabled dates, per-day settings, a period and three commands to this view. Each is
 * registered with a two-way default binding mode, so values the view sets are pushed back to the
 * bound source. The nameof arguments tie each registration to the matching instance property of
 * the partial class.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Windows.Input;

using Xamarin.Forms;


using Common.SoldeDex.Controls.Calendar.Models;
using Common.SoldeDex.Controls.Calendar.Interfaces;
using Common.SoldeDex.Helpers;

namespace Parents.SoldeDex.Views
{
    public partial class ChildScheduleView : ContentView
    {
        #region Static Properties
        public static readonly BindableProperty ChoosedMonthProperty = BindableProperty.Create(nameof(ChoosedMonth), typeof(DateTime), typeof(ChildScheduleView),
                                                                                               null, BindingMode.TwoWay);
        /// <summary>
        /// EventsChanged runs only when a different value is assigned; adding items to the same
        /// collection instance does not invoke it.
        /// </summary>
        public static readonly BindableProperty EventsProperty = BindableProperty.Create(nameof(Events), typeof(EventCollection), typeof(ChildScheduleView),
                                                                                         null, BindingMode.TwoWay, propertyChanged: EventsChanged);
        /// <summary>
        /// Nullable, with null as the default, so an unset selection can be told apart from any
        /// real date.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(ChildScheduleView),
                                                                                               null, BindingMode.TwoWay, propertyChanged: SelectedDateChanged);
        /// <summary>
        /// As with Events, adding a date to the existing list raises no change, so
        /// SelectedDatesChanged runs only when a new list is assigned.
        /// </summary>
        public static readonly BindableProperty SelectedDatesProperty = BindableProperty.Create(nameof(SelectedDates), typeof(List<DateTime>), typeof(ChildScheduleView),
                                                                                                null, BindingMode.TwoWay, propertyChanged: SelectedDatesChanged);
        /// <summary>
        /// There is no change callback, so assigning this alone starts no update in the view.
        /// </summary>
        public static readonly BindableProperty DisabledDatesProperty = BindableProperty.Create(nameof(DisabledDates), typeof(List<DateTime>), typeof(ChildScheduleView),
                                                                                                null, BindingMode.TwoWay);
        /// <summary>
        /// DatesSettingsChanged receives the old and new lists when the bound value is replaced.
        /// </summary>
        public static readonly BindableProperty DatesSettingsProperty = BindableProperty.Create(nameof(DatesSettings), typeof(List<IDayModel>), typeof(ChildScheduleView),
                                                                                               null, BindingMode.TwoWay, propertyChanged: DatesSettingsChanged);

        public static readonly BindableProperty SelectedPeriodProperty = BindableProperty.Create(nameof(SelectedPeriod), typeof(Period), typeof(ChildScheduleView),
                                                                                                null, BindingMode.TwoWay);
        /// <summary>
        /// This and the two command properties below carry no change callback.
        /// </summary>
        public static readonly BindableProperty OpenDayScheduleCommandProperty = BindableProperty.Create(nameof(OpenDayScheduleCommand), typeof(ICommand), typeof(ChildScheduleView),
                                                                                                         null, BindingMode.TwoWay);

        public static readonly BindableProperty EventMenuCommandProperty = BindableProperty.Create(nameof(EventMenuCommand), typeof(ICommand), typeof(ChildScheduleView),
                                                                                                    null, BindingMode.TwoWay);

        public static readonly BindableProperty LongPressEventCommandProperty = BindableProperty.Create(nameof(LongPressEventCommand), typeof(ICommand), typeof(ChildScheduleView),
                                                                                                        null, BindingMode.TwoWay);
        #endregion
    }
}
