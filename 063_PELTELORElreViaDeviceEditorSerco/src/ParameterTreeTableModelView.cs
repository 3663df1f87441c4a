/*
 * Selects which view a parameter tree table shows: parameters, or offline, online or safety I/O
 * mappings.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    internal enum ParameterTreeTableModelView
    {
        Parameters,
        IOMappingsOffline,
        IOMappingsOnline,
        IOSafetyMappings,
    }
}
