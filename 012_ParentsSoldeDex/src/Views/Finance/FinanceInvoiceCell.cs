using System.Windows.Input;
using Parents.SoldeDex.Services;
using Xamarin.Forms;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Views.Finance
{
    /// <summary>
    /// One invoice in the list: tapping its number opens the PDF; buttons download it or show its details.
    /// </summary>
    public class FinanceInvoiceCell : ContentView
    {
        public static readonly BindableProperty InvoiceProperty =
            BindableProperty.Create(nameof(Invoice), typeof(InvoiceModel), typeof(FinanceInvoiceCell));

        public static readonly BindableProperty OpenPdfCommandProperty =
            BindableProperty.Create(nameof(OpenPdfCommand), typeof(ICommand), typeof(FinanceInvoiceCell));

        public static readonly BindableProperty OpenDetailsCommandProperty =
            BindableProperty.Create(nameof(OpenDetailsCommand), typeof(ICommand), typeof(FinanceInvoiceCell));

        public static readonly BindableProperty DownloadCommandProperty =
            BindableProperty.Create(nameof(DownloadCommand), typeof(ICommand), typeof(FinanceInvoiceCell));

        public FinanceInvoiceCell()
        {
            var title = new Label { VerticalOptions = LayoutOptions.Center };
            title.SetBinding(Label.TextProperty, new Binding("Invoice.InvoiceNumber", source: this));
            title.GestureRecognizers.Add(CreateTap(nameof(OpenPdfCommand)));

            var details = new Button { Text = "\u22EE" };
            details.SetBinding(Button.CommandProperty, new Binding(nameof(OpenDetailsCommand), source: this));
            details.SetBinding(Button.CommandParameterProperty, new Binding(nameof(Invoice), source: this));

            var download = new Button { Text = AppResourcesService.Instance.GetValue("Download") };
            download.SetBinding(Button.CommandProperty, new Binding(nameof(DownloadCommand), source: this));
            download.SetBinding(Button.CommandParameterProperty, new Binding(nameof(Invoice), source: this));

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 8),
                Children = { new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Children = { title } }, download, details }
            };
        }

        public InvoiceModel Invoice
        {
            get => (InvoiceModel)GetValue(InvoiceProperty);
            set => SetValue(InvoiceProperty, value);
        }

        public ICommand OpenPdfCommand
        {
            get => (ICommand)GetValue(OpenPdfCommandProperty);
            set => SetValue(OpenPdfCommandProperty, value);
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
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(nameof(Invoice), source: this));
            return tap;
        }
    }
}
