// Stand-in for the host platform: a command that is on or off.

namespace _3S.ElreVia.Core.Commands
{
    public interface IToggleCommand : IStandardCommand
    {

        /// <summary>Shown as a radio button instead of a check mark.</summary>
        bool RadioCheck { get; }

        bool Checked { get; }
    }
}
