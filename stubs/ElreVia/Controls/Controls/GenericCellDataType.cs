// Stand-in for the host platform: the kind of value a generic cell holds.
namespace _3S.ElreVia.Controls.Controls
{
    public enum GenericCellDataType
    {
        TriState,
    }
}
