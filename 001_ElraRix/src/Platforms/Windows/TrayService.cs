using Microsoft.UI.Windowing;

namespace ElraRix.Platforms.Windows
{
    /// <summary>
    /// Icon in the notification area: closing the window hides it to the tray and keeps the program and its
    /// workers running; the icon's Exit closes the window for good, so the window's Destroying stops the
    /// workers and the program ends.
    /// </summary>
    public class TrayService : global::System.IDisposable
    {
        private NotificationAreaIcon? _icon;
        private global::Microsoft.Maui.Controls.Window? _window;
        private global::Microsoft.UI.Xaml.Window? _platformWindow;
        private bool _startMinimizedToTray;

        /// <summary>
        /// True once Exit was chosen; the window's close then ends the program instead of hiding it.
        /// </summary>
        public bool IsExiting { get; private set; }

        /// <summary>
        /// Shows the tray icon for <paramref name="window"/>; with <paramref name="startMinimizedToTray"/> the
        /// window is hidden as soon as it is first shown.
        /// </summary>
        public void Initialize(global::Microsoft.Maui.Controls.Window window, bool startMinimizedToTray)
        {
            _window = window;
            _startMinimizedToTray = startMinimizedToTray;
            _icon = new NotificationAreaIcon("ElraRix");
            _icon.ExitRequested += OnExitRequested;
            window.HandlerChanged += OnWindowHandlerChanged;
            window.Activated += OnWindowActivated;
        }

        private void OnWindowHandlerChanged(object? sender, global::System.EventArgs e)
        {
            if (_platformWindow is not null)
            {
                _platformWindow.AppWindow.Closing -= OnWindowClosing;
            }
            _platformWindow = _window?.Handler?.PlatformView as global::Microsoft.UI.Xaml.Window;
            if (_platformWindow is not null)
            {
                _platformWindow.AppWindow.Closing += OnWindowClosing;
            }
        }

        private void OnWindowActivated(object? sender, global::System.EventArgs e)
        {
            if (_window is not null)
            {
                _window.Activated -= OnWindowActivated;
            }
            if (_startMinimizedToTray)
            {
                _platformWindow?.AppWindow.Hide();
            }
        }

        private void OnWindowClosing(object? sender, AppWindowClosingEventArgs e)
        {
            if (!IsExiting)
            {
                e.Cancel = true;
                _platformWindow?.AppWindow.Hide();
            }
        }

        private void OnExitRequested(object? sender, global::System.EventArgs e)
        {
            IsExiting = true;
            if (_platformWindow is not null)
            {
                _platformWindow.Close();
            }
            else
            {
                global::Microsoft.UI.Xaml.Application.Current?.Exit();
            }
        }

        /// <summary>
        /// Removes the tray icon; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (_icon is not null)
            {
                _icon.ExitRequested -= OnExitRequested;
                _icon.Dispose();
                _icon = null;
            }
            if (_window is not null)
            {
                _window.HandlerChanged -= OnWindowHandlerChanged;
                _window.Activated -= OnWindowActivated;
            }
        }
    }
}
