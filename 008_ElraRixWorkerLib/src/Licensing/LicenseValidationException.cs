namespace ElraRix.WorkerLib.Licensing;

/// <summary>
/// Wyjątek zgłaszany, gdy licencja nie pozwala na przetworzenie faktury
/// </summary>
public class LicenseValidationException : Exception
{
    /// <summary>
    /// Powód odrzucenia licencji
    /// </summary>
    public LicenseValidationError ErrorCode { get; }

    /// <summary>
    /// Tworzy wyjątek z komunikatem i powodem odrzucenia
    /// </summary>
    public LicenseValidationException(string message, LicenseValidationError errorCode)
        : base(message)
    {
        ErrorCode = errorCode;
    }
}
