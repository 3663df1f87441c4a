// Stand-in for the host platform: a converter that reports what it found in the file.
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceDescriptionConverterMessages
    {
        List<ConverterMessage> Messages { get; }
    }
}
