/*
 * Describes a whole JPK_FA file for XmlSerializer: a root element named JPK that holds a header, a
 * subject, two control blocks and three repeated lists. Invoices, invoice lines and orders are all
 * direct children of the root. Invoice lines are therefore not nested under their invoice, while
 * order lines are nested inside each order. Every child element is written with no namespace
 * prefix.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ElraRix.WorkerLib.Plugins.JpkFaXmlPlugin.Models;

/// <summary>
/// Root JPK element for JPK_FA schema.
/// </summary>
[XmlRoot("JPK")]
public class JpkFaDocument
{
    [XmlElement("Naglowek", Form = XmlSchemaForm.Unqualified)]
    public NaglowekType Naglowek { get; set; }

    [XmlElement("Podmiot1", Form = XmlSchemaForm.Unqualified)]
    public PodmiotType Podmiot1 { get; set; }

    /// <summary>
    /// The control blocks hold counts and totals exactly as read or set; nothing here compares them
    /// with the lists.
    /// </summary>
    [XmlElement("FakturaCtrl", Form = XmlSchemaForm.Unqualified)]
    public FakturaCtrlType FakturaCtrl { get; set; }

    [XmlElement("ZamowienieCtrl", Form = XmlSchemaForm.Unqualified)]
    public ZamowienieCtrlType ZamowienieCtrl { get; set; }

    /// <summary>
    /// XmlElement on a list makes each item a repeated Faktura element directly under JPK, with no
    /// wrapping element. The list starts empty, so a file without invoices yields an empty list,
    /// not null.
    /// </summary>
    [XmlElement("Faktura", Form = XmlSchemaForm.Unqualified)]
    public List<FakturaRecord> Faktury { get; set; } = new();

    [XmlElement("FakturaWiersz", Form = XmlSchemaForm.Unqualified)]
    public List<FakturaWierszRecord> FakturaWiersze { get; set; } = new();

    [XmlElement("Zamowienie", Form = XmlSchemaForm.Unqualified)]
    public List<ZamowienieRecord> Zamowienia { get; set; } = new();
}

public class NaglowekType
{
    [XmlElement("KodFormularza", Form = XmlSchemaForm.Unqualified)]
    public KodFormularzaType KodFormularza { get; set; }

    /// <summary>
    /// Byte members accept only whole numbers from 0 to 255; any other text makes deserialization
    /// throw.
    /// </summary>
    [XmlElement("WariantFormularza", Form = XmlSchemaForm.Unqualified)]
    public byte WariantFormularza { get; set; }

    [XmlElement("CelZlozenia", Form = XmlSchemaForm.Unqualified)]
    public byte CelZlozenia { get; set; }

    /// <summary>Data i czas wytworzenia JPK.</summary>
    [XmlElement("DataWytworzeniaJPK", Form = XmlSchemaForm.Unqualified)]
    public System.DateTime DataWytworzeniaJPK { get; set; }

    /// <summary>Data rozpoczęcia okresu sprawozdawczego.</summary>
    [XmlElement("DataOd", Form = XmlSchemaForm.Unqualified)]
    public System.DateTime DataOd { get; set; }

    /// <summary>Data zakończenia okresu.</summary>
    [XmlElement("DataDo", Form = XmlSchemaForm.Unqualified)]
    public string DataDo { get; set; }

    /// <summary>
    /// KodUrzedu is kept as raw text with no format check.
    /// </summary>
    [XmlElement("KodUrzedu", Form = XmlSchemaForm.Unqualified)]
    public string KodUrzedu { get; set; }
}

/// <summary>
/// Maps the KodFormularza element: its two attributes go to kodSystemowy and wersjaSchemy, and its
/// text content goes to Value.
/// </summary>
public class KodFormularzaType
{
    [XmlAttribute("kodSystemowy")]
    public string KodSystemowy { get; set; }

    [XmlAttribute("wersjaSchemy")]
    public string WersjaSchemy { get; set; }

    [XmlText]
    public string Value { get; set; }
}

/// <summary>
/// A subject's NIP and full name may appear either directly or inside IdentyfikatorPodmiotu, and
/// both shapes deserialize into this one class.
/// </summary>
public class PodmiotType
{
    [XmlElement("NIP", Form = XmlSchemaForm.Unqualified)]
    public string NIP { get; set; }

    [XmlElement("PelnaNazwa", Form = XmlSchemaForm.Unqualified)]
    public string PelnaNazwa { get; set; }

    [XmlElement("Email", Form = XmlSchemaForm.Unqualified)]
    public string Email { get; set; }

    [XmlElement("IdentyfikatorPodmiotu", Form = XmlSchemaForm.Unqualified)]
    public IdentyfikatorPodmiotuType IdentyfikatorPodmiotu { get; set; }

    [XmlElement("AdresPodmiotu", Form = XmlSchemaForm.Unqualified)]
    public AdresPodmiotuType AdresPodmiotu { get; set; }

    /// <summary>
    /// Prefers the direct NIP and falls back to the nested one, returning null when neither exists.
    /// Because ?? tests only for null, an empty direct NIP wins over a filled nested one.
    /// </summary>
    [XmlIgnore]
    public string GetNIP => NIP ?? IdentyfikatorPodmiotu?.NIP;

    /// <summary>
    /// Uses the same fallback order as GetNIP, applied to the full name.
    /// </summary>
    [XmlIgnore]
    public string GetPelnaNazwa => PelnaNazwa ?? IdentyfikatorPodmiotu?.PelnaNazwa;
}

public class IdentyfikatorPodmiotuType
{
    [XmlElement("NIP", Form = XmlSchemaForm.Unqualified)]
    public string NIP { get; set; }

    [XmlElement("PelnaNazwa", Form = XmlSchemaForm.Unqualified)]
    public string PelnaNazwa { get; set; }
}

/// <summary>
/// Dowolna zawartość elementu <c>AdresPodmiotu</c>.
/// </summary>
public class AdresPodmiotuType
{
    /// <summary>
    /// XmlAnyElement collects the child elements of AdresPodmiotu unparsed, as XmlElement objects,
    /// and writes them back as they were. Addresses of any shape therefore pass through without a
    /// typed model.
    /// </summary>
    [XmlAnyElement]
    public XmlElement[] AnyElements { get; set; }
}

/// <summary>
/// A missing count or total element leaves 0 here rather than failing.
/// </summary>
public class FakturaCtrlType
{
    [XmlElement("LiczbaFaktur", Form = XmlSchemaForm.Unqualified)]
    public int LiczbaFaktur { get; set; }

    [XmlElement("WartoscFaktur", Form = XmlSchemaForm.Unqualified)]
    public decimal WartoscFaktur { get; set; }
}

public class ZamowienieCtrlType
{
    [XmlElement("LiczbaZamowien", Form = XmlSchemaForm.Unqualified)]
    public int LiczbaZamowien { get; set; }

    [XmlElement("WartoscZamowien", Form = XmlSchemaForm.Unqualified)]
    public decimal WartoscZamowien { get; set; }
}
