/*
 * Sends invoices to the KSeF online-session API and records each step in the database.
 * CreateOnlineSessionAsync opens a session with the encryption data loaded once in the constructor
 * and stores a session row. SendInvoiceAsync encrypts the XML with the key and IV the caller
 * passes, attaches hashes of the plain and encrypted bytes, and posts it. CheckInvoiceStatusAsync
 * and DownloadUpoAsync read results back, and the Update methods write them onto the KsefSales
 * row, each through its own short-lived DbContext. Every method except the constructor catches all
 * exceptions and reports failure through null, Success false, or only a log entry, so callers must
 * check what comes back.
 */
using Microsoft.EntityFrameworkCore;
using KSeF.Client.Api.Builders.Online;
using KSeF.Client.Core.Interfaces.Clients;
using KSeF.Client.Core.Interfaces.Services;
using KSeF.Client.Core.Models.Invoices;
using KSeF.Client.Core.Models.Sessions;
using KSeF.Client.Core.Models.Sessions.OnlineSession;
using ElraRix.Data;
using ElraRix.WorkerLib.Licensing;
using Microsoft.Extensions.Logging;

namespace ElraRix.KSeF.Services;

public class KsefInvoiceSenderService : IKsefInvoiceSenderService
{
    private readonly IKSeFClient _ksefClient;
    private readonly IKsefAuthorizationOrchestrator _authOrchestrator;
    private readonly IDbContextFactory<KsefDbContext> _contextFactory;
    private readonly ICryptographyService _cryptographyService;
    private readonly ElraRix.WorkerLib.ISellerConfigurationService _sellerConfigService;
    private readonly ILicenseService _licenseService;
    private readonly ILogger<KsefInvoiceSenderService> _logger;
    /// <summary>
    /// Assigned once in the constructor and handed out with every session this instance opens, so
    /// all those sessions carry the same EncryptionData object.
    /// </summary>
    private readonly EncryptionData _encryptionData;
    /// <summary>
    /// Optional; passed unchanged to every GetValidAccessTokenAsync call and left null when the
    /// caller does not supply it.
    /// </summary>
    private readonly Func<Task<KsefAuthenticationContext>>? _authContextProvider;
    /// <summary>
    /// Together with the two constants below, these values are combined by WithFormCode when a
    /// session is opened, so every session declares the same form code.
    /// </summary>
    private const SystemCode DefaultSystemCode = SystemCode.FA3;
    private const string DefaultSchemaVersion = "1-0E";
    private const string DefaultFormCodeValue = "FA";

    public KsefInvoiceSenderService(
        IKSeFClient ksefClient,
        IKsefAuthorizationOrchestrator authOrchestrator,
        IDbContextFactory<KsefDbContext> contextFactory,
        ICryptographyService cryptographyService,
        ElraRix.WorkerLib.ISellerConfigurationService sellerConfigService,
        ILicenseService licenseService, 
        ILogger<KsefInvoiceSenderService> logger,
        Func<Task<KsefAuthenticationContext>>? authContextProvider = null)
    {
        _ksefClient = ksefClient;
        _authOrchestrator = authOrchestrator;
        _contextFactory = contextFactory;
        _cryptographyService = cryptographyService;
        _sellerConfigService = sellerConfigService;
        _licenseService = licenseService;
        _logger = logger;
        _authContextProvider = authContextProvider;
        
        // Inicjalizuj klucze szyfrowania
        if (!_cryptographyService.IsWarmedUp())
        {
            // Blocks synchronously on the async warmup so the encryption data can be read on the
            // next line. Unlike the other methods, any exception thrown here escapes from the
            // constructor.
            _cryptographyService.WarmupAsync().GetAwaiter().GetResult();
        }
        // This must come after the warmup, because the data is read only once and then kept for
        // the lifetime of the instance.
        _encryptionData = _cryptographyService.GetEncryptionData();
    }

