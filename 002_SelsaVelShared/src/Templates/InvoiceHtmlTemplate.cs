/*
 * Supplies the default invoice HTML template by reading an embedded resource once and caching the
 * text in a static field for the life of the process. A lock-free check returns the cached text,
 * and a lock with a second check ensures only one thread reads the resource. PrintEngineTmpl uses
 * this text whenever no custom template is set.
 */
using System.IO;
using System.Reflection;

namespace SelsaVel.Shared.Templates;

/// <summary>
/// Klasa zawierająca definicje szablonów HTML dla faktur KSeF
/// Szablon HTML programistyczny przeniesiony do oddzielnego pliku DefaultInvoice.html
/// </summary>
public static class InvoiceHtmlTemplate
{
    /// <summary>
    /// Cache dla załadowanego szablonu - optymalizacja performance
    /// </summary>
    private static string _cachedTemplate;

    /// <summary>
    /// Lock object dla thread-safe cachowania szablonu HTML
    /// </summary>
    private static readonly object _lock = new object();

    /// <summary>
    /// Zwraca domyślny szablon HTML dla faktur
    /// Template jest osadzony w bibliotece jako zasób
    /// </summary>
    /// <returns>Zawartość domyślnego szablonu HTML</returns>
    public static string GetDefaultTemplate()
    {
        // Thread-safe lazy initialization cache
        if (_cachedTemplate != null)
            return _cachedTemplate;

        // The lock serialises the first load; threads that were waiting then return the cached
        // text at the second check.
        lock (_lock)
        {
            // Second check po uzyskaniu lock
            if (_cachedTemplate != null)
                return _cachedTemplate;

            // The resource is read from the assembly that contains this class.
            var assembly = Assembly.GetExecutingAssembly();
            // The name must match the embedded file's manifest name, which is the namespace plus
            // folder and file name.
            const string resourceName = "SelsaVel.Shared.Templates.DefaultInvoice.html";

            // The stream is disposed after reading, because only the text is kept.
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            {
                // When the resource is missing nothing is cached, so every call throws again with
                // this message.
                if (stream == null)
                    throw new InvalidOperationException($"Nie można znaleźć zasobu szablonu '{resourceName}'. Upewnij się, że plik DefaultInvoice.html jest osadzony jako zasób.");

                // StreamReader defaults to UTF-8 and honours a byte-order mark if the file has
                // one.
                using (var reader = new StreamReader(stream))
                {
                    // The text is cached only after a complete read, so later calls skip the lock
                    // entirely.
                    _cachedTemplate = reader.ReadToEnd();
                    // Every caller receives the same cached string instance.
                    return _cachedTemplate;
                }
            }
        }
    }
}
