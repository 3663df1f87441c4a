// Stand-in for the host platform: File / New Project in batch mode: a new primary project from a
// project template, in place of the primary project open before. Arguments: the template file, the
// project's name, its folder, its title and the template's own argument (the last two unused here).
// A template (XML) that names a project wizard (<Wizard>{type guid}</Wizard>) has the wizard build
// the project; one that names none gives an empty project.
using System;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{142063FF-039A-46ff-AFD8-16C0C4AFAACD}")]
    public class FileNewCommand : FileCommand
    {
        public override string[] BatchCommand => new[] { "file", "new" };

        public override string Name => "New Project";

        public override string Description => "Creates a new project from a template.";

        /// <summary>The dialog that picks the template is not shown here: batch mode names it.</summary>
        public override string[] CreateBatchArguments() => null;

        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments.Length < 3)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 3);
            if (arguments.Length > 5)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 5);
            string wizard = (string)XElement.Load(arguments[0]).Element("Wizard");
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            if (wizard != null)
                ComponentManager.Singleton.CreateInstance<IProjectWizard>(new Guid(wizard)).Execute(arguments[1], arguments[2]);
            else
                SystemInstances.Engine.Projects.CreateProject(arguments[2], arguments[1], new[] { ProjectAttributes.Primary });
        }
    }
}
