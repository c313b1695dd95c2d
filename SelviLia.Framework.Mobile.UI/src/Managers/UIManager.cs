/*
 * Runs delegates on the Xamarin.Forms main thread for callers on other threads. The Action
 * overload only queues the work and returns at once. The Func overload queues it, blocks the
 * caller on a reset event until it has run, then either rethrows the captured exception with its
 * original stack trace or returns the result.
 */
using System;
using System.Runtime.ExceptionServices;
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
            Device.BeginInvokeOnMainThread(action);
        }

        public TResult Sync<TResult>(Func<TResult> action)
        {
            var res = default(TResult);
            ExceptionDispatchInfo error = null;
            using (ManualResetEvent mre = new ManualResetEvent(false))
            {
                Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        try
                        {
                            res = action();
                        }
                        catch (Exception ex)
                        {
                            error = ExceptionDispatchInfo.Capture(ex);
                        }
                        finally
                        {
                            // Set in finally so the waiting caller is released even when the
                            // action throws.
                            mre.Set();
                        }
                    });
                // An exception in the function is passed back to the calling thread.
                mre.WaitOne();
            }

            error?.Throw();
            return res;
        }
    }
}
