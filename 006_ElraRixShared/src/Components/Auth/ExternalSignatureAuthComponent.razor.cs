/*
 * Builds a three-step Blazor panel for signing in with an externally signed XML challenge. The
 * first step asks the orchestrator for an authentication XML, keeps it in memory and lets the user
 * download it. The user signs that file outside the app and uploads it. The signed text is then
 * sent back to the orchestrator. On success the result goes to the parent through
 * OnAuthenticationComplete. When the active configuration's environment URL looks like a test or
 * demo one, a shortcut button lets the orchestrator sign with a self-signed certificate instead.
 * Every handler writes its outcome into errorMessage or successMessage, and BuildRenderTree shows
 * those as dismissible alerts.
 */
using KSeF.Client.Core.Models.Authorization;
using ElraRix.KSeF.Services;
using ElraRix.WorkerLib;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Text;

namespace ElraRix.Shared.Components.Auth;

/// <summary>
/// Komponent do autoryzacji z podpisem zewnętrznym.
/// Workflow:
/// 1. Generuje XML Authentication Challenge
/// 2. Użytkownik podpisuje XML zewnętrznie (Szafir, AutoCert, SignTool)
/// 3. Wczytuje podpisany XML i weryfikuje autoryzację
/// </summary>
public class ExternalSignatureAuthComponent : ComponentBase
{
    /// <summary>
    /// JSRuntime is used only by DownloadXmlAsync, to hand the file to the browser; the two other
    /// services supply the active configuration and perform the generation and authorization calls.
    /// </summary>
    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
    [Inject] private IKsefConfigurationService ConfigService { get; set; } = null!;
    [Inject] private IKsefAuthorizationOrchestrator AuthOrchestrator { get; set; } = null!;

    // UI State
    private string profileName = string.Empty;
    /// <summary>
    /// These two flags are true only while their handlers run; they disable their buttons and swap
    /// the icon for a spinner.
    /// </summary>
    private bool isGenerating;
    private bool isAuthorizing;
    /// <summary>
    /// Set once during initialization and not refreshed afterwards, so a configuration change shows
    /// up only after the component is recreated.
    /// </summary>
    private bool isTestEnvironment;
    /// <summary>
    /// A null message hides its alert, and both alerts can be visible at the same time because
    /// handlers rarely clear the other message.
    /// </summary>
    private string? errorMessage;
    private string? successMessage;

    // Dane
    private string? generatedXml;
    /// <summary>
    /// Any non-empty value enables the authorize button; it is cleared when an upload fails.
    /// </summary>
    private string? uploadedSignedXml;
    /// <summary>
    /// Bound to the select element and passed to both XML generation and the self-signed shortcut,
    /// so the two paths use the same subject identifier type.
    /// </summary>
    private AuthenticationTokenSubjectIdentifierTypeEnum selectedIdentifierType = AuthenticationTokenSubjectIdentifierTypeEnum.CertificateSubject;

    // Event callback dla rodzica - zwraca AuthenticationResult
    [Parameter] public EventCallback<AuthenticationResult> OnAuthenticationComplete { get; set; }

