using System;
using Android.App;
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace StartApp
{
    /// <summary>
    /// Does what Android does when the app's icon is tapped: starts the launcher activity that the
    /// head's AndroidManifest.xml names on the stand-in device, then shows the screen as text and
    /// reads "tap N", "type N text", "back" and "quit" from the keyboard. The backend address comes
    /// from the environment variable PARENTS_PROXY_URL.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            new Instrumentation().StartActivitySync(new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher));

            TextScreen.Current.Run(Console.In, Console.Out);
        }
    }
}
