/*
 * Registers PushManager with the Xamarin.Forms DependencyService, so it must run before
 * IPushManager is resolved.
 */
using Android.Content;

using Xamarin.Forms;
using SelviLia.Framework.Mobile.Push.DroidFcm.Dependencies;

namespace SelviLia.Framework.Mobile.Push.DroidFcm
{
    public class Push
    {
        public static void Init()
        {
            DependencyService.Register<PushManager>();
        }
    }
}
