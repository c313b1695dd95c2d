// Stand-in for Xamarin.Essentials' Permissions on the stand-in Android device: a status is the device's grant of
// the Android permissions behind it; a request goes to the current activity and completes when the activity
// forwards OnRequestPermissionsResult to Platform.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only three statuses exist here; Xamarin.Essentials' PermissionStatus also has Disabled (2)
    /// and Restricted (4), which this stub never returns.
    /// </summary>
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Granted = 3,
    }

    public static class Permissions
    {
        private static readonly Dictionary<int, TaskCompletionSource<PermissionStatus>> Pending =
            new Dictionary<int, TaskCompletionSource<PermissionStatus>>();

        private static int _requestCode = 1000;

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() =>
            new TPermission().RequestAsync();

        internal static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            TaskCompletionSource<PermissionStatus> source;
            lock (Pending)
            {
                if (!Pending.TryGetValue(requestCode, out source))
                {
                    return;
                }
                Pending.Remove(requestCode);
            }
            source.TrySetResult(grantResults.All(r => r == Permission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied);
        }

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();

            public abstract Task<PermissionStatus> RequestAsync();
        }

        public abstract class BasePlatformPermission : BasePermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions =>
                new (string, bool)[0];

            public override Task<PermissionStatus> CheckStatusAsync()
            {
                var context = Platform.AppContext;
                // The isRuntime flag is ignored and the manifest is never consulted, so an
                // undeclared permission just reads as Denied; Xamarin.Essentials instead throws a
                // PermissionException when a permission is not declared in AndroidManifest.xml.
                var granted = RequiredPermissions.All(p => context.CheckSelfPermission(p.androidPermission) == Permission.Granted);
                return Task.FromResult(granted ? PermissionStatus.Granted : PermissionStatus.Denied);
            }

            public override async Task<PermissionStatus> RequestAsync()
            {
                var status = await CheckStatusAsync();
                if (status == PermissionStatus.Granted || Platform.CurrentActivity == null)
                {
                    return status;
                }

                var source = new TaskCompletionSource<PermissionStatus>();
                int code;
                lock (Pending)
                {
                    code = ++_requestCode;
                    Pending[code] = source;
                }
                Platform.CurrentActivity.RequestPermissions(RequiredPermissions.Select(p => p.androidPermission).ToArray(), code);
                return await source.Task;
            }
        }

        public class Camera : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
                new[] { ("android.permission.CAMERA", true) };
        }

        public class StorageRead : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
                new[] { ("android.permission.READ_EXTERNAL_STORAGE", true) };
        }

        public class StorageWrite : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
                new[] { ("android.permission.WRITE_EXTERNAL_STORAGE", true) };
        }

        public class Media : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
                new[] { ("android.permission.READ_MEDIA_IMAGES", true), ("android.permission.READ_MEDIA_VIDEO", true) };
        }
    }
}
