// Stand-in for the host platform: one custom XML item of a parameter.
namespace _3S.ElreVia.DeviceObject
{
    public interface ICustomItem
    {
        /// <summary>The item's XML.</summary>
        string Data { get; }

        /// <summary>The name of the item's element.</summary>
        string Name { get; }
    }
}
