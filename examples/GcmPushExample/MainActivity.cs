/*
 * Starts the GCM example in order: Forms, then a signal dispatcher carrying PushLog's listeners,
 * placed in the service container, then push setup, configuration and registration.
 */
using Android.OS;
using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Push.Interfaces;
using SelviLia.Framework.Mobile.Push.Models;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.UI.Managers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace GcmPushExample
{
    /// <summary>
    /// The example app's launcher activity: it starts Forms and the signal dispatcher, then registers
    /// the device for GCM push through SelviLia.Framework.Mobile.Push.DroidGcm.
    /// </summary>
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Used both as the GCM project id given to Configure and as the "from" of the message
        /// Program sends.
        /// </summary>
        public const string SenderId = "1234567890";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Forms.Init(this, bundle);

            var dispatcher = new SignalDispatcher(new UiManager());
            // PushLog.Current is the same instance Program waits on, so signals reaching its
            // listeners complete those waits.
            dispatcher.InitializeListeners(PushLog.Current);
            ServiceContainerManager.Default.Register(dispatcher);

            SelviLia.Framework.Mobile.Push.DroidGcm.Push.Init();
            var pushManager = DependencyService.Get<IPushManager>();
            pushManager.Configure(new PushNotificationSettings { AndroidGcmProjectId = SenderId });
            pushManager.Register();
        }
    }
}
