// Stand-in for the host platform: a hotkey and what it does.
namespace _3S.ElreVia.VisualObject
{
    public interface IHotkeyInput
    {
        object InputAction { get; }

        /// <summary>The id of the element whose hotkey it is; -1: the visualization's own.</summary>
        int ElementId { get; }

        /// <summary>Its id, unique in the visualization's hotkey configuration.</summary>
        long Id { get; }
    }
}
