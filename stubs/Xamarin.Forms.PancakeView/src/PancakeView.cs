// Stand-in for Xamarin.Forms.PancakeView (PancakeView): a content view with rounded corners and a border.
namespace Xamarin.Forms.PancakeView
{
    public class PancakeView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(PancakeView), default(CornerRadius));

        public static readonly BindableProperty BorderProperty =
            BindableProperty.Create(nameof(Border), typeof(Border), typeof(PancakeView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((PancakeView)bindable).OnBorderChanged());

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Border Border
        {
            get => (Border)GetValue(BorderProperty);
            set => SetValue(BorderProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            OnBorderChanged();
        }

        // The border's own bindings resolve against the view's binding context.
        private void OnBorderChanged()
        {
            if (Border != null)
                SetInheritedBindingContext(Border, BindingContext);
        }
    }
}
