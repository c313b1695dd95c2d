using Xamarin.Forms;

namespace Common.SoldeDex.Controls
{
    /// <summary>
    /// Attached badge (a short text on a coloured dot) for tabs; the tab bar renderer draws it.
    /// </summary>
    public static class Badge
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.CreateAttached("Text", typeof(string), typeof(Badge), default(string));

        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.CreateAttached("BackgroundColor", typeof(Color), typeof(Badge), Color.Default);

        public static string GetText(BindableObject view) => (string)view.GetValue(TextProperty);

        public static void SetText(BindableObject view, string value) => view.SetValue(TextProperty, value);

        public static Color GetBackgroundColor(BindableObject view) => (Color)view.GetValue(BackgroundColorProperty);

        public static void SetBackgroundColor(BindableObject view, Color value) => view.SetValue(BackgroundColorProperty, value);
    }
}
