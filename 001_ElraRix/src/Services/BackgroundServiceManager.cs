using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ElraRix.Services
{
    /// <summary>
    /// Starts and stops the background workers by hand, since MAUI never runs hosted services: the invoice
    /// scanner, the invoice sender and the e-mail sender, each a singleton.
    /// </summary>
    public class BackgroundServiceManager
    {
        // How long stopping waits for the workers to finish their current work.
        private static readonly global::System.TimeSpan StopTimeout = global::System.TimeSpan.FromSeconds(30);

        private readonly global::System.IServiceProvider _serviceProvider;
        private readonly global::ElraRix.BackgroundServiceCancellationTokenSource _cancellationTokenSource;
        private readonly ILogger<BackgroundServiceManager> _logger;
        private readonly global::System.Collections.Generic.List<BackgroundService> _running = new();

        /// <summary>
        /// Creates the manager over the application's services.
        /// </summary>
        public BackgroundServiceManager(
            global::System.IServiceProvider serviceProvider,
            global::ElraRix.BackgroundServiceCancellationTokenSource cancellationTokenSource,
            ILogger<BackgroundServiceManager> logger)
        {
            _serviceProvider = serviceProvider;
            _cancellationTokenSource = cancellationTokenSource;
            _logger = logger;
        }

        /// <summary>
        /// Puts a new cancellation source into <see cref="global::ElraRix.BackgroundServiceCancellationTokenSource"/>
        /// and starts every registered worker with its token.
        /// </summary>
        public async global::System.Threading.Tasks.Task StartAllServicesAsync()
        {
            var source = new global::System.Threading.CancellationTokenSource();
            _cancellationTokenSource.CancellationTokenSource = source;

            var workers = new BackgroundService?[]
            {
                _serviceProvider.GetService<global::ElraRix.WorkerLib.InvoiceScannerBackgroundService>(),
                _serviceProvider.GetService<global::ElraRix.Sender.BackgroundServices.InvoiceSenderBackgroundService>(),
                _serviceProvider.GetService<global::ElraRix.WorkerLib.Email.BackgroundServices.EmailSenderBackgroundService>(),
            };

            foreach (var worker in workers)
            {
                if (worker is null)
                {
                    continue;
                }
                await worker.StartAsync(source.Token).ConfigureAwait(false);
                lock (_running)
                {
                    _running.Add(worker);
                }
                _logger.LogInformation("Background service {Service} started", worker.GetType().Name);
            }
        }

        /// <summary>
        /// Cancels the workers' token and stops the running workers within a time limit; their errors are
        /// logged, not thrown.
        /// </summary>
        public async global::System.Threading.Tasks.Task StopAllServicesAsync()
        {
            BackgroundService[] workers;
            lock (_running)
            {
                workers = _running.ToArray();
                _running.Clear();
            }

            try
            {
                _cancellationTokenSource.CancellationTokenSource?.Cancel();
            }
            catch (global::System.ObjectDisposedException)
            {
            }

            using var timeout = new global::System.Threading.CancellationTokenSource(StopTimeout);
            foreach (var worker in workers)
            {
                try
                {
                    await worker.StopAsync(timeout.Token).ConfigureAwait(false);
                    _logger.LogInformation("Background service {Service} stopped", worker.GetType().Name);
                }
                catch (global::System.Exception ex)
                {
                    _logger.LogWarning(ex, "Background service {Service} did not stop cleanly", worker.GetType().Name);
                }
            }
        }
    }
}
