/*
 * Turns an in-memory Faktura into a stored KsefSale row and does not send it anywhere. It loads
 * the active seller configuration and checks the license for that seller's NIP. It then overwrites
 * the seller block and fills in the bank account and footer from the configuration where the
 * invoice lacks them. Next it serializes the invoice to UTF-8 XML, checks the XML against the XSD,
 * pulls the invoice number, buyer and issue date from the object, hashes the XML and saves the row
 * through a short-lived DbContext. The passed Faktura is changed in place, so the caller sees the
 * filled-in seller data afterwards.
 */
using System.Collections.Concurrent;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.EntityFrameworkCore;
using ElraRix.Data;
using ElraRix.Utils;
using ElraRix.WorkerLib.Licensing;

namespace ElraRix.WorkerLib.Processor;

/// <summary>
/// Implementacja procesora faktur KSeF
/// </summary>
public class KsefInvoiceProcessor : IKsefInvoiceProcessor
{
    /// <summary>
    /// The factory, not a shared context, is held so that each ProcessInvoiceAsync call opens and
    /// disposes its own DbContext.
    /// </summary>
    private readonly IDbContextFactory<KsefDbContext> _contextFactory;
    private readonly XmlSchemaValidator _schemaValidator;
    private readonly ISellerConfigurationService _sellerConfigService;
    private readonly ILicenseService _licenseService;

    /// <summary>
    /// Keyed only by whether P_15ZK is ignored, so at most two serializers ever exist.
    /// XmlSerializer instances built with XmlAttributeOverrides are not cached by the framework,
    /// and each construction generates a new assembly, so they are reused here.
    /// </summary>
    private static readonly ConcurrentDictionary<bool, XmlSerializer> SerializerCache = new();

    /// <summary>
    /// Konstruktor z wstrzykniętymi zależnościami
    /// </summary>
    /// <param name="contextFactory">Factory do tworzenia KsefDbContext</param>
    /// <param name="sellerConfigService">Serwis konfiguracji sprzedawcy</param>
    /// <param name="licenseService">Serwis walidacji licencji</param>
    public KsefInvoiceProcessor(
        IDbContextFactory<KsefDbContext> contextFactory,
        ISellerConfigurationService sellerConfigService,
        ILicenseService licenseService)
    {
        _contextFactory = contextFactory ?? throw new ArgumentNullException(nameof(contextFactory));
        _sellerConfigService = sellerConfigService ?? throw new ArgumentNullException(nameof(sellerConfigService));
        _licenseService = licenseService ?? throw new ArgumentNullException(nameof(licenseService));
        // The schema validator is created per processor instance rather than injected.
        _schemaValidator = new XmlSchemaValidator();
    }

