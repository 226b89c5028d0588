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
public class FakturaStopka {
    
    private FakturaStopkaInformacje[] informacjeField;
    
    private FakturaStopkaRejestry[] rejestryField;
    
    [System.Xml.Serialization.XmlElementAttribute("Informacje")]
    public FakturaStopkaInformacje[] Informacje {
        get {
            return this.informacjeField;
        }
        set {
            this.informacjeField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("Rejestry")]
    public FakturaStopkaRejestry[] Rejestry {
        get {
            return this.rejestryField;
        }
        set {
            this.rejestryField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaStopkaInformacje {
    
    private string stopkaFakturyField;
    
    public string StopkaFaktury {
        get {
            return this.stopkaFakturyField;
        }
        set {
            this.stopkaFakturyField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaStopkaRejestry {
    
    private string pelnaNazwaField;
    
    private string kRSField;
    
    private string rEGONField;
    
    private string bDOField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string PelnaNazwa {
        get {
            return this.pelnaNazwaField;
        }
        set {
            this.pelnaNazwaField = value;
        }
    }
    
    public string KRS {
        get {
            return this.kRSField;
        }
        set {
            this.kRSField = value;
        }
    }
    
    public string REGON {
        get {
            return this.rEGONField;
        }
        set {
            this.rEGONField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string BDO {
        get {
            return this.bDOField;
        }
        set {
            this.bDOField = value;
        }
    }
}
