namespace SelsaVel.Shared.Models;

/// <summary>
/// Stopka faktury
/// </summary>
public class FooterData
{
    /// <summary>Informacje</summary>
    public List<FooterInfo> Information { get; set; } = new();
    /// <summary>Rejestry</summary>
    public List<RegistryData> Registries { get; set; } = new();
}

/// <summary>
/// Tekst stopki
/// </summary>
public class FooterInfo
{
    /// <summary>Tekst stopki faktury</summary>
    public string? FooterText { get; set; }
}

/// <summary>
/// Dane rejestrowe
/// </summary>
public class RegistryData
{
    /// <summary>Pełna nazwa</summary>
    public string? FullName { get; set; }
    /// <summary>KRS</summary>
    public string? KRS { get; set; }
    /// <summary>REGON</summary>
    public string? REGON { get; set; }
    /// <summary>BDO</summary>
    public string? BDO { get; set; }
}

/// <summary>
/// Załącznik do faktury
/// </summary>
public class AttachmentData
{
    /// <summary>Bloki danych</summary>
    public List<DataBlock> DataBlocks { get; set; } = new();
}

/// <summary>
/// Blok danych załącznika
/// </summary>
public class DataBlock
{
    /// <summary>Nagłówek bloku</summary>
    public string? Header { get; set; }
    /// <summary>Metadane</summary>
    public List<MetaData> MetaData { get; set; } = new();
    /// <summary>Tekst</summary>
    public TextData? Text { get; set; }
    /// <summary>Tabele</summary>
    public List<TableData> Tables { get; set; } = new();
}

/// <summary>
/// Metadana klucz - wartość
/// </summary>
public class MetaData
{
    /// <summary>Klucz</summary>
    public string Key { get; set; } = "";
    /// <summary>Wartość</summary>
    public string Value { get; set; } = "";
}

/// <summary>
/// Tekst bloku danych
/// </summary>
public class TextData
{
    /// <summary>Akapity</summary>
    public List<string> Paragraphs { get; set; } = new();
}

/// <summary>
/// Tabela bloku danych
/// </summary>
public class TableData
{
    /// <summary>Metadane tabeli</summary>
    public List<MetaData> TableMetaData { get; set; } = new();
    /// <summary>Opis</summary>
    public string? Description { get; set; }
    /// <summary>Kolumny nagłówka</summary>
    public List<TableColumn> Header { get; set; } = new();
    /// <summary>Wiersze</summary>
    public List<TableRow> Rows { get; set; } = new();
    /// <summary>Wiersz sumy</summary>
    public TableRow? Summary { get; set; }
}

/// <summary>
/// Kolumna tabeli
/// </summary>
public class TableColumn
{
    /// <summary>Typ kolumny</summary>
    public string Type { get; set; } = "txt";
    /// <summary>Treść nagłówka</summary>
    public string Content { get; set; } = "";
}

/// <summary>
/// Wiersz tabeli
/// </summary>
public class TableRow
{
    /// <summary>Komórki</summary>
    public List<string> Cells { get; set; } = new();
}
