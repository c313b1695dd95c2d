using System.Windows.Input;
using Parents.SoldeDex.Services;
using Xamarin.Forms;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Views.Entities
{
    /// <summary>
    /// One bookshelf document: tapping its name opens it; buttons download it or show its details.
    /// </summary>
    public class BookshelfViewCell : ContentView
    {
        public static readonly BindableProperty DocumentProperty =
            BindableProperty.Create(nameof(Document), typeof(AllDocumentsResponse.DocumentModel), typeof(BookshelfViewCell));

        public static readonly BindableProperty OpenCommandProperty =
            BindableProperty.Create(nameof(OpenCommand), typeof(ICommand), typeof(BookshelfViewCell));

        public static readonly BindableProperty OpenDetailsCommandProperty =
            BindableProperty.Create(nameof(OpenDetailsCommand), typeof(ICommand), typeof(BookshelfViewCell));

        public static readonly BindableProperty DownloadCommandProperty =
            BindableProperty.Create(nameof(DownloadCommand), typeof(ICommand), typeof(BookshelfViewCell));

        public BookshelfViewCell()
        {
            var title = new Label { VerticalOptions = LayoutOptions.Center };
            title.SetBinding(Label.TextProperty, new Binding("Document.Name", source: this));
            title.GestureRecognizers.Add(CreateTap(nameof(OpenCommand)));

            var details = new Button { Text = "\u22EE" };
            details.SetBinding(Button.CommandProperty, new Binding(nameof(OpenDetailsCommand), source: this));
            details.SetBinding(Button.CommandParameterProperty, new Binding(nameof(Document), source: this));

            var download = new Button { Text = AppResourcesService.Instance.GetValue("Download") };
            download.SetBinding(Button.CommandProperty, new Binding(nameof(DownloadCommand), source: this));
            download.SetBinding(Button.CommandParameterProperty, new Binding(nameof(Document), source: this));

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 8),
                Children = { new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Children = { title } }, download, details }
            };
        }

        public AllDocumentsResponse.DocumentModel Document
        {
            get => (AllDocumentsResponse.DocumentModel)GetValue(DocumentProperty);
            set => SetValue(DocumentProperty, value);
        }

        public ICommand OpenCommand
        {
            get => (ICommand)GetValue(OpenCommandProperty);
            set => SetValue(OpenCommandProperty, value);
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

        private TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: this));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(nameof(Document), source: this));
            return tap;
        }
    }
}
