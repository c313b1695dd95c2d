// Stand-in for Rg.Plugins.Popup (Popup, XmlnsDefinition): the platform hook-up (start and the device's back button).
using System;
using System.Linq;
using Android.Content;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: XmlnsDefinition("http://rotorgames.com", "Rg.Plugins.Popup.Animations")]

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>
        /// The head's start-up call with its activity: from then on the device's screen shows the
        /// top popup of PopupNavigation's stack above the page.
        /// </summary>
        public static void Init(Context context)
        {
            TextScreen.TopPopup = () => PopupNavigation.Instance.PopupStack.LastOrDefault();
        }

        /// <summary>
        /// The device's back button: with a popup open, it goes to the top popup, which is closed
        /// unless its OnBackButtonPressed keeps it; with none open, backPressedHandler runs.
        /// Returns whether a popup took the press.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var popupStack = PopupNavigation.Instance.PopupStack;
            if (popupStack.Count > 0)
            {
                var topPopup = popupStack.Last();
                if (!topPopup.SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
                return true;
            }

            backPressedHandler?.Invoke();
            return false;
        }
    }
}
