// Stand-in for the host platform: the safety configuration of a logical device's connector (its mapping
// ranges and its protocol and device parameters), kept as a custom type of its description.
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceObject
{
    public class SafetyConfig
    {
        public MappingParameter MappingParameter { get; set; }

        public int ConnectorID { get; set; }

        public List<SafetyConfigParameter> ProtocolParameters { get; set; } = new List<SafetyConfigParameter>();

        public List<SafetyConfigParameter> DeviceParameters { get; set; } = new List<SafetyConfigParameter>();

        public void AddProtocolParameter(SafetyConfigParameter parameter) => ProtocolParameters.Add(parameter);

        public void AddDeviceParameter(SafetyConfigParameter parameter) => DeviceParameters.Add(parameter);
    }
}
