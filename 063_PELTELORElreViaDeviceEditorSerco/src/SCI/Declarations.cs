/*
 * Holds the SCI schema version as a constant string.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI 
{
    public struct Declarations
    {
        #region Public Fields

        public const string SchemaVersion = "1.02.00";

        #endregion
    }
}
