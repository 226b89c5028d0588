using ElraRix.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace ElraRix.WorkerLib;

/// <summary>
/// Implementation of IInvoiceErrorLogger that saves errors to database
/// </summary>
public class InvoiceErrorLogger : IInvoiceErrorLogger
{
    private readonly IDbContextFactory<KsefDbContext> _dbContextFactory;
    private readonly ILogger<InvoiceErrorLogger> _logger;

    /// <summary>
    /// Initializes a new instance of the InvoiceErrorLogger class
    /// </summary>
    /// <param name="dbContextFactory">Database context factory</param>
    /// <param name="logger">Logger instance</param>
    public InvoiceErrorLogger(
        IDbContextFactory<KsefDbContext> dbContextFactory,
        ILogger<InvoiceErrorLogger> logger)
    {
        _dbContextFactory = dbContextFactory;
        _logger = logger;
    }

    /// <summary>
    /// Logs a processing error to the database
    /// </summary>
    /// <param name="sourceType">Source plugin type</param>
    /// <param name="fileName">File name that caused the error</param>
    /// <param name="errorMessage">Error message</param>
    /// <param name="errorDetails">Stack trace or detailed error</param>
    /// <param name="filePath">Full path to file</param>
    /// <param name="severity">Error severity</param>
    /// <param name="cancellationToken">Cancellation token</param>
    public async Task LogErrorAsync(
        string sourceType,
        string fileName,
        string errorMessage,
        string? errorDetails = null,
        string? filePath = null,
        string severity = "Error",
        CancellationToken cancellationToken = default)
    {
        // Every failure, including cancellation and a missing database, is caught and only written
        // to the application log, so callers never see an exception from here.
        try
        {
            // A fresh context per call keeps this usable from singletons and parallel scanners
            // without sharing a tracked context.
            await using var context = await _dbContextFactory.CreateDbContextAsync(cancellationToken);

            // ErrorTime uses local time, not UTC, and each record starts unacknowledged.
            var errorRecord = new KsefInvoiceProcessingError
            {
                SourceType = sourceType,
                FileName = fileName,
                FilePath = filePath,
                ErrorMessage = errorMessage,
                ErrorDetails = errorDetails,
                ErrorTime = DateTime.Now,
                Severity = severity,
                IsAcknowledged = false
            };

            context.KsefInvoiceProcessingErrors.Add(errorRecord);
            await context.SaveChangesAsync(cancellationToken);

            _logger.LogInformation(
                "Logged processing error to database. Source: {SourceType}, File: {FileName}",
                sourceType, fileName);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex,
                "Failed to log processing error to database. Source: {SourceType}, File: {FileName}",
                sourceType, fileName);
        }
    }

    /// <summary>
    /// Logs an exception to the database
    /// </summary>
    /// <param name="sourceType">Source plugin type</param>
    /// <param name="fileName">File name that was being processed</param>
    /// <param name="exception">The exception that occurred</param>
    /// <param name="filePath">Full path to file</param>
    /// <param name="cancellationToken">Cancellation token</param>
    public async Task LogExceptionAsync(
        string sourceType,
        string fileName,
        Exception exception,
        string? filePath = null,
        CancellationToken cancellationToken = default)
    {
        // The message appears both here and as ErrorMessage, so the short column stays readable
        // while details hold the full text.
        var errorDetails = $"{exception.GetType().Name}: {exception.Message}\n\nStack Trace:\n{exception.StackTrace}";
        
        // Only the first inner exception is added, and without its stack trace; deeper nesting is
        // dropped.
        if (exception.InnerException != null)
        {
            errorDetails += $"\n\nInner Exception:\n{exception.InnerException.GetType().Name}: {exception.InnerException.Message}";
        }

        // Severity is always "Error" for exceptions.
        await LogErrorAsync(
            sourceType,
            fileName,
            exception.Message,
            errorDetails,
            filePath,
            "Error",
            cancellationToken);
    }
}
