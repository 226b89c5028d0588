using System.Threading.Tasks;

namespace ElraRix.WorkerLib.Scanners;

/// <summary>
/// Interface for loading plugins from file system
/// </summary>
public interface IPluginLoader
{
    /// <summary>
    /// Loads a plugin from assembly file
    /// </summary>
    /// <param name="assemblyPath">Path to plugin assembly (.dll)</param>
    /// <param name="className">Fully qualified class name to load</param>
    /// <returns>Loaded plugin instance</returns>
    Task<IInvoiceScannerPlugin> LoadPluginAsync(string assemblyPath, string className);
    
    /// <summary>
    /// Unloads a plugin by name
    /// </summary>
    /// <param name="pluginName">Plugin name</param>
    void UnloadPlugin(string pluginName);
    
    /// <summary>
    /// Unloads all plugins
    /// </summary>
    void UnloadAll();
}
