/*
 * Checks that DeterminateProgressViewModel, disposed from a pool thread while its worker is still
 * running, returns within 5 seconds. It must also publish LockRefreshAndDisconnectEvent first with
 * true and then with false. The thread's SynchronizationContext is swapped for one that drops
 * every post, and the previous one is restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Core.Common;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.Threading;
using FirmwareManager.Common.ViewModels;
using FirmwareManager.Common.WorkHandlers;
using Microsoft.Practices.Prism.PubSubEvents;
using Tests.Shared;
using Xunit;

namespace FirmwareManager.Tests
{
    // A progress view model closed on the UI thread while its run goes on: the UI thread is held by Dispose, so what
    // the worker posts to it (here: to a context that keeps it and never runs it) does not run meanwhile.
    public class DeterminateProgressViewModelTests
    {
        [Fact]
        public void DisposeDuringARunEndsAndUnlocksRefreshAndDisconnect()
        {
            // Kept so that the finally block puts the previous context back for any code that runs
            // later on this thread.
            var previous = SynchronizationContext.Current;
            // BackgroundWorker captures the current context when it starts and posts its
            // completion there, so with this context that completion never runs.
            SynchronizationContext.SetSynchronizationContext(new HeldContext());
            try
            {
                BackgroundWorker worker = null;
                var running = new ManualResetEventSlim();
                // Keeps the worker handed to the handler; DoWork signals that it is running, loops
                // until cancellation is requested, then reports Canceled.
                var handler = Fake<IWorkHandler>.Of((name, args) =>
                {
                    if (name == "set_BackgroundWorker")
                        worker = (BackgroundWorker)args[0];
                    if (name != "DoWork")
                        return null;
                    running.Set();
                    while (!worker.CancellationPending)
                        Thread.Sleep(10);
                    return new WorkHandlerResult(ProgressState.Canceled);
                });
                var locks = new List<bool>();
                var events = new EventAggregator();
                // keepSubscriberReferenceAlive is true, so the List.Add delegate is held strongly
                // and each published value is recorded.
                events.GetEvent<LockRefreshAndDisconnectEvent>().Subscribe(locks.Add, true);
                // Translations return "{0}", and the dispatcher proxy runs each delegate at once
                // on the calling thread.
                var viewModel = new DeterminateProgressViewModel(
                    Fake<ILocalizationProvider>.Of((name, args) => name == "GetTranslation" ? "{0}" : null),
                    handler,
                    Fake<ISystemStateManager>.Of((name, args) => null),
                    Fake<IDispatcherProxy>.Of((name, args) => ((Delegate)args[0]).DynamicInvoke()),
                    "/FirmwareManager/Backup", true, true, events);

                viewModel.StartWork();
                Assert.True(running.Wait(5000));
                // Run on a pool thread so that a Dispose which never returns shows up as a failed
                // Wait instead of blocking the test.
                var dispose = Task.Run(() => viewModel.Dispose());

                Assert.True(dispose.Wait(5000), "Dispose waits for a completion posted to the thread it holds");
                // The lock is published once as true when work starts, and once as false, even
                // though the worker's posted completion never ran.
                Assert.Equal(new[] { true, false }, locks);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private sealed class HeldContext : SynchronizationContext
        {
            /// <summary>
            /// Drops every callback without running it.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
            }
        }
    }
}
