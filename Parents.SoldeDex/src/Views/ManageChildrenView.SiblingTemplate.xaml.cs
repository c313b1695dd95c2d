namespace Parents.SoldeDex.Views
{
#if OTHER_APP
    using Common.SoldeDex.Abstractions.Notifications;
#endif
    using Common.SoldeDex.Helpers;
#if OTHER_APP
    using Common.SoldeDex.I18n.Forms;
#endif

    using Parents.SoldeDex.Communication.Enums;
    using Parents.SoldeDex.Interfaces;
    using Parents.SoldeDex.ViewModels;

#if OTHER_APP
    using Toasts.Forms.Plugin.Abstractions;
#endif

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class ManageChildrenView : ContentPage, IEventsSiblingsRefreshablePage, IRefreshablePage
    {
#if OTHER_APP
        public ManageChildrenView()
        {
            InitializeComponent();
        }
#endif

        /// <summary>
        /// Chaining to this() runs InitializeComponent before the BindingContext is set, so XAML
        /// bindings resolve against the view model.
        /// </summary>
        public ManageChildrenView(ManageChildrenViewModel viewModel) : this()
        {
            BindingContext = viewModel;
        }

        private DataTemplate CreateSiblingDayPartTemplate()
        {
            // The factory runs once per row, so every row gets its own grid, gesture, labels and
            // triggers.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                var tapGesture = new TapGestureRecognizer();
                // Each row's BindingContext is the sibling item, so the command is looked up on
                // the nearest ancestor ManageChildrenViewModel instead.
                tapGesture.SetBinding(
                    TapGestureRecognizer.CommandProperty,
                    new Binding(
                        "SelectChildCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ManageChildrenViewModel))));
                // "." sends the whole row item to the command, so it knows which sibling was
                // tapped.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tapGesture);

                // The checkbox ignores touches so that a tap anywhere on the row goes to the
                // grid's gesture and runs SelectChildCommand; the tick only changes through
                // DayPart.IsSelected.
                var selectedCheckBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Center,
                    InputTransparent = true,
                    Color = (Color)FindStaticResource("ButtonBackgroundColor")
                };
                Grid.SetColumn(selectedCheckBox, 0);
                selectedCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("DayPart.IsSelected"));
                grid.Children.Add(selectedCheckBox);

                var nameLabel = new Label();
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, new Binding("FirstName"));
                nameLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(nameLabel);

                var timeLabel = new Label();
                Grid.SetColumn(timeLabel, 3);
                timeLabel.VerticalOptions = LayoutOptions.Center;

                // Only one trigger matches at a time. If PartDay is neither Morning nor Afternoon,
                // the label keeps its default empty text.
                var morningTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("DayPart.PartDay"),
                    Value = DayPart.Morning
                };
                morningTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextProperty,
                    Value = new Binding("DayPart.MorningTimeString")
                });
                timeLabel.Triggers.Add(morningTrigger);

                var afternoonTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("DayPart.PartDay"),
                    Value = DayPart.Afternoon
                };
                afternoonTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextProperty,
                    Value = new Binding("DayPart.AfternoonTimeString")
                });
                timeLabel.Triggers.Add(afternoonTrigger);

                grid.Children.Add(timeLabel);

                return grid;
            });
        }

        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // Page resources win over application resources. If neither has the key, the
            // application dictionary's indexer throws.
            return Application.Current.Resources[key];
        }
    }
}
