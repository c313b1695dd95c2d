// Stand-in for Xamarin.CommunityToolkit (Expander): a header that, when tapped, shows or hides the content below it.
using System;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    /// <summary>
    /// Lays out Header and, while IsExpanded, Content below it. A tap on the header flips
    /// IsExpanded and raises Tapped. With no Content, the first expansion builds it from
    /// ContentTemplate. The screen here draws no frames, so AnimationLength is kept but the
    /// change is immediate.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class Expander : StackLayout
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), null,
                propertyChanged: (bindable, oldValue, newValue) => ((Expander)bindable).OnHeaderChanged((View)oldValue, (View)newValue));

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(Expander), null,
                propertyChanged: (bindable, oldValue, newValue) => ((Expander)bindable).OnContentChanged((View)oldValue));

        public static readonly BindableProperty ContentTemplateProperty =
            BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(Expander), null,
                propertyChanged: (bindable, oldValue, newValue) => ((Expander)bindable).UpdateContent());

        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((Expander)bindable).UpdateContent());

        public static readonly BindableProperty AnimationLengthProperty =
            BindableProperty.Create(nameof(AnimationLength), typeof(uint), typeof(Expander), 250u);

        private readonly TapGestureRecognizer _headerTap = new TapGestureRecognizer();

        public Expander()
        {
            Spacing = 0;
            _headerTap.Tapped += OnHeaderTapped;
        }

        public event EventHandler Tapped;

        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public DataTemplate ContentTemplate
        {
            get => (DataTemplate)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public uint AnimationLength
        {
            get => (uint)GetValue(AnimationLengthProperty);
            set => SetValue(AnimationLengthProperty, value);
        }

        /// <summary>Measures the expander again, after its content changed size.</summary>
        public void ForceUpdateSize()
        {
            InvalidateMeasure();
        }

        private void OnHeaderTapped(object sender, EventArgs e)
        {
            IsExpanded = !IsExpanded;
            Tapped?.Invoke(this, EventArgs.Empty);
        }

        private void OnHeaderChanged(View oldHeader, View newHeader)
        {
            if (oldHeader != null)
            {
                oldHeader.GestureRecognizers.Remove(_headerTap);
                Children.Remove(oldHeader);
            }
            if (newHeader != null)
            {
                newHeader.GestureRecognizers.Add(_headerTap);
                // The header is always the first child, with the content added after it. The
                // toolkit's Expander also has a Direction property that can place the content
                // above or beside the header, which has no counterpart here.
                Children.Insert(0, newHeader);
            }
        }

        private void OnContentChanged(View oldContent)
        {
            if (oldContent != null)
                Children.Remove(oldContent);
            UpdateContent();
        }

        private void UpdateContent()
        {
            if (IsExpanded && Content == null && ContentTemplate != null)
            {
                // Setting Content comes back here through OnContentChanged.
                Content = (View)ContentTemplate.CreateContent();
                return;
            }

            var content = Content;
            if (content == null)
                return;
            if (IsExpanded && !Children.Contains(content))
                Children.Add(content);
            else if (!IsExpanded)
                Children.Remove(content);
            ForceUpdateSize();
        }
    }
}
