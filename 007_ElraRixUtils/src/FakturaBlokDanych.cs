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
public class FakturaBlokDanych {
    
    private string zNaglowekField;
    
    private FakturaBlokDanychMetaDane[] metaDaneField;
    
    private string[] tekstField;
    
    private FakturaBlokDanychTabela[] tabelaField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string ZNaglowek {
        get {
            return this.zNaglowekField;
        }
        set {
            this.zNaglowekField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("MetaDane")]
    public FakturaBlokDanychMetaDane[] MetaDane {
        get {
            return this.metaDaneField;
        }
        set {
            this.metaDaneField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("Akapit", DataType="token", IsNullable=false)]
    public string[] Tekst {
        get {
            return this.tekstField;
        }
        set {
            this.tekstField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("Tabela")]
    public FakturaBlokDanychTabela[] Tabela {
        get {
            return this.tabelaField;
        }
        set {
            this.tabelaField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaBlokDanychMetaDane {
    
    private string zKluczField;
    
    private string zWartoscField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string ZKlucz {
        get {
            return this.zKluczField;
        }
        set {
            this.zKluczField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string ZWartosc {
        get {
            return this.zWartoscField;
        }
        set {
            this.zWartoscField = value;
        }
    }
}

[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaBlokDanychTabelaWiersz {
    
    [System.Xml.Serialization.XmlElementAttribute("WKom", DataType="token")]
    public string[] WKom {
        get;
        set;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaBlokDanychTabela {
    
    private FakturaBlokDanychTabelaTMetaDane[] tMetaDaneField;
    
    private string opisField;
    
    private FakturaBlokDanychTabelaKol[] tNaglowekField;
    
    private string[] sumaField;
    
    [System.Xml.Serialization.XmlElementAttribute("TMetaDane")]
    public FakturaBlokDanychTabelaTMetaDane[] TMetaDane {
        get {
            return this.tMetaDaneField;
        }
        set {
            this.tMetaDaneField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string Opis {
        get {
            return this.opisField;
        }
        set {
            this.opisField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("Kol", IsNullable=false)]
    public FakturaBlokDanychTabelaKol[] TNaglowek {
        get {
            return this.tNaglowekField;
        }
        set {
            this.tNaglowekField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("Wiersz")]
    public FakturaBlokDanychTabelaWiersz[] Wiersz {
        get;
        set;
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("SKom", DataType="token", IsNullable=false)]
    public string[] Suma {
        get {
            return this.sumaField;
        }
        set {
            this.sumaField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaBlokDanychTabelaTMetaDane {
    
    private string tKluczField;
    
    private string tWartoscField;
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string TKlucz {
        get {
            return this.tKluczField;
        }
        set {
            this.tKluczField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute(DataType="token")]
    public string TWartosc {
        get {
            return this.tWartoscField;
        }
        set {
            this.tWartoscField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaBlokDanychTabelaKol {
    
    private FakturaBlokDanychTabelaKolNKom nKomField;
    
    private FakturaBlokDanychTabelaKolTyp typField;
    
    public FakturaBlokDanychTabelaKolNKom NKom {
        get {
            return this.nKomField;
        }
        set {
            this.nKomField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public FakturaBlokDanychTabelaKolTyp Typ {
        get {
            return this.typField;
        }
        set {
            this.typField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://crd.gov.pl/wzor/2025/06/25/13775/")]
public class FakturaBlokDanychTabelaKolNKom {
    
    private string valueField;
    
    [System.Xml.Serialization.XmlTextAttribute(DataType="token")]
    public string Value {
        get {
            return this.valueField;
        }
        set {
            this.valueField = value;
        }
    }
}
