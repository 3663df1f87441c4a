// Stand-in for the host platform: the client-side animation of an element.
namespace _3S.ElreVia.VisualElem
{
    public interface IClientObjectConfiguration2
    {
        bool AnimationConfigured { get; }

        string AnimationDuration { get; set; }

        string BringToForeground { get; set; }
    }
}
