// Stand-in for the host platform: "Build": the code generation of the application where it is not up to date.
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{A0DA4287-64ED-459E-81F0-98AB3667A58F}")]
    public class BuildCommand : ApplicationCommand
    {
        public override string[] BatchCommand => new[] { "build", "build" };

        public override string Name => "Build";

        protected override void Run(Guid application, string[] arguments)
        {
            if (!SystemInstances.LanguageModelMgr.GenerateCode(application, true, true))
                throw new BatchExecutionException(BatchCommand, "the code generation failed");
        }
    }
}
