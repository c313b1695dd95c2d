/*
 * Provides a Xamarin.Forms view with two bindable text values and two bindable label styles. The
 * style properties push each new Style straight onto the StartLabel and EndLabel elements through
 * change callbacks. The text properties only store their values. The CLR wrappers skip equal
 * values, then store the value and raise a change notification.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Common.SoldeDex.Controls
{
    public partial class StartEndLabelsView : ContentView
    {
        /// <summary>
        /// Both text properties default to null and bind two-way by default; they have no change
        /// callback.
        /// </summary>
        public static readonly BindableProperty StartTextProperty = BindableProperty.Create(
            nameof(StartText),
            typeof(string),
            typeof(StartEndLabelsView),
            null,
            BindingMode.TwoWay);

        public static readonly BindableProperty EndTextProperty = BindableProperty.Create(
            nameof(EndText),
            typeof(string),
            typeof(StartEndLabelsView),
            null,
            BindingMode.TwoWay);

        public static readonly BindableProperty StartLabelStyleProperty = BindableProperty.Create(
            nameof(StartLabelStyle),
            typeof(Style),
            typeof(StartEndLabelsView),
            null,
            BindingMode.TwoWay,
            propertyChanged: (bindable, _, newValue) =>
                {
                    // A null or non-Style new value fails the pattern match, so clearing the
                    // property leaves the label with its last applied style.
                    if (bindable is StartEndLabelsView control && newValue is Style valueAsStyle)
                    {
                        // StartLabel is a named element created by InitializeComponent, so this
                        // assignment relies on the constructor having run.
                        control.StartLabel.Style = valueAsStyle;
                    }
                });

        public static readonly BindableProperty EndLabelStyleProperty = BindableProperty.Create(
            nameof(EndLabelStyle),
            typeof(Style),
            typeof(StartEndLabelsView),
            null,
            BindingMode.TwoWay,
            propertyChanged: (bindable, _, newValue) =>
                {
                    if (bindable is StartEndLabelsView control && newValue is Style valueAsStyle)
                    {
                        control.EndLabel.Style = valueAsStyle;
                    }
                });

        public string StartText
        {
            get => (string)GetValue(StartTextProperty);
            set
            {
                // Ordinal comparison returns early on an unchanged value, so no store or
                // notification happens for equal text or null to null.
                if (string.Equals(StartText, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(StartTextProperty, value);
                // With no argument, the caller member name supplies "StartText" as the changed
                // property name.
                OnPropertyChanged();
            }
        }

        public string EndText
        {
            get => (string)GetValue(EndTextProperty);
            set
            {
                if (string.Equals(EndText, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetValue(EndTextProperty, value);
                OnPropertyChanged();
            }
        }

        public Style StartLabelStyle
        {
            get => (Style)GetValue(StartLabelStyleProperty);
            set
            {
                // The static object.Equals treats two nulls as equal and otherwise uses Style's
                // own Equals.
                if (Equals(StartLabelStyle, value))
                {
                    return;
                }

                SetValue(StartLabelStyleProperty, value);
                OnPropertyChanged();
            }
        }

        public Style EndLabelStyle
        {
            get => (Style)GetValue(EndLabelStyleProperty);
            set
            {
                if (Equals(EndLabelStyle, value))
                {
                    return;
                }

                SetValue(EndLabelStyleProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Builds the XAML-defined tree, including the labels the style callbacks write to.
        /// </summary>
        public StartEndLabelsView()
        {
            InitializeComponent();
        }
    }
}
