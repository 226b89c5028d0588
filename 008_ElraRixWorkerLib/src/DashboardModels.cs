namespace ElraRix.WorkerLib;

/// <summary>
/// Statystyki dla pulpitu
/// </summary>
public class DashboardStatistics
{
    /// <summary>
    /// Statystyki faktur
    /// </summary>
    public InvoiceStatistics Invoices { get; set; } = new();
    
    /// <summary>
    /// Statystyki błędów
    /// </summary>
    public ErrorStatistics Errors { get; set; } = new();
    
    /// <summary>
    /// Statystyki wysyłki emaili
    /// </summary>
    public EmailStatistics Emails { get; set; } = new();
    
    /// <summary>
    /// Data wygenerowania statystyk
    /// </summary>
    public DateTime GeneratedAt { get; set; } = DateTime.Now;
}

/// <summary>
/// Statystyki faktur
/// </summary>
public class InvoiceStatistics
{
    /// <summary>
    /// Dzisiaj - łącznie
    /// </summary>
    public int TodayTotal { get; set; }
    
    /// <summary>
    /// Dzisiaj - wysłane (Status = Sent)
    /// </summary>
    public int TodaySent { get; set; }
    
    /// <summary>
    /// Dzisiaj - przyjęte przez KSeF
    /// </summary>
    public int TodayAccepted { get; set; }
    
    /// <summary>
    /// Dzisiaj - błędy
    /// </summary>
    public int TodayErrors { get; set; }
    
    /// <summary>
    /// Wczoraj - łącznie
    /// </summary>
    public int YesterdayTotal { get; set; }
    
    /// <summary>
    /// Wczoraj - wysłane
    /// </summary>
    public int YesterdaySent { get; set; }
    
    /// <summary>
    /// Wczoraj - przyjęte przez KSeF
    /// </summary>
    public int YesterdayAccepted { get; set; }
    
    /// <summary>
    /// Wczoraj - błędy
    /// </summary>
    public int YesterdayErrors { get; set; }
    
    /// <summary>
    /// Ostatnie 7 dni - łącznie
    /// </summary>
    public int Last7DaysTotal { get; set; }
    
    /// <summary>
    /// Ostatnie 7 dni - wysłane
    /// </summary>
    public int Last7DaysSent { get; set; }
    
    /// <summary>
    /// Ostatnie 7 dni - przyjęte przez KSeF
    /// </summary>
    public int Last7DaysAccepted { get; set; }
    
    /// <summary>
    /// Ostatnie 7 dni - błędy
    /// </summary>
    public int Last7DaysErrors { get; set; }
    
    /// <summary>
    /// Ostatnie 30 dni - łącznie
    /// </summary>
    public int Last30DaysTotal { get; set; }
    
    /// <summary>
    /// Ostatnie 30 dni - wysłane
    /// </summary>
    public int Last30DaysSent { get; set; }
    
    /// <summary>
    /// Ostatnie 30 dni - przyjęte przez KSeF
    /// </summary>
    public int Last30DaysAccepted { get; set; }
    
    /// <summary>
    /// Ostatnie 30 dni - błędy
    /// </summary>
    public int Last30DaysErrors { get; set; }
    
    /// <summary>
    /// Faktury oczekujące na wysyłkę (Pending)
    /// </summary>
    public int PendingCount { get; set; }
    
    /// <summary>
    /// Faktury w trakcie wysyłki (Sending)
    /// </summary>
    public int SendingCount { get; set; }
}

/// <summary>
/// Statystyki błędów
/// </summary>
public class ErrorStatistics
{
    /// <summary>
    /// Dzisiaj - liczba błędów
    /// </summary>
    public int TodayCount { get; set; }
    
    /// <summary>
    /// Dzisiaj - nieodczytane błędy
    /// </summary>
    public int TodayUnacknowledged { get; set; }
    
    /// <summary>
    /// Wczoraj - liczba błędów
    /// </summary>
    public int YesterdayCount { get; set; }
    
    /// <summary>
    /// Wczoraj - nieodczytane błędy
    /// </summary>
    public int YesterdayUnacknowledged { get; set; }
    
    /// <summary>
    /// Ostatnie 7 dni - liczba błędów
    /// </summary>
    public int Last7DaysCount { get; set; }
    
    /// <summary>
    /// Ostatnie 7 dni - nieodczytane błędy
    /// </summary>
    public int Last7DaysUnacknowledged { get; set; }
    
    /// <summary>
    /// Ostatnie 30 dni - liczba błędów
    /// </summary>
    public int Last30DaysCount { get; set; }
    
    /// <summary>
    /// Ostatnie 30 dni - nieodczytane błędy
    /// </summary>
    public int Last30DaysUnacknowledged { get; set; }
    
    /// <summary>
    /// Łącznie nieodczytanych błędów
    /// </summary>
    public int TotalUnacknowledged { get; set; }
}

/// <summary>
/// Statystyki wysyłki emaili
/// </summary>
public class EmailStatistics
{
    /// <summary>
    /// Emaile oczekujące na wysyłkę
    /// </summary>
    public int PendingCount { get; set; }
    
    /// <summary>
    /// Emaile w trakcie wysyłki
    /// </summary>
    public int SendingCount { get; set; }
    
    /// <summary>
    /// Emaile z błędem (do ponownej próby)
    /// </summary>
    public int FailedCount { get; set; }
    
    /// <summary>
    /// Dzisiaj - wysłane
    /// </summary>
    public int TodaySent { get; set; }
    
    /// <summary>
    /// Dzisiaj - z błędem
    /// </summary>
    public int TodayFailed { get; set; }
    
    /// <summary>
    /// Ostatnie 7 dni - wysłane
    /// </summary>
    public int Last7DaysSent { get; set; }
    
    /// <summary>
    /// Ostatnie 7 dni - z błędem
    /// </summary>
    public int Last7DaysFailed { get; set; }
}
