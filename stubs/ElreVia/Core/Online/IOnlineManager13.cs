// Stand-in for the host platform: one version of the OnlineManager interface.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineManager13 : IOnlineManager11
    {

        /// <summary>An empty set of gateway parameters.</summary>
        IGatewayParams CreateGatewayParams();

        /// <summary>The guids of the applications that are logged in (bAlsoInactive: those of every project).</summary>
        System.Guid[] GetLoggedInApplications(bool bAlsoInactive);
    }
}
