/*
 * Decides whether the application has passed a time limit counted from its build date, and reports
 * that limit as a Polish status message. BuildDate comes from the assembly informational version,
 * with the file write time and then the current time as fallbacks. ExpirationDate adds
 * KsefEnvironmentConfig.ExpirationDays to it. BuildDate and IsExpired are computed on first read
 * and cached until Reset, while DaysRemaining and IsExpiringSoon are recomputed from DateTime.Now
 * on every access.
 */
using System.Globalization;
using System.Reflection;

namespace ElraRix.WorkerLib;

public static class AppExpirationService
{
    /// <summary>
    /// Lazy caches, where null means the value has not been computed yet.
    /// </summary>
    private static DateTime? _buildDate;
    private static bool? _isExpired;
    
    public static DateTime BuildDate
    {
        get
        {
            if (_buildDate == null)
            {
                _buildDate = GetBuildDate();
            }
            return _buildDate.Value;
        }
    }

    public static DateTime ExpirationDate => BuildDate.AddDays(KsefEnvironmentConfig.ExpirationDays);
    
    public static bool IsExpired
    {
        get
        {
            if (_isExpired == null)
            {
                _isExpired = CheckExpiration();
            }
            return _isExpired.Value;
        }
    }

    /// <summary>
    /// TimeSpan.Days truncates toward zero, so 6 days 23 hours gives 6, and the result turns
    /// negative after expiry.
    /// </summary>
    public static int DaysRemaining => (ExpirationDate - DateTime.Now).Days;
    /// <summary>
    /// Zero and negative-zero remainders count as expiring soon, provided the cached IsExpired is
    /// still false.
    /// </summary>
    public static bool IsExpiringSoon => !IsExpired && DaysRemaining <= 7;

    /// <summary>
    /// Resets cached values (useful for testing)
    /// </summary>
    public static void Reset()
    {
        _buildDate = null;
        _isExpired = null;
    }

    private static bool CheckExpiration()
    {
        // With no limit configured, the app is never expired, whatever the dates are.
        if (!KsefEnvironmentConfig.HasExpirationLimit)
        {
            return false;
        }

        return DateTime.Now > ExpirationDate;
    }

    private static DateTime GetBuildDate()
    {
        var assembly = typeof(AppExpirationService).Assembly;
        var attribute = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
        
        if (attribute != null)
        {
            var version = attribute.InformationalVersion;
            // Build date is embedded as "+build{yyyyMMddHHmmss}"
            var buildIndex = version.IndexOf("build", StringComparison.OrdinalIgnoreCase);
            if (buildIndex >= 0)
            {
                // The offset of 5 skips the word "build", so "1.0+build20250101120000" leaves
                // "20250101120000".
                var buildPart = version.Substring(buildIndex + 5);
                // Only the first 14 characters are parsed, so trailing text is ignored, and the
                // stamp is read as UTC and then converted to local time.
                if (buildPart.Length >= 14 && 
                    DateTime.TryParseExact(buildPart.Substring(0, 14), "yyyyMMddHHmmss", 
                        CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var buildDate))
                {
                    return buildDate.ToLocalTime();
                }
            }
            
            // Fallback: try to find any timestamp pattern in version string
            // Format could be "1.0.0+20260128133429"
            var plusIndex = version.IndexOf('+');
            // Requires '+' that is neither the first nor the last character, and the next
            // character must be a digit.
            if (plusIndex > 0 && plusIndex < version.Length - 1)
            {
                var datePart = version.Substring(plusIndex + 1);
                if (datePart.Length >= 14 && char.IsDigit(datePart[0]))
                {
                    if (DateTime.TryParseExact(datePart.Substring(0, 14), "yyyyMMddHHmmss", 
                        CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var buildDate))
                    {
                        return buildDate.ToLocalTime();
                    }
                }
            }
        }
        
        // Fallback: use assembly file timestamp
        var assemblyPath = assembly.Location;
        if (!string.IsNullOrEmpty(assemblyPath) && File.Exists(assemblyPath))
        {
            return File.GetLastWriteTime(assemblyPath);
        }
        
        // As a last resort, the limit is counted from the moment BuildDate is first read.
        return DateTime.Now;
    }

    /// <summary>
    /// Gets detailed expiration info for display
    /// </summary>
    public static string GetExpirationInfo()
    {
        if (!KsefEnvironmentConfig.HasExpirationLimit)
        {
            return "Wersja produkcyjna - bez ograniczeń czasowych";
        }
        
        // Expiry is checked before expiring-soon, and negating DaysRemaining turns elapsed days
        // into a positive count.
        if (IsExpired)
        {
            return $"Aplikacja wygasła {-DaysRemaining} dni temu (data wygaśnięcia: {ExpirationDate:yyyy-MM-dd})";
        }
        
        if (IsExpiringSoon)
        {
            return $"Uwaga! Aplikacja wygaśnie za {DaysRemaining} dni (data wygaśnięcia: {ExpirationDate:yyyy-MM-dd})";
        }
        
        return $"Aplikacja ważna do: {ExpirationDate:yyyy-MM-dd} (pozostało {DaysRemaining} dni)";
    }

    /// <summary>
    /// Gets raw informational version for diagnostics
    /// </summary>
    public static string GetRawInformationalVersion()
    {
        var assembly = typeof(AppExpirationService).Assembly;
        var attribute = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
        return attribute?.InformationalVersion ?? "Unknown";
    }
}
