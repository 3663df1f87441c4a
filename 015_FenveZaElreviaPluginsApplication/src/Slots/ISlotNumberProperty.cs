/*
 * An object property carrying a read-only int slot number.
 */
using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots
{
    public interface ISlotNumberProperty : IObjectProperty
    {
        int SlotNumber { get; }
    }
}
