/*
 * Reads a JPK_FA XML document from a file or stream into a JpkFaDocument, taking the root
 * namespace from the text itself so that one parser can serve several schema variants.
 * ParseFromFileAsync opens the file and passes it to ParseFromStreamAsync. That method buffers the
 * whole text, picks out the first namespace that starts with the fixed wzor URI prefix, reuses or
 * builds an XmlSerializer for root element JPK in that namespace, and deserializes. The result
 * then goes through ValidateDocument and AssignWierszeToFaktury, in that order. Errors are logged
 * and rethrown, and XML syntax errors are rethrown as FormatException.
 */
using ElraRix.WorkerLib.Plugins.JpkFaXmlPlugin.Models;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Xml;
using System.Xml.Serialization;

namespace ElraRix.WorkerLib.Plugins.JpkFaXmlPlugin
{
    public class JpkFaXmlParser
    {
        private readonly ILogger<JpkFaXmlParser> _logger;

        /// <summary>
        /// Static, so every parser instance shares it; keyed by detected namespace, with the empty
        /// string for documents that have none. A serializer built with a custom XmlRootAttribute
        /// generates a new assembly each time it is constructed, so caching one per namespace
        /// avoids repeating that cost.
        /// </summary>
        private static readonly ConcurrentDictionary<string, XmlSerializer> SerializerCache = new();

        public JpkFaXmlParser(ILogger<JpkFaXmlParser> logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Parses JPK_FA file from disk
        /// </summary>
        public async Task<JpkFaDocument?> ParseFromFileAsync(string filePath, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentException("File path cannot be null or empty", nameof(filePath));
            }

            // A blank path throws, but a path to a missing file returns null, so callers must
            // handle a null result as well as exceptions.
            if (!File.Exists(filePath))
            {
                _logger.LogWarning("JPK_FA file not found: {FilePath}", filePath);
                return null;
            }

            try
            {
                _logger.LogInformation("Parsing JPK_FA file: {FilePath}", filePath);

                // FileShare.Read allows other readers while blocking writers until the stream is
                // disposed after parsing finishes.
                await using var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                return await ParseFromStreamAsync(fileStream, cancellationToken);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error parsing JPK_FA file: {FilePath}", filePath);
                // Failures from ParseFromStreamAsync are already logged there, so they are logged
                // a second time here before being rethrown.
                throw;
            }
        }