    /// <summary>
    /// Przetwarza fakturę: automatycznie uzupełnia podmiot1 danymi z konfiguracji, waliduje XSD, parsuje XML i zapisuje do KsefSales (bez wysyłania)
    /// </summary>
    public async Task<KsefSale> ProcessInvoiceAsync(Faktura faktura, CancellationToken cancellationToken = default)
    {
        if (faktura == null)
        {
            throw new ArgumentNullException(nameof(faktura));
        }

        // 1. Pobierz aktywną konfigurację sprzedawcy
        var activeConfig = await _sellerConfigService.GetActiveConfigurationAsync();
        // The configuration is needed before the license check, because the license is validated
        // against this configuration's NIP.
        if (activeConfig == null)
        {
            throw new InvalidOperationException(
                "Brak aktywnej konfiguracji sprzedawcy. Należy skonfigurować dane sprzedawcy w systemie.");
        }

        // The license is checked before the invoice is touched, so a failed check leaves the
        // caller's Faktura unchanged.
        LicenseValidationResult validation = _licenseService.ValidateForNip(activeConfig.Nip);
        if (!validation.IsValid)
        {
            throw new LicenseValidationException($"Błąd licencji: {validation.ErrorMessage}", validation.ErrorCode);
        }

        // 2. Uzupełnij podmiot1 i inne dane z konfiguracji
        await ApplySellerConfigurationAsync(faktura, activeConfig, cancellationToken);

        // 3. Serializuj fakturę do XML
        string xmlContent = this.SerializeFakturaToXml(faktura);

        // 4. Walidacja schematu XSD
        XmlSchemaValidator.ValidationResult validationResult = _schemaValidator.ValidateWithDetails(xmlContent);

        // Nothing is written to the database unless the XSD check passes, so stored KsefXml has
        // always passed validation at save time.
        if (!validationResult.IsValid)
        {
            throw new InvalidOperationException($"Faktura nie przeszła walidacji schematu XSD:{Environment.NewLine}{validationResult.GetErrorMessage()}");
        }

        // 5. Wyciągnij dane z faktury do pól tabeli KsefSales
        string? invoiceNumber = this.ExtractInvoiceNumber(faktura);
        (string? buyerName, string? buyerVatId) = this.ExtractBuyerData(faktura);
        
        // The number, buyer and date are read from the object, not from the XML. The hash is taken
        // from the exact string stored in KsefXml.
        KsefSale ksefSale = new KsefSale
        {
            IdKsefSale = Guid.NewGuid(),
            InvoiceNumber = invoiceNumber,
            CreateTime = DateTime.UtcNow,
            ProcessingStatus = InvoiceProcessingStatus.New,
            BuyerName = buyerName,
            BuyerVatId = buyerVatId,
            KsefXml = xmlContent,
            KsefInvoiceHash = this.ComputeInvoiceHash(xmlContent),
            InvoiceIssueDate = this.ExtractInvoiceDate(faktura),
            KsefStatus = null // Nie wysyłamy, więc null
        };

        // 6. Zapisz do bazy danych używając factory (nowy DbContext)
        KsefDbContext context = await _contextFactory.CreateDbContextAsync(cancellationToken);
        // The finally disposes the context even when AddAsync or SaveChangesAsync throws. The
        // exception still reaches the caller and no row is returned.
        try
        {
            await context.KsefSales.AddAsync(ksefSale, cancellationToken);
            await context.SaveChangesAsync(cancellationToken);
        }
        finally
        {
            // The returned entity is detached once the context is disposed, so later changes to it
            // are not tracked.
            await context.DisposeAsync();
        }

        // 7. Zwróć obiekt KsefSale
        return ksefSale;
    }

    /// <summary>
    /// Aktualizuje fakturę danymi z konfiguracji sprzedawcy
    /// </summary>
    private async Task ApplySellerConfigurationAsync(
        Faktura faktura,
        KsefSellerConfiguration sellerConfig,
        CancellationToken cancellationToken)
    {
        // Konwertuj dane sprzedawcy na strukturę Podmiot1
        faktura.Podmiot1 = this.BuildPodmiot1FromConfig(sellerConfig);

        // Pobierz rachunki bankowe tylko jeśli nie są już ustawione w fakturze
        if (faktura.Fa?.Platnosc == null || 
            faktura.Fa.Platnosc.RachunekBankowy == null ||
            faktura.Fa.Platnosc.RachunekBankowy.Length == 0)
        {
            // This runs whenever the invoice has no accounts, even when Fa is null. In that case
            // ApplyBankAccountsToInvoice returns without changes.
            var bankAccounts = await _sellerConfigService.GetBankAccountsAsync(sellerConfig.Id);
            // A null or empty list leaves Platnosc as it was.
            if (bankAccounts != null && bankAccounts.Any())
            {
                // Tworzenie struktury rachunków bankowych w fakturze
                this.ApplyBankAccountsToInvoice(faktura, bankAccounts);
            }
        }

        // Uzupełnienie informacji o firmie w stopce (tylko jeśli nie są jeszcze ustawione)
        if (faktura.Stopka == null || this.IsStopkaEmpty(faktura.Stopka))
        {
            // An existing footer counts as empty under IsStopkaEmpty's rules and is then fully
            // replaced. The replacement can itself be empty if the configuration holds no footer
            // or register values.
            faktura.Stopka = this.BuildStopkaFromConfig(sellerConfig);
        }
    }

