// Stand-in for the host platform: the description of a target (controller) as the runtime reports it.

namespace _3S.ElreVia.Core.Online
{
    public interface ITargetDescription
    {
        ITargetIdent Ident { get; }

        /// <summary>The device's name.</summary>
        string Name { get; }

        /// <summary>The name of the device's type.</summary>
        string TypeName { get; }

        IDeviceAddress Address { get; }

        /// <summary>The address of the device through which this one is reached (empty: none).</summary>
        IDeviceAddress ParentAddress { get; }
    }
}
