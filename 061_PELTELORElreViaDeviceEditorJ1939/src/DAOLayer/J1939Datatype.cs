/*
 * Value kinds a signal can carry: signed, unsigned, float or double.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    public enum J1939Datatype
    {
        SIGNED,
        UNSIGNED,
        FLOAT,
        DOUBLE,
    };
}
