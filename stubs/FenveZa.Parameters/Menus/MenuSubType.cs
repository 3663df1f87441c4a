// Stand-in for the maker's menu library: the kind of a menu in a parameter file.
namespace FenveZa.Menus
{
    public enum MenuSubType
    {
        Standard,
        CustomMenu
    }
}
