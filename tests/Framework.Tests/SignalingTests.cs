/*
 * Checks how SignalDispatcher runs a listener's methods for a signal by stage. A Listener with
 * attribute-marked private methods is registered in the constructor. Each test sends a signal
 * synchronously and reads the order of calls the listener recorded. The tests cover normal stage
 * order, a throwing main listener, a throwing finalizer, a listener added as a lambda and the
 * removal of listeners.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SelviLia.Framework.Mobile.Signaling;
using SelviLia.Framework.Mobile.Signaling.Attributes;
using SelviLia.Framework.Mobile.Signaling.Base;
using SelviLia.Framework.Mobile.UI.Managers;
using Xunit;

namespace Framework.Tests
{
    public class SignalingTests
    {
        public class OrderSignal : BaseSignal { }

        public class FailSignal : BaseSignal { }

        public class FinalizerFailSignal : BaseSignal { }

        public class Listener
        {
            /// <summary>
            /// Each marked method appends its stage name here, so a test can compare the exact
            /// sequence of calls.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            [SignalListener(ExecutionStage.BeforeSignal)]
            private void OrderBefore(OrderSignal s) => Calls.Add("Before");

            [SignalListener]
            private void OrderOn(OrderSignal s) => Calls.Add("On");

            [SignalListener(ExecutionStage.OnSuccess)]
            private void OrderSuccess(OrderSignal s) => Calls.Add("Success");

            [SignalListener(ExecutionStage.Finalizer)]
            private void OrderFinalizer(OrderSignal s) => Calls.Add("Finalizer");

            /// <summary>
            /// Throws so the dispatcher takes the failure path: OnSuccess is skipped, and OnFail
            /// then Finalizer run.
            /// </summary>
            [SignalListener]
            private void FailOn(FailSignal s) => throw new InvalidOperationException();

            [SignalListener(ExecutionStage.OnSuccess)]
            private void FailSuccess(FailSignal s) => Calls.Add("Success");

            [SignalListener(ExecutionStage.OnFail)]
            private void FailFail(FailSignal s) => Calls.Add("Fail");

            [SignalListener(ExecutionStage.Finalizer)]
            private void FailFinalizer(FailSignal s) => Calls.Add("Finalizer");

            [SignalListener(ExecutionStage.Finalizer)]
            private void FinalizerFail(FinalizerFailSignal s) => throw new InvalidOperationException();
        }

        private readonly SignalDispatcher _dispatcher;
        private readonly Listener _listener = new Listener();

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with a fresh dispatcher
        /// and an empty call list.
        /// </summary>
        public SignalingTests()
        {
            HeadlessForms.Init();
            _dispatcher = new SignalDispatcher(new UiManager());
            _dispatcher.InitializeListeners(_listener);
        }

        [Fact]
        public void SignalPassesStagesInOrder()
        {
            _dispatcher.SendSignalSync(new OrderSignal());

            Assert.Equal(new[] { "Before", "On", "Success", "Finalizer" }, _listener.Calls);
        }

        [Fact]
        public void ThrowingListenerSetsExceptionRunsOnFailAndFinalizer()
        {
            var signal = new FailSignal();
            _dispatcher.SendSignalSync(signal);

            // BaseViewModel.ShowErrorAsync classifies by the inner exception.
            Assert.IsType<InvalidOperationException>(signal.Exception.InnerException);
            Assert.Equal(new[] { "Fail", "Finalizer" }, _listener.Calls);
        }

        [Fact]
        public void ThrowingFinalizerStillReleasesTheSyncSender()
        {
            // Task.Run with a five-second wait turns a sender that never returns into a failed
            // assertion rather than a stuck test run.
            Assert.True(Task.Run(() => _dispatcher.SendSignalSync(new FinalizerFailSignal())).Wait(5000));
        }

        [Fact]
        public void ListenerRegisteredAsALambdaRuns()
        {
            // Added for OnSuccess beside the attribute listeners, so Lambda appears among the
            // other calls.
            _dispatcher.RegisterListener<OrderSignal>(_listener, s => _listener.Calls.Add("Lambda"), ExecutionStage.OnSuccess);
            _dispatcher.SendSignalSync(new OrderSignal());

            Assert.Contains("Lambda", _listener.Calls);
        }

        [Fact]
        public void ClearedListenerNoLongerRuns()
        {
            // After clearing, none of this object's OrderSignal methods run, so the call list
            // stays empty.
            _dispatcher.ClearListeners(_listener);
            _dispatcher.SendSignalSync(new OrderSignal());

            Assert.Empty(_listener.Calls);
        }
    }
}