    /// <summary>
    /// CheckIsTestEnvironmentAsync catches its own exceptions, so a failure there leaves
    /// isTestEnvironment false rather than setting an error here.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            isTestEnvironment = await CheckIsTestEnvironmentAsync();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd inicjalizacji: {ex.Message}";
        }
    }

    private async Task<bool> CheckIsTestEnvironmentAsync()
    {
        try
        {
            var config = await ConfigService.GetActiveConfigurationAsync();
            // Lowercasing makes the match case-insensitive; a null configuration or URL becomes an
            // empty string, which matches neither word. For example, a URL containing "Demo"
            // becomes "demo" and counts as a test environment.
            var envUrl = config?.GetEnvironmentUrl()?.ToLower() ?? "";
            return envUrl.Contains("test") || envUrl.Contains("demo");
        }
        catch
        {
            // Any failure is treated as a non-test environment, so the self-signed shortcut stays
            // hidden.
            return false;
        }
    }

    /// <summary>
    /// Produces the challenge XML for step one from the active configuration and the currently
    /// selected identifier type.
    /// </summary>
    private async Task GenerateXmlAsync()
    {
        try
        {
            isGenerating = true;
            errorMessage = null;

            var config = await ConfigService.GetActiveConfigurationAsync();
            if (config == null)
            {
                errorMessage = "Brak aktywnej konfiguracji";
                return;
            }

            // Only the Nip context type maps to Nip; every other configured value falls through to
            // InternalId.
            var contextType = config.ContextType == Data.KsefContextType.Nip
                ? AuthenticationTokenContextIdentifierType.Nip
                : AuthenticationTokenContextIdentifierType.InternalId;

            // Storing the result here is what makes the download button appear and enables the
            // self-signed shortcut on the next render.
            generatedXml = await AuthOrchestrator.GenerateAuthenticationXmlAsync(
                config.GetContextValue(),
                contextType,
                selectedIdentifierType);

            successMessage = "XML wygenerowany pomyślnie!";
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd: {ex.Message}";
        }
        finally
        {
            // Runs on the early return for a missing configuration as well, so the button never
            // stays disabled.
            isGenerating = false;
        }
    }

    private async Task DownloadXmlAsync()
    {
        // Nothing is generated yet, so there is nothing to download.
        if (string.IsNullOrEmpty(generatedXml)) return;

        try
        {
            // The timestamp uses local time in year-month-day_hour-minute-second form, so repeated
            // downloads get distinct names at one-second resolution.
            var fileName = $"InitSessionSignedRequest_{DateTime.Now:yyyyMMdd_HHmmss}.xml";
            // Użyj Base64 dla bezpiecznego przekazania do JavaScript (bez escapowania)
            var base64Content = Convert.ToBase64String(Encoding.UTF8.GetBytes(generatedXml));
            // The page must define a global downloadFileFromBase64 function taking the name, the
            // Base64 payload and the MIME type; if it is missing the interop call throws and the
            // catch reports it.
            await JSRuntime.InvokeVoidAsync("downloadFileFromBase64", fileName, base64Content, "text/xml");
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd pobierania: {ex.Message}";
        }
    }

    private async Task HandleSignedXmlUpload(InputFileChangeEventArgs e)
    {
        try
        {
            errorMessage = null;

            var file = e.File;
            // No file selected means no change to the previously loaded XML.
            if (file == null) return;

            // 1048576 is 1024 × 1024 bytes. Checking the reported size first gives a readable
            // message instead of a stream exception.
            if (file.Size > 1048576) // 1MB
            {
                errorMessage = "Plik za duży (max 1MB)";
                return;
            }

            // OpenReadStream has a small default maximum, so the same 1048576 limit is passed
            // explicitly to let files up to that size be read.
            using var stream = file.OpenReadStream(1048576);
            using var reader = new StreamReader(stream);
            // The content is read as text and stored without any XML or signature check;
            // validation is left to the orchestrator during authorization.
            uploadedSignedXml = await reader.ReadToEndAsync();
            successMessage = $"Załadowano: {file.Name}";
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd wczytywania: {ex.Message}";
            // Clearing the text on failure disables the authorize button, so a half-read file
            // cannot be submitted.
            uploadedSignedXml = null;
        }
    }

    private async Task AuthorizeAsync()
    {
        try
        {
            isAuthorizing = true;
            errorMessage = null;

            // The finally block still resets isAuthorizing on this early return.
            if (string.IsNullOrEmpty(uploadedSignedXml))
            {
                errorMessage = "Brak podpisanego XML";
                return;
            }

            // A blank or whitespace-only profile name is sent as null. Credentials are always
            // requested to be remembered on this path.
            var result = await AuthOrchestrator.AuthenticateWithSignedXmlAsync(
                uploadedSignedXml, 
                rememberCredentials: true, 
                profileName: string.IsNullOrWhiteSpace(profileName) ? null : profileName);

            // Only a successful result reaches the parent; a failure shows the orchestrator's
            // message, or a generic one when it is null.
            if (result.Success)
            {
                successMessage = "Autoryzacja zakończona pomyślnie!";
                await OnAuthenticationComplete.InvokeAsync(result);
            }
            else
            {
                errorMessage = result.ErrorMessage ?? "Błąd autoryzacji";
            }
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd: {ex.Message}";
        }
        finally
        {
            isAuthorizing = false;
        }
    }

    /// <summary>
    /// Test-only path that skips the external signing step by having the orchestrator authenticate
    /// with a self-signed certificate built from the active configuration.
    /// </summary>
    private async Task AuthorizeWithTestCertificateAsync()
    {
        try
        {
            isAuthorizing = true;
            errorMessage = null;

            var config = await ConfigService.GetActiveConfigurationAsync();
            // The generated-XML requirement mirrors the button's disabled condition, so this
            // message appears only if the handler is reached another way.
            if (config == null || string.IsNullOrEmpty(generatedXml))
            {
                errorMessage = "Najpierw wygeneruj XML";
                return;
            }

            var contextType = config.ContextType == Data.KsefContextType.Nip
                ? AuthenticationTokenContextIdentifierType.Nip
                : AuthenticationTokenContextIdentifierType.InternalId;

            // The subject name embeds the context value. For example, a value of 1234567890 yields
            // "CN=Test 1234567890, O=TestOrg, C=PL". The profile name is fixed rather than taken
            // from the input box.
            var result = await AuthOrchestrator.AuthenticateWithSelfSignedCertificateAsync(
                config.GetContextValue(),
                contextType,
                selectedIdentifierType,
                $"CN=Test {config.GetContextValue()}, O=TestOrg, C=PL",
                rememberCredentials: true,
                profileName: "Profil Testowy");

            if (result.Success)
            {
                successMessage = "Autoryzacja testowa zakończona!";
                await OnAuthenticationComplete.InvokeAsync(result);
            }
            else
            {
                errorMessage = result.ErrorMessage ?? "Błąd autoryzacji";
            }
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd: {ex.Message}";
        }
        finally
        {
            isAuthorizing = false;
        }
    }

    /// <summary>
    /// The render tree is written by hand. Each sequence number is a constant that Blazor uses for
    /// diffing, so numbers must stay unique and in source order, and new content needs new
    /// constants rather than reused ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card");
        builder.AddMarkupContent(2,
            "<div class=\"card-header bg-success text-white\"><h5 class=\"mb-0\">" +
            "<i class=\"bi bi-file-earmark-lock me-2\"></i> Autoryzacja Podpisem Zewnętrznym</h5></div>");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body");

        // Komunikaty
        if (errorMessage != null)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "alert alert-danger alert-dismissible fade show");
            builder.AddAttribute(7, "role", "alert");
            builder.AddMarkupContent(8, "<i class=\"bi bi-exclamation-triangle-fill me-2\"></i> ");
            builder.AddContent(9, errorMessage);
            builder.AddMarkupContent(10, " ");
            builder.OpenElement(11, "button");
            builder.AddAttribute(12, "type", "button");
            builder.AddAttribute(13, "class", "btn-close");
            // The close button only nulls the message. The event callback then triggers a
            // re-render that removes the alert.
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => errorMessage = null));
            builder.CloseElement();
            builder.CloseElement();
        }

        if (successMessage != null)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "alert alert-success alert-dismissible fade show");
            builder.AddAttribute(17, "role", "alert");
            builder.AddMarkupContent(18, "<i class=\"bi bi-check-circle-fill me-2\"></i> ");
            builder.AddContent(19, successMessage);
            builder.AddMarkupContent(20, " ");
            builder.OpenElement(21, "button");
            builder.AddAttribute(22, "type", "button");
            builder.AddAttribute(23, "class", "btn-close");
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => successMessage = null));
            builder.CloseElement();
            builder.CloseElement();
        }

        // Krok 1: generowanie XML
        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "mb-4");
        builder.AddMarkupContent(27,
            "<h6 class=\"text-primary\"><i class=\"bi bi-1-circle me-2\"></i> Wygeneruj XML do podpisu</h6> ");

        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "mb-3");
        builder.AddMarkupContent(30, "<label class=\"form-label\">Typ identyfikatora podmiotu:</label> ");
        builder.OpenElement(31, "select");
        builder.AddAttribute(32, "class", "form-select");
        // The select is disabled while generation runs, so the identifier type cannot change
        // mid-request.
        builder.AddAttribute(33, "disabled", isGenerating);
        // This value attribute, the binder on onchange and SetUpdatesAttributeName together form
        // two-way binding: the binder converts the option text back to the enum and writes
        // selectedIdentifierType.
        builder.AddAttribute(34, "value", BindConverter.FormatValue(selectedIdentifierType));
        builder.AddAttribute(35, "onchange", EventCallback.Factory.CreateBinder<AuthenticationTokenSubjectIdentifierTypeEnum>(
            this, value => selectedIdentifierType = value, selectedIdentifierType));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(36, "option");
        // Option values are the enum members themselves, so the binder can parse them back into
        // AuthenticationTokenSubjectIdentifierTypeEnum.
        builder.AddAttribute(37, "value", AuthenticationTokenSubjectIdentifierTypeEnum.CertificateSubject);
        builder.AddMarkupContent(38, " Podmiot certyfikatu (certificateSubject) ");
        builder.CloseElement();
        builder.AddMarkupContent(39, " ");
        builder.OpenElement(40, "option");
        builder.AddAttribute(41, "value", AuthenticationTokenSubjectIdentifierTypeEnum.CertificateFingerprint);
        builder.AddMarkupContent(42, " Odcisk certyfikatu (certificateFingerprint) ");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(43, " ");

        builder.OpenElement(44, "button");
        builder.AddAttribute(45, "class", "btn btn-primary");
        builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GenerateXmlAsync));
        builder.AddAttribute(47, "disabled", isGenerating);
        if (isGenerating)
        {
            builder.AddMarkupContent(48, "<span class=\"spinner-border spinner-border-sm me-2\"></span>");
        }
        else
        {
            builder.AddMarkupContent(49, "<i class=\"bi bi-file-earmark-code me-2\"></i>");
        }
        builder.AddMarkupContent(50, " Generuj XML ");
        builder.CloseElement();

        // The download button is rendered only once generatedXml holds text.
        if (!string.IsNullOrEmpty(generatedXml))
        {
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "mt-3");
            builder.OpenElement(53, "button");
            builder.AddAttribute(54, "class", "btn btn-success btn-sm");
            builder.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadXmlAsync));
            builder.AddMarkupContent(56, "<i class=\"bi bi-download me-2\"></i> Pobierz XML ");
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(57, " ");

        // Krok 2: podpis zewnętrzny
        builder.AddMarkupContent(58,
            "<div class=\"mb-4\"><h6 class=\"text-warning\"><i class=\"bi bi-2-circle me-2\"></i> Podpisz XML zewnętrznie</h6> " +
            "<div class=\"alert alert-light\"><small> Użyj narzędzia: <strong>Szafir</strong>, " +
            "<strong>AutoCert</strong> lub <strong>SignTool</strong></small></div></div> ");

        // Krok 3: wczytanie podpisanego XML
        builder.OpenElement(59, "div");
        builder.AddAttribute(60, "class", "mb-4");
        builder.AddMarkupContent(61,
            "<h6 class=\"text-success\"><i class=\"bi bi-3-circle me-2\"></i> Załaduj podpisany XML</h6>");

        // The self-signed shortcut and the "or" divider appear only when initialization judged the
        // environment to be test or demo.
        if (isTestEnvironment)
        {
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "alert alert-warning mb-3");
            builder.AddMarkupContent(64, "<i class=\"bi bi-exclamation-triangle me-2\"></i> ");
            builder.AddMarkupContent(65, "<strong>Środowisko testowe:</strong> ");
            builder.OpenElement(66, "button");
            builder.AddAttribute(67, "class", "btn btn-sm btn-warning ms-2");
            builder.AddAttribute(68, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AuthorizeWithTestCertificateAsync));
            // The button is disabled until XML has been generated, and while any authorization
            // runs, because both authorize handlers share isAuthorizing.
            builder.AddAttribute(69, "disabled", string.IsNullOrEmpty(generatedXml) || isAuthorizing);
            builder.AddMarkupContent(70, "<i class=\"bi bi-shield-fill-check me-1\"></i> Auto-podpisz i autoryzuj ");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(71, " ");
            builder.AddMarkupContent(72, "<div class=\"text-center my-2\"><small class=\"text-muted\">— LUB —</small></div>");
        }

        builder.OpenElement(73, "div");
        builder.AddAttribute(74, "class", "mb-3");
        builder.AddMarkupContent(75, "<label class=\"form-label\">Wybierz podpisany plik XML:</label> ");
        // InputFile raises OnChange with the chosen file. The accept value only filters the
        // browser's picker, so HandleSignedXmlUpload still receives whatever file is chosen.
        builder.OpenComponent<InputFile>(76);
        builder.AddComponentParameter(77, "class", "form-control");
        builder.AddComponentParameter(78, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, HandleSignedXmlUpload));
        builder.AddComponentParameter(79, "accept", ".xml");
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(80, " ");

        builder.OpenElement(81, "div");
        builder.AddAttribute(82, "class", "mb-3");
        builder.AddMarkupContent(83, "<label class=\"form-label\">Nazwa profilu (opcjonalna):</label> ");
        builder.OpenElement(84, "input");
        builder.AddAttribute(85, "type", "text");
        builder.AddAttribute(86, "class", "form-control");
        builder.AddAttribute(87, "placeholder", "np. Profil XAdES");
        builder.AddAttribute(88, "value", BindConverter.FormatValue(profileName));
        // The profile name updates on change, not on each keystroke, so a value typed but not yet
        // committed is not sent to AuthorizeAsync.
        builder.AddAttribute(89, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => profileName = value, profileName));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(90, " ");

        builder.OpenElement(91, "div");
        builder.AddAttribute(92, "class", "d-grid");
        builder.OpenElement(93, "button");
        builder.AddAttribute(94, "class", "btn btn-success btn-lg");
        builder.AddAttribute(95, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AuthorizeAsync));
        // Authorization stays disabled until a signed file has been loaded.
        builder.AddAttribute(96, "disabled", string.IsNullOrEmpty(uploadedSignedXml) || isAuthorizing);
        if (isAuthorizing)
        {
            builder.AddMarkupContent(97, "<span class=\"spinner-border spinner-border-sm me-2\"></span> ");
            builder.AddMarkupContent(98, "<span>Autoryzacja...</span>");
        }
        else
        {
            builder.AddMarkupContent(99, "<i class=\"bi bi-shield-check me-2\"></i> ");
            builder.AddMarkupContent(100, "<span>Autoryzuj z XML</span>");
        }
        builder.CloseElement();
        builder.CloseElement();

        // These three closings end the step-three container, the card body and the outer card,
        // matching the elements opened with sequence numbers 59, 3 and 0.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
