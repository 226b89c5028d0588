// Stand-in for the native web view (WebView2) that MAUI's BlazorWebViewHandler drives: the host page, the
// static files and the web view's message channel are served on a loopback address, and a browser on this
// machine is the view. The Blazor side is the served Microsoft.AspNetCore.Components.WebView.
using System.Net.WebSockets;
using System.Text;
using System.Threading.Channels;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using MauiIDispatcher = Microsoft.Maui.Dispatching.IDispatcher;

namespace Microsoft.AspNetCore.Components.WebView.Maui;

/// <summary>
/// The platform view of a <see cref="BlazorWebView"/> on this host: a loopback web server whose pages talk
/// to a <see cref="WebViewManager"/> over a WebSocket.
/// </summary>
public sealed class LoopbackWebView
{
    /// <summary>
    /// Environment variable with the address to serve on.
    /// </summary>
    public const string AddressVariable = "ELRARIX_UI_URL";

    /// <summary>
    /// Address used when the variable is not set.
    /// </summary>
    public const string DefaultAddress = "http://127.0.0.1:5380/";

    private const string SocketPath = "/_webview";

    // Gives blazor.webview.js the window.external channel it expects from a native web view, carried over
    // a WebSocket to this server (messages sent before the socket opens are kept until it does), and starts
    // Blazor when the document is loaded, as the native web view does (the host page has autostart="false").
    private const string ChannelScript = """
<script>
(function () {
    var pending = [], receivers = [];
    var socket = new WebSocket((location.protocol === 'https:' ? 'wss://' : 'ws://') + location.host + '/_webview');
    socket.onopen = function () { pending.forEach(function (m) { socket.send(m); }); pending = []; };
    socket.onmessage = function (e) {
        if (e.data.indexOf('__navigate:') === 0) { location.href = e.data.substring(11); return; }
        receivers.forEach(function (r) { r(e.data); });
    };
    window.external = {
        sendMessage: function (m) { if (socket.readyState === 1) { socket.send(m); } else { pending.push(m); } },
        receiveMessage: function (r) { receivers.push(r); }
    };
    document.addEventListener('DOMContentLoaded', function () { Blazor.start(); });
})();
</script>
""";

    private readonly IServiceProvider _services;
    private readonly MauiIDispatcher _dispatcher;
    private readonly BlazorWebView _view;
    private SocketWebViewManager? _manager;
    private WebApplication? _server;

    /// <summary>
    /// Creates the view for <paramref name="view"/> over the application's services and dispatcher.
    /// </summary>
    public LoopbackWebView(IServiceProvider services, MauiIDispatcher dispatcher, BlazorWebView view)
    {
        _services = services;
        _dispatcher = dispatcher;
        _view = view;
        var address = Environment.GetEnvironmentVariable(AddressVariable);
        Address = new Uri(string.IsNullOrWhiteSpace(address) ? DefaultAddress : address.TrimEnd('/') + "/");
    }

    /// <summary>
    /// The address the view is served on.
    /// </summary>
    public Uri Address { get; }

    /// <summary>
    /// Starts the web view manager with the view's root components and the loopback server.
    /// </summary>
    public void Start()
    {
        // HostPage "wwwroot/index.html": wwwroot is the content root, index.html the host page in it.
        var hostPage = (_view.HostPage ?? "wwwroot/index.html").Replace('\\', '/');
        var contentRoot = Path.GetDirectoryName(hostPage) ?? "";
        var contentRootPath = Path.Combine(AppContext.BaseDirectory, contentRoot);
        IFileProvider files = Directory.Exists(contentRootPath) ? new PhysicalFileProvider(contentRootPath) : new NullFileProvider();

        var dispatcher = new MauiDispatcher(_dispatcher);
        _manager = new SocketWebViewManager(_services, dispatcher, Address, files, Path.GetFileName(hostPage));
        foreach (var root in _view.RootComponents)
        {
            var parameters = root.Parameters is null ? ParameterView.Empty : ParameterView.FromDictionary(root.Parameters);
            _ = dispatcher.InvokeAsync(() => _manager.AddRootComponentAsync(root.ComponentType!, root.Selector!, parameters));
        }

        var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.WebHost.UseKestrelCore();
        builder.WebHost.UseUrls(Address.GetLeftPart(UriPartial.Authority));
        _server = builder.Build();
        _server.UseWebSockets();
        _server.Run(ServeAsync);
        _server.StartAsync().GetAwaiter().GetResult();

        _services.GetService<ILoggerFactory>()?.CreateLogger<LoopbackWebView>()
            .LogInformation("Blazor web view served on {Address}", Address);
        Console.WriteLine($"✓ Interfejs użytkownika: {Address} (otwórz w przeglądarce)");
    }

    /// <summary>
    /// Stops the server and the web view manager.
    /// </summary>
    public async Task StopAsync()
    {
        if (_manager is not null)
        {
            await _manager.DisposeAsync();
            _manager.ClosePages();
        }
        if (_server is not null)
        {
            await _server.StopAsync();
            await _server.DisposeAsync();
            _server = null;
        }
        _manager = null;
    }

