/*
 * Device type codes stored as uint; the two underscore-prefixed members are aliases sharing their
 * partners' values.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    public enum DeviceType : uint
    {
        SpecialUnregisteredSlot = 0,
        Programmable = 0x1000,
        SpecialDevice3S = 0x1001,
        _3SSpecialDevice = SpecialDevice3S,
        SafetyDevice = 0x1002,
        Drive = 0x1003,
        Parametrizable = 0x1004,
        HMI = 0x1005,
        Softmotion3S = 0x1006,
        _3SSoftmotion = Softmotion3S,
        Communication = 0x1007,
        Remotetargetvisu = 0x1008,
    }
}
