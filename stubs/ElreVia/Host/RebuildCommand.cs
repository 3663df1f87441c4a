// Stand-in for the host platform: "Rebuild": the application is built anew, up to date or not.
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{50DC8F97-9E21-4B15-A504-EA2549AB61E0}")]
    public class RebuildCommand : ApplicationCommand
    {
        public override string[] BatchCommand => new[] { "build", "rebuild" };

        public override string Name => "Rebuild";

        protected override void Run(Guid application, string[] arguments)
        {
            SystemInstances.LanguageModelMgr.ForceRebuildAll(application);
            if (!SystemInstances.LanguageModelMgr.GenerateCode(application, false, true))
                throw new BatchExecutionException(BatchCommand, "the code generation failed");
        }
    }
}
