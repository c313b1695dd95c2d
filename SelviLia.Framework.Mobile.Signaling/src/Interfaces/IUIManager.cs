/*
 * Runs a delegate through the UI layer's synchronisation and hands its result back to the caller.
 */
using System;

namespace SelviLia.Framework.Mobile.Signaling.Interfaces
{
    public interface IUIManager
    {
        void Sync(Action action);

        TResult Sync<TResult>(Func<TResult> action);
    }
}
