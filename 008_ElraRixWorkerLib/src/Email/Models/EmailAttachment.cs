namespace ElraRix.WorkerLib.Email.Models
{
    /// <summary>
    /// Załącznik do wysyłki email
    /// </summary>
    public class EmailAttachment
    {
        /// <summary>
        /// Nazwa pliku
        /// </summary>
        public string FileName { get; set; } = string.Empty;

        /// <summary>
        /// Typ MIME załącznika
        /// </summary>
        public string ContentType { get; set; } = "application/octet-stream";

        /// <summary>
        /// Zawartość pliku jako Base64
        /// </summary>
        public string ContentBase64 { get; set; } = string.Empty;

        /// <summary>
        /// Rozmiar pliku w bajtach (opcjonalnie)
        /// </summary>
        public long FileSize { get; set; }
    }
}
