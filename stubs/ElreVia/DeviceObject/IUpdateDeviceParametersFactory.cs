// Stand-in for the host platform: a plug-in's rules for the parameters of a connector when the
// host updates its device to another description (Update Device): started and ended per
// connector it matches, asked for each parameter the old and the new connector share (false: the
// old value stays) and for each one only the new has (false: it is left out).
namespace _3S.ElreVia.DeviceObject
{
    public interface IUpdateDeviceParametersFactory
    {
        bool GetMatch(IDeviceObject deviceObject, IConnector connector);

        void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector);

        void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector);

        bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam);

        bool AddParameter(IParameterSet paramset, IParameter newparam);
    }
}
