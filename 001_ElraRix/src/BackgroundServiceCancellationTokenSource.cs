/*
 * Wraps one settable CancellationTokenSource so it can be shared as a singleton.
 */
using System.Threading;

namespace ElraRix
{
    public class BackgroundServiceCancellationTokenSource
    {
        public CancellationTokenSource CancellationTokenSource { get; set; } = null!;
    }
}
