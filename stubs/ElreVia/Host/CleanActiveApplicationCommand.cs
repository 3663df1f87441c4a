// Stand-in for the host platform: "Clean": the application's generated code is gone and its next build builds
// it anew ("--force" cleans without asking, as batch mode always does here).
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{83524479-D23B-4E4C-96F4-3E89898E7277}")]
    public class CleanActiveApplicationCommand : ApplicationCommand
    {
        public override string[] BatchCommand => new[] { "build", "clean" };

        public override string Name => "Clean";

        protected override void Run(Guid application, string[] arguments) =>
            ((LanguageModelManager)SystemInstances.LanguageModelMgr).Clean(application);
    }
}
