/*
 * Renders the root-route dashboard page by building its render tree by hand, and shows statistics
 * only after a configuration check has passed. On initialization, CheckConfiguration asks the
 * license, KSeF, seller, plugin, authentication-session and offline-certificate services for their
 * state and writes the results into the shared configStatus model. Only when
 * configStatus.IsComplete is true does LoadStatisticsAsync fetch DashboardStatistics.
 * BuildRenderTree uses isLoading, isConfigurationChecked, configStatus and statistics to pick at
 * most one of four body states. The statistics view is built from small static helpers, each
 * wrapped in its own region. The refresh button reruns the same check-then-load sequence, and
 * errors from either step go into errorMessage, which is shown as a dismissible alert.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using ElraRix.WorkerLib;
using ElraRix.WorkerLib.Licensing;
using ElraRix.Data;
using ElraRix.KSeF;
using KSeF.Client.Core.Models.Authorization;
using ElraRix.KSeF.Services;

namespace ElraRix.Shared.Pages
{
    [Route("/")]
    public class Home : ComponentBase
    {
        /// <summary>
        /// The framework sets these injected properties after construction, before
        /// OnInitializedAsync runs; default! only silences nullable warnings, so the services are
        /// not usable in a constructor.
        /// </summary>
        [Inject] private ILicenseService LicenseService { get; set; } = default!;
        [Inject] private IKsefOfflineCertificateService OfflineCertificateService { get; set; } = default!;
        [Inject] private IKsefAuthenticationService KsefAuthenticationService { get; set; } = default!;
        [Inject] private IPluginConfigurationService PluginConfigurationService { get; set; } = default!;
        [Inject] private ISellerConfigurationService SellerConfigurationService { get; set; } = default!;
        [Inject] private IKsefConfigurationService KsefConfigurationService { get; set; } = default!;
        [Inject] private IDashboardService DashboardService { get; set; } = default!;
        [Inject] private Services.IFormFactor FormFactor { get; set; } = default!;

        /// <summary>
        /// Starts true, matching the state CheckConfiguration sets at its start, so the first
        /// render shows the configuration spinner.
        /// </summary>
        private bool isLoading = true;
        /// <summary>
        /// Stays null until a load succeeds; a failed reload leaves the previous value in place, so
        /// older figures stay visible under the error alert.
        /// </summary>
        private DashboardStatistics statistics;
        /// <summary>
        /// One instance, filled in field by field by CheckConfiguration and handed as-is to the
        /// ConfigurationStatus child; fields a given check does not touch keep their earlier
        /// values.
        /// </summary>
        private Components.ConfigurationStatus.ConfigurationStatusModel configStatus = new();
        private string errorMessage;
        /// <summary>
        /// Becomes true after the first check, whether it succeeded or failed, and is never reset,
        /// so later checks no longer bring back the full-page configuration spinner.
        /// </summary>
        private bool isConfigurationChecked = false;
        /// <summary>
        /// Evaluated on every read, calling FormFactor each time.
        /// </summary>
        private string factor => FormFactor.GetFormFactor();
        private string platform => FormFactor.GetPlatform();

        /// <summary>
        /// Sequence numbers are fixed constants so the diffing can match frames between renders; a
        /// conditional block keeps its numbers even when it is skipped.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "ElraRix - Dashboard")));
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "container-fluid");

            // Nagłówek strony
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row mb-4");
            builder.AddMarkupContent(6, "<div class=\"col\"><h1 class=\"display-6\"><i class=\"bi bi-speedometer2\"></i> Pulpit</h1><p class=\"text-muted\">Witaj w aplikacji ElraRix!</p></div>");
            // The refresh button appears only once configuration is complete, because refreshing
            // with incomplete configuration would never load statistics.
            if (configStatus.IsComplete)
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "col-auto");
                builder.OpenElement(9, "button");
                builder.AddAttribute(10, "class", "btn btn-outline-primary");
                // Creating the callback with this as receiver makes the component re-render around
                // the async handler, so the button spinner shows while the refresh runs.
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshStatistics));
                // Disabled while loading so a second click cannot start an overlapping check or
                // load.
                builder.AddAttribute(12, "disabled", isLoading);
                builder.AddMarkupContent(13, isLoading
                    ? "<span class=\"spinner-border spinner-border-sm me-1\"></span>"
                    : "<i class=\"bi bi-arrow-clockwise me-1\"></i>");
                builder.AddContent(14, " Odśwież");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // Komunikat o błędzie
            if (!string.IsNullOrEmpty(errorMessage))
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "alert alert-danger alert-dismissible fade show");
                builder.AddAttribute(17, "role", "alert");
                builder.AddMarkupContent(18, "<i class=\"bi bi-exclamation-triangle-fill\"></i> ");
                // AddContent HTML-encodes the text, so exception messages are shown literally
                // rather than as markup.
                builder.AddContent(19, errorMessage);
                builder.OpenElement(20, "button");
                builder.AddAttribute(21, "type", "button");
                builder.AddAttribute(22, "class", "btn-close");
                // Clearing the field is enough; the event callback's re-render removes the alert.
                builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { errorMessage = null; }));
                builder.CloseElement();
                builder.CloseElement();
            }

            // Branch order decides the body. For example, first load: isLoading true and not yet
            // checked gives the configuration spinner. Incomplete config shows the setup
            // component. Complete config still loading with no statistics shows the statistics
            // spinner. Existing statistics keep showing during a refresh. If the load failed with
            // no earlier statistics, only the alert shows.
            if (isLoading && !isConfigurationChecked)
            {
                RenderSpinner(builder, 24, "Sprawdzanie konfiguracji...");
            }
            else if (!configStatus.IsComplete)
            {
                builder.OpenComponent<Components.ConfigurationStatus>(25);
                builder.AddComponentParameter(26, "Status", configStatus);
                // This callback runs only the configuration check; statistics are loaded by
                // OnInitializedAsync or the refresh button.
                builder.AddComponentParameter(27, "OnRefreshRequested", EventCallback.Factory.Create(this, CheckConfiguration));
                builder.CloseComponent();
            }
            else if (isLoading && statistics == null)
            {
                RenderSpinner(builder, 28, "Ładowanie statystyk...");
            }
            else if (statistics != null)
            {
                RenderStatistics(builder, 29);
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Called only when statistics is non-null, and reads its Invoices, Emails and Errors parts
        /// directly. The region gives this method its own sequence space starting at 0, so the
        /// nested helpers can reuse small numbers without clashing with BuildRenderTree.
        /// </summary>
        private void RenderStatistics(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);

            // Aktualny status
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row mb-4");
            builder.AddMarkupContent(2, "<div class=\"col-12\"><h5 class=\"text-muted mb-3\"><i class=\"bi bi-clock-history\"></i> Aktualny status</h5></div>");
            // Counts are passed as object and rendered through AddContent, which shows their
            // string form.
            RenderStatusCard(builder, 3, "warning", statistics.Invoices.PendingCount, "Faktury oczekujące");
            RenderStatusCard(builder, 4, "primary", statistics.Invoices.SendingCount, "W trakcie wysyłki");
            RenderStatusCard(builder, 5, "info", statistics.Emails.PendingCount, "Emaile w kolejce");
            RenderStatusCard(builder, 6, "danger", statistics.Errors.TotalUnacknowledged, "Błędy do przejrzenia");
            builder.CloseElement();

            // Faktury
            RenderSectionHeader(builder, 7, "bi-file-earmark-text", "Faktury wysłane do KSeF");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "row mb-4");
            RenderInvoicePeriod(builder, 10, "Dzisiaj", statistics.Invoices.TodayTotal, statistics.Invoices.TodaySent, statistics.Invoices.TodayAccepted, statistics.Invoices.TodayErrors);
            RenderInvoicePeriod(builder, 11, "Wczoraj", statistics.Invoices.YesterdayTotal, statistics.Invoices.YesterdaySent, statistics.Invoices.YesterdayAccepted, statistics.Invoices.YesterdayErrors);
            RenderInvoicePeriod(builder, 12, "Ostatnie 7 dni", statistics.Invoices.Last7DaysTotal, statistics.Invoices.Last7DaysSent, statistics.Invoices.Last7DaysAccepted, statistics.Invoices.Last7DaysErrors);
            RenderInvoicePeriod(builder, 13, "Ostatnie 30 dni", statistics.Invoices.Last30DaysTotal, statistics.Invoices.Last30DaysSent, statistics.Invoices.Last30DaysAccepted, statistics.Invoices.Last30DaysErrors);
            builder.CloseElement();

            // Błędy przetwarzania
            RenderSectionHeader(builder, 14, "bi-exclamation-triangle", "Błędy przetwarzania");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "row mb-4");
            // Only today and yesterday get a highlighted border when items are unacknowledged. For
            // example, TodayUnacknowledged 2 gives "card h-100 border-danger", while 0 leaves
            // "card h-100 " with a harmless trailing space.
            RenderErrorPeriod(builder, 17, "card h-100 " + (statistics.Errors.TodayUnacknowledged > 0 ? "border-danger" : ""), "Dzisiaj", statistics.Errors.TodayCount, statistics.Errors.TodayUnacknowledged);
            RenderErrorPeriod(builder, 18, "card h-100 " + (statistics.Errors.YesterdayUnacknowledged > 0 ? "border-warning" : ""), "Wczoraj", statistics.Errors.YesterdayCount, statistics.Errors.YesterdayUnacknowledged);
            RenderErrorPeriod(builder, 19, "card h-100", "Ostatnie 7 dni", statistics.Errors.Last7DaysCount, statistics.Errors.Last7DaysUnacknowledged);
            RenderErrorPeriod(builder, 20, "card h-100", "Ostatnie 30 dni", statistics.Errors.Last30DaysCount, statistics.Errors.Last30DaysUnacknowledged);
            builder.CloseElement();

            // Wysyłka emaili
            RenderSectionHeader(builder, 21, "bi-envelope", "Wysyłka emaili");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "row mb-4");
            // The lambda reads the statistics field when the fragment runs inside RenderPeriodCard
            // during this same render pass.
            RenderPeriodCard(builder, 24, "col-md-4 col-sm-6 mb-3", "card h-100", "Kolejka", body =>
            {
                RenderCountRow(body, 0, "Oczekujące:", statistics.Emails.PendingCount, "text-warning", false);
                RenderCountRow(body, 1, "Wysyłane:", statistics.Emails.SendingCount, "text-primary", false);
                // Passing true for the last row drops its bottom margin so the card body does not
                // end with extra spacing.
                RenderCountRow(body, 2, "Nieudane:", statistics.Emails.FailedCount, "text-danger", true);
            });
            RenderPeriodCard(builder, 25, "col-md-4 col-sm-6 mb-3", "card h-100", "Dzisiaj (archiwum)", body =>
            {
                RenderCountRow(body, 0, "Wysłane:", statistics.Emails.TodaySent, "text-success", false);
                RenderCountRow(body, 1, "Nieudane:", statistics.Emails.TodayFailed, "text-danger", true);
            });
            RenderPeriodCard(builder, 26, "col-md-4 col-sm-6 mb-3", "card h-100", "Ostatnie 7 dni (archiwum)", body =>
            {
                RenderCountRow(body, 0, "Wysłane:", statistics.Emails.Last7DaysSent, "text-success", false);
                RenderCountRow(body, 1, "Nieudane:", statistics.Emails.Last7DaysFailed, "text-danger", true);
            });
            builder.CloseElement();

            // Czas wygenerowania statystyk
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "row");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "col");
            builder.OpenElement(31, "small");
            builder.AddAttribute(32, "class", "text-muted");
            builder.AddMarkupContent(33, "<i class=\"bi bi-clock\"></i> Statystyki wygenerowane: ");
            // Formatted with a fixed 24-hour pattern instead of the default culture-dependent
            // DateTime string.
            builder.AddContent(34, statistics.GeneratedAt.ToString("yyyy-MM-dd HH:mm:ss"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseRegion();
        }

        /// <summary>
        /// The text is put into raw markup without HTML encoding; the callers here pass only
        /// literal strings.
        /// </summary>
        private static void RenderSpinner(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenRegion(sequence);
            builder.AddMarkupContent(0, "<div class=\"text-center py-5\"><div class=\"spinner-border text-primary\" role=\"status\"><span class=\"visually-hidden\">Ładowanie...</span></div><p class=\"text-muted mt-2\">" + text + "</p></div>");
            builder.CloseRegion();
        }

        private static void RenderSectionHeader(RenderTreeBuilder builder, int sequence, string icon, string title)
        {
            builder.OpenRegion(sequence);
            // Icon and title are joined into raw markup without encoding, so they must not carry
            // user-supplied text.
            builder.AddMarkupContent(0, "<div class=\"row mb-4\"><div class=\"col-12\"><h5 class=\"text-muted mb-3\"><i class=\"bi " + icon + "\"></i> " + title + "</h5></div></div>");
            builder.CloseRegion();
        }

        /// <summary>
        /// One color name drives both the border and the number's text class; for example, "danger"
        /// gives border-danger and text-danger.
        /// </summary>
        private static void RenderStatusCard(RenderTreeBuilder builder, int sequence, string color, object value, string label)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-md-3 col-sm-6 mb-3");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card border-" + color + " h-100");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "card-body text-center");
            builder.OpenElement(6, "h2");
            builder.AddAttribute(7, "class", "text-" + color + " mb-0");
            builder.AddContent(8, value);
            builder.CloseElement();
            builder.OpenElement(9, "small");
            builder.AddAttribute(10, "class", "text-muted");
            builder.AddContent(11, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds a four-row card for one period; only the Błędy row is marked last, so it alone
        /// has no bottom margin.
        /// </summary>
        private static void RenderInvoicePeriod(RenderTreeBuilder builder, int sequence, string title, object total, object sent, object accepted, object errors)
        {
            RenderPeriodCard(builder, sequence, "col-md-3 col-sm-6 mb-3", "card h-100", title, body =>
            {
                RenderCountRow(body, 0, "Wszystkie:", total, null, false);
                RenderCountRow(body, 1, "Wysłane:", sent, "text-success", false);
                RenderCountRow(body, 2, "Zaakceptowane:", accepted, "text-primary", false);
                RenderCountRow(body, 3, "Błędy:", errors, "text-danger", true);
            });
        }

        /// <summary>
        /// cardClass comes from the caller so RenderStatistics can add a warning or danger border
        /// for recent unacknowledged errors.
        /// </summary>
        private static void RenderErrorPeriod(RenderTreeBuilder builder, int sequence, string cardClass, string title, object count, object unacknowledged)
        {
            RenderPeriodCard(builder, sequence, "col-md-3 col-sm-6 mb-3", cardClass, title, body =>
            {
                RenderCountRow(body, 0, "Wszystkie:", count, null, false);
                RenderCountRow(body, 1, "Do przejrzenia:", unacknowledged, "text-danger", true);
            });
        }

        /// <summary>
        /// Shared shell for all period cards: a column, a card with a light header holding the
        /// title, and a body filled by the supplied fragment, which renders with its own sequence
        /// numbers starting at 0.
        /// </summary>
        private static void RenderPeriodCard(RenderTreeBuilder builder, int sequence, string columnClass, string cardClass, string title, RenderFragment body)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", columnClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", cardClass);
            builder.AddMarkupContent(4, "<div class=\"card-header bg-light\"><strong>" + title + "</strong></div>");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "card-body");
            builder.AddContent(7, body);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// A null textClass leaves out the class attribute on both the label and the value;
        /// sequence numbers 3 and 6 stay the same whether or not the attribute is emitted.
        /// </summary>
        private static void RenderCountRow(RenderTreeBuilder builder, int sequence, string label, object value, string textClass, bool last)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", last ? "d-flex justify-content-between" : "d-flex justify-content-between mb-2");
            builder.OpenElement(2, "span");
            if (textClass != null)
            {
                builder.AddAttribute(3, "class", textClass);
            }
            builder.AddContent(4, label);
            builder.CloseElement();
            builder.OpenElement(5, "strong");
            if (textClass != null)
            {
                builder.AddAttribute(6, "class", textClass);
            }
            builder.AddContent(7, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            // The check must finish first because IsComplete decides whether statistics are
            // requested at all.
            await CheckConfiguration();
            if (configStatus.IsComplete)
            {
                await LoadStatisticsAsync();
            }
            else
            {
                isLoading = false;
            }
        }

        private async Task CheckConfiguration()
        {
            try
            {
                // Setting isLoading and clearing the old error at the start means a repeat check
                // first removes the previous alert.
                isLoading = true;
                errorMessage = null;

                // Sprawdzenie licencji (tylko jeśli jest wymagana)
                configStatus.IsLicensingRequired = LicenseService.IsLicensingRequired;
                // When licensing is not required, the license is not loaded and HasValidLicense is
                // forced to true; only the status text comes from the service.
                if (LicenseService.IsLicensingRequired)
                {
                    // Załaduj licencję z pliku
                    await LicenseService.LoadLicenseAsync();
                    
                    configStatus.HasValidLicense = LicenseService.IsLicenseValid();
                    configStatus.LicenseStatusText = LicenseService.GetLicenseStatusText();

                    var license = LicenseService.CurrentLicense;
                    // With no license object, the days-until-expiration and expiring-soon fields
                    // keep whatever values they held before.
                    if (license != null)
                    {
                        configStatus.LicenseDaysUntilExpiration = license.DaysUntilExpiration;
                        // The license is expiring soon only while it is still valid. For example,
                        // 30 days left on a valid license gives true, 31 gives false, and an
                        // invalid license gives false at any day count.
                        configStatus.IsLicenseExpiringSoon = license.DaysUntilExpiration <= 30 && license.IsValid;
                    }
                }
                else
                {
                    // W trybie FREE licencja nie jest wymagana
                    configStatus.HasValidLicense = true;
                    configStatus.LicenseStatusText = LicenseService.GetLicenseStatusText();
                }

                // Sprawdzenie konfiguracji KSeF
                var ksefConfig = await KsefConfigurationService.GetActiveConfigurationAsync();
                configStatus.HasKsefConfiguration = ksefConfig != null;

                // Sprawdzenie konfiguracji sprzedawcy
                var sellerConfig = await SellerConfigurationService.GetActiveConfigurationAsync();
                configStatus.HasSellerConfiguration = sellerConfig != null;

                // Sprawdzenie pluginów
                var plugins = await PluginConfigurationService.GetAllConfigurationsAsync();
                // Only enabled plugins count; for example, three configurations with one enabled
                // give EnabledPluginsCount 1 and HasPluginsConfiguration true.
                var enabledPlugins = plugins.Where(p => p.IsEnabled).ToList();
                configStatus.EnabledPluginsCount = enabledPlugins.Count;
                configStatus.HasPluginsConfiguration = configStatus.EnabledPluginsCount > 0;

                // Sprawdzenie uwierzytelnienia KSeF
                var authProfile = await KsefAuthenticationService.GetActiveProfileAsync();
                configStatus.HasKsefAuthentication = authProfile != null;
                
                // Sprawdzenie sesji KSeF
                if (authProfile != null)
                {
                    // The session is checked only when an auth profile exists; without one, the
                    // session fields are left as they were.
                    var sessionToken = await KsefAuthenticationService.GetActiveSessionTokenAsync(authProfile.Id);
                    if (sessionToken != null)
                    {
                        configStatus.KsefSessionExpiresAt = sessionToken.RefreshTokenExpiresAt;
                        // Compared against local DateTime.Now; an expiry exactly equal to now
                        // counts as expired.
                        configStatus.IsKsefSessionExpired = sessionToken.RefreshTokenExpiresAt <= DateTime.Now;
                    }
                    else
                    {
                        // A missing token counts as an expired session, while KsefSessionExpiresAt
                        // keeps its previous value.
                        configStatus.IsKsefSessionExpired = true;
                    }
                }
                
                // Sprawdzenie certyfikatu offline
                var offlineCert = await OfflineCertificateService.GetActiveConfigurationAsync();
                configStatus.HasOfflineCertificate = offlineCert != null;
                if (offlineCert != null)
                {
                    configStatus.OfflineCertificateExpiresAt = offlineCert.ValidTo;
                    // Expiry is decided by the certificate's own IsValid(), not by comparing
                    // ValidTo here.
                    configStatus.IsOfflineCertificateExpired = !offlineCert.IsValid();
                }
                else
                {
                    // Both fields are reset so a certificate removed since the last check no
                    // longer shows an old date or expired flag.
                    configStatus.OfflineCertificateExpiresAt = null;
                    configStatus.IsOfflineCertificateExpired = false;
                }

                isConfigurationChecked = true;
            }
            catch (Exception ex)
            {
                // A failure partway through leaves the fields set before the throw updated and the
                // later ones unchanged, and the message text is shown in the alert.
                errorMessage = $"Błąd podczas sprawdzania konfiguracji: {ex.Message}";
                // Marked as checked even on failure so the page moves past the configuration
                // spinner.
                isConfigurationChecked = true;
            }
            finally
            {
                // Runs on both paths so the buttons and spinners always leave the loading state.
                isLoading = false;
            }
        }

        /// <summary>
        /// A failure sets only errorMessage; statistics keeps its last successful value, or stays
        /// null if none was ever loaded.
        /// </summary>
        private async Task LoadStatisticsAsync()
        {
            try
            {
                isLoading = true;
                errorMessage = null;
                statistics = await DashboardService.GetStatisticsAsync();
            }
            catch (Exception ex)
            {
                errorMessage = $"Błąd podczas ładowania statystyk: {ex.Message}";
            }
            finally
            {
                isLoading = false;
            }
        }

        /// <summary>
        /// The check runs before the load. If configuration has become incomplete, no load happens,
        /// and the setup branch in BuildRenderTree hides any earlier statistics.
        /// </summary>
        private async Task RefreshStatistics()
        {
            // Najpierw sprawdź konfigurację
            await CheckConfiguration();
            
            // Jeśli konfiguracja kompletna, załaduj statystyki
            if (configStatus.IsComplete)
            {
                await LoadStatisticsAsync();
            }
        }
    }
}
