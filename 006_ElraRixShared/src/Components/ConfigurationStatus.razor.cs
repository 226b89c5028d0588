/*
 * Renders a Blazor card that lists the application's setup steps. Each step is one list row. A
 * step that is not done appears as a red-badged link to the page that completes it. A step that is
 * done appears as a plain row with a green badge, or a yellow one when it has lapsed or is about
 * to. Every branch reads only the ConfigurationStatusModel passed in as Status and never changes
 * it. The bottom button raises OnRefreshRequested so the parent can rebuild the model and pass it
 * back. The render tree is built by hand, and each branch closes every element it opens, so a row
 * can be added or removed without unbalancing the tree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace ElraRix.Shared.Components;

public class ConfigurationStatus : ComponentBase
{
    /// <summary>
    /// BuildRenderTree dereferences Status throughout with no null checks, so the parent must
    /// always supply it.
    /// </summary>
    [Parameter]
    public required ConfigurationStatusModel Status { get; set; }

    /// <summary>
    /// The check-again button raises this. If the parent leaves it unset, there is no delegate for
    /// a click to run.
    /// </summary>
    [Parameter]
    public EventCallback OnRefreshRequested { get; set; }

    /// <summary>
    /// MissingBadge carries its own me-3 wrapper div, while OkBadge and WarningBadge are bare and
    /// get wrapped by a separate me-3 element in the row code. Swapping one for another without
    /// adjusting the wrapper changes the row's spacing.
    /// </summary>
    private const string MissingBadge = "<div class=\"me-3\"><span class=\"badge bg-danger rounded-pill\"><i class=\"bi bi-x-lg\"></i></span></div>";
    private const string OkBadge = "<span class=\"badge bg-success rounded-pill\"><i class=\"bi bi-check-lg\"></i></span>";
    private const string WarningBadge = "<span class=\"badge bg-warning rounded-pill\"><i class=\"bi bi-exclamation-lg\"></i></span>";
    private const string Chevron = "<i class=\"bi bi-chevron-right text-muted\"></i>";

    /// <summary>
    /// Sequence numbers must stay constant for each source position between renders so the diff can
    /// match frames. They rise through the method and appear once each, so a new row needs fresh
    /// numbers rather than reused ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row justify-content-center");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col-lg-8");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card border-warning shadow-sm");
        // AddMarkupContent inserts raw HTML without encoding. Here it is only fed constant
        // strings, while model values such as status text and counts go through AddContent, which
        // encodes them as text.
        builder.AddMarkupContent(6,
            "<div class=\"card-header bg-warning text-dark\"><h5 class=\"mb-0\"><i class=\"bi bi-exclamation-triangle-fill me-2\"></i>\r\n" +
            "                    Konfiguracja niekompletna\r\n                </h5></div>\r\n            ");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "card-body");
        builder.AddMarkupContent(9,
            "<p class=\"lead mb-4\">\r\n                    Aby korzystać z aplikacji, należy uzupełnić wymagane ustawienia. \r\n" +
            "                    Poniżej znajduje się lista elementów wymagających konfiguracji:\r\n                </p>\r\n\r\n                ");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "list-group");

        // The license row exists only when licensing is required; otherwise nothing is rendered
        // for it. This matches the (!IsLicensingRequired || HasValidLicense) term in IsComplete.
        if (Status.IsLicensingRequired)
        {
            // A missing or invalid license renders as a clickable anchor to the relative route
            // "license", built element by element so the status text can be inserted encoded.
            if (!Status.HasValidLicense)
            {
                builder.OpenElement(12, "a");
                builder.AddAttribute(13, "href", "license");
                builder.AddAttribute(14, "class", "list-group-item list-group-item-action d-flex align-items-center");
                builder.AddMarkupContent(15, MissingBadge + "\r\n                                ");
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "flex-grow-1");
                builder.AddMarkupContent(18, "<h6 class=\"mb-1\">Licencja aplikacji</h6>\r\n                                    ");
                builder.OpenElement(19, "small");
                builder.AddAttribute(20, "class", "text-muted");
                // A null LicenseStatusText falls back to the fixed hint. An empty string is not
                // null, so it shows an empty line instead.
                builder.AddContent(21, Status.LicenseStatusText ?? "Wczytaj plik licencji otrzymany od dostawcy oprogramowania");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(22, "\r\n                                " + Chevron);
                builder.CloseElement();
            }
            else
            {
                // A valid license renders as a non-clickable div. When the license is expiring
                // soon, the row drops bg-light and takes the warning badge and heading, and the
                // link to the license page moves into the small text.
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "list-group-item d-flex align-items-center " + (Status.IsLicenseExpiringSoon ? "" : "bg-light"));
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "me-3");
                if (Status.IsLicenseExpiringSoon)
                {
                    builder.AddMarkupContent(27, WarningBadge);
                }
                else
                {
                    builder.AddMarkupContent(28, OkBadge);
                }
                builder.CloseElement();
                builder.AddMarkupContent(29, "\r\n                                ");
                builder.OpenElement(30, "div");
                builder.AddAttribute(31, "class", "flex-grow-1");
                if (Status.IsLicenseExpiringSoon)
                {
                    builder.AddMarkupContent(32, "<h6 class=\"mb-1 text-warning\">Licencja aplikacji</h6>\r\n                                        ");
                    builder.OpenElement(33, "small");
                    builder.AddAttribute(34, "class", "text-muted");
                    builder.AddMarkupContent(35, "\r\n                                            Licencja wygasa za ");
                    // The nullable day count is written as encoded text between the two markup
                    // fragments, so 5 appears as "5" mid-sentence. A null count renders nothing,
                    // leaving the sentence without a number.
                    builder.AddContent(36, Status.LicenseDaysUntilExpiration);
                    builder.AddMarkupContent(37, " dni - \r\n                                            ");
                    builder.AddMarkupContent(38, "<a href=\"license\">sprawdź szczegóły</a>");
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(39, "<h6 class=\"mb-1 text-success\">Licencja aplikacji</h6>\r\n                                        ");
                    builder.OpenElement(40, "small");
                    builder.AddAttribute(41, "class", "text-muted");
                    // In the not-expiring case, LicenseStatusText is shown without the fallback,
                    // so null yields an empty small element.
                    builder.AddContent(42, Status.LicenseStatusText);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // The KSeF configuration and seller rows carry no model values, so each state is one
        // constant markup block rather than separate elements.
        if (!Status.HasKsefConfiguration)
        {
            builder.AddMarkupContent(43,
                "<a href=\"ksef-configuration\" class=\"list-group-item list-group-item-action d-flex align-items-center\">" + MissingBadge +
                "\r\n                            <div class=\"flex-grow-1\"><h6 class=\"mb-1\">Konfiguracja KSeF</h6>\r\n" +
                "                                <small class=\"text-muted\">\r\n" +
                "                                    Wybierz środowisko KSeF i podaj NIP podmiotu do wysyłania faktur\r\n" +
                "                                </small></div>\r\n                            " + Chevron + "</a>");
        }
        else
        {
            builder.AddMarkupContent(44,
                "<div class=\"list-group-item d-flex align-items-center bg-light\"><div class=\"me-3\">" + OkBadge + "</div>\r\n" +
                "                            <div class=\"flex-grow-1\"><h6 class=\"mb-1 text-success\">Konfiguracja KSeF</h6>\r\n" +
                "                                <small class=\"text-muted\">Skonfigurowano</small></div></div>");
        }

        if (!Status.HasSellerConfiguration)
        {
            builder.AddMarkupContent(45,
                "<a href=\"seller-configuration\" class=\"list-group-item list-group-item-action d-flex align-items-center\">" + MissingBadge +
                "\r\n                            <div class=\"flex-grow-1\"><h6 class=\"mb-1\">Dane sprzedawcy</h6>\r\n" +
                "                                <small class=\"text-muted\">\r\n" +
                "                                    Wprowadź dane firmy (nazwa, adres, NIP) wystawcy faktur\r\n" +
                "                                </small></div>\r\n                            " + Chevron + "</a>");
        }
        else
        {
            builder.AddMarkupContent(46,
                "<div class=\"list-group-item d-flex align-items-center bg-light\"><div class=\"me-3\">" + OkBadge + "</div>\r\n" +
                "                            <div class=\"flex-grow-1\"><h6 class=\"mb-1 text-success\">Dane sprzedawcy</h6>\r\n" +
                "                                <small class=\"text-muted\">Skonfigurowano</small></div></div>");
        }

        if (!Status.HasPluginsConfiguration)
        {
            builder.AddMarkupContent(47,
                "<a href=\"plugins\" class=\"list-group-item list-group-item-action d-flex align-items-center\">" + MissingBadge +
                "\r\n                            <div class=\"flex-grow-1\"><h6 class=\"mb-1\">Wtyczki importu faktur</h6>\r\n" +
                "                                <small class=\"text-muted\">\r\n" +
                "                                    Włącz co najmniej jedną wtyczkę do importu faktur (CSV, Excel, JPK_FA)\r\n" +
                "                                </small></div>\r\n                            " + Chevron + "</a>");
        }
        else
        {
            // The completed plugins row is built from elements because EnabledPluginsCount must be
            // inserted as content; for example, a count of 3 renders as "Skonfigurowano (3
            // włączonych)". The count is only displayed here and is not checked against
            // HasPluginsConfiguration.
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "list-group-item d-flex align-items-center bg-light");
            builder.AddMarkupContent(50, "<div class=\"me-3\">" + OkBadge + "</div>\r\n                            ");
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "flex-grow-1");
            builder.AddMarkupContent(53, "<h6 class=\"mb-1 text-success\">Wtyczki importu faktur</h6>\r\n                                ");
            builder.OpenElement(54, "small");
            builder.AddAttribute(55, "class", "text-muted");
            builder.AddContent(56, "Skonfigurowano (");
            builder.AddContent(57, Status.EnabledPluginsCount);
            builder.AddMarkupContent(58, " włączonych)");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Authentication has three states. When it is missing, the row is a link. When it is
        // present but the session has expired, the row gets a warning badge, no bg-light, a renew
        // link in the text and a trailing button. When the session is active, the row gets an OK
        // badge and an optional expiry time.
        if (!Status.HasKsefAuthentication)
        {
            builder.AddMarkupContent(59,
                "<a href=\"ksef-auth\" class=\"list-group-item list-group-item-action d-flex align-items-center\">" + MissingBadge +
                "\r\n                            <div class=\"flex-grow-1\"><h6 class=\"mb-1\">Uwierzytelnienie KSeF</h6>\r\n" +
                "                                <small class=\"text-muted\">\r\n" +
                "                                    Autoryzuj się w KSeF za pomocą tokena, certyfikatu lub podpisu zewnętrznego\r\n" +
                "                                </small></div>\r\n                            " + Chevron + "</a>");
        }
        else
        {
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "list-group-item d-flex align-items-center " + (Status.IsKsefSessionExpired ? "" : "bg-light"));
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "me-3");
            if (Status.IsKsefSessionExpired)
            {
                builder.AddMarkupContent(64, WarningBadge);
            }
            else
            {
                builder.AddMarkupContent(65, OkBadge);
            }
            builder.CloseElement();
            builder.AddMarkupContent(66, "\r\n                            ");
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "flex-grow-1");
            if (Status.IsKsefSessionExpired)
            {
                builder.AddMarkupContent(69, "<h6 class=\"mb-1 text-warning\">Uwierzytelnienie KSeF</h6>\r\n                                    ");
                builder.AddMarkupContent(70,
                    "<small class=\"text-muted\">\r\n                                        Sesja wygasła - \r\n" +
                    "                                        <a href=\"ksef-auth\">odnów autoryzację</a></small>");
            }
            else
            {
                builder.AddMarkupContent(71, "<h6 class=\"mb-1 text-success\">Uwierzytelnienie KSeF</h6>\r\n                                    ");
                builder.OpenElement(72, "small");
                builder.AddAttribute(73, "class", "text-muted");
                builder.AddMarkupContent(74, "\r\n                                        Aktywna sesja\r\n");
                // The expiry suffix appears only when a time is set. The "dd.MM HH:mm" format
                // gives day and month without the year, plus hours and minutes. The value is
                // formatted as stored, with no time-zone conversion here.
                if (Status.KsefSessionExpiresAt.HasValue)
                {
                    builder.OpenElement(75, "span");
                    builder.AddMarkupContent(76, " (ważna do ");
                    builder.AddContent(77, Status.KsefSessionExpiresAt.Value.ToString("dd.MM HH:mm"));
                    builder.AddContent(78, ")");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            // The renew button is added after the flex-grow div closes and before the row div
            // closes, so it sits as the last item at the right end of the row.
            if (Status.IsKsefSessionExpired)
            {
                builder.AddMarkupContent(79,
                    "<a href=\"ksef-auth\" class=\"btn btn-sm btn-outline-warning\"><i class=\"bi bi-arrow-repeat\"></i> Odnów\r\n                                </a>");
            }
            builder.CloseElement();
        }

        // The offline certificate row mirrors the authentication row's three states, but shows its
        // expiry as a full "yyyy-MM-dd" date.
        if (!Status.HasOfflineCertificate)
        {
            builder.AddMarkupContent(80,
                "<a href=\"ksef-offline-certificate\" class=\"list-group-item list-group-item-action d-flex align-items-center\">" + MissingBadge +
                "\r\n                            <div class=\"flex-grow-1\"><h6 class=\"mb-1\">Certyfikat offline</h6>\r\n" +
                "                                <small class=\"text-muted\">\r\n" +
                "                                    Certyfikat do podpisywania faktur w trybie offline (generowanie QR)\r\n" +
                "                                </small></div>\r\n                            " + Chevron + "</a>");
        }
        else
        {
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "list-group-item d-flex align-items-center " + (Status.IsOfflineCertificateExpired ? "" : "bg-light"));
            builder.OpenElement(83, "div");
            builder.AddAttribute(84, "class", "me-3");
            if (Status.IsOfflineCertificateExpired)
            {
                builder.AddMarkupContent(85, WarningBadge);
            }
            else
            {
                builder.AddMarkupContent(86, OkBadge);
            }
            builder.CloseElement();
            builder.AddMarkupContent(87, "\r\n                            ");
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "flex-grow-1");
            if (Status.IsOfflineCertificateExpired)
            {
                builder.AddMarkupContent(90, "<h6 class=\"mb-1 text-warning\">Certyfikat offline</h6>\r\n                                    ");
                builder.AddMarkupContent(91,
                    "<small class=\"text-muted\">\r\n                                        Certyfikat wygasł - \r\n" +
                    "                                        <a href=\"ksef-offline-certificate\">zaktualizuj certyfikat</a></small>");
            }
            else
            {
                builder.AddMarkupContent(92, "<h6 class=\"mb-1 text-success\">Certyfikat offline</h6>\r\n                                    ");
                builder.OpenElement(93, "small");
                builder.AddAttribute(94, "class", "text-muted");
                builder.AddMarkupContent(95, "\r\n                                        Skonfigurowano\r\n");
                if (Status.OfflineCertificateExpiresAt.HasValue)
                {
                    builder.OpenElement(96, "span");
                    builder.AddMarkupContent(97, " (ważny do ");
                    builder.AddContent(98, Status.OfflineCertificateExpiresAt.Value.ToString("yyyy-MM-dd"));
                    builder.AddContent(99, ")");
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            if (Status.IsOfflineCertificateExpired)
            {
                builder.AddMarkupContent(100,
                    "<a href=\"ksef-offline-certificate\" class=\"btn btn-sm btn-outline-warning\"><i class=\"bi bi-arrow-repeat\"></i> Zaktualizuj\r\n                                </a>");
            }
            builder.CloseElement();
        }

        // This closes the list-group div. The hint box and refresh button that follow sit below
        // the list, inside the card body.
        builder.CloseElement();
        builder.AddMarkupContent(101, "\r\n\r\n                ");
        builder.AddMarkupContent(102,
            "<div class=\"mt-4 p-3 bg-light rounded\"><div class=\"d-flex align-items-start\"><i class=\"bi bi-info-circle text-info me-2 mt-1\"></i>\r\n" +
            "                        <div><strong>Wskazówka:</strong> Kliknij na element oznaczony czerwonym znacznikiem, \r\n" +
            "                            aby przejść do odpowiedniej strony konfiguracji. Po uzupełnieniu wszystkich \r\n" +
            "                            wymaganych danych, odśwież tę stronę.\r\n" +
            "                        </div></div></div>\r\n\r\n                ");
        builder.OpenElement(103, "div");
        builder.AddAttribute(104, "class", "mt-3 text-center");
        builder.OpenElement(105, "button");
        builder.AddAttribute(106, "class", "btn btn-outline-primary");
        // The parent's untyped callback is wrapped into the MouseEventArgs handler the onclick
        // attribute expects, so a click invokes whatever the parent supplied.
        builder.AddAttribute(107, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnRefreshRequested));
        builder.AddMarkupContent(108, "<i class=\"bi bi-arrow-clockwise me-1\"></i>\r\n                        Sprawdź ponownie\r\n                    ");
        // These six closes unwind, in order, the button, its centering div, the card body, the
        // card, the column and the row.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The model is a set of plain settable properties with no validation. Keeping the flags
    /// consistent is left to whoever fills it; for example, IsLicenseExpiringSoon is only read when
    /// HasValidLicense is true, and IsKsefSessionExpired only when HasKsefAuthentication is true.
    /// </summary>
    public class ConfigurationStatusModel
    {
        public bool IsLicensingRequired { get; set; }
        public bool HasValidLicense { get; set; }
        public string? LicenseStatusText { get; set; }
        public bool IsLicenseExpiringSoon { get; set; }
        public int? LicenseDaysUntilExpiration { get; set; }
        public bool HasKsefConfiguration { get; set; }
        public bool HasSellerConfiguration { get; set; }
        public bool HasPluginsConfiguration { get; set; }
        public int EnabledPluginsCount { get; set; }
        public bool HasKsefAuthentication { get; set; }
        public bool IsKsefSessionExpired { get; set; }
        public DateTime? KsefSessionExpiresAt { get; set; }
        public bool HasOfflineCertificate { get; set; }
        public bool IsOfflineCertificateExpired { get; set; }
        public DateTime? OfflineCertificateExpiresAt { get; set; }

        /// <summary>
        /// IsComplete is true only when every required step is done and nothing has expired. For
        /// example, if licensing is not required and every Has flag is true but
        /// IsKsefSessionExpired is true, the result is false. A license that is merely expiring
        /// soon still counts as complete, and EnabledPluginsCount is not consulted.
        /// </summary>
        public bool IsComplete =>
            (!IsLicensingRequired || HasValidLicense) &&
            HasKsefConfiguration &&
            HasSellerConfiguration &&
            HasPluginsConfiguration &&
            HasKsefAuthentication &&
            !IsKsefSessionExpired &&
            HasOfflineCertificate &&
            !IsOfflineCertificateExpired;
    }
}
