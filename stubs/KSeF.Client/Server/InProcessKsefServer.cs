// Stand-in for the KSeF server (API 2.0): the work the server does, computed in-process, with its state in a folder
// (KSEF_STUB_STATE_DIR, default: LocalApplicationData/KSeF.Client.Stub) so a restart keeps sessions and tokens valid.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using KSeF.Client.Core.Models.Authorization;
using KSeF.Client.Core.Models.Sessions;
using KSeF.Client.Core.Models.Sessions.OnlineSession;

namespace KSeF.Client.Server;

/// <summary>Serwer KSeF działający w procesie: wyzwania, uwierzytelnianie, tokeny JWT, sesje, faktury, UPO.</summary>
internal sealed class InProcessKsefServer
{
    /// <summary>Zmienna środowiskowa z folderem stanu serwera.</summary>
    public const string StateDirVariable = "KSEF_STUB_STATE_DIR";
    /// <summary>Zmienna środowiskowa z folderem schematu FA(3).</summary>
    public const string SchemaDirVariable = "KSEF_STUB_FA3_SCHEMA_DIR";

    private const string Fa3Namespace = "http://crd.gov.pl/wzor/2025/06/25/13775/";
    private const string Fa3SchemaFile = "schemat_FA(3)_v1-0E.xsd";
    private static readonly TimeSpan ChallengeLifetime = TimeSpan.FromMinutes(10);
    private static readonly TimeSpan AuthTokenLifetime = TimeSpan.FromMinutes(15);
    private static readonly TimeSpan AccessTokenLifetime = TimeSpan.FromMinutes(15);
    private static readonly TimeSpan RefreshTokenLifetime = TimeSpan.FromDays(7);
    private static readonly ConcurrentDictionary<string, Lazy<InProcessKsefServer>> Servers = new();
    private static readonly Lazy<XmlSchemaSet?> Fa3Schema = new(LoadFa3Schema);

    private readonly object _gate = new();
    private readonly string _folder;
    private readonly RSA _encryptionKey;
    private readonly byte[] _signingKey;
    private readonly ServerState _state;

    private InProcessKsefServer(string folder)
    {
        _folder = folder;
        Directory.CreateDirectory(folder);

        var keyPath = Path.Combine(folder, "server-encryption-key.pem");
        _encryptionKey = RSA.Create();
        if (File.Exists(keyPath))
        {
            _encryptionKey.ImportFromPem(File.ReadAllText(keyPath));
        }
        else
        {
            _encryptionKey.KeySize = 2048;
            File.WriteAllText(keyPath, _encryptionKey.ExportPkcs8PrivateKeyPem());
        }

        var signingPath = Path.Combine(folder, "token-signing.key");
        if (File.Exists(signingPath))
        {
            _signingKey = Convert.FromBase64String(File.ReadAllText(signingPath).Trim());
        }
        else
        {
            _signingKey = RandomNumberGenerator.GetBytes(32);
            File.WriteAllText(signingPath, Convert.ToBase64String(_signingKey));
        }

        var statePath = Path.Combine(folder, "state.json");
        _state = File.Exists(statePath)
            ? JsonSerializer.Deserialize<ServerState>(File.ReadAllText(statePath)) ?? new ServerState()
            : new ServerState();
    }

