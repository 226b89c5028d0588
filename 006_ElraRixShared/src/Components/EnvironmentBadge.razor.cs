/*
 * Renders a badge as a div whose colour, tooltip, icon and text all come from the static
 * KsefEnvironmentConfig; the Size and ShowIcon parameters only change the size class and whether
 * an icon element is emitted.
 */
using ElraRix.WorkerLib;
using Microsoft.AspNetCore.Components;

namespace ElraRix.Shared.Components;

/// <summary>
/// Komponent wyświetlający odznakę aktualnego środowiska KSeF.
/// </summary>
public class EnvironmentBadge : ComponentBase
{
    /// <summary>
    /// Rozmiar odznaki: "sm", "md" (domyślny), "lg".
    /// </summary>
    [Parameter]
    public string Size { get; set; } = "md";

    /// <summary>
    /// Czy wyświetlać ikonę (domyślnie true).
    /// </summary>
    [Parameter]
    public bool ShowIcon { get; set; } = true;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals tied to each source position, so the renderer can
        // match frames between renders; the icon keeps 4–6 even when it is skipped.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", $"environment-badge badge bg-{KsefEnvironmentConfig.BadgeColor} {GetSizeClass()}");
        // The "&#10;" is meant to break the tooltip into two lines.
        builder.AddAttribute(2, "title", $"Środowisko: {KsefEnvironmentConfig.EnvironmentName}&#10;API: {KsefEnvironmentConfig.ApiUrl}");
        builder.AddAttribute(3, "b-z4z6ouwjpn");

        if (ShowIcon)
        {
            builder.OpenElement(4, "i");
            builder.AddAttribute(5, "class", $"bi bi-{GetIcon()} me-1");
            builder.AddAttribute(6, "b-z4z6ouwjpn");
            builder.CloseElement();
        }

        builder.AddContent(7, KsefEnvironmentConfig.EnvironmentShortName);
        builder.CloseElement();
    }

    /// <summary>
    /// Any Size other than "sm" or "lg", including "md" or null, adds no extra class, so the badge
    /// keeps its default size.
    /// </summary>
    private string GetSizeClass() => Size switch
    {
        "sm" => "badge-sm",
        "lg" => "badge-lg",
        _ => ""
    };

    /// <summary>
    /// An environment type not listed here falls back to the same icon as Test.
    /// </summary>
    private string GetIcon() => KsefEnvironmentConfig.EnvironmentType switch
    {
        KsefEnvironmentType.Test => "bug-fill",
        KsefEnvironmentType.Demo => "play-circle-fill",
        KsefEnvironmentType.Production => "exclamation-triangle-fill",
        _ => "bug-fill"
    };
}
