// Stand-in for the host platform: what caused an online event.
namespace _3S.ElreVia.Core.Online
{
    public enum OnlineEventCause
    {
        Download,
        OnlineChange,
        CompleteBootApplicationToFlash
    }
}
