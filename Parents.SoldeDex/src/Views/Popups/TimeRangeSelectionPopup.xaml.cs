/*
 * Lets the user edit a start and end time for a day part and checks the edited range against
 * bounds taken either from a suggested time or from the range passed in. The range object is
 * edited in place. While the popup is shown, its property changes are listened to and revalidated.
 * A copy taken on appearing lets Cancel restore the old values, and OK raises TimeRangeCompleted
 * with the same object before closing.
 */
using Common.SoldeDex.Abstractions;
using SelviLia.Framework.Mobile.Native.Resources;
using Parents.SoldeDex.Communication.Enums;
using System;
using System.ComponentModel;
using Parents.SoldeDex.Communication.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
    public partial class TimeRangeSelectionPopup : BasePopup
    {
        public delegate void TimeRangeSelectedEventHandler(NewPlacementGroupModel.DayPartTime timeRange);
        public event TimeRangeSelectedEventHandler TimeRangeCompleted;

        private NewPlacementGroupModel.DayPartTime _oldTimeRange;
        private NewPlacementGroupModel.DayPartTime _timeRange;
        public NewPlacementGroupModel.DayPartTime TimeRange
        {
            get => _timeRange;
            set
            {
                if (_timeRange == value)
                    return;

                _timeRange = value;
                OnPropertyChanged(nameof(TimeRange));
                // A null property name tells bindings that every property changed, so the whole
                // view refreshes.
                OnPropertyChanged(null);
                TimeValidation();
            }
        }
        private DayPart _dayPart;
        public DayPart DayPart
        {
            get => _dayPart;
            set
            {
                if (_dayPart == value)
                    return;

                _dayPart = value;
                OnPropertyChanged(nameof(DayPart));
                OnPropertyChanged(null);
            }
        }
        private bool _isValidTime;
        public bool IsValidTime
        {
            get => _isValidTime;
            set
            {
                if (_isValidTime == value)
                    return;

                _isValidTime = value;
                OnPropertyChanged(nameof(IsValidTime));
                OnPropertyChanged(null);
            }
        }
        private readonly TimeSpan defaultFromTime;
        private readonly TimeSpan defaultToTime;
        /// <summary>
        /// The bounds come from the suggested time, so the user can pick any range inside that
        /// window.
        /// </summary>
        public TimeRangeSelectionPopup(NewPlacementGroupModel.DayPartTime timeRange, DayPart dayPart, NewPlacementGroupModel.DayPartTime suggestedTime)
        {
            defaultFromTime = suggestedTime.StartTime;
            defaultToTime = suggestedTime.EndTime;
            // TimeRange is assigned after the bounds so that the validation it triggers compares
            // against the real defaults, not zero spans.
            TimeRange = timeRange;
            DayPart = dayPart;
            InitializeComponent();
        }

        /// <summary>
        /// The bounds are the starting range itself, so the user can only narrow it.
        /// </summary>
        public TimeRangeSelectionPopup(NewPlacementGroupModel.DayPartTime timeRange, DayPart dayPart)
        {
            defaultFromTime = timeRange.StartTime;
            defaultToTime = timeRange.EndTime;

            TimeRange = timeRange;
            DayPart = dayPart;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The snapshot is retaken each time the popup appears and is what Cancel restores.
            _oldTimeRange = new NewPlacementGroupModel.DayPartTime(TimeRange);
            // Edits to StartTime or EndTime arrive here; the handler is removed in OnDisappearing.
            TimeRange.PropertyChanged += TimeRange_PropertyChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            TimeRange.PropertyChanged -= TimeRange_PropertyChanged;
        }

        private void OnCancelButtonClicked(object sender, EventArgs e)
        {
            // Values are written back onto the caller's object, which also raises PropertyChanged
            // and revalidates.
            TimeRange.StartTime = _oldTimeRange.StartTime;
            TimeRange.EndTime = _oldTimeRange.EndTime;
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        private void OnOkButtonClicked(object sender, EventArgs e)
        {
            // Handlers receive the same instance that was edited in place, not a copy.
            TimeRangeCompleted?.Invoke(TimeRange);

            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        private void PickStartTime(object sender, EventArgs e)
        {
            StartTimeSelector.Focus();
        }

        private void PickEndTime(object sender, EventArgs e)
        {
            EndTimeSelector.Focus();
        }

        private void TimeRange_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raising TimeRange refreshes bindings that read its nested times.
            OnPropertyChanged(nameof(TimeRange));
            TimeValidation();
        }

        private void TimeValidation()
        {
            // With bounds 08:00–12:00, 09:00–11:00 is valid, 07:30–11:00 fails the lower bound,
            // and 10:00–10:00 fails because start must be strictly before end.
            if (TimeRange.StartTime >= defaultFromTime && TimeRange.EndTime <= defaultToTime && TimeRange.StartTime < TimeRange.EndTime)
            {
                IsValidTime = true;
                return;
            }

            IsValidTime = false;
        }
    }
}
