/*
 * Checks that every routed page renders inside the shared layout with its heading. It also checks
 * that an expired build replaces the whole layout with a blocked view. Expiry depends on a private
 * static build date in AppExpirationService, which the second test overwrites by reflection and
 * then resets in a finally block.
 */
using System.Reflection;
using Bunit;
using ElraRix.WorkerLib;

namespace ElraRix.Tests.UI;

/// <summary>
/// Being in the same UI collection as the action tests, these share one UiAppFixture, and xUnit
/// does not run them in parallel with each other.
/// </summary>
[Collection("UI")]
public class PagesTests(UiAppFixture app)
{
    /// <summary>
    /// Each address is paired with text that the first heading inside article must contain. The
    /// last address has no page and must reach the Not Found view, still inside the layout.
    /// </summary>
    [Theory]
    [InlineData("/", "Pulpit")]
    [InlineData("/ksef-configuration", "Konfiguracja KSeF")]
    [InlineData("/ksef-auth", "Autoryzacja KSeF")]
    [InlineData("/ksef-external-signature-auth", "Podpis Zewnętrzny")]
    [InlineData("/seller-configuration", "Konfiguracja Sprzedawcy")]
    [InlineData("/ksef-offline-certificate", "Certyfikat KSeF Offline")]
    [InlineData("/plugins", "Zarządzanie wtyczkami")]
    [InlineData("/ksef/visualization", "Wizualizacji")]
    [InlineData("/ksef-sales", "Faktury KSEF")]
    [InlineData("/processing-errors", "Błędy przetwarzania")]
    [InlineData("/email-configuration", "Konfiguracja Serwera Email")]
    [InlineData("/email-queue", "Kolejka i Archiwum Email")]
    [InlineData("/background-services", "Konfiguracja procesów w tle")]
    [InlineData("/license", "Zarządzanie licencją")]
    [InlineData("/about", "ElraRix")]
    [InlineData("/nie-ma-takiej-strony", "Not Found")]
    public void Page_opens_in_the_layout_with_its_heading(string address, string heading)
    {
        using var ctx = app.NewContext();
        var cut = UiAppFixture.Open(ctx, address);

        cut.WaitForAssertion(() =>
        {
            // The sidebar toggler proves the layout rendered, the heading proves the page did, and
            // the missing danger alert shows it loaded without an error.
            Assert.NotNull(cut.Find(".sidebar .navbar-toggler"));
            Assert.Contains(heading, cut.Find("article").QuerySelector("h1, h2, h3")!.TextContent);
            Assert.Empty(cut.FindAll("article .alert-danger"));
        }, TimeSpan.FromSeconds(10));
    }

    [Fact]
    public void Expired_build_shows_only_the_blocked_view()
    {
        // The build date is the one stamped into ElraRix.WorkerLib; here it is moved back past the
        // 30 days, the way an old build would have it.
        var buildDate = typeof(AppExpirationService).GetField("_buildDate", BindingFlags.NonPublic | BindingFlags.Static)!;
        // Reset is called before the date is overwritten and again in finally, so it still runs if
        // an assertion fails.
        AppExpirationService.Reset();
        // The date is set five days past ExpirationDays before now, so the build is clearly beyond
        // the limit rather than on its edge.
        buildDate.SetValue(null, DateTime.Now.AddDays(-(KsefEnvironmentConfig.ExpirationDays + 5)));
        try
        {
            using var ctx = app.NewContext();
            var cut = UiAppFixture.Open(ctx, "/ksef-sales");

            // This is checked without waiting: the blocked view must be there on the first render,
            // with no sidebar and no article around it.
            Assert.Contains("Aplikacja wygasła", cut.Find(".expiration-card").TextContent);
            Assert.Empty(cut.FindAll(".sidebar"));
            Assert.Empty(cut.FindAll("article"));
        }
        finally
        {
            AppExpirationService.Reset();
        }
    }
}
