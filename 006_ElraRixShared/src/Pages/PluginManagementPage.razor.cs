/*
 * Backs a Blazor page for managing invoice scanner plugins. It keeps a list of stored plugin
 * configurations from the configuration service and a snapshot of the plugins the plugin manager
 * currently has loaded. Through it the user creates, edits, tests, saves, deletes and toggles
 * configurations, and loads, reloads or unloads plugins. Editing works on a detached copy in
 * currentConfig, so changes reach the listed entry only through a save followed by a list reload.
 * Every action clears errorMessage and successMessage first and then sets one of them, and the
 * markup reads these together with the editMode, isSaving and isLoading flags.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using ElraRix.Data;
using ElraRix.WorkerLib;
using ElraRix.WorkerLib.Scanners;
using ElraRix.Shared.Components;

namespace ElraRix.Shared.Pages;

public partial class PluginManagementPage
{
    [Inject] private IPluginManager PluginManager { get; set; } = null!;
    [Inject] private IPluginConfigurationService PluginConfigService { get; set; } = null!;
    
    /// <summary>
    /// Stored configurations as last returned by the service; each reload replaces the whole list
    /// and entries are never edited in place.
    /// </summary>
    private List<KsefScannerPluginConfiguration> configurations = new();
    /// <summary>
    /// Snapshot of loaded plugin instances that changes only when LoadPluginInfoAsync runs again,
    /// so it can lag behind the manager.
    /// </summary>
    private List<IInvoiceScannerPlugin> loadedPlugins = new();
    /// <summary>
    /// Working copy bound to the form; edits here don't touch the entries in configurations.
    /// </summary>
    private KsefScannerPluginConfiguration currentConfig = new();
    /// <summary>
    /// Starts true so the first render, before the initial load finishes, is in the loading state.
    /// </summary>
    private bool isLoading = true;
    private bool editMode;
    private bool isSaving;
    private string? errorMessage;
    private string? successMessage;
    private bool useVisualEditor = true;
    /// <summary>
    /// Schema text from the plugin being edited; null means no schema was obtained, and
    /// EditConfiguration uses this to pick the editor mode.
    /// </summary>
    private string? currentPluginSchema;

    protected override async Task OnInitializedAsync()
    {
        // Configurations load before plugin info, and both report into the same errorMessage, so a
        // plugin-info failure replaces a configuration-load error.
        await LoadConfigurationsAsync();
        await LoadPluginInfoAsync();
    }

    private async Task LoadConfigurationsAsync()
    {
        try
        {
            isLoading = true;
            // Clears only errorMessage, so a success message set by a caller just before this
            // reload stays visible.
            errorMessage = null;
            configurations = await PluginConfigService.GetAllConfigurationsAsync();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas ładowania konfiguracji: {ex.Message}";
        }
        finally
        {
            isLoading = false;
        }
    }

    private async Task LoadPluginInfoAsync()
    {
        try
        {
            // Completes synchronously; ToList fixes the set of instances so later loads or unloads
            // don't change this list until the next refresh.
            loadedPlugins = PluginManager.GetLoadedPlugins().ToList();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas pobierania informacji o załadowanych pluginach: {ex.Message}";
        }
        // Keeps the async signature although nothing inside awaits real work.
        await Task.CompletedTask;
    }

    private void CreateNew()
    {
        // New entries start disabled with priority 100 and no Id set.
        currentConfig = new KsefScannerPluginConfiguration
        {
            IsEnabled = false,
            Priority = 100
        };
        currentPluginSchema = null; // Reset schema dla nowego pluginu
        useVisualEditor = true;
        editMode = true;
        errorMessage = null;
        successMessage = null;
    }

    /// <summary>
    /// Copies each field so a cancelled edit leaves the listed entry unchanged; Id is carried over
    /// so the copy stays tied to that entry.
    /// </summary>
    private async void EditConfiguration(KsefScannerPluginConfiguration config)
    {
        currentConfig = new KsefScannerPluginConfiguration
        {
            Id = config.Id,
            PluginName = config.PluginName,
            AssemblyPath = config.AssemblyPath,
            ClassName = config.ClassName,
            ConfigurationJson = config.ConfigurationJson,
            IsEnabled = config.IsEnabled,
            Priority = config.Priority
        };
        
        // Pobierz schema konfiguracji z pluginu
        await LoadPluginSchemaAsync(config);
        // Visual editor only when the plugin supplied a non-blank schema; a null, empty or
        // whitespace schema falls back to the plain JSON editor.
        useVisualEditor = !string.IsNullOrWhiteSpace(currentPluginSchema);
        editMode = true;
        errorMessage = null;
        successMessage = null;

        // The method is async void, so the framework does not wait for it; state set after the
        // await is rendered only through this call.
        StateHasChanged();
    }
    
    private async Task LoadPluginSchemaAsync(KsefScannerPluginConfiguration config)
    {
        try
        {
            // Upewnij się że plugin jest załadowany
            IInvoiceScannerPlugin? plugin = null;
            
            // Sprawdź czy plugin jest już załadowany
            foreach (var loadedPlugin in PluginManager.GetLoadedPlugins())
            {
                // Plugins are matched by runtime type full name against ClassName, and the first
                // match wins.
                if (loadedPlugin.GetType().FullName == config.ClassName)
                {
                    plugin = loadedPlugin;
                    break;
                }
            }
            
            // Jeśli nie załadowany, załaduj
            if (plugin == null)
            {
                // Runs only when no loaded instance matches; the loaded list is then scanned again
                // to find the new instance.
                await PluginManager.LoadPluginAsync(config, true);
                
                foreach (var loadedPlugin in PluginManager.GetLoadedPlugins())
                {
                    if (loadedPlugin.GetType().FullName == config.ClassName)
                    {
                        plugin = loadedPlugin;
                        break;
                    }
                }
            }
            
            if (plugin != null)
            {
                currentPluginSchema = plugin.GetConfigurationSchema();
            }
            else
            {
                // Stays null when loading produced no instance with that type name.
                currentPluginSchema = null;
            }
        }
        catch (Exception)
        {
            // Any failure while finding or loading the plugin, or asking it for its schema, ends
            // here.
            currentPluginSchema = null;
            // Nie pokazuj błędu użytkownikowi - po prostu użyj zwykłego edytora JSON
        }
        
        await Task.CompletedTask;
    }
    
    private void ToggleEditorMode()
    {
        // Only flips the flag; currentPluginSchema is left as it is.
        useVisualEditor = !useVisualEditor;
        StateHasChanged();
    }

    private async Task HandleConfigurationSave(string configurationJson)
    {
        try
        {
            isSaving = true;
            errorMessage = null;
            successMessage = null;

            // Update the configuration
            currentConfig.ConfigurationJson = configurationJson;
            
            await PluginConfigService.SaveConfigurationAsync(currentConfig);
            
            successMessage = "Konfiguracja pluginu została zapisana pomyślnie.";
            editMode = false;
            useVisualEditor = true;
            // Leaves the same editor state CancelEdit produces, except that currentConfig keeps
            // the saved values.
            currentPluginSchema = null; // Reset schema after saving
            // Refreshes the list so it shows the stored version of the saved entry.
            await LoadConfigurationsAsync();
            StateHasChanged();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas zapisywania konfiguracji: {ex.Message}";
            StateHasChanged();
        }
        finally
        {
            // Runs on both paths, after the StateHasChanged calls above.
            isSaving = false;
        }
    }
    
    private async Task TestPluginConfiguration(string configurationJson)
    {
        try
        {
            errorMessage = null;
            successMessage = null;
            
            // Create a temporary configuration for testing
            var testConfig = new KsefScannerPluginConfiguration
            {
                PluginName = currentConfig.PluginName,
                AssemblyPath = currentConfig.AssemblyPath,
                ClassName = currentConfig.ClassName,
                ConfigurationJson = configurationJson,
                IsEnabled = true,
                Priority = currentConfig.Priority
            };
            
            // Validate the configuration
            var plugin = PluginManager.GetLoadedPlugins()
                .FirstOrDefault(p => p.GetType().FullName == currentConfig.ClassName);
            
            if (plugin != null)
            {
                var testPluginConfig = new PluginConfiguration
                {
                    Id = testConfig.Id,
                    PluginName = testConfig.PluginName,
                    IsEnabled = testConfig.IsEnabled,
                    Priority = testConfig.Priority,
                    Settings = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, object>>(configurationJson) ?? new()
                };
                
                var validationResult = await plugin.ValidateConfigurationAsync(testPluginConfig);
                
                if (validationResult.IsValid)
                {
                    successMessage = "✓ Konfiguracja jest poprawna!";
                    // For example, warnings "a" and "b" append " (Ostrzeżenia: a, b)" to the
                    // success text.
                    if (validationResult.Warnings.Any())
                    {
                        successMessage += $" (Ostrzeżenia: {string.Join(", ", validationResult.Warnings)})";
                    }
                }
                else
                {
                    // All errors are joined with a comma and space into one message.
                    errorMessage = $"Konfiguracja zawiera błędy: {string.Join(", ", validationResult.Errors)}";
                }
            }
            else
            {
                errorMessage = "Plugin nie jest załadowany. Nie można przetestować konfiguracji.";
            }
            
            StateHasChanged();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas testowania konfiguracji: {ex.Message}";
            StateHasChanged();
        }
    }

    private void CancelEdit()
    {
        editMode = false;
        // Discards the working copy; the listed entry was never changed because EditConfiguration
        // worked on a copy.
        currentConfig = new KsefScannerPluginConfiguration();
        currentPluginSchema = null;
        useVisualEditor = true;
        errorMessage = null;
        successMessage = null;
    }

    private async Task SaveConfiguration()
    {
        try
        {
            isSaving = true;
            errorMessage = null;
            successMessage = null;

            // Saves currentConfig as the form left it; unlike HandleConfigurationSave, it takes no
            // editor JSON and does not reset the editor mode or schema.
            await PluginConfigService.SaveConfigurationAsync(currentConfig);
            
            successMessage = "Konfiguracja pluginu została zapisana pomyślnie.";
            editMode = false;
            await LoadConfigurationsAsync();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas zapisywania konfiguracji: {ex.Message}";
        }
        finally
        {
            isSaving = false;
        }
    }

    private async Task DeleteConfiguration(int configId)
    {
        try
        {
            errorMessage = null;
            successMessage = null;

            // The list is reloaded only when the delete call returns without throwing.
            await PluginConfigService.DeleteConfigurationAsync(configId);
            successMessage = "Konfiguracja pluginu została usunięta.";
            await LoadConfigurationsAsync();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas usuwania konfiguracji: {ex.Message}";
        }
    }

    private async Task TogglePlugin(KsefScannerPluginConfiguration config)
    {
        try
        {
            errorMessage = null;
            successMessage = null;

            // The target state is the opposite of the entry as last loaded into the list.
            var newState = !config.IsEnabled;
            await PluginConfigService.TogglePluginAsync(config.Id, newState);
            
            successMessage = $"Plugin został {(newState ? "włączony" : "wyłączony")}.";
            await LoadConfigurationsAsync();
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas zmiany stanu pluginu: {ex.Message}";
        }
    }

    private async Task LoadAllPlugins()
    {
        try
        {
            errorMessage = null;
            successMessage = null;

            // The loadedPlugins snapshot is refreshed afterwards so the page shows the new
            // instances.
            await PluginManager.LoadAllPluginsAsync();
            await LoadPluginInfoAsync();
            successMessage = "Wszystkie aktywne pluginy zostały załadowane.";
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas ładowania pluginów: {ex.Message}";
        }
    }

    private async Task ReloadPlugin(int configId)
    {
        try
        {
            errorMessage = null;
            successMessage = null;

            // A false result becomes an error message and an exception goes to the catch; the
            // snapshot is refreshed whenever the call returns.
            var success = await PluginManager.ReloadPluginAsync(configId);
            await LoadPluginInfoAsync();
            
            if (success)
            {
                successMessage = "Plugin został przeładowany pomyślnie.";
            }
            else
            {
                errorMessage = "Nie udało się przeładować pluginu.";
            }
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas przeładowywania pluginu: {ex.Message}";
        }
    }

    private async Task UnloadAllPlugins()
    {
        try
        {
            errorMessage = null;
            successMessage = null;

            // Synchronous call; the snapshot is refreshed afterwards so it no longer lists the
            // unloaded instances.
            PluginManager.UnloadAllPlugins();
            await LoadPluginInfoAsync();
            successMessage = "Wszystkie pluginy zostały wyładowane.";
        }
        catch (Exception ex)
        {
            errorMessage = $"Błąd podczas wyładowywania pluginów: {ex.Message}";
        }
    }
}
