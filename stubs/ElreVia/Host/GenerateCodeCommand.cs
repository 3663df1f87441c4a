// Stand-in for the host platform: "Generate Code": the code generation of the application.
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{095EB048-7E69-4A49-8C7C-3B3EFB494BC5}")]
    public class GenerateCodeCommand : ApplicationCommand
    {
        public override string[] BatchCommand => new[] { "build", "generatecode" };

        public override string Name => "Generate Code";

        protected override void Run(Guid application, string[] arguments)
        {
            if (!SystemInstances.LanguageModelMgr.GenerateCode(application, false, true))
                throw new BatchExecutionException(BatchCommand, "the code generation failed");
        }
    }
}
