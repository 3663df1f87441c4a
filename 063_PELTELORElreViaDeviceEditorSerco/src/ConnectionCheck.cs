/*
 * Lists three connection check modes; Default is an alias for Async_WD, whose value is 1.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public enum ConnectionCheck
    {
        Sync = 0,
        Async_WD = 1,
        Async = 2,
        Default = Async_WD
    }
}
