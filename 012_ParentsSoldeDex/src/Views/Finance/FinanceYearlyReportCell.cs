using System.Windows.Input;
using Parents.SoldeDex.Services;
using Xamarin.Forms;
using Parents.SoldeDex.Communication.Models;

namespace Parents.SoldeDex.Views.Finance
{
    /// <summary>
    /// One yearly report in the list: tapping it opens the PDF; buttons download it or show its details.
    /// </summary>
    public class FinanceYearlyReportCell : ContentView
    {
        public static readonly BindableProperty YearlyReportProperty =
            BindableProperty.Create(nameof(YearlyReport), typeof(YearlyReportModel), typeof(FinanceYearlyReportCell));

        public static readonly BindableProperty OpenPdfCommandProperty =
            BindableProperty.Create(nameof(OpenPdfCommand), typeof(ICommand), typeof(FinanceYearlyReportCell));

        public static readonly BindableProperty OpenDetailsCommandProperty =
            BindableProperty.Create(nameof(OpenDetailsCommand), typeof(ICommand), typeof(FinanceYearlyReportCell));

        public static readonly BindableProperty DownloadCommandProperty =
            BindableProperty.Create(nameof(DownloadCommand), typeof(ICommand), typeof(FinanceYearlyReportCell));

        public FinanceYearlyReportCell()
        {
            var title = new Label { VerticalOptions = LayoutOptions.Center };
            title.SetBinding(Label.TextProperty, new Binding("YearlyReport.Id", stringFormat: AppResourcesService.Instance.GetValue("YearlyReport") + " {0}", source: this));
            title.GestureRecognizers.Add(CreateTap(nameof(OpenPdfCommand)));

            var details = new Button { Text = "\u22EE" };
            details.SetBinding(Button.CommandProperty, new Binding(nameof(OpenDetailsCommand), source: this));
            details.SetBinding(Button.CommandParameterProperty, new Binding(nameof(YearlyReport), source: this));

            var download = new Button { Text = AppResourcesService.Instance.GetValue("Download") };
            download.SetBinding(Button.CommandProperty, new Binding(nameof(DownloadCommand), source: this));
            download.SetBinding(Button.CommandParameterProperty, new Binding(nameof(YearlyReport), source: this));

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 8),
                Children = { new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Children = { title } }, download, details }
            };
        }

        public YearlyReportModel YearlyReport
        {
            get => (YearlyReportModel)GetValue(YearlyReportProperty);
            set => SetValue(YearlyReportProperty, value);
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
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(nameof(YearlyReport), source: this));
            return tap;
        }
    }
}
