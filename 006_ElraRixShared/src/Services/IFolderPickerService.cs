/*
 * Declares a capability for choosing a folder, optionally starting at a path; the result is
 * nullable, so callers must handle null.
 */
namespace ElraRix.Shared.Services;

public interface IFolderPickerService
{
    bool IsSupported { get; }
    Task<string?> PickFolderAsync(string? initialPath = null);
}
