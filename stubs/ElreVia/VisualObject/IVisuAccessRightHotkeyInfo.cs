// Stand-in for the host platform: the access right of a user group on a hotkey of a visualization.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisuAccessRightHotkeyInfo
    {
        /// <summary>The user group's id; -1: none fixed (the code generation numbers such groups).</summary>
        int GroupId { get; }

        string GroupName { get; }
    }
}
