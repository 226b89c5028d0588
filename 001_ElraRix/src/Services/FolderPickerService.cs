namespace ElraRix.Services
{
    /// <summary>
    /// The system's folder dialog. The host this program runs on here has no dialogs, so the picker is not
    /// offered and folders are typed in.
    /// </summary>
    public class FolderPickerService : global::ElraRix.Shared.Services.IFolderPickerService
    {
        /// <summary>
        /// False: there is no folder dialog on this host.
        /// </summary>
        public bool IsSupported => false;

        /// <summary>
        /// No folder is chosen without a dialog.
        /// </summary>
        public global::System.Threading.Tasks.Task<string?> PickFolderAsync(string? initialPath = null)
            => global::System.Threading.Tasks.Task.FromResult<string?>(null);
    }
}
