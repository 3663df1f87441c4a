// Stand-in for the host platform: raised before the active path of a device changes; a listener may cancel it.
namespace _3S.ElreVia.DeviceCommunicationEditor
{
    public delegate void BeforeActivePathChangedEventHandler(object sender, CancelEventArgsEx e);
}
