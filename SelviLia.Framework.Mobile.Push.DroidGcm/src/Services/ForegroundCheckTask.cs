/*
 * Reports, on an AsyncTask background thread, whether this app's process runs in the foreground;
 * DefaultVisualNotificationManager awaits it before showing a notification.
 */
using Android.App;
using Android.Content;
using Android.OS;
using System.Linq;

namespace SelviLia.Framework.Mobile.Push.DroidGcm.Services
{
    class ForegroundCheckTask : AsyncTask<Context, Java.Lang.Void, bool>
    {
        protected override bool RunInBackground(params Context[] @params)
        {
            // Only the first context is used, switched to its application context.
            var context = @params[0].ApplicationContext;
            return IsAppOnForeground(context);
        }

        /*
		   We need to check if app is in foreground otherwise the app will crash.
		   http://stackoverflow.com/questions/8489993/check-android-application-is-in-foreground-or-not
		*/
        private bool IsAppOnForeground(Context context)
        {
            var activityManager = (ActivityManager)context.GetSystemService(Context.ActivityService);
            var appProcesses = activityManager.RunningAppProcesses;
            
            if (appProcesses == null)
            {
                return false;
            }

            // A process counts only if its name equals the package name, so other processes of the
            // same app never match.
            return appProcesses.Any(appProcess => appProcess.Importance == Importance.Foreground &&
                                                   appProcess.ProcessName.Equals(context.PackageName));
        }
    }
}
