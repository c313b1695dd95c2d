using System;
using System.Threading;
using SelviLia.Framework.Mobile.Signaling.Interfaces;
using Xamarin.Forms;

namespace SelviLia.Framework.Mobile.UI.Managers
{
    public class UiManager : IUIManager
    {
        public UiManager()
        {
        }

        public void Sync(Action action)
        {
            // Queues the action and returns at once; it runs later on the main thread.
            Device.BeginInvokeOnMainThread(action);
        }

        /// <summary>
        /// Runs the function on the main thread and blocks until it returns. If called from the
        /// main thread, the queued work can never run, so the call waits forever.
        /// </summary>
        public TResult Sync<TResult>(Func<TResult> action)
        {
            var res = default(TResult);
            using (ManualResetEvent mre = new ManualResetEvent(false))
            {
                Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        res = action();
                        mre.Set();
                    });
                // An exception in the function skips Set, so this wait never ends.
                mre.WaitOne();
            }

            return res;
        }
    }
}
