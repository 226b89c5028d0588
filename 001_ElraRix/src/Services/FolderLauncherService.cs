namespace ElraRix.Services
{
    /// <summary>
    /// Opens a folder in the system's file manager through the shell.
    /// </summary>
    public class FolderLauncherService : global::ElraRix.Shared.Services.IFolderLauncherService
    {
        /// <summary>
        /// The shell is asked to open folders on every platform.
        /// </summary>
        public bool IsSupported => true;

        /// <summary>
        /// Opens <paramref name="folderPath"/>; false when it does not exist or the shell cannot open it.
        /// </summary>
        public global::System.Threading.Tasks.Task<bool> OpenFolderAsync(string folderPath)
        {
            if (!global::System.IO.Directory.Exists(folderPath))
            {
                return global::System.Threading.Tasks.Task.FromResult(false);
            }

            try
            {
                global::System.Diagnostics.Process.Start(new global::System.Diagnostics.ProcessStartInfo(folderPath) { UseShellExecute = true });
                return global::System.Threading.Tasks.Task.FromResult(true);
            }
            catch (global::System.ComponentModel.Win32Exception)
            {
                return global::System.Threading.Tasks.Task.FromResult(false);
            }
        }
    }
}
