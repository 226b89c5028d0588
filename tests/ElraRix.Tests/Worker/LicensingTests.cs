/*
 * Tests how the licence service behaves when wired by AddLicensing, and how AppExpirationService
 * dates a build. Every host comes from WorkerTestHost. Licensing is optional by default and can be
 * made required. The only licence text the tests can produce is signed with a throw-away key, so
 * each case checks how a rejection or the no-licence state is reported. A final test rebuilds the
 * build date from the assembly's informational version and compares it with the service's values.
 */
using System.Globalization;
using ElraRix.WorkerLib;
using ElraRix.WorkerLib.Licensing;

namespace ElraRix.Tests.Worker;

/// <summary>
/// LicenseService as AddLicensing wires it, and the build expiry of AppExpirationService.
/// No licence signed with the product's key exists, so only rejections are tried.
/// </summary>
public class LicensingTests
{
    /// <summary>A .lic file signed with a key pair made here, not the product's key.</summary>
    private static (string Text, LicenseInfo Info) ForeignLicense()
    {
        // The dates and the allowed NIP are all valid, so a rejection can only come from the
        // signature.
        var info = new LicenseInfo
        {
            LicenseId = Guid.NewGuid().ToString(),
            LicenseeName = "Firma Testowa",
            CreatedDate = DateTime.Today,
            ExpirationDate = DateTime.Today.AddYears(1),
            AllowedNips = ["1234567890"],
            ApplicationType = LicenseApplicationType.Desktop
        };
        // Only the private half is used to sign. The service checks against its own key, so this
        // signature never verifies.
        var (privateKey, _) = LicenseEncryptionService.GenerateKeyPair();
        var signer = new LicenseEncryptionService(Microsoft.Extensions.Logging.Abstractions.NullLogger<LicenseEncryptionService>.Instance);
        return (signer.SignLicense(info, privateKey), info);
    }

    [Fact]
    public async Task TestBuild_LicensingNotRequired_ValidateForNipPasses()
    {
        using var host = new WorkerTestHost();
        var license = host.Get<ILicenseService>();

        Assert.False(license.IsLicensingRequired);
        // With licensing off, any NIP passes even though no licence is loaded.
        Assert.True(license.ValidateForNip("5555555555").IsValid);
        Assert.Equal(LicenseValidationError.LicensingNotRequired, (await license.LoadLicenseAsync()).ErrorCode);
        // Loading from a path still checks that the file exists, even though LoadLicenseAsync
        // stops early with LicensingNotRequired.
        Assert.Equal(LicenseValidationError.NoLicenseFile, (await license.LoadLicenseFromFileAsync(Path.Combine(host.Dir, "brak.lic"))).ErrorCode);
    }

    [Fact]
    public async Task ForeignSignedLicense_RejectedAsInvalidFile_NotStored()
    {
        using var host = new WorkerTestHost();
        var license = host.Get<ILicenseService>();
        var (text, _) = ForeignLicense();

        // The import verifies the text before saving it. The next asserts show that a failed check
        // leaves both the store and CurrentLicense untouched.
        var result = await license.ImportAndSaveLicenseAsync(text);

        Assert.Equal((false, LicenseValidationError.InvalidFile), (result.IsValid, result.ErrorCode));
        Assert.False(string.IsNullOrEmpty(result.ErrorMessage));
        Assert.False(await license.HasStoredLicenseAsync());
        Assert.Null(license.CurrentLicense);

        // This is the path the host sets as Licensing:LicenseFilePath, so LoadLicenseAsync reads
        // this file.
        File.WriteAllText(Path.Combine(host.Dir, "license.lic"), text);
        Assert.Equal(LicenseValidationError.InvalidFile, (await license.LoadLicenseAsync()).ErrorCode);
        Assert.Null(license.CurrentLicense);
    }

    [Fact]
    public async Task LicensingRequired_WithoutVerifiedLicense_ValidateForNipFails()
    {
        using var host = new WorkerTestHost(requireLicense: true);
        var license = host.Get<ILicenseService>();

        Assert.True(license.IsLicensingRequired);
        // The licence made in ForeignLicense allows this NIP, but nothing is loaded yet, so the
        // error is NoLicense.
        var result = license.ValidateForNip("1234567890");
        Assert.Equal((false, LicenseValidationError.NoLicense), (result.IsValid, result.ErrorCode));
        Assert.False(license.IsLicenseValid());
        Assert.Equal(LicenseValidationError.NoLicenseFile, (await license.LoadLicenseAsync()).ErrorCode);

        // A stored row is re-verified from its text: its metadata columns are not trusted.
        var (text, info) = ForeignLicense();
        // Writing straight to storage skips the import check, which puts an unverified row in the
        // store.
        await host.Get<ILicenseStorageService>().SaveLicenseAsync(text, info);
        Assert.Equal(LicenseValidationError.InvalidFile, (await license.LoadLicenseAsync()).ErrorCode);
        Assert.False(license.ValidateForNip("1234567890").IsValid);
    }

    [Fact]
    public void BuildExpiry_ReadsStampedBuildDate_ExpiresThirtyDaysLater()
    {
        var version = AppExpirationService.GetRawInformationalVersion();
        // "+build" is six characters long, so the next 14 characters are the digits of the
        // yyyyMMddHHmmss stamp.
        var stamp = version.Substring(version.IndexOf("+build", StringComparison.Ordinal) + 6, 14);
        // The stamp is read as UTC and turned into local time, which is the form BuildDate is
        // compared in.
        var stamped = DateTime.ParseExact(stamp, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).ToLocalTime();

        Assert.Equal(stamped, AppExpirationService.BuildDate);
        Assert.Equal(stamped.AddDays(30), AppExpirationService.ExpirationDate);
        Assert.False(AppExpirationService.IsExpired);
    }
}
