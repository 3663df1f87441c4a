// Stand-in for the host platform: a separator line between the items of a command bar (menu).
namespace _3S.ElreVia.ControlsContrib.CommandBar
{
    public class CommandBarSeparator : CommandBarItem
    {
    }
}
