// Stand-in for the host platform: the kind of an EtherCAT process data object.
namespace _3S.ElreVia.DeviceEditorEthercat
{
    public enum ECATPdoType
    {
        /// <summary>Received by the slave: the controller's outputs.</summary>
        PDORxPrimary,
        /// <summary>Sent by the slave: the controller's inputs.</summary>
        PDOTxPrimary,
    }
}
