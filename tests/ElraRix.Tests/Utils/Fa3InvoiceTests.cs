/*
 * Builds FA(3) invoices with FakturaHelper and the generated serializer classes, writes them to
 * XML and validates them against the FA(3) schema through XmlSchemaValidator. CompleteInvoice adds
 * a seller, a buyer and a gross total to the template. Each test then breaks or extends one part
 * and checks the validation result or the read-back values. The last tests cover the annotation
 * setters and the country classification in PodmiotHelper.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ElraRix.Utils;

namespace ElraRix.Tests.Utils;

public class Fa3InvoiceTests
{
    /// <summary>
    /// Must equal the schema's target namespace; otherwise validation finds no matching
    /// declarations for the elements.
    /// </summary>
    private const string Fa3Namespace = "http://crd.gov.pl/wzor/2025/06/25/13775/";

    private static Faktura CompleteInvoice()
    {
        // The template supplies the header and the Fa defaults. Seller, buyer and the gross total
        // are set below.
        var faktura = FakturaHelper.CreateInvoiceTemplate("FV/1/2025", new DateTime(2025, 3, 14));
        faktura.Podmiot1 = new FakturaPodmiot1
        {
            DaneIdentyfikacyjne = new TPodmiot1 { NIP = "5261040828", Nazwa = "Sprzedawca Sp. z o.o." },
            Adres = new TAdres { KodKraju = TKodKraju.PL, AdresL1 = "ul. Prosta 1, 00-001 Warszawa" }
        };
        // The buyer's NIP goes through a choice. Items and ItemsElementName are parallel arrays,
        // so the value at index 0 is written as an NIP element.
        faktura.Podmiot2 = new FakturaPodmiot2
        {
            DaneIdentyfikacyjne = new TPodmiot2
            {
                Items = ["7740001454"],
                ItemsElementName = [ItemsChoiceType.NIP],
                Nazwa = "Nabywca S.A."
            },
            Adres = new TAdres { KodKraju = TKodKraju.PL, AdresL1 = "ul. Krzywa 2, 30-001 Kraków" },
            DaneKontaktowe = [new FakturaPodmiot2DaneKontaktowe { Email = "nabywca@example.com" }],
            JST = FakturaPodmiot2JST.Item2,
            GV = FakturaPodmiot2GV.Item2
        };
        faktura.Fa.P_15 = 123.00m;
        return faktura;
    }

    // Serialized as KsefInvoiceProcessor.SerializeFakturaToXml does: P_15ZK left out when zero,
    // the FA(3) namespace as default namespace.
    private static string Serialize(Faktura faktura)
    {
        var overrides = new XmlAttributeOverrides();
        // Only a zero P_15ZK is dropped, because the override is added in that case alone; any
        // other value is written.
        if (faktura.Fa != null && faktura.Fa.P_15ZK == 0m)
            overrides.Add(typeof(FakturaFA), nameof(FakturaFA.P_15ZK), new XmlAttributes { XmlIgnore = true });

        var serializer = new XmlSerializer(typeof(Faktura), overrides);
        var namespaces = new XmlSerializerNamespaces();
        // An empty prefix makes the FA(3) namespace the default, so elements are written without
        // prefixes.
        namespaces.Add(string.Empty, Fa3Namespace);
        var builder = new StringBuilder();
        // The using block disposes the writer, which flushes its output into the builder. Reading
        // the builder before that could give incomplete XML.
        using (var writer = XmlWriter.Create(builder, new XmlWriterSettings { Indent = true }))
            serializer.Serialize(writer, faktura, namespaces);
        return builder.ToString();
    }

    [Fact]
    public void TemplateWithSellerAndBuyer_IsSchemaValid_AndReadsBack()
    {
        var xml = Serialize(CompleteInvoice());

        var result = new XmlSchemaValidator().ValidateWithDetails(xml);

        // On failure, the validator's message becomes the assertion text.
        Assert.True(result.IsValid, result.GetErrorMessage());
        // The XML is read back with a plain serializer, without overrides, to show that the
        // written document round-trips.
        var back = (Faktura)new XmlSerializer(typeof(Faktura)).Deserialize(new StringReader(xml))!;
        Assert.Equal("FV/1/2025", back.Fa.P_2);
        Assert.Equal("nabywca@example.com", back.Podmiot2.DaneKontaktowe[0].Email);
    }

    [Fact]
    public void InvoiceWithoutNumber_IsRejectedWithReadableMessage()
    {
        var faktura = CompleteInvoice();
        // With P_2 null, the serializer writes no P_2 element, so a required element is missing.
        // The message must name P_2 and contain the word linia.
        faktura.Fa.P_2 = null;

        var result = new XmlSchemaValidator().ValidateWithDetails(Serialize(faktura));

        Assert.False(result.IsValid);
        Assert.Contains("P_2", result.GetErrorMessage());
        Assert.Contains("linia", result.GetErrorMessage());
    }

    [Fact]
    public void AttachmentTable_IsWrittenInSchemaOrder()
    {
        var faktura = CompleteInvoice();
        // Every attachment level is filled: metadata, table metadata, column header, rows and sum.
        // Any element written out of the schema's sequence order would therefore fail validation.
        faktura.Zalacznik =
        [
            new FakturaBlokDanych
            {
                ZNaglowek = "Specyfikacja",
                MetaDane = [new FakturaBlokDanychMetaDane { ZKlucz = "Umowa", ZWartosc = "1/2025" }],
                Tabela =
                [
                    new FakturaBlokDanychTabela
                    {
                        TMetaDane = [new FakturaBlokDanychTabelaTMetaDane { TKlucz = "Dział", TWartosc = "Handel" }],
                        Opis = "Pozycje",
                        TNaglowek = [new FakturaBlokDanychTabelaKol { Typ = FakturaBlokDanychTabelaKolTyp.txt, NKom = new FakturaBlokDanychTabelaKolNKom { Value = "Nazwa" } }],
                        Wiersz = [new FakturaBlokDanychTabelaWiersz { WKom = ["Towar A"] }],
                        Suma = ["1"]
                    }
                ]
            }
        ];

        var result = new XmlSchemaValidator().ValidateWithDetails(Serialize(faktura));

        Assert.True(result.IsValid, result.GetErrorMessage());
    }

    [Fact]
    public void AnnotationSetters_WriteTheirFa3Fields()
    {
        var faktura = FakturaHelper.CreateInvoiceTemplate("FV/2/2025");

        faktura.SetSplitPayment(true);
        faktura.SetReverseCharge(true);
        faktura.SetSelfBilling(true);
        var adnotacje = faktura.Fa.Adnotacje;

        // Each setter writes 1 into its own field: split payment into P_18A, reverse charge into
        // P_18 and self-billing into P_17. P_16 is left untouched and keeps its 2.
        Assert.Equal((sbyte)1, adnotacje.P_18A);
        Assert.Equal((sbyte)1, adnotacje.P_18);
        Assert.Equal((sbyte)1, adnotacje.P_17);
        Assert.Equal((sbyte)2, adnotacje.P_16);
    }

    [Theory]
    [InlineData("pl", PodmiotHelper.PodmiotKrajType.Krajowy)]
    [InlineData(" DE ", PodmiotHelper.PodmiotKrajType.UE)]
    [InlineData("US", PodmiotHelper.PodmiotKrajType.PozaUE)]
    public void PodmiotHelper_TellsPlEuAndNonEuApart(string code, PodmiotHelper.PodmiotKrajType expected)
    {
        // The code is trimmed and compared without regard to case: pl is domestic, " DE " is EU
        // and US is outside the EU.
        Assert.Equal(expected, PodmiotHelper.GetPodmiotKrajType(code));
    }
}
