/*
 * Dispatches a signal whose type is known only at runtime by closing SendSignal or SendSignalSync
 * over signal.GetType() through reflection, so listeners keyed on the concrete signal type are
 * reached.
 */
using System;
using System.Linq;
using System.Reflection;
using SelviLia.Framework.Mobile.Signaling.Base;


namespace SelviLia.Framework.Mobile.Signaling
{
    public static class SignalDispatcherExtensions
    {
        private static MethodInfo _sendSignalSyncMethod;
        private static MethodInfo _sendSignalMethod;

        /// <summary>
        /// Takes the last declared method with the given name. The calls below pass three
        /// arguments, so the overload found must be the one taking signal, override action and
        /// isSync.
        /// </summary>
        static MethodInfo GetMethod<T>(this T client, string methodName)
        {
            return
                client.GetType().GetTypeInfo().DeclaredMethods
                    .Where(x => x.Name == methodName)
                    .ToArray()
                    .LastOrDefault();
        }

        public static void SendUntypedSignalSync(this SignalDispatcher signalDispatcher, BaseSignal signal)
        {
            // The lookup runs on the first call, and the cached MethodInfo is reused for every
            // later dispatcher.
            if (_sendSignalSyncMethod == null)
            {
                _sendSignalSyncMethod = GetMethod(signalDispatcher, "SendSignalSync");
            }

            signalDispatcher.InvokeGenericMethod<SignalDispatcher, object>(_sendSignalSyncMethod, signal.GetType(), signal, null, false);
        }

        public static void SendUntypedSignal(this SignalDispatcher signalDispatcher, BaseSignal signal)
        {
            if (_sendSignalMethod == null)
            {
                _sendSignalMethod = GetMethod(signalDispatcher, "SendSignal");
            }

            signalDispatcher.InvokeGenericMethod<SignalDispatcher, object>(_sendSignalMethod, signal.GetType(), signal, null, false);
        }

        private static TResult InvokeGenericMethod<T, TResult>(this T client, MethodInfo method, Type type,
            params object[] parameters)
        {
            // TResult is object because the invoked methods return void, so Invoke yields null.
            return (TResult) method.MakeGenericMethod(type)
                .Invoke(client, parameters);
        }
    }
}
