<?xml version="1.0" encoding="UTF-8"?>
<!-- Wizualizacja faktury FA(3) do HTML; parametr KT_NrKSeF: numer KSeF pokazywany po "Nr KSeF:" (PrintEngineXslMF wstawia za nim kod QR) -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:tns="http://crd.gov.pl/wzor/2025/06/25/13775/" exclude-result-prefixes="tns">
  <xsl:output method="html" encoding="UTF-8" indent="yes"/>
  <xsl:param name="KT_NrKSeF" select="'BRAK'"/>

  <xsl:template match="/tns:Faktura">
    <html>
      <head>
        <meta charset="UTF-8"/>
        <title>Faktura <xsl:value-of select="tns:Fa/tns:P_2"/></title>
        <style>
          body { font-family: "DejaVu Sans", Arial, sans-serif; font-size: 12px; margin: 16px; }
          table { border-collapse: collapse; width: 100%; }
          th, td { border: 1px solid #bbb; padding: 4px 6px; text-align: left; vertical-align: top; }
          th { background: #eee; }
          .num { text-align: right; }
          h2 { font-size: 13px; border-bottom: 1px solid #999; }
        </style>
      </head>
      <body>
        <h1>Faktura <xsl:value-of select="tns:Fa/tns:RodzajFaktury"/> nr <xsl:value-of select="tns:Fa/tns:P_2"/></h1>
        <p>Nr KSeF: <b><xsl:value-of select="$KT_NrKSeF"/></b></p>
        <p>
          Data wystawienia: <xsl:value-of select="tns:Fa/tns:P_1"/>
          <xsl:if test="tns:Fa/tns:P_1M">, miejsce wystawienia: <xsl:value-of select="tns:Fa/tns:P_1M"/></xsl:if>
          <xsl:if test="tns:Fa/tns:P_6"><br/>Data dostawy / wykonania usługi: <xsl:value-of select="tns:Fa/tns:P_6"/></xsl:if>
        </p>
        <table>
          <tr><th>Sprzedawca</th><th>Nabywca</th></tr>
          <tr>
            <td><xsl:apply-templates select="tns:Podmiot1"/></td>
            <td><xsl:apply-templates select="tns:Podmiot2"/></td>
          </tr>
        </table>
        <h2>Pozycje</h2>
        <table>
          <tr><th>Lp.</th><th>Nazwa</th><th>J.m.</th><th class="num">Ilość</th><th class="num">Cena netto</th><th class="num">Wartość netto</th><th class="num">Stawka VAT</th></tr>
          <xsl:for-each select="tns:Fa/tns:FaWiersz">
            <tr>
              <td><xsl:value-of select="tns:NrWierszaFa"/></td>
              <td><xsl:value-of select="tns:P_7"/></td>
              <td><xsl:value-of select="tns:P_8A"/></td>
              <td class="num"><xsl:value-of select="tns:P_8B"/></td>
              <td class="num"><xsl:value-of select="tns:P_9A"/></td>
              <td class="num"><xsl:value-of select="tns:P_11"/></td>
              <td class="num"><xsl:value-of select="tns:P_12"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <h2>Podsumowanie (<xsl:value-of select="tns:Fa/tns:KodWaluty"/>)</h2>
        <table>
          <tr><th>Stawka</th><th class="num">Netto</th><th class="num">VAT</th></tr>
          <xsl:for-each select="tns:Fa/*[starts-with(local-name(), 'P_13_')]">
            <tr>
              <td><xsl:call-template name="stawka"><xsl:with-param name="pole" select="local-name()"/></xsl:call-template></td>
              <td class="num"><xsl:value-of select="."/></td>
              <td class="num"><xsl:value-of select="../*[local-name() = concat('P_14_', substring-after(local-name(current()), 'P_13_'))]"/></td>
            </tr>
          </xsl:for-each>
        </table>
        <p><b>Do zapłaty: <xsl:value-of select="tns:Fa/tns:P_15"/>&#160;<xsl:value-of select="tns:Fa/tns:KodWaluty"/></b></p>
        <xsl:for-each select="tns:Fa/tns:Platnosc">
          <h2>Płatność</h2>
          <xsl:for-each select="tns:TerminPlatnosci/tns:Termin"><p>Termin płatności: <xsl:value-of select="."/></p></xsl:for-each>
          <xsl:for-each select="tns:RachunekBankowy"><p>Rachunek: <xsl:value-of select="tns:NrRB"/>&#160;<xsl:value-of select="tns:NazwaBanku"/></p></xsl:for-each>
        </xsl:for-each>
        <xsl:for-each select="tns:Stopka/tns:Informacje/tns:StopkaFaktury"><p><xsl:value-of select="."/></p></xsl:for-each>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="tns:Podmiot1 | tns:Podmiot2">
    <b><xsl:value-of select="tns:DaneIdentyfikacyjne/tns:Nazwa"/></b><br/>
    <xsl:if test="tns:DaneIdentyfikacyjne/tns:NIP">NIP: <xsl:value-of select="tns:DaneIdentyfikacyjne/tns:NIP"/><br/></xsl:if>
    <xsl:if test="tns:DaneIdentyfikacyjne/tns:NrVatUE">VAT UE: <xsl:value-of select="concat(tns:DaneIdentyfikacyjne/tns:KodUE, tns:DaneIdentyfikacyjne/tns:NrVatUE)"/><br/></xsl:if>
    <xsl:value-of select="tns:Adres/tns:AdresL1"/><br/>
    <xsl:value-of select="tns:Adres/tns:AdresL2"/>&#160;<xsl:value-of select="tns:Adres/tns:KodKraju"/>
  </xsl:template>

  <xsl:template name="stawka">
    <xsl:param name="pole"/>
    <xsl:choose>
      <xsl:when test="$pole = 'P_13_1'">23% lub 22%</xsl:when>
      <xsl:when test="$pole = 'P_13_2'">8% lub 7%</xsl:when>
      <xsl:when test="$pole = 'P_13_3'">5%</xsl:when>
      <xsl:when test="$pole = 'P_13_4'">ryczałt dla taksówek</xsl:when>
      <xsl:when test="$pole = 'P_13_5'">procedura szczególna</xsl:when>
      <xsl:when test="$pole = 'P_13_6_1'">0% (kraj)</xsl:when>
      <xsl:when test="$pole = 'P_13_6_2'">0% (WDT)</xsl:when>
      <xsl:when test="$pole = 'P_13_6_3'">0% (eksport)</xsl:when>
      <xsl:when test="$pole = 'P_13_7'">zw</xsl:when>
      <xsl:when test="$pole = 'P_13_8'">np (poza krajem)</xsl:when>
      <xsl:when test="$pole = 'P_13_9'">np (art. 100 ust. 1 pkt 4)</xsl:when>
      <xsl:when test="$pole = 'P_13_10'">oo</xsl:when>
      <xsl:when test="$pole = 'P_13_11'">marża</xsl:when>
      <xsl:otherwise><xsl:value-of select="$pole"/></xsl:otherwise>
    </xsl:choose>
  </xsl:template>
</xsl:stylesheet>
