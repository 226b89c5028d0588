// Stand-in for Microsoft.UI.Windowing.AppWindow (Windows App SDK): show, hide and the closing request of a
// window. Showing prints where the window's content is; hiding says so.
using Window = Microsoft.UI.Xaml.Window;

namespace Microsoft.UI.Windowing
{
    /// <summary>
    /// The windowing part of a <see cref="Window"/>.
    /// </summary>
    public class AppWindow
    {
        private readonly Window _window;

        internal AppWindow(Window window) => _window = window;

        /// <summary>
        /// Whether the window is shown.
        /// </summary>
        public bool IsVisible { get; private set; }

        /// <summary>
        /// Raised when the window is asked to close; a handler may cancel it.
        /// </summary>
        public event EventHandler<AppWindowClosingEventArgs>? Closing;

        /// <summary>
        /// Shows the window.
        /// </summary>
        public void Show()
        {
            IsVisible = true;
            Console.WriteLine($"Okno „{_window.Title}”: {_window.ContentAddress}");
        }

        /// <summary>
        /// Hides the window; the program keeps running.
        /// </summary>
        public void Hide()
        {
            if (!IsVisible)
            {
                return;
            }
            IsVisible = false;
            Console.WriteLine($"Okno „{_window.Title}” ukryte");
        }

        /// <summary>
        /// Raises <see cref="Closing"/>; true when a handler cancelled the close.
        /// </summary>
        internal bool RaiseClosing()
        {
            var args = new AppWindowClosingEventArgs();
            Closing?.Invoke(this, args);
            return args.Cancel;
        }
    }

    /// <summary>
    /// Arguments of <see cref="AppWindow.Closing"/>.
    /// </summary>
    public class AppWindowClosingEventArgs : EventArgs
    {
        /// <summary>
        /// Set to keep the window open.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
