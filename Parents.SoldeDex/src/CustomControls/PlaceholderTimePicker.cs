/*
 * Keeps a nullable TimeSpan in step with a TimePicker inside a bordered Frame, with the
 * Placeholder label stacked above the picker. A change to the picker's Time writes NullableTime. A
 * non-null NullableTime writes the picker's Time, and null leaves the picker as it is. The echo of
 * either write carries the same value, so no further change follows.
 */
using System;
using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// A time picker that may hold no time: it shows its placeholder until a time is picked, and
    /// draws a border in BorderColor.
    /// </summary>
    public class PlaceholderTimePicker : ContentView
    {
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(PlaceholderTimePicker));

        /// <summary>
        /// Two-way by default, so a pick flows out to the bound source; null means no time is
        /// chosen.
        /// </summary>
        public static readonly BindableProperty NullableTimeProperty =
            BindableProperty.Create(nameof(NullableTime), typeof(TimeSpan?), typeof(PlaceholderTimePicker), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((PlaceholderTimePicker)bindable).OnNullableTimeChanged());

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(PlaceholderTimePicker), Color.Default);

        private readonly TimePicker _picker = new TimePicker();
        private readonly Label _placeholder = new Label();

        public PlaceholderTimePicker()
        {
            _placeholder.SetBinding(Label.TextProperty, new Binding(nameof(Placeholder), source: this));
            _picker.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == TimePicker.TimeProperty.PropertyName)
                {
                    // Writes back to NullableTime, whose change callback sets the same Time again
                    // and so raises no further change.
                    NullableTime = _picker.Time;
                }
            };
            var frame = new Frame { Padding = new Thickness(10, 0), HasShadow = false, Content = new StackLayout { Children = { _placeholder, _picker } } };
            frame.SetBinding(Frame.BorderColorProperty, new Binding(nameof(BorderColor), source: this));
            Content = frame;
            // NullableTime is still null at this point, so this leaves the picker at its own
            // initial time.
            OnNullableTimeChanged();
        }

        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }

        public TimeSpan? NullableTime { get => (TimeSpan?)GetValue(NullableTimeProperty); set => SetValue(NullableTimeProperty, value); }

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }

        private void OnNullableTimeChanged()
        {
            if (NullableTime.HasValue)
            {
                _picker.Time = NullableTime.Value;
            }
        }
    }
}
