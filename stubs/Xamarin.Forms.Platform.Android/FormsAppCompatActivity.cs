// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity: hosts the Forms Application on the
// stand-in device. Loading the application makes it current and starts it; the activity's pause and resume put
// it to sleep and wake it; back goes to the Forms page first and closes the activity when no page takes it.
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.App;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        private Application _application;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected void LoadApplication(Application application)
        {
            _application = application;
            Application.Current = application;
            TextScreen.Current.Activity = this;
            TextScreen.Current.Show(application);
            application.SendStart();
        }

        protected override void OnPause()
        {
            base.OnPause();
            _application?.SendSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_application != null && !IsStarting)
            {
                _application.SendResume();
            }
            IsStarting = false;
        }

        // The first resume follows OnCreate, where LoadApplication already started the application.
        private bool IsStarting { get; set; } = true;

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
        }

        public override void OnBackPressed()
        {
            if (_application?.MainPage?.SendBackButtonPressed() == true)
            {
                return;
            }
            base.OnBackPressed();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
