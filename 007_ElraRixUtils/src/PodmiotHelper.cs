namespace ElraRix.Utils;

/// <summary>
/// Helper methods for working with Podmiot (entity/subject)
/// </summary>
public static class PodmiotHelper
{
  /// <summary>
  /// Determines the type of country for the entity based on country code
  /// </summary>
  /// <param name="kodKraju">Country code (e.g., "PL", "DE", "US")</param>
  /// <returns>Podmiot country type</returns>
  public static PodmiotKrajType GetPodmiotKrajType(string? kodKraju)
  {
    // Missing country code is treated as domestic, so parties without a code are never classed as
    // EU or non-EU.
    if (string.IsNullOrWhiteSpace(kodKraju))
      return PodmiotKrajType.Krajowy;

    // Normalising lets " de " or "de" match the upper-case set entries.
    kodKraju = kodKraju.Trim().ToUpperInvariant();

    // Domestic (Poland)
    if (kodKraju == "PL")
      return PodmiotKrajType.Krajowy;

    // EU countries (European Union member states as of 2025)
    var euCountries = new HashSet<string>
    {
      "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "ES",
      "IE", "LT", "LU", "LV", "MT", "NL", "DE", "PT", "RO", "SK", "SI",
      "SE", "HU", "IT", "GR", "EL", "XI" // Greece can be "GR" or "EL", Northern Ireland is "XI"
    };

    // Any code not in the set, including malformed or unknown strings, falls through to outside-EU
    // rather than failing.
    if (euCountries.Contains(kodKraju))
      return PodmiotKrajType.UE;

    // Everything else is outside EU
    return PodmiotKrajType.PozaUE;
  }

  /// <summary>
  /// Determines if the entity is domestic (Poland)
  /// </summary>
  /// <param name="kodKraju">Country code</param>
  /// <returns>True if domestic, false otherwise</returns>
  public static bool IsKrajowy(string? kodKraju) =>
    GetPodmiotKrajType(kodKraju) == PodmiotKrajType.Krajowy;

  /// <summary>
  /// Determines if the entity is in the European Union
  /// </summary>
  /// <param name="kodKraju">Country code</param>
  /// <returns>True if EU, false otherwise</returns>
  public static bool IsUE(string? kodKraju) =>
    GetPodmiotKrajType(kodKraju) == PodmiotKrajType.UE;

  /// <summary>
  /// Determines if the entity is outside the European Union
  /// </summary>
  /// <param name="kodKraju">Country code</param>
  /// <returns>True if outside EU, false otherwise</returns>
  public static bool IsPozaUE(string? kodKraju) =>
    GetPodmiotKrajType(kodKraju) == PodmiotKrajType.PozaUE;

  /// <summary>
  /// Represents the type of country for an entity
  /// </summary>
  public enum PodmiotKrajType
  {
    /// <summary>Domestic (Poland)</summary>
    Krajowy,
    /// <summary>European Union</summary>
    UE,
    /// <summary>Outside European Union</summary>
    PozaUE
  }
}
