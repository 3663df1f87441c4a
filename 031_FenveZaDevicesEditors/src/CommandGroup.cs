namespace FenveZa.Devices.Editors
{
  /// <summary>
  /// Enthält nur statische Konstanten, es dient zur Adressierung für die dynamische
  /// IO-Konfiguration
  /// </summary>
  abstract class CommandGroup
  {
    /// <summary>
    /// Kann von Engineeringservern verändert werden.
    /// </summary>
    public const ushort SETTINGS = 6;
    /// <summary>
    /// Darf nur vom Server verändert werden.
    /// </summary>
    public const ushort SETTINGSREPLAY = 134;
  }
}
