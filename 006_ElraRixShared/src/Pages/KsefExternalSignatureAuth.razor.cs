/*
 * Renders a Blazor page that walks a user through authorizing against KSeF in three steps:
 * generate an unsigned XML document, sign it with an outside tool, then upload the signed file for
 * authorization. OnInitializedAsync loads the active configuration once, and every later step
 * reads the shared activeConfig field. Without it, the page shows only a warning. Button handlers
 * set the busy flags and the error and success message fields, which BuildRenderTree reads on each
 * render to choose spinners, alerts and disabled states. Both authorization paths, uploaded signed
 * XML or a self-signed certificate on test-like environments, go through the injected orchestrator
 * and navigate away on success.
 */
using KSeF.Client.Core.Models.Authorization;
using ElraRix.Data;
using ElraRix.KSeF.Services;
using ElraRix.WorkerLib;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using System.Text;

namespace ElraRix.Shared.Pages;

/// <summary>
/// Strona do autoryzacji KSeF przez zewnętrzny podpis
/// </summary>
[Route("/ksef-external-signature-auth")]
public class KsefExternalSignatureAuth : ComponentBase
{
    /// <summary>
    /// The framework sets injected services before OnInitializedAsync runs. The null! initializers
    /// only silence nullable warnings, so these properties must not be read from a constructor.
    /// </summary>
    [Inject] private ILogger<KsefExternalSignatureAuth> Logger { get; set; } = null!;
    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IKsefConfigurationService ConfigService { get; set; } = null!;
    [Inject] private IKsefAuthorizationOrchestrator AuthOrchestrator { get; set; } = null!;

    /// <summary>
    /// Loaded once at initialization. It stays null if loading threw or returned nothing, which
    /// hides all three steps and makes each handler stop with an error.
    /// </summary>
    private KsefConfiguration? activeConfig;
    /// <summary>
    /// Starts true so the first render shows a spinner, and is cleared in OnInitializedAsync
    /// whether or not loading succeeded.
    /// </summary>
    private bool isLoading = true;
    /// <summary>
    /// True while GenerateXmlAsync runs. It disables the generate button and swaps its icon for a
    /// spinner.
    /// </summary>
    private bool isGenerating = false;
    /// <summary>
    /// Shared by both authorization paths, so while either one runs, both authorize buttons are
    /// disabled and show spinners.
    /// </summary>
    private bool isAuthorizing = false;
    /// <summary>
    /// When both messages are set, only the error is rendered, because the alerts are chosen with
    /// else-if.
    /// </summary>
    private string? errorMessage;
    private string? successMessage;
    /// <summary>
    /// Unsigned XML returned by the orchestrator. A non-empty value enables the download button,
    /// the preview and the test-certificate button.
    /// </summary>
    private string? generatedXml;
    /// <summary>
    /// Raw text of the uploaded file. A non-empty value enables the main authorize button, and it
    /// is reset to null when reading the file fails.
    /// </summary>
    private string? uploadedSignedXml;
    /// <summary>
    /// A blank or whitespace-only value is sent as null on the signed path and replaced by "Profil
    /// Testowy" on the test path.
    /// </summary>
    private string profileName = string.Empty;
    private bool rememberCredentials;
    /// <summary>
    /// Holds the enum's default value until the select changes it. Both XML generation and test
    /// authorization receive it.
    /// </summary>
    private AuthenticationTokenSubjectIdentifierTypeEnum selectedIdentifierType;

    /// <summary>
    /// Hand-written render tree. The sequence numbers are fixed per source position and Blazor's
    /// diffing relies on them, so new markup needs new unique numbers in source order rather than
    /// reused ones. Every OpenElement or OpenComponent must be matched by a Close call on each
    /// branch.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddMarkupContent(2, "Autoryzacja KSeF - Podpis Zewnętrzny");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(3, "\r\n\r\n");
        builder.AddMarkupContent(4, "<h1>Autoryzacja KSeF - Podpis Zewnętrzny</h1>\r\n\r\n");
        builder.AddMarkupContent(5, "<p>Ta metoda autoryzacji wymaga zewnętrznego narzędzia do podpisywania dokumentów (np. Szafir, AutoCert).</p>");

