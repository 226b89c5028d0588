// Stand-in for Microsoft.UI.Xaml.Application (WinUI 3): Start runs the application's UI thread on the calling
// thread until Exit; Ctrl+C and SIGTERM are the notification area icon's "Exit".
using System.Runtime.InteropServices;

namespace Microsoft.UI.Xaml
{
    /// <summary>
    /// Called by <see cref="Application.Start"/> on the UI thread to create the application object.
    /// </summary>
    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

    /// <summary>
    /// Arguments of <see cref="ApplicationInitializationCallback"/>.
    /// </summary>
    public sealed class ApplicationInitializationCallbackParams
    {
    }

    /// <summary>
    /// Arguments of the application's launch.
    /// </summary>
    public sealed class LaunchActivatedEventArgs
    {
        /// <summary>
        /// The command line arguments, joined by spaces.
        /// </summary>
        public string Arguments { get; init; } = "";
    }

    /// <summary>
    /// The application: one per process, running on the UI thread.
    /// </summary>
    public class Application
    {
        // Time the UI thread keeps running after Exit for work still in progress (e.g. an async
        // Destroying handler stopping services).
        private static readonly TimeSpan ExitDrainLimit = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The running application.
        /// </summary>
        public static Application? Current { get; private set; }

        internal static UiThread? UiThread { get; private set; }

        /// <summary>
        /// Creates the application on a new UI thread context on the calling thread, launches it and runs
        /// that thread's work until <see cref="Exit"/>.
        /// </summary>
        public static void Start(ApplicationInitializationCallback callback)
        {
            var ui = new UiThread();
            UiThread = ui;
            SynchronizationContext.SetSynchronizationContext(ui);

            void RequestExit()
            {
                ui.Post(_ =>
                {
                    if (!Microsoft.UI.Windowing.NotificationAreaIcon.RaiseExitRequested())
                    {
                        Current?.Exit();
                    }
                }, null);
            }

            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                RequestExit();
            };
            using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
            {
                context.Cancel = true;
                RequestExit();
            });

            callback(new ApplicationInitializationCallbackParams());
            var app = Current ?? throw new InvalidOperationException("The callback did not create an Application.");
            app.OnLaunched(new LaunchActivatedEventArgs { Arguments = string.Join(' ', Environment.GetCommandLineArgs().Skip(1)) });

            ui.Run(ExitDrainLimit);
            app.OnExited();
        }

        /// <summary>
        /// Creates the application; it becomes <see cref="Current"/>.
        /// </summary>
        protected Application()
        {
            Current = this;
        }

        /// <summary>
        /// Called on the UI thread once the application is created.
        /// </summary>
        protected virtual void OnLaunched(LaunchActivatedEventArgs args)
        {
        }

        /// <summary>
        /// Ends the UI thread once the work in progress on it is done.
        /// </summary>
        public void Exit() => UiThread?.RequestExit();

        /// <summary>
        /// Called after the UI thread has ended.
        /// </summary>
        internal virtual void OnExited()
        {
        }
    }
}
