// Stand-in for Xamarin.Forms.PancakeView (Border, BorderMarkupExtension): the outline drawn around a PancakeView.
using System;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms.PancakeView
{
    /// <summary>
    /// Only color and thickness are kept; PancakeView's Border also has DrawingStyle, DashPattern
    /// and gradient settings, which are missing here.
    /// </summary>
    public class Border : BindableObject
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(Border), Color.Default);

        public static readonly BindableProperty ThicknessProperty =
            BindableProperty.Create(nameof(Thickness), typeof(int), typeof(Border), 0);

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public int Thickness
        {
            get => (int)GetValue(ThicknessProperty);
            set => SetValue(ThicknessProperty, value);
        }
    }

    /// <summary>Writes a Border inline: {pancakeView:BorderMarkup Color=..., Thickness=...}.</summary>
    public class BorderMarkupExtension : IMarkupExtension<Border>
    {
        public Color Color { get; set; }

        public int Thickness { get; set; }

        public Border ProvideValue(IServiceProvider serviceProvider)
        {
            return new Border { Color = Color, Thickness = Thickness };
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
