// Stand-in for the host platform: what a command-line switch or option of the program is.
namespace _3S.ElreVia.Core.Commands
{
    public interface ICommandLineArgumentDescription
    {
        string CmdName { get; }

        string AliasFor { get; }

        string CmdDescription { get; }

        bool Mandatory { get; }

        bool Unique { get; }
    }
}
