using Android.App;
using Android.Content;
using Android.Gms.Iid;

namespace SelviLia.Framework.Mobile.Push.DroidGcm.Services
{
    /// <summary>
    /// Receives token refresh callbacks from Instance ID.
    /// </summary>
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.gms.iid.InstanceID" })]
    class TokenService : InstanceIDListenerService
    {
        public override void OnTokenRefresh()
        {
            // Registers again through the platform's push manager, which adds the registration
            // action and the sender id that Configure gave it.
            SelviLia.Framework.Mobile.Push.Push.PushManager?.Register();
        }
    }
}
