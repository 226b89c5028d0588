/*
 * Declares a capability for opening a folder by path, with a flag telling callers whether the
 * platform supports it.
 */
namespace ElraRix.Shared.Services;

public interface IFolderLauncherService
{
    bool IsSupported { get; }
    Task<bool> OpenFolderAsync(string folderPath);
}
