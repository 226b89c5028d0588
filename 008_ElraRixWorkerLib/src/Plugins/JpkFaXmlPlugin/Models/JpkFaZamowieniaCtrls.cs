/*
 * Maps orders and their lines for XmlSerializer. Unlike invoices, each order nests its lines as
 * repeated ZamowienieWiersz children. Wiersze is therefore filled directly on read, and it stays
 * empty for an order with no lines.
 */
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ElraRix.WorkerLib.Plugins.JpkFaXmlPlugin.Models;


/// <summary>
/// Order record (zamówienie)
/// </summary>
public class ZamowienieRecord
{
    [XmlElement("P_2B", Form = XmlSchemaForm.Unqualified)]
    public string P_2B { get; set; }
    /// <summary>
    /// WartoscZamowienia is not nullable, so it is always written and reads as 0 when its element
    /// is missing.
    /// </summary>
    [XmlElement("WartoscZamowienia", Form = XmlSchemaForm.Unqualified)]
    public decimal WartoscZamowienia { get; set; }
    [XmlElement("ZamowienieWiersz", Form = XmlSchemaForm.Unqualified)]
    public List<ZamowienieWierszRecord> Wiersze { get; set; } = new();
}

public class ZamowienieWierszRecord
{
    [XmlElement("P_2B", Form = XmlSchemaForm.Unqualified)]
    public string P_2B { get; set; }
    [XmlElement("P_7", Form = XmlSchemaForm.Unqualified)]
    public string P_7 { get; set; }
    [XmlElement("P_8A", Form = XmlSchemaForm.Unqualified)]
    public string P_8A { get; set; }
    /// <summary>
    /// P_8B is the only nullable amount in an order line, so it alone is left out when null. P_9A,
    /// P_11Zam and P_11VatZam are always written.
    /// </summary>
    [XmlElement("P_8B", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_8B { get; set; }
    [XmlElement("P_9A", Form = XmlSchemaForm.Unqualified)]
    public decimal P_9A { get; set; }
    [XmlElement("P_11Zam", Form = XmlSchemaForm.Unqualified)]
    public decimal P_11Zam { get; set; }
    [XmlElement("P_11VatZam", Form = XmlSchemaForm.Unqualified)]
    public decimal P_11VatZam { get; set; }
    [XmlElement("P_12Zam", Form = XmlSchemaForm.Unqualified)]
    public string P_12Zam { get; set; }
    [XmlElement("P_12Zam_XII", Form = XmlSchemaForm.Unqualified)]
    public string P_12Zam_XII { get; set; }
}
