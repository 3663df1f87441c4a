namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>The system interface under which the host starts the part's notification (its live and before-compile checks).</summary>
    public interface ISercos3Notification
    {
    }
}
