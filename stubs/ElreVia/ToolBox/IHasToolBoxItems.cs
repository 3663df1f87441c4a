// Stand-in for the host platform: a view that offers toolbox items.
namespace _3S.ElreVia.ToolBox
{
    public interface IHasToolBoxItems
    {
        IToolBoxItem[] ToolBoxItems { get; }
    }
}
