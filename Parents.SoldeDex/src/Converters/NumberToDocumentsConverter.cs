namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// A count as the text of a link to that many documents, e.g. "2 Documents".
    /// </summary>
    public class NumberToDocumentsConverter : NumberToPhotosConverter
    {
        protected override string Key => "Documents";
    }
}
