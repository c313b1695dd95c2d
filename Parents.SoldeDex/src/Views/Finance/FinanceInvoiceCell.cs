/*
 * An invoice list row built like the bookshelf row: the invoice and the PDF command are bindable
 * properties whose names, with the text path, go to CommandRowView's constructor.
 */
using System.Windows.Input;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.CustomControls;
using Xamarin.Forms;

namespace Parents.SoldeDex.Views.Finance
{
    /// <summary>
    /// One invoice in the list; tapping its number opens the PDF.
    /// </summary>
    public class FinanceInvoiceCell : CommandRowView
    {
        public static readonly BindableProperty InvoiceProperty =
            BindableProperty.Create(nameof(Invoice), typeof(InvoiceModel), typeof(FinanceInvoiceCell));

        public static readonly BindableProperty OpenPdfCommandProperty =
            BindableProperty.Create(nameof(OpenPdfCommand), typeof(ICommand), typeof(FinanceInvoiceCell));

        /// <summary>
        /// nameof covers only the first two arguments; "Invoice.InvoiceNumber" is a plain string
        /// path and must be edited by hand when the property or the model's InvoiceNumber is
        /// renamed.
        /// </summary>
        public FinanceInvoiceCell()
            : base(nameof(Invoice), nameof(OpenPdfCommand), "Invoice.InvoiceNumber")
        {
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
    }
}
