// Stand-in for Microsoft.UI.Xaml.Window (WinUI 3): the platform window of a MAUI window. Here it has no
// screen: showing it prints the address of its content, which a browser opens.
using Microsoft.UI.Windowing;

namespace Microsoft.UI.Xaml
{
    /// <summary>
    /// A top-level window.
    /// </summary>
    public class Window
    {
        /// <summary>
        /// Creates a hidden window.
        /// </summary>
        public Window()
        {
            AppWindow = new AppWindow(this);
        }

        /// <summary>
        /// The window's title.
        /// </summary>
        public string Title { get; set; } = "";

        /// <summary>
        /// The windowing part: showing, hiding and the closing request.
        /// </summary>
        public AppWindow AppWindow { get; }

        /// <summary>
        /// Where the window's content is shown (the address of its web view).
        /// </summary>
        internal Uri? ContentAddress { get; set; }

        /// <summary>
        /// Raised when the window has closed.
        /// </summary>
        public event EventHandler? Closed;

        /// <summary>
        /// Shows the window and brings it to the front.
        /// </summary>
        public void Activate() => AppWindow.Show();

        private bool _closed;

        /// <summary>
        /// Closes the window unless a Closing handler cancels it; a closed window stays closed.
        /// </summary>
        public void Close()
        {
            if (_closed || AppWindow.RaiseClosing())
            {
                return;
            }
            _closed = true;
            AppWindow.Hide();
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
