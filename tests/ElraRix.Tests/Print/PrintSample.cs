/*
 * Supplies fixed test data for the print tests: a KSeF number string and a complete FA(3) invoice
 * in XML. A helper points PuppeteerSharp at an installed chromium. UseInstalledChromium only sets
 * a process environment variable, so it has to run before anything launches the browser.
 */
namespace ElraRix.Tests.Print;

/// <summary>
/// A small FA(3) invoice (valid against the FA(3) schema): one line, net 100.00 at 23% (VAT 23.00), gross 123.00.
/// </summary>
internal static class PrintSample
{
    /// <summary>
    /// Identifier that goes with Xml. It does not appear inside the XML text, so callers that need
    /// both pass them side by side.
    /// </summary>
    public const string KsefNumber = "5260250274-20260201-0100001234AB-CD";

    /// <summary>
    /// The closing quotes of this raw string literal sit at column zero, so no indentation is
    /// stripped and the text begins exactly with the XML declaration, which must come first in an
    /// XML document. The amounts agree: the one row has P_11 100.00 at P_12 23, which gives P_14_1
    /// 23.00, and P_13_1 plus P_14_1 gives P_15 123.00.
    /// </summary>
    public const string Xml = """
<?xml version="1.0" encoding="UTF-8"?>
<Faktura xmlns="http://crd.gov.pl/wzor/2025/06/25/13775/">
  <Naglowek>
    <KodFormularza kodSystemowy="FA (3)" wersjaSchemy="1-0E">FA</KodFormularza>
    <WariantFormularza>3</WariantFormularza>
    <DataWytworzeniaFa>2026-02-01T10:00:00Z</DataWytworzeniaFa>
    <SystemInfo>ElraRix</SystemInfo>
  </Naglowek>
  <Podmiot1>
    <DaneIdentyfikacyjne>
      <NIP>5260250274</NIP>
      <Nazwa>Sprzedawca Sp. z o.o.</Nazwa>
    </DaneIdentyfikacyjne>
    <Adres>
      <KodKraju>PL</KodKraju>
      <AdresL1>ul. Prosta 1</AdresL1>
      <AdresL2>00-001 Warszawa</AdresL2>
    </Adres>
  </Podmiot1>
  <Podmiot2>
    <DaneIdentyfikacyjne>
      <NIP>1234563218</NIP>
      <Nazwa>Nabywca Łódź S.A.</Nazwa>
    </DaneIdentyfikacyjne>
    <Adres>
      <KodKraju>PL</KodKraju>
      <AdresL1>ul. Zielona 2</AdresL1>
      <AdresL2>90-001 Łódź</AdresL2>
    </Adres>
    <JST>2</JST>
    <GV>2</GV>
  </Podmiot2>
  <Fa>
    <KodWaluty>PLN</KodWaluty>
    <P_1>2026-02-01</P_1>
    <P_1M>Warszawa</P_1M>
    <P_2>FV/1/2026</P_2>
    <P_6>2026-02-01</P_6>
    <P_13_1>100.00</P_13_1>
    <P_14_1>23.00</P_14_1>
    <P_15>123.00</P_15>
    <Adnotacje>
      <P_16>2</P_16>
      <P_17>2</P_17>
      <P_18>2</P_18>
      <P_18A>2</P_18A>
      <Zwolnienie>
        <P_19N>1</P_19N>
      </Zwolnienie>
      <NoweSrodkiTransportu>
        <P_22N>1</P_22N>
      </NoweSrodkiTransportu>
      <P_23>2</P_23>
      <PMarzy>
        <P_PMarzyN>1</P_PMarzyN>
      </PMarzy>
    </Adnotacje>
    <RodzajFaktury>VAT</RodzajFaktury>
    <FaWiersz>
      <NrWierszaFa>1</NrWierszaFa>
      <P_7>Usługa doradcza</P_7>
      <P_8A>szt.</P_8A>
      <P_8B>1</P_8B>
      <P_9A>100.00</P_9A>
      <P_11>100.00</P_11>
      <P_12>23</P_12>
    </FaWiersz>
    <Platnosc>
      <TerminPlatnosci>
        <Termin>2026-02-15</Termin>
      </TerminPlatnosci>
      <FormaPlatnosci>6</FormaPlatnosci>
      <RachunekBankowy>
        <NrRB>12345678901234567890123456</NrRB>
      </RachunekBankowy>
    </Platnosc>
  </Fa>
</Faktura>
""";

    /// <summary>Debian's chromium through PuppeteerSharp's own setting, unless the run already names a browser.</summary>
    public static void UseInstalledChromium()
    {
        // Only an unset or empty variable is replaced, so a path already set by the environment
        // running the tests wins. The change applies to the whole process and stays for every
        // later browser launch in the same run.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PUPPETEER_EXECUTABLE_PATH")))
            Environment.SetEnvironmentVariable("PUPPETEER_EXECUTABLE_PATH", "/usr/bin/chromium");
    }
}
