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
public class FakturaFAZamowienie {
    
    private decimal wartoscZamowieniaField;
    
    private FakturaFAZamowienieZamowienieWiersz[] zamowienieWierszField;
    
    public decimal WartoscZamowienia {
        get {
            return this.wartoscZamowieniaField;
        }
        set {
            this.wartoscZamowieniaField = value;
        }
    }
    
    [System.Xml.Serialization.XmlElementAttribute("ZamowienieWiersz")]
    public FakturaFAZamowienieZamowienieWiersz[] ZamowienieWiersz {
        get {
            return this.zamowienieWierszField;
        }
        set {
            this.zamowienieWierszField = value;
        }
    }
}
