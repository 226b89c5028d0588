// Stand-in for the MauiDispatcher of Microsoft.AspNetCore.Components.WebView.Maui: the components'
// Dispatcher over MAUI's dispatcher, so components run on the application's UI thread.
using MauiIDispatcher = Microsoft.Maui.Dispatching.IDispatcher;

namespace Microsoft.AspNetCore.Components.WebView.Maui;

/// <summary>
/// Runs component work on the MAUI dispatcher: inline when already on its thread, queued otherwise.
/// </summary>
internal sealed class MauiDispatcher : Dispatcher
{
    private readonly MauiIDispatcher _dispatcher;

    public MauiDispatcher(MauiIDispatcher dispatcher) => _dispatcher = dispatcher;

    public override bool CheckAccess() => !_dispatcher.IsDispatchRequired;

    public override Task InvokeAsync(Action workItem) => InvokeAsync(() => { workItem(); return true; });

    public override Task InvokeAsync(Func<Task> workItem) => InvokeAsync(async () => { await workItem(); return true; });

    public override Task<TResult> InvokeAsync<TResult>(Func<TResult> workItem) => InvokeAsync(() => Task.FromResult(workItem()));

    public override Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> workItem)
    {
        if (CheckAccess())
        {
            try
            {
                return workItem();
            }
            catch (Exception ex)
            {
                return Task.FromException<TResult>(ex);
            }
        }

        var completion = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
        var queued = _dispatcher.Dispatch(async () =>
        {
            try
            {
                completion.SetResult(await workItem());
            }
            catch (Exception ex)
            {
                completion.SetException(ex);
            }
        });
        if (!queued)
        {
            completion.SetException(new InvalidOperationException("The dispatcher no longer runs work."));
        }
        return completion.Task;
    }
}
