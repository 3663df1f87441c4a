/*
 * Interface for Sercos parameters that exposes only a read-only IsSection flag.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3 
{
    #region using


    #endregion

    public interface SercosParameter
    {
        bool IsSection { get; }
    }
}