    /// <summary>
    /// Wyciąga numer faktury z struktury Faktura
    /// </summary>
    private string? ExtractInvoiceNumber(Faktura faktura)
    {
        // A missing Fa or P_2 gives null. A value of "  FV/1  " is stored as "FV/1".
        try
        {
            // Unified access to invoice number via FakturaFA.P_2
            return faktura.Fa?.P_2?.Trim();
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Wyciąga dane nabywcy z struktury Faktura
    /// </summary>
    private (string?, string?) ExtractBuyerData(Faktura faktura)
    {
        // Any exception while reading the buyer gives (null, null) instead of failing the whole
        // invoice.
        try
        {
            string? name = null;
            string? vat = null;

            // A missing Podmiot2 or DaneIdentyfikacyjne leaves both values null.
            TPodmiot2? podmiot2 = faktura.Podmiot2?.DaneIdentyfikacyjne;
            if (podmiot2 != null)
            {
                name = podmiot2.Nazwa?.Trim();

                // Find NIP element in Items (unified across Podmiot2): pick first occurrence where ItemsElementName == NIP
                if (podmiot2.Items != null && podmiot2.ItemsElementName != null)
                {
                    // Items and ItemsElementName are parallel arrays, so the loop stops at the
                    // shorter one to keep the index valid for both.
                    for (int i = 0; i < podmiot2.Items.Length && i < podmiot2.ItemsElementName.Length; i++)
                    {
                        // Only the first NIP entry is used. If the buyer is identified by another
                        // choice type, the name may be set while the VAT id stays null.
                        if (podmiot2.ItemsElementName[i] == ItemsChoiceType.NIP)
                        {
                            vat = podmiot2.Items[i]?.ToString()?.Trim();
                            break;
                        }
                    }
                }
            }

            return (name, vat);
        }
        catch
        {
            return (null, null);
        }
    }

    /// <summary>
    /// Serializuje obiekt Faktura do string XML
    /// </summary>
    private string SerializeFakturaToXml(Faktura faktura)
    {
        // When nothing is added, the overrides object is empty and the serializer behaves like one
        // built without overrides.
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();

        // If P_15ZK is zero, force it to be removed from XML on serialization
        if (faktura.Fa != null && faktura.Fa.P_15ZK == 0m)
        {
            XmlAttributes attrs = new XmlAttributes { XmlIgnore = true };
            // Example: P_15ZK = 0m adds the ignore rule, so the lookup below is non-null, the key
            // is true and the serializer that drops P_15ZK is used. P_15ZK = 12.5m gives key false
            // and the plain serializer.
            overrides.Add(typeof(FakturaFA), nameof(FakturaFA.P_15ZK), attrs);
        }

        // The factory lambda runs only on the first miss for each key. Overrides passed on later
        // calls are not used; only the bool key chooses the serializer.
        XmlSerializer serializer = SerializerCache.GetOrAdd(overrides[typeof(FakturaFA), nameof(FakturaFA.P_15ZK)] != null, _ => new XmlSerializer(typeof(Faktura), overrides));
        XmlWriterSettings settings = new XmlWriterSettings
        {
            Encoding = System.Text.Encoding.UTF8,
            Indent = true,
            IndentChars = "  ",
            OmitXmlDeclaration = false,
            NewLineHandling = NewLineHandling.None
        };

        // A plain StringWriter reports UTF-16, which XmlWriter would write into the XML
        // declaration. The UTF-8 subclass makes the declaration say utf-8.
        using (StringWriter stringWriter = new Utf8StringWriter())
        using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, settings))
        {
            // Create namespace handler and map it to empty prefix (default namespace)
            var xmlNamespaces = new XmlSerializerNamespaces();
            // Mapping the namespace to the empty prefix makes it the default namespace, so
            // elements are written without a prefix.
            xmlNamespaces.Add(string.Empty, "http://crd.gov.pl/wzor/2025/06/25/13775/");

            serializer.Serialize(xmlWriter, faktura, xmlNamespaces);
            // The result is taken inside the using block, because disposing the XmlWriter flushes
            // it into the StringWriter first.
            return stringWriter.ToString();
        }
    }

