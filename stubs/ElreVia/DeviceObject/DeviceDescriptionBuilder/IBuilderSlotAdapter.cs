// Stand-in for the host platform: the slots of a connector of a description being built.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderSlotAdapter : IBuilderAdapter
    {
        /// <summary>The modules that can be plugged into the slots.</summary>
        void SetModuleList(IBuilderModuleList list);
    }
}
