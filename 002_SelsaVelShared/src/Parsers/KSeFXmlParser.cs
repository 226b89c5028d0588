/*
 * Turns the text of a KSeF FA(3) invoice XML document into an InvoiceData object tree. Parse loads
 * the document and hands each top-level section of the root to its own private builder. Those
 * builders pass repeated or nested parts, such as addresses, contact lists, invoice lines,
 * payments, transports and attachment tables, to smaller builders. Most leaf values go through
 * GetValue and its typed wrappers, which search the main namespace first and the type-definitions
 * namespace second, and turn missing or unparseable text into null. Each assignment then keeps
 * that null or substitutes a fixed default, and the class holds no state between calls beyond its
 * two namespace constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SelsaVel.Shared.Models;

namespace SelsaVel.Shared.Parsers;

/// <summary>
/// Parser XML faktur KSeF typu FA(3)
/// </summary>
public class KSeFXmlParser
{
    /// <summary>
    /// Main namespace of the invoice schema. Every element lookup in this class, whether for a
    /// section, a list or a leaf, tries this namespace first.
    /// </summary>
    private static readonly XNamespace tns = "http://crd.gov.pl/wzor/2025/06/25/13775/";
    /// <summary>
    /// Second namespace, consulted only by GetValue when a leaf is not found under tns. Section and
    /// list elements are looked up under tns alone, so a section placed in this namespace is
    /// treated as absent.
    /// </summary>
    private static readonly XNamespace etd = "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2022/01/05/eD/DefinicjeTypy/";
    
    /// <summary>
    /// Parsuje XML faktury KSeF i zwraca strukturę danych
    /// </summary>
    public InvoiceData Parse(string xmlContent)
    {
        // XDocument.Parse throws on malformed text, and on a null string. The caller therefore
        // gets an exception rather than a partially filled InvoiceData.
        var doc = XDocument.Parse(xmlContent);
        // A document that parses but has no root element is rejected with a plain Exception.
        var root = doc.Root ?? throw new Exception("Brak elementu głównego");
        
        // Header, seller, buyer and details are always assigned and get empty default objects when
        // their section is missing. The authorized entity, footer and attachment below are
        // assigned only when their element exists.
        var invoice = new InvoiceData();
        
        // Nagłówek
        invoice.Header = ParseHeader(root.Element(tns + "Naglowek"));
        
        // Sprzedawca
        invoice.Seller = ParseSeller(root.Element(tns + "Podmiot1"));
        
        // Nabywca
        invoice.Buyer = ParseBuyer(root.Element(tns + "Podmiot2"));
        
        // Podmioty dodatkowe
        invoice.ThirdParties = ParseThirdParties(root.Elements(tns + "Podmiot3"));
        
        // Podmiot uprawniony
        var authorized = root.Element(tns + "PodmiotUpowazniony");
        // root.Element returns only the first match. A repeated section after the first is
        // therefore ignored, here and in every other single-valued lookup in this class.
        if (authorized != null)
        {
            invoice.AuthorizedEntity = ParseAuthorizedEntity(authorized);
        }
        
        // Szczegóły faktury
        invoice.Details = ParseInvoiceDetails(root.Element(tns + "Fa"));
        
        // Stopka
        var footer = root.Element(tns + "Stopka");
        if (footer != null)
        {
            invoice.Footer = ParseFooter(footer);
        }
        
        // Załącznik
        var attachment = root.Element(tns + "Zalacznik");
        if (attachment != null)
        {
            invoice.Attachment = ParseAttachment(attachment);
        }
        
        return invoice;
    }
    
    private HeaderData ParseHeader(XElement? element)
    {
        // A missing header yields a bare HeaderData with none of the fallbacks below applied. A
        // header that is present but empty gets variant 3 and the current time instead.
        if (element == null) return new HeaderData();
        
        var header = new HeaderData();
        
        var formCode = element.Element(tns + "KodFormularza");
        if (formCode != null)
        {
            // Value concatenates all text under the element. Both attributes are read without a
            // namespace, and a missing attribute becomes an empty string rather than null.
            header.FormCode = formCode.Value;
            header.SystemCode = formCode.Attribute("kodSystemowy")?.Value ?? "";
            header.SchemaVersion = formCode.Attribute("wersjaSchemy")?.Value ?? "";
        }
        
        // If WariantFormularza is absent or not an integer, the variant falls back to 3.
        header.FormVariant = GetIntValue(element, "WariantFormularza") ?? 3;
        // The creation timestamp must match the exact pattern in GetDateTimeValue, and fractional
        // seconds or an offset make it return null. The field then holds the clock time at parse,
        // so the same XML can give different results on different runs.
        header.InvoiceCreationDate = GetDateTimeValue(element, "DataWytworzeniaFa") ?? DateTime.Now;
        header.SystemInfo = GetValue(element, "SystemInfo");
        
        return header;
    }
    
    private SellerData ParseSeller(XElement? element)
    {
        // As with the header, a missing Podmiot1 gives an empty SellerData with no defaults
        // applied.
        if (element == null) return new SellerData();
        
        var seller = new SellerData();
        
        // Prefix i EORI
        seller.CountryPrefix = GetValue(element, "PrefiksPodatnika");
        seller.EORINumber = GetValue(element, "NrEORI");
        
        // Dane identyfikacyjne
        var ident = element.Element(tns + "DaneIdentyfikacyjne");
        if (ident != null)
        {
            // Seller NIP and Name become empty strings when missing, whereas the buyer parser
            // keeps nulls for the same fields.
            seller.NIP = GetValue(ident, "NIP") ?? "";
            seller.Name = GetValue(ident, "Nazwa") ?? "";
        }
        
        // Adres
        var address = element.Element(tns + "Adres");
        if (address != null)
        {
            seller.Address = ParseAddress(address);
        }
        
        // Adres korespondencyjny
        var corrAddress = element.Element(tns + "AdresKoresp");
        if (corrAddress != null)
        {
            seller.CorrespondenceAddress = ParseAddress(corrAddress);
        }
        
        // Dane kontaktowe
        seller.ContactDetails = ParseContactDetails(element.Elements(tns + "DaneKontaktowe"));
        
        // Status podatnika
        seller.TaxpayerStatus = GetIntValue(element, "StatusInfoPodatnika");
        
        return seller;
    }
    
    private BuyerData ParseBuyer(XElement? element)
    {
        if (element == null) return new BuyerData();
        
        var buyer = new BuyerData();
        
        buyer.EORINumber = GetValue(element, "NrEORI");
        
        // Dane identyfikacyjne
        var ident = element.Element(tns + "DaneIdentyfikacyjne");
        if (ident != null)
        {
            // Each identity field is read independently and left null when missing. Nothing here
            // checks that only one identification variant is filled.
            buyer.NIP = GetValue(ident, "NIP");
            buyer.EUCountryCode = GetValue(ident, "KodUE");
            buyer.EUVATNumber = GetValue(ident, "NrVatUE");
            buyer.CountryCode = GetValue(ident, "KodKraju");
            buyer.TaxID = GetValue(ident, "NrID");
            // NoTaxID is true only for a parsed value of exactly 1. Zero, other numbers, text or
            // absence all give false.
            buyer.NoTaxID = GetIntValue(ident, "BrakID") == 1;
            buyer.Name = GetValue(ident, "Nazwa");
        }
        
        // Adres
        var address = element.Element(tns + "Adres");
        if (address != null)
        {
            buyer.Address = ParseAddress(address);
        }
        
        // Adres korespondencyjny
        var corrAddress = element.Element(tns + "AdresKoresp");
        if (corrAddress != null)
        {
            buyer.CorrespondenceAddress = ParseAddress(corrAddress);
        }
        
        // Dane kontaktowe
        buyer.ContactDetails = ParseContactDetails(element.Elements(tns + "DaneKontaktowe"));
        
        // Numer klienta
        buyer.CustomerNumber = GetValue(element, "NrKlienta");
        
        // ID Nabywcy
        buyer.BuyerID = GetValue(element, "IDNabywcy");
        
        // Znacznik JST i GV
        buyer.JST = GetIntValue(element, "JST") ?? 2;
        // GV, like JST on the line above, falls back to 2 when absent or non-numeric. Any other
        // integer is stored as given without a range check.
        buyer.GV = GetIntValue(element, "GV") ?? 2;
        
        return buyer;
    }
    
    private List<ThirdPartyData> ParseThirdParties(IEnumerable<XElement> elements)
    {
        var result = new List<ThirdPartyData>();
        
        // Each Podmiot3 element becomes one ThirdPartyData, in document order. With no such
        // elements the list is empty.
        foreach (var element in elements)
        {
            var thirdParty = new ThirdPartyData();
            
            thirdParty.BuyerID = GetValue(element, "IDNabywcy");
            thirdParty.EORINumber = GetValue(element, "NrEORI");
            
            // Dane identyfikacyjne
            var ident = element.Element(tns + "DaneIdentyfikacyjne");
            if (ident != null)
            {
                thirdParty.NIP = GetValue(ident, "NIP");
                // IDWew is read only for third parties; the buyer parser has no equivalent field.
                thirdParty.InternalID = GetValue(ident, "IDWew");
                thirdParty.EUCountryCode = GetValue(ident, "KodUE");
                thirdParty.EUVATNumber = GetValue(ident, "NrVatUE");
                thirdParty.CountryCode = GetValue(ident, "KodKraju");
                thirdParty.TaxID = GetValue(ident, "NrID");
                thirdParty.NoTaxID = GetIntValue(ident, "BrakID") == 1;
                thirdParty.Name = GetValue(ident, "Nazwa");
            }
            
            // Adres
            var address = element.Element(tns + "Adres");
            if (address != null)
            {
                thirdParty.Address = ParseAddress(address);
            }
            
            // Adres korespondencyjny
            var corrAddress = element.Element(tns + "AdresKoresp");
            if (corrAddress != null)
            {
                thirdParty.CorrespondenceAddress = ParseAddress(corrAddress);
            }
            
            // Dane kontaktowe
            thirdParty.ContactDetails = ParseContactDetails(element.Elements(tns + "DaneKontaktowe"));
            
            thirdParty.Role = GetIntValue(element, "Rola");
            // RolaInna is parsed as an integer and then turned back into text. A non-integer value
            // therefore yields null, and a value written as 01 comes back as 1.
            thirdParty.OtherRole = GetIntValue(element, "RolaInna")?.ToString();
            thirdParty.RoleDescription = GetValue(element, "OpisRoli");
            // Udzial uses invariant-culture decimal parsing, so a point is the decimal separator
            // regardless of machine settings.
            thirdParty.Share = GetDecimalValue(element, "Udzial");
            thirdParty.CustomerNumber = GetValue(element, "NrKlienta");
            
            result.Add(thirdParty);
        }
        
        return result;
    }
    
    private AuthorizedEntityData ParseAuthorizedEntity(XElement element)
    {
        var entity = new AuthorizedEntityData();
        
        entity.EORINumber = GetValue(element, "NrEORI");
        
        var ident = element.Element(tns + "DaneIdentyfikacyjne");
        if (ident != null)
        {
            // Called only when PodmiotUpowazniony exists. As with the seller, NIP and Name default
            // to empty strings.
            entity.NIP = GetValue(ident, "NIP") ?? "";
            entity.Name = GetValue(ident, "Nazwa") ?? "";
        }
        
        var address = element.Element(tns + "Adres");
        if (address != null)
        {
            entity.Address = ParseAddress(address);
        }
        
        var corrAddress = element.Element(tns + "AdresKoresp");
        if (corrAddress != null)
        {
            entity.CorrespondenceAddress = ParseAddress(corrAddress);
        }
        
        // ParseContactDetails also accepts the EmailPU and TelefonPU child names, which lets this
        // entity share the common contact builder.
        entity.ContactDetails = ParseContactDetails(element.Elements(tns + "DaneKontaktowe"));
        // Unlike the third-party role, RolaPU falls back to 0 instead of staying null.
        entity.Role = GetIntValue(element, "RolaPU") ?? 0;
        
        return entity;
    }
    
    private AddressData ParseAddress(XElement element)
    {
        // A missing KodKraju defaults to PL and a missing AdresL1 to an empty string, while
        // AdresL2 and GLN stay null. A present but empty KodKraju gives an empty string, not PL,
        // because GetValue returns "" rather than null.
        return new AddressData
        {
            CountryCode = GetValue(element, "KodKraju") ?? "PL",
            AddressL1 = GetValue(element, "AdresL1") ?? "",
            AddressL2 = GetValue(element, "AdresL2"),
            GLN = GetValue(element, "GLN")
        };
    }
    
    private List<ContactData> ParseContactDetails(IEnumerable<XElement> elements)
    {
        var result = new List<ContactData>();
        
        foreach (var element in elements)
        {
            // The unsuffixed Email and Telefon win when both forms exist, and the PU variants are
            // read only as fallbacks. An entry with neither form still yields a ContactData, with
            // both values null.
            var contact = new ContactData
            {
                Email = GetValue(element, "Email") ?? GetValue(element, "EmailPU"),
                Phone = GetValue(element, "Telefon") ?? GetValue(element, "TelefonPU")
            };
            
            result.Add(contact);
        }
        
        return result;
    }
    
    private InvoiceDetailsData ParseInvoiceDetails(XElement? element)
    {
        // A missing Fa yields an empty InvoiceDetailsData. None of the defaults below (PLN, VAT,
        // current date) are applied in that case.
        if (element == null) return new InvoiceDetailsData();
        
        var details = new InvoiceDetailsData();
        
        // Podstawowe dane
        details.Currency = GetValue(element, "KodWaluty") ?? "PLN";
        // Currency defaults to PLN. An absent or unparseable P_1 becomes the current date and
        // time. A date-only value gives midnight of that day.
        details.IssueDate = GetDateValue(element, "P_1") ?? DateTime.Now;
        details.IssuePlace = GetValue(element, "P_1M");
        // A missing invoice number becomes an empty string, so callers cannot tell it apart from
        // an empty element.
        details.InvoiceNumber = GetValue(element, "P_2") ?? "";
        
        // WZ
        details.DeliveryNotes = element.Elements(tns + "WZ")
            .Select(e => e.Value)
            .ToList();
        
        // Daty i okresy
        details.DeliveryDate = GetDateValue(element, "P_6");
        
        var invoicePeriod = element.Element(tns + "OkresFa");
        if (invoicePeriod != null)
        {
            // Each bound of OkresFa that is missing or unparseable is replaced by the current time
            // on its own. For example, a period with only P_6_Od gets To set to now.
            details.InvoicePeriod = new DatePeriod
            {
                From = GetDateValue(invoicePeriod, "P_6_Od") ?? DateTime.Now,
                To = GetDateValue(invoicePeriod, "P_6_Do") ?? DateTime.Now
            };
        }
        
        // Stawki VAT
        details.Tax23 = ParseTaxSummary(element, "P_13_1", "P_14_1", "P_14_1W");
        // Each ParseTaxSummary call pairs a net field with a tax field and an optional PLN tax
        // field. For example, Tax8 reads P_13_2, P_14_2 and P_14_2W, and Tax23 on the line above
        // follows the same pattern with the _1 fields.
        details.Tax8 = ParseTaxSummary(element, "P_13_2", "P_14_2", "P_14_2W");
        details.Tax5 = ParseTaxSummary(element, "P_13_3", "P_14_3", "P_14_3W");
        details.Tax4 = ParseTaxSummary(element, "P_13_4", "P_14_4", "P_14_4W");
        // SpecialProcedure passes null for the PLN field, so its TaxAmountInPLN is always null.
        details.SpecialProcedure = ParseTaxSummary(element, "P_13_5", "P_14_5", null);
        
        // Kwoty netto
        details.NetAmount0KR = GetDecimalValue(element, "P_13_6_1");
        // These net-only amounts stay null when absent or unparseable. No zero default is applied,
        // unlike the P_15 total below, which falls back to 0.
        details.NetAmount0WDT = GetDecimalValue(element, "P_13_6_2");
        details.NetAmount0EX = GetDecimalValue(element, "P_13_6_3");
        details.NetAmountExempt = GetDecimalValue(element, "P_13_7");
        details.NetAmountOutsidePoland = GetDecimalValue(element, "P_13_8");
        details.NetAmountArt100 = GetDecimalValue(element, "P_13_9");
        details.NetAmountReverseCharge = GetDecimalValue(element, "P_13_10");
        details.NetAmountMargin = GetDecimalValue(element, "P_13_11");
        
        // Kwota zapłaty
        details.TotalAmount = GetDecimalValue(element, "P_15") ?? 0;
        
        // Kurs waluty
        details.ExchangeRate = GetDecimalValue(element, "KursWalutyZ");
        
        // Adnotacje
        var annotations = element.Element(tns + "Adnotacje");
        // When Adnotacje is absent, ParseAnnotations is not called, so its fallback values of 2
        // are never applied.
        if (annotations != null)
        {
            details.Annotations = ParseAnnotations(annotations);
        }
        
        // Rodzaj faktury
        details.InvoiceType = GetValue(element, "RodzajFaktury") ?? "VAT";
        
        // Korekta
        if (details.InvoiceType.StartsWith("KOR"))
        {
            // Correction data is read from this same Fa element, not a child, and only when
            // RodzajFaktury begins with KOR. The check is case-sensitive, and a missing type has
            // already become VAT, so an invoice without RodzajFaktury is never parsed as a
            // correction.
            details.Correction = ParseCorrectionData(element);
        }
        
        // Zaliczki częściowe
        details.PartialAdvancePayments = ParsePartialAdvancePayments(
            element.Elements(tns + "ZaliczkaCzesciowa"));
        
        // Pola FP i TP
        details.FP = GetIntValue(element, "FP") == 1;
        // FP and TP, like ZwrotAkcyzy below, are true only when the element parses to exactly 1.
        details.TP = GetIntValue(element, "TP") == 1;
        
        // Dodatkowy opis
        details.AdditionalDescriptions = ParseKeyValues(element.Elements(tns + "DodatkowyOpis"));
        
        // Faktura zaliczkowa
        details.AdvanceInvoices = ParseAdvanceInvoiceReferences(
            element.Elements(tns + "FakturaZaliczkowa"));
        
        // Zwrot akcyzy
        details.ExciseRefund = GetIntValue(element, "ZwrotAkcyzy") == 1;
        
        // Wiersze faktury
        details.Lines = ParseInvoiceLines(element.Elements(tns + "FaWiersz"));
        
        // Rozliczenie
        var settlement = element.Element(tns + "Rozliczenie");
        // Settlement, payment, transaction terms and order are each parsed only when their element
        // exists. Otherwise this method does not assign those properties.
        if (settlement != null)
        {
            details.Settlement = ParseSettlement(settlement);
        }
        
        // Płatność
        var payment = element.Element(tns + "Platnosc");
        if (payment != null)
        {
            details.Payment = ParsePayment(payment);
        }
        
        // Warunki transakcji
        var transactionTerms = element.Element(tns + "WarunkiTransakcji");
        if (transactionTerms != null)
        {
            details.TransactionTerms = ParseTransactionTerms(transactionTerms);
        }
        
        // Zamówienie
        var order = element.Element(tns + "Zamowienie");
        if (order != null)
        {
            details.Order = ParseOrder(order);
        }
        
        return details;
    }
    
    private TaxSummary? ParseTaxSummary(XElement element, string netField, string taxField, string? taxInPLNField)
    {
        // Both amounts go through invariant decimal parsing, and a value that fails to parse
        // counts as absent.
        var net = GetDecimalValue(element, netField);
        var tax = GetDecimalValue(element, taxField);
        
        // The summary is dropped only when both the net and tax fields are absent or unparseable.
        // If just one exists, the other becomes 0; for example, net 100.00 with no tax field gives
        // NetAmount 100.00 and TaxAmount 0.
        if (net == null && tax == null) return null;
        
        return new TaxSummary
        {
            NetAmount = net ?? 0,
            TaxAmount = tax ?? 0,
            TaxAmountInPLN = taxInPLNField != null ? GetDecimalValue(element, taxInPLNField) : null
        };
    }
    
    private AnnotationsData ParseAnnotations(XElement element)
    {
        var annotations = new AnnotationsData();
        
        // Each of these four flags falls back to 2 when absent or non-numeric. Any other integer
        // is stored as given.
        annotations.CashAccounting = GetIntValue(element, "P_16") ?? 2;
        annotations.SelfBilling = GetIntValue(element, "P_17") ?? 2;
        annotations.ReverseCharge = GetIntValue(element, "P_18") ?? 2;
        annotations.SplitPayment = GetIntValue(element, "P_18A") ?? 2;
        
        // Zwolnienie
        var exemption = element.Element(tns + "Zwolnienie");
        if (exemption != null)
        {
            // HasExemption is true only when P_19 equals 1. The three legal-basis texts are copied
            // independently of that flag and of each other.
            annotations.Exemption.HasExemption = GetIntValue(exemption, "P_19") == 1;
            annotations.Exemption.LegalBasisUstawy = GetValue(exemption, "P_19A");
            annotations.Exemption.LegalBasisDyrektywy = GetValue(exemption, "P_19B");
            annotations.Exemption.OtherLegalBasis = GetValue(exemption, "P_19C");
        }
        
        // Nowe środki transportu
        var newMeans = element.Element(tns + "NoweSrodkiTransportu");
        if (newMeans != null)
        {
            annotations.NewTransportMeans.HasNewTransportMeans = GetIntValue(newMeans, "P_22") == 1;
            // Art42_5 keeps the raw integer or null; it is not reduced to a boolean like P_22.
            annotations.NewTransportMeans.Art42_5 = GetIntValue(newMeans, "P_42_5");
            annotations.NewTransportMeans.TransportMeans = ParseTransportMeansDetails(
                newMeans.Elements(tns + "NowySrodekTransportu"));
        }
        
        // P_23 also falls back to 2, even though it sits outside the optional sub-blocks.
        annotations.SimplifiedProcedure = GetIntValue(element, "P_23") ?? 2;
        
        // Procedura marży
        var marginProcedure = element.Element(tns + "PMarzy");
        if (marginProcedure != null)
        {
            // Each of the five margin flags is true only when its own element parses to 1. They
            // are not checked against one another.
            annotations.MarginProcedure.HasMarginProcedure = GetIntValue(marginProcedure, "P_PMarzy") == 1;
            annotations.MarginProcedure.TravelAgency = GetIntValue(marginProcedure, "P_PMarzy_2") == 1;
            annotations.MarginProcedure.UsedGoods = GetIntValue(marginProcedure, "P_PMarzy_3_1") == 1;
            annotations.MarginProcedure.ArtWorks = GetIntValue(marginProcedure, "P_PMarzy_3_2") == 1;
            annotations.MarginProcedure.Collectibles = GetIntValue(marginProcedure, "P_PMarzy_3_3") == 1;
        }
        
        return annotations;
    }
    
    private List<TransportMeansDetails> ParseTransportMeansDetails(IEnumerable<XElement> elements)
    {
        var result = new List<TransportMeansDetails>();
        
        foreach (var means in elements)
        {
            // A missing P_22A becomes the current time and a missing line number becomes 0.
            // OperatingHours takes P_22C and falls back to P_22D only when P_22C is absent. All
            // identification fields stay raw text, including the production year.
            result.Add(new TransportMeansDetails
            {
                FirstUseDate = GetDateValue(means, "P_22A") ?? DateTime.Now,
                LineNumber = GetIntValue(means, "P_NrWierszaNST") ?? 0,
                Brand = GetValue(means, "P_22BMK"),
                Model = GetValue(means, "P_22BMD"),
                Color = GetValue(means, "P_22BK"),
                RegistrationNumber = GetValue(means, "P_22BNR"),
                ProductionYear = GetValue(means, "P_22BRP"),
                Mileage = GetValue(means, "P_22B"),
                VIN = GetValue(means, "P_22B1"),
                BodyNumber = GetValue(means, "P_22B2"),
                ChassisNumber = GetValue(means, "P_22B3"),
                FrameNumber = GetValue(means, "P_22B4"),
                Type = GetValue(means, "P_22BT"),
                OperatingHours = GetValue(means, "P_22C") ?? GetValue(means, "P_22D"),
                HullNumber = GetValue(means, "P_22C1"),
                SerialNumber = GetValue(means, "P_22D1")
            });
        }
        
        return result;
    }
    
    private CorrectionData ParseCorrectionData(XElement element)
    {
        var correction = new CorrectionData();
        
        // The element here is the Fa element passed by ParseInvoiceDetails, so these names are
        // looked up among the invoice's direct children.
        correction.CorrectionReason = GetValue(element, "PrzyczynaKorekty");
        // CorrectionType stays null when TypKorekty is absent or non-numeric.
        correction.CorrectionType = GetIntValue(element, "TypKorekty");
        
        // Dane faktury korygowanej
        correction.CorrectedInvoices = ParseCorrectedInvoiceReferences(
            element.Elements(tns + "DaneFaKorygowanej"));
        
        correction.CorrectedPeriod = GetValue(element, "OkresFaKorygowanej");
        correction.CorrectedInvoiceNumber = GetValue(element, "NrFaKorygowany");
        
        // Dane sprzed korekty
        var seller = element.Element(tns + "Podmiot1K");
        // The seller before correction keeps only NIP, name and address. Every other SellerData
        // field is left at what a new SellerData holds.
        if (seller != null)
        {
            var sellerData = new SellerData();
            var ident = seller.Element(tns + "DaneIdentyfikacyjne");
            if (ident != null)
            {
                sellerData.NIP = GetValue(ident, "NIP") ?? "";
                sellerData.Name = GetValue(ident, "Nazwa") ?? "";
            }
            var address = seller.Element(tns + "Adres");
            if (address != null) sellerData.Address = ParseAddress(address);
            correction.OriginalSeller = sellerData;
        }
        
        // OriginalBuyers is always assigned a list, which is empty when there are no Podmiot2K
        // elements. Each entry carries only NIP, name, address and IDNabywcy, with NIP and name
        // left null when missing.
        correction.OriginalBuyers = new List<BuyerData>();
        foreach (var buyer in element.Elements(tns + "Podmiot2K"))
        {
            var buyerData = new BuyerData();
            var ident = buyer.Element(tns + "DaneIdentyfikacyjne");
            if (ident != null)
            {
                buyerData.NIP = GetValue(ident, "NIP");
                buyerData.Name = GetValue(ident, "Nazwa");
            }
            var address = buyer.Element(tns + "Adres");
            if (address != null) buyerData.Address = ParseAddress(address);
            buyerData.BuyerID = GetValue(buyer, "IDNabywcy");
            correction.OriginalBuyers.Add(buyerData);
        }
        
        // The total and rate before correction stay null when absent; neither is given a zero
        // default.
        correction.TotalAmountBeforeCorrection = GetDecimalValue(element, "P_15ZK");
        correction.ExchangeRateBeforeCorrection = GetDecimalValue(element, "KursWalutyZK");
        
        return correction;
    }
    
    private List<CorrectedInvoiceReference> ParseCorrectedInvoiceReferences(IEnumerable<XElement> elements)
    {
        var result = new List<CorrectedInvoiceReference>();
        
        foreach (var element in elements)
        {
            // A missing issue date becomes the current time and a missing number an empty string.
            // HasKSeF is true only when NrKSeF parses to 1, and the KSeF number is stored
            // regardless of that flag.
            result.Add(new CorrectedInvoiceReference
            {
                IssueDate = GetDateValue(element, "DataWystFaKorygowanej") ?? DateTime.Now,
                InvoiceNumber = GetValue(element, "NrFaKorygowanej") ?? "",
                HasKSeF = GetIntValue(element, "NrKSeF") == 1,
                KSeFNumber = GetValue(element, "NrKSeFFaKorygowanej")
            });
        }
        
        return result;
    }
    
    private List<PartialAdvancePayment> ParsePartialAdvancePayments(IEnumerable<XElement> elements)
    {
        var result = new List<PartialAdvancePayment>();
        
        foreach (var element in elements)
        {
            // A missing P_6Z becomes the current time and a missing amount becomes 0. The exchange
            // rate stays null when absent.
            result.Add(new PartialAdvancePayment
            {
                PaymentDate = GetDateValue(element, "P_6Z") ?? DateTime.Now,
                Amount = GetDecimalValue(element, "P_15Z") ?? 0,
                ExchangeRate = GetDecimalValue(element, "KursWalutyZW")
            });
        }
        
        return result;
    }
    
    private List<KeyValue> ParseKeyValues(IEnumerable<XElement> elements)
    {
        var result = new List<KeyValue>();
        
        foreach (var element in elements)
        {
            // LineNumber stays null when NrWiersza is absent, while a missing key or value becomes
            // an empty string.
            result.Add(new KeyValue
            {
                LineNumber = GetIntValue(element, "NrWiersza"),
                Key = GetValue(element, "Klucz") ?? "",
                Value = GetValue(element, "Wartosc") ?? ""
            });
        }
        
        return result;
    }
    
    private List<AdvanceInvoiceReference> ParseAdvanceInvoiceReferences(IEnumerable<XElement> elements)
    {
        var result = new List<AdvanceInvoiceReference>();
        
        foreach (var element in elements)
        {
            // IsKSeF is the inverse of NrKSeFZN: it is false only when that element parses to 1.
            // An absent or non-numeric marker therefore gives true.
            result.Add(new AdvanceInvoiceReference
            {
                IsKSeF = GetIntValue(element, "NrKSeFZN") != 1,
                InvoiceNumber = GetValue(element, "NrFaZaliczkowej"),
                KSeFNumber = GetValue(element, "NrKSeFFaZaliczkowej")
            });
        }
        
        return result;
    }
    
    private List<InvoiceLineData> ParseInvoiceLines(IEnumerable<XElement> elements)
    {
        var result = new List<InvoiceLineData>();
        
        foreach (var element in elements)
        {
            // Only the line number has a default (0); every other field stays null or false when
            // its element is missing. Decimal fields use invariant parsing. P_12 is kept as raw
            // text, while P_12_XII is parsed as a decimal.
            result.Add(new InvoiceLineData
            {
                LineNumber = GetIntValue(element, "NrWierszaFa") ?? 0,
                UUID = GetValue(element, "UU_ID"),
                DeliveryDate = GetDateValue(element, "P_6A"),
                Name = GetValue(element, "P_7"),
                Index = GetValue(element, "Indeks"),
                GTIN = GetValue(element, "GTIN"),
                PKWiU = GetValue(element, "PKWiU"),
                CN = GetValue(element, "CN"),
                PKOB = GetValue(element, "PKOB"),
                Unit = GetValue(element, "P_8A"),
                Quantity = GetDecimalValue(element, "P_8B"),
                NetUnitPrice = GetDecimalValue(element, "P_9A"),
                GrossUnitPrice = GetDecimalValue(element, "P_9B"),
                Discount = GetDecimalValue(element, "P_10"),
                NetValue = GetDecimalValue(element, "P_11"),
                GrossValue = GetDecimalValue(element, "P_11A"),
                VATAmount = GetDecimalValue(element, "P_11Vat"),
                TaxRate = GetValue(element, "P_12"),
                TaxRateOSS = GetDecimalValue(element, "P_12_XII"),
                Annex15 = GetIntValue(element, "P_12_Zal_15") == 1,
                ExciseAmount = GetDecimalValue(element, "KwotaAkcyzy"),
                GTU = GetValue(element, "GTU"),
                Procedure = GetValue(element, "Procedura"),
                ExchangeRate = GetDecimalValue(element, "KursWaluty"),
                BeforeCorrection = GetIntValue(element, "StanPrzed") == 1
            });
        }
        
        return result;
    }
    
    private SettlementData ParseSettlement(XElement element)
    {
        // Charges and deductions keep all matching elements in order. An item missing its amount
        // gets 0, and one missing its reason gets an empty string. The totals are read as given
        // and are not recomputed from the items.
        return new SettlementData
        {
            Charges = element.Elements(tns + "Obciazenia")
                .Select(e => new ChargeItem
                {
                    Amount = GetDecimalValue(e, "Kwota") ?? 0,
                    Reason = GetValue(e, "Powod") ?? ""
                })
                .ToList(),
            TotalCharges = GetDecimalValue(element, "SumaObciazen"),
            Deductions = element.Elements(tns + "Odliczenia")
                .Select(e => new DeductionItem
                {
                    Amount = GetDecimalValue(e, "Kwota") ?? 0,
                    Reason = GetValue(e, "Powod") ?? ""
                })
                .ToList(),
            TotalDeductions = GetDecimalValue(element, "SumaOdliczen"),
            AmountToPay = GetDecimalValue(element, "DoZaplaty"),
            AmountToSettle = GetDecimalValue(element, "DoRozliczenia")
        };
    }
    
    private PaymentData ParsePayment(XElement element)
    {
        var payment = new PaymentData();
        
        // Paid is true only when Zaplacono parses to 1; any other value or absence gives false.
        payment.Paid = GetIntValue(element, "Zaplacono") == 1;
        payment.PaymentDate = GetDateValue(element, "DataZaplaty");
        // The indicator keeps the raw integer or null. Each ZaplataCzesciowa below gets amount 0
        // and the current time when its amount or date is missing.
        payment.PartialPaymentIndicator = GetIntValue(element, "ZnacznikZaplatyCzesciowej");
        
        // Zapłaty częściowe
        payment.PartialPayments = element.Elements(tns + "ZaplataCzesciowa")
            .Select(e => new PartialPayment
            {
                Amount = GetDecimalValue(e, "KwotaZaplatyCzesciowej") ?? 0,
                PaymentDate = GetDateValue(e, "DataZaplatyCzesciowej") ?? DateTime.Now,
                PaymentForm = GetIntValue(e, "FormaPlatnosci"),
                OtherPaymentForm = GetIntValue(e, "PlatnoscInna")?.ToString(),
                PaymentDescription = GetValue(e, "OpisPlatnosci")
            })
            .ToList();
        
        // Terminy
        payment.PaymentDeadlines = element.Elements(tns + "TerminPlatnosci")
            .Select(e => new PaymentDeadline
            {
                Deadline = GetDateValue(e, "Termin"),
                DeadlineDescription = e.Element(tns + "TerminOpis") is XElement desc
                    ? new DeadlineDescription
                    {
                        Quantity = GetIntValue(desc, "Ilosc") ?? 0,
                        Unit = GetValue(desc, "Jednostka") ?? "",
                        StartingEvent = GetValue(desc, "ZdarzeniePoczatkowe") ?? ""
                    }
                    : null
            })
            .ToList();
        
        // Forma płatności
        payment.PaymentForm = GetIntValue(element, "FormaPlatnosci");
        // The invoice-level payment form is read separately from the forms on partial payments
        // above. It uses the same integer-to-text conversion for PlatnoscInna, so non-integer text
        // becomes null. In the deadlines above, a TerminPlatnosci without TerminOpis gets a null
        // description, while a present one defaults to quantity 0 and empty unit and event.
        payment.OtherPaymentForm = GetIntValue(element, "PlatnoscInna")?.ToString();
        payment.PaymentDescription = GetValue(element, "OpisPlatnosci");
        
        // Rachunki bankowe
        payment.BankAccounts = element.Elements(tns + "RachunekBankowy")
            .Select(e => ParseBankAccount(e))
            .ToList();
        
        // Factor accounts use the same ParseBankAccount builder as the regular accounts. Each list
        // is empty rather than null when no matching element exists.
        payment.FactorAccounts = element.Elements(tns + "RachunekBankowyFaktora")
            .Select(e => ParseBankAccount(e))
            .ToList();
        
        // Skonto
        var discount = element.Element(tns + "Skonto");
        if (discount != null)
        {
            // WysokoscSkonta is kept as text and not parsed as a number. Both skonto fields
            // default to empty strings.
            payment.Discount = new DiscountData
            {
                Terms = GetValue(discount, "WarunkiSkonta") ?? "",
                Amount = GetValue(discount, "WysokoscSkonta") ?? ""
            };
        }
        
        // Link do płatności i IPKSeF
        payment.PaymentLink = GetValue(element, "LinkDoPlatnosci");
        // The payment link and IPKSeF are copied as raw text without any format check.
        payment.IPKSeF = GetValue(element, "IPKSeF");
        
        return payment;
    }
    
    private BankAccountData ParseBankAccount(XElement element)
    {
        // A missing account number becomes an empty string, while SWIFT, bank name and description
        // stay null. RachunekWlasnyBanku keeps the raw integer.
        return new BankAccountData
        {
            AccountNumber = GetValue(element, "NrRB") ?? "",
            SWIFT = GetValue(element, "SWIFT"),
            OwnAccountType = GetIntValue(element, "RachunekWlasnyBanku"),
            BankName = GetValue(element, "NazwaBanku"),
            AccountDescription = GetValue(element, "OpisRachunku")
        };
    }
    
    private TransactionTermsData ParseTransactionTerms(XElement element)
    {
        // Every list here is built from all matching children and is empty, not null, when none
        // exist. Batch numbers take each element's text directly under tns, without GetValue's
        // second-namespace fallback.
        return new TransactionTermsData
        {
            Contracts = element.Elements(tns + "Umowy")
                .Select(e => new ContractReference
                {
                    ContractDate = GetDateValue(e, "DataUmowy"),
                    ContractNumber = GetValue(e, "NrUmowy")
                })
                .ToList(),
            Orders = element.Elements(tns + "Zamowienia")
                .Select(e => new OrderReference
                {
                    OrderDate = GetDateValue(e, "DataZamowienia"),
                    OrderNumber = GetValue(e, "NrZamowienia")
                })
                .ToList(),
            BatchNumbers = element.Elements(tns + "NrPartiiTowaru")
                .Select(e => e.Value)
                .ToList(),
            DeliveryTerms = GetValue(element, "WarunkiDostawy"),
            ContractExchangeRate = GetDecimalValue(element, "KursUmowny"),
            ContractCurrency = GetValue(element, "WalutaUmowna"),
            Transports = element.Elements(tns + "Transport")
                .Select(e => ParseTransport(e))
                .ToList(),
            IntermediaryEntity = GetIntValue(element, "PodmiotPosredniczacy") == 1
        };
    }
    
    private TransportData ParseTransport(XElement element)
    {
        var transport = new TransportData();
        
        // TransportType keeps the raw integer. TransportInny is converted from integer to text, so
        // non-integer content becomes null.
        transport.TransportType = GetIntValue(element, "RodzajTransportu");
        transport.OtherTransportType = GetIntValue(element, "TransportInny")?.ToString();
        transport.OtherTransportDescription = GetValue(element, "OpisInnegoTransportu");
        
        // Przewoźnik
        var carrier = element.Element(tns + "Przewoznik");
        if (carrier != null)
        {
            var carrierData = new CarrierData();
            if (carrier.Element(tns + "DaneIdentyfikacyjne") != null)
            {
                // The carrier block is run through ParseBuyer to reuse its identification parsing,
                // so CarrierInfo also receives the buyer defaults, such as JST and GV of 2.
                // Without a DaneIdentyfikacyjne child, CarrierInfo is not assigned.
                carrierData.CarrierInfo = ParseBuyer(carrier);
            }
            var carrierAddress = carrier.Element(tns + "AdresPrzewoznika");
            if (carrierAddress != null)
            {
                carrierData.CarrierAddress = ParseAddress(carrierAddress);
            }
            transport.Carrier = carrierData;
        }
        
        transport.TransportOrderNumber = GetValue(element, "NrZleceniaTransportu");
        transport.CargoType = GetIntValue(element, "OpisLadunku");
        transport.OtherCargoType = GetIntValue(element, "LadunekInny")?.ToString();
        transport.OtherCargoDescription = GetValue(element, "OpisInnegoLadunku");
        transport.PackagingUnit = GetValue(element, "JednostkaOpakowania");
        // Both transport timestamps use the exact whole-second pattern ending in Z. Any other form
        // gives null rather than the current time.
        transport.TransportStartDateTime = GetDateTimeValue(element, "DataGodzRozpTransportu");
        transport.TransportEndDateTime = GetDateTimeValue(element, "DataGodzZakTransportu");
        
        // Wysyłka
        var shipFrom = element.Element(tns + "WysylkaZ");
        if (shipFrom != null)
        {
            transport.ShipFrom = ParseAddress(shipFrom);
        }
        
        // All WysylkaPrzez stops are kept in document order, each through ParseAddress and so with
        // the PL country default.
        transport.ShipVia = element.Elements(tns + "WysylkaPrzez")
            .Select(e => ParseAddress(e))
            .ToList();
        
        var shipTo = element.Element(tns + "WysylkaDo");
        if (shipTo != null)
        {
            transport.ShipTo = ParseAddress(shipTo);
        }
        
        return transport;
    }
    
    private OrderData ParseOrder(XElement element)
    {
        // OrderValue defaults to 0. Each order line mirrors ParseInvoiceLines under the Z-suffixed
        // element names, and only its line number defaults to 0.
        return new OrderData
        {
            OrderValue = GetDecimalValue(element, "WartoscZamowienia") ?? 0,
            OrderLines = element.Elements(tns + "ZamowienieWiersz")
                .Select(e => new OrderLineData
                {
                    LineNumber = GetIntValue(e, "NrWierszaZam") ?? 0,
                    UUID = GetValue(e, "UU_IDZ"),
                    Name = GetValue(e, "P_7Z"),
                    Index = GetValue(e, "IndeksZ"),
                    GTIN = GetValue(e, "GTINZ"),
                    PKWiU = GetValue(e, "PKWiUZ"),
                    CN = GetValue(e, "CNZ"),
                    PKOB = GetValue(e, "PKOBZ"),
                    Unit = GetValue(e, "P_8AZ"),
                    Quantity = GetDecimalValue(e, "P_8BZ"),
                    NetUnitPrice = GetDecimalValue(e, "P_9AZ"),
                    NetValue = GetDecimalValue(e, "P_11NettoZ"),
                    VATAmount = GetDecimalValue(e, "P_11VatZ"),
                    TaxRate = GetValue(e, "P_12Z"),
                    TaxRateOSS = GetDecimalValue(e, "P_12Z_XII"),
                    Annex15 = GetIntValue(e, "P_12Z_Zal_15") == 1,
                    GTU = GetValue(e, "GTUZ"),
                    Procedure = GetValue(e, "ProceduraZ"),
                    ExciseAmount = GetDecimalValue(e, "KwotaAkcyzyZ"),
                    BeforeCorrection = GetIntValue(e, "StanPrzedZ") == 1
                })
                .ToList()
        };
    }
    
    private FooterData ParseFooter(XElement element)
    {
        // Both footer lists keep every matching element in order. Their fields stay null when
        // missing.
        return new FooterData
        {
            Information = element.Elements(tns + "Informacje")
                .Select(e => new FooterInfo
                {
                    FooterText = GetValue(e, "StopkaFaktury")
                })
                .ToList(),
            Registries = element.Elements(tns + "Rejestry")
                .Select(e => new RegistryData
                {
                    FullName = GetValue(e, "PelnaNazwa"),
                    KRS = GetValue(e, "KRS"),
                    REGON = GetValue(e, "REGON"),
                    BDO = GetValue(e, "BDO")
                })
                .ToList()
        };
    }
    
    private AttachmentData ParseAttachment(XElement element)
    {
        var attachment = new AttachmentData();
        
        // Each BlokDanych becomes one DataBlock in document order. An attachment with none yields
        // an empty list.
        attachment.DataBlocks = element.Elements(tns + "BlokDanych")
            .Select(e => ParseDataBlock(e))
            .ToList();
        
        return attachment;
    }
    
    private DataBlock ParseDataBlock(XElement element)
    {
        var block = new DataBlock();
        
        // ZNaglowek stays null when missing. Metadata entries below default a missing key or value
        // to an empty string.
        block.Header = GetValue(element, "ZNaglowek");
        
        block.MetaData = element.Elements(tns + "MetaDane")
            .Select(e => new MetaData
            {
                Key = GetValue(e, "ZKlucz") ?? "",
                Value = GetValue(e, "ZWartosc") ?? ""
            })
            .ToList();
        
        var text = element.Element(tns + "Tekst");
        if (text != null)
        {
            // Text is set only when Tekst exists. Its paragraphs are the raw text of each Akapit,
            // read under tns only.
            block.Text = new TextData
            {
                Paragraphs = text.Elements(tns + "Akapit")
                    .Select(e => e.Value)
                    .ToList()
            };
        }
        
        block.Tables = element.Elements(tns + "Tabela")
            .Select(e => ParseTable(e))
            .ToList();
        
        return block;
    }
    
    private TableData ParseTable(XElement element)
    {
        var table = new TableData();
        
        // Table metadata uses its own T-prefixed key and value names but the same empty-string
        // defaults as block metadata.
        table.TableMetaData = element.Elements(tns + "TMetaDane")
            .Select(e => new MetaData
            {
                Key = GetValue(e, "TKlucz") ?? "",
                Value = GetValue(e, "TWartosc") ?? ""
            })
            .ToList();
        
        table.Description = GetValue(element, "Opis");
        
        var header = element.Element(tns + "TNaglowek");
        if (header != null)
        {
            // Columns are kept only when TNaglowek exists. The Typ attribute is read without a
            // namespace and defaults to txt, and NKom defaults to an empty string.
            table.Header = header.Elements(tns + "Kol")
                .Select(e => new TableColumn
                {
                    Type = e.Attribute("Typ")?.Value ?? "txt",
                    Content = GetValue(e, "NKom") ?? ""
                })
                .ToList();
        }
        
        // Each row's cells are the raw text of its WKom children, in order. A row's cell count
        // depends only on the XML and is not checked against the header.
        table.Rows = element.Elements(tns + "Wiersz")
            .Select(e => new TableRow
            {
                Cells = e.Elements(tns + "WKom")
                    .Select(c => c.Value)
                    .ToList()
            })
            .ToList();
        
        var summary = element.Element(tns + "Suma");
        if (summary != null)
        {
            // The summary row, when Suma exists, is built like a data row but from SKom children.
            table.Summary = new TableRow
            {
                Cells = summary.Elements(tns + "SKom")
                    .Select(c => c.Value)
                    .ToList()
            };
        }
        
        return table;
    }
    
    // Helper methods
    
    private string? GetValue(XElement parent, string elementName)
    {
        // The main namespace is tried first, and the second only when no matching child exists
        // there. Only direct children are searched, and when several match, the first one is used.
        var element = parent.Element(tns + elementName) ?? parent.Element(etd + elementName);
        // A missing element returns null, which the typed helpers treat as a failed parse. An
        // element that is present but empty returns an empty string, which also fails the numeric
        // and date parses but bypasses the ?? string defaults at call sites.
        return element?.Value;
    }
    
    private int? GetIntValue(XElement parent, string elementName)
    {
        var value = GetValue(parent, elementName);
        // int.TryParse uses the current culture and integer style. Surrounding whitespace and a
        // sign are accepted, but a decimal point is not, so 2 parses while 2.0 gives null.
        return int.TryParse(value, out var result) ? result : null;
    }
    
    private decimal? GetDecimalValue(XElement parent, string elementName)
    {
        var value = GetValue(parent, elementName);
        // NumberStyles.Any with the invariant culture accepts a sign, an exponent and commas as
        // group separators. So 1,234.50 becomes 1234.50, and 12,50 is read as 1250 rather than
        // 12.5.
        return decimal.TryParse(value, System.Globalization.NumberStyles.Any,
            System.Globalization.CultureInfo.InvariantCulture, out var result) ? result : null;
    }
    
    private DateTime? GetDateValue(XElement parent, string elementName)
    {
        var value = GetValue(parent, elementName);
        // Unlike the decimal helper, DateTime.TryParse here uses the current culture, so ambiguous
        // date text can be read differently under different machine settings. A year-month-day
        // value without a time gives midnight with unspecified kind.
        return DateTime.TryParse(value, out var result) ? result : null;
    }
    
    private DateTime? GetDateTimeValue(XElement parent, string elementName)
    {
        var value = GetValue(parent, elementName);
        // The T and Z in the pattern are matched as literal characters, so only whole-second
        // values ending in Z pass. AssumeUniversal treats the text as UTC and returns it already
        // converted to local time, so the following ToLocalTime leaves it unchanged.
        if (DateTime.TryParseExact(value, "yyyy-MM-ddTHH:mm:ssZ",
            System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.AssumeUniversal, out var result))
        {
            return result.ToLocalTime();
        }
        // Any mismatch, including an absent element, returns null. Callers decide whether to keep
        // that or fall back to the current time.
        return null;
    }
}
