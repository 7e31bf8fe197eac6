using System.Threading;
using System.Windows;

namespace Plugin.Sdk.Wpf.Extensions;

/// <summary>
/// The WPF Application that the dialogs run on.
/// </summary>
public static class ApplicationExtensions
{
    /// <summary>
    /// Where the process has no WPF Application yet (a plugin runs in the host's plugin process),
    /// creates one on a new STA background thread and runs it there; otherwise does nothing.
    /// </summary>
    /// <param name="application">Application.Current.</param>
    public static void Initialize(this Application application)
    {
        if (application != null)
        {
            return;
        }

        using var created = new ManualResetEventSlim();
        var thread = new Thread(() =>
        {
            var app = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            created.Set();
            app.Run();
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.IsBackground = true;
        thread.Start();
        created.Wait();
    }
}
