/*
 * Turns one invoice record of a parsed JPK_FA document into an FA(3) Faktura object graph. Map
 * fills the FA section from scalar fields, then adds correction data, lines and a matching order,
 * finding the corrected invoice and the order in the same document by invoice number. The helpers
 * follow the XmlSerializer model of the FA(3) types: optional values are emitted only when their
 * Specified flag is set. Choice elements are written as parallel Items and ItemsElementName
 * arrays, so each Items entry must line up with the element name at the same index. Tax rates are
 * matched against the XmlEnum names of TStawkaPodatku by reflection.
 */
using System.Globalization;
using System.Reflection;
using System.Xml.Serialization;
using ElraRix.Utils;
using ElraRix.WorkerLib.Plugins.JpkFaXmlPlugin.Models;

namespace ElraRix.WorkerLib.Plugins.JpkFaXmlPlugin
{
    /// <summary>
    /// Przekształca fakturę z pliku JPK_FA w strukturę FA(3). Sprzedawcę (Podmiot1) uzupełnia
    /// później KsefInvoiceProcessor z aktywnej konfiguracji sprzedawcy.
    /// </summary>
    public static class JpkFaToFa3Mapper
    {
        /// <summary>
        /// Tworzy fakturę FA(3) z rekordu Faktura dokumentu JPK_FA (z przypisanymi wierszami).
        /// </summary>
        public static Faktura Map(FakturaRecord record, JpkFaDocument document)
        {
            var fa = new FakturaFA
            {
                KodWaluty = FakturaHelper.ParseCurrencyCode(record.KodWaluty),
                P_1 = record.P_1,
                P_2 = record.P_2A,
                P_15 = record.P_15,
                Adnotacje = MapAdnotacje(record),
                RodzajFaktury = MapRodzajFaktury(record.RodzajFaktury)
            };

            if (record.P_6.HasValue)
            {
                // P_6 is copied only when present; otherwise Item stays unset.
                fa.Item = record.P_6.Value;
            }

            MapSums(record, fa);

            // Correction data is added only when the kind maps to KOR, that is when RodzajFaktury
            // reads KOREKTA after trimming and upper-casing.
            if (fa.RodzajFaktury == TRodzajFaktury.KOR)
            {
                if (!string.IsNullOrWhiteSpace(record.PrzyczynaKorekty))
                {
                    fa.PrzyczynaKorekty = record.PrzyczynaKorekty;
                }

                // JPK_FA does not carry the corrected invoice's issue date or KSeF number. The date
                // is taken from that invoice when it is in the same file, otherwise from the
                // correction itself, and the corrected invoice is marked as issued outside KSeF.
                var corrected = document.Faktury.FirstOrDefault(f =>
                    string.Equals(f.P_2A, record.NrFaKorygowanej, StringComparison.OrdinalIgnoreCase));
                fa.DaneFaKorygowanej = new[]
                {
                    new FakturaFADaneFaKorygowanej
                    {
                        DataWystFaKorygowanej = corrected?.P_1 ?? record.P_1,
                        NrFaKorygowanej = record.NrFaKorygowanej,
                        Items = new object[] { (sbyte)1 },
                        ItemsElementName = new[] { ItemsChoiceType6.NrKSeFN }
                    }
                };
            }

            if (record.Wiersze.Count > 0)
            {
                // NrWierszaFa comes from the position in Wiersze, so the first row gets 1; with no
                // rows FaWiersz stays unset.
                fa.FaWiersz = record.Wiersze.Select((w, i) => MapWiersz(w, i + 1)).ToArray();
            }

            // An order is attached when its P_2B equals this invoice's P_2A, ignoring case; only
            // the first match is used, and without one Zamowienie stays unset.
            var zamowienie = document.Zamowienia.FirstOrDefault(z =>
                string.Equals(z.P_2B, record.P_2A, StringComparison.OrdinalIgnoreCase));
            if (zamowienie != null)
            {
                fa.Zamowienie = MapZamowienie(zamowienie);
            }

            return new Faktura
            {
                Naglowek = FakturaHelper.CreateStandardNaglowek(),
                Podmiot2 = MapPodmiot2(record),
                Fa = fa
            };
        }

