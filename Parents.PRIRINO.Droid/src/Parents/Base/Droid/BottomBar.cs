using Common.SoldeDex.Controls;
using Xamarin.Forms.Platform.Android;

namespace Parents.Base.Droid
{
    /// <summary>
    /// The app's bottom tab bar on Android: a Shell tab shows its Badge text (the unread messages)
    /// beside its title.
    /// </summary>
    public static class BottomBar
    {
        public static void Init()
        {
            // Called before LoadApplication, so the tab bar has its badges from the first drawing.
            TextScreen.TabBadges.Add(tab => Badge.GetText(tab));
        }
    }
}
