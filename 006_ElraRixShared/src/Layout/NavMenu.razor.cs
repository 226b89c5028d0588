/*
 * Builds a Blazor side navigation menu by hand through BuildRenderTree. It renders a top bar with
 * a title and an environment badge, then a column of NavLink entries. Between these sits a
 * configuration submenu that can be folded. The configMenuExpanded field holds the submenu's open
 * state; ToggleConfigMenu flips it on click, and the next render adds or drops the submenu. The
 * injected license service decides whether the environment badge and the license entry appear, and
 * whether that entry carries a TEST badge. Every link is emitted through RenderNavItem.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace ElraRix.Shared.Layout;

public class NavMenu : ComponentBase
{
    /// <summary>
    /// Emitted twice, at sequences 30 and 60, to split the menu into groups.
    /// </summary>
    private const string SeparatorMarkup = "<div class=\"nav-item px-3 mt-2 mb-1\"><hr class=\"nav-separator\"></div>";
    private const string TestBadgeMarkup = "<span class=\"badge bg-secondary ms-1\" style=\"font-size: 0.6rem;\">TEST</span>";

    /// <summary>
    /// This state lives as long as the component instance does. It controls both the chevron
    /// direction and whether the submenu elements exist at all.
    /// </summary>
    private bool configMenuExpanded = true; // Domyślnie rozwinięte

    [Inject]
    private ElraRix.WorkerLib.Licensing.ILicenseService LicenseService { get; set; } = null!;

    /// <summary>
    /// Wired through an EventCallback created with this component as the receiver, so Blazor
    /// re-renders it after the flag flips.
    /// </summary>
    private void ToggleConfigMenu()
    {
        configMenuExpanded = !configMenuExpanded;
    }

    /// <summary>
    /// Sequence numbers are fixed literals tied to source position, so the diff can match elements
    /// across renders. Conditional blocks keep their numbers whether or not they render; gaps in
    /// the numbering are harmless.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "top-row ps-3 navbar navbar-dark");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "container-fluid");
        builder.AddMarkupContent(4, "<a class=\"navbar-brand\" href>KT KSeF Sender</a>");
        // The environment name shows only when licensing is not required.
        if (!LicenseService.IsLicensingRequired)
        {
            builder.OpenElement(5, "span");
            builder.AddAttribute(6, "class", "badge bg-info ms-2");
            builder.AddContent(7, LicenseService.EnvironmentName);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "nav-scrollable");
        // A plain string value, so it becomes an inline browser script rather than a .NET handler.
        // A click anywhere in the menu forwards to the navbar toggler.
        builder.AddAttribute(12, "onclick", "document.querySelector('.navbar-toggler').click()");
        builder.OpenElement(13, "nav");
        builder.AddAttribute(14, "class", "nav flex-column");

        // An empty href with NavLinkMatch.All marks the dashboard active only on the exact base
        // address. The default prefix match would highlight it on every page.
        RenderNavItem(builder, 20, "nav-item px-3", "", "bi-speedometer2", "Pulpit", NavLinkMatch.All);
        RenderNavItem(builder, 21, "nav-item px-3", "ksef-sales", "bi-file-earmark-check", "Faktury KSeF");
        RenderNavItem(builder, 22, "nav-item px-3", "processing-errors", "bi-exclamation-triangle", "Błędy przetwarzania");
        RenderNavItem(builder, 23, "nav-item px-3", "email-queue", "bi-envelope-paper", "Kolejka Email");

        builder.AddMarkupContent(30, SeparatorMarkup);

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "nav-item px-3");
        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "nav-submenu-header");
        builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleConfigMenu));
        builder.AddMarkupContent(36, "<i class=\"bi bi-gear me-2\"></i> Konfiguracja ");
        builder.OpenElement(37, "i");
        builder.AddAttribute(38, "class", "bi " + (configMenuExpanded ? "bi-chevron-up" : "bi-chevron-down") + " ms-auto submenu-chevron");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // When collapsed, the submenu is left out of the tree entirely rather than hidden with
        // CSS.
        if (configMenuExpanded)
        {
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "nav-submenu");
            RenderNavItem(builder, 42, "nav-item px-3 ps-4", "ksef-configuration", "bi-sliders", "KSeF");
            RenderNavItem(builder, 43, "nav-item px-3 ps-4", "seller-configuration", "bi-building", "Sprzedawca");
            RenderNavItem(builder, 44, "nav-item px-3 ps-4", "ksef-auth", "bi-shield-lock", "Autoryzacja KSeF");
            RenderNavItem(builder, 45, "nav-item px-3 ps-4", "plugins", "bi-puzzle", "Wtyczki importu");
            RenderNavItem(builder, 46, "nav-item px-3 ps-4", "ksef/visualization", "bi-file-earmark-code", "Wizualizacja faktur");
            RenderNavItem(builder, 47, "nav-item px-3 ps-4", "ksef-offline-certificate", "bi-file-earmark-lock", "Certyfikat offline");
            if (LicenseService.ShouldShowLicensingUI)
            {
                // The license entry gets the TEST badge only when licensing is not required.
                RenderNavItem(builder, 48, "nav-item px-3 ps-4", "license", "bi-key", "Licencja",
                    badge: LicenseService.IsLicensingRequired ? null : TestBadgeMarkup);
            }
            RenderNavItem(builder, 49, "nav-item px-3 ps-4", "email-configuration", "bi-envelope-at", "Email");
            RenderNavItem(builder, 50, "nav-item px-3 ps-4", "background-services", "bi-gear-wide-connected", "Procesy w tle");
            builder.CloseElement();
        }

        builder.AddMarkupContent(60, SeparatorMarkup);
        RenderNavItem(builder, 61, "nav-item px-3", "about", "bi-info-circle", "O programie");

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion gives each call its own sequence space, so inner numbers 0 to 6 can repeat across
    /// calls while the outer sequence identifies the item. A null match keeps NavLink's default
    /// matching; a null badge adds nothing.
    /// </summary>
    private static void RenderNavItem(RenderTreeBuilder builder, int sequence, string itemClass, string href,
        string icon, string text, NavLinkMatch? match = null, string? badge = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", itemClass);
        builder.OpenComponent<NavLink>(2);
        builder.AddComponentParameter(3, "class", "nav-link");
        builder.AddComponentParameter(4, "href", href);
        if (match.HasValue)
        {
            builder.AddComponentParameter(5, "Match", match.Value);
        }
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            // icon and text are inserted as raw markup without encoding, so callers must pass
            // markup-ready strings.
            content.AddMarkupContent(0, $"<i class=\"bi {icon} me-2\"></i> {text}");
            if (badge != null)
            {
                content.AddMarkupContent(1, badge);
            }
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
