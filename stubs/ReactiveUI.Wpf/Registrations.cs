// Stand-in for ReactiveUI.Wpf.Registrations (ReactiveUI.WPF package, not served here).
// ReactiveUI loads it by name and calls Register when it initialises its services for WPF.
using System;
using Splat;

namespace ReactiveUI.Wpf
{
    /// <summary>
    /// Registers the WPF services of ReactiveUI: view activation and, outside a unit test runner, the main thread scheduler.
    /// </summary>
    public class Registrations : IWantsToRegisterStuff
    {
        public void Register(Action<Func<object>, Type> registerFunction)
        {
            registerFunction(() => new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));

            if (!ModeDetector.InUnitTestRunner())
            {
                RxApp.MainThreadScheduler = new ApplicationDispatcherScheduler();
            }
        }
    }
}
