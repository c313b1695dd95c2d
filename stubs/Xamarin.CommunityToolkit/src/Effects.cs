// Stand-in for Xamarin.CommunityToolkit (TouchEffect, ShadowEffect, IconTintColorEffect): the attached properties the app sets.
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.CommunityToolkit.Effects
{
    /// <summary>
    /// A tap on the element runs Command, a press held for LongPressDuration milliseconds runs
    /// LongPressCommand, each with its parameter. The device's screen offers both.
    /// </summary>
    public static class TouchEffect
    {
        static TouchEffect()
        {
            TextScreen.TapFinders.Add(view => Gesture(GetCommand(view), () => GetCommandParameter(view)));
            TextScreen.LongPressFinders.Add(view => Gesture(GetLongPressCommand(view), () => GetLongPressCommandParameter(view)));
        }

        // The gesture runs the command with the parameter of the moment; no command, no gesture.
        private static Action Gesture(ICommand command, Func<object> parameter)
        {
            if (command == null)
                return null;
            return () =>
            {
                var value = parameter();
                if (command.CanExecute(value))
                    command.Execute(value);
            };
        }

        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TouchEffect), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TouchEffect), null);

        public static readonly BindableProperty LongPressCommandProperty =
            BindableProperty.CreateAttached("LongPressCommand", typeof(ICommand), typeof(TouchEffect), null);

        public static readonly BindableProperty LongPressCommandParameterProperty =
            BindableProperty.CreateAttached("LongPressCommandParameter", typeof(object), typeof(TouchEffect), null);

        public static readonly BindableProperty LongPressDurationProperty =
            BindableProperty.CreateAttached("LongPressDuration", typeof(int), typeof(TouchEffect), 500);

        public static ICommand GetCommand(BindableObject bindable) => (ICommand)bindable.GetValue(CommandProperty);

        public static object GetCommandParameter(BindableObject bindable) => bindable.GetValue(CommandParameterProperty);

        public static ICommand GetLongPressCommand(BindableObject bindable) => (ICommand)bindable.GetValue(LongPressCommandProperty);

        public static object GetLongPressCommandParameter(BindableObject bindable) => bindable.GetValue(LongPressCommandParameterProperty);

        public static int GetLongPressDuration(BindableObject bindable) => (int)bindable.GetValue(LongPressDurationProperty);
    }

    /// <summary>A drop shadow of the given colour and blur radius; the text screen draws none.</summary>
    public static class ShadowEffect
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.CreateAttached("Color", typeof(Color), typeof(ShadowEffect), Color.Default);

        public static readonly BindableProperty RadiusProperty =
            BindableProperty.CreateAttached("Radius", typeof(double), typeof(ShadowEffect), -1d);

        public static Color GetColor(BindableObject bindable) => (Color)bindable.GetValue(ColorProperty);

        public static double GetRadius(BindableObject bindable) => (double)bindable.GetValue(RadiusProperty);
    }

    /// <summary>Tints an image or image button's icon; the text screen draws no icons.</summary>
    public static class IconTintColorEffect
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.CreateAttached("TintColor", typeof(Color), typeof(IconTintColorEffect), Color.Default);

        public static Color GetTintColor(BindableObject bindable) => (Color)bindable.GetValue(TintColorProperty);
    }
}
