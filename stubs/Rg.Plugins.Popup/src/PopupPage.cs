// Stand-in for Rg.Plugins.Popup (PopupPage): a page shown above the app's pages on the popup stack.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Interfaces.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty IsAnimationEnabledProperty =
            BindableProperty.Create(nameof(IsAnimationEnabled), typeof(bool), typeof(PopupPage), true);

        // The older name of IsAnimationEnabled: both names set the same value.
        public static readonly BindableProperty IsAnimatingProperty = IsAnimationEnabledProperty;

        /// <summary>
        /// No default animation here, so none runs until one is set; the real page defaults to a
        /// ScaleAnimation.
        /// </summary>
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

        /// <summary>
        /// Only stored here; the real page pads its content clear of the system bars.
        /// </summary>
        public static readonly BindableProperty HasSystemPaddingProperty =
            BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty HasKeyboardOffsetProperty =
            BindableProperty.Create(nameof(HasKeyboardOffset), typeof(bool), typeof(PopupPage), true);

        public PopupPage()
        {
            // A half-transparent black veil over the page below.
            BackgroundColor = Color.FromHex("#80000000");
        }

        public bool IsAnimationEnabled
        {
            get => (bool)GetValue(IsAnimationEnabledProperty);
            set => SetValue(IsAnimationEnabledProperty, value);
        }

        public bool IsAnimating
        {
            get => IsAnimationEnabled;
            set => IsAnimationEnabled = value;
        }

        public IPopupAnimation Animation
        {
            get => (IPopupAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        public bool HasSystemPadding
        {
            get => (bool)GetValue(HasSystemPaddingProperty);
            set => SetValue(HasSystemPaddingProperty, value);
        }

        public bool HasKeyboardOffset
        {
            get => (bool)GetValue(HasKeyboardOffsetProperty);
            set => SetValue(HasKeyboardOffsetProperty, value);
        }

        /// <summary>
        /// Fixed true here; the real page returns its CloseWhenBackgroundIsClicked, which is true
        /// by default.
        /// </summary>
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }

        /// <summary>
        /// The back button closes a popup unless an override keeps it (returns true); a page's own
        /// handling would look for a modal page to pop instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }

        protected virtual void OnAppearingAnimationBegin()
        {
        }

        internal void PreparingAnimation(bool animate)
        {
            if (animate && IsAnimationEnabled)
                Animation?.Preparing(Content, this);
        }

        internal async Task AppearingAnimation(bool animate)
        {
            OnAppearingAnimationBegin();
            if (animate && IsAnimationEnabled && Animation != null)
                await Animation.Appearing(Content, this);
        }

        internal async Task DisappearingAnimation(bool animate)
        {
            if (animate && IsAnimationEnabled && Animation != null)
                await Animation.Disappearing(Content, this);
        }

        internal void DisposingAnimation(bool animate)
        {
            if (animate && IsAnimationEnabled)
                Animation?.Disposing(Content, this);
        }
    }
}
