/*
 * Draws a day cell's borders by stacking one SkiaSharp canvas in canvasGrid for each BorderTypes
 * entry. Each canvas holds its colour/border pair as its BindingContext. Assigning a new
 * dictionary detaches the old canvases, rebuilds the stack and requests a redraw. Each paint then
 * clears its surface and passes the pair's border type, colour and dash to DayBorderHelper.
 */
using System.Collections.Generic;
using Common.SoldeDex.Controls.Calendar.Helpers;
using Common.SoldeDex.Controls.Calendar.Models;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Common.SoldeDex.Controls.Calendar.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DayBorderView
    {
        public static readonly BindableProperty BorderTypesProperty = BindableProperty
            .Create(nameof(BorderTypes), typeof(Dictionary<Color, Border>), typeof(DayBorderView),
                new Dictionary<Color, Border>(),
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: BorderTypesChanged);

        public Dictionary<Color, Border> BorderTypes
        {
            get => (Dictionary<Color, Border>) GetValue(BorderTypesProperty);
            set
            {
                if (Equals(BorderTypes, value))
                    return;
                SetValue(BorderTypesProperty, value);
                OnPropertyChanged();
            }
        }

        private static void BorderTypesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is DayBorderView view)) return;
            // Values that are not dictionaries, including null, are ignored, so the grid keeps its
            // existing canvases.
            if (!(newValue is Dictionary<Color, Border> borderTypes) || Equals(newValue, oldValue)) return;

            view.BorderTypes = borderTypes;
            // Handlers are detached before Clear so that removed canvases stop calling back into
            // this view.
            foreach (var child in view.canvasGrid.Children)
                if (child is SKCanvasView canvasView)
                    canvasView.PaintSurface -= view.OnCanvasViewPaintSurface;

            view.canvasGrid.Children.Clear();

            foreach (var borderType in view.BorderTypes)
            {
                var canvasView = new SKCanvasView();
                canvasView.PaintSurface += view.OnCanvasViewPaintSurface;
                view.canvasGrid.Children.Add(canvasView);
                // The KeyValuePair itself becomes the canvas context, for example two entries give
                // two overlaid canvases, each drawing one coloured border.
                canvasView.BindingContext = borderType;
                canvasView.InvalidateSurface();
            }
        }

        public DayBorderView()
        {
            InitializeComponent();
        }

        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            var canvas = args.Surface.Canvas;
            // The surface is cleared before the type checks, so a canvas whose context is not a
            // colour/border pair ends up blank instead of showing stale drawing.
            canvas.Clear();

            if (!(sender is SKCanvasView canvasView)) return;
            if (!(canvasView.BindingContext is KeyValuePair<Color, Border> border)) return;
            // The dictionary key supplies the colour, and the Border value supplies both the
            // border type and the dash pattern.
            DayBorderHelper.DrawDayBorder(canvas, border.Value.BorderType, border.Key, border.Value.Dash);
        }
    }
}