    /// <summary>
    /// Konwertuje dane konfiguracji sprzedawcy na strukturę FakturaPodmiot1
    /// </summary>
    private FakturaPodmiot1 BuildPodmiot1FromConfig(KsefSellerConfiguration config)
    {
        // The seller block is always built fresh, so any Podmiot1 the caller supplied is
        // discarded.
        FakturaPodmiot1 podmiot1 = new FakturaPodmiot1
        {
            DaneIdentyfikacyjne = new TPodmiot1
            {
                NIP = config.Nip,
                Nazwa = config.Nazwa
            }
        };

        // Optionale pola
        if (!string.IsNullOrEmpty(config.PrefiksPodatnika) && 
            Enum.TryParse<TKodyKrajowUE>(config.PrefiksPodatnika, out var prefiks))
        {
            // The matching Specified flag must be set, or XmlSerializer leaves out the value-type
            // element.
            podmiot1.PrefiksPodatnika = prefiks;
            podmiot1.PrefiksPodatnikaSpecified = true;
        }

        if (!string.IsNullOrEmpty(config.NrEORI))
        {
            podmiot1.NrEORI = config.NrEORI;
        }

        // Adres siedziby
        podmiot1.Adres = new TAdres
        {
            KodKraju = this.ParseKodKraju(config.KodKraju),
            AdresL1 = config.AdresL1
        };

        if (!string.IsNullOrEmpty(config.AdresL2))
        {
            podmiot1.Adres.AdresL2 = config.AdresL2;
        }

        if (!string.IsNullOrEmpty(config.GLN))
        {
            podmiot1.Adres.GLN = config.GLN;
        }

        // Adres korespondencyjny (jeśli jest zdefiniowany)
        if (!string.IsNullOrEmpty(config.AdresKorespL1))
        {
            // The correspondence address is built only when its first line exists. Its country
            // falls back to the seat's country code when KodKrajuKoresp is null.
            podmiot1.AdresKoresp = new FakturaPodmiot1AdresKoresp
            {
                KodKraju = this.ParseKodKraju(config.KodKrajuKoresp ?? config.KodKraju),
                AdresL1 = config.AdresKorespL1
            };

            if (!string.IsNullOrEmpty(config.AdresKorespL2))
            {
                podmiot1.AdresKoresp.AdresL2 = config.AdresKorespL2;
            }

            if (!string.IsNullOrEmpty(config.GLNKoresp))
            {
                podmiot1.AdresKoresp.GLN = config.GLNKoresp;
            }
        }

        // Dane kontaktowe (tablica elementów); zbieramy do listy i ustawiamy tylko jeśli zawiera elementy
        List<FakturaPodmiot1DaneKontaktowe> contactList = new List<FakturaPodmiot1DaneKontaktowe>();

        if (!string.IsNullOrEmpty(config.Email))
        {
            // Each email and phone becomes its own contact entry, in the order Email, Telefon,
            // Email2, Telefon2, Email3, Telefon3, with empty values skipped.
            contactList.Add(new FakturaPodmiot1DaneKontaktowe { Email = config.Email });
        }
        if (!string.IsNullOrEmpty(config.Telefon))
        {
            contactList.Add(new FakturaPodmiot1DaneKontaktowe { Telefon = config.Telefon });
        }

        if (!string.IsNullOrEmpty(config.Email2))
        {
            contactList.Add(new FakturaPodmiot1DaneKontaktowe { Email = config.Email2 });
        }
        if (!string.IsNullOrEmpty(config.Telefon2))
        {
            contactList.Add(new FakturaPodmiot1DaneKontaktowe { Telefon = config.Telefon2 });
        }

        if (!string.IsNullOrEmpty(config.Email3))
        {
            contactList.Add(new FakturaPodmiot1DaneKontaktowe { Email = config.Email3 });
        }
        if (!string.IsNullOrEmpty(config.Telefon3))
        {
            contactList.Add(new FakturaPodmiot1DaneKontaktowe { Telefon = config.Telefon3 });
        }

        // The array stays null when there are no contacts, so no empty contact element is written.
        if (contactList.Any())
        {
            podmiot1.DaneKontaktowe = contactList.ToArray();
        }

        // Status podatnika
        if (config.StatusInfoPodatnika != null)
        {
            // An unmapped status throws ArgumentException here, which stops ProcessInvoiceAsync
            // before serialization.
            podmiot1.StatusInfoPodatnika = this.MapTaxpayerStatusToSchema(config.StatusInfoPodatnika.Value);
            podmiot1.StatusInfoPodatnikaSpecified = true;
        }

        return podmiot1;
    }

    /// <summary>
    /// Parsuje kod kraju ze stringa do enumeratora TKodKraju
    /// </summary>
    private TKodKraju ParseKodKraju(string kodKraju)
    {
        // Enum.TryParse is case-sensitive and also accepts numeric strings. Null or unknown text
        // such as "xx" falls back to PL, while "DE" maps to DE.
        if (Enum.TryParse<TKodKraju>(kodKraju, out var result))
        {
            return result;
        }
        return TKodKraju.PL; // Domyślnie Polska
    }

