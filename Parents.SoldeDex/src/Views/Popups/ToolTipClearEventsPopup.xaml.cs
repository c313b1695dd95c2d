/*
 * Shows a tooltip popup anchored to a tapped element that offers one "clear all" action; tapping
 * the action or the background closes the popup through the global popup stack.
 */
using System.Windows.Input;
using Common.SoldeDex.Abstractions;
using Common.SoldeDex.Enums;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Parents.SoldeDex.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToolTipClearEventsPopup : BaseToolTipPopup
    {
        private const double _defaultToolTipPadding = 10;
        private ICommand _clearAllCommand;
        public ICommand ClearAllCommand
        {
            get => _clearAllCommand;
            set
            {
                if (Equals(_clearAllCommand, value))
                {
                    return;
                }
                _clearAllCommand = value;
                OnPropertyChanged();
                OnPropertyChanged(null);
            }
        }

        public ToolTipClearEventsPopup(ICommand clearallCommand, Xamarin.Forms.VisualElement tappedElement, ToolTipPosition toolTipPosition = ToolTipPosition.AboveCenter) : base(tappedElement, toolTipPosition)
        {
            // Turns off the iOS safe-area inset so the popup content is not pushed in from the
            // screen edges.
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(false);
            // Assigned before InitializeComponent so the command is already present when the XAML
            // loads.
            ClearAllCommand = clearallCommand;
            InitializeComponent();
        }

        private void ClearAllPressed(object sender, System.EventArgs e)
        {
            // The pop is not awaited, so the command runs without waiting for the closing
            // animation.
            PopupNavigation.Instance.PopAsync(true);
            ClearAllCommand.Execute(null);
        }

        private void BackgroundTapped(object sender, System.EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }
        private void ToolTipSizeChanged(object sender, System.EventArgs e)
        {
            // Refreshed on every size change, then LayoutBounds is re-announced so bindings
            // re-read it with the new size.
            ToolTipView = ToolTip;
            OnPropertyChanged(nameof(LayoutBounds));
        }
    }
}
