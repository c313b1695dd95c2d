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
            // Starts registration with no action and no sender id.
            var intent = new Intent(this, typeof(RegistrationIntentService));
            this.StartService(intent);
        }
    }
}
