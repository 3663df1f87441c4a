// Stand-in for the host platform: a view whose tool box items the tool box may ask whether there are any.
namespace _3S.ElreVia.ToolBox
{
    public interface IHasToolBoxItems2 : IHasToolBoxItems
    {
        bool HasToolBoxItems { get; }
    }
}
