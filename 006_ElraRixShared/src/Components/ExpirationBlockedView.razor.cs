/*
 * Renders a full-page notice that this build has expired. It shows an environment badge and name,
 * the build and expiration dates, the days since expiry, the validity period, a contact block and
 * a version footer. Every dynamic value is read at render time from static members of
 * KsefEnvironmentConfig and AppExpirationService or from the assembly version. The component has
 * no parameters or state, so its output changes only when those values change and it renders
 * again. Styling comes from the Styles constant, which is emitted as a style element after the
 * card.
 */
using ElraRix.WorkerLib;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Reflection;

namespace ElraRix.Shared.Components;

public class ExpirationBlockedView : ComponentBase
{
    /// <summary>
    /// These rules match the class names used in BuildRenderTree. Once rendered, the style element
    /// applies to the whole page, so any other element using these class names is affected too.
    /// </summary>
    private const string Styles = """
<style>
    .expiration-blocked-container {
        display: flex;
        justify-content: center;
        align-items: center;
        min-height: 100vh;
        background: linear-gradient(135deg, #667eea 0%, #764ba2 100%);
        padding: 20px;
    }

    .expiration-card {
        background: white;
        border-radius: 16px;
        box-shadow: 0 20px 60px rgba(0, 0, 0, 0.3);
        padding: 40px;
        max-width: 500px;
        text-align: center;
    }

    .expiration-icon {
        font-size: 80px;
        color: #dc3545;
        margin-bottom: 20px;
    }

    .expiration-title {
        font-size: 28px;
        font-weight: bold;
        color: #dc3545;
        margin-bottom: 10px;
    }

    .expiration-badge {
        margin-bottom: 20px;
    }

    .expiration-badge .badge {
        font-size: 14px;
        padding: 8px 16px;
    }

    .expiration-message {
        font-size: 16px;
        color: #555;
        margin-bottom: 25px;
        line-height: 1.6;
    }

    .expiration-details {
        background: #f8f9fa;
        border-radius: 8px;
        padding: 20px;
        margin-bottom: 25px;
    }

    .expiration-table {
        width: 100%;
        text-align: left;
    }

    .expiration-table td {
        padding: 8px 0;
    }

    .expiration-table td:first-child {
        color: #666;
        width: 50%;
    }

    .expiration-info {
        background: #fff3cd;
        border: 1px solid #ffc107;
        border-radius: 8px;
        padding: 15px;
        margin-bottom: 25px;
        text-align: left;
        display: flex;
        gap: 12px;
    }

    .expiration-info i {
        color: #856404;
        font-size: 24px;
        flex-shrink: 0;
    }

    .expiration-info p {
        margin: 0;
        color: #856404;
        font-size: 14px;
    }

    .expiration-contact {
        margin-bottom: 20px;
    }

    .expiration-contact h5 {
        font-size: 16px;
        color: #333;
        margin-bottom: 10px;
    }

    .expiration-contact p {
        margin: 0;
        color: #666;
    }

    .expiration-contact a {
        color: #667eea;
        text-decoration: none;
    }

    .expiration-contact a:hover {
        text-decoration: underline;
    }

    .expiration-footer {
        border-top: 1px solid #eee;
        padding-top: 15px;
    }
</style>
""";

