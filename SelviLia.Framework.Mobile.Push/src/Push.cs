/*
 * Static access to the IPushManager implementation, looked up from the Xamarin.Forms
 * DependencyService on every read.
 */
using Xamarin.Forms;
using SelviLia.Framework.Mobile.Push.Interfaces;

namespace SelviLia.Framework.Mobile.Push
{
    public class Push
    {
        public static IPushManager PushManager
        {
            get { return DependencyService.Get<IPushManager>(); }
        }

        public Push()
        {
        }
    }
}
