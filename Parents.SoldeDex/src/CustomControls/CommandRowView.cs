using System.Windows.Input;
using Parents.SoldeDex.Services;
using Xamarin.Forms;

namespace Parents.SoldeDex.CustomControls
{
    /// <summary>
    /// One item of a document list: its title, which opens it when tapped, and buttons that
    /// download it or show its details. Each command gets the item as parameter.
    /// </summary>
    public abstract class CommandRowView : ContentView
    {
        public static readonly BindableProperty OpenDetailsCommandProperty =
            BindableProperty.Create(nameof(OpenDetailsCommand), typeof(ICommand), typeof(CommandRowView));

        public static readonly BindableProperty DownloadCommandProperty =
            BindableProperty.Create(nameof(DownloadCommand), typeof(ICommand), typeof(CommandRowView));

        /// <param name="itemName">The property holding the item.</param>
        /// <param name="openCommandName">The property holding the command that opens the item.</param>
        /// <param name="titlePath">The path of the item's title, from this view.</param>
        /// <param name="titleFormat">The title's format, or null for the plain value.</param>
        protected CommandRowView(string itemName, string openCommandName, string titlePath, string titleFormat = null)
        {
            var title = new Label { VerticalOptions = LayoutOptions.Center };
            title.SetBinding(Label.TextProperty, new Binding(titlePath, stringFormat: titleFormat, source: this));
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(openCommandName, source: this));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(itemName, source: this));
            title.GestureRecognizers.Add(tap);

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 8),
                Children =
                {
                    new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Children = { title } },
                    CreateButton(AppResourcesService.Instance.GetValue("Download"), nameof(DownloadCommand), itemName),
                    CreateButton("\u22EE", nameof(OpenDetailsCommand), itemName)
                }
            };
        }

        public ICommand OpenDetailsCommand
        {
            get => (ICommand)GetValue(OpenDetailsCommandProperty);
            set => SetValue(OpenDetailsCommandProperty, value);
        }

        public ICommand DownloadCommand
        {
            get => (ICommand)GetValue(DownloadCommandProperty);
            set => SetValue(DownloadCommandProperty, value);
        }

        private Button CreateButton(string text, string commandName, string itemName)
        {
            var button = new Button { Text = text };
            button.SetBinding(Button.CommandProperty, new Binding(commandName, source: this));
            button.SetBinding(Button.CommandParameterProperty, new Binding(itemName, source: this));
            return button;
        }
    }
}
