/*
 * Setting LinksText rebuilds FormattedText. The handler walks the regex matches in order, turns
 * the text between them into plain spans and each match into an underlined span with its own tap
 * command. Text or FormattedText set directly is replaced on the next LinksText change.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Common.SoldeDex.Controls
{
    /// <summary>
    /// A label showing LinksText with its web addresses underlined; tapping one opens it.
    /// </summary>
    public class LinksLabel : Label
    {
        private static readonly Regex LinkRegex = new Regex(@"(https?://|www\.)[^\s<>""]+", RegexOptions.IgnoreCase);

        public static readonly BindableProperty LinksTextProperty = BindableProperty.Create(
            nameof(LinksText), typeof(string), typeof(LinksLabel), null, propertyChanged: OnLinksTextChanged);

        public string LinksText
        {
            get => (string)GetValue(LinksTextProperty);
            set => SetValue(LinksTextProperty, value);
        }

        private static void OnLinksTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var label = (LinksLabel)bindable;
            // A null LinksText becomes an empty string, which leaves an empty FormattedText.
            var text = newValue as string ?? string.Empty;
            var formatted = new FormattedString();
            var position = 0;
            foreach (Match match in LinkRegex.Matches(text))
            {
                // position is where the previous match ended, so this adds only the gap before the
                // current link.
                if (match.Index > position)
                    formatted.Spans.Add(new Span { Text = text.Substring(position, match.Index - position) });

                var address = match.Value.StartsWith("www.", StringComparison.OrdinalIgnoreCase) ? "http://" + match.Value : match.Value;
                var link = new Span { Text = match.Value, TextDecorations = TextDecorations.Underline };
                link.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () => await Launcher.OpenAsync(new Uri(address))) });
                formatted.Spans.Add(link);
                position = match.Index + match.Length;
            }

            // This keeps any text that follows the last link.
            if (position < text.Length)
                formatted.Spans.Add(new Span { Text = text.Substring(position) });

            label.FormattedText = formatted;
        }
    }
}
