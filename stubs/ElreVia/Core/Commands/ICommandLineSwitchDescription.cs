// Stand-in for the host platform: a command-line switch (--name) of the program.
namespace _3S.ElreVia.Core.Commands
{
    public interface ICommandLineSwitchDescription : ICommandLineArgumentDescription
    {
    }
}
