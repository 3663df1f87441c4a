// Stand-in for the host platform: one version of the VariableMapping interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IVariableMapping3 : IVariableMapping
    {
        string DefaultVariable { get; set; }

        /// <summary>The function block instance that serves the channel.</summary>
        string IoChannelFBInstance { get; set; }
    }
}
