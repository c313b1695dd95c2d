using System.Collections.Generic;

namespace SelviLia.Framework.Mobile.Signaling
{
    public static class ExecutionStagesExtensions
    {
        /// <summary>
        /// Stages listed here run through the UI manager unless a listener says otherwise; OnSignal
        /// and Finalizer run on the sending background thread by default.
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
        Finalizer
    }
}
