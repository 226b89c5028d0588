/*
 * Builds an editable form for a plugin's configuration from a JSON Schema: each entry in the
 * schema's top-level "properties" gets one input, chosen by its "type" (boolean, number/integer,
 * array, path, enum or plain text). OnParametersSet resets all state, parses the schema into
 * _schemaProperties, then fills _formValues from CurrentConfigurationJson or from each property's
 * "default". Each input's change handler writes a typed value back into _formValues and removes
 * that field's message from _validationErrors. Saving and testing both run ValidateForm first and,
 * only if it passes, serialize _formValues to JSON and pass it to OnSave or OnTestConfiguration.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using ElraRix.Shared.Services;

namespace ElraRix.Shared.Components;

public partial class PluginConfigurationEditor : ComponentBase
{
    /// <summary>
    /// Used only by RenderPathField, to decide whether a browse button is shown and to open the
    /// folder picker when it is clicked.
    /// </summary>
    [Inject] private IFolderPickerService FolderPickerService { get; set; } = default!;

    [Parameter] public string? JsonSchema { get; set; }
    /// <summary>
    /// Expected to be a JSON object keyed by schema property names; keys not in the schema are
    /// ignored, and absent or null keys fall back to the schema's "default".
    /// </summary>
    [Parameter] public string? CurrentConfigurationJson { get; set; }
    /// <summary>
    /// Receives indented JSON from HandleValidSubmit, while OnTestConfiguration receives the same
    /// data as compact JSON from OnTestClick.
    /// </summary>
    [Parameter] public EventCallback<string> OnSave { get; set; }
    [Parameter] public EventCallback OnCancel { get; set; }
    [Parameter] public EventCallback<string> OnTestConfiguration { get; set; }
    [Parameter] public bool ShowTestButton { get; set; } = true;

    /// <summary>
    /// Reset to false in the finally block of OnParametersSet, so it is cleared even when schema
    /// parsing throws.
    /// </summary>
    private bool _isLoading = true;
    private string? _error;
    private Dictionary<string, JsonNode>? _schemaProperties;
    /// <summary>
    /// Holds, per property name, a string, decimal, bool, list or null as produced by the
    /// converters and change handlers; a JSON object value is kept as its JSON text.
    /// </summary>
    private Dictionary<string, object?> _formValues = new();
    /// <summary>
    /// One message per field keyed by property name; when several checks fail for one field, the
    /// last one written wins.
    /// </summary>
    private Dictionary<string, string> _validationErrors = new();

    /// <summary>
    /// Every call clears _formValues, so values typed but not yet saved are replaced by those taken
    /// from the current parameters.
    /// </summary>
    protected override void OnParametersSet()
    {
        _isLoading = true;
        _error = null;
        _schemaProperties = null;
        _formValues.Clear();
        _validationErrors.Clear();

        try
        {
            // With an empty schema nothing is parsed and no error is set, leaving
            // _schemaProperties null.
            if (!string.IsNullOrWhiteSpace(JsonSchema))
            {
                ParseSchema();
                LoadCurrentValues();
            }
        }
        catch (Exception ex)
        {
            // Reached for a schema that cannot be parsed or has no "properties"; errors in the
            // current configuration are caught inside LoadCurrentValues and get their own message.
            _error = $"Błąd parsowania schematu: {ex.Message}";
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Copies each entry of the top-level "properties" object into _schemaProperties; nested
    /// objects are not walked, and AsObject throws if "properties" is not a JSON object.
    /// </summary>
    private void ParseSchema()
    {
        var schemaNode = JsonNode.Parse(JsonSchema!);
        if (schemaNode == null)
        {
            throw new InvalidOperationException("Nie można sparsować schematu JSON");
        }

        // Szukamy sekcji properties
        var propertiesNode = schemaNode["properties"];
        if (propertiesNode == null)
        {
            throw new InvalidOperationException("Schemat nie zawiera sekcji 'properties'");
        }

        _schemaProperties = new Dictionary<string, JsonNode>();
        
        foreach (var property in propertiesNode.AsObject())
        {
            _schemaProperties[property.Key] = property.Value!;
        }
    }

    /// <summary>
    /// For each schema property the configured value wins, then the schema "default", otherwise no
    /// entry is made. Example: schema property "a" with default 5 and configuration {} gives
    /// _formValues["a"] = 5m; configuration {"a": 2} gives 2m.
    /// </summary>
    private void LoadCurrentValues()
    {
        if (string.IsNullOrWhiteSpace(CurrentConfigurationJson))
        {
            // Użyj wartości domyślnych ze schematu
            foreach (var prop in _schemaProperties!)
            {
                var defaultValue = prop.Value["default"];
                if (defaultValue != null)
                {
                    _formValues[prop.Key] = GetDefaultValue(defaultValue);
                }
            }
            return;
        }

        // If parsing or conversion throws, entries already filled stay in _formValues and only the
        // message is set.
        try
        {
            var currentConfig = JsonNode.Parse(CurrentConfigurationJson);
            if (currentConfig != null)
            {
                foreach (var prop in _schemaProperties!)
                {
                    var value = currentConfig[prop.Key];
                    if (value != null)
                    {
                        _formValues[prop.Key] = GetValueFromJsonNode(value);
                    }
                    else
                    {
                        // Użyj wartości domyślnej
                        var defaultValue = prop.Value["default"];
                        if (defaultValue != null)
                        {
                            _formValues[prop.Key] = GetDefaultValue(defaultValue);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            _error = $"Błąd ładowania aktualnej konfiguracji: {ex.Message}";
        }
    }

    private object? GetDefaultValue(JsonNode node)
    {
        // Same mapping as GetValueFromJsonNode except that object defaults map to null; array
        // items go through GetValueFromJsonNode, so an array default [1, "x"] becomes a list
        // holding 1m and "x".
        return node.GetValueKind() switch
        {
            JsonValueKind.String => node.GetValue<string>(),
            JsonValueKind.Number => node.GetValue<decimal>(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            JsonValueKind.Array => node.AsArray().Select(n => GetValueFromJsonNode(n!)).ToList(),
            _ => null
        };
    }

    private object? GetValueFromJsonNode(JsonNode node)
    {
        // All JSON numbers become decimal so the number input and the minimum/maximum checks
        // compare decimals; GetValue throws for a number decimal cannot hold, which the caller's
        // catch turns into an error message.
        return node.GetValueKind() switch
        {
            JsonValueKind.String => node.GetValue<string>(),
            JsonValueKind.Number => node.GetValue<decimal>(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            JsonValueKind.Null => null,
            JsonValueKind.Array => node.AsArray().Select(n => GetValueFromJsonNode(n!)).ToList(),
            JsonValueKind.Object => node.ToJsonString(),
            _ => null
        };
    }

    /// <summary>
    /// The fragment runs at render time, so it reads _formValues and _validationErrors as they are
    /// then. Each Render*Field method uses its own fixed range of sequence numbers, which the
    /// diffing relies on staying constant per source position.
    /// </summary>
    private RenderFragment RenderField(string propertyName, JsonNode propertySchema)
    {
        return builder =>
        {
            // A property with no "type" is treated as "string"; "path" is a type value handled
            // only by this component.
            var fieldType = propertySchema["type"]?.GetValue<string>() ?? "string";
            var fieldTitle = propertySchema["title"]?.GetValue<string>() ?? propertyName;
            var fieldDescription = propertySchema["description"]?.GetValue<string>();
            // IsPropertyRequired parses the whole schema again for every field on every render.
            var isRequired = IsPropertyRequired(propertyName);

            // Label
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "form-label");
            builder.AddAttribute(2, "for", $"field_{propertyName}");
            builder.AddContent(3, fieldTitle);
            
            if (isRequired)
            {
                builder.OpenElement(4, "span");
                builder.AddAttribute(5, "class", "text-danger");
                builder.AddContent(6, " *");
                builder.CloseElement();
            }
            
            builder.CloseElement();

            // Description
            if (!string.IsNullOrWhiteSpace(fieldDescription))
            {
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "form-text mb-2");
                builder.AddContent(9, fieldDescription);
                builder.CloseElement();
            }

            // Field input based on type
            switch (fieldType.ToLower())
            {
                case "boolean":
                    RenderBooleanField(builder, propertyName, propertySchema);
                    break;
                
                case "number":
                case "integer":
                    RenderNumberField(builder, propertyName, propertySchema);
                    break;
                
                case "array":
                    RenderArrayField(builder, propertyName, propertySchema);
                    break;

                case "path":
                    RenderPathField(builder, propertyName, propertySchema);
                    break;
                
                default:
                    // Sprawdź czy to enum
                    var enumValues = propertySchema["enum"];
                    if (enumValues != null)
                    {
                        RenderEnumField(builder, propertyName, propertySchema, enumValues);
                    }
                    else
                    {
                        RenderStringField(builder, propertyName, propertySchema);
                    }
                    break;
            }

            // Validation error
            if (_validationErrors.ContainsKey(propertyName))
            {
                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "invalid-feedback d-block");
                builder.AddContent(52, _validationErrors[propertyName]);
                builder.CloseElement();
            }
        };
    }

    /// <summary>
    /// A missing or null value shows as empty text. minlength, maxlength and pattern are handed to
    /// the browser; ValidateForm rechecks only the lengths. The change event fires when the input
    /// commits, not per keystroke, and stores "" rather than null for an empty field.
    /// </summary>
    private void RenderStringField(RenderTreeBuilder builder, string propertyName, JsonNode propertySchema)
    {
        string currentValue = _formValues.TryGetValue(propertyName, out var v) ? v?.ToString() ?? "" : "";
        
        var pattern = propertySchema["pattern"]?.GetValue<string>();
        var minLength = propertySchema["minLength"]?.GetValue<int>();
        var maxLength = propertySchema["maxLength"]?.GetValue<int>();

        builder.OpenElement(10, "input");
        builder.AddAttribute(11, "type", "text");
        builder.AddAttribute(12, "class", "form-control");
        builder.AddAttribute(13, "id", $"field_{propertyName}");
        builder.AddAttribute(14, "value", currentValue);
        builder.AddAttribute(15, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
        {
            _formValues[propertyName] = e.Value?.ToString() ?? "";
            _validationErrors.Remove(propertyName);
        }));

        if (minLength.HasValue)
            builder.AddAttribute(16, "minlength", minLength.Value);
        if (maxLength.HasValue)
            builder.AddAttribute(17, "maxlength", maxLength.Value);
        if (!string.IsNullOrEmpty(pattern))
            builder.AddAttribute(18, "pattern", pattern);

        builder.CloseElement();
    }

    private void RenderNumberField(RenderTreeBuilder builder, string propertyName, JsonNode propertySchema)
    {
        // A missing value is displayed as "0" but nothing is stored, so an untouched required
        // number still fails the required check.
        string currentValue = _formValues.TryGetValue(propertyName, out var v) ? v?.ToString() ?? "0" : "0";
        
        var minimum = propertySchema["minimum"]?.GetValue<decimal>();
        var maximum = propertySchema["maximum"]?.GetValue<decimal>();

        builder.OpenElement(20, "input");
        builder.AddAttribute(21, "type", "number");
        builder.AddAttribute(22, "class", "form-control");
        builder.AddAttribute(23, "id", $"field_{propertyName}");
        builder.AddAttribute(24, "value", currentValue);
        builder.AddAttribute(25, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
        {
            // Text that decimal.TryParse rejects leaves both the previous value and any previous
            // message in place.
            if (decimal.TryParse(e.Value?.ToString(), out var value))
            {
                _formValues[propertyName] = value;
                _validationErrors.Remove(propertyName);
            }
        }));

        if (minimum.HasValue)
            builder.AddAttribute(26, "min", minimum.Value);
        if (maximum.HasValue)
            builder.AddAttribute(27, "max", maximum.Value);

        builder.CloseElement();
    }

    private void RenderBooleanField(RenderTreeBuilder builder, string propertyName, JsonNode propertySchema)
    {
        // Only a stored bool true shows as checked; any other type, or no entry, shows unchecked.
        bool currentValue = _formValues.TryGetValue(propertyName, out var v) && v is bool b && b;

        // Wrapper div for better styling
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "form-check form-switch");

        builder.OpenElement(32, "input");
        builder.AddAttribute(33, "type", "checkbox");
        builder.AddAttribute(34, "class", "form-check-input");
        builder.AddAttribute(35, "id", $"field_{propertyName}");
        builder.AddAttribute(36, "checked", currentValue);
        builder.AddAttribute(37, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
        {
            // Unchecking stores false rather than removing the key, so the property is still
            // written on save.
            _formValues[propertyName] = e.Value is bool b && b;
            _validationErrors.Remove(propertyName);
        }));

        builder.CloseElement(); // Close input
        builder.CloseElement(); // Close wrapper div
    }

    private void RenderEnumField(RenderTreeBuilder builder, string propertyName, JsonNode propertySchema, JsonNode enumValues)
    {
        // Compared to the option strings by ToString; if nothing matches, no option gets
        // "selected" and the empty placeholder, being first, is shown.
        string currentValue = _formValues.TryGetValue(propertyName, out var v) ? v?.ToString() ?? "" : "";
        
        // Enum members are read as strings, so a non-string member makes GetValue throw during
        // render.
        var options = enumValues.AsArray().Select(n => n?.GetValue<string>() ?? "").ToList();

        builder.OpenElement(40, "select");
        builder.AddAttribute(41, "class", "form-select");
        builder.AddAttribute(42, "id", $"field_{propertyName}");
        builder.AddAttribute(43, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
        {
            _formValues[propertyName] = e.Value?.ToString() ?? "";
            _validationErrors.Remove(propertyName);
        }));

        builder.OpenElement(44, "option");
        builder.AddAttribute(45, "value", "");
        builder.AddContent(46, "-- Wybierz --");
        builder.CloseElement();

        foreach (var option in options)
        {
            builder.OpenElement(47, "option");
            builder.AddAttribute(48, "value", option);
            if (currentValue == option)
                builder.AddAttribute(49, "selected", true);
            builder.AddContent(50, option);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Shown as comma-joined text. On change the text is split on commas, trimmed and stored as a
    /// list of strings: "a, b,,c" gives ["a", "b", "c"], while " , x" gives ["", "x"] because
    /// trimming happens after empty entries are removed. Numbers loaded as decimals come back as
    /// strings after an edit.
    /// </summary>
    private void RenderArrayField(RenderTreeBuilder builder, string propertyName, JsonNode propertySchema)
    {
        // Dla prostej tablicy używamy textarea z wartościami oddzielonymi przecinkami
        string currentValue = "";
        // A list built by GetValueFromJsonNode matches this type test, so loaded arrays and
        // defaults are displayed.
        if (_formValues.TryGetValue(propertyName, out var v) && v is List<object> list)
        {
            currentValue = string.Join(", ", list.Select(x => x?.ToString() ?? ""));
        }

        builder.OpenElement(60, "textarea");
        builder.AddAttribute(61, "class", "form-control");
        builder.AddAttribute(62, "id", $"field_{propertyName}");
        builder.AddAttribute(63, "rows", "3");
        builder.AddAttribute(64, "placeholder", "Wartości oddzielone przecinkami");
        builder.AddAttribute(65, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
        {
            var value = e.Value?.ToString();
            var items = value?.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim())
                .Cast<object>()
                .ToList();
            _formValues[propertyName] = items ?? new List<object>();
            _validationErrors.Remove(propertyName);
        }));
        builder.AddContent(66, currentValue);
        builder.CloseElement();
    }

    private void RenderPathField(RenderTreeBuilder builder, string propertyName, JsonNode propertySchema)
    {
        // Captured by the browse handler below as the folder the picker starts from, so it
        // reflects the value at the last render.
        string currentValue = _formValues.TryGetValue(propertyName, out var v) ? v?.ToString() ?? "" : "";

        // Kontener: pole tekstowe + przycisk przeglądania
        builder.OpenElement(70, "div");
        builder.AddAttribute(71, "class", "input-group");

        // Pole tekstowe
        builder.OpenElement(72, "input");
        builder.AddAttribute(73, "type", "text");
        builder.AddAttribute(74, "class", "form-control");
        builder.AddAttribute(75, "id", $"field_{propertyName}");
        builder.AddAttribute(76, "value", currentValue);
        builder.AddAttribute(77, "placeholder", "Ścieżka do folderu...");
        builder.AddAttribute(78, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
        {
            _formValues[propertyName] = e.Value?.ToString() ?? "";
            _validationErrors.Remove(propertyName);
        }));
        builder.CloseElement();

        // Przycisk przeglądania - tylko gdy FolderPickerService jest dostępny
        if (FolderPickerService.IsSupported)
        {
            builder.OpenElement(79, "button");
            builder.AddAttribute(80, "type", "button");
            builder.AddAttribute(81, "class", "btn btn-outline-secondary");
            builder.AddAttribute(82, "title", "Przeglądaj...");
            builder.AddAttribute(83, "onclick", EventCallback.Factory.Create(this, async () =>
            {
                var selectedPath = await FolderPickerService.PickFolderAsync(currentValue);
                // A cancelled pick (null or empty) leaves the stored path and its message
                // unchanged.
                if (!string.IsNullOrEmpty(selectedPath))
                {
                    _formValues[propertyName] = selectedPath;
                    _validationErrors.Remove(propertyName);
                    // Re-renders so the text input shows the picked path.
                    StateHasChanged();
                }
            }));
            builder.OpenElement(84, "i");
            builder.AddAttribute(85, "class", "bi bi-folder2-open");
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// True only when the top-level "required" array contains exactly this name; the comparison is
    /// case-sensitive and a non-string entry makes GetValue throw.
    /// </summary>
    private bool IsPropertyRequired(string propertyName)
    {
        if (string.IsNullOrWhiteSpace(JsonSchema))
            return false;

        var schemaNode = JsonNode.Parse(JsonSchema);
        var requiredArray = schemaNode?["required"]?.AsArray();
        
        return requiredArray?.Any(n => n?.GetValue<string>() == propertyName) ?? false;
    }

    /// <summary>
    /// Clears all messages, checks "required" first, then length and range per property, so a later
    /// check can replace an earlier message: an empty required string with minLength 3 ends up
    /// showing the minimum-length message. Pattern is not checked, and lists and bools get only the
    /// required check.
    /// </summary>
    private bool ValidateForm()
    {
        _validationErrors.Clear();

        // Sprawdź wymagane pola
        var schemaNode = JsonNode.Parse(JsonSchema!);
        var requiredArray = schemaNode?["required"]?.AsArray();
        
        if (requiredArray != null)
        {
            foreach (var requiredNode in requiredArray)
            {
                var requiredProp = requiredNode?.GetValue<string>();
                if (string.IsNullOrEmpty(requiredProp)) continue;
                
                // Presence is judged by ToString, or by item count for an array, so a switch set to
                // false ("False") or a number 0 counts as filled. The enum's empty first option
                // stores "", which counts as missing.
                if (!_formValues.ContainsKey(requiredProp) || 
                    string.IsNullOrWhiteSpace(_formValues[requiredProp]?.ToString()) ||
                    (_formValues[requiredProp] is List<object> requiredList && requiredList.Count == 0))
                {
                    _validationErrors[requiredProp] = "To pole jest wymagane";
                }
            }
        }

        // Sprawdź minLength, maxLength, minimum, maximum
        foreach (var prop in _schemaProperties!)
        {
            // Properties with no value are skipped here, so lengths and ranges apply only to
            // values present.
            if (!_formValues.ContainsKey(prop.Key)) continue;
            
            var value = _formValues[prop.Key];
            var propSchema = prop.Value;

            if (value is string strValue)
            {
                var minLength = propSchema["minLength"]?.GetValue<int>();
                var maxLength = propSchema["maxLength"]?.GetValue<int>();
                
                // Example: minLength 3 and "ab" gives length 2 < 3, so "Minimalna długość: 3" is
                // set; maxLength is checked after and would replace it.
                if (minLength.HasValue && strValue.Length < minLength.Value)
                    _validationErrors[prop.Key] = $"Minimalna długość: {minLength.Value}";
                if (maxLength.HasValue && strValue.Length > maxLength.Value)
                    _validationErrors[prop.Key] = $"Maksymalna długość: {maxLength.Value}";
            }
            else if (value is decimal decValue)
            {
                var minimum = propSchema["minimum"]?.GetValue<decimal>();
                var maximum = propSchema["maximum"]?.GetValue<decimal>();
                
                // Example: minimum 1, maximum 10 and a value of 12 passes the first test and sets
                // the maximum message.
                if (minimum.HasValue && decValue < minimum.Value)
                    _validationErrors[prop.Key] = $"Minimalna wartość: {minimum.Value}";
                if (maximum.HasValue && decValue > maximum.Value)
                    _validationErrors[prop.Key] = $"Maksymalna wartość: {maximum.Value}";
            }
        }

        return _validationErrors.Count == 0;
    }

    private async Task HandleValidSubmit()
    {
        // On failure it only re-renders so the messages appear; nothing is passed to OnSave.
        if (!ValidateForm())
        {
            StateHasChanged();
            return;
        }

        try
        {
            // Konwertuj _formValues na JSON bezpośrednio, zachowując takie same klucze jak w schemacie
            var configData = new Dictionary<string, object?>();
            
            // Only properties with an entry in _formValues are written, so a property with neither
            // a configured value nor a default is absent from the saved JSON; decimals become JSON
            // numbers, lists arrays, and object values stay JSON strings.
            foreach (var kvp in _formValues)
            {
                configData[kvp.Key] = kvp.Value;
            }
            
            // Serializuj bezpośrednio ze zmiennymi kluczami
            var json = JsonSerializer.Serialize(configData, new JsonSerializerOptions 
            { 
                WriteIndented = true,
                // Nie używaj PropertyNamingPolicy - zachowaj oryginalne nazwy kluczy
            });
            
            // An exception thrown by the awaited OnSave handler is caught below and shown through
            // _error.
            await OnSave.InvokeAsync(json);
        }
        catch (Exception ex)
        {
            _error = $"Błąd podczas zapisywania: {ex.Message}";
            StateHasChanged();
        }
    }

    /// <summary>
    /// Same validation and key handling as HandleValidSubmit but with compact JSON and no
    /// try/catch, so exceptions from serialization or the test handler propagate out of the click
    /// handler.
    /// </summary>
    private async Task OnTestClick()
    {
        if (!ValidateForm())
        {
            StateHasChanged();
            return;
        }

        // Serializuj konfigurację jak w HandleValidSubmit
        var configData = new Dictionary<string, object?>();
        foreach (var kvp in _formValues)
        {
            configData[kvp.Key] = kvp.Value;
        }
        
        var json = JsonSerializer.Serialize(configData, new JsonSerializerOptions 
        { 
            WriteIndented = false 
        });
        
        await OnTestConfiguration.InvokeAsync(json);
    }
}
