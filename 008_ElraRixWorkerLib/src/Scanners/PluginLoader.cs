using System.Reflection;
using System.Runtime.Loader;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ElraRix.WorkerLib.Scanners
{
    /// <summary>
    /// Ładuje pluginy skanerów: wbudowane z załadowanego już assembly ElraRix.WorkerLib,
    /// zewnętrzne z pliku DLL w osobnym, zwalnialnym AssemblyLoadContext.
    /// </summary>
    public class PluginLoader : IPluginLoader
    {
        /// <summary>
        /// Nazwa pliku assembly, którą wiersze wbudowanych pluginów mają w ASSEMBLY_PATH.
        /// </summary>
        public static readonly string BuiltInAssemblyFileName = typeof(PluginLoader).Assembly.GetName().Name + ".dll";

        private readonly IServiceProvider _serviceProvider;
        private readonly ILogger<PluginLoader> _logger;
        private readonly Dictionary<string, PluginLoadContext> _contexts = new();
        private readonly object _lock = new object();

        /// <summary>
        /// Tworzy loader, który tworzy instancje pluginów z kontenera DI aplikacji.
        /// </summary>
        public PluginLoader(IServiceProvider serviceProvider, ILogger<PluginLoader> logger)
        {
            _serviceProvider = serviceProvider;
            _logger = logger;
        }

        /// <summary>
        /// Tworzy instancję klasy pluginu. Ścieżka kończąca się nazwą pliku ElraRix.WorkerLib.dll
        /// oznacza plugin wbudowany; każda inna wskazuje zewnętrzny plik DLL.
        /// </summary>
        public Task<IInvoiceScannerPlugin> LoadPluginAsync(string assemblyPath, string className)
        {
            if (string.Equals(Path.GetFileName(assemblyPath), BuiltInAssemblyFileName, StringComparison.OrdinalIgnoreCase))
            {
                var builtInType = typeof(PluginLoader).Assembly.GetType(className)
                    ?? throw new InvalidOperationException($"Nie znaleziono klasy pluginu wbudowanego: {className}");
                var builtIn = CreateInstance(builtInType);
                _logger.LogInformation("Utworzono plugin wbudowany {ClassName}", className);
                return Task.FromResult(builtIn);
            }

            var fullPath = Path.GetFullPath(assemblyPath, AppContext.BaseDirectory);
            if (!File.Exists(fullPath))
            {
                throw new FileNotFoundException($"Nie znaleziono pliku pluginu: {fullPath}", fullPath);
            }

            var context = new PluginLoadContext(fullPath);
            try
            {
                var assembly = context.LoadFromAssemblyPath(fullPath);
                var type = assembly.GetType(className)
                    ?? throw new InvalidOperationException($"Nie znaleziono klasy {className} w pliku {fullPath}");
                var plugin = CreateInstance(type);

                lock (_lock)
                {
                    // A plugin loaded again under the same name replaces the previous context.
                    if (_contexts.Remove(plugin.Name, out var previous))
                    {
                        previous.Unload();
                    }
                    _contexts[plugin.Name] = context;
                }

                _logger.LogInformation("Załadowano plugin {PluginName} z pliku {Path}", plugin.Name, fullPath);
                return Task.FromResult(plugin);
            }
            catch
            {
                context.Unload();
                throw;
            }
        }

        /// <summary>
        /// Zwalnia kontekst zewnętrznego pluginu o podanej nazwie (IInvoiceScannerPlugin.Name).
        /// Pluginy wbudowane nie mają własnego kontekstu.
        /// </summary>
        public void UnloadPlugin(string pluginName)
        {
            PluginLoadContext? context;
            lock (_lock)
            {
                if (!_contexts.Remove(pluginName, out context))
                {
                    return;
                }
            }

            context.Unload();
            _logger.LogInformation("Wyładowano plugin {PluginName}", pluginName);
        }

        /// <summary>
        /// Zwalnia konteksty wszystkich zewnętrznych pluginów.
        /// </summary>
        public void UnloadAll()
        {
            PluginLoadContext[] contexts;
            lock (_lock)
            {
                contexts = _contexts.Values.ToArray();
                _contexts.Clear();
            }

            foreach (var context in contexts)
            {
                context.Unload();
            }
        }

        private IInvoiceScannerPlugin CreateInstance(Type type)
        {
            if (!typeof(IInvoiceScannerPlugin).IsAssignableFrom(type))
            {
                throw new InvalidOperationException($"Klasa {type.FullName} nie implementuje {nameof(IInvoiceScannerPlugin)}");
            }

            return (IInvoiceScannerPlugin)ActivatorUtilities.CreateInstance(_serviceProvider, type);
        }

        /// <summary>
        /// Zwalnialny kontekst pluginu. Assembly ElraRix.* i Microsoft.Extensions.* pochodzą z
        /// aplikacji, więc IInvoiceScannerPlugin i usługi DI są tymi samymi typami co w aplikacji.
        /// </summary>
        private sealed class PluginLoadContext : AssemblyLoadContext
        {
            private readonly AssemblyDependencyResolver _resolver;

            public PluginLoadContext(string pluginPath)
                : base(Path.GetFileNameWithoutExtension(pluginPath), isCollectible: true)
            {
                _resolver = new AssemblyDependencyResolver(pluginPath);
            }

            protected override Assembly? Load(AssemblyName assemblyName)
            {
                var name = assemblyName.Name ?? string.Empty;
                if (name.StartsWith("ElraRix.", StringComparison.Ordinal) ||
                    name.StartsWith("Microsoft.Extensions.", StringComparison.Ordinal))
                {
                    return null;
                }

                var path = _resolver.ResolveAssemblyToPath(assemblyName);
                return path != null ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
