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
public class FakturaFAZamowienieZamowienieWiersz {
    
    private string nrWierszaZamField;
    
    private string uU_IDZField;
    
    private string p_7ZField;
    
    private string indeksZField;
    
    private string gTINZField;
    
    private string pKWiUZField;
    
    private string cNZField;
    
    private string pKOBZField;
    
    private string p_8AZField;
    
    private decimal p_8BZField;
    
    private bool p_8BZFieldSpecified;
    
    private decimal p_9AZField;
    
    private bool p_9AZFieldSpecified;
    
    private decimal p_11NettoZField;
    
    private bool p_11NettoZFieldSpecified;
    
    private decimal p_11VatZField;
    
    private bool p_11VatZFieldSpecified;
    
    private TStawkaPodatku p_12ZField;
    
    private bool p_12ZFieldSpecified;
    
    private decimal p_12Z_XIIField;
    
    private bool p_12Z_XIIFieldSpecified;
    
    private sbyte p_12Z_Zal_15Field;
    
    private bool p_12Z_Zal_15FieldSpecified;
    
    private TGTU gTUZField;
    
    private bool gTUZFieldSpecified;
    
    private TOznaczenieProceduryZ proceduraZField;
    
    private bool proceduraZFieldSpecified;
    
    private decimal kwotaAkcyzyZField;
    
    private bool kwotaAkcyzyZFieldSpecified;
    
    private sbyte stanPrzedZField;
    
    private bool stanPrzedZFieldSpecified;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
    public string NrWierszaZam {
        get {
            return this.nrWierszaZamField;
        }
        set {
            this.nrWierszaZamField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string UU_IDZ {
        get {
            return this.uU_IDZField;
        }
        set {
            this.uU_IDZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string P_7Z {
        get {
            return this.p_7ZField;
        }
        set {
            this.p_7ZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string IndeksZ {
        get {
            return this.indeksZField;
        }
        set {
            this.indeksZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string GTINZ {
        get {
            return this.gTINZField;
        }
        set {
            this.gTINZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string PKWiUZ {
        get {
            return this.pKWiUZField;
        }
        set {
            this.pKWiUZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string CNZ {
        get {
            return this.cNZField;
        }
        set {
            this.cNZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string PKOBZ {
        get {
            return this.pKOBZField;
        }
        set {
            this.pKOBZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string P_8AZ {
        get {
            return this.p_8AZField;
        }
        set {
            this.p_8AZField = value;
        }
    }
    
    public decimal P_8BZ {
        get {
            return this.p_8BZField;
        }
        set {
            this.p_8BZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_8BZSpecified {
        get {
            return this.p_8BZFieldSpecified;
        }
        set {
            this.p_8BZFieldSpecified = value;
        }
    }
    
    public decimal P_9AZ {
        get {
            return this.p_9AZField;
        }
        set {
            this.p_9AZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_9AZSpecified {
        get {
            return this.p_9AZFieldSpecified;
        }
        set {
            this.p_9AZFieldSpecified = value;
        }
    }
    
    public decimal P_11NettoZ {
        get {
            return this.p_11NettoZField;
        }
        set {
            this.p_11NettoZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_11NettoZSpecified {
        get {
            return this.p_11NettoZFieldSpecified;
        }
        set {
            this.p_11NettoZFieldSpecified = value;
        }
    }
    
    public decimal P_11VatZ {
        get {
            return this.p_11VatZField;
        }
        set {
            this.p_11VatZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_11VatZSpecified {
        get {
            return this.p_11VatZFieldSpecified;
        }
        set {
            this.p_11VatZFieldSpecified = value;
        }
    }
    
    public TStawkaPodatku P_12Z {
        get {
            return this.p_12ZField;
        }
        set {
            this.p_12ZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_12ZSpecified {
        get {
            return this.p_12ZFieldSpecified;
        }
        set {
            this.p_12ZFieldSpecified = value;
        }
    }
    
    public decimal P_12Z_XII {
        get {
            return this.p_12Z_XIIField;
        }
        set {
            this.p_12Z_XIIField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_12Z_XIISpecified {
        get {
            return this.p_12Z_XIIFieldSpecified;
        }
        set {
            this.p_12Z_XIIFieldSpecified = value;
        }
    }
    
    public sbyte P_12Z_Zal_15 {
        get {
            return this.p_12Z_Zal_15Field;
        }
        set {
            this.p_12Z_Zal_15Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool P_12Z_Zal_15Specified {
        get {
            return this.p_12Z_Zal_15FieldSpecified;
        }
        set {
            this.p_12Z_Zal_15FieldSpecified = value;
        }
    }
    
    public TGTU GTUZ {
        get {
            return this.gTUZField;
        }
        set {
            this.gTUZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool GTUZSpecified {
        get {
            return this.gTUZFieldSpecified;
        }
        set {
            this.gTUZFieldSpecified = value;
        }
    }
    
    public TOznaczenieProceduryZ ProceduraZ {
        get {
            return this.proceduraZField;
        }
        set {
            this.proceduraZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ProceduraZSpecified {
        get {
            return this.proceduraZFieldSpecified;
        }
        set {
            this.proceduraZFieldSpecified = value;
        }
    }
    
    public decimal KwotaAkcyzyZ {
        get {
            return this.kwotaAkcyzyZField;
        }
        set {
            this.kwotaAkcyzyZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool KwotaAkcyzyZSpecified {
        get {
            return this.kwotaAkcyzyZFieldSpecified;
        }
        set {
            this.kwotaAkcyzyZFieldSpecified = value;
        }
    }
    
    public sbyte StanPrzedZ {
        get {
            return this.stanPrzedZField;
        }
        set {
            this.stanPrzedZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool StanPrzedZSpecified {
        get {
            return this.stanPrzedZFieldSpecified;
        }
        set {
            this.stanPrzedZFieldSpecified = value;
        }
    }
}
