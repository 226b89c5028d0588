namespace ElraRix.Services
{
    /// <summary>
    /// Shows invoice HTML in the default browser: the markup is written to a temporary file named after the
    /// title, which the system's shell opens.
    /// </summary>
    public class HtmlPreviewService : global::ElraRix.Shared.Services.IHtmlPreviewService
    {
        /// <summary>
        /// Writes <paramref name="html"/> to a temporary file titled <paramref name="title"/> and opens it.
        /// </summary>
        public async global::System.Threading.Tasks.Task OpenPreviewAsync(string html, string title)
        {
            var fileName = string.Concat(title.Split(global::System.IO.Path.GetInvalidFileNameChars()));
            var folder = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), "ElraRix-Preview");
            global::System.IO.Directory.CreateDirectory(folder);
            var path = global::System.IO.Path.Combine(folder, fileName + ".html");
            await global::System.IO.File.WriteAllTextAsync(path, html);

            global::System.Diagnostics.Process.Start(new global::System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
