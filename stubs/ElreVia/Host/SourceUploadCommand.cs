// Stand-in for the host platform: "Source Upload" (online, sourceupload): the host's own upload of a project
// archive from a standard controller that the user picks. No standard controller runs behind the stand-in's
// gateways, so the stand-in refuses; the plug-ins' customizations of the command run in its place.
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5637CD44-CB3D-4F7C-BA9A-80E81482CD7B}")]
    public class SourceUploadCommand : IStandardCommand2
    {
        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public string[] BatchCommand => new[] { "online", "sourceupload" };

        public Guid Category => Guid.Empty;

        public string Name => "Source Upload";

        public string Description => Name;

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => true;

        public bool IsVisible(bool bContextMenu) => true;

        public string[] CreateBatchArguments() => new string[0];

        public string[] CreateBatchArguments(bool bInvokedByContextMenu) => CreateBatchArguments();

        public void ExecuteBatch(string[] arguments) =>
            throw new BatchExecutionException(BatchCommand, "no standard controller to upload the source from");
    }
}
