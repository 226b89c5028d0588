// Stand-in for the KSeF.Client library (KSeF.Client.Core.Models.Invoices): only the members this program uses.
namespace KSeF.Client.Core.Models.Invoices;

/// <summary>Kody systemowe struktur logicznych faktur.</summary>
public enum SystemCode
{
    /// <summary>FA(3).</summary>
    FA3
}

/// <summary>Zamiana kodu systemowego na postać wysyłaną do KSeF.</summary>
public static class SystemCodeHelper
{
    /// <summary>Zwraca kod systemowy formularza, np. "FA (3)".</summary>
    public static string GetSystemCode(SystemCode code) => code switch
    {
        SystemCode.FA3 => "FA (3)",
        _ => throw new ArgumentOutOfRangeException(nameof(code))
    };
}
