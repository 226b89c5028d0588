using Microsoft.Maui.Hosting;

namespace ElraRix.WinUI
{
    /// <summary>
    /// Windows entry of the application: the WinUI application object that builds the MAUI app.
    /// </summary>
    public partial class App : global::Microsoft.Maui.MauiWinUIApplication
    {
        /// <summary>
        /// True when the program was started with --minimized: the window stays hidden and only the tray
        /// icon shows.
        /// </summary>
        public static bool StartMinimizedToTray { get; private set; }

        /// <summary>
        /// Reads the start options from the command line.
        /// </summary>
        public App()
        {
            StartMinimizedToTray = global::System.Environment.GetCommandLineArgs()
                .Any(a => string.Equals(a, "--minimized", global::System.StringComparison.OrdinalIgnoreCase));
        }

        /// <inheritdoc />
        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
