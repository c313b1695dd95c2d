/*
 * A yearly report list row built like the invoice row, with a fourth constructor argument holding
 * the localized prefix for the shown text.
 */
using System.Windows.Input;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.CustomControls;
using Parents.SoldeDex.Services;
using Xamarin.Forms;

namespace Parents.SoldeDex.Views.Finance
{
    /// <summary>
    /// One yearly report in the list; tapping it opens the PDF.
    /// </summary>
    public class FinanceYearlyReportCell : CommandRowView
    {
        public static readonly BindableProperty YearlyReportProperty =
            BindableProperty.Create(nameof(YearlyReport), typeof(YearlyReportModel), typeof(FinanceYearlyReportCell));

        public static readonly BindableProperty OpenPdfCommandProperty =
            BindableProperty.Create(nameof(OpenPdfCommand), typeof(ICommand), typeof(FinanceYearlyReportCell));

        /// <summary>
        /// The fourth argument is the "YearlyReport" resource text followed by " {0}", a composite
        /// format placeholder; it is looked up before the base constructor runs, once per cell, so
        /// a language change reaches only cells built later.
        /// </summary>
        public FinanceYearlyReportCell()
            : base(nameof(YearlyReport), nameof(OpenPdfCommand), "YearlyReport.Name", AppResourcesService.Instance.GetValue("YearlyReport") + " {0}")
        {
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
    }
}
