// Stand-in for the host platform: one part of the device description builder.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderConnector2 : IBuilderConnector
    {
        void SetExplicit(bool bExplicit);

        /// <summary>The extended driver info of the connector.</summary>
        IBuilderExtendedDriverInfo3 SetExtendedDriverInfo(bool bNeedsBusCycle);
    }
}
