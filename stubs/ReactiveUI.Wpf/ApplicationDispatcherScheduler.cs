// Stand-in for the main thread scheduler of the ReactiveUI.WPF package (not served here).
using System;
using System.Reactive.Concurrency;
using System.Windows;
using System.Windows.Threading;

namespace ReactiveUI.Wpf
{
    /// <summary>
    /// Posts work to the dispatcher of the WPF Application, taken when the scheduler is first used,
    /// since the Application may be created after ReactiveUI is initialised.
    /// </summary>
    internal sealed class ApplicationDispatcherScheduler : IScheduler
    {
        private IScheduler _scheduler;

        private IScheduler Scheduler => _scheduler ??= new SynchronizationContextScheduler(
            new DispatcherSynchronizationContext(Application.Current.Dispatcher));

        public DateTimeOffset Now => Scheduler.Now;

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) =>
            Scheduler.Schedule(state, action);

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action) =>
            Scheduler.Schedule(state, dueTime, action);

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) =>
            Scheduler.Schedule(state, dueTime, action);
    }
}
