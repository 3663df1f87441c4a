// Stand-in for the host platform: "Start": starts the logged-in application (in batch mode given by
// its guid, else the active application); the controller runs it.
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{b534bc77-e731-47a3-8a5e-93c57ed3e2a2}")]
    public class StartActiveApplicationCommand : ApplicationCommand
    {
        public override string[] BatchCommand => new[] { "online", "start" };

        public override string Name => "Start";

        protected override void Run(Guid application, string[] arguments)
        {
            if (!(SystemInstances.OnlineMgr.GetApplication(application)?.IsLoggedIn ?? false))
                throw new BatchExecutionException(BatchCommand, "the application is not logged in");
            ((OnlineManager)SystemInstances.OnlineMgr).SetState(application, ApplicationState.Run);
        }
    }
}
