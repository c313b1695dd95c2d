/*
 * Each property setter goes through SetProperty, which stores the value and raises PropertyChanged
 * with that property's name only when the value differs, so bound views redraw only on real
 * changes. Events, BorderColors and BorderTypes notify only when the whole instance is replaced;
 * adding to or removing from the current list or dictionary raises nothing. A fresh model is
 * visible, enabled and unselected, with events shown, black text on a transparent background and a
 * size of 40.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common.SoldeDex.Controls.Calendar.Interfaces;
using Xamarin.Forms;

namespace Common.SoldeDex.Controls.Calendar.Models
{
    /// <summary>
    /// What one DayView shows. The calendar fills it for the shown month; a long press hands the
    /// whole model (an IDayModel) to DayLongTappedCommand.
    /// </summary>
    public class DayModel : IDayModel, INotifyPropertyChanged
    {
        private DateTime _date;
        private bool _isSelected;
        private bool _isDisabled;
        private bool _isVisible = true;
        private bool _isEventsAvailable = true;
        private bool _isInsideSelection;
        private Color _textColor = Color.Black;
        private Color _backgroundColor = Color.Transparent;
        private Color _backgroundFullEventColor = Color.Transparent;
        private double _dayViewSize = 40;
        private FlexDirection _eventLayoutDirection = FlexDirection.Column;
        private Style _daysLabelStyle;
        /// <summary>
        /// The collections start empty rather than null, so bindings and readers can enumerate them
        /// without a null check.
        /// </summary>
        private IEnumerable<IColoredIndicator> _events = new List<IColoredIndicator>();
        private List<Color> _borderColors = new List<Color>();
        private Dictionary<Color, Border> _borderTypes = new Dictionary<Color, Border>();
        private ICommand _dayTappedCommand;
        private ICommand _dayLongTappedCommand;

        public event PropertyChangedEventHandler PropertyChanged;

        public DateTime Date { get => _date; set => SetProperty(ref _date, value); }

        /// <summary>
        /// DayPart is null for every DayModel; this class never sets it.
        /// </summary>
        public string DayPart => null;

        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }

        public bool IsDisabled { get => _isDisabled; set => SetProperty(ref _isDisabled, value); }

        public bool IsVisible { get => _isVisible; set => SetProperty(ref _isVisible, value); }

        public bool IsEventsAvailable { get => _isEventsAvailable; set => SetProperty(ref _isEventsAvailable, value); }

        public bool IsInsideSelection { get => _isInsideSelection; set => SetProperty(ref _isInsideSelection, value); }

        public Color TextColor { get => _textColor; set => SetProperty(ref _textColor, value); }

        public Color BackgroundColor { get => _backgroundColor; set => SetProperty(ref _backgroundColor, value); }

        public Color BackgroundFullEventColor { get => _backgroundFullEventColor; set => SetProperty(ref _backgroundFullEventColor, value); }

        public double DayViewSize { get => _dayViewSize; set => SetProperty(ref _dayViewSize, value); }

        public FlexDirection EventLayoutDirection { get => _eventLayoutDirection; set => SetProperty(ref _eventLayoutDirection, value); }

        public Style DaysLabelStyle { get => _daysLabelStyle; set => SetProperty(ref _daysLabelStyle, value); }

        public IEnumerable<IColoredIndicator> Events { get => _events; set => SetProperty(ref _events, value); }

        public List<Color> BorderColors { get => _borderColors; set => SetProperty(ref _borderColors, value); }

        /// <summary>
        /// One outline per colour, drawn by DayBorderView.
        /// </summary>
        public Dictionary<Color, Border> BorderTypes { get => _borderTypes; set => SetProperty(ref _borderTypes, value); }

        public ICommand DayTappedCommand { get => _dayTappedCommand; set => SetProperty(ref _dayTappedCommand, value); }

        public ICommand DayLongTappedCommand { get => _dayLongTappedCommand; set => SetProperty(ref _dayLongTappedCommand, value); }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setting IsSelected raises
        /// "IsSelected" without naming it here.
        /// </summary>
        private void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // EqualityComparer<T>.Default compares Color and the other structs by value, but List
            // and Dictionary by reference. Setting TextColor to Color.Black on a fresh model
            // raises nothing. Assigning a new list with the same items does raise an event.
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