    /// <summary>Serwer dla folderu stanu wskazanego w ustawieniach.</summary>
    public static InProcessKsefServer Current
    {
        get
        {
            var folder = Environment.GetEnvironmentVariable(StateDirVariable);
            if (string.IsNullOrWhiteSpace(folder))
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "KSeF.Client.Stub");
            }
            return Servers.GetOrAdd(Path.GetFullPath(folder), f => new Lazy<InProcessKsefServer>(() => new InProcessKsefServer(f))).Value;
        }
    }

    /// <summary>Klucz publiczny KSeF do szyfrowania klucza symetrycznego i tokenu KSeF.</summary>
    public byte[] PublicKey => _encryptionKey.ExportSubjectPublicKeyInfo();

    // ---------------------------------------------------------------- uwierzytelnianie

    public AuthenticationChallengeResponse IssueChallenge()
    {
        lock (_gate)
        {
            var now = DateTimeOffset.UtcNow;
            foreach (var old in _state.Challenges.Values.Where(c => now - c.Timestamp > ChallengeLifetime).ToList())
            {
                _state.Challenges.Remove(old.Challenge);
            }
            var record = new ChallengeRecord { Challenge = NewReference("CR", now), Timestamp = now };
            _state.Challenges[record.Challenge] = record;
            Save();
            return new AuthenticationChallengeResponse { Challenge = record.Challenge, Timestamp = record.Timestamp };
        }
    }

    public SignatureResponse SubmitKsefToken(string challenge, AuthenticationTokenContextIdentifierType contextType, string contextValue, string encryptedToken)
    {
        lock (_gate)
        {
            var op = NewAuthOperation("Token", contextType, contextValue);
            if (!TryConsumeChallenge(challenge, out var challengeRecord))
            {
                Fail(op, 450, "Uwierzytelnianie zakończone niepowodzeniem z powodu błędnego tokenu", "Nieprawidłowe wyzwanie autoryzacyjne.");
            }
            else if (!TryDecryptToken(encryptedToken, out var plain))
            {
                Fail(op, 450, "Uwierzytelnianie zakończone niepowodzeniem z powodu błędnego tokenu", "Nie można odszyfrować tokenu.");
            }
            else
            {
                // Any token of the form text|nip-NIP|text is accepted if its NIP equals the
                // context NIP. Nothing checks that the token was ever issued, is still active or
                // carries permissions, as the real service does.
                var split = plain.LastIndexOf('|');
                var token = split > 0 ? plain[..split] : string.Empty;
                var timestamp = split > 0 ? plain[(split + 1)..] : string.Empty;
                var parts = token.Split('|');
                if (timestamp != challengeRecord!.Timestamp.ToUnixTimeMilliseconds().ToString())
                {
                    Fail(op, 450, "Uwierzytelnianie zakończone niepowodzeniem z powodu błędnego tokenu", "Nieprawidłowy czas tokena.");
                }
                else if (parts.Length != 3 || parts[0].Length == 0 || parts[2].Length == 0
                    || !parts[1].StartsWith("nip-", StringComparison.Ordinal) || !IsNip(parts[1][4..]))
                {
                    Fail(op, 450, "Uwierzytelnianie zakończone niepowodzeniem z powodu błędnego tokenu", "Token KSeF ma nieprawidłową postać.");
                }
                else if (parts[1][4..] != ContextNip(contextType, contextValue))
                {
                    Fail(op, 415, "Uwierzytelnianie zakończone niepowodzeniem z powodu braku przypisanych uprawnień",
                        $"Token nie nadaje uprawnień w kontekście {contextValue}.");
                }
                else
                {
                    Succeed(op);
                }
            }
            return Store(op);
        }
    }

    public SignatureResponse SubmitXades(string signedXml)
    {
        XmlDocument doc;
        try
        {
            doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(signedXml);
        }
        catch (XmlException ex)
        {
            throw new HttpRequestException($"Nieprawidłowy dokument XML: {ex.Message}", null, HttpStatusCode.BadRequest);
        }

        var ns = new XmlNamespaceManager(doc.NameTable);
        ns.AddNamespace("a", AuthenticationTokenRequestSerializer.Namespace);
        ns.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
        var root = doc.SelectSingleNode("/a:AuthTokenRequest", ns)
            ?? throw new HttpRequestException("Dokument nie jest żądaniem AuthTokenRequest.", null, HttpStatusCode.BadRequest);
        var challenge = root.SelectSingleNode("a:Challenge", ns)?.InnerText.Trim() ?? string.Empty;
        var contextNode = root.SelectSingleNode("a:ContextIdentifier/*", ns);
        var contextType = contextNode?.LocalName == "InternalId"
            ? AuthenticationTokenContextIdentifierType.InternalId
            : AuthenticationTokenContextIdentifierType.Nip;
        var contextValue = contextNode?.InnerText.Trim() ?? string.Empty;

        lock (_gate)
        {
            var op = NewAuthOperation("XAdES", contextType, contextValue);
            var signature = doc.SelectSingleNode("//ds:Signature", ns) as XmlElement;
            if (!TryConsumeChallenge(challenge, out _))
            {
                Fail(op, 450, "Uwierzytelnianie zakończone niepowodzeniem", "Nieprawidłowe wyzwanie autoryzacyjne.");
            }
            else if (contextNode == null || (contextNode.LocalName != "Nip" && contextNode.LocalName != "InternalId"))
            {
                Fail(op, 450, "Uwierzytelnianie zakończone niepowodzeniem", "Brak identyfikatora kontekstu.");
            }
            else if (signature == null)
            {
                Fail(op, 460, "Uwierzytelnianie zakończone niepowodzeniem z powodu błędu certyfikatu", "Dokument nie zawiera podpisu.");
            }
            else
            {
                // Only the XML signature is checked, against the certificate it carries, and then
                // the certificate's validity dates. There is no chain or revocation check,
                // whatever verifyCertificateChain the client passed. Permission is granted only
                // when the certificate subject names the context NIP. The real service also looks
                // up permissions granted to other persons.
                var (error, certificate) = VerifySignature(doc, signature);
                var now = DateTime.Now;
                if (error != null)
                {
                    Fail(op, 460, "Uwierzytelnianie zakończone niepowodzeniem z powodu błędu certyfikatu", error);
                }
                else if (certificate!.NotBefore > now || certificate.NotAfter < now)
                {
                    Fail(op, 460, "Uwierzytelnianie zakończone niepowodzeniem z powodu błędu certyfikatu", "Certyfikat jest nieważny.");
                }
                else if (!CertificateNamesContext(certificate, ContextNip(contextType, contextValue), contextValue))
                {
                    Fail(op, 415, "Uwierzytelnianie zakończone niepowodzeniem z powodu braku przypisanych uprawnień",
                        $"Certyfikat nie wskazuje podmiotu o NIP {ContextNip(contextType, contextValue)}.");
                }
                else
                {
                    Succeed(op);
                }
            }
            return Store(op);
        }
    }

    public StatusInfo GetAuthStatus(string referenceNumber, string authenticationToken)
    {
        var claims = ValidateJwt(authenticationToken, "auth");
        lock (_gate)
        {
            if ((string?)claims["ref"] != referenceNumber || !_state.AuthOperations.TryGetValue(referenceNumber, out var op))
            {
                throw new HttpRequestException("Nie znaleziono operacji uwierzytelniania.", null, HttpStatusCode.NotFound);
            }
            return new StatusInfo { Code = op.Code, Description = op.Description, Details = op.Details?.ToList() };
        }
    }

    public AuthenticationOperationStatusResponse Redeem(string authenticationToken)
    {
        var claims = ValidateJwt(authenticationToken, "auth");
        lock (_gate)
        {
            var reference = (string?)claims["ref"] ?? string.Empty;
            if (!_state.AuthOperations.TryGetValue(reference, out var op) || op.Code != 200)
            {
                throw new HttpRequestException("Uwierzytelnianie nie zakończyło się sukcesem.", null, HttpStatusCode.BadRequest);
            }
            if (op.Redeemed)
            {
                throw new HttpRequestException("Tokeny dla tego uwierzytelnienia zostały już pobrane.", null, HttpStatusCode.BadRequest);
            }
            op.Redeemed = true;
            Save();
            return new AuthenticationOperationStatusResponse
            {
                AccessToken = IssueJwt("access", op.ContextType, op.ContextValue, op.ReferenceNumber, AccessTokenLifetime),
                RefreshToken = IssueJwt("refresh", op.ContextType, op.ContextValue, op.ReferenceNumber, RefreshTokenLifetime)
            };
        }
    }

    public TokenInfo Refresh(string refreshToken)
    {
        var claims = ValidateJwt(refreshToken, "refresh");
        return IssueJwt("access", (int)claims["ctxType"]!, (string)claims["ctxValue"]!, (string)claims["ref"]!, AccessTokenLifetime);
    }

    // ---------------------------------------------------------------- sesje i faktury

    public OpenOnlineSessionResponse OpenSession(OpenOnlineSessionRequest request, string accessToken)
    {
        var claims = ValidateJwt(accessToken, "access");
        var form = request.FormCode;
        // Only the FA (3) 1-0E form code is accepted here; the real service also opens sessions
        // for its other published invoice schemas.
        if (form == null || form.SystemCode != "FA (3)" || form.SchemaVersion != "1-0E" || form.Value != "FA")
        {
            throw new HttpRequestException(
                $"Nieprawidłowy kod formularza: {form?.SystemCode} {form?.SchemaVersion} {form?.Value}. Obsługiwany: FA (3) 1-0E FA.",
                null, HttpStatusCode.BadRequest);
        }

        byte[] key;
        byte[] iv;
        try
        {
            key = _encryptionKey.Decrypt(Convert.FromBase64String(request.Encryption.EncryptedSymmetricKey), RSAEncryptionPadding.OaepSHA256);
            iv = Convert.FromBase64String(request.Encryption.InitializationVector);
        }
        catch (Exception ex) when (ex is CryptographicException or FormatException)
        {
            throw new HttpRequestException("Nie można odszyfrować klucza symetrycznego.", ex, HttpStatusCode.BadRequest);
        }
        if (key.Length != 32 || iv.Length != 16)
        {
            throw new HttpRequestException("Klucz symetryczny musi mieć 256 bitów, a wektor IV 128 bitów.", null, HttpStatusCode.BadRequest);
        }

        lock (_gate)
        {
            var now = DateTimeOffset.UtcNow;
            // ValidUntil is stored but never read, so a session here never expires, unlike a real
            // online session.
            var session = new SessionRecord
            {
                ReferenceNumber = NewReference("SO", now),
                ContextType = (int)claims["ctxType"]!,
                ContextValue = (string)claims["ctxValue"]!,
                AuthReference = (string)claims["ref"]!,
                SymmetricKey = Convert.ToBase64String(key),
                InitializationVector = Convert.ToBase64String(iv),
                CreatedAt = now,
                ValidUntil = now.AddHours(12)
            };
            _state.Sessions[session.ReferenceNumber] = session;
            Save();
            return new OpenOnlineSessionResponse { ReferenceNumber = session.ReferenceNumber };
        }
    }

    public SendInvoiceResponse SendInvoice(SendInvoiceRequest request, string sessionReference, string accessToken)
    {
        var claims = ValidateJwt(accessToken, "access");
        lock (_gate)
        {
            var session = FindSession(sessionReference, claims);
            var now = DateTimeOffset.UtcNow;
            var invoice = new InvoiceRecord
            {
                ReferenceNumber = NewReference("EE", now),
                OrdinalNumber = session.Invoices.Count + 1,
                InvoiceHash = request.InvoiceHash.Hash,
                InvoiceSize = request.InvoiceHash.FileSize,
                InvoicingDate = now
            };
            // Verification runs to completion inside this call. An invoice sent again with the
            // same seller and number is never rejected here, although the real service reports it
            // as a duplicate.
            Verify(invoice, request, session);
            session.Invoices.Add(invoice);
            Save();
            return new SendInvoiceResponse { ReferenceNumber = invoice.ReferenceNumber };
        }
    }

    public SessionInvoice GetSessionInvoice(string sessionReference, string invoiceReference, string accessToken, string baseUrl)
    {
        var claims = ValidateJwt(accessToken, "access");
        lock (_gate)
        {
            var session = FindSession(sessionReference, claims);
            var invoice = session.Invoices.FirstOrDefault(i => i.ReferenceNumber == invoiceReference)
                ?? throw new HttpRequestException($"Nie znaleziono faktury {invoiceReference} w sesji {sessionReference}.", null, HttpStatusCode.NotFound);

            invoice.StatusQueries++;
            var result = new SessionInvoice
            {
                OrdinalNumber = invoice.OrdinalNumber,
                InvoiceNumber = invoice.InvoiceNumber,
                ReferenceNumber = invoice.ReferenceNumber,
                InvoiceHash = invoice.InvoiceHash,
                InvoicingDate = invoice.InvoicingDate,
                InvoicingMode = InvoicingMode.Online
            };

            // Pierwsze zapytanie widzi fakturę w trakcie przetwarzania, kolejne wynik końcowy.
            if (invoice.StatusQueries == 1)
            {
                result.Status = new StatusInfo { Code = 150, Description = "Trwa przetwarzanie" };
            }
            else
            {
                if (invoice.ResultCode == 200 && invoice.KsefNumber == null)
                {
                    // The KSeF number, both dates and the UPO are assigned on the second status
                    // query, so their time is that query's time. The real service assigns them
                    // during its own processing, whenever the status is asked.
                    Accept(invoice, session);
                }
                result.Status = new StatusInfo
                {
                    Code = invoice.ResultCode,
                    Description = invoice.ResultDescription,
                    Details = invoice.ResultDetails?.ToList()
                };
                if (invoice.KsefNumber != null)
                {
                    result.KsefNumber = invoice.KsefNumber;
                    result.AcquisitionDate = invoice.AcquisitionDate;
                    result.PermanentStorageDate = invoice.PermanentStorageDate;
                    result.UpoDownloadUrl = new Uri(
                        $"{baseUrl.TrimEnd('/')}/v2/sessions/{session.ReferenceNumber}/invoices/{invoice.ReferenceNumber}/upo");
                }
            }
            Save();
            return result;
        }
    }

    public string GetUpo(Uri uri)
    {
        var segments = uri.AbsolutePath.Trim('/').Split('/');
        var n = segments.Length;
        lock (_gate)
        {
            if (n >= 5 && segments[n - 5] == "sessions" && segments[n - 3] == "invoices" && segments[n - 1] == "upo"
                && _state.Sessions.TryGetValue(segments[n - 4], out var session))
            {
                var upo = session.Invoices.FirstOrDefault(i => i.ReferenceNumber == segments[n - 2])?.Upo;
                if (upo != null)
                {
                    return upo;
                }
            }
        }
        throw new HttpRequestException($"Nie znaleziono UPO pod adresem {uri}.", null, HttpStatusCode.NotFound);
    }

    // ---------------------------------------------------------------- przetwarzanie faktury

    private void Verify(InvoiceRecord invoice, SendInvoiceRequest request, SessionRecord session)
    {
        const string fileError = "Błąd weryfikacji pliku faktury";
        byte[] encrypted;
        try
        {
            encrypted = Convert.FromBase64String(request.EncryptedInvoiceContent);
        }
        catch (FormatException)
        {
            SetResult(invoice, 430, fileError, "Zaszyfrowana treść nie jest poprawnym Base64.");
            return;
        }
        if (encrypted.LongLength != request.EncryptedInvoiceHash.FileSize
            || Convert.ToBase64String(SHA256.HashData(encrypted)) != request.EncryptedInvoiceHash.Hash)
        {
            SetResult(invoice, 430, fileError, "Skrót lub rozmiar zaszyfrowanej faktury nie zgadza się z przesłaną treścią.");
            return;
        }

        byte[] plain;
        try
        {
            using var aes = Aes.Create();
            aes.Key = Convert.FromBase64String(session.SymmetricKey);
            plain = aes.DecryptCbc(encrypted, Convert.FromBase64String(session.InitializationVector), PaddingMode.PKCS7);
        }
        catch (CryptographicException)
        {
            SetResult(invoice, 435, "Błąd odszyfrowania pliku", "Nie można odszyfrować faktury kluczem sesji.");
            return;
        }
        var plainHash = Convert.ToBase64String(SHA256.HashData(plain));
        if (plain.LongLength != request.InvoiceHash.FileSize || plainHash != request.InvoiceHash.Hash)
        {
            SetResult(invoice, 430, fileError, "Skrót lub rozmiar faktury nie zgadza się z odszyfrowaną treścią.");
            return;
        }
        invoice.InvoiceHash = plainHash;
        invoice.InvoiceSize = plain.LongLength;

        const string semanticError = "Błąd weryfikacji semantyki dokumentu faktury";
        XDocument xml;
        try
        {
            using var stream = new MemoryStream(plain);
            xml = XDocument.Load(stream);
        }
        catch (XmlException ex)
        {
            SetResult(invoice, 450, semanticError, $"Dokument nie jest poprawnym XML: {ex.Message}");
            return;
        }
        XNamespace fa = Fa3Namespace;
        if (xml.Root?.Name != fa + "Faktura")
        {
            SetResult(invoice, 450, semanticError, $"Dokument nie jest fakturą w strukturze FA(3) (oczekiwano elementu Faktura w przestrzeni {Fa3Namespace}).");
            return;
        }
        var schemaErrors = ValidateAgainstSchema(xml);
        if (schemaErrors.Count > 0)
        {
            SetResult(invoice, 450, semanticError, schemaErrors.ToArray());
            return;
        }

        invoice.InvoiceNumber = xml.Root.Element(fa + "Fa")?.Element(fa + "P_2")?.Value;
        invoice.IssueDate = xml.Root.Element(fa + "Fa")?.Element(fa + "P_1")?.Value;
        invoice.SellerNip = xml.Root.Element(fa + "Podmiot1")?.Element(fa + "DaneIdentyfikacyjne")?.Element(fa + "NIP")?.Value;
        var contextNip = ContextNip((AuthenticationTokenContextIdentifierType)session.ContextType, session.ContextValue);
        if (invoice.SellerNip != contextNip)
        {
            SetResult(invoice, 410, "Nieprawidłowy zakres uprawnień",
                $"NIP sprzedawcy {invoice.SellerNip} nie odpowiada kontekstowi sesji {contextNip}.");
            return;
        }
        SetResult(invoice, 200, "Sukces");
    }

    private static List<string> ValidateAgainstSchema(XDocument xml)
    {
        var errors = new List<string>();
        var schema = Fa3Schema.Value;
        // When no FA(3) schema file was found, validation is skipped and returns no errors. Any
        // Faktura root in the FA(3) namespace then passes, whereas the real service always
        // validates against the schema.
        if (schema != null)
        {
            xml.Validate(schema, (_, e) => { if (errors.Count < 10) errors.Add(e.Message); });
        }
        return errors;
    }

    private void Accept(InvoiceRecord invoice, SessionRecord session)
    {
        var now = DateTimeOffset.Now;
        var prefix = $"{invoice.SellerNip}-{now:yyyyMMdd}-{Convert.ToHexString(RandomNumberGenerator.GetBytes(6))}";
        invoice.KsefNumber = $"{prefix}-{Crc8(prefix):X2}";
        invoice.AcquisitionDate = now;
        invoice.PermanentStorageDate = now;
        invoice.Upo = BuildUpo(invoice, session);
    }

    private static string BuildUpo(InvoiceRecord invoice, SessionRecord session)
    {
        XNamespace ns = "http://upo.schematy.mf.gov.pl/KSeF/v4-2";
        var contextName = session.ContextType == (int)AuthenticationTokenContextIdentifierType.InternalId ? "IdWewnetrzny" : "Nip";
        // The UPO is built as plain, unsigned XML with a fixed subset of elements; the
        // confirmation issued by the real service carries the Ministry's electronic signature.
        var upo = new XDocument(
            new XDeclaration("1.0", "utf-8", null),
            new XElement(ns + "Potwierdzenie",
                new XElement(ns + "NazwaPodmiotuPrzyjmujacego", "Ministerstwo Finansów"),
                new XElement(ns + "NumerReferencyjnySesji", session.ReferenceNumber),
                new XElement(ns + "Uwierzytelnienie",
                    new XElement(ns + "IdKontekstu", new XElement(ns + contextName, session.ContextValue)),
                    new XElement(ns + "NumerReferencyjnyUwierzytelnienia", session.AuthReference)),
                new XElement(ns + "OpisPotwierdzenia",
                    new XElement(ns + "Strona", 1),
                    new XElement(ns + "LiczbaStron", 1)),
                new XElement(ns + "NazwaStrukturyLogicznej", Fa3SchemaFile),
                new XElement(ns + "KodFormularza", "FA (3)"),
                new XElement(ns + "Dokument",
                    new XElement(ns + "NipSprzedawcy", invoice.SellerNip),
                    new XElement(ns + "NumerKSeFDokumentu", invoice.KsefNumber),
                    new XElement(ns + "NumerFaktury", invoice.InvoiceNumber),
                    new XElement(ns + "DataWystawieniaFaktury", invoice.IssueDate),
                    new XElement(ns + "DataPrzeslaniaDokumentu", invoice.InvoicingDate.ToString("o")),
                    new XElement(ns + "DataNadaniaNumeruKSeF", invoice.AcquisitionDate?.ToString("o")),
                    new XElement(ns + "SkrotDokumentu", invoice.InvoiceHash),
                    new XElement(ns + "TrybWysylki", "Online"))));
        return upo.Declaration + Environment.NewLine + upo.Root!.ToString(SaveOptions.None);
    }

    private static void SetResult(InvoiceRecord invoice, int code, string description, params string[] details)
    {
        invoice.ResultCode = code;
        invoice.ResultDescription = description;
        invoice.ResultDetails = details.Length > 0 ? details.ToList() : null;
    }

    private SessionRecord FindSession(string sessionReference, JsonObject claims)
    {
        if (!_state.Sessions.TryGetValue(sessionReference, out var session))
        {
            throw new HttpRequestException($"Nie znaleziono sesji {sessionReference}.", null, HttpStatusCode.NotFound);
        }
        if (session.ContextType != (int)claims["ctxType"]! || session.ContextValue != (string)claims["ctxValue"]!)
        {
            throw new HttpRequestException("Sesja należy do innego kontekstu.", null, HttpStatusCode.Forbidden);
        }
        return session;
    }

    // ---------------------------------------------------------------- pomocnicze uwierzytelniania

    private AuthOperationRecord NewAuthOperation(string method, AuthenticationTokenContextIdentifierType contextType, string contextValue)
    {
        var now = DateTimeOffset.UtcNow;
        return new AuthOperationRecord
        {
            ReferenceNumber = NewReference("AU", now),
            StartDate = now,
            Method = method,
            ContextType = (int)contextType,
            ContextValue = contextValue,
            Code = 100,
            Description = "Uwierzytelnianie w toku"
        };
    }

    private static void Fail(AuthOperationRecord op, int code, string description, string detail)
    {
        op.Code = code;
        op.Description = description;
        op.Details = new List<string> { detail };
    }

    private static void Succeed(AuthOperationRecord op)
    {
        op.Code = 200;
        op.Description = "Uwierzytelnianie zakończone sukcesem";
    }

    private SignatureResponse Store(AuthOperationRecord op)
    {
        _state.AuthOperations[op.ReferenceNumber] = op;
        Save();
        return new SignatureResponse
        {
            ReferenceNumber = op.ReferenceNumber,
            AuthenticationToken = IssueJwt("auth", op.ContextType, op.ContextValue, op.ReferenceNumber, AuthTokenLifetime)
        };
    }

    private bool TryConsumeChallenge(string challenge, out ChallengeRecord? record)
    {
        if (_state.Challenges.TryGetValue(challenge, out record) && !record.Used
            && DateTimeOffset.UtcNow - record.Timestamp <= ChallengeLifetime)
        {
            record.Used = true;
            return true;
        }
        return false;
    }

    private bool TryDecryptToken(string encryptedToken, out string plain)
    {
        try
        {
            plain = Encoding.UTF8.GetString(_encryptionKey.Decrypt(Convert.FromBase64String(encryptedToken), RSAEncryptionPadding.OaepSHA256));
            return true;
        }
        catch (Exception ex) when (ex is CryptographicException or FormatException)
        {
            plain = string.Empty;
            return false;
        }
    }

    private static (string? Error, X509Certificate2? Certificate) VerifySignature(XmlDocument doc, XmlElement signature)
    {
        try
        {
            KSeF.Client.Api.Services.EcdsaSignatureDescription.EnsureRegistered();
            var signed = new SignedXml(doc);
            signed.LoadXml(signature);
            var certificate = signed.KeyInfo?.OfType<KeyInfoX509Data>()
                .SelectMany(d => d.Certificates?.OfType<X509Certificate2>() ?? Enumerable.Empty<X509Certificate2>())
                .FirstOrDefault();
            if (certificate == null)
            {
                return ("Podpis nie zawiera certyfikatu.", null);
            }
            if (!signed.SignedInfo!.References.OfType<Reference>().Any(r => r.Uri == ""))
            {
                return ("Podpis nie obejmuje całego dokumentu.", null);
            }
            return signed.CheckSignature(certificate, verifySignatureOnly: true)
                ? (null, certificate)
                : ("Podpis dokumentu jest nieprawidłowy.", null);
        }
        catch (CryptographicException ex)
        {
            return ($"Podpis dokumentu jest nieprawidłowy: {ex.Message}", null);
        }
    }

    /// <summary>Numer seryjny podmiotu TINPL-NIP (lub TINPL-identyfikator wewnętrzny) albo organizationIdentifier VATPL-NIP.</summary>
    private static bool CertificateNamesContext(X509Certificate2 certificate, string nip, string contextValue)
    {
        foreach (var rdn in certificate.SubjectName.EnumerateRelativeDistinguishedNames())
        {
            var oid = rdn.GetSingleElementType().Value;
            var value = rdn.GetSingleElementValue();
            if ((oid == "2.5.4.5" && (value == $"TINPL-{nip}" || value == $"TINPL-{contextValue}"))
                || (oid == "2.5.4.97" && value == $"VATPL-{nip}"))
            {
                return true;
            }
        }
        return false;
    }

    private static string ContextNip(AuthenticationTokenContextIdentifierType contextType, string contextValue)
        => contextType == AuthenticationTokenContextIdentifierType.InternalId ? contextValue.Split('-')[0] : contextValue;

    private static bool IsNip(string value) => value.Length == 10 && value.All(char.IsAsciiDigit);

    // ---------------------------------------------------------------- JWT

    private TokenInfo IssueJwt(string tokenType, int contextType, string contextValue, string reference, TimeSpan lifetime)
    {
        var now = DateTimeOffset.UtcNow;
        var exp = now.Add(lifetime);
        var header = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
        var payload = Base64Url(Encoding.UTF8.GetBytes(new JsonObject
        {
            ["iss"] = "ksef-stub",
            ["tokenType"] = tokenType,
            ["ctxType"] = contextType,
            ["ctxValue"] = contextValue,
            ["ref"] = reference,
            ["jti"] = Guid.NewGuid().ToString("N"),
            ["iat"] = now.ToUnixTimeSeconds(),
            ["exp"] = exp.ToUnixTimeSeconds()
        }.ToJsonString()));
        var signature = Base64Url(HMACSHA256.HashData(_signingKey, Encoding.ASCII.GetBytes($"{header}.{payload}")));
        return new TokenInfo { Token = $"{header}.{payload}.{signature}" };
    }

    private JsonObject ValidateJwt(string token, string tokenType)
    {
        var parts = (token ?? string.Empty).Split('.');
        if (parts.Length == 3)
        {
            var expected = Base64Url(HMACSHA256.HashData(_signingKey, Encoding.ASCII.GetBytes($"{parts[0]}.{parts[1]}")));
            if (CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(parts[2])))
            {
                var claims = JsonNode.Parse(FromBase64Url(parts[1])) as JsonObject;
                if (claims != null && (string?)claims["tokenType"] == tokenType
                    && (long)claims["exp"]! > DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                {
                    return claims;
                }
            }
        }
        throw new HttpRequestException("Nieprawidłowy lub wygasły token.", null, HttpStatusCode.Unauthorized);
    }

    private static string Base64Url(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static byte[] FromBase64Url(string text)
    {
        var s = text.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
    }

    // ---------------------------------------------------------------- numery, CRC, zapis stanu

    private static string NewReference(string kind, DateTimeOffset now)
    {
        var body = $"{now:yyyyMMdd}-{kind}-{Convert.ToHexString(RandomNumberGenerator.GetBytes(5))}-{Convert.ToHexString(RandomNumberGenerator.GetBytes(5))}";
        return $"{body}-{Crc8(body):X2}";
    }

    /// <summary>CRC-8 (wielomian 0x07, wartość początkowa 0) po znakach ASCII.</summary>
    private static byte Crc8(string text)
    {
        byte crc = 0;
        foreach (var b in Encoding.ASCII.GetBytes(text))
        {
            crc ^= b;
            for (var i = 0; i < 8; i++)
            {
                crc = (crc & 0x80) != 0 ? (byte)((crc << 1) ^ 0x07) : (byte)(crc << 1);
            }
        }
        return crc;
    }

    private void Save()
    {
        var path = Path.Combine(_folder, "state.json");
        var temp = path + ".tmp";
        File.WriteAllText(temp, JsonSerializer.Serialize(_state));
        File.Move(temp, path, overwrite: true);
    }

    private static XmlSchemaSet? LoadFa3Schema()
    {
        var folder = Environment.GetEnvironmentVariable(SchemaDirVariable);
        if (string.IsNullOrWhiteSpace(folder))
        {
            folder = new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() }
                .SelectMany(start => Ancestors(start))
                .Select(dir => Path.Combine(dir, "shared", "fa3"))
                .FirstOrDefault(dir => File.Exists(Path.Combine(dir, Fa3SchemaFile)));
        }
        if (folder == null || !File.Exists(Path.Combine(folder, Fa3SchemaFile)))
        {
            return null;
        }
        var resolver = new LocalSchemaResolver(folder);
        var set = new XmlSchemaSet { XmlResolver = resolver };
        using (var reader = XmlReader.Create(Path.Combine(folder, Fa3SchemaFile), new XmlReaderSettings { XmlResolver = resolver }))
        {
            set.Add(null, reader);
        }
        set.Compile();
        return set;
    }

    private static IEnumerable<string> Ancestors(string start)
    {
        for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
        {
            yield return dir.FullName;
        }
    }

    /// <summary>Wskazuje pliki schematu z folderu lokalnego zamiast adresów z atrybutów schemaLocation.</summary>
    private sealed class LocalSchemaResolver(string folder) : XmlUrlResolver
    {
        public override Uri ResolveUri(Uri? baseUri, string? relativeUri)
        {
            var local = Path.Combine(folder, Path.GetFileName(relativeUri ?? string.Empty));
            return File.Exists(local) ? new Uri(local) : base.ResolveUri(baseUri, relativeUri);
        }
    }
}
