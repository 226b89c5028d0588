/*
 * Declares one async operation that takes a Faktura and yields a KsefSale, with optional
 * cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using ElraRix.Data;
using ElraRix.Utils;

namespace ElraRix.WorkerLib.Processor;

public interface IKsefInvoiceProcessor
{
    Task<KsefSale> ProcessInvoiceAsync(Faktura faktura, CancellationToken cancellationToken = default);
}
