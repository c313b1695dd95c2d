/*
 * Marks a method as a signal listener and records the dispatch stage it runs in and whether it is
 * marshalled through IUIManager.Sync.
 */
using System;

namespace SelviLia.Framework.Mobile.Signaling.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class SignalListenerAttribute : Attribute
    {
        /// <summary>
        /// A bare attribute listens on OnSignal.
        /// </summary>
        public SignalListenerAttribute() : this(ExecutionStage.OnSignal)
        {
        }

        /// <summary>
        /// The sync flag comes from the stage's default, so OnSuccess gives true while OnSignal or
        /// Finalizer give false.
        /// </summary>
        public SignalListenerAttribute(ExecutionStage executionStage) : this(executionStage,
            executionStage.IsSyncByDefault())
        {
        }

        public SignalListenerAttribute(ExecutionStage executionStage, bool isSync)
        {
            IsSync = isSync;
            ExecutionStage = executionStage;
        }

        public bool IsSync { get; private set; }

        public ExecutionStage ExecutionStage { get; private set; }
    }
}
