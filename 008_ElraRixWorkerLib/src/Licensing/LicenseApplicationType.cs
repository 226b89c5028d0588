namespace ElraRix.WorkerLib.Licensing;

/// <summary>
/// Specifies which application type a license is valid for.
/// </summary>
public enum LicenseApplicationType
{
    /// <summary>
    /// License is valid for both desktop and server applications.
    /// </summary>
    Both = 0,

    /// <summary>
    /// License is valid only for desktop application.
    /// </summary>
    Desktop = 1,

    /// <summary>
    /// License is valid only for server application.
    /// </summary>
    Server = 2
}
