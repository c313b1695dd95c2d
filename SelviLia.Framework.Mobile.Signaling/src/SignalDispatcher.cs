/*
 * Dispatches signal objects to listeners registered by signal type and stage, running each stage's
 * listeners one after another on a thread-pool task. Listeners come from attributed methods found
 * by reflection or from delegates, and they are kept in a nested map guarded by _syncRoot. A
 * dispatch runs BeforeSignal through OnSuccess and then an optional override action. The first
 * exception stops that sequence, is stored on the signal and triggers the OnFail listeners.
 * Finalizer listeners run whether or not anything failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Mobile.Signaling.Base;
using SelviLia.Framework.Mobile.Signaling.Interfaces;

namespace SelviLia.Framework.Mobile.Signaling
{
    public class SignalDispatcher
    {
        private readonly IUIManager _uiManager;

        /// <summary>
        /// Maps signal type to stage to listener list. The key is the listener's parameter type and
        /// is matched exactly at dispatch, so a listener on a base signal class is not called for a
        /// derived signal.
        /// </summary>
        private readonly
            Dictionary<Type, Dictionary<ExecutionStage, IList<SignalListenerHandler>>> _listenersMap =
                new Dictionary<Type, Dictionary<ExecutionStage, IList<SignalListenerHandler>>>();

        private readonly object _syncRoot = new object();

        /// <summary>
        /// These stages run in this order inside the try block. OnFail and Finalizer are left out
        /// because ExecuteListeners runs them only on failure and always, respectively.
        /// </summary>
        private readonly ExecutionStage[] _successSignals =
        {
            ExecutionStage.BeforeSignal, ExecutionStage.OnCachedData, ExecutionStage.OnCachedDataSuccess,
            ExecutionStage.OnSignal, ExecutionStage.OnSuccess
        };

        public SignalDispatcher(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        /// <summary>
        /// Each argument is either an instance or a Type. For a Type, the Type object itself
        /// becomes the invocation target, which only static methods accept. The scan includes
        /// non-public methods.
        /// </summary>
        public void InitializeListeners(params object[] listenerObjects)
        {
            foreach (var listenerObject in listenerObjects)
            {
                var listenerType = listenerObject is Type
                    ? listenerObject as Type
                    : listenerObject.GetType();
                var allMethods = listenerType.GetRuntimeMethods();
                foreach (var method in allMethods)
                {
                    var listenerAttributes =
                        method.GetCustomAttributes(typeof(SignalListenerAttribute), false);
                    if (listenerAttributes.Any())
                    {
                        foreach (SignalListenerAttribute attribute in listenerAttributes)
                        {
                            var listenerHandler = CreateSignalListener(attribute, method, listenerObject, listenerType);

                            var args = method.GetParameters().FirstOrDefault();
                            // IsSubclassOf is strict, so a parameter typed as BaseSignal itself is
                            // rejected. The throw leaves listeners registered earlier in this call
                            // in place.
                            if (args == null || !args.ParameterType.GetTypeInfo().IsSubclassOf(typeof(BaseSignal)))
                            {
                                throw new ArgumentException(
                                    $"Listener {method.Name} must accept one parameter of {typeof(BaseSignal)} type");
                            }

                            AddToMap(args.ParameterType, attribute.ExecutionStage, listenerHandler);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors InitializeListeners but removes instead. The freshly built handler is matched by
        /// List.Remove using SignalListenerHandler's equality, and an entry that is not found is
        /// ignored.
        /// </summary>
        public void ClearListeners(params object[] listenerObjects)
        {
            foreach (var listenerObject in listenerObjects)
            {
                var listenerType = listenerObject is Type
                    ? listenerObject as Type
                    : listenerObject.GetType();
                var allMethods = listenerType.GetRuntimeMethods();
                foreach (var method in allMethods)
                {
                    var listenerAttributes =
                        method.GetCustomAttributes(typeof(SignalListenerAttribute), false);
                    if (listenerAttributes.Any())
                    {
                        foreach (SignalListenerAttribute attribute in listenerAttributes)
                        {
                            var listenerHandler = CreateSignalListener(attribute, method, listenerObject, listenerType);
                            var args = method.GetParameters().FirstOrDefault();
                            if (args == null || !args.ParameterType.GetTypeInfo().IsSubclassOf(typeof(BaseSignal)))
                            {
                                throw new ArgumentException(
                                    $"Listener {method.Name} must accept one parameter of {typeof(BaseSignal)} type");
                            }

                            RemoveFromMap(args.ParameterType, attribute.ExecutionStage, listenerHandler);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The instance only supplies the type name used in the handler name; the delegate is
        /// invoked on handler.Target. When isSync is null, the stage's default sync flag is used.
        /// </summary>
        public void RegisterListener<TSignal>(object instance, Action<TSignal> handler, ExecutionStage stage,
            bool? isSync = null)
        {
            var attr = isSync.HasValue
                ? new SignalListenerAttribute(stage, isSync.Value)
                : new SignalListenerAttribute(stage);

            var listenerType = instance is Type ? instance as Type : instance.GetType();

            AddToMap(typeof(TSignal), stage, CreateSignalListener(attr, handler.GetMethodInfo(), handler.Target, listenerType));
        }

        private static SignalListenerHandler CreateSignalListener(SignalListenerAttribute attr, MethodInfo info,
            object targetObject, Type listenerType)
        {
            // The name joins type name and method name, so ChatView and OnMessage give
            // ChatViewOnMessage. MethodInfo.Invoke wraps a listener's exception in a
            // TargetInvocationException, which ExecuteListener unwraps only for sync handlers.
            var listenerHandler = new SignalListenerHandler(listenerType.Name + info.Name)
            {
                IsSync = attr.IsSync,
                Handler = sig => { info.Invoke(targetObject, new object[] {sig}); }
            };
            return listenerHandler;
        }

        /// <summary>
        /// Creates the inner dictionary and list on first use. Duplicates are not checked, so
        /// registering the same listener twice makes it run twice.
        /// </summary>
        private void AddToMap(Type signalType, ExecutionStage executionStage, SignalListenerHandler listenerHandler)
        {
            lock (_syncRoot)
            {
                if (!_listenersMap.ContainsKey(signalType))
                {
                    _listenersMap.Add(signalType,
                        new Dictionary<ExecutionStage, IList<SignalListenerHandler>>());
                }

                if (!_listenersMap[signalType].ContainsKey(executionStage))
                {
                    _listenersMap[signalType].Add(executionStage,
                        new List<SignalListenerHandler>());
                }

                _listenersMap[signalType][executionStage].Add(listenerHandler);
            }
        }

        private void RemoveFromMap(Type signalType, ExecutionStage executionStage, SignalListenerHandler listenerHandler)
        {
            lock (_syncRoot)
            {
                if (_listenersMap.ContainsKey(signalType) &&
                    _listenersMap[signalType].ContainsKey(executionStage))
                {
                    // Empty lists and stage dictionaries stay in the map after removal.
                    _listenersMap[signalType][executionStage].Remove(listenerHandler);
                }
            }
        }

        /// <summary>
        /// Takes no lock itself, so callers must hold _syncRoot. It returns the live stored list
        /// rather than a copy, or an empty list when nothing is registered.
        /// </summary>
        private IEnumerable<SignalListenerHandler> GetFromMap<TSignal>(ExecutionStage executionStage)
            where TSignal : BaseSignal
        {
            if (!_listenersMap.ContainsKey(typeof(TSignal))) return new List<SignalListenerHandler>();
            if (!_listenersMap[typeof(TSignal)].ContainsKey(executionStage)) return new List<SignalListenerHandler>();
            return _listenersMap[typeof(TSignal)][executionStage];
        }

        /// <summary>
        /// Needs a parameterless signal constructor and dispatches without an override action.
        /// </summary>
        public void SendSignal<TSignal>() where TSignal : BaseSignal, new()
        {
            var signal = new TSignal();
            SendSignal(signal);
        }

        public void SendSignal<TSignal>(TSignal signal, Action<TSignal> overrideAction = null, bool isSync = false)
            where TSignal : BaseSignal
        {
            SignalListenerHandler overrideListenerHandler = null;
            if (overrideAction != null)
            {
                overrideListenerHandler = new SignalListenerHandler
                {
                    Handler = (s) => { overrideAction((TSignal) s); },
                    IsSync = isSync
                };
            }

            // Returns before any listener runs. The task is not kept, so the caller cannot wait on
            // it, and anything thrown by OnFail or Finalizer listeners stays in that task.
            Task.Run(() => ExecuteListeners(signal, overrideListenerHandler));
        }

        public void SendSignalSync<TSignal>(TSignal signal, Action<TSignal> overrideAction = null, bool isSync = false)
            where TSignal : BaseSignal
        {
            SignalListenerHandler overrideListenerHandler = null;
            if (overrideAction != null)
            {
                overrideListenerHandler = new SignalListenerHandler
                {
                    Handler = (s) => { overrideAction((TSignal) s); },
                    IsSync = isSync
                };
            }

            // The event is set in the innermost finally of ExecuteListeners, so this wait ends
            // after the Finalizer stage even when listeners throw.
            var mre = new ManualResetEvent(false);
            Task.Run(() => ExecuteListeners(signal, overrideListenerHandler, mre));
            mre.WaitOne();
        }


        private void ExecuteListeners<TSignal>(TSignal signal, SignalListenerHandler overrideHandler,
            ManualResetEvent mre = null) where TSignal : BaseSignal
        {
            try
            {
                // Example: if an OnSignal listener throws, the OnSuccess listeners and the
                // override are skipped, signal.Exception holds the error, OnFail listeners run,
                // then Finalizer listeners run.
                foreach (var targetExecutionState in _successSignals)
                {
                    ExecuteListenersForExecutionTime(signal, targetExecutionState);
                }

                // The override runs after every success-stage listener, and only if none of them
                // threw.
                if (overrideHandler != null)
                {
                    ExecuteListener(signal, _uiManager, overrideHandler);
                }
            }
            catch (Exception ex)
            {
                signal.Exception = ex;
                // An exception from an OnFail listener leaves this catch. Finalizer still runs,
                // and then that exception propagates out of the task.
                ExecuteListenersForExecutionTime(signal, ExecutionStage.OnFail);
            }
            finally
            {
                try
                {
                    ExecuteListenersForExecutionTime(signal, ExecutionStage.Finalizer);
                }
                finally
                {
                    // The nested finally releases a waiting SendSignalSync caller even if a
                    // Finalizer listener throws.
                    mre?.Set();
                }
            }
        }

        private void ExecuteListenersForExecutionTime<TSignal>(TSignal signal, ExecutionStage executionStage)
            where TSignal : BaseSignal
        {
            SignalListenerHandler[] targetExecutionStateHandlers;

            lock (_syncRoot)
            {
                // Copying under the lock lets listeners be added or removed while this stage runs
                // without changing the current pass.
                targetExecutionStateHandlers = GetFromMap<TSignal>(executionStage).ToArray();
            }


            // Handlers run one by one in registration order, and a throwing handler stops the rest
            // of the stage.
            foreach (var currentExecutionStateHandler in targetExecutionStateHandlers)
            {
                ExecuteListener(signal, _uiManager, currentExecutionStateHandler);
            }
        }

        private void ExecuteListener<TSignal>(TSignal signal, IUIManager ui,
            SignalListenerHandler listenerHandler)
            where TSignal : BaseSignal
        {
            if (listenerHandler.IsSync)
            {
                // The exception is caught inside the delegate and returned as a value, then
                // rethrown here on the worker thread.
                var ex = ui.Sync(() =>
                {
                    try
                    {
                        listenerHandler.Handler(signal);
                        return default(Exception);
                    }
                    catch (Exception e)
                    {
                        return e;
                    }
                });

                // Removes one level of wrapping, such as the TargetInvocationException from
                // reflection. An override handler's exception is rethrown as is unless it has an
                // inner exception.
                if (ex != null) throw ex.InnerException ?? ex;
            }
            else listenerHandler.Handler(signal);
        }
    }
}
