/*
 * Logs the action of each intent it receives, in upper case, on the IntentService worker thread,
 * and does nothing else.
 */
using Android.App;
using Android.Content;
using System;
using Android.Util;
using Android.Gms.Gcm;
using Android.OS;

namespace SelviLia.Framework.Mobile.Push.DroidGcm.Services
{
    [Service(Exported = false)]
    [IntentFilter(new[] { "ANDROID.INTENT.ACTION.MAIN" })]
    public class StartWithMessageService : IntentService
    {
        protected override void OnHandleIntent(Intent intent)
        {
            Log.Info("StartWithMessageService ----> OnHandleIntent", intent.Action.ToUpper());
        }
    }
}
