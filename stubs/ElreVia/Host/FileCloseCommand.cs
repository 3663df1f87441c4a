// Stand-in for the host platform: File / Close Project: closes the primary project (unsaved changes are dropped: batch mode asks nothing).
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{7B7D5056-5CD3-4132-9E49-D64781BF4A7C}")]
    public class FileCloseCommand : FileCommand
    {
        public override string[] BatchCommand => new[] { "file", "close" };

        public override string Name => "Close Project";

        public override string Description => "Closes the primary project.";

        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
        }
    }
}
