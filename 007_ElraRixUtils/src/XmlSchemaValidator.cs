using System.Xml;
using XmlSchemaSet = System.Xml.Schema.XmlSchemaSet;
using ValidationEventArgs = System.Xml.Schema.ValidationEventArgs;
using XmlSeverityType = System.Xml.Schema.XmlSeverityType;
using XmlSchemaValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags;

namespace ElraRix.Utils;

/// <summary>
/// Validates invoice XML against the FA(3) schema embedded in this assembly
/// </summary>
public class XmlSchemaValidator
{
  private const string ResourcePrefix = "ElraRix.Utils.Schemas.";
  private const string Fa3SchemaFile = "schemat_FA(3)_v1-0E.xsd";

  private readonly XmlSchemaSet _schemas;

  /// <summary>
  /// Loads and compiles the embedded FA(3) schema
  /// </summary>
  public XmlSchemaValidator()
  {
    var resolver = new EmbeddedSchemaResolver();
    _schemas = new XmlSchemaSet { XmlResolver = resolver };
    var readerSettings = new XmlReaderSettings { XmlResolver = resolver, DtdProcessing = DtdProcessing.Prohibit };
    using var stream = OpenSchema(Fa3SchemaFile)!;
    using var reader = XmlReader.Create(stream, readerSettings, "embedded:///" + Fa3SchemaFile);
    _schemas.Add(null, reader);
    _schemas.Compile();
  }

  /// <summary>
  /// Validates the XML text and collects every schema error
  /// </summary>
  /// <param name="xml">Invoice XML</param>
  /// <returns>Validation result with the errors found</returns>
  public ValidationResult ValidateWithDetails(string xml)
  {
    var errors = new List<string>();
    var settings = new XmlReaderSettings
    {
      ValidationType = ValidationType.Schema,
      Schemas = _schemas,
      // Warnings (e.g. a root element outside the FA(3) namespace) count as errors too.
      ValidationFlags = XmlSchemaValidationFlags.ProcessIdentityConstraints | XmlSchemaValidationFlags.AllowXmlAttributes
        | XmlSchemaValidationFlags.ReportValidationWarnings,
      DtdProcessing = DtdProcessing.Prohibit,
      XmlResolver = null
    };
    settings.ValidationEventHandler += (_, e) => errors.Add(FormatError(e));

    try
    {
      using var reader = XmlReader.Create(new StringReader(xml), settings);
      while (reader.Read()) { }
    }
    catch (XmlException ex)
    {
      errors.Add($"Linia {ex.LineNumber}, pozycja {ex.LinePosition}: Niepoprawny XML: {ex.Message}");
    }

    return new ValidationResult(errors);
  }

  private static string FormatError(ValidationEventArgs e)
  {
    var kind = e.Severity == XmlSeverityType.Warning ? "Ostrzeżenie" : "Błąd";
    return $"{kind} (linia {e.Exception.LineNumber}, pozycja {e.Exception.LinePosition}): {e.Message}";
  }

  private static Stream? OpenSchema(string fileName) =>
    typeof(XmlSchemaValidator).Assembly.GetManifestResourceStream(ResourcePrefix + fileName);

  /// <summary>
  /// Result of a schema validation
  /// </summary>
  public class ValidationResult
  {
    private readonly IReadOnlyList<string> _errors;

    internal ValidationResult(IReadOnlyList<string> errors) => _errors = errors;

    /// <summary>
    /// True when the XML conforms to the schema
    /// </summary>
    public bool IsValid => _errors.Count == 0;

    /// <summary>
    /// Returns all validation errors, one per line
    /// </summary>
    /// <returns>Error message (empty when valid)</returns>
    public string GetErrorMessage() => string.Join(Environment.NewLine, _errors);
  }

  /// <summary>
  /// Resolves schema imports and includes (including the http location of StrukturyDanych) to the
  /// embedded schema files by file name; nothing is fetched from the network.
  /// </summary>
  private sealed class EmbeddedSchemaResolver : XmlUrlResolver
  {
    public override object? GetEntity(Uri absoluteUri, string? role, Type? ofObjectToReturn)
    {
      var fileName = Path.GetFileName(Uri.UnescapeDataString(absoluteUri.AbsolutePath));
      return OpenSchema(fileName)
        ?? throw new XmlException($"Brak osadzonego pliku schematu: {absoluteUri}");
    }
  }
}
