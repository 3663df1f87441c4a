// Stand-in for the host platform: one part of the device description builder.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderBitfieldType
    {
        /// <summary>A bit of the bit field.</summary>
        void AddComponent(string stIdentifier, string stType, IBuilderValueType value, IBuilderStringRef visibleName);
    }
}