        /// <summary>
        /// Builds the buyer's identification from P_5A as prefix and P_5B as number, both trimmed
        /// and the prefix upper-cased, so " de " is compared as "DE". No number gives BrakID, no
        /// prefix or PL gives NIP, a prefix that parses as TKodyKrajowUE gives KodUE plus NrVatUE,
        /// and anything else gives KodKraju plus NrID.
        /// </summary>
        private static FakturaPodmiot2 MapPodmiot2(FakturaRecord record)
        {
            var prefix = record.P_5A?.Trim().ToUpperInvariant();
            var number = record.P_5B?.Trim();
            var dane = new TPodmiot2 { Nazwa = record.P_3A };

            if (string.IsNullOrEmpty(number))
            {
                dane.Items = new object[] { (sbyte)1 };
                dane.ItemsElementName = new[] { ItemsChoiceType.BrakID };
            }
            else if (string.IsNullOrEmpty(prefix) || prefix == "PL")
            {
                // Dashes and spaces are stripped only for NIP, so "12-34 56" becomes "123456"; the
                // other forms keep the number as given.
                dane.Items = new object[] { number.Replace("-", "").Replace(" ", "") };
                dane.ItemsElementName = new[] { ItemsChoiceType.NIP };
            }
            else if (Enum.TryParse<TKodyKrajowUE>(prefix, out var kodUe))
            {
                dane.Items = new object[] { kodUe, number };
                dane.ItemsElementName = new[] { ItemsChoiceType.KodUE, ItemsChoiceType.NrVatUE };
            }
            else
            {
                // A prefix that is neither PL nor an EU code is looked up in TKodKraju, falling
                // back to PL when no member has that name.
                dane.Items = new object[] { ParseKodKraju(prefix), number };
                dane.ItemsElementName = new[] { ItemsChoiceType.KodKraju, ItemsChoiceType.NrID };
            }

            // JST and GV are set to Item2 for every buyer.
            var podmiot2 = new FakturaPodmiot2
            {
                DaneIdentyfikacyjne = dane,
                JST = FakturaPodmiot2JST.Item2,
                GV = FakturaPodmiot2GV.Item2
            };

            if (!string.IsNullOrWhiteSpace(record.P_3B))
            {
                // The address country comes from the same prefix, so a missing or unknown prefix
                // gives PL; the whole P_3B text goes into AdresL1.
                podmiot2.Adres = new TAdres
                {
                    KodKraju = ParseKodKraju(prefix),
                    AdresL1 = record.P_3B
                };
            }

            return podmiot2;
        }

        /// <summary>
        /// The first four P_13/P_14 pairs and P_13_5 are always written, as 0 when the record lacks
        /// them; the W variants, P_14_5, P_13_6_1 and P_13_7 are written only when present, by
        /// setting their Specified flag.
        /// </summary>
        private static void MapSums(FakturaRecord record, FakturaFA fa)
        {
            fa.P_13_1 = record.P_13_1 ?? 0m;
            fa.P_14_1 = record.P_14_1 ?? 0m;
            if (record.P_14_1W.HasValue) { fa.P_14_1W = record.P_14_1W.Value; fa.P_14_1WSpecified = true; }

            fa.P_13_2 = record.P_13_2 ?? 0m;
            fa.P_14_2 = record.P_14_2 ?? 0m;
            if (record.P_14_2W.HasValue) { fa.P_14_2W = record.P_14_2W.Value; fa.P_14_2WSpecified = true; }

            fa.P_13_3 = record.P_13_3 ?? 0m;
            fa.P_14_3 = record.P_14_3 ?? 0m;
            if (record.P_14_3W.HasValue) { fa.P_14_3W = record.P_14_3W.Value; fa.P_14_3WSpecified = true; }

            fa.P_13_4 = record.P_13_4 ?? 0m;
            fa.P_14_4 = record.P_14_4 ?? 0m;
            if (record.P_14_4W.HasValue) { fa.P_14_4W = record.P_14_4W.Value; fa.P_14_4WSpecified = true; }

            fa.P_13_5 = record.P_13_5 ?? 0m;
            if (record.P_14_5.HasValue) { fa.P_14_5 = record.P_14_5.Value; fa.P_14_5Specified = true; }

            // JPK_FA P_13_6 is the whole 0% base; FA(3) splits it, and the domestic 0% is P_13_6_1.
            if (record.P_13_6.HasValue) { fa.P_13_6_1 = record.P_13_6.Value; fa.P_13_6_1Specified = true; }
            if (record.P_13_7.HasValue) { fa.P_13_7 = record.P_13_7.Value; fa.P_13_7Specified = true; }
        }

