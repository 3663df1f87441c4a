// Stand-in for the host platform: File / Open Project in batch mode: opens the project file (the
// stand-in's archive form) as the primary project, in place of the primary project open before.
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{9D09E965-6254-46fd-9C21-B27FD2E97B52}")]
    public class FileOpenCommand : FileCommand
    {
        public override string[] BatchCommand => new[] { "file", "open" };

        public override string Name => "Open Project";

        public override string Description => "Opens a project file.";

        /// <summary>The file dialog is not shown here: batch mode names the file.</summary>
        public override string[] CreateBatchArguments() => null;

        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments.Length < 1)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
            if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            SystemInstances.Engine.Projects.OpenProject(arguments[0], ProjectAttributes.Primary);
        }
    }
}