    /// <summary>
    /// Returns null on four paths: a failed licence check, a missing token, a null server response,
    /// or any exception. The licence is checked only when IsLicensingRequired is true.
    /// </summary>
    public async Task<InvoiceSessionInfo?> CreateOnlineSessionAsync()
    {
        try
        {
            _logger.LogInformation("Tworzenie nowej sesji wysyłki online KSeF");

                        // Sprawdź licencję przed krytycznymi operacjami KSeF
            if (_licenseService.IsLicensingRequired && !_licenseService.IsLicenseValid())
            {
                _logger.LogError("Brak ważnej licencji - nie można utworzyć sesji wysyłki KSeF");
                return null;
            }

            // The token is fetched on every call rather than cached here. An empty or null token
            // stops the method before any request is built.
            var accessToken = await _authOrchestrator.GetValidAccessTokenAsync(_authContextProvider);
            if (string.IsNullOrEmpty(accessToken))
            {
                _logger.LogError("Brak ważnego tokenu dostępu do KSeF");
                return null;
            }

            // Utwórz żądanie otwarcia sesji z kluczami szyfrowania
            var openSessionRequest = OpenOnlineSessionRequestBuilder
                .Create()
                .WithFormCode(SystemCodeHelper.GetSystemCode(DefaultSystemCode), DefaultSchemaVersion, DefaultFormCodeValue)
                .WithEncryption(_encryptionData.EncryptionInfo.EncryptedSymmetricKey, _encryptionData.EncryptionInfo.InitializationVector)
                .Build();

            // Wyślij żądanie otwarcia sesji
            var response = await _ksefClient.OpenOnlineSessionAsync(openSessionRequest, accessToken);

            if (response == null)
            {
                _logger.LogError("Nieprawidłowa odpowiedź przy tworzeniu sesji online");
                return null;
            }

            // If the server returns no reference number, SessionReference becomes an empty string
            // rather than null. The start time is local time, not UTC.
            var sessionInfo = new InvoiceSessionInfo
            {
                SessionReference = response.ReferenceNumber ?? string.Empty,
                SessionStartTime = DateTime.Now,
                EncryptionData = _encryptionData
            };

            _logger.LogInformation("Utworzono sesję online: {SessionRef}, klucz szyfrowania wygenerowany", sessionInfo.SessionReference);

            // SaveSessionToDatabase logs its own failures and does not rethrow, so the session
            // info is still returned when the insert fails.
            await SaveSessionToDatabase(sessionInfo);

            return sessionInfo;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas tworzenia sesji online KSeF");
            return null;
        }
    }

