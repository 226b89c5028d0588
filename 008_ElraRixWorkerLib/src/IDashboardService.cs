using ElraRix.WorkerLib.Services;

namespace ElraRix.WorkerLib;

/// <summary>
/// Serwis do pobierania statystyk dashboardu
/// </summary>
public interface IDashboardService
{
    /// <summary>
    /// Pobiera wszystkie statystyki dashboardu
    /// </summary>
    Task<DashboardStatistics> GetStatisticsAsync();

    /// <summary>
    /// Pobiera statystyki faktur sprzedażowych
    /// </summary>
    Task<InvoiceStatistics> GetInvoiceStatisticsAsync();

    /// <summary>
    /// Pobiera statystyki błędów
    /// </summary>
    Task<ErrorStatistics> GetErrorStatisticsAsync();

    /// <summary>
    /// Pobiera statystyki email
    /// </summary>
    Task<EmailStatistics> GetEmailStatisticsAsync();
}
