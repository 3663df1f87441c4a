// Stand-in for the host platform: one version of the OnlineApplication interface.
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineApplication14 : IOnlineApplication
    {
        OperatingState OperatingState { get; }

        void Start();

        void Stop();


        void Logout();

        /// <summary>Logs the application in (bTest: only tries whether it can); false: not logged in.</summary>
        bool Login(bool bTest);
    }
}
