// Stand-in for the host platform: "Create Boot Application": the application's boot application is
// written to the file "path=" names (the online manager's offline boot application).
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{CF46872E-7CF6-484E-ACEE-F8B9DA763449}")]
    public class CreateBootApplicationCommand : ApplicationCommand
    {
        public override string[] BatchCommand => new[] { "online", "createbootapplication" };

        public override string Name => "Create Boot Application";

        protected override void Run(Guid application, string[] arguments)
        {
            string path = arguments.FirstOrDefault(a => a.StartsWith("path="))?.Substring("path=".Length)
                ?? throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
            ((OnlineManager)SystemInstances.OnlineMgr).WriteBootApplication(application, path);
        }
    }
}
