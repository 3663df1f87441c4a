// Stand-in for the host platform: one part of the device description builder.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderParameter4 : IBuilderParameter2
    {
        void SetLogicalParameter(bool bLogical);

        void SetMapOffset(ulong ulOffset);

        void SetMapSize(ulong ulSize);
    }
}
