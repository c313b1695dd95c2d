/*
 * Builds a message cell in code, binding every part by name to the row's item: HeaderText, Text,
 * IsViewed and DeleteMessageCommand.
 */
using Parents.SoldeDex.Services;
using Xamarin.Forms;

namespace Parents.SoldeDex.Views.Entities
{
    /// <summary>
    /// One message in the list: its header (date, sender, children), its text, and bold while
    /// unread; its context action deletes it.
    /// </summary>
    public class MessageViewCell : ViewCell
    {
        public MessageViewCell()
        {
            var header = new Label { FontSize = 12, TextColor = Color.Gray };
            header.SetBinding(Label.TextProperty, "HeaderText");

            var text = new Label { MaxLines = 3, LineBreakMode = LineBreakMode.TailTruncation };
            text.SetBinding(Label.TextProperty, "Text");
            // Bold applies only while IsViewed is false; true or an unset binding leaves the label
            // at its default font.
            text.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsViewed"),
                Value = false,
                Setters = { new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold } }
            });

            // The label text is looked up once, when the cell is built.
            var delete = new MenuItem { Text = AppResourcesService.Instance.GetValue("Remove"), IsDestructive = true };
            delete.SetBinding(MenuItem.CommandProperty, "DeleteMessageCommand");
            ContextActions.Add(delete);

            View = new StackLayout { Padding = new Thickness(10, 8), Spacing = 2, Children = { header, text } };
        }
    }
}
