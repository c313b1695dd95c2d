/*
 * A bookshelf list row: it holds the document and the open command as bindable properties and
 * passes their names, with the binding path of the text to show, to CommandRowView's constructor.
 */
using System.Windows.Input;
using Parents.SoldeDex.Communication.Models;
using Parents.SoldeDex.CustomControls;
using Xamarin.Forms;

namespace Parents.SoldeDex.Views.Entities
{
    /// <summary>
    /// One bookshelf document; tapping its name opens it.
    /// </summary>
    public class BookshelfViewCell : CommandRowView
    {
        public static readonly BindableProperty DocumentProperty =
            BindableProperty.Create(nameof(Document), typeof(AllDocumentsResponse.DocumentModel), typeof(BookshelfViewCell));

        public static readonly BindableProperty OpenCommandProperty =
            BindableProperty.Create(nameof(OpenCommand), typeof(ICommand), typeof(BookshelfViewCell));

        /// <summary>
        /// nameof follows a property rename, but "Document.Name" is a plain string path and must be
        /// edited by hand if the property or the model's Name is renamed.
        /// </summary>
        public BookshelfViewCell()
            : base(nameof(Document), nameof(OpenCommand), "Document.Name")
        {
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
    }
}
