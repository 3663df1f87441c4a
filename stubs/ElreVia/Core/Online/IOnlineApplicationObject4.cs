// Stand-in for the host platform: one version of the OnlineApplicationObject interface.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject4 : IOnlineApplicationObject3
    {
        /// <summary>Whether the boot application is created with the parent application's.</summary>
        bool CreateBootProjectWithParent(bool bUserCommand);
    }
}
