/*
 * Android entry activity that starts the Xamarin.Forms app. OnCreate sets up the storage, native,
 * control, image, popup, toast, push and Branch libraries in a fixed order, then loads one shared
 * App instance. Deep links and notification taps that arrive while the activity is running come to
 * OnNewIntent. Once a parent profile is loaded, it signals the message details view for message
 * pushes and asks for a badge refresh. Back presses go to the popup layer first.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

using AndroidX.AppCompat.App;

using CarouselView.FormsPlugin.Droid;

using DLToolkit.Forms.Controls;

using FFImageLoading.Forms.Platform;

using SelviLia.Framework.Extensibility;
using SelviLia.Framework.Mobile.Controls.Droid;
using SelviLia.Framework.Mobile.Native.Droid;
using SelviLia.Framework.Mobile.Push.DroidFcm;
using SelviLia.Framework.Mobile.Push.DroidFcm.Dependencies;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Storage.Droid;

using Parents.Base.Droid;

using Plugin.Fingerprint;
using Plugin.Toasts;

using Parents.SoldeDex.Managers;
using Parents.SoldeDex.Signals;

using Rg.Plugins.Popup;

using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using BranchXamarinSDK;

// The app has its own Managers.PushManager; the launch-intent check is the FCM library's.
using PushManager = SelviLia.Framework.Mobile.Push.DroidFcm.Dependencies.PushManager;

namespace Parents.PRIRINO.Droid
{
    /// <summary>
    /// SingleTask keeps a single instance, so a link or notification tap while the app runs reaches
    /// OnNewIntent instead of a new OnCreate; the listed config changes are handled without
    /// recreating the activity.
    /// </summary>
    [Activity(Label = "SoldeDex", Icon = "@mipmap/icon", Theme = "@style/My.SplashScreen", LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = true)]
    [IntentFilter(new[] { Android.Content.Intent.ActionView }, Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable }, DataScheme = "parents-pririno", DataHost = "open")]
    [IntentFilter(new[] { Android.Content.Intent.ActionView }, Categories = new[] { Android.Content.Intent.CategoryDefault, Android.Content.Intent.CategoryBrowsable }, DataScheme = "https", DataHost = "parents-pririno.app.link")]
    public class MainActivity : FormsAppCompatActivity
    {
        private const string _developmentId = "YOUR_DEVELOPMENT_ID";
        private const string _productionId = "YOUR_PRODUCTION_ID";
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The fingerprint plugin shows its prompt on whatever this resolver returns, here this
            // activity.
            CrossFingerprint.SetCurrentActivityResolver(() => this);

            // 1 is MODE_NIGHT_NO, so the app stays in the light theme regardless of the system
            // setting.
            AppCompatDelegate.DefaultNightMode = 1;

            Storage.Init();
            SelviLia.Framework.Mobile.Native.Droid.Native.Init();
            SelviLia.Framework.Mobile.Controls.Droid.Controls.Init();
            CachedImageRenderer.Init(isSmartStylesEnabled: false);
            FlowListView.Init();
            Xamarin.Essentials.Platform.Init(this, bundle);
            // Flags only take effect when set before Forms.Init below.
            Forms.SetFlags("Expander_Experimental");
            Popup.Init(this);
            Forms.Init(this, bundle);
            Xamarin.Forms.DependencyService.Register<ToastNotification>();
            ToastNotification.Init(this);
            CarouselViewRenderer.Init();
            Push.Init();
            // A single App instance is created here so Branch and LoadApplication share it.
            var app = new Parents.SoldeDex.App();
            BranchAndroid.Init(this, GetString(Resource.String.branch_button_key), app);
            // AdjustResize shrinks the window for the soft keyboard so inputs stay visible.
            Window.SetSoftInputMode(SoftInput.AdjustResize);
            PushManager.CheckNotificationData(Intent);
            BottomBar.Init();
            LoadApplication(app);
        }

        public override void OnRequestPermissionsResult(
            int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Xamarin.Essentials permission requests only complete when the result is forwarded
            // here.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnNewIntent(Intent intent)
        {
            // Replacing Intent makes later reads of this.Intent see the new data rather than the
            // launch intent.
            this.Intent = intent;

            var manager = ServiceContainerManager.Default.Resolve<ParentManager>(null);
            // Without a loaded profile, nothing is dispatched.
            if (manager.ParentProfile != null)
            {
                var type = intent.GetStringExtra("type");

                if (!string.IsNullOrEmpty(type) && type == "message")
                {
                    var messageIdString = intent.GetStringExtra("message_id");
                    // A missing message_id extra converts to 0, so no details signal is sent.
                    int messageId = Convert.ToInt32(messageIdString);

                    if (messageId != 0)
                    {
                        var dispatcher = ServiceContainerManager.Default.Resolve<SignalDispatcher>(null);
                        dispatcher.SendSignal(new PushMessageDetailsViewSignal(messageId));
                    }
                }

                // Badges are refreshed for every new intent while a profile is loaded, not only
                // for message pushes.
                ServiceContainerManager.Default.Resolve<SignalDispatcher>(null).SendSignal(new GetBadgesSignal(manager.ParentProfile.Id));
            }
        }

        public override void OnBackPressed()
        {
            // An open popup consumes the back press; otherwise the base handler runs.
            Popup.SendBackPressed(base.OnBackPressed);
        }
    }
}
