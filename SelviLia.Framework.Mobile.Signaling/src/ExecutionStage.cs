/*
 * Defines the stages a signal passes through and which of them run through IUIManager.Sync unless
 * a listener says otherwise.
 */
using System.Collections.Generic;

namespace SelviLia.Framework.Mobile.Signaling
{
    public static class ExecutionStagesExtensions
    {
        /// <summary>
        /// Stages listed here default to synchronous dispatch. OnSignal and Finalizer are absent,
        /// so their listeners run on the worker thread unless marked otherwise.
        /// </summary>
        private static readonly IList<ExecutionStage> SyncOperations =
            new List<ExecutionStage>
            {
                ExecutionStage.BeforeSignal, ExecutionStage.OnCachedData, ExecutionStage.OnCachedDataSuccess,
                ExecutionStage.OnSuccess, ExecutionStage.OnFail
            };

        public static bool IsSyncByDefault(this ExecutionStage stage)
        {
            return SyncOperations.Contains(stage);
        }
    }

    public enum ExecutionStage
    {
        BeforeSignal,
        OnCachedData,
        OnCachedDataSuccess,
        OnSignal,
        OnSuccess,
        OnFail,
        Finalizer,

        // Other names the app's listeners use for the stages above.
        Before = BeforeSignal, BeforeEverything = BeforeSignal, BeforeExec = BeforeSignal, OnBeforeSignal = BeforeSignal,
        /// <summary>
        /// Each alias has its target's numeric value, so a listener declared with an alias is
        /// stored under the same stage key and gets the same default sync flag.
        /// </summary>
        On = OnSignal, BeforeMainEntry = OnSignal,
        Success = OnSuccess, After = OnSuccess, DURING = OnSuccess, OnCallbackUI = OnSuccess,
        SuccessBeforePostExec = OnSuccess,
        Failure = OnFail, Fail = OnFail, Failed = OnFail, OnError = OnFail, FailPostExec = OnFail,
        OnCallbackUIError = OnFail, AFTER = OnFail,
        AfterEverything = Finalizer, Final = Finalizer, Finalize = Finalizer, Finally = Finalizer,
        FINALLY = Finalizer, FinalyPostExec = Finalizer, OnFinally = Finalizer, OnCallbackUIEnd = Finalizer
    }
}
