// Stand-in for the KSeF.Client library (KSeF.Client.Api.Builders.Auth.AuthTokenRequestBuilder).
using KSeF.Client.Core.Models.Authorization;

namespace KSeF.Client.Api.Builders.Auth;

/// <summary>Buduje żądanie AuthTokenRequest.</summary>
public class AuthTokenRequestBuilder
{
    private readonly AuthenticationTokenRequest _request = new();

    private AuthTokenRequestBuilder() { }

    /// <summary>Nowy builder.</summary>
    public static AuthTokenRequestBuilder Create() => new();

    /// <summary>Wyzwanie otrzymane z KSeF.</summary>
    public AuthTokenRequestBuilder WithChallenge(string challenge)
    {
        _request.Challenge = challenge;
        return this;
    }

    /// <summary>Kontekst logowania.</summary>
    public AuthTokenRequestBuilder WithContext(AuthenticationTokenContextIdentifierType type, string value)
    {
        _request.ContextType = type;
        _request.ContextValue = value;
        return this;
    }

    /// <summary>Sposób identyfikacji podmiotu.</summary>
    public AuthTokenRequestBuilder WithIdentifierType(AuthenticationTokenSubjectIdentifierTypeEnum type)
    {
        _request.SubjectIdentifierType = type;
        return this;
    }

    /// <summary>Gotowe żądanie.</summary>
    public AuthenticationTokenRequest Build() => _request;
}
