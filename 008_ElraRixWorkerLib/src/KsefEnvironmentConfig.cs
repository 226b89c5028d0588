namespace ElraRix.WorkerLib;

/// <summary>
/// Konfiguracja środowiska KSeF
/// Test = 30 dni demo
/// </summary>
public static class KsefEnvironmentConfig
{
    /// <summary>
    /// Aktualne środowisko
    /// </summary>
    public static KsefEnvironmentType EnvironmentType => KsefEnvironmentType.Test;

    /// <summary>
    /// Nazwa środowiska
    /// </summary>
    public static string EnvironmentName => "Test";

    /// <summary>
    /// Krótka nazwa środowiska (do tytułów, badge'y)
    /// </summary>
    public static string EnvironmentShortName => "TEST";

    /// <summary>
    /// URL API KSeF
    /// </summary>
    public static string ApiUrl => "https://api-test.ksef.mf.gov.pl";

    /// <summary>
    /// Nazwa pliku bazy danych
    /// </summary>
    public static string DatabaseFileName => "ksef_test.fdb";

    /// <summary>
    /// Folder AppData
    /// </summary>
    public static string AppDataFolderName => "ElraRix-Test";

    /// <summary>
    /// Folder faktur
    /// </summary>
    public static string InvoicesFolderName => "CyleLixInvoices-Test";

    /// <summary>
    /// Folder logów
    /// </summary>
    public static string LogsFolderName => "Logs-Test";

    /// <summary>
    /// Kolor badge'a w UI (Bootstrap class)
    /// </summary>
    public static string BadgeColor => "info"; // niebieski

    /// <summary>
    /// Kolor CSS badge'a
    /// </summary>
    public static string CssColor => "#0dcaf0";

    /// <summary>
    /// Czy to środowisko produkcyjne
    /// </summary>
    public static bool IsProduction => false;

    /// <summary>
    /// Czy to środowisko testowe
    /// </summary>
    public static bool IsTest => true;

    /// <summary>
    /// Czy to środowisko demo
    /// </summary>
    public static bool IsDemo => false;

    /// <summary>
    /// Czy obowiązuje limit ważności
    /// </summary>
    public static bool HasExpirationLimit => true;

    /// <summary>
    /// Liczba dni od generacji do wygaśnięcia
    /// </summary>
    public static int ExpirationDays => 30;

    /// <summary>
    /// Pełna ścieżka do folderu AppData
    /// </summary>
    public static string GetAppDataPath()
    {
        // ApplicationData is the per-user roaming folder, so each Windows user gets a separate
        // database and logs.
        return Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            AppDataFolderName);
    }

    /// <summary>
    /// Pełna ścieżka do bazy danych
    /// </summary>
    public static string GetDatabasePath()
    {
        // The database lives inside the AppData folder, so EnsureDirectoriesExist must run before
        // the first connection.
        return Path.Combine(GetAppDataPath(), DatabaseFileName);
    }

    /// <summary>
    /// Pełna ścieżka do folderu faktur
    /// </summary>
    public static string GetInvoicesPath()
    {
        // Invoices go under the user's Documents, separate from AppData, so they are visible to
        // the user.
        return Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            InvoicesFolderName);
    }

    /// <summary>
    /// Pełna ścieżka do folderu logów
    /// </summary>
    public static string GetLogsPath()
    {
        // Logs are nested under AppData, e.g. ...\ElraRix-Test\Logs-Test.
        return Path.Combine(GetAppDataPath(), LogsFolderName);
    }

    /// <summary>
    /// Connection string do bazy danych
    /// </summary>
    public static string GetConnectionString()
    {
        var dbPath = GetDatabasePath();
        // The connection targets a Firebird server on localhost port 3050 and loads fbclient.dll,
        // so that library must be reachable at runtime.
        return $"User=SYSDBA;Password=masterkey;Database={dbPath};DataSource=localhost;Port=3050;Dialect=3;Charset=UTF8;ServerType=1;ClientLibrary=fbclient.dll";
    }

    /// <summary>
    /// Tworzy wszystkie potrzebne foldery
    /// </summary>
    public static void EnsureDirectoriesExist()
    {
        // The AppData folder is listed before Logs, though CreateDirectory would also create
        // parent folders.
        var directories = new[]
        {
            GetAppDataPath(),
            GetInvoicesPath(),
            GetLogsPath()
        };

        foreach (var dir in directories)
        {
            // The check is redundant with CreateDirectory, which does nothing for an existing
            // folder, but it avoids a call per start.
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
    }

    /// <summary>
    /// Informacje o środowisku
    /// </summary>
    public static string GetEnvironmentInfo()
    {
        // Uses CRLF line breaks explicitly, so output is identical across platforms.
        return $"KSeF Environment: {EnvironmentName} ({EnvironmentShortName})\r\n" +
               $"API URL: {ApiUrl}\r\n" +
               $"Database: {GetDatabasePath()}\r\n" +
               $"App Data: {GetAppDataPath()}\r\n" +
               $"Invoices: {GetInvoicesPath()}\r\n" +
               $"Logs: {GetLogsPath()}";
    }
}