    /// <summary>
    /// The cipher key and IV come from the encryptionData argument, not from the _encryptionData
    /// field. They must match the encrypted symmetric key the session was opened with, and nothing
    /// here checks that they do.
    /// </summary>
    public async Task<InvoiceSendResult> SendInvoiceAsync(string invoiceXml, string sessionReference, EncryptionData encryptionData)
    {
        try
        {
            _logger.LogInformation("Wysyłanie faktury do KSeF, sesja: {SessionRef}", sessionReference);
            
            // Sprawdź licencję dla konkretnego NIP przy wysyłce faktury
            var sellerConfig = await _sellerConfigService.GetActiveConfigurationAsync();
            // The per-NIP licence check runs only when an active seller configuration exists. When
            // it is null, sending goes ahead without any licence check in this method.
            if (sellerConfig != null)
            {
                var licenseValidation = _licenseService.ValidateForNip(sellerConfig.Nip);
                if (!licenseValidation.IsValid)
                {
                    _logger.LogError("Błąd licencji przy wysyłce faktury: {Error}", licenseValidation.ErrorMessage);
                    return new InvoiceSendResult
                    {
                        Success = false,
                        ErrorMessage = $"Błąd licencji: {licenseValidation.ErrorMessage}"
                    };
                }
            }
            
            // Sprawdź token dostępu
            var accessToken = await _authOrchestrator.GetValidAccessTokenAsync(_authContextProvider);
            if (string.IsNullOrEmpty(accessToken))
            {
                return new InvoiceSendResult
                {
                    Success = false,
                    ErrorMessage = "Brak ważnego tokenu dostępu do KSeF"
                };
            }

            // Przygotuj dane faktury do wysłania
            var invoiceBytes = System.Text.Encoding.UTF8.GetBytes(invoiceXml);
            using var invoiceStream = new MemoryStream(invoiceBytes);

            // ToArray returns a new array holding the same UTF-8 bytes, so invoiceData has the
            // same content as invoiceBytes.
            var invoiceData = invoiceStream.ToArray();

            // Zaszyfruj fakturę
            var encryptedInvoiceData = _cryptographyService.EncryptBytesWithAES256(
                invoiceData,
                encryptionData.CipherKey,
                encryptionData.CipherIv);

            // Hash and size are taken from both the plain bytes and the encrypted bytes, and both
            // pairs go into the request. The plain-text hash is also what the result reports as
            // KsefInvoiceHash.
            var invoiceMetadata = _cryptographyService.GetMetaData(invoiceData);
            var encryptedInvoiceMetadata = _cryptographyService.GetMetaData(encryptedInvoiceData);

            // The encrypted bytes are sent as Base64 text in the request body.
            var request = SendInvoiceOnlineSessionRequestBuilder
                .Create()
                .WithInvoiceHash(invoiceMetadata.HashSHA, invoiceMetadata.FileSize)
                .WithEncryptedDocumentHash(encryptedInvoiceMetadata.HashSHA, encryptedInvoiceMetadata.FileSize)
                .WithEncryptedDocumentContent(Convert.ToBase64String(encryptedInvoiceData))
                .Build();

            _logger.LogDebug("Wysyłanie zaszyfrowanej faktury do API KSeF...");
            var response = await _ksefClient.SendOnlineSessionInvoiceAsync(request, sessionReference, accessToken);

            if (response == null)
            {
                return new InvoiceSendResult
                {
                    Success = false,
                    ErrorMessage = "Nieprawidłowa odpowiedź od KSeF przy wysyłce faktury"
                };
            }

            // Here Success means only that the server returned a response with a reference number.
            // Whether the invoice was accepted is read separately through CheckInvoiceStatusAsync,
            // using this reference.
            var result = new InvoiceSendResult
            {
                Success = true,
                KsefReferenceNumber = response.ReferenceNumber,
                KsefInvoiceHash = invoiceMetadata.HashSHA,
                ProcessingTimestamp = DateTime.Now
            };
            
            _logger.LogInformation("Faktura wysłana pomyślnie. Numer referencyjny: {RefNumber}, Hash: {Hash}", 
                result.KsefReferenceNumber, result.KsefInvoiceHash);
            
            return result;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas wysyłania faktury do KSeF");
            // The exception message is copied into ErrorMessage with a prefix, so callers see
            // failures only through the result object and never as an exception.
            return new InvoiceSendResult
            {
                Success = false,
                ErrorMessage = $"Wyjątek: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// The session reference and the invoice reference returned by SendInvoiceAsync together
    /// identify which invoice is queried.
    /// </summary>
    public async Task<InvoiceStatusInfo> CheckInvoiceStatusAsync(string sessionReference, string invoiceReference)
    {
        try
        {
            _logger.LogInformation("Sprawdzanie statusu faktury: {RefNumber}", invoiceReference);
            var accessToken = await _authOrchestrator.GetValidAccessTokenAsync(_authContextProvider);
            if (string.IsNullOrEmpty(accessToken))
            {
                return new InvoiceStatusInfo
                {
                    Success = false,
                    ErrorMessage = "Brak ważnego tokenu dostępu do KSeF"
                };
            }
            var response = await _ksefClient.GetSessionInvoiceAsync(
                sessionReference: sessionReference,
                invoiceReferenceNumber: invoiceReference,
                accessToken: accessToken);

            if (response == null)
            {
                return new InvoiceStatusInfo
                {
                    Success = false,
                    ErrorMessage = "Nieprawidłowa odpowiedź od KSeF przy sprawdzaniu statusu"
                };
            }

            // ProcessingCode is the numeric status code rendered as a string, for example 200
            // becomes "200", and it is null when Status is null. The nullable dates are converted
            // through their DateTime property, which drops the offset.
            var statusInfo = new InvoiceStatusInfo
            {
                Success = true,
                InvoiceNumber = response.InvoiceNumber,
                KsefNumber = response.KsefNumber,
                ReferenceNumber = response.ReferenceNumber,
                InvoiceHash = response.InvoiceHash,
                OrdinalNumber = response.OrdinalNumber,
                ProcessingCode = response.Status?.Code.ToString(),
                ProcessingDescription = response.Status?.Description,
                ProcessingDetails = response.Status?.Details?.ToList(),
                AcquisitionTimestamp = response.AcquisitionDate?.DateTime,
                InvoicingDate = response.InvoicingDate.DateTime,
                PermanentStorageDate = response.PermanentStorageDate?.DateTime,
                InvoicingMode = response.InvoicingMode.ToString(),
                UpoDownloadUrl = response.UpoDownloadUrl?.ToString(),
                UpoDownloadUrlExpirationDate = response.UpoDownloadUrlExpirationDate?.DateTime
            };

            // Sprawdź czy wystąpił błąd
            if (response.Status?.Code > 200)
            {
                // Reached only when the status code is above 200. With a null Status the
                // comparison is false and this block is skipped, so Success stays true; a code of
                // 100 or 200 also stays successful.
                statusInfo.Success = false;
                statusInfo.ErrorMessage = response.Status.Description;
                
                // Dodaj szczegóły błędu jeśli dostępne
                if (response.Status.Details != null && response.Status.Details.Any())
                {
                    // Each detail is appended on its own line after the description. For example,
                    // the description "Error" with details "A" and "B" becomes "Error\nA\nB".
                    statusInfo.ErrorMessage += "\n" + string.Join("\n", response.Status.Details);
                }
            }
            
            // The placeholder "brak" stands in for a null code or number so the log line always
            // has values.
            _logger.LogInformation("Status faktury {RefNumber}: {Code} (KSeF: {KsefNumber})", 
                invoiceReference, statusInfo.ProcessingCode ?? "brak", statusInfo.KsefNumber ?? "brak");
                
            return statusInfo;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas sprawdzania statusu faktury");
            return new InvoiceStatusInfo
            {
                Success = false,
                ErrorMessage = $"Wyjątek: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// Returns null for a blank URL, a URL that is not absolute, empty downloaded content, or any
    /// exception, so a null result does not tell the caller which of these happened.
    /// </summary>
    public async Task<string?> DownloadUpoAsync(string upoUrl)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(upoUrl))
            {
                _logger.LogWarning("Pusty URL UPO");
                return null;
            }
            
            // Only absolute URIs are accepted; a relative path such as "upo/123" is rejected here,
            // before any network call is made.
            if (!Uri.TryCreate(upoUrl, UriKind.Absolute, out var uri))
            {
                _logger.LogWarning("Nieprawidłowy format URL UPO: {UpoUrl}", upoUrl);
                return null;
            }
            _logger.LogInformation("Pobieranie UPO z URL: {UpoUrl}", upoUrl);
            var upoXml = await _ksefClient.GetUpoAsync(uri);
            
            if (string.IsNullOrWhiteSpace(upoXml))
            {
                _logger.LogWarning("Pobrano puste UPO z URL: {UpoUrl}", upoUrl);
                return null;
            }
            
            _logger.LogInformation("Pobrano UPO, rozmiar: {Size} bajtów", upoXml.Length);
            return upoXml;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas pobierania UPO z URL: {UpoUrl}", upoUrl);
            return null;
        }
    }

    /// <summary>
    /// Inserts a new row marked active with a zero invoice count, storing the encrypted symmetric
    /// key, or an empty string when that key is null. Errors are logged and not rethrown.
    /// </summary>
    public async Task SaveSessionToDatabase(InvoiceSessionInfo sessionInfo)
    {
        try
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            
            var session = new KsefInvoiceSession
            {
                SessionReference = sessionInfo.SessionReference,
                EncryptionKey = sessionInfo.EncryptionData.EncryptionInfo.EncryptedSymmetricKey ?? string.Empty,
                CreatedAt = sessionInfo.SessionStartTime,
                IsActive = true,
                InvoicesCount = 0
            };

            context.KsefInvoiceSessions.Add(session);
            await context.SaveChangesAsync();

            _logger.LogInformation("Zapisano sesję {SessionRef} do bazy danych (ID: {Id})", 
                sessionInfo.SessionReference, session.Id);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas zapisywania sesji do bazy");
        }
    }

    /// <summary>
    /// Finds the invoice by primary key; a missing row is logged and the method returns without
    /// saving. A successful send marks the row Sent and records the send references, and any
    /// failure marks it Error with the message.
    /// </summary>
    public async Task UpdateInvoiceStatusAfterSendAsync(Guid invoiceId, InvoiceSendResult sendResult, string sessionReference)
    {
        try
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            
            var invoice = await context.KsefSales.FindAsync(invoiceId);
            if (invoice == null)
            {
                _logger.LogWarning("Nie znaleziono faktury o ID {InvoiceId}", invoiceId);
                return;
            }

            if (sendResult.Success)
            {
                invoice.ProcessingStatus = InvoiceProcessingStatus.Sent;
                invoice.KsefRefNumber = sendResult.KsefReferenceNumber;
                invoice.KsefInvoiceHash = sendResult.KsefInvoiceHash;
                invoice.KsefSessionRefNumber = sessionReference;
                // Falls back to the local current time when the send result carries no timestamp.
                invoice.SentTime = sendResult.ProcessingTimestamp ?? DateTime.Now;
                
                _logger.LogInformation("Zaktualizowano status faktury {InvoiceId} na Sent, ref: {RefNumber}",
                    invoiceId, sendResult.KsefReferenceNumber);
            }
            else
            {
                invoice.ProcessingStatus = InvoiceProcessingStatus.Error;
                invoice.ErrorMessage = sendResult.ErrorMessage;
                
                _logger.LogWarning("Zaktualizowano status faktury {InvoiceId} na Error: {ErrorMsg}",
                    invoiceId, sendResult.ErrorMessage);
            }

            await context.SaveChangesAsync();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas aktualizacji statusu faktury po wysłaniu");
        }
    }

    /// <summary>
    /// Chooses one of three branches: Accepted when the check succeeded and a KSeF number is
    /// present; Rejected when both an error message and a processing code are present; otherwise
    /// only the numeric status code is stored. For example, an exception result from
    /// CheckInvoiceStatusAsync has an ErrorMessage but no ProcessingCode, so it falls into the last
    /// branch and ProcessingStatus is left unchanged.
    /// </summary>
    public async Task UpdateInvoiceStatusAfterCheckAsync(Guid invoiceId, InvoiceStatusInfo statusInfo)
    {
        try
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            
            var invoice = await context.KsefSales.FindAsync(invoiceId);
            if (invoice == null)
            {
                _logger.LogWarning("Nie znaleziono faktury o ID {InvoiceId}", invoiceId);
                return;
            }

            // Aktualizuj status na podstawie odpowiedzi z KSeF
            if (statusInfo.Success && !string.IsNullOrEmpty(statusInfo.KsefNumber))
            {
                // Faktura zaakceptowana - ma numer KSeF
                invoice.ProcessingStatus = InvoiceProcessingStatus.Accepted;
                // This branch overwrites the dates, the mode and the UPO URL with whatever the
                // status carries, including nulls.
                invoice.KsefNumber = statusInfo.KsefNumber;
                // Używamy KsefAcquisitionDate jako głównej daty akceptacji
                invoice.AcceptedTime = statusInfo.AcquisitionTimestamp ?? DateTime.Now;
                
                // Zapisz wszystkie daty i informacje z KSeF
                invoice.KsefAcquisitionDate = statusInfo.AcquisitionTimestamp;
                invoice.KsefInvoicingDate = statusInfo.InvoicingDate;
                invoice.KsefPermanentStorageDate = statusInfo.PermanentStorageDate;
                invoice.KsefInvoicingMode = statusInfo.InvoicingMode;
                invoice.KsefUpoUrl = statusInfo.UpoDownloadUrl;
                
                // The hash from the status is written only when the row has none yet, so a hash
                // stored at send time is kept.
                if (!string.IsNullOrEmpty(statusInfo.InvoiceHash) && string.IsNullOrEmpty(invoice.KsefInvoiceHash))
                {
                    invoice.KsefInvoiceHash = statusInfo.InvoiceHash;
                }
                
                // The same rule applies to the reference number: a value stored by
                // UpdateInvoiceStatusAfterSendAsync is not replaced.
                if (!string.IsNullOrEmpty(statusInfo.ReferenceNumber) && string.IsNullOrEmpty(invoice.KsefRefNumber))
                {
                    invoice.KsefRefNumber = statusInfo.ReferenceNumber;
                }
                
                // Zapisz kod statusu z KSeF
                if (!string.IsNullOrEmpty(statusInfo.ProcessingCode) && short.TryParse(statusInfo.ProcessingCode, out var statusCode))
                {
                    // The code is stored only if it parses as a short. A non-numeric code or one
                    // outside the short range leaves KsefStatus as it was.
                    invoice.KsefStatus = statusCode;
                }
                
                _logger.LogInformation("Faktura {InvoiceId} zaakceptowana w KSeF. KSeF Number: {KsefNumber}, Acquisition Date: {AcquisitionDate}, Invoicing Date: {InvoicingDate}, Mode: {Mode}",
                    invoiceId, statusInfo.KsefNumber, statusInfo.AcquisitionTimestamp, statusInfo.InvoicingDate, statusInfo.InvoicingMode);
            }
            else if (!string.IsNullOrEmpty(statusInfo.ErrorMessage) && !string.IsNullOrEmpty(statusInfo.ProcessingCode))
            {
                // Błąd w przetwarzaniu
                invoice.ProcessingStatus = InvoiceProcessingStatus.Rejected;
                // Rejected needs both a message and a code. A successful response with a code
                // above 200 reaches this branch when it has no KSeF number, because
                // CheckInvoiceStatusAsync sets Success false and fills ErrorMessage.
                invoice.ErrorMessage = statusInfo.ErrorMessage;
                
                // Zapisz kod statusu błędu
                if (!string.IsNullOrEmpty(statusInfo.ProcessingCode) && short.TryParse(statusInfo.ProcessingCode, out var errorCode))
                {
                    invoice.KsefStatus = errorCode;
                }
                
                _logger.LogWarning("Faktura {InvoiceId} odrzucona przez KSeF. Status Code: {StatusCode}, Error: {ErrorMsg}",
                    invoiceId, statusInfo.ProcessingCode, statusInfo.ErrorMessage);
            }
            else
            {
                // Status pośredni - nadal przetwarzana
                _logger.LogInformation("Faktura {InvoiceId} w trakcie przetwarzania. Status Code: {StatusCode}",
                    invoiceId, statusInfo.ProcessingCode);
                
                // Zapisz kod statusu pośredniego
                if (!string.IsNullOrEmpty(statusInfo.ProcessingCode) && short.TryParse(statusInfo.ProcessingCode, out var processingCode))
                {
                    // In the intermediate case only KsefStatus can change. When the code is
                    // missing or cannot be parsed, nothing on the row is modified before saving.
                    invoice.KsefStatus = processingCode;
                }
            }

            await context.SaveChangesAsync();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas aktualizacji statusu faktury po sprawdzeniu");
        }
    }   

    /// <summary>
    /// Stores the raw UPO XML on the invoice, replacing any earlier value. A missing invoice is
    /// logged and the method returns without saving.
    /// </summary>
    public async Task UpdateInvoiceWithUpoAsync(Guid invoiceId, string upoXml)
    {
        try
        {
            await using var context = await _contextFactory.CreateDbContextAsync();
            
            var invoice = await context.KsefSales.FindAsync(invoiceId);
            if (invoice == null)
            {
                _logger.LogWarning("Nie znaleziono faktury o ID {InvoiceId} do aktualizacji UPO", invoiceId);
                return;
            }
            
            invoice.KsefUpo = upoXml;
            await context.SaveChangesAsync();
            
            _logger.LogInformation("Zaktualizowano UPO dla faktury {InvoiceId} (numer: {InvoiceNumber})", 
                invoiceId, invoice.InvoiceNumber);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Błąd podczas aktualizacji faktury z UPO, InvoiceId: {InvoiceId}", invoiceId);
        }
    }
}
