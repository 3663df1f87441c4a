// Stand-in for the host platform: Edit / Cut on the navigator in front: the selected objects are
// copied (as Edit / Copy does) and removed from the project.
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}")]
    public class EditCutCommand : EditCopyCommand
    {
        public override string[] BatchCommand => new[] { "edit", "cut" };

        public override string Name => "Cut";

        public override string Description => "Moves the selected objects to the clipboard.";

        public override void ExecuteBatch(string[] arguments)
        {
            foreach (ISVNode node in Copy())
                SystemInstances.ObjectMgr.RemoveObject(node.ProjectHandle, node.ObjectGuid);
        }
    }
}
