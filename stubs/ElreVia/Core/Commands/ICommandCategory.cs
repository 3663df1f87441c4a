// Stand-in for the host platform: a group of commands.
namespace _3S.ElreVia.Core.Commands
{
    public interface ICommandCategory
    {
        string Text { get; }

        string Description { get; }
    }
}