        /// <summary>
        /// P_20 (egzekucja) i P_21 (przedstawiciel podatkowy) nie mają odpowiednika w adnotacjach FA(3).
        /// </summary>
        private static FakturaFAAdnotacje MapAdnotacje(FakturaRecord record)
        {
            // Starts from FakturaHelper's standard annotations and overwrites only the flags and
            // elements taken from the record; everything else keeps the helper's values.
            var adnotacje = FakturaHelper.CreateStandardAdnotacje();
            adnotacje.P_16 = Flag(record.P_16);
            adnotacje.P_17 = Flag(record.P_17);
            adnotacje.P_18 = Flag(record.P_18);
            adnotacje.P_18A = Flag(record.P_18A);
            adnotacje.P_23 = Flag(record.P_23);

            // Zwolnienie is written only when P_19 is true. The basis is the first non-blank of
            // P_19A and P_19B, and otherwise P_19C, even when that is blank. For example, an empty
            // P_19A and a P_19B of "x" give the names (P_19, P_19B) with the values (1, "x").
            if (record.P_19 == true)
            {
                var (element, basis) =
                    !string.IsNullOrWhiteSpace(record.P_19A) ? (ItemsChoiceType2.P_19A, record.P_19A) :
                    !string.IsNullOrWhiteSpace(record.P_19B) ? (ItemsChoiceType2.P_19B, record.P_19B) :
                    (ItemsChoiceType2.P_19C, record.P_19C);
                adnotacje.Zwolnienie = new FakturaFAAdnotacjeZwolnienie
                {
                    Items = new object[] { (sbyte)1, basis },
                    ItemsElementName = new[] { ItemsChoiceType2.P_19, element }
                };
            }

            if (record.P_22 == true)
            {
                // FA(3) also wants P_42_5 and the vehicle data, which JPK_FA does not carry, so
                // such an invoice fails schema validation and is reported.
                adnotacje.NoweSrodkiTransportu = new FakturaFAAdnotacjeNoweSrodkiTransportu
                {
                    Items = new object[] { (sbyte)1 },
                    ItemsElementName = new[] { ItemsChoiceType4.P_22 }
                };
            }

            // P_106E_2 wins over P_106E_3. For P_106E_3 the kind comes from a case-insensitive
            // substring test on P_106E_3A, "dzieł" checked before "kolekcjon". P_PMarzy_3_1 is
            // used when neither appears or P_106E_3A is null.
            if (record.P_106E_2 == true || record.P_106E_3 == true)
            {
                var kind = record.P_106E_2 == true ? ItemsChoiceType5.P_PMarzy_2
                    : record.P_106E_3A?.Contains("dzieł", StringComparison.OrdinalIgnoreCase) == true ? ItemsChoiceType5.P_PMarzy_3_2
                    : record.P_106E_3A?.Contains("kolekcjon", StringComparison.OrdinalIgnoreCase) == true ? ItemsChoiceType5.P_PMarzy_3_3
                    : ItemsChoiceType5.P_PMarzy_3_1;
                // Both values are 1, one for the P_PMarzy marker and one for the chosen kind.
                adnotacje.PMarzy = new FakturaFAAdnotacjePMarzy
                {
                    Items = new sbyte[] { 1, 1 },
                    ItemsElementName = new[] { ItemsChoiceType5.P_PMarzy, kind }
                };
            }

            return adnotacje;
        }

        private static TRodzajFaktury MapRodzajFaktury(string? rodzaj)
        {
            // Trimmed and upper-cased first, so " korekta " maps to KOR; null, empty or any other
            // text becomes VAT.
            return rodzaj?.Trim().ToUpperInvariant() switch
            {
                "KOREKTA" => TRodzajFaktury.KOR,
                "ZAL" => TRodzajFaktury.ZAL,
                _ => TRodzajFaktury.VAT
            };
        }

