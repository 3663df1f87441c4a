// Stand-in for the host platform: a view that names the help topic for its current state.
namespace _3S.ElreVia.Core.OnlineHelp
{
    public interface IHasAssociatedOnlineHelpTopic
    {
        string GetOnlineHelpUrl();

        string GetOnlineHelpKeyword();
    }
}
