// Stand-in for the host platform: a command-line option (--name=value) of the program; Check
// throws for a value it does not take.
namespace _3S.ElreVia.Core.Commands
{
    public interface ICommandLineOptionDescription : ICommandLineArgumentDescription
    {
        string DefaultValue { get; }

        void Check(string value);
    }
}
