// Stand-in for the host platform: one part of the device description builder.

using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderAddCustomType
    {
        /// <summary>A custom type of the description: the object, as its XML form.</summary>
        void AddCustomType(ObjectNode node);
    }
}