    /// <summary>
    /// Mapuje status podatnika z danych do schematu
    /// </summary>
    private TStatusInfoPodatnika MapTaxpayerStatusToSchema(TaxpayerStatus status)
    {
        // Each status maps to a fixed schema item. Any status value not listed throws instead of
        // writing a guessed code.
        return status switch
        {
            TaxpayerStatus.InLiquidation => TStatusInfoPodatnika.Item1,
            TaxpayerStatus.InRestructuring => TStatusInfoPodatnika.Item2,
            TaxpayerStatus.InBankruptcy => TStatusInfoPodatnika.Item3,
            TaxpayerStatus.InheritedEnterprise => TStatusInfoPodatnika.Item4,
            _ => throw new ArgumentException($"Nieznany status podatnika: {status}")
        };
    }

    #region Helper Methods

    /// <summary>
    /// Aktualizuje definicję faktury o dane rachunków bankowych
    /// </summary>
    private void ApplyBankAccountsToInvoice(Faktura faktura, List<KsefBankAccount> bankAccounts)
    {
        // Without an Fa section there is nowhere to put a payment block, so the accounts are
        // skipped without error.
        if (faktura.Fa == null)
        {
            return;
        }

        // Pobierz domyślny rachunek lub pierwszy dostępny
        var defaultAccount = bankAccounts.FirstOrDefault(a => a.IsDefault) ?? bankAccounts.FirstOrDefault();

        // Example: accounts [A, B] where only B has IsDefault set gives B. If neither has it, A is
        // used.
        if (defaultAccount == null)
        {
            return;
        }

        // Inicjalizuj sekcję Platnosc jeśli nie istnieje
        if (faktura.Fa.Platnosc == null)
        {
            faktura.Fa.Platnosc = new FakturaFAPlatnosc();
        }

        // Tworzenie rachunku bankowego
        var rachunekBankowy = new TRachunekBankowy
        {
            NrRB = defaultAccount.NrRB
        };

        if (!string.IsNullOrEmpty(defaultAccount.SWIFT))
        {
            rachunekBankowy.SWIFT = defaultAccount.SWIFT;
        }

        if (defaultAccount.RachunekWlasnyBanku != null)
        {
            // An unmapped account type throws ArgumentException, which ends the whole invoice
            // processing.
            rachunekBankowy.RachunekWlasnyBanku = this.MapBankOwnAccountTypeToSchema(defaultAccount.RachunekWlasnyBanku.Value);
            rachunekBankowy.RachunekWlasnyBankuSpecified = true;
        }

        if (!string.IsNullOrEmpty(defaultAccount.NazwaBanku))
        {
            rachunekBankowy.NazwaBanku = defaultAccount.NazwaBanku;
        }

        if (!string.IsNullOrEmpty(defaultAccount.OpisRachunku))
        {
            rachunekBankowy.OpisRachunku = defaultAccount.OpisRachunku;
        }

        // Przypisz rachunek bankowy do fakturę (jako array)
        faktura.Fa.Platnosc.RachunekBankowy = new TRachunekBankowy[] { rachunekBankowy };
    }

    /// <summary>
    /// Mapuje typ rachunku bankowego z enum na typ schematu
    /// </summary>
    private TRachunekWlasnyBanku MapBankOwnAccountTypeToSchema(BankOwnAccountType accountType)
    {
        return accountType switch
        {
            BankOwnAccountType.DebtAcquisition => TRachunekWlasnyBanku.Item1,
            BankOwnAccountType.PaymentCollection => TRachunekWlasnyBanku.Item2,
            BankOwnAccountType.OwnEconomy => TRachunekWlasnyBanku.Item3,
            _ => throw new ArgumentException($"Nieznany typ rachunku bankowego: {accountType}")
        };
    }

    /// <summary>
    /// Sprawdza czy stopka jest pusta
    /// </summary>
    private bool IsStopkaEmpty(FakturaStopka stopka)
    {
        // Only the first register entry is inspected. Example: no Informacje and Rejestry[0] with
        // all fields blank counts as empty, so the footer gets overwritten even if later register
        // entries hold data.
        return (stopka.Informacje == null || stopka.Informacje.Length == 0) &&
               (stopka.Rejestry == null || stopka.Rejestry.Length == 0 || IsRejestrEmpty(stopka.Rejestry[0]));
    }

    /// <summary>
    /// Sprawdza czy element rejestru jest pusty
    /// </summary>
    private bool IsRejestrEmpty(FakturaStopkaRejestry rejestry)
    {
        // Whitespace-only values count as empty, the same test BuildStopkaFromConfig uses when
        // copying these fields.
        return string.IsNullOrWhiteSpace(rejestry.PelnaNazwa) &&
               string.IsNullOrWhiteSpace(rejestry.KRS) &&
               string.IsNullOrWhiteSpace(rejestry.REGON) &&
               string.IsNullOrWhiteSpace(rejestry.BDO);
    }

