// Stand-in for an icon in the Windows notification area (the shell's Shell_NotifyIcon, which a WinUI app
// reaches by interop). Here the icon's menu has one entry, Exit, chosen with Ctrl+C or SIGTERM.
namespace Microsoft.UI.Windowing
{
    /// <summary>
    /// An icon in the notification area while it is not disposed.
    /// </summary>
    public sealed class NotificationAreaIcon : IDisposable
    {
        private static readonly List<NotificationAreaIcon> Icons = new();

        /// <summary>
        /// Shows an icon with <paramref name="toolTip"/>.
        /// </summary>
        public NotificationAreaIcon(string toolTip)
        {
            ToolTip = toolTip;
            lock (Icons)
            {
                Icons.Add(this);
            }
            Console.WriteLine($"Ikona „{toolTip}” w zasobniku (Zakończ: Ctrl+C)");
        }

        /// <summary>
        /// The icon's tool tip.
        /// </summary>
        public string ToolTip { get; }

        /// <summary>
        /// Raised on the UI thread when the user chooses Exit.
        /// </summary>
        public event EventHandler? ExitRequested;

        /// <summary>
        /// Removes the icon; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            lock (Icons)
            {
                Icons.Remove(this);
            }
        }

        /// <summary>
        /// Raises <see cref="ExitRequested"/> on every icon shown; false when there is none.
        /// </summary>
        internal static bool RaiseExitRequested()
        {
            NotificationAreaIcon[] icons;
            lock (Icons)
            {
                icons = Icons.ToArray();
            }
            foreach (var icon in icons)
            {
                icon.ExitRequested?.Invoke(icon, EventArgs.Empty);
            }
            return icons.Length > 0;
        }
    }
}
