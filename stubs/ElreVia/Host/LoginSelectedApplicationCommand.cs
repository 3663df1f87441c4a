// Stand-in for the host platform: "Login": logs the application in, in batch mode given by its guid
// (else the active application), and starts it, as the online manager's login does.
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{d796bf41-64f2-400d-bff7-6ac496ba2ffc}")]
    public class LoginSelectedApplicationCommand : ApplicationCommand
    {
        public override string[] BatchCommand => new[] { "online", "login" };

        public override string Name => "Login";

        protected override void Run(Guid application, string[] arguments) =>
            ((OnlineManager)SystemInstances.OnlineMgr).Login(application, ApplicationState.Run);
    }
}
