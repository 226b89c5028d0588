using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ElraRix.Utils;

// Ten kod źródłowy został automatycznie wygenerowany przez wersja=4.8.3928.0.

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
[System.Xml.Serialization.XmlRootAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/", IsNullable=false)]
public class Faktura {
    
    private TNaglowek naglowekField;
    
    private FakturaPodmiot1 podmiot1Field;
    
    private FakturaPodmiot2 podmiot2Field;
    
    private FakturaPodmiot3[] podmiot3Field;
    
    private FakturaPodmiotUpowazniony podmiotUpowaznionyField;
    
    private FakturaFA faField;
    
    private FakturaStopka stopkaField;
    
    private FakturaBlokDanych[] zalacznikField;
    
    public TNaglowek Naglowek {
        get {
            return this.naglowekField;
        }
        set {
            this.naglowekField = value;
        }
    }
    
    public FakturaPodmiot1 Podmiot1 {
        get {
            return this.podmiot1Field;
        }
        set {
            this.podmiot1Field = value;
        }
    }
    
    public FakturaPodmiot2 Podmiot2 {
        get {
            return this.podmiot2Field;
        }
        set {
            this.podmiot2Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("Podmiot3")]
    public FakturaPodmiot3[] Podmiot3 {
        get {
            return this.podmiot3Field;
        }
        set {
            this.podmiot3Field = value;
        }
    }
    
    public FakturaPodmiotUpowazniony PodmiotUpowazniony {
        get {
            return this.podmiotUpowaznionyField;
        }
        set {
            this.podmiotUpowaznionyField = value;
        }
    }
    
    public FakturaFA Fa {
        get {
            return this.faField;
        }
        set {
            this.faField = value;
        }
    }
    
    public FakturaStopka Stopka {
        get {
            return this.stopkaField;
        }
        set {
            this.stopkaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("BlokDanych", IsNullable=false)]
    public FakturaBlokDanych[] Zalacznik {
        get {
            return this.zalacznikField;
        }
        set {
            this.zalacznikField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class TNaglowek {
    
    private TNaglowekKodFormularza kodFormularzaField;
    
    private sbyte wariantFormularzaField;
    
    private System.DateTime dataWytworzeniaFaField;
    
    private string systemInfoField;
    
    public TNaglowekKodFormularza KodFormularza {
        get {
            return this.kodFormularzaField;
        }
        set {
            this.kodFormularzaField = value;
        }
    }
    
    public sbyte WariantFormularza {
        get {
            return this.wariantFormularzaField;
        }
        set {
            this.wariantFormularzaField = value;
        }
    }
    
    public System.DateTime DataWytworzeniaFa {
        get {
            return this.dataWytworzeniaFaField;
        }
        set {
            this.dataWytworzeniaFaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string SystemInfo {
        get {
            return this.systemInfoField;
        }
        set {
            this.systemInfoField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class TNaglowekKodFormularza {
    
    private string kodSystemowyField;
    
    private string wersjaSchemyField;
    
    private TKodFormularza valueField;
    
    public TNaglowekKodFormularza() {
        this.kodSystemowyField = "FA (3)";
        this.wersjaSchemyField = "1-0E";
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string kodSystemowy {
        get {
            return this.kodSystemowyField;
        }
        set {
            this.kodSystemowyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string wersjaSchemy {
        get {
            return this.wersjaSchemyField;
        }
        set {
            this.wersjaSchemyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlTextAttribute()]
    public TKodFormularza Value {
        get {
            return this.valueField;
        }
        set {
            this.valueField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TKodFormularza {
    
    FA,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class TRachunekBankowy {
    
    private string nrRBField;
    
    private string sWIFTField;
    
    private TRachunekWlasnyBanku rachunekWlasnyBankuField;
    
    private bool rachunekWlasnyBankuFieldSpecified;
    
    private string nazwaBankuField;
    
    private string opisRachunkuField;
    
    public string NrRB {
        get {
            return this.nrRBField;
        }
        set {
            this.nrRBField = value;
        }
    }
    
    public string SWIFT {
        get {
            return this.sWIFTField;
        }
        set {
            this.sWIFTField = value;
        }
    }
    
    public TRachunekWlasnyBanku RachunekWlasnyBanku {
        get {
            return this.rachunekWlasnyBankuField;
        }
        set {
            this.rachunekWlasnyBankuField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool RachunekWlasnyBankuSpecified {
        get {
            return this.rachunekWlasnyBankuFieldSpecified;
        }
        set {
            this.rachunekWlasnyBankuFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string NazwaBanku {
        get {
            return this.nazwaBankuField;
        }
        set {
            this.nazwaBankuField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string OpisRachunku {
        get {
            return this.opisRachunkuField;
        }
        set {
            this.opisRachunkuField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TRachunekWlasnyBanku {
    
    [System.Xml.Serialization.XmlEnumAttribute("1")]
    Item1,
    
    [System.Xml.Serialization.XmlEnumAttribute("2")]
    Item2,
    
    [System.Xml.Serialization.XmlEnumAttribute("3")]
    Item3,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class TKluczWartosc {
    
    private string nrWierszaField;
    
    private string kluczField;
    
    private string wartoscField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
    public string NrWiersza {
        get {
            return this.nrWierszaField;
        }
        set {
            this.nrWierszaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Klucz {
        get {
            return this.kluczField;
        }
        set {
            this.kluczField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Wartosc {
        get {
            return this.wartoscField;
        }
        set {
            this.wartoscField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class TPodmiot3 {
    
    private object[] itemsField;
    
    private ItemsChoiceType1[] itemsElementNameField;
    
    private string nazwaField;
    
    [System.Xml.Serialization.XmlElementAttribute("BrakID", typeof(sbyte))]
    [System.Xml.Serialization.XmlElementAttribute("IDWew", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("KodKraju", typeof(TKodKraju))]
    [System.Xml.Serialization.XmlElementAttribute("KodUE", typeof(TKodyKrajowUE))]
    [System.Xml.Serialization.XmlElementAttribute("NIP", typeof(string))]
    [System.Xml.Serialization.XmlElementAttribute("NrID", typeof(string))]
    [System.Xml.Serialization.XmlElementAttribute("NrVatUE", typeof(string))]
    [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ItemsChoiceType1[] ItemsElementName {
        get {
            return this.itemsElementNameField;
        }
        set {
            this.itemsElementNameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Nazwa {
        get {
            return this.nazwaField;
        }
        set {
            this.nazwaField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2022/01/05/eD/DefinicjeTypy/")]
public enum TKodKraju {
    
    AF,
    
    AX,
    
    AL,
    
    DZ,
    
    AD,
    
    AO,
    
    AI,
    
    AQ,
    
    AG,
    
    AN,
    
    SA,
    
    AR,
    
    AM,
    
    AW,
    
    AU,
    
    AT,
    
    AZ,
    
    BS,
    
    BH,
    
    BD,
    
    BB,
    
    BE,
    
    BZ,
    
    BJ,
    
    BM,
    
    BT,
    
    BY,
    
    BO,
    
    BQ,
    
    BA,
    
    BW,
    
    BR,
    
    BN,
    
    IO,
    
    BG,
    
    BF,
    
    BI,
    
    XC,
    
    CL,
    
    CN,
    
    HR,
    
    CW,
    
    CY,
    
    TD,
    
    ME,
    
    DK,
    
    DM,
    
    DO,
    
    DJ,
    
    EG,
    
    EC,
    
    ER,
    
    EE,
    
    ET,
    
    FK,
    
    FJ,
    
    PH,
    
    FI,
    
    FR,
    
    TF,
    
    GA,
    
    GM,
    
    GH,
    
    GI,
    
    GR,
    
    GD,
    
    GL,
    
    GE,
    
    GU,
    
    GG,
    
    GY,
    
    GF,
    
    GP,
    
    GT,
    
    GN,
    
    GQ,
    
    GW,
    
    HT,
    
    ES,
    
    HN,
    
    HK,
    
    IN,
    
    ID,
    
    IQ,
    
    IR,
    
    IE,
    
    IS,
    
    IL,
    
    JM,
    
    JP,
    
    YE,
    
    JE,
    
    JO,
    
    KY,
    
    KH,
    
    CM,
    
    CA,
    
    QA,
    
    KZ,
    
    KE,
    
    KG,
    
    KI,
    
    CO,
    
    KM,
    
    CG,
    
    CD,
    
    KP,
    
    XK,
    
    CR,
    
    CU,
    
    KW,
    
    LA,
    
    LS,
    
    LB,
    
    LR,
    
    LY,
    
    LI,
    
    LT,
    
    LV,
    
    LU,
    
    MK,
    
    MG,
    
    YT,
    
    MO,
    
    MW,
    
    MV,
    
    MY,
    
    ML,
    
    MT,
    
    MP,
    
    MA,
    
    MQ,
    
    MR,
    
    MU,
    
    MX,
    
    XL,
    
    FM,
    
    UM,
    
    MD,
    
    MC,
    
    MN,
    
    MS,
    
    MZ,
    
    MM,
    
    NA,
    
    NR,
    
    NP,
    
    NL,
    
    DE,
    
    NE,
    
    NG,
    
    NI,
    
    NU,
    
    NF,
    
    NO,
    
    NC,
    
    NZ,
    
    PS,
    
    OM,
    
    PK,
    
    PW,
    
    PA,
    
    PG,
    
    PY,
    
    PE,
    
    PN,
    
    PF,
    
    PL,
    
    GS,
    
    PT,
    
    PR,
    
    CF,
    
    CZ,
    
    KR,
    
    ZA,
    
    RE,
    
    RU,
    
    RO,
    
    RW,
    
    EH,
    
    BL,
    
    KN,
    
    LC,
    
    MF,
    
    VC,
    
    SV,
    
    WS,
    
    AS,
    
    SM,
    
    SN,
    
    RS,
    
    SC,
    
    SL,
    
    SG,
    
    SK,
    
    SI,
    
    SO,
    
    LK,
    
    PM,
    
    US,
    
    SZ,
    
    SD,
    
    SS,
    
    SR,
    
    SJ,
    
    SH,
    
    SY,
    
    CH,
    
    SE,
    
    TJ,
    
    TH,
    
    TW,
    
    TZ,
    
    TG,
    
    TK,
    
    TO,
    
    TT,
    
    TN,
    
    TR,
    
    TM,
    
    TV,
    
    UG,
    
    UA,
    
    UY,
    
    UZ,
    
    VU,
    
    WF,
    
    VA,
    
    HU,
    
    VE,
    
    GB,
    
    VN,
    
    IT,
    
    TL,
    
    CI,
    
    BV,
    
    CX,
    
    IM,
    
    SX,
    
    CK,
    
    VI,
    
    VG,
    
    HM,
    
    CC,
    
    MH,
    
    FO,
    
    SB,
    
    ST,
    
    TC,
    
    ZM,
    
    CV,
    
    ZW,
    
    AE,
    
    XI,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TKodyKrajowUE {
    
    AT,
    
    BE,
    
    BG,
    
    CY,
    
    CZ,
    
    DK,
    
    EE,
    
    FI,
    
    FR,
    
    DE,
    
    EL,
    
    HR,
    
    HU,
    
    IE,
    
    IT,
    
    LV,
    
    LT,
    
    LU,
    
    MT,
    
    NL,
    
    PL,
    
    PT,
    
    RO,
    
    SK,
    
    SI,
    
    ES,
    
    SE,
    
    XI,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/", IncludeInSchema=false)]
public enum ItemsChoiceType1 {
    
    BrakID,
    
    IDWew,
    
    KodKraju,
    
    KodUE,
    
    NIP,
    
    NrID,
    
    NrVatUE,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class TPodmiot2 {
    
    private object[] itemsField;
    
    private ItemsChoiceType[] itemsElementNameField;
    
    private string nazwaField;
    
    [System.Xml.Serialization.XmlElementAttribute("BrakID", typeof(sbyte))]
    [System.Xml.Serialization.XmlElementAttribute("KodKraju", typeof(TKodKraju))]
    [System.Xml.Serialization.XmlElementAttribute("KodUE", typeof(TKodyKrajowUE))]
    [System.Xml.Serialization.XmlElementAttribute("NIP", typeof(string))]
    [System.Xml.Serialization.XmlElementAttribute("NrID", typeof(string))]
    [System.Xml.Serialization.XmlElementAttribute("NrVatUE", typeof(string))]
    [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ItemsChoiceType[] ItemsElementName {
        get {
            return this.itemsElementNameField;
        }
        set {
            this.itemsElementNameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Nazwa {
        get {
            return this.nazwaField;
        }
        set {
            this.nazwaField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/", IncludeInSchema=false)]
public enum ItemsChoiceType {
    
    BrakID,
    
    KodKraju,
    
    KodUE,
    
    NIP,
    
    NrID,
    
    NrVatUE,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class TAdres {
    
    private TKodKraju kodKrajuField;
    
    private string adresL1Field;
    
    private string adresL2Field;
    
    private string gLNField;
    
    public TKodKraju KodKraju {
        get {
            return this.kodKrajuField;
        }
        set {
            this.kodKrajuField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string AdresL1 {
        get {
            return this.adresL1Field;
        }
        set {
            this.adresL1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string AdresL2 {
        get {
            return this.adresL2Field;
        }
        set {
            this.adresL2Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string GLN {
        get {
            return this.gLNField;
        }
        set {
            this.gLNField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class TPodmiot1 {
    
    private string nIPField;
    
    private string nazwaField;
    
    public string NIP {
        get {
            return this.nIPField;
        }
        set {
            this.nIPField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Nazwa {
        get {
            return this.nazwaField;
        }
        set {
            this.nazwaField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaPodmiot1 {
    
    private TKodyKrajowUE prefiksPodatnikaField;
    
    private bool prefiksPodatnikaFieldSpecified;
    
    private string nrEORIField;
    
    private TPodmiot1 daneIdentyfikacyjneField;
    
    private TAdres adresField;
    
    private FakturaPodmiot1AdresKoresp adresKorespField;
    
    private FakturaPodmiot1DaneKontaktowe[] daneKontaktoweField;
    
    private TStatusInfoPodatnika statusInfoPodatnikaField;
    
    private bool statusInfoPodatnikaFieldSpecified;
    
    public FakturaPodmiot1() {
        this.prefiksPodatnikaField = TKodyKrajowUE.PL;
    }
    
    public TKodyKrajowUE PrefiksPodatnika {
        get {
            return this.prefiksPodatnikaField;
        }
        set {
            this.prefiksPodatnikaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool PrefiksPodatnikaSpecified {
        get {
            return this.prefiksPodatnikaFieldSpecified;
        }
        set {
            this.prefiksPodatnikaFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string NrEORI {
        get {
            return this.nrEORIField;
        }
        set {
            this.nrEORIField = value;
        }
    }
    
    public TPodmiot1 DaneIdentyfikacyjne {
        get {
            return this.daneIdentyfikacyjneField;
        }
        set {
            this.daneIdentyfikacyjneField = value;
        }
    }
    
    public TAdres Adres {
        get {
            return this.adresField;
        }
        set {
            this.adresField = value;
        }
    }
    
    public FakturaPodmiot1AdresKoresp AdresKoresp {
        get {
            return this.adresKorespField;
        }
        set {
            this.adresKorespField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("DaneKontaktowe")]
    public FakturaPodmiot1DaneKontaktowe[] DaneKontaktowe {
        get {
            return this.daneKontaktoweField;
        }
        set {
            this.daneKontaktoweField = value;
        }
    }
    
    public TStatusInfoPodatnika StatusInfoPodatnika {
        get {
            return this.statusInfoPodatnikaField;
        }
        set {
            this.statusInfoPodatnikaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool StatusInfoPodatnikaSpecified {
        get {
            return this.statusInfoPodatnikaFieldSpecified;
        }
        set {
            this.statusInfoPodatnikaFieldSpecified = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaPodmiot1AdresKoresp : TAdres {
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaPodmiot1DaneKontaktowe {
    
    private string emailField;
    
    private string telefonField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Email {
        get {
            return this.emailField;
        }
        set {
            this.emailField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Telefon {
        get {
            return this.telefonField;
        }
        set {
            this.telefonField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TStatusInfoPodatnika {
    
    [System.Xml.Serialization.XmlEnumAttribute("1")]
    Item1,
    
    [System.Xml.Serialization.XmlEnumAttribute("2")]
    Item2,
    
    [System.Xml.Serialization.XmlEnumAttribute("3")]
    Item3,
    
    [System.Xml.Serialization.XmlEnumAttribute("4")]
    Item4,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaPodmiot2 {
    
    private string nrEORIField;
    
    private TPodmiot2 daneIdentyfikacyjneField;
    
    private TAdres adresField;
    
    private TAdres adresKorespField;
    
    private FakturaPodmiot2DaneKontaktowe[] daneKontaktoweField;
    
    private string nrKlientaField;
    
    private string iDNabywcyField;
    
    private FakturaPodmiot2JST jSTField;
    
    private FakturaPodmiot2GV gvField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string NrEORI {
        get {
            return this.nrEORIField;
        }
        set {
            this.nrEORIField = value;
        }
    }
    
    public TPodmiot2 DaneIdentyfikacyjne {
        get {
            return this.daneIdentyfikacyjneField;
        }
        set {
            this.daneIdentyfikacyjneField = value;
        }
    }
    
    public TAdres Adres {
        get {
            return this.adresField;
        }
        set {
            this.adresField = value;
        }
    }
    
    public TAdres AdresKoresp {
        get {
            return this.adresKorespField;
        }
        set {
            this.adresKorespField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("DaneKontaktowe")]
    public FakturaPodmiot2DaneKontaktowe[] DaneKontaktowe {
        get {
            return this.daneKontaktoweField;
        }
        set {
            this.daneKontaktoweField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string NrKlienta {
        get {
            return this.nrKlientaField;
        }
        set {
            this.nrKlientaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string IDNabywcy {
        get {
            return this.iDNabywcyField;
        }
        set {
            this.iDNabywcyField = value;
        }
    }
    
    public FakturaPodmiot2JST JST {
        get {
            return this.jSTField;
        }
        set {
            this.jSTField = value;
        }
    }
    
    public FakturaPodmiot2GV GV {
        get {
            return this.gvField;
        }
        set {
            this.gvField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaPodmiot2DaneKontaktowe {
    
    private string emailField;
    
    private string telefonField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Email {
        get {
            return this.emailField;
        }
        set {
            this.emailField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Telefon {
        get {
            return this.telefonField;
        }
        set {
            this.telefonField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum FakturaPodmiot2JST {
    
    [System.Xml.Serialization.XmlEnumAttribute("1")]
    Item1,
    
    [System.Xml.Serialization.XmlEnumAttribute("2")]
    Item2,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum FakturaPodmiot2GV {
    
    [System.Xml.Serialization.XmlEnumAttribute("1")]
    Item1,
    
    [System.Xml.Serialization.XmlEnumAttribute("2")]
    Item2,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaPodmiot3 {
    
    private string iDNabywcyField;
    
    private string nrEORIField;
    
    private TPodmiot3 daneIdentyfikacyjneField;
    
    private TAdres adresField;
    
    private TAdres adresKorespField;
    
    private FakturaPodmiot3DaneKontaktowe[] daneKontaktoweField;
    
    private object[] itemsField;
    
    private decimal udzialField;
    
    private bool udzialFieldSpecified;
    
    private string nrKlientaField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string IDNabywcy {
        get {
            return this.iDNabywcyField;
        }
        set {
            this.iDNabywcyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string NrEORI {
        get {
            return this.nrEORIField;
        }
        set {
            this.nrEORIField = value;
        }
    }
    
    public TPodmiot3 DaneIdentyfikacyjne {
        get {
            return this.daneIdentyfikacyjneField;
        }
        set {
            this.daneIdentyfikacyjneField = value;
        }
    }
    
    public TAdres Adres {
        get {
            return this.adresField;
        }
        set {
            this.adresField = value;
        }
    }
    
    public TAdres AdresKoresp {
        get {
            return this.adresKorespField;
        }
        set {
            this.adresKorespField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("DaneKontaktowe")]
    public FakturaPodmiot3DaneKontaktowe[] DaneKontaktowe {
        get {
            return this.daneKontaktoweField;
        }
        set {
            this.daneKontaktoweField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("OpisRoli", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("Rola", typeof(TRolaPodmiotu3))]
    [System.Xml.Serialization.XmlElementAttribute("RolaInna", typeof(sbyte))]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    public decimal Udzial {
        get {
            return this.udzialField;
        }
        set {
            this.udzialField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool UdzialSpecified {
        get {
            return this.udzialFieldSpecified;
        }
        set {
            this.udzialFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string NrKlienta {
        get {
            return this.nrKlientaField;
        }
        set {
            this.nrKlientaField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaPodmiot3DaneKontaktowe {
    
    private string emailField;
    
    private string telefonField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Email {
        get {
            return this.emailField;
        }
        set {
            this.emailField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Telefon {
        get {
            return this.telefonField;
        }
        set {
            this.telefonField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TRolaPodmiotu3 {
    
    [System.Xml.Serialization.XmlEnumAttribute("1")]
    Item1,
    
    [System.Xml.Serialization.XmlEnumAttribute("2")]
    Item2,
    
    [System.Xml.Serialization.XmlEnumAttribute("3")]
    Item3,
    
    [System.Xml.Serialization.XmlEnumAttribute("4")]
    Item4,
    
    [System.Xml.Serialization.XmlEnumAttribute("5")]
    Item5,
    
    [System.Xml.Serialization.XmlEnumAttribute("6")]
    Item6,
    
    [System.Xml.Serialization.XmlEnumAttribute("7")]
    Item7,
    
    [System.Xml.Serialization.XmlEnumAttribute("8")]
    Item8,
    
    [System.Xml.Serialization.XmlEnumAttribute("9")]
    Item9,
    
    [System.Xml.Serialization.XmlEnumAttribute("10")]
    Item10,
    
    [System.Xml.Serialization.XmlEnumAttribute("11")]
    Item11,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaPodmiotUpowazniony {
    
    private string nrEORIField;
    
    private TPodmiot1 daneIdentyfikacyjneField;
    
    private TAdres adresField;
    
    private TAdres adresKorespField;
    
    private FakturaPodmiotUpowaznionyDaneKontaktowe[] daneKontaktoweField;
    
    private TRolaPodmiotuUpowaznionego rolaPUField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string NrEORI {
        get {
            return this.nrEORIField;
        }
        set {
            this.nrEORIField = value;
        }
    }
    
    public TPodmiot1 DaneIdentyfikacyjne {
        get {
            return this.daneIdentyfikacyjneField;
        }
        set {
            this.daneIdentyfikacyjneField = value;
        }
    }
    
    public TAdres Adres {
        get {
            return this.adresField;
        }
        set {
            this.adresField = value;
        }
    }
    
    public TAdres AdresKoresp {
        get {
            return this.adresKorespField;
        }
        set {
            this.adresKorespField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("DaneKontaktowe")]
    public FakturaPodmiotUpowaznionyDaneKontaktowe[] DaneKontaktowe {
        get {
            return this.daneKontaktoweField;
        }
        set {
            this.daneKontaktoweField = value;
        }
    }
    
    public TRolaPodmiotuUpowaznionego RolaPU {
        get {
            return this.rolaPUField;
        }
        set {
            this.rolaPUField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaPodmiotUpowaznionyDaneKontaktowe {
    
    private string emailPUField;
    
    private string telefonPUField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string EmailPU {
        get {
            return this.emailPUField;
        }
        set {
            this.emailPUField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string TelefonPU {
        get {
            return this.telefonPUField;
        }
        set {
            this.telefonPUField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TRolaPodmiotuUpowaznionego {
    
    [System.Xml.Serialization.XmlEnumAttribute("1")]
    Item1,
    
    [System.Xml.Serialization.XmlEnumAttribute("2")]
    Item2,
    
    [System.Xml.Serialization.XmlEnumAttribute("3")]
    Item3,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFA {
    
    private TKodWaluty kodWalutyField;
    
    private System.DateTime p_1Field;
    
    private string p_1MField;
    
    private string p_2Field;
    
    private string[] wzField;
    
    private object itemField;
    
    private decimal p_13_1Field;
    
    private decimal p_14_1Field;
    
    private decimal p_14_1WField;
    
    private bool p_14_1WFieldSpecified;
    
    private decimal p_13_2Field;
    
    private decimal p_14_2Field;
    
    private decimal p_14_2WField;
    
    private bool p_14_2WFieldSpecified;
    
    private decimal p_13_3Field;
    
    private decimal p_14_3Field;
    
    private decimal p_14_3WField;
    
    private bool p_14_3WFieldSpecified;
    
    private decimal p_13_4Field;
    
    private decimal p_14_4Field;
    
    private decimal p_14_4WField;
    
    private bool p_14_4WFieldSpecified;
    
    private decimal p_13_5Field;
    
    private decimal p_14_5Field;
    
    private bool p_14_5FieldSpecified;
    
    private decimal p_13_6_1Field;
    
    private bool p_13_6_1FieldSpecified;
    
    private decimal p_13_6_2Field;
    
    private bool p_13_6_2FieldSpecified;
    
    private decimal p_13_6_3Field;
    
    private bool p_13_6_3FieldSpecified;
    
    private decimal p_13_7Field;
    
    private bool p_13_7FieldSpecified;
    
    private decimal p_13_8Field;
    
    private bool p_13_8FieldSpecified;
    
    private decimal p_13_9Field;
    
    private bool p_13_9FieldSpecified;
    
    private decimal p_13_10Field;
    
    private bool p_13_10FieldSpecified;
    
    private decimal p_13_11Field;
    
    private bool p_13_11FieldSpecified;
    
    private decimal p_15Field;
    
    private decimal kursWalutyZField;
    
    private bool kursWalutyZFieldSpecified;
    
    private FakturaFAAdnotacje adnotacjeField;
    
    private TRodzajFaktury rodzajFakturyField;
    
    private string przyczynaKorektyField;
    
    private TTypKorekty typKorektyField;
    
    private bool typKorektyFieldSpecified;
    
    private FakturaFADaneFaKorygowanej[] daneFaKorygowanejField;
    
    private string okresFaKorygowanejField;
    
    private string nrFaKorygowanyField;
    
    private FakturaFAPodmiot1K podmiot1KField;
    
    private FakturaFAPodmiot2K[] podmiot2KField;
    
    private decimal p_15ZKField;
    
    private decimal kursWalutyZKField;
    
    private bool kursWalutyZKFieldSpecified;
    
    private FakturaFAZaliczkaCzesciowa[] zaliczkaCzesciowaField;
    
    private sbyte fpField;
    
    private bool fpFieldSpecified;
    
    private sbyte tpField;
    
    private bool tpFieldSpecified;
    
    private TKluczWartosc[] dodatkowyOpisField;
    
    private FakturaFAFakturaZaliczkowa[] fakturaZaliczkowaField;
    
    private sbyte zwrotAkcyzyField;
    
    private bool zwrotAkcyzyFieldSpecified;
    
    private FakturaFAFaWiersz[] faWierszField;
    
    private FakturaFARozliczenie rozliczenieField;
    
    private FakturaFAPlatnosc platnoscField;
    
    private FakturaFAWarunkiTransakcji warunkiTransakcjiField;
    
    private FakturaFAZamowienie zamowienieField;
    
    public TKodWaluty KodWaluty {
        get {
            return this.kodWalutyField;
        }
        set {
            this.kodWalutyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public System.DateTime P_1 {
        get {
            return this.p_1Field;
        }
        set {
            this.p_1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string P_1M {
        get {
            return this.p_1MField;
        }
        set {
            this.p_1MField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string P_2 {
        get {
            return this.p_2Field;
        }
        set {
            this.p_2Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("WZ", DataType="token")]
    public string[] WZ {
        get {
            return this.wzField;
        }
        set {
            this.wzField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("OkresFa", typeof(FakturaFAOkresFa))]
    [System.Xml.Serialization.XmlElementAttribute("P_6", typeof(System.DateTime), DataType="date")]
    public object Item {
        get {
            return this.itemField;
        }
        set {
            this.itemField = value;
        }
    }
    
    public decimal P_13_1 {
        get {
            return this.p_13_1Field;
        }
        set {
            this.p_13_1Field = value;
        }
    }
    
    public decimal P_14_1 {
        get {
            return this.p_14_1Field;
        }
        set {
            this.p_14_1Field = value;
        }
    }
    
    public decimal P_14_1W {
        get {
            return this.p_14_1WField;
        }
        set {
            this.p_14_1WField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_14_1WSpecified {
        get {
            return this.p_14_1WFieldSpecified;
        }
        set {
            this.p_14_1WFieldSpecified = value;
        }
    }
    
    public decimal P_13_2 {
        get {
            return this.p_13_2Field;
        }
        set {
            this.p_13_2Field = value;
        }
    }
    
    public decimal P_14_2 {
        get {
            return this.p_14_2Field;
        }
        set {
            this.p_14_2Field = value;
        }
    }
    
    public decimal P_14_2W {
        get {
            return this.p_14_2WField;
        }
        set {
            this.p_14_2WField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_14_2WSpecified {
        get {
            return this.p_14_2WFieldSpecified;
        }
        set {
            this.p_14_2WFieldSpecified = value;
        }
    }
    
    public decimal P_13_3 {
        get {
            return this.p_13_3Field;
        }
        set {
            this.p_13_3Field = value;
        }
    }
    
    public decimal P_14_3 {
        get {
            return this.p_14_3Field;
        }
        set {
            this.p_14_3Field = value;
        }
    }
    
    public decimal P_14_3W {
        get {
            return this.p_14_3WField;
        }
        set {
            this.p_14_3WField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_14_3WSpecified {
        get {
            return this.p_14_3WFieldSpecified;
        }
        set {
            this.p_14_3WFieldSpecified = value;
        }
    }
    
    public decimal P_13_4 {
        get {
            return this.p_13_4Field;
        }
        set {
            this.p_13_4Field = value;
        }
    }
    
    public decimal P_14_4 {
        get {
            return this.p_14_4Field;
        }
        set {
            this.p_14_4Field = value;
        }
    }
    
    public decimal P_14_4W {
        get {
            return this.p_14_4WField;
        }
        set {
            this.p_14_4WField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_14_4WSpecified {
        get {
            return this.p_14_4WFieldSpecified;
        }
        set {
            this.p_14_4WFieldSpecified = value;
        }
    }
    
    public decimal P_13_5 {
        get {
            return this.p_13_5Field;
        }
        set {
            this.p_13_5Field = value;
        }
    }
    
    public decimal P_14_5 {
        get {
            return this.p_14_5Field;
        }
        set {
            this.p_14_5Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_14_5Specified {
        get {
            return this.p_14_5FieldSpecified;
        }
        set {
            this.p_14_5FieldSpecified = value;
        }
    }
    
    public decimal P_13_6_1 {
        get {
            return this.p_13_6_1Field;
        }
        set {
            this.p_13_6_1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_13_6_1Specified {
        get {
            return this.p_13_6_1FieldSpecified;
        }
        set {
            this.p_13_6_1FieldSpecified = value;
        }
    }
    
    public decimal P_13_6_2 {
        get {
            return this.p_13_6_2Field;
        }
        set {
            this.p_13_6_2Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_13_6_2Specified {
        get {
            return this.p_13_6_2FieldSpecified;
        }
        set {
            this.p_13_6_2FieldSpecified = value;
        }
    }
    
    public decimal P_13_6_3 {
        get {
            return this.p_13_6_3Field;
        }
        set {
            this.p_13_6_3Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_13_6_3Specified {
        get {
            return this.p_13_6_3FieldSpecified;
        }
        set {
            this.p_13_6_3FieldSpecified = value;
        }
    }
    
    public decimal P_13_7 {
        get {
            return this.p_13_7Field;
        }
        set {
            this.p_13_7Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_13_7Specified {
        get {
            return this.p_13_7FieldSpecified;
        }
        set {
            this.p_13_7FieldSpecified = value;
        }
    }
    
    public decimal P_13_8 {
        get {
            return this.p_13_8Field;
        }
        set {
            this.p_13_8Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_13_8Specified {
        get {
            return this.p_13_8FieldSpecified;
        }
        set {
            this.p_13_8FieldSpecified = value;
        }
    }
    
    public decimal P_13_9 {
        get {
            return this.p_13_9Field;
        }
        set {
            this.p_13_9Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_13_9Specified {
        get {
            return this.p_13_9FieldSpecified;
        }
        set {
            this.p_13_9FieldSpecified = value;
        }
    }
    
    public decimal P_13_10 {
        get {
            return this.p_13_10Field;
        }
        set {
            this.p_13_10Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_13_10Specified {
        get {
            return this.p_13_10FieldSpecified;
        }
        set {
            this.p_13_10FieldSpecified = value;
        }
    }
    
    public decimal P_13_11 {
        get {
            return this.p_13_11Field;
        }
        set {
            this.p_13_11Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_13_11Specified {
        get {
            return this.p_13_11FieldSpecified;
        }
        set {
            this.p_13_11FieldSpecified = value;
        }
    }
    
    public decimal P_15 {
        get {
            return this.p_15Field;
        }
        set {
            this.p_15Field = value;
        }
    }
    
    public decimal KursWalutyZ {
        get {
            return this.kursWalutyZField;
        }
        set {
            this.kursWalutyZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool KursWalutyZSpecified {
        get {
            return this.kursWalutyZFieldSpecified;
        }
        set {
            this.kursWalutyZFieldSpecified = value;
        }
    }
    
    public FakturaFAAdnotacje Adnotacje {
        get {
            return this.adnotacjeField;
        }
        set {
            this.adnotacjeField = value;
        }
    }
    
    public TRodzajFaktury RodzajFaktury {
        get {
            return this.rodzajFakturyField;
        }
        set {
            this.rodzajFakturyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string PrzyczynaKorekty {
        get {
            return this.przyczynaKorektyField;
        }
        set {
            this.przyczynaKorektyField = value;
        }
    }
    
    public TTypKorekty TypKorekty {
        get {
            return this.typKorektyField;
        }
        set {
            this.typKorektyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool TypKorektySpecified {
        get {
            return this.typKorektyFieldSpecified;
        }
        set {
            this.typKorektyFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("DaneFaKorygowanej")]
    public FakturaFADaneFaKorygowanej[] DaneFaKorygowanej {
        get {
            return this.daneFaKorygowanejField;
        }
        set {
            this.daneFaKorygowanejField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string OkresFaKorygowanej {
        get {
            return this.okresFaKorygowanejField;
        }
        set {
            this.okresFaKorygowanejField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string NrFaKorygowany {
        get {
            return this.nrFaKorygowanyField;
        }
        set {
            this.nrFaKorygowanyField = value;
        }
    }
    
    public FakturaFAPodmiot1K Podmiot1K {
        get {
            return this.podmiot1KField;
        }
        set {
            this.podmiot1KField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("Podmiot2K")]
    public FakturaFAPodmiot2K[] Podmiot2K {
        get {
            return this.podmiot2KField;
        }
        set {
            this.podmiot2KField = value;
        }
    }
    
    public decimal P_15ZK {
        get {
            return this.p_15ZKField;
        }
        set {
            this.p_15ZKField = value;
        }
    }
    
    public decimal KursWalutyZK {
        get {
            return this.kursWalutyZKField;
        }
        set {
            this.kursWalutyZKField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool KursWalutyZKSpecified {
        get {
            return this.kursWalutyZKFieldSpecified;
        }
        set {
            this.kursWalutyZKFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("ZaliczkaCzesciowa")]
    public FakturaFAZaliczkaCzesciowa[] ZaliczkaCzesciowa {
        get {
            return this.zaliczkaCzesciowaField;
        }
        set {
            this.zaliczkaCzesciowaField = value;
        }
    }
    
    public sbyte FP {
        get {
            return this.fpField;
        }
        set {
            this.fpField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool FPSpecified {
        get {
            return this.fpFieldSpecified;
        }
        set {
            this.fpFieldSpecified = value;
        }
    }
    
    public sbyte TP {
        get {
            return this.tpField;
        }
        set {
            this.tpField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool TPSpecified {
        get {
            return this.tpFieldSpecified;
        }
        set {
            this.tpFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("DodatkowyOpis")]
    public TKluczWartosc[] DodatkowyOpis {
        get {
            return this.dodatkowyOpisField;
        }
        set {
            this.dodatkowyOpisField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("FakturaZaliczkowa")]
    public FakturaFAFakturaZaliczkowa[] FakturaZaliczkowa {
        get {
            return this.fakturaZaliczkowaField;
        }
        set {
            this.fakturaZaliczkowaField = value;
        }
    }
    
    public sbyte ZwrotAkcyzy {
        get {
            return this.zwrotAkcyzyField;
        }
        set {
            this.zwrotAkcyzyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ZwrotAkcyzySpecified {
        get {
            return this.zwrotAkcyzyFieldSpecified;
        }
        set {
            this.zwrotAkcyzyFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("FaWiersz")]
    public FakturaFAFaWiersz[] FaWiersz {
        get {
            return this.faWierszField;
        }
        set {
            this.faWierszField = value;
        }
    }
    
    public FakturaFARozliczenie Rozliczenie {
        get {
            return this.rozliczenieField;
        }
        set {
            this.rozliczenieField = value;
        }
    }
    
    public FakturaFAPlatnosc Platnosc {
        get {
            return this.platnoscField;
        }
        set {
            this.platnoscField = value;
        }
    }
    
    public FakturaFAWarunkiTransakcji WarunkiTransakcji {
        get {
            return this.warunkiTransakcjiField;
        }
        set {
            this.warunkiTransakcjiField = value;
        }
    }
    
    public FakturaFAZamowienie Zamowienie {
        get {
            return this.zamowienieField;
        }
        set {
            this.zamowienieField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TKodWaluty {
    
    AED,
    
    AFN,
    
    ALL,
    
    AMD,
    
    ANG,
    
    AOA,
    
    ARS,
    
    AUD,
    
    AWG,
    
    AZN,
    
    BAM,
    
    BBD,
    
    BDT,
    
    BGN,
    
    BHD,
    
    BIF,
    
    BMD,
    
    BND,
    
    BOB,
    
    BOV,
    
    BRL,
    
    BSD,
    
    BTN,
    
    BWP,
    
    BYN,
    
    BZD,
    
    CAD,
    
    CDF,
    
    CHE,
    
    CHF,
    
    CHW,
    
    CLF,
    
    CLP,
    
    CNY,
    
    COP,
    
    COU,
    
    CRC,
    
    CUC,
    
    CUP,
    
    CVE,
    
    CZK,
    
    DJF,
    
    DKK,
    
    DOP,
    
    DZD,
    
    EGP,
    
    ERN,
    
    ETB,
    
    EUR,
    
    FJD,
    
    FKP,
    
    GBP,
    
    GEL,
    
    GGP,
    
    GHS,
    
    GIP,
    
    GMD,
    
    GNF,
    
    GTQ,
    
    GYD,
    
    HKD,
    
    HNL,
    
    HRK,
    
    HTG,
    
    HUF,
    
    IDR,
    
    ILS,
    
    IMP,
    
    INR,
    
    IQD,
    
    IRR,
    
    ISK,
    
    JEP,
    
    JMD,
    
    JOD,
    
    JPY,
    
    KES,
    
    KGS,
    
    KHR,
    
    KMF,
    
    KPW,
    
    KRW,
    
    KWD,
    
    KYD,
    
    KZT,
    
    LAK,
    
    LBP,
    
    LKR,
    
    LRD,
    
    LSL,
    
    LYD,
    
    MAD,
    
    MDL,
    
    MGA,
    
    MKD,
    
    MMK,
    
    MNT,
    
    MOP,
    
    MRU,
    
    MUR,
    
    MVR,
    
    MWK,
    
    MXN,
    
    MXV,
    
    MYR,
    
    MZN,
    
    NAD,
    
    NGN,
    
    NIO,
    
    NOK,
    
    NPR,
    
    NZD,
    
    OMR,
    
    PAB,
    
    PEN,
    
    PGK,
    
    PHP,
    
    PKR,
    
    PLN,
    
    PYG,
    
    QAR,
    
    RON,
    
    RSD,
    
    RUB,
    
    RWF,
    
    SAR,
    
    SBD,
    
    SCR,
    
    SDG,
    
    SEK,
    
    SGD,
    
    SHP,
    
    SLL,
    
    SOS,
    
    SRD,
    
    SSP,
    
    STN,
    
    SVC,
    
    SYP,
    
    SZL,
    
    THB,
    
    TJS,
    
    TMT,
    
    TND,
    
    TOP,
    
    TRY,
    
    TTD,
    
    TWD,
    
    TZS,
    
    UAH,
    
    UGX,
    
    USD,
    
    USN,
    
    UYI,
    
    UYU,
    
    UYW,
    
    UZS,
    
    VES,
    
    VND,
    
    VUV,
    
    WST,
    
    XAF,
    
    XAG,
    
    XAU,
    
    XBA,
    
    XBB,
    
    XBC,
    
    XBD,
    
    XCD,
    
    XCG,
    
    XDR,
    
    XOF,
    
    XPD,
    
    XPF,
    
    XPT,
    
    XSU,
    
    XUA,
    
    XXX,
    
    YER,
    
    ZAR,
    
    ZMW,
    
    ZWL,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAOkresFa {
    
    private System.DateTime p_6_OdField;
    
    private System.DateTime p_6_DoField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public System.DateTime P_6_Od {
        get {
            return this.p_6_OdField;
        }
        set {
            this.p_6_OdField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public System.DateTime P_6_Do {
        get {
            return this.p_6_DoField;
        }
        set {
            this.p_6_DoField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAAdnotacje {
    
    private sbyte p_16Field;
    
    private sbyte p_17Field;
    
    private sbyte p_18Field;
    
    private sbyte p_18AField;
    
    private FakturaFAAdnotacjeZwolnienie zwolnienieField;
    
    private FakturaFAAdnotacjeNoweSrodkiTransportu noweSrodkiTransportuField;
    
    private sbyte p_23Field;
    
    private FakturaFAAdnotacjePMarzy pMarzyField;
    
    public sbyte P_16 {
        get {
            return this.p_16Field;
        }
        set {
            this.p_16Field = value;
        }
    }
    
    public sbyte P_17 {
        get {
            return this.p_17Field;
        }
        set {
            this.p_17Field = value;
        }
    }
    
    public sbyte P_18 {
        get {
            return this.p_18Field;
        }
        set {
            this.p_18Field = value;
        }
    }
    
    public sbyte P_18A {
        get {
            return this.p_18AField;
        }
        set {
            this.p_18AField = value;
        }
    }
    
    public FakturaFAAdnotacjeZwolnienie Zwolnienie {
        get {
            return this.zwolnienieField;
        }
        set {
            this.zwolnienieField = value;
        }
    }
    
    public FakturaFAAdnotacjeNoweSrodkiTransportu NoweSrodkiTransportu {
        get {
            return this.noweSrodkiTransportuField;
        }
        set {
            this.noweSrodkiTransportuField = value;
        }
    }
    
    public sbyte P_23 {
        get {
            return this.p_23Field;
        }
        set {
            this.p_23Field = value;
        }
    }
    
    public FakturaFAAdnotacjePMarzy PMarzy {
        get {
            return this.pMarzyField;
        }
        set {
            this.pMarzyField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAAdnotacjeZwolnienie {
    
    private object[] itemsField;
    
    private ItemsChoiceType2[] itemsElementNameField;
    
    [System.Xml.Serialization.XmlElementAttribute("P_19", typeof(sbyte))]
    [System.Xml.Serialization.XmlElementAttribute("P_19A", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("P_19B", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("P_19C", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("P_19N", typeof(sbyte))]
    [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ItemsChoiceType2[] ItemsElementName {
        get {
            return this.itemsElementNameField;
        }
        set {
            this.itemsElementNameField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/", IncludeInSchema=false)]
public enum ItemsChoiceType2 {
    
    P_19,
    
    P_19A,
    
    P_19B,
    
    P_19C,
    
    P_19N,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAAdnotacjeNoweSrodkiTransportu {
    
    private object[] itemsField;
    
    private ItemsChoiceType4[] itemsElementNameField;
    
    [System.Xml.Serialization.XmlElementAttribute("NowySrodekTransportu", typeof(FakturaFAAdnotacjeNoweSrodkiTransportuNowySrodekTransportu))]
    [System.Xml.Serialization.XmlElementAttribute("P_22", typeof(sbyte))]
    [System.Xml.Serialization.XmlElementAttribute("P_22N", typeof(sbyte))]
    [System.Xml.Serialization.XmlElementAttribute("P_42_5", typeof(sbyte))]
    [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ItemsChoiceType4[] ItemsElementName {
        get {
            return this.itemsElementNameField;
        }
        set {
            this.itemsElementNameField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAAdnotacjeNoweSrodkiTransportuNowySrodekTransportu {
    
    private System.DateTime p_22AField;
    
    private string p_NrWierszaNSTField;
    
    private string p_22BMKField;
    
    private string p_22BMDField;
    
    private string p_22BKField;
    
    private string p_22BNRField;
    
    private string p_22BRPField;
    
    private string[] itemsField;
    
    private ItemsChoiceType3[] itemsElementNameField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public System.DateTime P_22A {
        get {
            return this.p_22AField;
        }
        set {
            this.p_22AField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
    public string P_NrWierszaNST {
        get {
            return this.p_NrWierszaNSTField;
        }
        set {
            this.p_NrWierszaNSTField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string P_22BMK {
        get {
            return this.p_22BMKField;
        }
        set {
            this.p_22BMKField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string P_22BMD {
        get {
            return this.p_22BMDField;
        }
        set {
            this.p_22BMDField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string P_22BK {
        get {
            return this.p_22BKField;
        }
        set {
            this.p_22BKField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string P_22BNR {
        get {
            return this.p_22BNRField;
        }
        set {
            this.p_22BNRField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string P_22BRP {
        get {
            return this.p_22BRPField;
        }
        set {
            this.p_22BRPField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("P_22B", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("P_22B1", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("P_22B2", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("P_22B3", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("P_22B4", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("P_22BT", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("P_22C", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("P_22C1", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("P_22D", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("P_22D1", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
    public string[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ItemsChoiceType3[] ItemsElementName {
        get {
            return this.itemsElementNameField;
        }
        set {
            this.itemsElementNameField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/", IncludeInSchema=false)]
public enum ItemsChoiceType3 {
    
    P_22B,
    
    P_22B1,
    
    P_22B2,
    
    P_22B3,
    
    P_22B4,
    
    P_22BT,
    
    P_22C,
    
    P_22C1,
    
    P_22D,
    
    P_22D1,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/", IncludeInSchema=false)]
public enum ItemsChoiceType4 {
    
    NowySrodekTransportu,
    
    P_22,
    
    P_22N,
    
    P_42_5,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAAdnotacjePMarzy {
    
    private sbyte[] itemsField;
    
    private ItemsChoiceType5[] itemsElementNameField;
    
    [System.Xml.Serialization.XmlElementAttribute("P_PMarzy", typeof(sbyte))]
    [System.Xml.Serialization.XmlElementAttribute("P_PMarzyN", typeof(sbyte))]
    [System.Xml.Serialization.XmlElementAttribute("P_PMarzy_2", typeof(sbyte))]
    [System.Xml.Serialization.XmlElementAttribute("P_PMarzy_3_1", typeof(sbyte))]
    [System.Xml.Serialization.XmlElementAttribute("P_PMarzy_3_2", typeof(sbyte))]
    [System.Xml.Serialization.XmlElementAttribute("P_PMarzy_3_3", typeof(sbyte))]
    [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
    public sbyte[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ItemsChoiceType5[] ItemsElementName {
        get {
            return this.itemsElementNameField;
        }
        set {
            this.itemsElementNameField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/", IncludeInSchema=false)]
public enum ItemsChoiceType5 {
    
    P_PMarzy,
    
    P_PMarzyN,
    
    P_PMarzy_2,
    
    P_PMarzy_3_1,
    
    P_PMarzy_3_2,
    
    P_PMarzy_3_3,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TRodzajFaktury {
    
    VAT,
    
    KOR,
    
    ZAL,
    
    ROZ,
    
    UPR,
    
    KOR_ZAL,
    
    KOR_ROZ,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TTypKorekty {
    
    [System.Xml.Serialization.XmlEnumAttribute("1")]
    Item1,
    
    [System.Xml.Serialization.XmlEnumAttribute("2")]
    Item2,
    
    [System.Xml.Serialization.XmlEnumAttribute("3")]
    Item3,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFADaneFaKorygowanej {
    
    private System.DateTime dataWystFaKorygowanejField;
    
    private string nrFaKorygowanejField;
    
    private object[] itemsField;
    
    private ItemsChoiceType6[] itemsElementNameField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public System.DateTime DataWystFaKorygowanej {
        get {
            return this.dataWystFaKorygowanejField;
        }
        set {
            this.dataWystFaKorygowanejField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string NrFaKorygowanej {
        get {
            return this.nrFaKorygowanejField;
        }
        set {
            this.nrFaKorygowanejField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("NrKSeF", typeof(sbyte))]
    [System.Xml.Serialization.XmlElementAttribute("NrKSeFFaKorygowanej", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("NrKSeFN", typeof(sbyte))]
    [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ItemsChoiceType6[] ItemsElementName {
        get {
            return this.itemsElementNameField;
        }
        set {
            this.itemsElementNameField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/", IncludeInSchema=false)]
public enum ItemsChoiceType6 {
    
    NrKSeF,
    
    NrKSeFFaKorygowanej,
    
    NrKSeFN,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAPodmiot1K {
    
    private TKodyKrajowUE prefiksPodatnikaField;
    
    private bool prefiksPodatnikaFieldSpecified;
    
    private TPodmiot1 daneIdentyfikacyjneField;
    
    private TAdres adresField;
    
    public TKodyKrajowUE PrefiksPodatnika {
        get {
            return this.prefiksPodatnikaField;
        }
        set {
            this.prefiksPodatnikaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool PrefiksPodatnikaSpecified {
        get {
            return this.prefiksPodatnikaFieldSpecified;
        }
        set {
            this.prefiksPodatnikaFieldSpecified = value;
        }
    }
    
    public TPodmiot1 DaneIdentyfikacyjne {
        get {
            return this.daneIdentyfikacyjneField;
        }
        set {
            this.daneIdentyfikacyjneField = value;
        }
    }
    
    public TAdres Adres {
        get {
            return this.adresField;
        }
        set {
            this.adresField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAPodmiot2K {
    
    private TPodmiot2 daneIdentyfikacyjneField;
    
    private TAdres adresField;
    
    private string iDNabywcyField;
    
    public TPodmiot2 DaneIdentyfikacyjne {
        get {
            return this.daneIdentyfikacyjneField;
        }
        set {
            this.daneIdentyfikacyjneField = value;
        }
    }
    
    public TAdres Adres {
        get {
            return this.adresField;
        }
        set {
            this.adresField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string IDNabywcy {
        get {
            return this.iDNabywcyField;
        }
        set {
            this.iDNabywcyField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAZaliczkaCzesciowa {
    
    private System.DateTime p_6ZField;
    
    private decimal p_15ZField;
    
    private decimal kursWalutyZWField;
    
    private bool kursWalutyZWFieldSpecified;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public System.DateTime P_6Z {
        get {
            return this.p_6ZField;
        }
        set {
            this.p_6ZField = value;
        }
    }
    
    public decimal P_15Z {
        get {
            return this.p_15ZField;
        }
        set {
            this.p_15ZField = value;
        }
    }
    
    public decimal KursWalutyZW {
        get {
            return this.kursWalutyZWField;
        }
        set {
            this.kursWalutyZWField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool KursWalutyZWSpecified {
        get {
            return this.kursWalutyZWFieldSpecified;
        }
        set {
            this.kursWalutyZWFieldSpecified = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAFakturaZaliczkowa {
    
    private object[] itemsField;
    
    private ItemsChoiceType7[] itemsElementNameField;
    
    [System.Xml.Serialization.XmlElementAttribute("NrFaZaliczkowej", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("NrKSeFFaZaliczkowej", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("NrKSeFZN", typeof(sbyte))]
    [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ItemsChoiceType7[] ItemsElementName {
        get {
            return this.itemsElementNameField;
        }
        set {
            this.itemsElementNameField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/", IncludeInSchema=false)]
public enum ItemsChoiceType7 {
    
    NrFaZaliczkowej,
    
    NrKSeFFaZaliczkowej,
    
    NrKSeFZN,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAFaWiersz {
    
    private string nrWierszaFaField;
    
    private string uU_IDField;
    
    private System.DateTime p_6AField;
    
    private bool p_6AFieldSpecified;
    
    private string p_7Field;
    
    private string indeksField;
    
    private string gTINField;
    
    private string pKWiUField;
    
    private string cnField;
    
    private string pKOBField;
    
    private string p_8AField;
    
    private decimal p_8BField;
    
    private bool p_8BFieldSpecified;
    
    private decimal p_9AField;
    
    private bool p_9AFieldSpecified;
    
    private decimal p_9BField;
    
    private bool p_9BFieldSpecified;
    
    private decimal p_10Field;
    
    private bool p_10FieldSpecified;
    
    private decimal p_11Field;
    
    private bool p_11FieldSpecified;
    
    private decimal p_11AField;
    
    private bool p_11AFieldSpecified;
    
    private decimal p_11VatField;
    
    private bool p_11VatFieldSpecified;
    
    private TStawkaPodatku p_12Field;
    
    private bool p_12FieldSpecified;
    
    private decimal p_12_XIIField;
    
    private bool p_12_XIIFieldSpecified;
    
    private sbyte p_12_Zal_15Field;
    
    private bool p_12_Zal_15FieldSpecified;
    
    private decimal kwotaAkcyzyField;
    
    private bool kwotaAkcyzyFieldSpecified;
    
    private TGTU gTUField;
    
    private bool gTUFieldSpecified;
    
    private TOznaczenieProcedury proceduraField;
    
    private bool proceduraFieldSpecified;
    
    private decimal kursWalutyField;
    
    private bool kursWalutyFieldSpecified;
    
    private sbyte stanPrzedField;
    
    private bool stanPrzedFieldSpecified;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
    public string NrWierszaFa {
        get {
            return this.nrWierszaFaField;
        }
        set {
            this.nrWierszaFaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string UU_ID {
        get {
            return this.uU_IDField;
        }
        set {
            this.uU_IDField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public System.DateTime P_6A {
        get {
            return this.p_6AField;
        }
        set {
            this.p_6AField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_6ASpecified {
        get {
            return this.p_6AFieldSpecified;
        }
        set {
            this.p_6AFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string P_7 {
        get {
            return this.p_7Field;
        }
        set {
            this.p_7Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Indeks {
        get {
            return this.indeksField;
        }
        set {
            this.indeksField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string GTIN {
        get {
            return this.gTINField;
        }
        set {
            this.gTINField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string PKWiU {
        get {
            return this.pKWiUField;
        }
        set {
            this.pKWiUField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string CN {
        get {
            return this.cnField;
        }
        set {
            this.cnField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string PKOB {
        get {
            return this.pKOBField;
        }
        set {
            this.pKOBField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string P_8A {
        get {
            return this.p_8AField;
        }
        set {
            this.p_8AField = value;
        }
    }
    
    public decimal P_8B {
        get {
            return this.p_8BField;
        }
        set {
            this.p_8BField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_8BSpecified {
        get {
            return this.p_8BFieldSpecified;
        }
        set {
            this.p_8BFieldSpecified = value;
        }
    }
    
    public decimal P_9A {
        get {
            return this.p_9AField;
        }
        set {
            this.p_9AField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_9ASpecified {
        get {
            return this.p_9AFieldSpecified;
        }
        set {
            this.p_9AFieldSpecified = value;
        }
    }
    
    public decimal P_9B {
        get {
            return this.p_9BField;
        }
        set {
            this.p_9BField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_9BSpecified {
        get {
            return this.p_9BFieldSpecified;
        }
        set {
            this.p_9BFieldSpecified = value;
        }
    }
    
    public decimal P_10 {
        get {
            return this.p_10Field;
        }
        set {
            this.p_10Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_10Specified {
        get {
            return this.p_10FieldSpecified;
        }
        set {
            this.p_10FieldSpecified = value;
        }
    }
    
    public decimal P_11 {
        get {
            return this.p_11Field;
        }
        set {
            this.p_11Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_11Specified {
        get {
            return this.p_11FieldSpecified;
        }
        set {
            this.p_11FieldSpecified = value;
        }
    }
    
    public decimal P_11A {
        get {
            return this.p_11AField;
        }
        set {
            this.p_11AField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_11ASpecified {
        get {
            return this.p_11AFieldSpecified;
        }
        set {
            this.p_11AFieldSpecified = value;
        }
    }
    
    public decimal P_11Vat {
        get {
            return this.p_11VatField;
        }
        set {
            this.p_11VatField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_11VatSpecified {
        get {
            return this.p_11VatFieldSpecified;
        }
        set {
            this.p_11VatFieldSpecified = value;
        }
    }
    
    public TStawkaPodatku P_12 {
        get {
            return this.p_12Field;
        }
        set {
            this.p_12Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_12Specified {
        get {
            return this.p_12FieldSpecified;
        }
        set {
            this.p_12FieldSpecified = value;
        }
    }
    
    public decimal P_12_XII {
        get {
            return this.p_12_XIIField;
        }
        set {
            this.p_12_XIIField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_12_XIISpecified {
        get {
            return this.p_12_XIIFieldSpecified;
        }
        set {
            this.p_12_XIIFieldSpecified = value;
        }
    }
    
    public sbyte P_12_Zal_15 {
        get {
            return this.p_12_Zal_15Field;
        }
        set {
            this.p_12_Zal_15Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_12_Zal_15Specified {
        get {
            return this.p_12_Zal_15FieldSpecified;
        }
        set {
            this.p_12_Zal_15FieldSpecified = value;
        }
    }
    
    public decimal KwotaAkcyzy {
        get {
            return this.kwotaAkcyzyField;
        }
        set {
            this.kwotaAkcyzyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool KwotaAkcyzySpecified {
        get {
            return this.kwotaAkcyzyFieldSpecified;
        }
        set {
            this.kwotaAkcyzyFieldSpecified = value;
        }
    }
    
    public TGTU GTU {
        get {
            return this.gTUField;
        }
        set {
            this.gTUField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool GTUSpecified {
        get {
            return this.gTUFieldSpecified;
        }
        set {
            this.gTUFieldSpecified = value;
        }
    }
    
    public TOznaczenieProcedury Procedura {
        get {
            return this.proceduraField;
        }
        set {
            this.proceduraField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ProceduraSpecified {
        get {
            return this.proceduraFieldSpecified;
        }
        set {
            this.proceduraFieldSpecified = value;
        }
    }
    
    public decimal KursWaluty {
        get {
            return this.kursWalutyField;
        }
        set {
            this.kursWalutyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool KursWalutySpecified {
        get {
            return this.kursWalutyFieldSpecified;
        }
        set {
            this.kursWalutyFieldSpecified = value;
        }
    }
    
    public sbyte StanPrzed {
        get {
            return this.stanPrzedField;
        }
        set {
            this.stanPrzedField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool StanPrzedSpecified {
        get {
            return this.stanPrzedFieldSpecified;
        }
        set {
            this.stanPrzedFieldSpecified = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TStawkaPodatku {
    
    [System.Xml.Serialization.XmlEnumAttribute("23")]
    Item23,
    
    [System.Xml.Serialization.XmlEnumAttribute("22")]
    Item22,
    
    [System.Xml.Serialization.XmlEnumAttribute("8")]
    Item8,
    
    [System.Xml.Serialization.XmlEnumAttribute("7")]
    Item7,
    
    [System.Xml.Serialization.XmlEnumAttribute("5")]
    Item5,
    
    [System.Xml.Serialization.XmlEnumAttribute("4")]
    Item4,
    
    [System.Xml.Serialization.XmlEnumAttribute("3")]
    Item3,
    
    [System.Xml.Serialization.XmlEnumAttribute("0 KR")]
    Item0KR,
    
    [System.Xml.Serialization.XmlEnumAttribute("0 WDT")]
    Item0WDT,
    
    [System.Xml.Serialization.XmlEnumAttribute("0 EX")]
    Item0EX,
    
    zw,
    
    oo,
    
    [System.Xml.Serialization.XmlEnumAttribute("np I")]
    npI,
    
    [System.Xml.Serialization.XmlEnumAttribute("np II")]
    npII,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TGTU {
    
    GTU_01,
    
    GTU_02,
    
    GTU_03,
    
    GTU_04,
    
    GTU_05,
    
    GTU_06,
    
    GTU_07,
    
    GTU_08,
    
    GTU_09,
    
    GTU_10,
    
    GTU_11,
    
    GTU_12,
    
    GTU_13,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TOznaczenieProcedury {
    
    WSTO_EE,
    
    IED,
    
    TT_D,
    
    I_42,
    
    I_63,
    
    B_SPV,
    
    B_SPV_DOSTAWA,
    
    B_MPV_PROWIZJA,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFARozliczenie {
    
    private FakturaFARozliczenieObciazenia[] obciazeniaField;
    
    private decimal sumaObciazenField;
    
    private bool sumaObciazenFieldSpecified;
    
    private FakturaFARozliczenieOdliczenia[] odliczeniaField;
    
    private decimal sumaOdliczenField;
    
    private bool sumaOdliczenFieldSpecified;
    
    private decimal itemField;
    
    private ItemChoiceType itemElementNameField;
    
    [System.Xml.Serialization.XmlElementAttribute("Obciazenia")]
    public FakturaFARozliczenieObciazenia[] Obciazenia {
        get {
            return this.obciazeniaField;
        }
        set {
            this.obciazeniaField = value;
        }
    }
    
    public decimal SumaObciazen {
        get {
            return this.sumaObciazenField;
        }
        set {
            this.sumaObciazenField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool SumaObciazenSpecified {
        get {
            return this.sumaObciazenFieldSpecified;
        }
        set {
            this.sumaObciazenFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("Odliczenia")]
    public FakturaFARozliczenieOdliczenia[] Odliczenia {
        get {
            return this.odliczeniaField;
        }
        set {
            this.odliczeniaField = value;
        }
    }
    
    public decimal SumaOdliczen {
        get {
            return this.sumaOdliczenField;
        }
        set {
            this.sumaOdliczenField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool SumaOdliczenSpecified {
        get {
            return this.sumaOdliczenFieldSpecified;
        }
        set {
            this.sumaOdliczenFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("DoRozliczenia", typeof(decimal))]
    [System.Xml.Serialization.XmlElementAttribute("DoZaplaty", typeof(decimal))]
    [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
    public decimal Item {
        get {
            return this.itemField;
        }
        set {
            this.itemField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ItemChoiceType ItemElementName {
        get {
            return this.itemElementNameField;
        }
        set {
            this.itemElementNameField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFARozliczenieObciazenia {
    
    private decimal kwotaField;
    
    private string powodField;
    
    public decimal Kwota {
        get {
            return this.kwotaField;
        }
        set {
            this.kwotaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Powod {
        get {
            return this.powodField;
        }
        set {
            this.powodField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFARozliczenieOdliczenia {
    
    private decimal kwotaField;
    
    private string powodField;
    
    public decimal Kwota {
        get {
            return this.kwotaField;
        }
        set {
            this.kwotaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Powod {
        get {
            return this.powodField;
        }
        set {
            this.powodField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/", IncludeInSchema=false)]
public enum ItemChoiceType {
    
    DoRozliczenia,
    
    DoZaplaty,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAPlatnosc {
    
    private object[] itemsField;
    
    private ItemsChoiceType8[] itemsElementNameField;
    
    private FakturaFAPlatnoscTerminPlatnosci[] terminPlatnosciField;
    
    private object[] items1Field;
    
    private TRachunekBankowy[] rachunekBankowyField;
    
    private TRachunekBankowy[] rachunekBankowyFaktoraField;
    
    private FakturaFAPlatnoscSkonto skontoField;
    
    private string linkDoPlatnosciField;
    
    private string iPKSeFField;
    
    [System.Xml.Serialization.XmlElementAttribute("DataZaplaty", typeof(System.DateTime), DataType="date")]
    [System.Xml.Serialization.XmlElementAttribute("Zaplacono", typeof(sbyte))]
    [System.Xml.Serialization.XmlElementAttribute("ZaplataCzesciowa", typeof(FakturaFAPlatnoscZaplataCzesciowa))]
    [System.Xml.Serialization.XmlElementAttribute("ZnacznikZaplatyCzesciowej", typeof(sbyte))]
    [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public ItemsChoiceType8[] ItemsElementName {
        get {
            return this.itemsElementNameField;
        }
        set {
            this.itemsElementNameField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("TerminPlatnosci")]
    public FakturaFAPlatnoscTerminPlatnosci[] TerminPlatnosci {
        get {
            return this.terminPlatnosciField;
        }
        set {
            this.terminPlatnosciField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("FormaPlatnosci", typeof(TFormaPlatnosci))]
    [System.Xml.Serialization.XmlElementAttribute("OpisPlatnosci", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("PlatnoscInna", typeof(sbyte))]
    public object[] Items1 {
        get {
            return this.items1Field;
        }
        set {
            this.items1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("RachunekBankowy")]
    public TRachunekBankowy[] RachunekBankowy {
        get {
            return this.rachunekBankowyField;
        }
        set {
            this.rachunekBankowyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("RachunekBankowyFaktora")]
    public TRachunekBankowy[] RachunekBankowyFaktora {
        get {
            return this.rachunekBankowyFaktoraField;
        }
        set {
            this.rachunekBankowyFaktoraField = value;
        }
    }
    
    public FakturaFAPlatnoscSkonto Skonto {
        get {
            return this.skontoField;
        }
        set {
            this.skontoField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string LinkDoPlatnosci {
        get {
            return this.linkDoPlatnosciField;
        }
        set {
            this.linkDoPlatnosciField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string IPKSeF {
        get {
            return this.iPKSeFField;
        }
        set {
            this.iPKSeFField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAPlatnoscZaplataCzesciowa {
    
    private decimal kwotaZaplatyCzesciowejField;
    
    private System.DateTime dataZaplatyCzesciowejField;
    
    private object[] itemsField;
    
    public decimal KwotaZaplatyCzesciowej {
        get {
            return this.kwotaZaplatyCzesciowejField;
        }
        set {
            this.kwotaZaplatyCzesciowejField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public System.DateTime DataZaplatyCzesciowej {
        get {
            return this.dataZaplatyCzesciowejField;
        }
        set {
            this.dataZaplatyCzesciowejField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("FormaPlatnosci", typeof(TFormaPlatnosci))]
    [System.Xml.Serialization.XmlElementAttribute("OpisPlatnosci", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("PlatnoscInna", typeof(sbyte))]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TFormaPlatnosci {
    
    [System.Xml.Serialization.XmlEnumAttribute("1")]
    Item1,
    
    [System.Xml.Serialization.XmlEnumAttribute("2")]
    Item2,
    
    [System.Xml.Serialization.XmlEnumAttribute("3")]
    Item3,
    
    [System.Xml.Serialization.XmlEnumAttribute("4")]
    Item4,
    
    [System.Xml.Serialization.XmlEnumAttribute("5")]
    Item5,
    
    [System.Xml.Serialization.XmlEnumAttribute("6")]
    Item6,
    
    [System.Xml.Serialization.XmlEnumAttribute("7")]
    Item7,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/", IncludeInSchema=false)]
public enum ItemsChoiceType8 {
    
    DataZaplaty,
    
    Zaplacono,
    
    ZaplataCzesciowa,
    
    ZnacznikZaplatyCzesciowej,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAPlatnoscTerminPlatnosci {
    
    private System.DateTime terminField;
    
    private bool terminFieldSpecified;
    
    private FakturaFAPlatnoscTerminPlatnosciTerminOpis terminOpisField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public System.DateTime Termin {
        get {
            return this.terminField;
        }
        set {
            this.terminField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool TerminSpecified {
        get {
            return this.terminFieldSpecified;
        }
        set {
            this.terminFieldSpecified = value;
        }
    }
    
    public FakturaFAPlatnoscTerminPlatnosciTerminOpis TerminOpis {
        get {
            return this.terminOpisField;
        }
        set {
            this.terminOpisField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAPlatnoscTerminPlatnosciTerminOpis {
    
    private string iloscField;
    
    private string jednostkaField;
    
    private string zdarzeniePoczatkoweField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
    public string Ilosc {
        get {
            return this.iloscField;
        }
        set {
            this.iloscField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Jednostka {
        get {
            return this.jednostkaField;
        }
        set {
            this.jednostkaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string ZdarzeniePoczatkowe {
        get {
            return this.zdarzeniePoczatkoweField;
        }
        set {
            this.zdarzeniePoczatkoweField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAPlatnoscSkonto {
    
    private string warunkiSkontaField;
    
    private string wysokoscSkontaField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string WarunkiSkonta {
        get {
            return this.warunkiSkontaField;
        }
        set {
            this.warunkiSkontaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string WysokoscSkonta {
        get {
            return this.wysokoscSkontaField;
        }
        set {
            this.wysokoscSkontaField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAWarunkiTransakcji {
    
    private FakturaFAWarunkiTransakcjiUmowy[] umowyField;
    
    private FakturaFAWarunkiTransakcjiZamowienia[] zamowieniaField;
    
    private string[] nrPartiiTowaruField;
    
    private string warunkiDostawyField;
    
    private decimal kursUmownyField;
    
    private TKodWaluty walutaUmownaField;
    
    private FakturaFAWarunkiTransakcjiTransport[] transportField;
    
    private sbyte podmiotPosredniczacyField;
    
    private bool podmiotPosredniczacyFieldSpecified;
    
    [System.Xml.Serialization.XmlElementAttribute("Umowy")]
    public FakturaFAWarunkiTransakcjiUmowy[] Umowy {
        get {
            return this.umowyField;
        }
        set {
            this.umowyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("Zamowienia")]
    public FakturaFAWarunkiTransakcjiZamowienia[] Zamowienia {
        get {
            return this.zamowieniaField;
        }
        set {
            this.zamowieniaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("NrPartiiTowaru", DataType="token")]
    public string[] NrPartiiTowaru {
        get {
            return this.nrPartiiTowaruField;
        }
        set {
            this.nrPartiiTowaruField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string WarunkiDostawy {
        get {
            return this.warunkiDostawyField;
        }
        set {
            this.warunkiDostawyField = value;
        }
    }
    
    public decimal KursUmowny {
        get {
            return this.kursUmownyField;
        }
        set {
            this.kursUmownyField = value;
        }
    }
    
    public TKodWaluty WalutaUmowna {
        get {
            return this.walutaUmownaField;
        }
        set {
            this.walutaUmownaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("Transport")]
    public FakturaFAWarunkiTransakcjiTransport[] Transport {
        get {
            return this.transportField;
        }
        set {
            this.transportField = value;
        }
    }
    
    public sbyte PodmiotPosredniczacy {
        get {
            return this.podmiotPosredniczacyField;
        }
        set {
            this.podmiotPosredniczacyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool PodmiotPosredniczacySpecified {
        get {
            return this.podmiotPosredniczacyFieldSpecified;
        }
        set {
            this.podmiotPosredniczacyFieldSpecified = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAWarunkiTransakcjiUmowy {
    
    private System.DateTime dataUmowyField;
    
    private bool dataUmowyFieldSpecified;
    
    private string nrUmowyField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public System.DateTime DataUmowy {
        get {
            return this.dataUmowyField;
        }
        set {
            this.dataUmowyField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool DataUmowySpecified {
        get {
            return this.dataUmowyFieldSpecified;
        }
        set {
            this.dataUmowyFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string NrUmowy {
        get {
            return this.nrUmowyField;
        }
        set {
            this.nrUmowyField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaFAWarunkiTransakcjiZamowienia {
    
    private System.DateTime dataZamowieniaField;
    
    private bool dataZamowieniaFieldSpecified;
    
    private string nrZamowieniaField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public System.DateTime DataZamowienia {
        get {
            return this.dataZamowieniaField;
        }
        set {
            this.dataZamowieniaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool DataZamowieniaSpecified {
        get {
            return this.dataZamowieniaFieldSpecified;
        }
        set {
            this.dataZamowieniaFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string NrZamowienia {
        get {
            return this.nrZamowieniaField;
        }
        set {
            this.nrZamowieniaField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TRodzajTransportu {
    
    [System.Xml.Serialization.XmlEnumAttribute("1")]
    Item1,
    
    [System.Xml.Serialization.XmlEnumAttribute("2")]
    Item2,
    
    [System.Xml.Serialization.XmlEnumAttribute("3")]
    Item3,
    
    [System.Xml.Serialization.XmlEnumAttribute("4")]
    Item4,
    
    [System.Xml.Serialization.XmlEnumAttribute("5")]
    Item5,
    
    [System.Xml.Serialization.XmlEnumAttribute("7")]
    Item7,
    
    [System.Xml.Serialization.XmlEnumAttribute("8")]
    Item8,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TLadunek {
    
    [System.Xml.Serialization.XmlEnumAttribute("1")]
    Item1,
    
    [System.Xml.Serialization.XmlEnumAttribute("2")]
    Item2,
    
    [System.Xml.Serialization.XmlEnumAttribute("3")]
    Item3,
    
    [System.Xml.Serialization.XmlEnumAttribute("4")]
    Item4,
    
    [System.Xml.Serialization.XmlEnumAttribute("5")]
    Item5,
    
    [System.Xml.Serialization.XmlEnumAttribute("6")]
    Item6,
    
    [System.Xml.Serialization.XmlEnumAttribute("7")]
    Item7,
    
    [System.Xml.Serialization.XmlEnumAttribute("8")]
    Item8,
    
    [System.Xml.Serialization.XmlEnumAttribute("9")]
    Item9,
    
    [System.Xml.Serialization.XmlEnumAttribute("10")]
    Item10,
    
    [System.Xml.Serialization.XmlEnumAttribute("11")]
    Item11,
    
    [System.Xml.Serialization.XmlEnumAttribute("12")]
    Item12,
    
    [System.Xml.Serialization.XmlEnumAttribute("13")]
    Item13,
    
    [System.Xml.Serialization.XmlEnumAttribute("14")]
    Item14,
    
    [System.Xml.Serialization.XmlEnumAttribute("15")]
    Item15,
    
    [System.Xml.Serialization.XmlEnumAttribute("16")]
    Item16,
    
    [System.Xml.Serialization.XmlEnumAttribute("17")]
    Item17,
    
    [System.Xml.Serialization.XmlEnumAttribute("18")]
    Item18,
    
    [System.Xml.Serialization.XmlEnumAttribute("19")]
    Item19,
    
    [System.Xml.Serialization.XmlEnumAttribute("20")]
    Item20,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum TOznaczenieProceduryZ {
    
    WSTO_EE,
    
    IED,
    
    TT_D,
    
    B_SPV,
    
    B_SPV_DOSTAWA,
    
    B_MPV_PROWIZJA,
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public enum FakturaBlokDanychTabelaKolTyp {
    
    date,
    
    datetime,
    
    dec,
    
    @int,
    
    time,
    
    txt,
}
