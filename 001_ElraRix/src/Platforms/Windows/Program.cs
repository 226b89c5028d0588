namespace ElraRix.WinUI
{
    /// <summary>
    /// The entry point that WinUI generates for the application (App.xaml's Main).
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Starts the WinUI application with <see cref="App"/>.
        /// </summary>
        [global::System.STAThread]
        public static void Main(string[] args)
        {
            global::Microsoft.UI.Xaml.Application.Start(p => new App());
        }
    }
}
