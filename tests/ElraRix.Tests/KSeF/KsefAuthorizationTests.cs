/*
 * Covers KSeF sign-in through the authorization orchestrator on a fresh KsefTestHost per test.
 * Token sign-in must store a profile and session token. A token for another NIP must be refused. A
 * generated self-signed certificate must sign in. Signed-XML sign-in must refuse unsigned or
 * foreign-challenge documents, and an expired access token must be refreshed. One test checks that
 * an encrypted P-521 key whose scalar starts with a zero byte loads intact from PEM. Refusals are
 * confirmed by finding no active profile afterwards.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using ElraRix.Data;
using ElraRix.KSeF.Services;
using KSeF.Client.Api.Builders.X509Certificates;
using KSeF.Client.Api.Services;
using KSeF.Client.Core.Models.Authorization;

namespace ElraRix.Tests.KSeF;

public class KsefAuthorizationTests
{
    [Fact]
    public async Task TokenForActiveConfigurationNip_SavesProfileAndSessionToken()
    {
        using var host = new KsefTestHost();

        var result = await host.SignInWithTokenAsync();

        Assert.True(result.Success, result.ErrorMessage);
        var auth = host.Get<IKsefAuthenticationService>();
        var profile = await auth.GetActiveProfileAsync();
        Assert.NotNull(profile);
        Assert.Equal(KsefAuthenticationType.Token, profile.AuthenticationType);
        // The stored profile keeps the KSeF token, whose text carries the host NIP.
        Assert.Contains($"nip-{KsefTestHost.Nip}", profile.KsefToken);
        var session = await auth.GetActiveSessionTokenAsync(profile.Id);
        Assert.Equal(result.AccessToken, session!.AccessToken);
        // Ranges rather than exact times, because the expiries are compared with DateTime.Now when
        // the assertion runs: about 10 to 16 minutes for the access token and 6 to 8 days for the
        // refresh token.
        Assert.InRange(session.AccessTokenExpiresAt, DateTime.Now.AddMinutes(10), DateTime.Now.AddMinutes(16));
        Assert.InRange(session.RefreshTokenExpiresAt, DateTime.Now.AddDays(6), DateTime.Now.AddDays(8));
    }

    [Fact]
    public async Task TokenForAnotherNip_IsRefusedAndNothingIsSaved()
    {
        using var host = new KsefTestHost();

        // The token is made for one NIP but used in the context of the host NIP, so the server
        // refuses it for missing permissions and nothing is stored.
        var result = await host.Get<IKsefAuthorizationOrchestrator>().AuthenticateWithTokenAsync(
            KsefTestHost.TokenFor("7740001454"), KsefTestHost.Nip, AuthenticationTokenContextIdentifierType.Nip,
            rememberCredentials: true, allowAutoReauthorization: false);

        Assert.False(result.Success);
        Assert.Contains("braku przypisanych uprawnień", result.ErrorMessage);
        Assert.Null(await host.Get<IKsefAuthenticationService>().GetActiveProfileAsync());
    }

    [Fact]
    public async Task SelfSignedCertificate_SignsGeneratedRequestAndAuthorises()
    {
        using var host = new KsefTestHost();

        // The orchestrator builds and uses its own self-signed certificate. The profile is stored
        // as ExternalSignature with one session token.
        var result = await host.Get<IKsefAuthorizationOrchestrator>().AuthenticateWithSelfSignedCertificateAsync(
            KsefTestHost.Nip, AuthenticationTokenContextIdentifierType.Nip,
            AuthenticationTokenSubjectIdentifierTypeEnum.CertificateSubject, "Firma Test");

        Assert.True(result.Success, result.ErrorMessage);
        var profile = await host.Get<IKsefAuthenticationService>().GetActiveProfileAsync();
        Assert.Equal(KsefAuthenticationType.ExternalSignature, profile!.AuthenticationType);
        Assert.Single(profile.SessionTokens);
    }

    [Fact]
    public void P521KeyWithLeadingZeroByte_IsLoadedWithItsCertificate()
    {
        // D one byte shorter than the public point's coordinates when written without leading zeros.
        ECDsa key;
        // Draws keys until D's first byte is zero while Q.X's first byte is not.
        do key = ECDsa.Create(ECCurve.NamedCurves.nistP521);
        while (key.ExportParameters(true).D![0] != 0 || key.ExportParameters(true).Q.X![0] == 0);
        using var cert = new CertificateRequest($"CN=Jan Testowy, SERIALNUMBER=TINPL-{KsefTestHost.Nip}, C=PL", key, HashAlgorithmName.SHA256)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        // Encrypted PKCS#8 PEM using AES-256-CBC and SHA-256 with 10000 iterations. The same
        // password is passed to the loader.
        var keyPem = key.ExportEncryptedPkcs8PrivateKeyPem("haslo-klucza",
            new PbeParameters(PbeEncryptionAlgorithm.Aes256Cbc, HashAlgorithmName.SHA256, 10000));

        using var loaded = CertificateHelper.CreateCertificateFromPem(cert.ExportCertificatePem(), keyPem, "haslo-klucza");

        // Comparing the full D bytes proves the loaded key keeps the leading zero.
        Assert.Equal(key.ExportParameters(true).D, loaded.GetECDsaPrivateKey()!.ExportParameters(true).D);
    }

    [Fact]
    public async Task SignedXml_WithoutSignatureOrWithAnotherChallenge_IsRefused()
    {
        using var host = new KsefTestHost();
        var orchestrator = host.Get<IKsefAuthorizationOrchestrator>();
        // The generated request carries the host NIP and a challenge issued by the server.
        var xml = await orchestrator.GenerateAuthenticationXmlAsync(
            KsefTestHost.Nip, AuthenticationTokenContextIdentifierType.Nip, AuthenticationTokenSubjectIdentifierTypeEnum.CertificateSubject);
        Assert.Contains($"<Nip>{KsefTestHost.Nip}</Nip>", xml);

        // The unsigned document is refused with this exact message.
        var unsigned = await orchestrator.AuthenticateWithSignedXmlAsync(xml);

        // The external tool signs a document whose challenge was never issued.
        var forged = Regex.Replace(xml, "<Challenge>[^<]+</Challenge>", "<Challenge>20260101-CR-0000000000-0000000000-00</Challenge>");
        // An RSA certificate whose serial number carries the host NIP, so the signature is valid
        // and only the replaced challenge is wrong.
        using var certificate = SelfSignedCertificateForSignatureBuilder.Create()
            .WithGivenName("A").WithSurname("R").WithSerialNumber($"TINPL-{KsefTestHost.Nip}").WithCommonName("A R")
            .AndEncryptionType(EncryptionMethodEnum.Rsa).Build();
        var otherChallenge = await orchestrator.AuthenticateWithSignedXmlAsync(SignatureService.Sign(forged, certificate));

        Assert.False(unsigned.Success);
        Assert.Equal("XML nie zawiera podpisu XAdES", unsigned.ErrorMessage);
        Assert.False(otherChallenge.Success);
        Assert.Contains("Nieprawidłowe wyzwanie autoryzacyjne", otherChallenge.ErrorMessage);
        // Neither refused attempt stores a profile.
        Assert.Null(await host.Get<IKsefAuthenticationService>().GetActiveProfileAsync());
    }

    [Fact]
    public async Task ExpiredAccessToken_IsRefreshedWithRefreshToken()
    {
        using var host = new KsefTestHost();
        var signIn = await host.SignInWithTokenAsync();
        // Moves the stored access-token expiry one minute into the past, directly in the database.
        using (var db = host.Db())
        {
            var stored = db.KsefSessionTokens.Single();
            stored.AccessTokenExpiresAt = DateTime.Now.AddMinutes(-1);
            db.SaveChanges();
        }

        // Finding the token expired, the orchestrator refreshes it. It gets a new access token,
        // keeps the same refresh token, sets an expiry more than 10 minutes ahead and records
        // LastRefreshedAt.
        var token = await host.Get<IKsefAuthorizationOrchestrator>().GetValidAccessTokenAsync();

        Assert.False(string.IsNullOrEmpty(token));
        Assert.NotEqual(signIn.AccessToken, token);
        using var check = host.Db();
        var session = check.KsefSessionTokens.Single();
        Assert.Equal(token, session.AccessToken);
        Assert.Equal(signIn.RefreshToken, session.RefreshToken);
        Assert.True(session.AccessTokenExpiresAt > DateTime.Now.AddMinutes(10));
        Assert.NotNull(session.LastRefreshedAt);
    }
}
