// Stand-in for the host platform: a hotkey with the access rights of the user groups on it.
namespace _3S.ElreVia.VisualObject
{
    public interface IHotkeyInput2 : IHotkeyInput
    {
        /// <summary>The access rights of the user groups on the hotkey (IVisuAccessRightHotkeyInfo); null where none are set.</summary>
        System.Collections.IEnumerable AccessRights { get; }
    }
}
