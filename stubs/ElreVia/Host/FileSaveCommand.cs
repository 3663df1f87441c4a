// Stand-in for the host platform: File / Save Project: writes the primary project to its file.
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{0E1415D3-E28C-46ec-93B1-10A1D470F9DF}")]
    public class FileSaveCommand : FileCommand
    {
        public override string[] BatchCommand => new[] { "file", "save" };

        public override string Name => "Save Project";

        public override string Description => "Saves the primary project to its file.";

        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            IProject project = SystemInstances.Engine.Projects.PrimaryProject ?? throw new InvalidOperationException("No project is open.");
            ((OpenProjects)SystemInstances.Engine.Projects).Save(project);
        }
    }
}
