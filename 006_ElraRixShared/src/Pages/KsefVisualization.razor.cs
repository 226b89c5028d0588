/*
 * Blazor page for editing and switching the settings used to turn KSeF invoices into HTML files,
 * built by hand with a RenderTreeBuilder. On init, LoadConfiguration fetches the active
 * configuration and the full list from IKsefVisualizationService, or makes an unsaved default when
 * none is active. The form's ValueChanged callbacks write straight into the shared configuration
 * object, and SaveConfiguration sends that object back to the service. The isLoading, isSaving,
 * errorMessage and successMessage fields let the handlers and BuildRenderTree talk to each other,
 * because Blazor re-renders after each handler's awaits. ActivateConfiguration switches the active
 * entry in the service and then reloads everything through LoadConfiguration.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using ElraRix.Data;
using ElraRix.KSeF.Services;

namespace ElraRix.Shared.Pages;

/// <summary>
/// Component for configuring KSeF invoice visualization
/// </summary>
[Route("/ksef/visualization")]
public class KsefVisualization : ComponentBase
{
    /// <summary>
    /// Logger instance
    /// </summary>
    [Inject]
    private ILogger<KsefVisualization> Logger { get; set; } = default!;

    /// <summary>
    /// Visualization service
    /// </summary>
    [Inject]
    private IKsefVisualizationService VisualizationService { get; set; } = default!;

    /// <summary>
    /// Current configuration being edited
    /// </summary>
    private KsefVisualizationConfiguration? configuration;

    /// <summary>
    /// List of all configurations
    /// </summary>
    private List<KsefVisualizationConfiguration>? allConfigurations;

    /// <summary>
    /// Loading state
    /// </summary>
    private bool isLoading = true;

    /// <summary>
    /// Saving state
    /// </summary>
    private bool isSaving = false;

    /// <summary>
    /// Error message to display
    /// </summary>
    private string? errorMessage;

    /// <summary>
    /// Success message to display
    /// </summary>
    private string? successMessage;

    /// <summary>
    /// Builds the page markup
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers only have to be fixed for each position in the code so Blazor's diff
        // can match frames between renders; gaps such as the missing 3 do no harm.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
        {
            title.AddContent(2, "Konfiguracja Wizualizacji Faktur KSeF");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "<h3>Konfiguracja Wizualizacji Faktur KSeF</h3>");

        // isLoading starts true, so the first render, made while OnInitializedAsync is still
        // awaiting the service, shows only the spinner. Because of the else-if, an error message
        // is hidden while a load is running.
        if (isLoading)
        {
            builder.AddMarkupContent(5, "<div class=\"spinner-border text-primary\" role=\"status\"><span class=\"visually-hidden\">Ładowanie...</span></div>");
        }
        else if (errorMessage != null)
        {
            // Errors from a failed save or activation appear here above the form, because the form
            // below depends only on configuration and not on errorMessage.
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "alert alert-danger");
            builder.AddAttribute(8, "role", "alert");
            builder.AddMarkupContent(9, "<strong>Błąd:</strong> ");
            builder.AddContent(10, errorMessage);
            builder.CloseElement();
        }

        // The form is drawn even when an error is shown, as long as a configuration is held. After
        // a failed first load, configuration stays null, so only the title and error appear.
        if (configuration != null)
        {
            builder.OpenComponent<EditForm>(11);
            builder.AddComponentParameter(12, "Model", configuration);
            // OnValidSubmit only calls SaveConfiguration once the EditContext reports no
            // validation errors. A plain submit callback would skip the DataAnnotationsValidator
            // checks.
            builder.AddComponentParameter(13, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveConfiguration));
            // The context argument is not used. Every input binds through closures over the
            // configuration field, so after a reload the form edits whatever object that field
            // then points to.
            builder.AddAttribute(14, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // DataAnnotationsValidator applies whatever validation attributes the model type
                // declares. ValidationSummary lists their messages, which are separate from the
                // errorMessage alert.
                form.OpenComponent<DataAnnotationsValidator>(15);
                form.CloseComponent();
                form.OpenComponent<ValidationSummary>(17);
                form.CloseComponent();

                // Basic settings
                form.OpenElement(19, "div");
                form.AddAttribute(20, "class", "card mb-3");
                form.AddMarkupContent(21, "<div class=\"card-header\"><h5>Podstawowe Ustawienia</h5></div>");
                form.OpenElement(22, "div");
                form.AddAttribute(23, "class", "card-body");

                form.OpenElement(24, "div");
                form.AddAttribute(25, "class", "form-check mb-3");
                form.OpenComponent<InputCheckbox>(26);
                form.AddComponentParameter(27, "class", "form-check-input");
                form.AddComponentParameter(28, "id", "autoGenerate");
                // Value, ValueChanged and ValueExpression together form a manual two-way binding.
                // InputBase throws if ValueExpression is missing, because it uses that expression
                // to tie validation messages to the field.
                form.AddComponentParameter(29, "Value", configuration!.AutoGenerate);
                // Each change goes straight into the held configuration object and is not copied,
                // so nothing reaches storage until SaveConfiguration runs.
                form.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => configuration!.AutoGenerate = value));
                form.AddComponentParameter(31, "ValueExpression", (Expression<Func<bool>>)(() => configuration!.AutoGenerate));
                form.CloseComponent();
                form.AddMarkupContent(33, "<label class=\"form-check-label\" for=\"autoGenerate\">\r\n                        Generuj wizualizację automatycznie po skutecznym wysłaniu faktury\r\n                    </label>");
                form.CloseElement();

                form.OpenElement(35, "div");
                form.AddAttribute(36, "class", "mb-3");
                form.AddMarkupContent(37, "<label for=\"outputFolder\" class=\"form-label\">Folder wyjściowy dla plików HTML</label>");
                form.OpenComponent<InputText>(38);
                form.AddComponentParameter(39, "class", "form-control");
                form.AddComponentParameter(40, "id", "outputFolder");
                form.AddComponentParameter(41, "placeholder", "np. C:\\Faktury\\HTML");
                form.AddComponentParameter(42, "Value", configuration!.OutputFolder);
                form.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => configuration!.OutputFolder = value));
                form.AddComponentParameter(44, "ValueExpression", (Expression<Func<string>>)(() => configuration!.OutputFolder));
                form.CloseComponent();
                form.AddMarkupContent(46, "<div class=\"form-text\">\r\n                        Ścieżka do folderu, w którym będą zapisywane wygenerowane pliki HTML. \r\n                        Folder zostanie utworzony automatycznie jeśli nie istnieje.\r\n                    </div>");
                form.CloseElement();

                form.OpenElement(48, "div");
                form.AddAttribute(49, "class", "mb-3");
                form.AddMarkupContent(50, "<label for=\"fileNameTemplate\" class=\"form-label\">Szablon nazwy pliku</label>");
                form.OpenComponent<InputText>(51);
                form.AddComponentParameter(52, "class", "form-control");
                form.AddComponentParameter(53, "id", "fileNameTemplate");
                form.AddComponentParameter(54, "placeholder", "{ksef_number}.html");
                form.AddComponentParameter(55, "Value", configuration!.FileNameTemplate);
                form.AddComponentParameter(56, "ValueChanged", EventCallback.Factory.Create<string>(this, value => configuration!.FileNameTemplate = value));
                form.AddComponentParameter(57, "ValueExpression", (Expression<Func<string>>)(() => configuration!.FileNameTemplate));
                form.CloseComponent();
                // The help text lists the placeholder names the template accepts. This page only
                // stores the template string and does not check it.
                form.AddMarkupContent(59, "<div class=\"form-text\">\r\n                        Dostępne zmienne: <code>{ksef_number}</code>, <code>{invoice_number}</code>, <code>{date}</code>, <code>{datetime}</code><br>\r\n                        Przykład: <code>{ksef_number}.html</code> utworzy plik \"1234567890-20250120-ABC-01.html\"\r\n                    </div>");
                form.CloseElement();

                form.CloseElement();
                form.CloseElement();

                // Additional options
                form.OpenElement(61, "div");
                form.AddAttribute(62, "class", "card mb-3");
                form.AddMarkupContent(63, "<div class=\"card-header\"><h5>Dodatkowe Opcje</h5></div>");
                form.OpenElement(64, "div");
                form.AddAttribute(65, "class", "card-body");

                form.OpenElement(66, "div");
                form.AddAttribute(67, "class", "form-check mb-3");
                form.OpenComponent<InputCheckbox>(68);
                form.AddComponentParameter(69, "class", "form-check-input");
                form.AddComponentParameter(70, "id", "includeQrCode");
                form.AddComponentParameter(71, "Value", configuration!.IncludeQrCode);
                form.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => configuration!.IncludeQrCode = value));
                form.AddComponentParameter(73, "ValueExpression", (Expression<Func<bool>>)(() => configuration!.IncludeQrCode));
                form.CloseComponent();
                form.AddMarkupContent(75, "<label class=\"form-check-label\" for=\"includeQrCode\">\r\n                        Uwzględnij kody QR w wizualizacji\r\n                    </label>");
                form.CloseElement();

                form.OpenElement(77, "div");
                form.AddAttribute(78, "class", "mb-3");
                form.AddMarkupContent(79, "<label for=\"appName\" class=\"form-label\">Nazwa aplikacji (opcjonalna)</label>");
                form.OpenComponent<InputText>(80);
                form.AddComponentParameter(81, "class", "form-control");
                form.AddComponentParameter(82, "id", "appName");
                form.AddComponentParameter(83, "placeholder", "ElraRix");
                form.AddComponentParameter(84, "Value", configuration!.AppName);
                form.AddComponentParameter(85, "ValueChanged", EventCallback.Factory.Create<string>(this, value => configuration!.AppName = value));
                form.AddComponentParameter(86, "ValueExpression", (Expression<Func<string>>)(() => configuration!.AppName));
                form.CloseComponent();
                form.AddMarkupContent(88, "<div class=\"form-text\">\r\n                        Nazwa aplikacji wyświetlana na wizualizacji faktury\r\n                    </div>");
                form.CloseElement();

                form.OpenElement(90, "div");
                form.AddAttribute(91, "class", "mb-3");
                form.AddMarkupContent(92, "<label for=\"notes\" class=\"form-label\">Notatki (opcjonalne)</label>");
                form.OpenComponent<InputTextArea>(93);
                form.AddComponentParameter(94, "class", "form-control");
                form.AddComponentParameter(95, "id", "notes");
                form.AddComponentParameter(96, "rows", "3");
                form.AddComponentParameter(97, "placeholder", "Dodatkowe informacje o konfiguracji...");
                form.AddComponentParameter(98, "Value", configuration!.Notes);
                form.AddComponentParameter(99, "ValueChanged", EventCallback.Factory.Create<string>(this, value => configuration!.Notes = value));
                form.AddComponentParameter(100, "ValueExpression", (Expression<Func<string>>)(() => configuration!.Notes));
                form.CloseComponent();
                form.CloseElement();

                form.CloseElement();
                form.CloseElement();

                // Buttons
                form.OpenElement(102, "div");
                form.AddAttribute(103, "class", "d-flex gap-2");

                form.OpenElement(104, "button");
                form.AddAttribute(105, "type", "submit");
                form.AddAttribute(106, "class", "btn btn-primary");
                // Blazor leaves the disabled attribute out when the value is false and writes it
                // when true. This stops a second submit while a save is running.
                form.AddAttribute(107, "disabled", isSaving);
                if (isSaving)
                {
                    form.AddMarkupContent(108, "<span class=\"spinner-border spinner-border-sm me-2\" role=\"status\" aria-hidden=\"true\"></span>");
                }
                form.AddMarkupContent(109, "                Zapisz Konfigurację\r\n            ");
                form.CloseElement();

                form.OpenElement(111, "button");
                form.AddAttribute(112, "type", "button");
                form.AddAttribute(113, "class", "btn btn-secondary");
                // Refresh reuses LoadConfiguration, which replaces the held object with what the
                // service returns. Any edits that have not been saved stop being shown.
                form.AddAttribute(114, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadConfiguration));
                form.AddAttribute(115, "disabled", isSaving);
                form.AddMarkupContent(116, "\r\n                Odśwież\r\n            ");
                form.CloseElement();

                form.CloseElement();
            }));
            builder.CloseComponent();

            // The success alert is nested inside the configuration check, so it can only appear
            // when there is a form.
            if (successMessage != null)
            {
                builder.OpenElement(117, "div");
                builder.AddAttribute(118, "class", "alert alert-success mt-3");
                builder.AddAttribute(119, "role", "alert");
                builder.AddContent(120, successMessage);
                builder.CloseElement();
            }
        }

        // The history card is left out for both a null list and an empty list; Any() covers the
        // empty case.
        if (allConfigurations != null && allConfigurations.Any())
        {
            builder.OpenElement(121, "div");
            builder.AddAttribute(122, "class", "card mt-4");
            builder.AddMarkupContent(123, "<div class=\"card-header\"><h5>Historia Konfiguracji</h5></div>");
            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "card-body");
            builder.OpenElement(126, "table");
            builder.AddAttribute(127, "class", "table table-striped");
            builder.AddMarkupContent(128, "<thead><tr><th>Status</th>\r\n                        <th>Folder</th>\r\n                        <th>Auto-generowanie</th>\r\n                        <th>Data modyfikacji</th>\r\n                        <th>Akcje</th></tr></thead>");
            builder.OpenElement(129, "tbody");

            // Rows reuse the same sequence numbers on each pass, which Blazor accepts for loop
            // bodies. No @key is set, so rows are matched by their position in the list.
            foreach (var config in allConfigurations)
            {
                builder.OpenElement(130, "tr");
                // The active row is highlighted and its Activate button is left out further down.
                // Inactive rows get an empty class string.
                builder.AddAttribute(131, "class", config.IsActive ? "table-primary" : "");

                builder.OpenElement(132, "td");
                if (config.IsActive)
                {
                    builder.AddMarkupContent(133, "<span class=\"badge bg-success\">Aktywna</span>");
                }
                else
                {
                    builder.AddMarkupContent(134, "<span class=\"badge bg-secondary\">Nieaktywna</span>");
                }
                builder.CloseElement();

                builder.OpenElement(136, "td");
                builder.OpenElement(137, "small");
                builder.AddContent(138, config.OutputFolder);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(140, "td");
                if (config.AutoGenerate)
                {
                    builder.AddMarkupContent(141, "<span class=\"badge bg-success\">Włączone</span>");
                }
                else
                {
                    builder.AddMarkupContent(142, "<span class=\"badge bg-warning\">Wyłączone</span>");
                }
                builder.CloseElement();

                builder.OpenElement(144, "td");
                // The format shows minutes but not seconds, so two saves within the same minute
                // show the same time.
                builder.AddContent(145, config.UpdatedAt.ToString("yyyy-MM-dd HH:mm"));
                builder.CloseElement();

                builder.OpenElement(147, "td");
                if (!config.IsActive)
                {
                    builder.OpenElement(148, "button");
                    builder.AddAttribute(149, "class", "btn btn-sm btn-outline-primary");
                    // Since C# 5 the foreach variable is new on each pass, so each button's lambda
                    // captures the Id of its own row.
                    builder.AddAttribute(150, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ActivateConfiguration(config.Id)));
                    builder.AddMarkupContent(151, "\r\n                                        Aktywuj\r\n                                    ");
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Called when component is initialized
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Blazor re-renders once this first await fails to finish at once, and again when
        // OnInitializedAsync completes. That is how the spinner gives way to the form without a
        // manual StateHasChanged.
        await LoadConfiguration();
    }

    /// <summary>
    /// Load visualization configuration
    /// </summary>
    private async Task LoadConfiguration()
    {
        try
        {
            // The reset also clears any message left from an earlier save or activation, so a
            // refresh starts with no alert.
            isLoading = true;
            errorMessage = null;
            successMessage = null;

            // If this call throws, configuration keeps its earlier value. On the first load it
            // stays null, so no form is drawn.
            configuration = await VisualizationService.GetActiveConfigurationAsync();

            // If no configuration exists, create a default one
            if (configuration == null)
            {
                // The default exists only in memory. It is stored only if the user submits the
                // form, and it carries its own new Id and IsActive = true, which the service
                // receives on save.
                configuration = new KsefVisualizationConfiguration
                {
                    Id = Guid.NewGuid(),
                    AutoGenerate = false,
                    OutputFolder = @"C:\KSeF\Visualization",
                    FileNameTemplate = "{ksef_number}.html",
                    IncludeQrCode = true,
                    AppName = "ElraRix",
                    CreatedAt = DateTime.Now,
                    UpdatedAt = DateTime.Now,
                    IsActive = true
                };
            }

            // The list is fetched after the active configuration. If only this call fails, the
            // form still appears with the error, while the history keeps its earlier contents or
            // stays hidden.
            allConfigurations = await VisualizationService.GetAllConfigurationsAsync();
        }
        catch (Exception ex)
        {
            // Only the exception message is shown to the user. The full exception goes to the
            // logger.
            errorMessage = $"Błąd podczas ładowania konfiguracji: {ex.Message}";
            Logger.LogError(ex, "Błąd podczas ładowania konfiguracji wizualizacji");
        }
        finally
        {
            // The finally block resets isLoading on success and on failure alike, so the spinner
            // never stays up after an exception.
            isLoading = false;
        }
    }

    /// <summary>
    /// Save visualization configuration
    /// </summary>
    private async Task SaveConfiguration()
    {
        try
        {
            // isSaving disables both buttons for the whole save, including the awaits below,
            // because Blazor re-renders at the first incomplete await.
            isSaving = true;
            errorMessage = null;
            successMessage = null;

            // An early return inside try still runs the finally block, so isSaving is reset on
            // every validation exit.
            if (configuration == null)
            {
                errorMessage = "Brak konfiguracji do zapisania";
                return;
            }

            // Validate
            if (string.IsNullOrWhiteSpace(configuration.OutputFolder))
            {
                // IsNullOrWhiteSpace rejects null, an empty string and text such as three spaces.
                // The form cannot be saved until a real path is typed.
                errorMessage = "Folder wyjściowy jest wymagany";
                return;
            }

            // This check runs only when the folder is valid, so just one validation message is
            // shown at a time.
            if (string.IsNullOrWhiteSpace(configuration.FileNameTemplate))
            {
                errorMessage = "Szablon nazwy pliku jest wymagany";
                return;
            }

            // If saving throws, the catch sets the error, successMessage stays null, and the
            // history list is not refreshed.
            await VisualizationService.SaveConfigurationAsync(configuration);
            successMessage = "Konfiguracja została zapisana pomyślnie";

            // The list is fetched again so the history shows the new modification time and active
            // flag as reported by the service.
            allConfigurations = await VisualizationService.GetAllConfigurationsAsync();
            // ConfigId is a structured-logging placeholder filled with configuration.Id. It is not
            // string interpolation.
            Logger.LogInformation("Zapisano konfigurację wizualizacji {ConfigId}", configuration.Id);
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas zapisywania konfiguracji: {ex.Message}";
            Logger.LogError(ex, "Błąd podczas zapisywania konfiguracji wizualizacji");
        }
        finally
        {
            // Runs after a success, a validation return or an exception, so the submit button is
            // always enabled again.
            isSaving = false;
        }
    }

    /// <summary>
    /// Activate selected configuration
    /// </summary>
    private async Task ActivateConfiguration(Guid configId)
    {
        try
        {
            errorMessage = null;
            successMessage = null;

            // No busy flag is set here, so the Activate and form buttons stay clickable while the
            // request runs.
            await VisualizationService.ActivateConfigurationAsync(configId);
            // LoadConfiguration swaps in the newly active configuration and the updated list. It
            // also clears both messages, and any error it sets is kept here, because it catches
            // its own exceptions.
            await LoadConfiguration();
            // This must be set after the reload, because LoadConfiguration clears successMessage.
            // The success text is shown even if the reload itself failed and set errorMessage.
            successMessage = "Konfiguracja została aktywowana";
        }
        catch (Exception ex)
        {
            // Reached only when ActivateConfigurationAsync throws, because reload failures are
            // handled inside LoadConfiguration.
            errorMessage = $"Błąd podczas aktywacji konfiguracji: {ex.Message}";
            Logger.LogError(ex, "Błąd podczas aktywacji konfiguracji wizualizacji");
        }
    }
}
