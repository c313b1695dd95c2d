using Xamarin.Forms;

namespace Common.SoldeDex.Controls.Calendar.Controls
{
    internal static class DataTemplateExtensions
    {
        /// <summary>
        /// Creates the template's content for an item; a template selector first picks the
        /// template for that item.
        /// </summary>
        public static object CreateContent(this DataTemplate template, object item)
        {
            return template is DataTemplateSelector selector
                ? selector.SelectTemplate(item, null).CreateContent()
                : template.CreateContent();
        }
    }
}