    /// <summary>
    /// The layout has no branches, so every frame is emitted on every render in the same order.
    /// Sequence numbers simply run upward and must stay unique.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "expiration-blocked-container");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "expiration-card");
        builder.AddMarkupContent(4, "<div class=\"expiration-icon\"><i class=\"bi bi-calendar-x\"></i></div>\r\n        \r\n        ");
        builder.AddMarkupContent(5, "<h1 class=\"expiration-title\">Aplikacja wygasła</h1>\r\n        \r\n        ");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "expiration-badge");
        builder.OpenElement(8, "span");
        // The badge's background class is formed by prefixing the configured color name with
        // "bg-", so the value must be a color suffix the stylesheet defines.
        builder.AddAttribute(9, "class", "badge bg-" + KsefEnvironmentConfig.BadgeColor);
        builder.AddContent(10, KsefEnvironmentConfig.EnvironmentShortName);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(11, "\r\n\r\n        ");

        builder.OpenElement(12, "p");
        builder.AddAttribute(13, "class", "expiration-message");
        builder.AddMarkupContent(14, "\r\n            Ta wersja aplikacji ");
        builder.OpenElement(15, "strong");
        builder.AddContent(16, "ElraRix (");
        builder.AddContent(17, KsefEnvironmentConfig.EnvironmentName);
        builder.AddContent(18, ")");
        builder.CloseElement();
        builder.AddMarkupContent(19, " \r\n            jest przeznaczona wyłącznie do celów testowych i demonstracyjnych.\r\n        ");
        builder.CloseElement();
        builder.AddMarkupContent(20, "\r\n\r\n        ");

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "expiration-details");
        builder.OpenElement(23, "table");
        builder.AddAttribute(24, "class", "expiration-table");

        builder.OpenElement(25, "tr");
        builder.AddMarkupContent(26, "<td>Data kompilacji:</td>\r\n                    ");
        builder.OpenElement(27, "td");
        builder.OpenElement(28, "strong");
        // The build date is shown to the minute, while the expiration date below it is shown as a
        // date only.
        builder.AddContent(29, AppExpirationService.BuildDate.ToString("yyyy-MM-dd HH:mm"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(30, "\r\n                ");

        builder.OpenElement(31, "tr");
        builder.AddMarkupContent(32, "<td>Data wygaśnięcia:</td>\r\n                    ");
        builder.OpenElement(33, "td");
        builder.OpenElement(34, "strong");
        builder.AddAttribute(35, "class", "text-danger");
        builder.AddContent(36, AppExpirationService.ExpirationDate.ToString("yyyy-MM-dd"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(37, "\r\n                ");

        builder.OpenElement(38, "tr");
        builder.AddMarkupContent(39, "<td>Dni po wygaśnięciu:</td>\r\n                    ");
        builder.OpenElement(40, "td");
        builder.OpenElement(41, "strong");
        builder.AddAttribute(42, "class", "text-danger");
        // DaysRemaining is negated, so after expiry a value of -3 is displayed as "3 dni". A
        // positive value would appear as a negative number.
        builder.AddContent(43, -AppExpirationService.DaysRemaining);
        builder.AddContent(44, " dni");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(45, "\r\n\r\n        ");

        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "class", "expiration-info");
        builder.AddMarkupContent(48, "<i class=\"bi bi-info-circle\"></i>\r\n            ");
        builder.OpenElement(49, "p");
        builder.AddMarkupContent(50, "\r\n                Wersje testowe i demonstracyjne aplikacji są ważne przez \r\n                ");
        builder.OpenElement(51, "strong");
        // ExpirationDays is shown as the validity period. The code does not check that it agrees
        // with the gap between BuildDate and ExpirationDate.
        builder.AddContent(52, KsefEnvironmentConfig.ExpirationDays);
        builder.AddContent(53, " dni");
        builder.CloseElement();
        builder.AddMarkupContent(54, " od daty kompilacji.\r\n                Skontaktuj się z producentem w celu uzyskania aktualnej wersji.\r\n            ");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(55, "\r\n\r\n        ");

        builder.AddMarkupContent(56,
            "<div class=\"expiration-contact\"><h5>Kontakt</h5>\r\n" +
            "            <p><strong>Example Software</strong><br>\r\n" +
            "                <i class=\"bi bi-globe\"></i> \r\n" +
            "                <a href=\"https://www.vendor.example\" target=\"_blank\">www.vendor.example</a></p></div>\r\n\r\n        ");

        builder.OpenElement(57, "div");
        builder.AddAttribute(58, "class", "expiration-footer");
        builder.OpenElement(59, "small");
        builder.AddAttribute(60, "class", "text-muted");
        builder.AddMarkupContent(61, "\r\n                Wersja: ");
        // The version comes from GetAppVersion on every render.
        builder.AddContent(62, GetAppVersion());
        builder.AddMarkupContent(63, " | Środowisko: ");
        builder.AddContent(64, KsefEnvironmentConfig.EnvironmentName);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(65, "\r\n\r\n");
        // The styles are added as raw markup after the container, as a sibling of it rather than
        // inside the card.
        builder.AddMarkupContent(66, Styles);
    }

    private string GetAppVersion()
    {
        var version = Assembly.GetExecutingAssembly().GetName().Version;
        return version != null ? $"{version.Major}.{version.Minor}.{version.Build}" : "1.0.0";
    }
}