        /// <summary>
        /// Parses JPK_FA from stream
        /// </summary>
        public async Task<JpkFaDocument?> ParseFromStreamAsync(Stream stream, CancellationToken cancellationToken)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            try
            {
                // The token is checked only here; neither the read nor the deserialization below
                // receives it.
                cancellationToken.ThrowIfCancellationRequested();

                string? detectedNamespace = null;
                string content = string.Empty;

                // Read stream content
                using (var reader = new StreamReader(stream, encoding: null, detectEncodingFromByteOrderMarks: true, bufferSize: -1, leaveOpen: true))
                {
                    // The whole stream is buffered as a string because the namespace must be known
                    // before the serializer is chosen. leaveOpen keeps the caller's stream open,
                    // so the caller still owns it.
                    content = await reader.ReadToEndAsync();
                }

                // Detect JPK_FA namespace from XML content
                if (content.Contains("http://jpk.mf.gov.pl/wzor/"))
                {
                    // This takes the first occurrence anywhere in the text, not necessarily one on
                    // the root element.
                    int nsStart = content.IndexOf("http://jpk.mf.gov.pl/wzor/");
                    int nsEnd = content.IndexOf("'", nsStart);
                    int nsEndDouble = content.IndexOf("\"", nsStart);
                    if (nsEnd == -1 || (nsEndDouble != -1 && nsEndDouble < nsEnd)) nsEnd = nsEndDouble;

                    // Fails when no quote follows the prefix, which leaves detectedNamespace null
                    // and makes the parser expect an unqualified JPK root.
                    if (nsEnd > nsStart)
                    {
                        detectedNamespace = content.Substring(nsStart, nsEnd - nsStart);
                    }
                }

                _logger.LogDebug("Detected JPK_FA namespace: {Namespace}", detectedNamespace ?? "none");

                // Create XmlRootAttribute with detected namespace
                var xmlRootAttr = new XmlRootAttribute("JPK");
                if (!string.IsNullOrEmpty(detectedNamespace))
                {
                    xmlRootAttr.Namespace = detectedNamespace;
                }

                // The factory ignores its key and captures xmlRootAttr, but both come from
                // detectedNamespace, so a cached serializer always matches its key.
                var serializer = SerializerCache.GetOrAdd(detectedNamespace ?? string.Empty, _ => new XmlSerializer(typeof(JpkFaDocument), xmlRootAttr));

                using (var stringReader = new StringReader(content))
                using (var xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings
                {
                    Async = false,
                    IgnoreWhitespace = true,
                    IgnoreComments = true
                }))
                {
                    // If the root element's name or namespace differs from xmlRootAttr, the
                    // serializer throws rather than returning null.
                    var document = (JpkFaDocument?)serializer.Deserialize(xmlReader);

                    if (document == null)
                    {
                        _logger.LogWarning("Failed to deserialize JPK_FA document");
                        return null;
                    }

                    // Faktury is read without a null check, so the model is expected to supply a
                    // non-null list.
                    _logger.LogInformation(
                        "Successfully parsed JPK_FA document with {InvoiceCount} invoices (namespace: {Namespace})",
                        document.Faktury.Count,
                        detectedNamespace ?? "none"
                    );

                    // Validate document structure
                    ValidateDocument(document);

                    // Assign wiersze to their respective faktury
                    AssignWierszeToFaktury(document);

                    // The document is returned only after validation passed and line items were
                    // attached.
                    return document;
                }
            }
            catch (InvalidOperationException ex) when (ex.InnerException is XmlException)
            {
                // XmlSerializer wraps malformed-XML errors in InvalidOperationException with an
                // XmlException inside. The InvalidOperationException thrown by ValidateDocument
                // has no inner exception, so it goes to the general handler and is rethrown
                // unchanged.
                _logger.LogError(ex, "Invalid XML format in JPK_FA document");
                throw new FormatException("Invalid XML format in JPK_FA document", ex);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error parsing JPK_FA stream");
                throw;
            }
        }

        /// <summary>
        /// Only a missing Naglowek or Podmiot1 throws; every other check here just logs.
        /// </summary>
        private void ValidateDocument(JpkFaDocument document)
        {
            if (document.Naglowek == null)
            {
                throw new InvalidOperationException("JPK_FA document missing Naglowek section");
            }

            // Check if it's a valid JPK_FA
            var kodSystemowy = document.Naglowek.KodFormularza?.KodSystemowy;
            // An empty or absent code is accepted. The prefix test ignores case, so "jpk_fa"
            // passes.
            if (!string.IsNullOrEmpty(kodSystemowy) && 
                !kodSystemowy.StartsWith("JPK_FA", StringComparison.OrdinalIgnoreCase))
            {
                _logger.LogWarning("Unexpected form code: {FormCode}, expected JPK_FA variant", kodSystemowy);
            }
            else
            {
                _logger.LogDebug("Form code: {FormCode}", kodSystemowy ?? "not specified");
            }

            // Check Podmiot1
            if (document.Podmiot1 == null)
            {
                throw new InvalidOperationException("JPK_FA document missing Podmiot1 section");
            }

            var nip = document.Podmiot1.GetNIP;
            var nazwa = document.Podmiot1.GetPelnaNazwa;

            if (string.IsNullOrWhiteSpace(nip))
            {
                _logger.LogWarning("Podmiot1 missing NIP");
            }

            if (string.IsNullOrWhiteSpace(nazwa))
            {
                _logger.LogWarning("Podmiot1 missing PelnaNazwa");
            }
            else
            {
                _logger.LogDebug("Podmiot1: {Nazwa} (NIP: {NIP})", nazwa, nip ?? "not specified");
            }

            // Validate invoice counts
            if (document.FakturaCtrl != null && document.FakturaCtrl.LiczbaFaktur != document.Faktury.Count)
            {
                // The control count is compared only when FakturaCtrl is present, and a mismatch
                // is only logged.
                _logger.LogWarning(
                    "Invoice count mismatch: FakturaCtrl={Expected}, Actual={Actual}",
                    document.FakturaCtrl.LiczbaFaktur,
                    document.Faktury.Count
                );
            }

            _logger.LogDebug("JPK_FA document validation completed successfully");
        }

        /// <summary>
        /// Przypisuje wiersze FakturaWiersz do odpowiednich faktur na podstawie P_2B (numer faktury) == P_2A
        /// </summary>
        private void AssignWierszeToFaktury(JpkFaDocument document)
        {
            // With no line items, invoices keep whatever Wiersze they were deserialized with.
            if (document.FakturaWiersze == null || document.FakturaWiersze.Count == 0)
            {
                _logger.LogDebug("No FakturaWiersz elements found in document");
                return;
            }

            _logger.LogInformation("Assigning {Count} wierszy to faktury", document.FakturaWiersze.Count);

            // Tworzymy słownik wierszy według numeru faktury (P_2B) dla szybkiego wyszukiwania
            var wierszeWgNumeruFaktury = new Dictionary<string, List<FakturaWierszRecord>>(StringComparer.OrdinalIgnoreCase);

            // Lines are grouped by P_2B ignoring case, so "FV/1" and "fv/1" fall into one group.
            // Lines with a blank P_2B are skipped and counted in neither total.
            foreach (var wiersz in document.FakturaWiersze)
            {
                if (string.IsNullOrWhiteSpace(wiersz.P_2B))
                {
                    _logger.LogWarning("Znaleziono wiersz faktury bez numeru (P_2B)");
                    continue;
                }

                if (!wierszeWgNumeruFaktury.ContainsKey(wiersz.P_2B))
                {
                    wierszeWgNumeruFaktury[wiersz.P_2B] = new List<FakturaWierszRecord>();
                }

                wierszeWgNumeruFaktury[wiersz.P_2B].Add(wiersz);
            }

            // Przypisujemy wiersze do faktur
            int assignedCount = 0;
            int unassignedCount = 0;

            foreach (var faktura in document.Faktury)
            {
                if (string.IsNullOrWhiteSpace(faktura.P_2A))
                {
                    _logger.LogWarning("Znaleziono fakturę bez numeru (P_2A)");
                    continue;
                }

                if (wierszeWgNumeruFaktury.TryGetValue(faktura.P_2A, out var wierszeDlaFaktury))
                {
                    // The grouped list replaces any existing Wiersze. Two invoices whose P_2A
                    // differ only in case receive the same list instance, and its count is added
                    // once for each of them.
                    faktura.Wiersze = wierszeDlaFaktury;
                    assignedCount += wierszeDlaFaktury.Count;
                    _logger.LogDebug(
                        "Przypisano {Count} wierszy do faktury {InvoiceNumber}",
                        wierszeDlaFaktury.Count,
                        faktura.P_2A
                    );
                }
                else
                {
                    _logger.LogDebug("Brak wierszy dla faktury {InvoiceNumber}", faktura.P_2A);
                }
            }

            // Wyświetlamy wiersze bez przypisanej faktury
            foreach (var kvp in wierszeWgNumeruFaktury)
            {
                // Matching uses the same case-insensitive comparison as the dictionary, so a group
                // is unassigned only when no invoice number matches it at all. The scan repeats
                // over all invoices for each group.
                bool invoiceExists = document.Faktury.Exists(f => string.Equals(f.P_2A, kvp.Key, StringComparison.OrdinalIgnoreCase));
                if (!invoiceExists)
                {
                    unassignedCount += kvp.Value.Count;
                    _logger.LogWarning(
                        "Znaleziono {Count} wierszy dla nieistniejącej faktury: {InvoiceNumber}",
                        kvp.Value.Count,
                        kvp.Key
                    );
                }
            }

            // Assigned plus unassigned can be less than FakturaWiersze.Count, because lines
            // without a number are excluded from both.
            _logger.LogInformation(
                "Przypisywanie wierszy zakończone. Przypisanych: {Assigned}, Nieprzypisanych: {Unassigned}",
                assignedCount,
                unassignedCount
            );
        }
    }
}
