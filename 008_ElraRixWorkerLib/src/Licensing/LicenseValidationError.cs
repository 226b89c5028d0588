namespace ElraRix.WorkerLib.Licensing;

/// <summary>
/// Reason why license validation failed.
/// </summary>
public enum LicenseValidationError
{
    /// <summary>
    /// None means validation passed; the other values name the reason for failure.
    /// </summary>
    None = 0,
    NoLicense = 1,
    Expired = 2,
    NipNotAllowed = 3,
    InvalidFile = 4,
    ReadError = 5,
    WrongApplicationType = 6,
    LicensingNotRequired = 7,
    NoLicenseFile = 8
}
