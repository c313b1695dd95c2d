/*
 * Renders ItemTemplate against the view's current BindingContext and rebuilds Content whenever
 * either of them changes. Nothing is built until a binding context exists.
 */
using Xamarin.Forms;

namespace Common.SoldeDex.Controls.Calendar.Controls
{
    internal class DataTemplateView : ContentView
    {
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty
            .Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(DataTemplateView),
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnItemTemplateChanged);

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate) GetValue(ItemTemplateProperty);
            set
            {
                // Returning early for an equal value avoids a redundant SetValue and a second
                // PropertyChanged notification.
                if (Equals(ItemTemplate, value))
                    return;
                SetValue(ItemTemplateProperty, value);
                OnPropertyChanged();
            }
        }

        internal DataTemplateView()
        {
        }

        private static void OnItemTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is DataTemplateView view)
                view.CreateContent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            CreateContent();
        }

        private void CreateContent()
        {
            // Without a binding context the previous Content is left in place rather than cleared.
            if (BindingContext == null)
                return;

            // A missing template gives null, which falls to the default case and clears Content.
            var dataTemplateContent = ItemTemplate?.CreateContent(BindingContext);
            switch (dataTemplateContent)
            {
                case View view:
                    Content = view;
                    break;
                case ViewCell viewCell:
                    // A template whose root is a ViewCell contributes only the cell's View, since
                    // a cell cannot be ContentView content.
                    Content = viewCell.View;
                    break;
                default:
                    Content = null;
                    break;
            }
        }
    }
}
