// Stand-in for the host platform: a communication page that tells of changes of the device's active path.
namespace _3S.ElreVia.DeviceCommunicationEditor
{
    public interface IDeviceCommunicationEditor2 : IDeviceCommunicationEditor
    {
        event BeforeActivePathChangedEventHandler BeforeActivePathChanged;

        event ActivePathChangedEventHandler ActivePathChanged;
    }
}
