// Stand-in for the host platform: one version of the Parameter interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameter5 : IParameter4
    {
        /// <summary>Whether the channel is always mapped (updated even when no variable is mapped to it).</summary>
        bool AlwaysMapping { get; }
    }
}