    /// <summary>
    /// Buduje stopkę faktury z konfigurację sprzedawcy
    /// </summary>
    private FakturaStopka BuildStopkaFromConfig(KsefSellerConfiguration config)
    {
        FakturaStopka stopka = new FakturaStopka();

        // Informacje - tablica 1-3 linii
        var informacjeList = new List<FakturaStopkaInformacje>();

        // Footer lines are added in order 1 to 3 and blank ones are skipped, so the array holds
        // between zero and three entries.
        if (!string.IsNullOrWhiteSpace(config.StopkaFaktury1))
        {
            informacjeList.Add(new FakturaStopkaInformacje { StopkaFaktury = config.StopkaFaktury1 });
        }
        if (!string.IsNullOrWhiteSpace(config.StopkaFaktury2))
        {
            informacjeList.Add(new FakturaStopkaInformacje { StopkaFaktury = config.StopkaFaktury2 });
        }
        if (!string.IsNullOrWhiteSpace(config.StopkaFaktury3))
        {
            informacjeList.Add(new FakturaStopkaInformacje { StopkaFaktury = config.StopkaFaktury3 });
        }

        if (informacjeList.Any())
        {
            stopka.Informacje = informacjeList.ToArray();
        }

        // Rejestry
        var rejestryList = new List<FakturaStopkaRejestry>();
        
        // A single register entry is created only when at least one of the four fields has text.
        // Blank fields inside it stay null and are not written.
        if (!string.IsNullOrWhiteSpace(config.PelnaNazwa) ||
            !string.IsNullOrWhiteSpace(config.KRS) ||
            !string.IsNullOrWhiteSpace(config.REGON) ||
            !string.IsNullOrWhiteSpace(config.BDO))
        {
            FakturaStopkaRejestry rejestr = new FakturaStopkaRejestry();
            
            if (!string.IsNullOrWhiteSpace(config.PelnaNazwa))
            {
                rejestr.PelnaNazwa = config.PelnaNazwa;
            }
            if (!string.IsNullOrWhiteSpace(config.KRS))
            {
                rejestr.KRS = config.KRS;
            }
            if (!string.IsNullOrWhiteSpace(config.REGON))
            {
                rejestr.REGON = config.REGON;
            }
            if (!string.IsNullOrWhiteSpace(config.BDO))
            {
                rejestr.BDO = config.BDO;
            }

            rejestryList.Add(rejestr);
        }

        if (rejestryList.Any())
        {
            stopka.Rejestry = rejestryList.ToArray();
        }

        return stopka;
    }

    /// <summary>
    /// Oblicza hash SHA256 zawartości XML faktury
    /// </summary>
    private string ComputeInvoiceHash(string xmlContent)
    {
        // This guard only matters for blank input, which yields an empty string instead of a hash.
        if (string.IsNullOrWhiteSpace(xmlContent))
            return string.Empty;
        
        using (var sha256 = System.Security.Cryptography.SHA256.Create())
        {
            // The hash covers the UTF-8 bytes of the full XML string, declaration and indentation
            // included, so any formatting change alters it. Base64 of the 32-byte digest is 44
            // characters long.
            byte[] hashBytes = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(xmlContent));
            return Convert.ToBase64String(hashBytes);
        }
    }

    /// <summary>
    /// Wyciąga datę wystawienia faktury z struktury Faktura
    /// </summary>
    private DateTime ExtractInvoiceDate(Faktura faktura)
    {
        try
        {
            // Unified access to issue date via FakturaFA.P_1
            if (faktura.Fa?.P_1 != null)
            {
                // P_1 is returned as it is, with no time-zone conversion.
                return faktura.Fa.P_1;
            }
        }
        catch
        {
        }

        // With no Fa section, the date falls back to the local current time, while CreateTime uses
        // UTC.
        return DateTime.Now;
    }

    /// <summary>
    /// StringWriter that uses UTF-8 encoding
    /// </summary>
    private sealed class Utf8StringWriter : StringWriter
    {
        /// <summary>
        /// Overriding Encoding is all that is needed: XmlWriter reads it to write the encoding
        /// attribute in the declaration.
        /// </summary>
        public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;
    }

    #endregion
}
