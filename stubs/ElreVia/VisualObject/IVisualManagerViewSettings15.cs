// Stand-in for the host platform: the visual manager's settings: the modal dialogs of the overlay mode.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerViewSettings15
    {
        bool UseBackgroundForModalDialog { get; }

        int AnimationDuration { get; }
    }
}
