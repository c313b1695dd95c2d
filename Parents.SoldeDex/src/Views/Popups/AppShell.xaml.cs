/*
 * Shows schedule info as a tooltip popup tied to the tapped element. The constructor builds the
 * page with the iOS safe area off. A Skia canvas paints a sample day border. Each resize hands the
 * ScheduleInfo view to the base class, and a background tap closes the popup.
 */
using Common.SoldeDex.Abstractions;
using Parents.SoldeDex.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduleInfoPopup : BaseToolTipPopup
    {
        public ScheduleInfoPopup(VisualElement tappedElement,
            Common.SoldeDex.Enums.ToolTipPosition toolTipPosition = Common.SoldeDex.Enums.ToolTipPosition.Center) : base(tappedElement, toolTipPosition : toolTipPosition)
        {
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), false);
            InitializeComponent();
        }

        private void OnCanvasViewPaintSurface(object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs args)
        {
            SkiaSharp.SKCanvas canvas = args.Surface.Canvas;
            // Clearing first stops earlier paints from showing through when the surface is
            // redrawn.
            canvas.Clear();

            Common.SoldeDex.Controls.Calendar.Helpers.DayBorderHelper.DrawDayBorder(
            canvas,
            Common.SoldeDex.Controls.Calendar.Enums.DayBorderType.StartedAndFinished,
            borderColor: DayHelper.GetDayOutlineColor(Communication.Enums.ScheduleDayStatus.Instructed));
        }

        private void ScheduleInfoSizeChanged(object sender, EventArgs e)
        {
            ToolTipView = ScheduleInfo;
            // The change notice comes after ToolTipView is set, so anything bound to LayoutBounds
            // reads it with the resized view.
            OnPropertyChanged("LayoutBounds");
        }

        private void BackgroundTapped(object sender, EventArgs e)
        {
            // Pops the top of the popup stack without awaiting it.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }
    }
}
