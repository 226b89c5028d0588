/*
 * Maps one invoice line element, read from the flat JpkFaDocument.FakturaWiersze list, to and from
 * XML. Every member is nullable, so a missing element reads as null and a null member is left out
 * on write.
 */
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ElraRix.WorkerLib.Plugins.JpkFaXmlPlugin.Models;


/// <summary>
/// Invoice row/line record
/// </summary>
public class FakturaWierszRecord
{
    [XmlElement("P_2B", Form = XmlSchemaForm.Unqualified)]
    public string P_2B { get; set; }
    [XmlElement("P_7", Form = XmlSchemaForm.Unqualified)]
    public string P_7 { get; set; }
    [XmlElement("P_8A", Form = XmlSchemaForm.Unqualified)]
    public string P_8A { get; set; }
    /// <summary>
    /// Quantities and prices use XmlConvert's invariant format, with a dot as the decimal
    /// separator.
    /// </summary>
    [XmlElement("P_8B", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_8B { get; set; }
    [XmlElement("P_9A", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_9A { get; set; }
    [XmlElement("P_9B", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_9B { get; set; }
    [XmlElement("P_10", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_10 { get; set; }
    [XmlElement("P_11", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_11 { get; set; }
    [XmlElement("P_11A", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_11A { get; set; }
    [XmlElement("P_12", Form = XmlSchemaForm.Unqualified)]
    public string P_12 { get; set; }
    
    [XmlElement("P_12_XII", Form = XmlSchemaForm.Unqualified)]
    public string P_12_XII { get; set; }
}
