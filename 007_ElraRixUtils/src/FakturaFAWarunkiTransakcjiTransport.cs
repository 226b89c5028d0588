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
public class FakturaFAWarunkiTransakcjiTransport {
    
    private object[] itemsField;
    
    private FakturaFAWarunkiTransakcjiTransportPrzewoznik przewoznikField;
    
    private string nrZleceniaTransportuField;
    
    private object[] items1Field;
    
    private string jednostkaOpakowaniaField;
    
    private System.DateTime dataGodzRozpTransportuField;
    
    private bool dataGodzRozpTransportuFieldSpecified;
    
    private System.DateTime dataGodzZakTransportuField;
    
    private bool dataGodzZakTransportuFieldSpecified;
    
    private TAdres wysylkaZField;
    
    private TAdres[] wysylkaPrzezField;
    
    private TAdres wysylkaDoField;
    
    [System.Xml.Serialization.XmlElementAttribute("OpisInnegoTransportu", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("RodzajTransportu", typeof(TRodzajTransportu))]
    [System.Xml.Serialization.XmlElementAttribute("TransportInny", typeof(sbyte))]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    public FakturaFAWarunkiTransakcjiTransportPrzewoznik Przewoznik {
        get {
            return this.przewoznikField;
        }
        set {
            this.przewoznikField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string NrZleceniaTransportu {
        get {
            return this.nrZleceniaTransportuField;
        }
        set {
            this.nrZleceniaTransportuField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("LadunekInny", typeof(sbyte))]
    [System.Xml.Serialization.XmlElementAttribute("OpisInnegoLadunku", typeof(string), DataType="token")]
    [System.Xml.Serialization.XmlElementAttribute("OpisLadunku", typeof(TLadunek))]
    public object[] Items1 {
        get {
            return this.items1Field;
        }
        set {
            this.items1Field = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string JednostkaOpakowania {
        get {
            return this.jednostkaOpakowaniaField;
        }
        set {
            this.jednostkaOpakowaniaField = value;
        }
    }
    
    public System.DateTime DataGodzRozpTransportu {
        get {
            return this.dataGodzRozpTransportuField;
        }
        set {
            this.dataGodzRozpTransportuField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool DataGodzRozpTransportuSpecified {
        get {
            return this.dataGodzRozpTransportuFieldSpecified;
        }
        set {
            this.dataGodzRozpTransportuFieldSpecified = value;
        }
    }
    
    public System.DateTime DataGodzZakTransportu {
        get {
            return this.dataGodzZakTransportuField;
        }
        set {
            this.dataGodzZakTransportuField = value;
        }
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool DataGodzZakTransportuSpecified {
        get {
            return this.dataGodzZakTransportuFieldSpecified;
        }
        set {
            this.dataGodzZakTransportuFieldSpecified = value;
        }
    }
    
    public TAdres WysylkaZ {
        get {
            return this.wysylkaZField;
        }
        set {
            this.wysylkaZField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("WysylkaPrzez")]
    public TAdres[] WysylkaPrzez {
        get {
            return this.wysylkaPrzezField;
        }
        set {
            this.wysylkaPrzezField = value;
        }
    }
    
    public TAdres WysylkaDo {
        get {
            return this.wysylkaDoField;
        }
        set {
            this.wysylkaDoField = value;
        }
    }
}
