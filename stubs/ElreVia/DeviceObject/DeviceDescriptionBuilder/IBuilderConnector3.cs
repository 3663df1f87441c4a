// Stand-in for the host platform: one part of the device description builder.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderConnector3 : IBuilderConnector2
    {
        /// <summary>A further interface the connector offers.</summary>
        void AddAdditionalInterface(string stInterface);

        /// <summary>An editor page shown for the connector.</summary>
        void AddShowEditor(string stName);
    }
}
