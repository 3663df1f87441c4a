// Stand-in for the host platform: one parameter of a parameter set.
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameter : IDataElement
    {
        long Id { get; }

        /// <summary>The filter flags the device description gives the parameter (null: none).</summary>
        string[] FilterFlags { get; }

        AccessRight GetAccessRight(bool bOnline);

        /// <summary>The description's own XML items of the parameter.</summary>
        ICustomItemList CustomItems { get; }

        /// <summary>Whether (and how) the parameter is an IO channel.</summary>
        ChannelType ChannelType { get; }

        /// <summary>Null for a parameter outside every section.</summary>
        IParameterSection Section { get; }

        /// <summary>Whether the parameter goes to the device with a download.</summary>
        bool Download { get; }
    }
}
