namespace FenveZa.Devices.Editors
{
  abstract class ErrorCode
  {
    /// <summary>
    ///  Rückgabewert bei Erfolg
    /// </summary>
    public const ushort ERR_OK = 0;
    /// <summary>
    /// Allgemeiner Fehler
    /// </summary>
    public const ushort ERR_FAILED = 1;
    /// <summary>
    /// Ungülige Parameter
    /// </summary>
    public const ushort ERR_PARAMETER = 2;
    /// <summary>
    /// Initialisierung fehlgeschlagen oder nicht erfolgt
    /// </summary>
    public const ushort ERR_NOTINITIALIZED = 3;
    /// <summary>
    /// Versionskonflikt
    /// </summary>
    public const ushort ERR_VERSION = 4;
    /// <summary>
    /// Timeout
    /// </summary>
    public const ushort ERR_TIMEOUT = 5;
    /// <summary>
    /// Es sind keine Ressourcen vorhanden
    /// </summary>
    public const ushort ERR_NOBUFFER = 6;
    /// <summary>
    /// Vorgang wurde unterbrochen - er befindet sich nun im Status Pending
    /// </summary>
    public const ushort ERR_PENDING = 10;
    /// <summary>
    /// Maximale Anzahl der Pending-Operationen erreicht
    /// </summary>
    public const ushort ERR_NUMPENDING = 11;
    /// <summary>
    /// Funktion nicht implementiert
    /// </summary>
    public const ushort ERR_NOTIMPLEMENTED = 12;
    /// <summary>
    /// Ungültige ID
    /// </summary>
    public const ushort ERR_INVALIDID = 13;
    /// <summary>
    /// Überlauf
    /// </summary>
    public const ushort ERR_OVERFLOW = 14;
    /// <summary>
    /// Puffergröße zu klein
    /// </summary>
    public const ushort ERR_BUFFERSIZE = 15;
    /// <summary>
    /// Codes from 16 upward carry no description here; keep their numbers unchanged because they
    /// are compared against values from the other side.
    /// </summary>
    public const ushort ERR_NO_OBJECT = 16;
    public const ushort ERR_NOMEMORY = 17;
    public const ushort ERR_DUPLICATE = 18;
    public const ushort ERR_MEMORY_OVERWRITE = 19;
    public const ushort ERR_INVALID_HANDLE = 20;
    public const ushort ERR_END_OF_OBJECT = 21;
    public const ushort ERR_NO_CHANGE = 22;





    // Level 7 specific error codes.
    public const ushort ERR_L7_TAG_MISSING = 0x0300;      // expected tag is missing
    /// <summary>
    /// Codes from 0x0300 report failures while decoding the command group, command or tags of a
    /// request.
    /// </summary>
    public const ushort ERR_L7_UNKNOWNCMDGROUP = 0x0301;  // unknown command group
    public const ushort ERR_L7_UNKNOWNCMD = 0x0302;       // unknown command in command group

    //User specific start
    public const ushort ERR_GENERIC = 0xff7f;

    //User specific end
  }
}
