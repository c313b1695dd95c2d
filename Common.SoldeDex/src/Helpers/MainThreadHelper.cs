/*
 * These overloads pass straight to Device.InvokeOnMainThreadAsync; the returned task completes
 * once the action, or the task it returns, has finished on the UI thread.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Common.SoldeDex.Helpers
{
    public static class MainThreadHelper
    {
        public static Task InvokeOnMainThreadAsync(Func<Task> action)
        {
            return Device.InvokeOnMainThreadAsync(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            return Device.InvokeOnMainThreadAsync(action);
        }
    }
}