        // The loading, error and success alerts are mutually exclusive, so a handler that sets
        // errorMessage hides any earlier successMessage.
        if (isLoading)
        {
            builder.AddMarkupContent(6, "<div class=\"text-center\"><div class=\"spinner-border\" role=\"status\"><span class=\"visually-hidden\">Ładowanie...</span></div></div>");
        }
        else if (errorMessage != null)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "alert alert-danger");
            builder.AddAttribute(9, "role", "alert");
            builder.AddMarkupContent(10, "<i class=\"bi bi-exclamation-triangle-fill\"></i> ");
            builder.AddContent(11, errorMessage);
            builder.CloseElement();
        }
        else if (successMessage != null)
        {
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "alert alert-success");
            builder.AddAttribute(14, "role", "alert");
            builder.AddMarkupContent(15, "<i class=\"bi bi-check-circle-fill\"></i> ");
            builder.AddContent(16, successMessage);
            builder.CloseElement();
        }

        // Nothing is open at this point, so returning here keeps the open and close calls
        // balanced. All the steps below require a configuration.
        if (activeConfig == null)
        {
            builder.AddMarkupContent(17, "<div class=\"alert alert-warning\"><strong>Brak aktywnej konfiguracji środowiska!</strong>\r\n        <p>Przejdź do <a href=\"/ksef-configuration\">Konfiguracji KSeF</a> i skonfiguruj środowisko.</p></div>");
            return;
        }

        // Opens the row and its wide column. The column is closed after step 3's card and the row
        // after the information panel markup.
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "row");
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "col-md-8");

        // Krok 1: generowanie XML
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "card mb-4");
        builder.AddMarkupContent(24, "<div class=\"card-header bg-primary text-white\"><h5 class=\"mb-0\"><i class=\"bi bi-file-earmark-lock\"></i> Krok 1: Generowanie XML do podpisu</h5></div>\r\n                ");
        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "card-body");

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "mb-3");
        builder.AddMarkupContent(29, "<strong>Konfiguracja:</strong> ");
        builder.AddContent(30, activeConfig.GetEnvironmentName());
        builder.AddMarkupContent(31, "<br>\r\n                        ");
        builder.AddMarkupContent(32, "<strong>Kontekst:</strong> ");
        // Every context type other than Nip is labelled as an internal ID, matching the mapping
        // the handlers use.
        builder.AddContent(33, activeConfig.ContextType == KsefContextType.Nip ? "NIP" : "ID Wewnętrzny");
        builder.AddContent(34, ": ");
        builder.AddContent(35, activeConfig.GetContextValue());
        builder.CloseElement();
        builder.AddMarkupContent(36, "\r\n\r\n                    <hr>\r\n\r\n                    ");

        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "mb-3");
        builder.AddMarkupContent(39, "<label for=\"identifierType\" class=\"form-label\">Typ identyfikatora podmiotu:</label>\r\n                        ");
        builder.OpenElement(40, "select");
        builder.AddAttribute(41, "id", "identifierType");
        builder.AddAttribute(42, "class", "form-select");
        // The value attribute, the onchange binder and SetUpdatesAttributeName together reproduce
        // what @bind produces. The binder parses the chosen option's text back into the enum, and
        // the renderer is told that this handler updates the value attribute.
        builder.AddAttribute(43, "value", BindConverter.FormatValue(selectedIdentifierType));
        builder.AddAttribute(44, "onchange", EventCallback.Factory.CreateBinder<AuthenticationTokenSubjectIdentifierTypeEnum>(
            this, value => selectedIdentifierType = value, selectedIdentifierType));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(45, "option");
        // Option values are enum members rendered as text, which is the form the binder parses
        // back on change.
        builder.AddAttribute(46, "value", AuthenticationTokenSubjectIdentifierTypeEnum.CertificateSubject);
        builder.AddContent(47, "Podmiot certyfikatu (certificateSubject)");
        builder.CloseElement();
        builder.AddMarkupContent(48, "\r\n                            ");
        builder.OpenElement(49, "option");
        builder.AddAttribute(50, "value", AuthenticationTokenSubjectIdentifierTypeEnum.CertificateFingerprint);
        builder.AddContent(51, "Odcisk certyfikatu (certificateFingerprint)");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(52, "\r\n                        ");
        builder.AddMarkupContent(53, "<div class=\"form-text\">\r\n                            Wybierz typ identyfikatora zgodny z certyfikatem, którym będziesz podpisywać XML.\r\n                        </div>");
        builder.CloseElement();
        builder.AddMarkupContent(54, "\r\n\r\n                    ");

        builder.OpenElement(55, "button");
        builder.AddAttribute(56, "class", "btn btn-primary");
        builder.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GenerateXmlAsync));
        // Blazor omits a boolean attribute when its value is false, so the button is enabled
        // except while generating.
        builder.AddAttribute(58, "disabled", isGenerating);
        if (isGenerating)
        {
            builder.AddMarkupContent(59, "<span class=\"spinner-border spinner-border-sm me-2\" role=\"status\"></span>");
        }
        else
        {
            builder.AddMarkupContent(60, "<i class=\"bi bi-file-earmark-code me-2\"></i>");
        }
        builder.AddMarkupContent(61, "                        Generuj XML do podpisu\r\n                    ");
        builder.CloseElement();

        // Download and preview appear only once generatedXml is non-empty. A later failed
        // generation does not assign the field, so an earlier result stays visible.
        if (!string.IsNullOrEmpty(generatedXml))
        {
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "mt-3");
            builder.AddMarkupContent(64, "<div class=\"alert alert-success\"><i class=\"bi bi-check-circle-fill\"></i> XML został wygenerowany pomyślnie!\r\n                            </div>\r\n\r\n                            ");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "d-grid gap-2");
            builder.OpenElement(67, "button");
            builder.AddAttribute(68, "class", "btn btn-success");
            builder.AddAttribute(69, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadXmlAsync));
            builder.AddMarkupContent(70, "<i class=\"bi bi-download me-2\"></i> Pobierz InitSessionSignedRequest.xml\r\n                                ");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(71, "\r\n\r\n                            ");
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "mt-3");
            builder.AddMarkupContent(74, "<label class=\"form-label\">Podgląd XML:</label>\r\n                                ");
            builder.OpenElement(75, "textarea");
            builder.AddAttribute(76, "class", "form-control");
            builder.AddAttribute(77, "rows", "10");
            builder.AddAttribute(78, "readonly");
            // AddContent writes the XML as encoded text, so the preview shows the markup literally
            // instead of the browser parsing it.
            builder.AddContent(79, generatedXml);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(80, "\r\n\r\n            ");

        // Krok 2: instrukcja podpisu
        builder.AddMarkupContent(81, "<div class=\"card mb-4\"><div class=\"card-header bg-warning text-dark\"><h5 class=\"mb-0\"><i class=\"bi bi-pen\"></i> Krok 2: Podpisz XML zewnętrznym narzędziem</h5></div>\r\n                <div class=\"card-body\"><div class=\"alert alert-info\"><strong>Instrukcja:</strong>\r\n                        <ol><li>Pobierz wygenerowany plik <code>InitSessionSignedRequest.xml</code></li>\r\n                            <li>Otwórz narzędzie do podpisywania (np. Szafir, AutoCert, SignTool)</li>\r\n                            <li>Podpisz plik certyfikatem kwalifikowanym (XAdES)</li>\r\n                            <li>Zapisz podpisany plik</li></ol></div>\r\n\r\n                    <div class=\"alert alert-warning\"><i class=\"bi bi-exclamation-triangle-fill\"></i> <strong>Ważne:</strong>\r\n                        <ul class=\"mb-0\"><li>Podpis musi być w formacie XAdES</li>\r\n                            <li>Certyfikat musi być kwalifikowany</li>\r\n                            <li>NIP/PESEL w certyfikacie musi odpowiadać kontekstowi autoryzacji</li></ul></div></div></div>\r\n\r\n            ");

        // Krok 3: ładowanie podpisanego XML
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "card");
        builder.AddMarkupContent(84, "<div class=\"card-header bg-success text-white\"><h5 class=\"mb-0\"><i class=\"bi bi-cloud-upload\"></i> Krok 3: Załaduj podpisany XML</h5></div>\r\n                ");
        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "card-body");

        // The test shortcut is offered only when the environment URL check matches, and its
        // handler repeats that check.
        if (IsTestEnvironment())
        {
            builder.OpenElement(87, "div");
            builder.AddAttribute(88, "class", "alert alert-warning");
            builder.AddMarkupContent(89, "<i class=\"bi bi-exclamation-triangle-fill\"></i> ");
            builder.AddMarkupContent(90, "<strong>Środowisko testowe</strong>\r\n                            ");
            builder.AddMarkupContent(91, "<p class=\"mb-2\">Możesz użyć automatycznego podpisywania certyfikatem testowym (self-signed).</p>\r\n                            ");
            builder.OpenElement(92, "button");
            builder.AddAttribute(93, "class", "btn btn-warning");
            builder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AuthorizeWithTestCertificateAsync));
            // Requires generated XML as the first step, even though the test path passes context
            // values, not generatedXml, to the orchestrator.
            builder.AddAttribute(95, "disabled", string.IsNullOrEmpty(generatedXml) || isAuthorizing);
            if (isAuthorizing)
            {
                builder.AddMarkupContent(96, "<span class=\"spinner-border spinner-border-sm me-2\" role=\"status\"></span>");
            }
            else
            {
                builder.AddMarkupContent(97, "<i class=\"bi bi-shield-fill-check me-2\"></i>");
            }
            builder.AddMarkupContent(98, "                                Autoryzuj automatycznie (certyfikat testowy)\r\n                            ");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(99, "<div class=\"text-center my-3\"><strong>— LUB —</strong></div>");
        }

        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "class", "mb-3");
        builder.AddMarkupContent(102, "<label for=\"signedXmlFile\" class=\"form-label\">Wybierz podpisany plik XML:</label>\r\n                        ");
        // OnChange fires once the user picks a file. The accept parameter only narrows the
        // browser's file picker, and the handler reads whatever file arrives as text.
        builder.OpenComponent<InputFile>(103);
        builder.AddComponentParameter(104, "id", "signedXmlFile");
        builder.AddComponentParameter(105, "class", "form-control");
        builder.AddComponentParameter(106, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, HandleSignedXmlUpload));
        builder.AddComponentParameter(107, "accept", ".xml");
        builder.CloseComponent();
        builder.AddMarkupContent(108, "\r\n                        ");
        builder.AddMarkupContent(109, "<div class=\"form-text\">\r\n                            Załaduj plik XML podpisany certyfikatem kwalifikowanym.\r\n                        </div>");
        builder.CloseElement();

        // Shown as long as uploadedSignedXml holds content, independent of which message is
        // currently displayed.
        if (!string.IsNullOrEmpty(uploadedSignedXml))
        {
            builder.AddMarkupContent(110, "<div class=\"alert alert-success\"><i class=\"bi bi-check-circle-fill\"></i> Podpisany XML został załadowany!\r\n                        </div>");
        }

        builder.OpenElement(111, "div");
        builder.AddAttribute(112, "class", "mb-3");
        builder.AddMarkupContent(113, "<label for=\"profileName\" class=\"form-label\">Nazwa profilu (opcjonalna):</label>\r\n                        ");
        builder.OpenElement(114, "input");
        builder.AddAttribute(115, "type", "text");
        builder.AddAttribute(116, "id", "profileName");
        builder.AddAttribute(117, "class", "form-control");
        builder.AddAttribute(118, "placeholder", "np. Profil Główny");
        builder.AddAttribute(119, "value", BindConverter.FormatValue(profileName));
        builder.AddAttribute(120, "onchange", EventCallback.Factory.CreateBinder(
            this, value => profileName = value, profileName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(121, "\r\n\r\n                    ");

        builder.OpenElement(122, "div");
        builder.AddAttribute(123, "class", "form-check mb-3");
        builder.OpenElement(124, "input");
        builder.AddAttribute(125, "class", "form-check-input");
        builder.AddAttribute(126, "type", "checkbox");
        builder.AddAttribute(127, "id", "rememberCredentials");
        // The checkbox is bound through its checked attribute, with the binder converting the
        // change event's value into the bool field.
        builder.AddAttribute(128, "checked", BindConverter.FormatValue(rememberCredentials));
        builder.AddAttribute(129, "onchange", EventCallback.Factory.CreateBinder(
            this, value => rememberCredentials = value, rememberCredentials));
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(130, "\r\n                        ");
        builder.AddMarkupContent(131, "<label class=\"form-check-label\" for=\"rememberCredentials\">\r\n                            Zapamiętaj sesję autoryzacji\r\n                        </label>");
        builder.CloseElement();
        builder.AddMarkupContent(132, "\r\n\r\n                    ");

        builder.OpenElement(133, "button");
        builder.AddAttribute(134, "class", "btn btn-success btn-lg w-100");
        builder.AddAttribute(135, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AuthorizeAsync));
        // Enabled only when uploaded content exists and neither authorization path is running.
        builder.AddAttribute(136, "disabled", string.IsNullOrEmpty(uploadedSignedXml) || isAuthorizing);
        if (isAuthorizing)
        {
            builder.AddMarkupContent(137, "<span class=\"spinner-border spinner-border-sm me-2\" role=\"status\"></span>\r\n                            ");
            builder.AddMarkupContent(138, "<span>Autoryzacja w toku...</span>");
        }
        else
        {
            builder.AddMarkupContent(139, "<i class=\"bi bi-shield-check me-2\"></i>\r\n                            ");
            builder.AddMarkupContent(140, "<span>Autoryzuj w KSeF</span>");
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(141, "\r\n\r\n        ");

        // Panel informacyjny
        builder.AddMarkupContent(142, "<div class=\"col-md-4\"><div class=\"card border-info\"><div class=\"card-header bg-info text-white\"><h5 class=\"mb-0\"><i class=\"bi bi-info-circle\"></i> Informacje</h5></div>\r\n                <div class=\"card-body\"><h6>Narzędzia do podpisywania:</h6>\r\n                    <ul><li><strong>Szafir</strong> - darmowe narzędzie KIR</li>\r\n                        <li><strong>AutoCert</strong> - narzędzie Asseco</li>\r\n                        <li><strong>SignTool</strong> - narzędzie Microsoft</li></ul>\r\n\r\n                    <h6 class=\"mt-3\">Wymagania:</h6>\r\n                    <ul><li>Certyfikat kwalifikowany</li>\r\n                        <li>Podpis XAdES</li>\r\n                        <li>Zgodność NIP/PESEL</li></ul>\r\n\r\n                    <h6 class=\"mt-3\">Przydatne linki:</h6>\r\n                    <ul><li><a href=\"https://www.gov.pl/web/kas/ksef\" target=\"_blank\">Portal KSeF</a></li>\r\n                        <li><a href=\"https://www.elektronicznypodpis.pl\" target=\"_blank\">O podpisie elektronicznym</a></li></ul></div></div></div>");
        // Closes the row div that wraps both columns.
        builder.CloseElement();
    }

    /// <summary>
    /// Runs once per component instance. An exception's message becomes the page error and
    /// activeConfig stays null. The finally block clears isLoading in every case, so the spinner
    /// always goes away.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            activeConfig = await ConfigService.GetActiveConfigurationAsync();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd ładowania konfiguracji: {ex.Message}";
        }
        finally
        {
            isLoading = false;
        }
    }

    /// <summary>
    /// Generuje XML do podpisu
    /// </summary>
    private async Task GenerateXmlAsync()
    {
        try
        {
            // Blazor renders when a handler first yields and again when it completes, so the
            // spinner set here shows during the orchestrator call and the finally block's reset
            // shows at the end.
            isGenerating = true;
            errorMessage = null;
            successMessage = null;

            // The button is not rendered without a configuration, but this guard still returns
            // through finally so the busy flag is reset. The mapping below sends Nip as Nip and
            // every other context type as InternalId.
            if (activeConfig == null)
            {
                errorMessage = "Brak aktywnej konfiguracji";
                return;
            }

            // Konwertuj typ kontekstu
            var contextType = activeConfig.ContextType == KsefContextType.Nip
                ? AuthenticationTokenContextIdentifierType.Nip
                : AuthenticationTokenContextIdentifierType.InternalId;

            // Generuj XML używając shared orchestratora
            generatedXml = await AuthOrchestrator.GenerateAuthenticationXmlAsync(
                activeConfig.GetContextValue(),
                contextType,
                selectedIdentifierType);

            // Reached only after the orchestrator returns. If it throws, this message is skipped
            // and any previous generatedXml remains.
            successMessage = "XML został wygenerowany pomyślnie! Możesz go teraz pobrać.";
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas generowania XML: {ex.Message}";
        }
        finally
        {
            // Runs on every exit, including the early return and exceptions, so the generate
            // button never stays disabled.
            isGenerating = false;
        }
    }

    /// <summary>
    /// Pobiera wygenerowany XML
    /// </summary>
    private async Task DownloadXmlAsync()
    {
        // Does nothing without generated XML. The download button is only rendered when XML exists
        // anyway.
        if (string.IsNullOrEmpty(generatedXml))
            return;

        try
        {
            // The name uses local time formatted as year, month, day, underscore, hours, minutes
            // and seconds, so downloads made in different seconds get distinct names.
            var fileName = $"InitSessionSignedRequest_{DateTime.Now:yyyyMMdd_HHmmss}.xml";
            // The XML is encoded as UTF-8 and then Base64 so it crosses JS interop as a plain
            // string. For example, the three bytes of "abc" become the four characters "YWJj".
            var base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(generatedXml));

            // Calls a JavaScript function named downloadFileFromBase64 with the name, data and
            // MIME type. A JS error or a missing function surfaces as an exception and lands in
            // the catch block.
            await JSRuntime.InvokeVoidAsync("downloadFileFromBase64", fileName, base64, "text/xml");
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas pobierania pliku: {ex.Message}";
        }
    }

    /// <summary>
    /// Obsługa załadowania podpisanego XML
    /// </summary>
    private async Task HandleSignedXmlUpload(InputFileChangeEventArgs e)
    {
        try
        {
            // Clears only the error. An earlier success message stays until this upload succeeds
            // and replaces it.
            errorMessage = null;
            var file = e.File;

            if (file == null)
                return;

            // The limit is 1024 × 1024 = 1,048,576 bytes. A file of 1,048,577 bytes is rejected
            // here before any read, and the current uploadedSignedXml is left unchanged.
            if (file.Size > 1024 * 1024) // 1MB max
            {
                errorMessage = "Plik jest za duży. Maksymalny rozmiar to 1MB.";
                return;
            }

            // Odczytaj zawartość pliku
            using var stream = file.OpenReadStream(maxAllowedSize: 1024 * 1024);
            // The stream carries the same 1,048,576-byte cap, so a read that exceeds it throws
            // into the catch block. StreamReader honours a byte order mark and otherwise decodes
            // as UTF-8.
            using var reader = new StreamReader(stream);
            // The text is stored without any XML or signature check. Whether it is a valid signed
            // document is decided only by the orchestrator.
            uploadedSignedXml = await reader.ReadToEndAsync();

            successMessage = $"Załadowano plik: {file.Name}";
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas wczytywania pliku: {ex.Message}";
            // Clearing the content on failure disables the main authorize button and hides the
            // loaded-file confirmation.
            uploadedSignedXml = null;
        }
    }

    /// <summary>
    /// Wykonuje autoryzację używając podpisanego XML
    /// </summary>
    private async Task AuthorizeAsync()
    {
        try
        {
            // Clearing both messages first means the alert area shows only this attempt's outcome.
            isAuthorizing = true;
            errorMessage = null;
            successMessage = null;

            // Guards against a click arriving without content, returning through finally so the
            // busy flag resets.
            if (string.IsNullOrEmpty(uploadedSignedXml))
            {
                errorMessage = "Brak podpisanego XML";
                return;
            }

            // Autoryzacja używając shared orchestratora
            var result = await AuthOrchestrator.AuthenticateWithSignedXmlAsync(
                uploadedSignedXml,
                rememberCredentials,
                string.IsNullOrWhiteSpace(profileName) ? null : profileName);

            // The orchestrator's result decides the outcome. The profile name passed to it is null
            // when blank, so an input of three spaces sends null.
            if (result.Success)
            {
                successMessage = "Autoryzacja przebiegła pomyślnie!";
                // Waits 2000 ms before leaving. isAuthorizing stays true for that wait, so both
                // authorize buttons remain disabled. forceLoad false keeps navigation inside the
                // running app.
                await Task.Delay(2000);
                NavigationManager.NavigateTo("/ksef-auth", forceLoad: false);
            }
            else
            {
                // Uses the orchestrator's own message and falls back to generic text when that
                // message is null.
                errorMessage = result.ErrorMessage ?? "Nieznany błąd autoryzacji";
            }
        }
        catch (Exception ex)
        {
            // Catches exceptions from the orchestrator, the delay and navigation alike, and shows
            // them as the page error.
            errorMessage = $"Błąd podczas autoryzacji: {ex.Message}";
        }
        finally
        {
            isAuthorizing = false;
        }
    }

    /// <summary>
    /// Wykonuje autoryzację z certyfikatem testowym (self-signed)
    /// </summary>
    private async Task AuthorizeWithTestCertificateAsync()
    {
        try
        {
            // Shares the busy flag with the signed path, so neither authorization can start while
            // the other runs.
            isAuthorizing = true;
            errorMessage = null;
            successMessage = null;

            // The guards run in order: configuration, then generated XML, then environment. The
            // first one that fails sets its message and exits through finally.
            if (activeConfig == null)
            {
                errorMessage = "Brak aktywnej konfiguracji";
                return;
            }

            if (string.IsNullOrEmpty(generatedXml))
            {
                errorMessage = "Najpierw wygeneruj XML do podpisu";
                return;
            }

            // Rechecked at click time so the self-signed path refuses to run whenever the URL
            // check does not match, regardless of what was rendered.
            if (!IsTestEnvironment())
            {
                errorMessage = "Automatyczne podpisywanie dostępne tylko w środowisku testowym";
                return;
            }

            // Pobierz wartość kontekstu
            var contextValue = activeConfig.GetContextValue();

            // Konwertuj typ kontekstu
            var contextType = activeConfig.ContextType == KsefContextType.Nip
                ? AuthenticationTokenContextIdentifierType.Nip
                : AuthenticationTokenContextIdentifierType.InternalId;

            // Utwórz Subject DN
            var subjectDn = activeConfig.ContextType == KsefContextType.Nip
                ? $"CN=Test {contextValue}, O=TestOrganization, C=PL"
                : $"CN=TestUser, O=TestOrganization, C=PL";

            // Only the start is logged. The subject DN built above embeds the context value for
            // Nip contexts, so 1234567890 gives "CN=Test 1234567890, O=TestOrganization, C=PL",
            // while other context types use the fixed TestUser name.
            Logger.LogInformation("Rozpoczęcie autoryzacji testowej z certyfikatem self-signed");

            // Wykonaj autoryzację używając shared orchestratora
            var result = await AuthOrchestrator.AuthenticateWithSelfSignedCertificateAsync(
                contextValue,
                contextType,
                selectedIdentifierType,
                subjectDn,
                rememberCredentials,
                string.IsNullOrWhiteSpace(profileName) ? "Profil Testowy" : profileName);

            // Success is handled as on the signed path, but a blank profile name falls back to
            // "Profil Testowy" instead of null.
            if (result.Success)
            {
                successMessage = "Autoryzacja testowa przebiegła pomyślnie!";
                await Task.Delay(2000);
                NavigationManager.NavigateTo("/ksef-auth", forceLoad: false);
            }
            else
            {
                // Uses the orchestrator's message when present and generic test-path text
                // otherwise.
                errorMessage = result.ErrorMessage ?? "Nieznany błąd autoryzacji testowej";
            }
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas autoryzacji testowej: {ex.Message}";
        }
        finally
        {
            // Resets the shared busy flag on every exit, re-enabling both authorize buttons.
            isAuthorizing = false;
        }
    }

    /// <summary>
    /// Sprawdza czy aktywna konfiguracja wskazuje na środowisko testowe
    /// </summary>
    private bool IsTestEnvironment()
    {
        // A missing configuration counts as non-test, which hides the self-signed option.
        if (activeConfig == null)
            return false;

        // A null URL becomes an empty string, which matches neither word. Lowercasing makes the
        // match case-insensitive.
        var url = activeConfig.GetEnvironmentUrl()?.ToLower() ?? "";
        // Matches "test" or "demo" anywhere in the URL, host or path alike, so any URL containing
        // "TEST" in any case counts as a test environment.
        return url.Contains("test") || url.Contains("demo");
    }
}