        private static FakturaFAFaWiersz MapWiersz(FakturaWierszRecord w, int number)
        {
            var line = new FakturaFAFaWiersz
            {
                NrWierszaFa = number.ToString(CultureInfo.InvariantCulture),
                P_7 = w.P_7,
                P_8A = w.P_8A
            };

            if (w.P_8B.HasValue) { line.P_8B = w.P_8B.Value; line.P_8BSpecified = true; }
            if (w.P_9A.HasValue) { line.P_9A = w.P_9A.Value; line.P_9ASpecified = true; }
            if (w.P_9B.HasValue) { line.P_9B = w.P_9B.Value; line.P_9BSpecified = true; }
            if (w.P_10.HasValue) { line.P_10 = w.P_10.Value; line.P_10Specified = true; }
            if (w.P_11.HasValue) { line.P_11 = w.P_11.Value; line.P_11Specified = true; }
            if (w.P_11A.HasValue) { line.P_11A = w.P_11A.Value; line.P_11ASpecified = true; }
            // A rate or P_12_XII value that does not parse is dropped without error, and its
            // element is not emitted.
            if (TryParseStawka(w.P_12, out var stawka)) { line.P_12 = stawka; line.P_12Specified = true; }
            if (TryParseDecimal(w.P_12_XII, out var xii)) { line.P_12_XII = xii; line.P_12_XIISpecified = true; }

            return line;
        }

        /// <summary>
        /// Order lines are numbered from 1 by position; P_9AZ, P_11NettoZ and P_11VatZ are always
        /// marked specified, so they are emitted even when zero.
        /// </summary>
        private static FakturaFAZamowienie MapZamowienie(ZamowienieRecord zamowienie)
        {
            return new FakturaFAZamowienie
            {
                WartoscZamowienia = zamowienie.WartoscZamowienia,
                ZamowienieWiersz = zamowienie.Wiersze.Select((w, i) =>
                {
                    var line = new FakturaFAZamowienieZamowienieWiersz
                    {
                        NrWierszaZam = (i + 1).ToString(CultureInfo.InvariantCulture),
                        P_7Z = w.P_7,
                        P_8AZ = w.P_8A,
                        P_9AZ = w.P_9A,
                        P_9AZSpecified = true,
                        P_11NettoZ = w.P_11Zam,
                        P_11NettoZSpecified = true,
                        P_11VatZ = w.P_11VatZam,
                        P_11VatZSpecified = true
                    };
                    if (w.P_8B.HasValue) { line.P_8BZ = w.P_8B.Value; line.P_8BZSpecified = true; }
                    if (TryParseStawka(w.P_12Zam, out var stawka)) { line.P_12Z = stawka; line.P_12ZSpecified = true; }
                    if (TryParseDecimal(w.P_12Zam_XII, out var xii)) { line.P_12Z_XII = xii; line.P_12Z_XIISpecified = true; }
                    return line;
                }).ToArray()
            };
        }

        /// <summary>
        /// True gives 1; false and null both give 2.
        /// </summary>
        private static sbyte Flag(bool? value) => value == true ? (sbyte)1 : (sbyte)2;

        private static TKodKraju ParseKodKraju(string? kod)
        {
            // An empty or unknown code falls back to PL.
            return !string.IsNullOrEmpty(kod) && Enum.TryParse<TKodKraju>(kod, out var result) ? result : TKodKraju.PL;
        }

        private static bool TryParseDecimal(string? value, out decimal result)
        {
            // A comma becomes a dot before parsing with the invariant culture, so "12,5" reads as
            // 12.5 whatever the machine's locale; null fails and leaves 0.
            return decimal.TryParse(value?.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Stawki JPK_FA ("23", "8", "0", "zw", "np" ...) na TStawkaPodatku FA(3); "0" to krajowe
        /// 0% ("0 KR"), a "np" to "np I".
        /// </summary>
        private static bool TryParseStawka(string? value, out TStawkaPodatku result)
        {
            // Only the exact strings "0" and "np" are rewritten; any other value is compared as
            // trimmed, and null stays null and never matches.
            var code = value?.Trim() switch
            {
                "0" => "0 KR",
                "np" => "np I",
                var other => other
            };

            // Scans the public static fields of TStawkaPodatku on every call and compares the code
            // with each field's XmlEnum name, or its field name when it has none; the comparison
            // is exact and case-sensitive.
            foreach (var field in typeof(TStawkaPodatku).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var xmlName = field.GetCustomAttribute<XmlEnumAttribute>()?.Name ?? field.Name;
                if (xmlName == code)
                {
                    result = (TStawkaPodatku)field.GetValue(null)!;
                    return true;
                }
            }

            // With no match the caller gets the enum default and false, and leaves the field
            // unspecified.
            result = default;
            return false;
        }
    }
}
