/*
 * Lists device category numbers as integer constants, split into one nested class for the Elrevia
 * platform and one for Machine Control Studio; it holds no state or logic.
 */
namespace FenveZa.MachineControlStudio.Common.Identifiers
{
    /// <summary>
    /// This class contains the identification numbers of device categories.
    /// </summary>
    public static class DeviceCategories
    {
        public static class Elrevia
        {
            public const int Ethernet = 110;
        }

        public static class Mcs
        {
            /// <summary>
            /// Being const, these values are compiled into any calling assembly, so changing a
            /// number means rebuilding those assemblies too.
            /// </summary>
            public const int RtEthernetDevices = 42000;

            public const int OptionModules = 42001;

            public const int RTMoEIoCouplers = 42002;

            /// <summary>
            /// The numbers rise in bands of 42000, 43000, 44000 and 45000, and 42003 is not
            /// assigned in this list.
            /// </summary>
            public const int EtherCATSlices = 42004;

            public const int RTMoEMaster = 42005;

            public const int RTMoESlave = 42006;

            public const int RTMoESlices = 42007;

            public const int NonProgrammableDevices = 43000;

            public const int Encoders = 44000;

            public const int PLCopenDriveAxes = 45000;

            public const int PLCopenEncoderAxes = 45001;

            public const int PLCopenVirtualAxes = 45002;

            public const int PLCopenRemoteAxes = 45003;

            public const int PLCopenAxisController = 45004;
        }
    }
}
