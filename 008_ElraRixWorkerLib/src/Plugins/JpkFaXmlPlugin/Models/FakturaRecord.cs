/*
 * Maps one invoice element of a JPK_FA file to and from XML through XmlSerializer, with one
 * property per child element. Every attribute sets Form to Unqualified, so each element is written
 * without a namespace prefix. The non-nullable properties P_1 and P_15 are always written, and
 * they fall back to their default when the element is missing on read. Nullable and string
 * properties are left out of the output when null, and they stay null when the element is missing.
 * The invoice's lines are not read into this class; see Wiersze.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ElraRix.WorkerLib.Plugins.JpkFaXmlPlugin.Models;

/// <summary>
/// Invoice (Faktura) record.
/// </summary>
public class FakturaRecord
{
    /// <summary>
    /// KodWaluty keeps the raw element text; nothing here checks it against a currency list or a
    /// length.
    /// </summary>
    [XmlElement("KodWaluty", Form = XmlSchemaForm.Unqualified)]
    public string KodWaluty { get; set; }
    /// <summary>
    /// DateTime is not nullable, so P_1 is always emitted. A document without it deserializes to
    /// DateTime.MinValue rather than failing.
    /// </summary>
    [XmlElement("P_1", Form = XmlSchemaForm.Unqualified)]
    public DateTime P_1 { get; set; }
    [XmlElement("P_2A", Form = XmlSchemaForm.Unqualified)]
    public string P_2A { get; set; }
    [XmlElement("P_3A", Form = XmlSchemaForm.Unqualified)]
    public string P_3A { get; set; }
    [XmlElement("P_3B", Form = XmlSchemaForm.Unqualified)]
    public string P_3B { get; set; }
    [XmlElement("P_3C", Form = XmlSchemaForm.Unqualified)]
    public string P_3C { get; set; }
    [XmlElement("P_3D", Form = XmlSchemaForm.Unqualified)]
    public string P_3D { get; set; }
    [XmlElement("P_4A", Form = XmlSchemaForm.Unqualified)]
    public string P_4A { get; set; }
    [XmlElement("P_4B", Form = XmlSchemaForm.Unqualified)]
    public string P_4B { get; set; }
    [XmlElement("P_5A", Form = XmlSchemaForm.Unqualified)]
    public string P_5A { get; set; }
    [XmlElement("P_5B", Form = XmlSchemaForm.Unqualified)]
    public string P_5B { get; set; }
    /// <summary>
    /// Unlike P_1, P_6 is optional: null means the element is left out on write and was missing on
    /// read.
    /// </summary>
    [XmlElement("P_6", Form = XmlSchemaForm.Unqualified)]
    public DateTime? P_6 { get; set; }
    /// <summary>
    /// Amounts are parsed and written with XmlConvert's invariant rules, so the text uses a dot as
    /// the decimal separator whatever the machine's culture. A comma or a thousands separator makes
    /// deserialization throw an InvalidOperationException.
    /// </summary>
    [XmlElement("P_13_1", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_13_1 { get; set; }
    [XmlElement("P_14_1", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_14_1 { get; set; }
    [XmlElement("P_14_1W", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_14_1W { get; set; }
    [XmlElement("P_13_2", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_13_2 { get; set; }
    [XmlElement("P_14_2", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_14_2 { get; set; }
    [XmlElement("P_14_2W", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_14_2W { get; set; }
    [XmlElement("P_13_3", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_13_3 { get; set; }
    [XmlElement("P_14_3", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_14_3 { get; set; }
    [XmlElement("P_14_3W", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_14_3W { get; set; }
    [XmlElement("P_13_4", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_13_4 { get; set; }
    [XmlElement("P_14_4", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_14_4 { get; set; }
    [XmlElement("P_14_4W", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_14_4W { get; set; }
    [XmlElement("P_13_5", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_13_5 { get; set; }
    [XmlElement("P_14_5", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_14_5 { get; set; }
    [XmlElement("P_13_6", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_13_6 { get; set; }
    [XmlElement("P_13_7", Form = XmlSchemaForm.Unqualified)]
    public decimal? P_13_7 { get; set; }

    /// <summary>Kwota ogółem należności (zawsze obecna).</summary>
    [XmlElement("P_15", Form = XmlSchemaForm.Unqualified)]
    public decimal P_15 { get; set; }

    // Adnotacje
    [XmlElement("P_16", Form = XmlSchemaForm.Unqualified)]
    public bool? P_16 { get; set; }
    /// <summary>
    /// Flags are read as xs:boolean, so "true", "false", "1" and "0" are all accepted, and they are
    /// written back as "true" or "false".
    /// </summary>
    [XmlElement("P_17", Form = XmlSchemaForm.Unqualified)]
    public bool? P_17 { get; set; }
    [XmlElement("P_18", Form = XmlSchemaForm.Unqualified)]
    public bool? P_18 { get; set; }
    [XmlElement("P_18A", Form = XmlSchemaForm.Unqualified)]
    public bool? P_18A { get; set; }
    [XmlElement("P_19", Form = XmlSchemaForm.Unqualified)]
    public bool? P_19 { get; set; }
    /// <summary>
    /// Nothing in this class ties these strings to any of the boolean flags. Each one is written
    /// whenever it is non-null, whatever the flags hold.
    /// </summary>
    [XmlElement("P_19A", Form = XmlSchemaForm.Unqualified)]
    public string P_19A { get; set; }
    [XmlElement("P_19B", Form = XmlSchemaForm.Unqualified)]
    public string P_19B { get; set; }
    [XmlElement("P_19C", Form = XmlSchemaForm.Unqualified)]
    public string P_19C { get; set; }
    [XmlElement("P_20", Form = XmlSchemaForm.Unqualified)]
    public bool? P_20 { get; set; }
    [XmlElement("P_21", Form = XmlSchemaForm.Unqualified)]
    public bool? P_21 { get; set; }
    [XmlElement("P_21A", Form = XmlSchemaForm.Unqualified)]
    public string P_21A { get; set; }
    [XmlElement("P_21B", Form = XmlSchemaForm.Unqualified)]
    public string P_21B { get; set; }
    [XmlElement("P_21C", Form = XmlSchemaForm.Unqualified)]
    public string P_21C { get; set; }
    [XmlElement("P_22", Form = XmlSchemaForm.Unqualified)]
    public bool? P_22 { get; set; }
    [XmlElement("P_23", Form = XmlSchemaForm.Unqualified)]
    public bool? P_23 { get; set; }
    [XmlElement("P_106E_2", Form = XmlSchemaForm.Unqualified)]
    public bool? P_106E_2 { get; set; }
    [XmlElement("P_106E_3", Form = XmlSchemaForm.Unqualified)]
    public bool? P_106E_3 { get; set; }
    [XmlElement("P_106E_3A", Form = XmlSchemaForm.Unqualified)]
    public string P_106E_3A { get; set; }

    /// <summary>
    /// RodzajFaktury is a plain string with no enumeration, so any value read is accepted and
    /// written back unchanged.
    /// </summary>
    [XmlElement("RodzajFaktury", Form = XmlSchemaForm.Unqualified)]
    public string RodzajFaktury { get; set; }

    /// <summary>
    /// PrzyczynaKorekty and NrFaKorygowanej are optional free text, left out when null, with no
    /// check that they appear together.
    /// </summary>
    [XmlElement("PrzyczynaKorekty", Form = XmlSchemaForm.Unqualified)]
    public string PrzyczynaKorekty { get; set; }

    [XmlElement("NrFaKorygowanej", Form = XmlSchemaForm.Unqualified)]
    public string NrFaKorygowanej { get; set; }

    /// <summary>
    /// XmlIgnore keeps the serializer away from this list, so after deserialization it is still the
    /// empty list it starts as. The parsed lines sit in JpkFaDocument.FakturaWiersze as siblings of
    /// the invoices, and they only get here if other code sets or fills Wiersze.
    /// </summary>
    [XmlIgnore]
    public List<FakturaWierszRecord> Wiersze { get; set; } = new();
}
