// Stand-in for the host platform: one part of the device description builder.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderLib
    {
        /// <summary>A function block instance of the library for the device.</summary>
        IBuilderFBInstance AddFBInstance(string stType, string stName);
    }
}