    private async Task ServeAsync(HttpContext context)
    {
        var manager = _manager!;
        if (context.Request.Path == SocketPath)
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }
            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            await manager.RunPageAsync(socket, context.RequestAborted);
            return;
        }

        // Paths without an extension are the app's own routes: they get the host page.
        var path = context.Request.Path.ToUriComponent();
        var allowFallback = !Path.HasExtension(context.Request.Path.Value);
        if (!manager.TryGetResponse(new Uri(Address, path.TrimStart('/')).AbsoluteUri, allowFallback,
                out var statusCode, out var content, out var headers))
        {
            context.Response.StatusCode = StatusCodes.Status404NotFound;
            return;
        }

        context.Response.StatusCode = statusCode;
        foreach (var header in headers)
        {
            context.Response.Headers[header.Key] = header.Value;
        }

        await using (content)
        {
            if (context.Response.ContentType?.StartsWith("text/html", StringComparison.OrdinalIgnoreCase) == true)
            {
                using var reader = new StreamReader(content);
                var html = await reader.ReadToEndAsync();
                var at = html.IndexOf("<script src=\"_framework/blazor.webview.js\"", StringComparison.OrdinalIgnoreCase);
                if (at >= 0)
                {
                    html = html.Insert(at, ChannelScript);
                }
                context.Response.Headers.ContentLength = null;
                await context.Response.WriteAsync(html, Encoding.UTF8);
            }
            else
            {
                await content.CopyToAsync(context.Response.Body);
            }
        }
    }

    /// <summary>
    /// The web view manager whose web view is the page attached over a WebSocket. The newest page that
    /// sends AttachPage is the one shown; messages of a page it replaced are dropped.
    /// </summary>
    private sealed class SocketWebViewManager : WebViewManager
    {
        private const string AttachPagePrefix = "__bwv:[\"AttachPage\"";

        private readonly Uri _baseUri;
        private readonly Channel<(WebSocket Page, string Message)> _outgoing =
            Channel.CreateUnbounded<(WebSocket, string)>(new UnboundedChannelOptions { SingleReader = true });
        private readonly HashSet<WebSocket> _pages = new();
        private volatile WebSocket? _page;

        public SocketWebViewManager(IServiceProvider services, Dispatcher dispatcher, Uri baseUri, IFileProvider files, string hostPage)
            : base(services, dispatcher, baseUri, files, new JSComponentConfigurationStore(), hostPage)
        {
            _baseUri = baseUri;
            _ = SendLoopAsync();
        }

        public bool TryGetResponse(string uri, bool allowFallback, out int statusCode, out Stream content, out IDictionary<string, string> headers)
            => TryGetResponseContent(uri, allowFallback, out statusCode, out _, out content, out headers);

        protected override void NavigateCore(Uri absoluteUri) => Send("__navigate:" + absoluteUri);

        // Called on the dispatcher: only queues, one sender writes to the socket.
        protected override void SendMessage(string message) => Send(message);

        private void Send(string message)
        {
            var page = _page;
            if (page is not null)
            {
                _outgoing.Writer.TryWrite((page, message));
            }
        }

        public async Task RunPageAsync(WebSocket socket, CancellationToken cancellationToken)
        {
            var buffer = new byte[16 * 1024];
            var message = new MemoryStream();
            lock (_pages)
            {
                _pages.Add(socket);
            }
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    var result = await socket.ReceiveAsync(buffer, cancellationToken);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                    {
                        continue;
                    }

                    var text = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
                    message.SetLength(0);
                    if (text.StartsWith(AttachPagePrefix, StringComparison.Ordinal))
                    {
                        _page = socket;
                    }
                    if (ReferenceEquals(_page, socket))
                    {
                        // MessageReceived hands the message to the dispatcher, in the order received.
                        MessageReceived(_baseUri, text);
                    }
                }
            }
            catch (Exception ex) when (ex is WebSocketException or OperationCanceledException)
            {
            }
            finally
            {
                if (ReferenceEquals(_page, socket))
                {
                    _page = null;
                }
                lock (_pages)
                {
                    _pages.Remove(socket);
                }
            }
        }

        public void ClosePages()
        {
            lock (_pages)
            {
                foreach (var page in _pages)
                {
                    page.Abort();
                }
            }
        }

        private async Task SendLoopAsync()
        {
            await foreach (var (page, message) in _outgoing.Reader.ReadAllAsync())
            {
                if (page.State != WebSocketState.Open || !ReferenceEquals(page, _page))
                {
                    continue;
                }
                try
                {
                    await page.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, CancellationToken.None);
                }
                catch (Exception ex) when (ex is WebSocketException or ObjectDisposedException)
                {
                }
            }
        }

        protected override async ValueTask DisposeAsyncCore()
        {
            _outgoing.Writer.TryComplete();
            await base.DisposeAsyncCore();
        }
    }
}
