/*
 * Declares an asynchronous contract for displaying an HTML string as a preview under a given
 * title.
 */
namespace ElraRix.Shared.Services;

public interface IHtmlPreviewService
{
    Task OpenPreviewAsync(string html, string title);
}
